/*
 * Drives a multimeter-class instrument through a DPC protocol client and exposes it through
 * pressure, data-acquisition, polling and acquisition-rate interfaces. InitializeCommunication
 * must run before IDevice.Open, because Open builds the DPC client from the CommSettings it stores
 * and throws when none are set. Most members that call the device share the _DeviceCommInstance
 * client and serialize on the shared locker object, so pressure calls, channel reads and
 * start/stop of polling do not overlap. SetChannelProfile switches the measurement mode that
 * GetChannelData then samples repeatedly, filters and turns into channel data.
 */
namespace Cal2.Device.FenvaRex
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Cal2.Device.Base;
    using Cal2.MetrologyBase;
    using Selbera.Domain;
    using Cal2.Device.Base.Attributes;
    using Cal2.Device.Base.Multimeters;
    using Cal2.MetrologyBase.Electricity.Switch;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.MetrologyBase.Electricity;
    using Cal2.Device.Interfaces;
    using Cal2.DomainModel.Temperatures;
    using Cal2.Device.Base.TemperatureMultipexSwitch;
    using Cal2.Device.Interfaces.Temperatures;
    using Selbera.Comm.Devices;
    using Cal2.Device.Communications;
    using Cal2.Device.Interfaces.Base;
    using Selbera.Comm.Core;
    using System.Net;
    using Cal2.Exceptions;
    using System.Threading;
    using Cal2.Device.Interfaces.Electrics;
    using Selbera.Comm.Data.DPC;
    using Selbera.Comm.Data.Common;
    using Cal2.Device.Interfaces.Extends;
    using System.Collections.ObjectModel;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
    using Unit = Selbera.Domain.Unit;


    public partial class FenvaRex : MultimeterBase,
       IPressureGauge,
       ISolutionDevice,
       IMultiChannelTemperatureCollector,
       IGetDataAcquisitionChannelProfile,
       ISetDataAcquisitionChannelProfile,
       IReadingMultiChannelData,
       IInnerColdJunctionCompensator,
       ISharingDevice,
       ICurrentCommutation,
       IAutoMeasuringWire3RTD,
       IDataAcquisitionRate,
       IMultimeter,
       IMultiSource,
       IMultiZero,
       I24VPower,
       IHARTTransmitter,
       IFieldbusTransmitter,
       ICalibratorTask,
       IMultimeterAccuracyInfo,
       ICalibrationTaskCapability,
       IPulse,
       ITemperatureMultiSource
    {
        #region ISolutionDevice
        /// <summary>
        /// Starts polling only in synchronous mode: one background thread reads the multimeter
        /// value every _SyncReceiveInterval and raises _OnInstrumentComm with a one-item list. In
        /// async-receive mode the call does nothing.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (locker)
            {
                if (((IDevice)this).IsASyncReceived)
                { }
                else
                {
                    // A poller is created only when none exists, so repeated calls keep a single
                    // polling thread.
                    if (SyncDataUploadThread == null)
                    {
                        SyncDataUploadThread = new Thread(new ThreadStart(
                            () =>
                            {
                                // The loop has no exit of its own and runs until StopDataRecieve
                                // or Dispose aborts the thread.
                                while (true)
                                {
                                    Thread.Sleep(_SyncReceiveInterval);
                                    var PRate = ((IMultimeter)this).GetMeasurementValue();
                                    // The handler is checked on every tick, so a subscriber
                                    // attached after start receives the next reading, and ticks
                                    // with no subscriber drop the reading.
                                    if (_OnInstrumentComm != null)
                                        _OnInstrumentComm(this, new System.Collections.Generic.List<MetrologyBase.MeasureValue.MeasureValueBase>() { PRate });
                                }
                            }));
                        // Marked as background so the polling thread does not keep the process
                        // alive on shutdown.
                        SyncDataUploadThread.IsBackground = true;
                        SyncDataUploadThread.Start();
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors StartPostbackData: in synchronous mode it aborts the poller and clears the field
        /// so a later start can create a fresh thread; in async mode it does nothing.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (locker)
            {
                if (((IDevice)this).IsASyncReceived)
                { }
                else
                {
                    if (SyncDataUploadThread != null)
                    {
                        SyncDataUploadThread.Abort();
                        SyncDataUploadThread = null;
                    }
                }
            }
        }
        bool ISolutionDevice.IsVirtualed { get { return false; } }
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes { get { return _commModes; } }
        CommunicationMode ISolutionDevice.DefaultCommMode { get { return CommunicationMode.SerialPort; } }
        /// <summary>
        /// Stores the CommSettings that IDevice.Open later uses to build the DPC client; modes
        /// other than serial and network leave the settings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // When the configuration carries no serial parameters, the previously stored
                // _SerialPortConfig is reused, so only the port name comes from this call.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings =
                        new Selbera.Comm.Core.SerialPortCommSettings(
                            config.SerialPort,
                            _SerialPortConfig.Baudrate,
                            _SerialPortConfig.DataBits,
                            _SerialPortConfig.StopBits,
                            _SerialPortConfig.Parity);
                //设置 COM参数
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on a malformed address or a non-numeric
                // port, so bad network input fails here rather than in Open.
                ISolutionDeviceInterface.CommSettings =
                      new Selbera.Comm.Core.SocketCommSettings(
                          IPAddress.Parse(config.IPAddress),
                          int.Parse(config.Port),
                          true,
                          10000);
                //设置 CommSetting参数
            }

        }
        /// <summary>
        /// Returns false only when IMultimeter is requested, the UUT type is 100300, a sub-type is
        /// given and it is neither of the two listed IDs; every other case, including a null
        /// sub-type, returns true.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == 100300 && args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010 || args.SubUUTType.UUTTypeID == 10030020)
                    {
                        return true;
                    }
                    else return false;
                }
            }
            return true;
        }
        bool ISolutionDevice.AsOneTypeOf(System.Type type)
        {
            if (type == typeof(IMultimeter)) return true;
            return false;
        }
        /// <summary>
        /// The comparison is ordinal and case-sensitive, and a null deviceID throws
        /// NullReferenceException.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            if (deviceID.Equals("Solvivia")) return true;
            return false;
        }
        #endregion
        #region IDevice
        /// <summary>
        /// The address is read from the DPC client created in Open, so reading it before Open
        /// throws.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return _DeviceCommInstance.Address; }
        }
        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }
        bool IDevice.SupportConfigUsbLocation { get { return false; } }
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }
        /// <summary>
        /// Unlike Enabled, this reports false before Open instead of throwing.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (_DeviceCommInstance == null)
                    return false;
                else
                    return _DeviceCommInstance.Connected;
            }
        }
        /// <summary>
        /// Both accessors go straight to the client and need Open to have run first.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }
        /// <summary>
        /// Throws MissingCommSettingException before touching the device if settings are missing;
        /// otherwise it replaces any existing client with a new one, and every exception while
        /// building or opening it is logged and turned into false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // Only a client that is still connected is closed; a disconnected old client is
                // simply replaced.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new DPC(ISolutionDeviceInterface.CommSettings);
                // Two retries apply to normal calls; GetChannelData raises this to three and
                // leaves it there for later calls.
                _DeviceCommInstance.RetryCount = 2;

                // The result is whatever the DPC client reports for the connection attempt.
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {
        }
        void IDevice.Close()
        {
            // Assumes Open has created the client; the field keeps the closed client, so a later
            // Open replaces it.
            _DeviceCommInstance.Close();
        
        }
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }
        /// <summary>
        /// Sets the async flag before subscribing, which turns StartPostbackData and
        /// StopDataRecieve into no-ops; the underlying comm object must be an IClient or the cast
        /// throws.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ((IClient)ISolutionDeviceInterface.DeviceCommInstance.CommInstance).DataReceived +=
                    new DataReceivedEventHandler(CommInstance_DataReceived);
            
        }

        /// <summary>
        /// Returns at once unless the device is enabled, in async mode and not already handling a
        /// message, so overlapping notifications are dropped rather than queued.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try
            {
                _IsHandlingAsyncMessage = true;

            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Cleared in finally so an exception cannot leave the handler locked out of later
                // messages.
                _IsHandlingAsyncMessage = false;
            }
        }
        /// <summary>
        /// A new delegate for the same method compares equal to the one added at registration, so
        /// this removes that subscription before the flag is cleared.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ((IClient)ISolutionDeviceInterface.DeviceCommInstance.CommInstance).DataReceived -=
                    new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Stops the poller and disposes the underlying comm object directly, without calling
        /// IDevice.Close.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            // Guarded so disposing a device that was never opened does not throw.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion
        #region iPressureGauge
        /// <summary>
        /// Only records the channel type in PressureChannelType; no command is sent to the device
        /// here.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            PressureChannelType = channelType;
        }

        /// <summary>
        /// Returns Pressure.Empty when the device response is not correct, otherwise the value with
        /// the unit's symbol.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (locker)
            {
                MetrologyBase.Pressure result = MetrologyBase.Pressure.Empty;

                iResponse<Selbera.Domain.Mechanics.Pressure> Response = _DeviceCommInstance.GetPressure();
                if (Response.IsCorrect)
                {
                    result = new MetrologyBase.Pressure(Response.Result.Value, Response.Result.Unit.Symbol);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns PressureRange.Empty on a failed response; the unit is passed as its ToString
        /// text, not its Symbol as GetPressure does.
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (locker)//lpm rpm 暂时不考虑
            {
                MetrologyBase.PressureRange result = MetrologyBase.PressureRange.Empty;

                iResponse<Selbera.Domain.Mechanics.PressureRange> Response = _DeviceCommInstance.GetPressureRange_EPM();
                if (Response.IsCorrect)
                {
                    result = new MetrologyBase.PressureRange(Response.Result.LowerValue, Response.Result.UpperValue, Response.Result.Unit.ToString());
                }
                return result;
            }
        }

        /// <summary>
        /// The unit string is parsed before anything is sent, and the result is true only when the
        /// device acknowledges the change.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (locker)
            {
                bool result = false;
                Selbera.Comm.Devices.iResponse Response = _DeviceCommInstance.SetPressureUnit_EPM(Unit.Parse(unit));
                if (Response.IsCorrect)
                {
                    result = Response.IsCorrect;
                }
                return result;
            }
        }

        /// <summary>
        /// Sends the zero command and reports the device's response status.
        /// </summary>
        bool IPressureGauge.Zero()
        {
            lock (locker)
            {
                var response = _DeviceCommInstance.PressureZero_EPM();
                return response.IsCorrect;
            }
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            // No accuracy data is provided, so callers receive null.
            return null;
        }
        #endregion
        #region IGetDataAcquisitionChannelProfile
        /// <summary>
        /// Tells callers that the profile from GetChannelProfile is fixed.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a new list on every call, so callers may change it freely: one standalone board
        /// holding channel 1, with automatic cold-junction compensation, the listed measuring gears
        /// and 2-, 3- and 4-wire RTD support.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> boards = new List<DataAcquisitionBoardInfo>();
            DataAcquisitionBoardInfo ADT22XBoard = new DataAcquisitionBoardInfo(null, "ADT22X",
                    DataAcquisitionBoardType.Standalone);
            boards.Add(ADT22XBoard);
            ADT22XBoard.Channels = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfo>();
            // The description is copied from the board type's name.
            ADT22XBoard.Describtion = ADT22XBoard.BoardType.Name;

            DataAcquisitionChannelInfo mychannelinfo = new DataAcquisitionChannelInfo(ADT22XBoard, 1);
            mychannelinfo.HasAutoColdJunctionCompensation = true;
            mychannelinfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
            mychannelinfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
            mychannelinfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
            mychannelinfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Kohm);
            mychannelinfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Kohm);
            mychannelinfo.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
            mychannelinfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
            mychannelinfo.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
            mychannelinfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
            mychannelinfo.MeasuringCapabilitys.Add(HARTMeasuringGear.AutoRange);

            mychannelinfo.WireCapabilitys = new List<RTDWireType>();
            mychannelinfo.WireCapabilitys.Add(RTDWireType.Wire2);
            mychannelinfo.WireCapabilitys.Add(RTDWireType.Wire3);
            mychannelinfo.WireCapabilitys.Add(RTDWireType.Wire4);

            ADT22XBoard.Channels.Add(mychannelinfo);

            return boards;
        }

        #endregion
        #region ISetDataAcquisitionChannelProfile

        /// <summary>
        /// Applies only the first channel whose measuring item or gear matches a branch and returns
        /// that switch's result; channels matching nothing are skipped, and null, empty or
        /// all-unmatched input gives false.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> channelProfiles,
                        bool isCloseOtherChannel)
        {
            if (channelProfiles == null || channelProfiles.Count == 0)
                return false;
            // The foreach casts each element to DataAcquisitionChannelInfo, so any other subclass
            // in the list throws InvalidCastException.
            foreach (DataAcquisitionChannelInfo channel in channelProfiles)
            {
                // RTD and thermistor are checked through MeasuringItem, while current, voltage and
                // switch are checked through Gear; thermistors take the same resistance path as
                // RTDs.
                if (channel.MeasuringItem is RTDMeasuringGear)
                {
                    // The integer wire type is cast straight to OhmWires, so the two enums' values
                    // must line up.
                    return ChangeToMeasure_RTD(channel, (OhmWires)(channel.RTDWireType));
                }
                else
                    if (channel.MeasuringItem is ThermistorMeasuringGear)
                    {
                        return ChangeToMeasure_RTD(channel, (OhmWires)(channel.RTDWireType));
                    }
                else
                        if (channel.MeasuringItem is TCMeasuringGear)
                        {
                            return ChangeToMeasure_TC(channel);
                        }
                else
                            if (channel.Gear is CurrentMeasuringGear)
                            {
                                //适用采A
                                return ChangeToMeasure_A(channel.Gear);
                            }
                else
                                if (channel.Gear is VoltageMeasuringGear)
                                {
                                    //适用采V
                                    return ChangeToMeasure_V(channel.Gear);
                                }
                else
                                    if (channel.Gear is SwitchMeasuringGear)
                                    {
                                        //开关量
                                        return ChangeToMeasure_Switch(channel.Gear);
                                    }
            }
            return false;
        }

        /// <summary>
        /// 数采设置采集政策之前是否需要首先锁定设备资源
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get { return false; }
        }

        #endregion
        #region IReadingMultiChannelData

        /// <summary>
        /// Reports success without sending a command, since the single channel is already selected
        /// by SetChannelProfile.
        /// </summary>
        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        /// <summary>
        /// Temperature-switch instruments get a fixed 500 ms wait; every other instrument waits
        /// GetDelayTimeByRate milliseconds.
        /// </summary>
        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
            if (channel.Instrument is TemperatureSwitchInfo)
            {
                Thread.Sleep(500);
            }
            else
            {
                Thread.Sleep(GetDelayTimeByRate());
            }
        }

        /// <summary>
        /// Under the lock, collects channel.Times successful samples in the mode set by
        /// SetChannelProfile, filters them with GetMeasureValueWithDataFilter and returns the
        /// result with its unit. More than three consecutive failed reads, a NaN or infinite
        /// filtered value, or any exception (logged) returns null.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel,
                out DataAcquistionChannelDataAnalysis analysis)
        {
            lock (locker)
            {
                analysis = new DataAcquistionChannelDataAnalysis();
                try
                {
                    #region 获取当前信号的TS和TC 的特别类型的设备消息
                    //从数采接口获取消息
                    DataAcquisitionChannelInfo myChannelInfo = channel as DataAcquisitionChannelInfo;
                    DataAcquisitionChannelData _data = new DataAcquisitionChannelData() { ChannelInfo = myChannelInfo };

                    //此处获取电阻、热电偶、电压等测量数据
                    Selbera.Domain.Unit GetUnit = Selbera.Domain.Unit.unknown;
                    List<double> GetValues = new List<double>();
                    List<double> GetCJCValues = new List<double>();

                    #region 获取信号值
                    // Raised to three retries for the sampling loop and not restored afterwards.
                    _DeviceCommInstance.RetryCount = 3;
                    int repeatCount = 0;
                    // repeatCount counts consecutive failures and is reset after each good read.
                    // The do-while runs at least once, so Times of zero or less still takes one
                    // sample attempt.
                    do
                    {


                        #region 获取 温场
                        // RTD and TC reads wait for data first; the generic branch calls
                        // GetMeasureValueInner directly.
                        if (myChannelInfo.MeasuringItem is RTDMeasuringGear)
                        {
                            ((IReadingMultiChannelData)this).WaitingForDataReady(channel);
                            iResponse<Selbera.Domain.Electricity.Resistance> Resis = _DeviceCommInstance.GetMeasureValue_OHMOrkOHM();
                            if (!Resis.IsCorrect)
                            {
                                if (++repeatCount > 3)
                                    return null;
                                continue;
                            }
                            repeatCount = 0;
                            GetUnit = Resis.Result.Unit;
                            GetValues.Add(Resis.Result.Value);//r

                            // The lead resistance is measured only for 3-wire RTDs whose channel.r
                            // is still NaN. Because r is only computed after the loop, every
                            // sample in the first call also takes a 2-wire reading, and later
                            // calls skip it.
                            if (channel.RTDWireType == (int)(RTDWireType.Wire3) && double.IsNaN(channel.r))
                            {
                                // If switching to 2-wire fails, this sample contributes no lead
                                // reading, and the loop goes on in 3-wire mode.
                                if (ChangeToMeasure_RTD(channel, OhmWires.Wire2))
                                {
                                    // Waits two seconds after the mode switch so the 2-wire
                                    // reading has settled before it is taken.
                                    Thread.Sleep(2000);
                                    iResponse<Selbera.Domain.Electricity.Resistance> TempSap = _DeviceCommInstance.GetMeasureValue_OHMOrkOHM();
                                    if (!TempSap.IsCorrect)
                                    {
                                        // Switches back to 3-wire before retrying. The 3-wire
                                        // value is already stored, so the two lists can end up
                                        // with different lengths, and each is filtered on its own.
                                        ChangeToMeasure_RTD(channel, OhmWires.Wire3);
                                        if (++repeatCount > 3)
                                            return null;
                                        continue;
                                    }
                                    repeatCount = 0;
                                    GetCJCValues.Add(TempSap.Result.Value);//RLA+r
                                    ChangeToMeasure_RTD(channel, OhmWires.Wire3);
                                }
                            }
                        }
                        else
                            if (myChannelInfo.MeasuringItem is TCMeasuringGear)
                            {
                                ((IReadingMultiChannelData)this).WaitingForDataReady(channel);
                                iResponse<FullSourceValueInfo> TCValue = _DeviceCommInstance.GetMeasureValue_TC();
                                if (!TCValue.IsCorrect)
                                {
                                    if (++repeatCount > 3)
                                        return null;
                                    continue;
                                }
                                repeatCount = 0;
                                // The temperature unit parsed here is also the unit given to the
                                // cold-junction temperature after filtering.
                                GetUnit = Selbera.Domain.Unit.Parse(TCValue.Result.TemperatureUnit);
                                GetValues.Add(TCValue.Result.ElectricValue); //mv
                                GetCJCValues.Add(TCValue.Result.CJCValue); //Tcj
                            }
                            else//获取数采的其对应的通道数据
                            {
                                PhysicalQuantity MeaValue = GetMeasureValueInner();
                                // PhysicalQuantity.Empty marks a failed read; without a continue
                                // the loop condition is simply checked again.
                                if (MeaValue != PhysicalQuantity.Empty)
                                {
                                    repeatCount = 0;
                                    GetValues.Add(MeaValue.Value);
                                    GetUnit = MeaValue.Unit;
                                }
                                else
                                {
                                    if (++repeatCount > 3)
                                        return null;
                                }
                            }
                        #endregion
                    } while (GetValues.Count < channel.Times);
                    #endregion
                    #endregion

                    // When no sample was collected, the data object is returned without
                    // ChannelData rather than null.
                    if (GetValues.Count > 0)
                    {
                        double SapValue = GetMeasureValueWithDataFilter(_data.ChannelInfo, GetValues);//求出均方值
                        if (double.IsNaN(SapValue) || double.IsInfinity(SapValue))
                        {
                            return null;
                        }
                        _data.ChannelData = PhysicalQuantity.CreateRightInstance(SapValue, GetUnit);
                        if (GetCJCValues.Count > 0)
                        {
                            if (myChannelInfo.MeasuringItem is RTDMeasuringGear)
                            {
                                double SapCJCValue = GetMeasureValueWithDataFilter(_data.ChannelInfo, GetCJCValues);//求出均方值
                                if (!double.IsNaN(SapCJCValue) && !double.IsInfinity(SapCJCValue))
                                {
                                    // The 2-wire reading includes both leads, so half the
                                    // difference is one lead's resistance. For example, 3-wire
                                    // 100.0 and 2-wire 100.6 give r = 0.3, Ra = 100.3 and Rb =
                                    // 100.6. The stored r stops later calls from measuring again.
                                    channel.r = (SapCJCValue - SapValue) / 2;
                                    _data.Ra = PhysicalQuantity.CreateRightInstance(SapValue + channel.r, GetUnit);
                                    _data.Rb = PhysicalQuantity.CreateRightInstance(SapValue + 2 * channel.r, GetUnit);
                                }
                            }
                            else if (myChannelInfo.MeasuringItem is TCMeasuringGear)
                            {
                                double SapCJCValue = GetMeasureValueWithDataFilter(_data.ChannelInfo, GetCJCValues);//求出均方值
                                if (!double.IsNaN(SapCJCValue) && !double.IsInfinity(SapCJCValue))
                                {
                                    // Builds the cold-junction temperature from the filtered CJC
                                    // samples; a NaN or infinite filter result leaves it unset.
                                    _data.CJCTemperature = new MetrologyBase.Temperatures.Temperature(SapCJCValue, GetUnit);
                                }
                            }
                        }
                    }
                    return _data;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return null;
            }
        }
        /// <summary>
        /// Takes a single switch reading under the lock. It never returns null: ChannelData is set
        /// only for a correct response whose state is not -1, with OPEN mapped to true.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            lock (locker)
            {
                DataAcquisitionChannelData _data = new DataAcquisitionChannelData() { ChannelInfo = channel };

                var response = _DeviceCommInstance.GetMeasureValue_Switch();

                if (response.IsCorrect && !((int)response.Result == -1))
                {
                    _data.ChannelData = new Switch(response.Result == OpenCloseState.OPEN);
                }

                return _data;
            }
        }
        #endregion
        #region
        /// <summary>
        /// Returns the _MyRates list itself, so any change a caller makes to it changes the
        /// device's own list.
        /// </summary>
        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return this._MyRates; }
        }

        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }
        /// <summary>
        /// Only stores the rate; no device command is sent, and later calls that read _PresentRate
        /// see it.
        /// </summary>
        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            _PresentRate = rate;
        }
        /// <summary>
        /// Slow maps to 3000 ms, MediumUnableFilter to 1000 ms, and any other rate to 500 ms.
        /// </summary>
        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 3000;
            }
            else if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
            {
                return 1000;
            }
            return 500;
        }
        #endregion

    }
}
