/*
 * Adapts a multi-channel data acquisition instrument to the host's device interfaces by forwarding
 * calls to a lower-level protocol object held in _DeviceCommInstance. Callers set communication
 * settings through InitializeCommunication and then call Open, which creates that protocol object;
 * most other members dereference it and so require Open to have run first. Channel setup goes from
 * SetChannelProfile through CreateChannelConfig into per-channel function types. A read then
 * starts a channel scan, WaitingForDataReady sleeps according to the present acquisition rate, and
 * GetChannelData polls repeated readings and reduces them to one value. The _lock object
 * serializes several device queries and the reading loop, while _PresentRate is shared by
 * InitializeDevice, the rate interface and the delay calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Device.Interfaces.Base;

using Selbera.Comm.Devices.Cyrivik.ASM;
using Selbera.Comm.Devices;
using Selbera.Comm.Core;
using System.Threading;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity.Switch;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base.Multimeters;
using System.Net;
using System.Collections.ObjectModel;
using Cal2.Device.Communications;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using ASM = Selbera.Comm.Devices.Cyrivik.ASM;

namespace Cal2.Device.CyrivikTemperatureController
{
    /// <summary>
    /// 温度采集器 ASM
    /// </summary>
    [ConfigurableDevice("6535")]
    public class CyrivikASM : ISolutionDevice, IMultiChannelTemperatureCollector, IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile
        , IReadingMultiChannelData, ISimpleDAQ, IDataAcquisitionRate, ICurrentCommutation, IAutoMeasuringWire3RTD, ISharingDevice
        , IMultimeterAccuracyInfo, IMeasuringCapability
    {
        /// <summary>
        /// Holds this object typed as ISolutionDevice, so explicitly implemented members such as
        /// CommSettings, Enabled and DeviceCommInstance can be reached from inside the class.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;

        /// <summary>
        /// Backing delegate for the OnInstrumentComm event; the explicit add and remove accessors
        /// combine and remove subscribers here.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        /// <summary>
        /// Written by InitializeCommunication through the CommSettings property and read by Open; a
        /// null value makes Open throw.
        /// </summary>
        private CommSettings _CommSettings;
        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler;
        /// CommInstance_DataReceived ignores events while it is false.
        /// </summary>
        private bool _IsASyncReceived = false;
        /// <summary>
        /// Guards CommInstance_DataReceived against overlapping runs; it is true only inside that
        /// handler's try block.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;

        /// <summary>
        /// The constructor replaces this initial value with the loaded configuration, and
        /// InitializeCommunication replaces it again when the caller supplies a serial config.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Shared monitor for device queries, reset and the multi-reading loop, so these calls
        /// never interleave on the protocol object.
        /// </summary>
        private object _lock = new object();
        private string MemoryStr = string.Empty;
        public CyrivikASM()
        {
            ISolutionDeviceInterface = this;
            // Loads serial defaults under this class's device key, so a serial connection has baud
            // rate, data bits, stop bits and parity even before any caller configures them.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Cyrivik-ASM");
        }

        #region ISolutionDevice 成员
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return _ISubDevices;
            }
            set
            {
                _ISubDevices = value;
            }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return _HostDevice;
            }
            set
            {
                _HostDevice = value;
            }
        }

        /// <summary>
        /// Requires Open to have created _DeviceCommInstance; before that the field is null and the
        /// call throws.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// Created by Open and replaced on every later Open; it stays null until the first Open.
        /// </summary>
        protected ASM.CyrivikASM _DeviceCommInstance = null;

        string ISolutionDevice.DeviceID
        {
            get { return "Cyrivik-ASM"; }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Cyrivik-ASM");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }

        /// <summary>
        /// Always reports no error, and ErrorMsgList below builds a new collection on every read,
        /// so nothing added to it is kept.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Returns the instrument's serial number, or an empty string when the response is not
        /// marked correct.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetSerialNumber();
                if (response.IsCorrect)
                    return response.Result;
                else
                    return "";
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                else
                    return String.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                else
                    return String.Empty;
            }
        }

        /// <summary>
        /// Stores a rate and sends a matching system configuration. Unknown is first rewritten to
        /// Medium in the caller's argument object. Medium and MediumUnableFilter are both stored as
        /// MediumUnableFilter. For example, Unknown becomes Medium, then MediumUnableFilter is
        /// stored, giving 1000 ms integration and a 2000 ms read delay. Any other rate value
        /// changes nothing and still returns true.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.MultimeterRate == DataAcquisitionRate.Unknown)
            {
                argument.MultimeterRate = DataAcquisitionRate.Medium;
            }

            if (argument.MultimeterRate == DataAcquisitionRate.Medium || argument.MultimeterRate == DataAcquisitionRate.MediumUnableFilter)
            {
                ((IDataAcquisitionRate)this).SetPresentRate(DataAcquisitionRate.MediumUnableFilter);
                // The two numbers are passed unchanged to the protocol object; each rate branch
                // sends its own pair, and these are the only device writes in this method.
                _DeviceCommInstance.SetSystemConfig(60, 2);
            }
            else if (argument.MultimeterRate == DataAcquisitionRate.Slow)
            {
                ((IDataAcquisitionRate)this).SetPresentRate(DataAcquisitionRate.Slow);
                _DeviceCommInstance.SetSystemConfig(50, 1);
            }
            else if (argument.MultimeterRate == DataAcquisitionRate.Fast)
            {
                ((IDataAcquisitionRate)this).SetPresentRate(DataAcquisitionRate.Fast);
                _DeviceCommInstance.SetSystemConfig(50, 4);
            }

            return true;
        }

        /// <summary>
        /// Reports success without contacting the instrument; the same holds for LostTrouble below.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// True only when the protocol object's program reset response is marked correct.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.ProgramReset();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        /// <summary>
        /// The empty locked block only waits until any current holder of _lock releases it;
        /// StopDataRecieve below does the same.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
            }
        }
        /// <summary>
        /// 设置存取SyncData
        /// </summary>
        int _SyncReceiveInterval = 300;
        /// <summary>
        /// Defaults to 300 and is simply stored and returned by this property.
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }

        /// <summary>
        /// 指示 当前设备对象是否是虚拟设备
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Serial and network are the two modes handled by InitializeCommunication; serial is the
        /// default mode.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        /// <summary>
        /// 当个设备类型(的一类)支持的通讯方式
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Builds CommSettings for serial or network mode. Any other mode leaves the settings
        /// unchanged. Any exception, such as an unparsable IP address or port, is logged and
        /// swallowed, and the previous settings stay in place.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    // Without a serial config in the call, the one loaded in the constructor for
                    // "Cyrivik-ASM" is used.
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity) { };
                    // The device address is taken only in serial mode; network mode keeps the
                    // earlier address.
                    _DeviceAddress = config.DeviceAddress;
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on malformed text; the catch below logs
                    // the exception, and no settings are assigned for this call.
                    ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10 * 1000);
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice 成员
        /// <summary>
        /// Starts at 0xff and changes through serial InitializeCommunication or SetDeviceAddress,
        /// even though SupportDeviceAddress reports false.
        /// </summary>
        private int _DeviceAddress = 0xff;
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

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
        /// Safe to read before Open: it returns false while no protocol object exists.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (_DeviceCommInstance == null) return false;
                return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// Unlike Online, both accessors dereference the protocol object directly, so they require
        /// Open to have run.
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
        /// The settings check is outside the try block, so a missing configuration surfaces as
        /// MissingCommSettingException instead of a false result. Failures while connecting are
        /// logged and return false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new Cal2.Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A still-connected earlier instance is closed before it is replaced, so two
                // connections never hold the same port at once.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new ASM.CyrivikASM(this.ISolutionDeviceInterface.CommSettings);
                // Sets the protocol object's retry count for its own requests; this happens before
                // Open connects.
                _DeviceCommInstance.RetryCount = 2;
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

        /// <summary>
        /// Stops any channel scan before closing the connection; it does nothing if Open never ran.
        /// </summary>
        void IDevice.Close()
        {
            if (_DeviceCommInstance == null) return;
            _DeviceCommInstance.StopScanChannel();
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// The flag is set before subscribing, so the first event already passes the
        /// IsASyncReceived check. Handlers are attached to the current CommInstance, so after a
        /// later Open they must be registered again.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Returns early when the device is disabled, when async receiving is off, or while a
        /// previous call is still marked as handling. Otherwise it sets the handling flag, and the
        /// finally block always clears it.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled)
                return;
            // 当设备中断接受时自动返回
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            // 当设备正在处理异步信息时放弃此次数据处理操作
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A new delegate for the same method on this instance compares equal to the one added,
            // so this removal detaches the registered handler.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Disposes only the underlying communication object; the protocol object is neither closed
        /// nor cleared.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null && _DeviceCommInstance.CommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion



        #region IMultChannelTemperatureCollector 成员

        /// <summary>
        /// The channel layout is always the fixed one built by GetChannelProfile.
        /// </summary>
        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Describes one standalone board with channels numbered 1 to 8, each with the same
        /// measuring gears, 2-, 3- and 4-wire RTD support and automatic cold junction compensation.
        /// The board goes into the result before its channels are filled; the list holds the same
        /// reference, so it sees them.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            var result = new List<DataAcquisitionBoardInfo>();
            var board = new DataAcquisitionBoardInfo(null, "Cyrivik-ASM", DataAcquisitionBoardType.Standalone);
            result.Add(board);
            board.Channels = new ObservableCollection<DataAcquisitionChannelInfo>();

            board.Describtion = board.BoardType.Name;

            for (int count = 1; count <= 8; count++)
            {
                var channel = new DataAcquisitionChannelInfo(board, count);
                channel.HasAutoColdJunctionCompensation = true;
                channel.MeasuringCapabilitys = new List<MeasuringGearBase>();
                channel.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
                channel.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
                channel.MeasuringCapabilitys.Add(VoltageMeasuringGear.U1V);
                channel.MeasuringCapabilitys.Add(VoltageMeasuringGear.U10V);
                channel.MeasuringCapabilitys.Add(VoltageMeasuringGear.U50V);
                channel.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Kohm);
                channel.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Kohm);
                channel.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
                channel.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                channel.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
                channel.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);

                channel.WireCapabilitys = new List<RTDWireType>();
                channel.WireCapabilitys.Add(RTDWireType.Wire2);
                channel.WireCapabilitys.Add(RTDWireType.Wire3);
                channel.WireCapabilitys.Add(RTDWireType.Wire4);
                board.Channels.Add(channel);
            }
            return result;
        }

        /// <summary>
        /// Converts each profile through CreateChannelConfig and silently drops any that map to
        /// null, then sends the whole list in one protocol call. An empty input still sends an
        /// empty list.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> channelProfiles,bool isCloseOtherChannel)
        {
            List<ChannelConfig> configs = new List<ChannelConfig>();
            foreach (var item in channelProfiles)
            {
                var c = CreateChannelConfig(item);
                if (c == null)
                    continue;
                else
                    configs.Add(c);
            }
            return _DeviceCommInstance.SetChannelConfig(configs);
        }

        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Maps a channel's measuring item to a device function type. It returns null for any
        /// measuring item not listed here, and SetChannelProfile then skips that channel.
        /// </summary>
        private ChannelConfig CreateChannelConfig(DataAcquisitionChannelInfoBase channel)
        {
            //Thermocouple or TCSwitch
            if (channel.MeasuringItem is TCMeasuringGear)
            {
                return new ChannelConfig(channel.ChannelNumber, ASM.FunctionType.TC);
            }
            else if (channel.MeasuringItem is RTDMeasuringGear || channel.MeasuringItem is ResistanceMeasuringGear)
            {
                // The 400 default applies when the instrument is none of the three sensor types
                // below. A 350 maximum gives RTD, exactly 400 still gives RTD, and 1000 gives
                // HighRTD.
                double upper = 400;
                if (channel.Instrument is TemperatureSensorInfo)
                {
                    upper = (channel.Instrument as TemperatureSensorInfo).GetRTDSensorMaxEValue();
                }
                else if (channel.Instrument is DomainModel.Calibration.UUTInfo.RTDInfo)
                {
                    upper = (channel.Instrument as DomainModel.Calibration.UUTInfo.RTDInfo).GetSensorMaxEValue();
                }
                else if (channel.Instrument is DomainModel.Calibration.UUTInfo.SPRTInfo)
                {
                    upper = (channel.Instrument as DomainModel.Calibration.UUTInfo.SPRTInfo).GetSensorMaxEValue();
                }

                // The wire type is passed as its enum's integer value.
                var config = new ResistanceChannelConfig(channel.ChannelNumber, 
                    upper <= 400.0 ? ASM.FunctionType.RTD : ASM.FunctionType.HighRTD, 
                    (int)channel.RTDWireType);
                return config;
            }
            else if (channel.MeasuringItem is ThermistorMeasuringGear)
            {
                // Thermistors use the channel's DUT resistance upper value instead of the sensor
                // maximum, with the same 400 threshold between RTD and HighRTD.
                var config = new ResistanceChannelConfig(channel.ChannelNumber,
                    channel.DUTResistanceUpperValue <= 400 ? ASM.FunctionType.RTD : ASM.FunctionType.HighRTD,
                    (int)channel.RTDWireType);
                return config;
            }
            else if (channel.MeasuringItem is CurrentMeasuringGear)
            {
                return new ChannelConfig(channel.ChannelNumber, ASM.FunctionType.ISENSE);
            }
            else if (channel.MeasuringItem is VoltageMeasuringGear)
            {
                // Gears are compared by ID. The 100 mV range is configured with the thermocouple
                // function type, and every other voltage gear uses DCV.
                if (channel.Gear.ID == VoltageMeasuringGear.U100mV.ID)
                    return new ChannelConfig(channel.ChannelNumber, ASM.FunctionType.TC);
                else
                    return new ChannelConfig(channel.ChannelNumber, ASM.FunctionType.DCV);
            }
            else if (channel.MeasuringItem is SwitchMeasuringGear)
            {
                // Switch channels are configured with the built-in self-test function type.
                return new ChannelConfig(channel.ChannelNumber, ASM.FunctionType.BUILT_IN_SELF_TEST);
            }
            else
                return null;
        }

        #endregion

        #region ISimpleDAQ 成员

        /// <summary>
        /// Passes the channel numbers straight to the protocol object and reports only whether its
        /// response was marked correct.
        /// </summary>
        bool ISimpleDAQ.StartSimpleDAQScan(params int[] channels)
        {
            return _DeviceCommInstance.StartScanChannel(channels).IsCorrect;
        }

        bool ISimpleDAQ.StopSimpleDAQScan()
        {
            return _DeviceCommInstance.StopScanChannel().IsCorrect;
        }

        Dictionary<int, PhysicalQuantity> ISimpleDAQ.GetSimpleDAQMeasureValue(params int[] channels)
        {
            // Always returns null, so readings are obtained only through GetChannelData.
            return null;
        }

        #endregion

        #region IReadingMultiChannelData 成员

        /// <summary>
        /// Starts a scan of the single channel and returns null, not a failed response, when the
        /// reply is null or not marked correct; ReScanChannel behaves the same way.
        /// </summary>
        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            var response =_DeviceCommInstance.StartScanChannel(channel.ChannelNumber);
            if (response != null&&response.IsCorrect)
            {
                return new CommResponse(response);
            }
            else
                return null;
        }

        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            var response = _DeviceCommInstance.StartScanChannel(channel.ChannelNumber);
            if (response != null && response.IsCorrect)
            {
                return new CommResponse(response);
            }
            else
                return null;
        }

        /// <summary>
        /// Blocks the calling thread: 500 ms for temperature switch instruments, otherwise the
        /// rate-based delay, such as 3000 ms at Slow.
        /// </summary>
        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
            if (channel.Instrument is DomainModel.Calibration.UUTInfo.TemperatureSwitchInfo)
            {
                Thread.Sleep(500);
            }
            else
            {
                Thread.Sleep(GetDelayTimeByRate());
            }
            
        }

        /// <summary>
        /// Holds _lock while it polls the channel until channel.Times good readings are collected,
        /// then reduces them to one value. analysis is always returned as a new, unfilled object.
        /// Any exception is logged and yields null.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(
            DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis)
        {
            lock (_lock)
            {
                analysis = new DataAcquistionChannelDataAnalysis();
                try
                {
                    // Counts consecutive failed or empty reads, not equal values, and resets after
                    // every good read. With Times 5, a run of fail, fail, good, fail, fail, fail,
                    // fail returns null on the fourth failure in a row.
                    int sameValueCount = 0;
                    List<Selbera.Domain.IPhysicalQuantity> values = new List<Selbera.Domain.IPhysicalQuantity>();
                    // As a do-while loop it reads at least once, so a Times of zero or less still
                    // collects one value and values[0] below exists.
                    do
                    {
                        var response = _DeviceCommInstance.GetMeasureValue(channel.ChannelNumber);
                        if (!response.IsCorrect || response.Result == null)
                        {
                            if ((++sameValueCount) > 3)
                            {
                                return null;
                            }
                        }
                        else
                        {
                            sameValueCount = 0;
                            values.Add(response.Result);
                        }
                    }
                    while (values.Count < channel.Times);

                    DataAcquisitionChannelData data = new DataAcquisitionChannelData();
                    data.ChannelInfo = channel;

                    var doublevalue = GetMeasureValue(channel, values.Select(t => t.Value).ToList());
                    // The type and unit of the first reading decide the result type. A switch
                    // reading wraps the reduced number in Switch; anything else gets a quantity
                    // created with the first reading's unit.
                    if (values[0] is Selbera.Domain.Electricity.Switch)
                    {
                        data.ChannelData = new Switch(doublevalue);
                    }
                    else
                    {
                        data.ChannelData = PhysicalQuantity.CreateRightInstance(doublevalue, values[0].Unit);
                    }
                    return data;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                }
                return null;
            }
        }

        /// <summary>
        /// Delegates to GetChannelData and discards its analysis output.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            DataAcquistionChannelDataAnalysis analysis = new DataAcquistionChannelDataAnalysis();
            return ((IReadingMultiChannelData)this).GetChannelData(channel, out analysis);
        }

        /// <summary>
        /// Returns NaN for a null or empty list. With filtering set to None it returns the plain
        /// mean, so 1.0, 2.0 and 3.0 give 2.0. Otherwise a DataFilter sized by channel.Times
        /// applies the channel's method and extremum setting.
        /// </summary>
        private double GetMeasureValue(DataAcquisitionChannelInfoBase channel, List<double> values)
        {
            if (values == null || values.Count == 0)
                return double.NaN;
            if (channel.DataFilterMethod == DataCollectorFilteringMethod.None)
            {
                return values.Average();
            }

            DataFilter filter = new DataFilter((int)channel.Times, channel.DataFilterMethod, channel.LeaveOutExtremums);
            filter.AddRange(values.ToArray());
            return filter.GetValue();
        }
        #endregion

        #region IDataCollector Acquisiton Rate
        /// <summary>
        /// Only these three rates are offered to callers. InitializeDevice also accepts Medium and
        /// Unknown but stores MediumUnableFilter for them.
        /// </summary>
        private List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate>() { DataAcquisitionRate.Slow, DataAcquisitionRate.MediumUnableFilter, DataAcquisitionRate.Fast };
        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }

        /// <summary>
        /// Matches the rate InitializeDevice stores for Medium, so the delays hold before any
        /// initialization.
        /// </summary>
        private DataAcquisitionRate _PresentRate = DataAcquisitionRate.MediumUnableFilter;
        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            _PresentRate = rate;
        }

        /// <summary>
        /// Slow gives 3000 ms and MediumUnableFilter gives 1000 ms; Fast and any other value fall
        /// through to 500 ms.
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

        /// <summary>
        /// The wait before reading is longer than the integration time for each rate except Slow:
        /// 3000 ms for Slow, 2000 ms for MediumUnableFilter and 1000 ms otherwise.
        /// </summary>
        private int GetDelayTimeByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 3000;
            }
            else if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
            {
                return 2000;
            }
            return 1000;
        }
        #endregion

        #region ICurrentCommutation 成员
        /// <summary>
        /// 指示是否支持硬件实现的电流换向
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            // Commutation is reported as done in hardware, and the two CurrentCommunicate
            // overloads below return true without sending anything.
            get { return true; }
        }
        /// <summary>
        /// 电流换向延时
        /// </summary>
        UInt16 ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            // Reported default delay of 200; this class does not use the value itself.
            get { return 200; }
        }

        /// <summary>
        /// 是否支持电流换向指令
        /// </summary>
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return false; }
        }

        public DirectionOfCurrent CurrentDirection
        {
            // Always Unknown, because no direction is queried or tracked.
            get { return DirectionOfCurrent.Unknown; }
        }

        /// <summary>
        /// 交变电流指示
        /// </summary>
        bool ICurrentCommutation.CurrentCommunicate()
        {
            return true;
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            return true;
        }

        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            return false;// 功能类设备，跳过此项检查
        }

        #endregion

        #region ICyrivikASM 成员

        /// <summary>
        /// Wire compensation is reported as handled by the instrument itself.
        /// </summary>
        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance
        {
            get { return true; }
        }

        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            // Reports false, so callers should check this flag; SwitchChannel below always throws
            // NotSupportedException.
            get { return false; }
        }

        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IMeasuringCapability 成员
        /// <summary>
        /// Points range display at the multi-channel temperature collector interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IMultiChannelTemperatureCollector); }
        }

        /// <summary>
        /// Both accuracy info methods return an empty string from an empty StringBuilder.
        /// </summary>
        string IMultimeterAccuracyInfo.GetRangeInfo()
        {
            StringBuilder sb = new StringBuilder();
            return sb.ToString();
        }

        string IMultimeterAccuracyInfo.GetAccuracyInfo()
        {
            StringBuilder sb = new StringBuilder();
            return sb.ToString();
        }
        #endregion
    }
}
