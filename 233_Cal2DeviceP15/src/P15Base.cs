/*
 * Adapts a pressure calibrator, reached through a DPC2Base communication object, to the host's
 * solution-device, device, barometer and atmospheric user-calibration interfaces.
 * InitializeCommunication stores CommSettings through ISolutionDeviceInterface, and Open reads
 * them back to build a fresh comm object by reflection, so that order is required before most
 * other members, which dereference DeviceCommInstance. Most device queries run under one shared
 * lock. Readings reach OnInstrumentComm either from a polling thread started by StartPostbackData,
 * or from CommInstance_DataReceived after RegisterAsyncReceivedHandler, which buffers text in
 * MemoryStr until NUL terminators arrive. Failed responses mostly become false, empty strings,
 * null or Empty values rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base;
using Cal2.MetrologyBase.Electricity;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using System.Net;
using Selbera.Comm.Data.Common;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Domain;
using System.Collections.ObjectModel;
using Cal2.Wpf.CommonResx;
using Selbera.Comm.Core;
using System.Threading;
using Cal2.Exceptions;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;


namespace Cal2.Device.P15
{
    /// <summary>
    /// Derived classes supply DeviceCommInstanceType, which Open instantiates with a single
    /// CommSettings argument and casts to DPC2Base, and CurrentDeviceID.
    /// </summary>
    public abstract class P15Base : MultimeterBase, ISolutionDevice, IDigitalBarometer, IATMUserCalibration
    {
        #region 属性

        /// <summary>
        /// Chooses the data path: when true, StartPostbackData starts no thread and
        /// CommInstance_DataReceived accepts data; RegisterAsyncReceivedHandler and
        /// UnRegisiterAsyncReceivedHandler toggle it.
        /// </summary>
        public bool IsASyncReceived { get; set; }
        /// <summary>
        /// Re-entry guard for CommInstance_DataReceived; it is true only while one receive is being
        /// processed, and any receive arriving meanwhile is dropped.
        /// </summary>
        public bool IsHandlingAsyncMessage { get; set; }
        /// <summary>
        /// Text received after the last NUL terminator, prepended to the next chunk so a record
        /// split across reads is joined again.
        /// </summary>
        public string MemoryStr { get; set; }
        /// <summary>
        /// Every comm-settings write, Open and the async handler go through this reference, so it
        /// must be assigned before InitializeCommunication, Open or RegisterAsyncReceivedHandler,
        /// or those calls throw NullReferenceException.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface { get; set; }

        public PressureChannelType PressureChannelType { get; set; }
        /// <summary>
        /// 返回
        /// </summary>
        public DeviceDataReceivedHandler OnInstrumentComm { get; set; }
        /// <summary>
        /// 串口配置
        /// </summary>
        public SerialPortConfig SerialPortConfig { get; set; }
        /// <summary>
        /// 通讯配置
        /// </summary>
        public CommSettings CommSettings { get; set; }

        protected Version SoftVersion { get; private set; }

        /// <summary>
        /// InitializeDevice resets this to auto range after a successful setup.
        /// </summary>
        public MeasuringGearBase PresentMeasuringGear { get; set; }
        public SwitchValue SwitchValue { get; set; }
        public List<MeasuringGearBase> SupportMeasureingGearList { get; set; }

        public ObservableCollection<CommunicationMode> CommModes { get; set; }




        private DPC2Base _DeviceCommInstance;
        /// <summary>
        /// Open replaces this with a newly created instance on every call.
        /// </summary>
        public DPC2Base DeviceCommInstance { get => _DeviceCommInstance; set => _DeviceCommInstance = value; }

        /// <summary>
        /// Serializes commands on DeviceCommInstance among the methods that lock; InitializeDevice,
        /// InitializeCommunication, Open and Close do not take it.
        /// </summary>
        private readonly object locker = new object();
        protected abstract Type DeviceCommInstanceType { get; }
        protected abstract string CurrentDeviceID { get; }
        /// <summary>
        /// Passed to Thread.Sleep between polls, so it is read as milliseconds; at 0 the polling
        /// thread queries back to back.
        /// </summary>
        private int _SyncReceiveInterval;
        #endregion


        #region ISolutionDevice 类型需要实现的内容
        /// <summary>
        /// A fixed ID string, independent of CurrentDeviceID.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "DPC2";
            }
        }
        List<ISolutionDevice> ISolutionDevice.ISubDevices { get; set; }
        ISolutionDevice ISolutionDevice.HostDevice { get; set; }
        bool ISolutionDevice.IsExist()
        {
            lock (locker)
            {
                return DeviceCommInstance.IsExist();
            }
        }
        DeviceInfoBase ISolutionDevice.DeviceInfo { get; set; }
        bool ISolutionDevice.HasError { get { return false; } }
        /// <summary>
        /// A new collection is built on every read, so anything added to a returned instance is not
        /// kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new DeviceErrorMessageCollection(1); } }
        string ISolutionDevice.GetDeviceCode()
        {
            lock (locker)
            {
                return DeviceCommInstance.GetSN();
            }
        }
        string ISolutionDevice.GetDeviceType()
        {
            lock (locker)
            {
                // Model text from the diagnostic model query; an empty string on a failed
                // response.
                iResponse<string> reps = DeviceCommInstance.GetDiagnosticModel();
                if (reps.IsCorrect)
                {
                    return reps.Result;
                }
                return string.Empty;
            }
        }
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (locker)
            {
                // Version text from the device, or an empty string on a failed response.
                iResponse<string> reps = DeviceCommInstance.GetVersion();
                if (reps.IsCorrect)
                {
                    return reps.Result;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Calibrator mode is switched on before any output setup. If that command fails, no TC or
        /// RTD output is configured and false is returned. With no comm instance the mode step is
        /// skipped, and a TC or RTD output setup returns false.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (_DeviceCommInstance != null)
            {
                iResponse res = _DeviceCommInstance.SetCalibratorMode(true);
                if (!res.IsCorrect)
                {
                    return false;
                }
            }


            // Output configuration happens only when the temperature multi-source interface is
            // requested; otherwise the method goes straight to setting the gear.
            if (argument.ContainInterface(typeof(ITemperatureMultiSource)))
            {
                if (argument.SubUUTType != null)
                {
                    // Sub-types not recognised as thermocouples all take the RTD branch.
                    if (SubUUTTypeConstant.IsTc(argument.SubUUTType.UUTTypeID))
                    {
                        TCConfig tc = new TCConfig();
                        // The sub-type name must match a TCSensorType member exactly, or
                        // Enum.Parse throws ArgumentException, which this method does not catch.
                        tc.TCSensorType = (TCSensorType)Enum.Parse(typeof(TCSensorType), argument.SubUUTType.Name);
                        // Maps the common CJC enum onto the device enum by name; any other value
                        // leaves tc.CJCType at its default.
                        switch (argument.CJCType)
                        {
                            case Selbera.Comm.Data.Common.CJCType.Auto:
                                tc.CJCType = Selbera.Comm.Devices.DPC2.CJCType.Auto;
                                break;
                            case Selbera.Comm.Data.Common.CJCType.Internal:
                                tc.CJCType = Selbera.Comm.Devices.DPC2.CJCType.Internal;
                                break;
                            case Selbera.Comm.Data.Common.CJCType.External:
                                tc.CJCType = Selbera.Comm.Devices.DPC2.CJCType.External;
                                break;
                        }
                        tc.CJCValue = argument.FixedValue;
                        // Resolution 3 and four-wire connection are fixed for every thermocouple
                        // setup, as for RTD below.
                        tc.Resolution = 3;
                        tc.TCUnit = argument.Unit;
                        tc.WireType = OhmWires.Four;
                       
                        if (_DeviceCommInstance == null || !_DeviceCommInstance.SetCalibratorTCOutputFunction(tc).IsCorrect)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        RTDConfig rtds = new RTDConfig();
                        // RTDs have no cold-junction setting, so only the sensor type, unit,
                        // resolution and wiring are sent.
                        rtds.RTDSensorType = RTDSensorTypeHelper.Converter(argument.SubUUTType.Name);
                       
                        rtds.Resolution = 3;
                        rtds.RTDUnit = argument.Unit;
                        rtds.WireType = OhmWires.Four;
                        
                        if (_DeviceCommInstance == null || !_DeviceCommInstance.SetCalibratorRTDOutputFunction(rtds).IsCorrect)
                        {
                            return false;
                        }
                    }
                }
            }
            // Also reached when no temperature output was requested, so every successful
            // initialization ends in auto range.
            PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (locker)
            {
                // Maps the bool to the device's on/off state; true locks the keyboard.
                OpenCloseState state = isLock ? OpenCloseState.On : OpenCloseState.Off;
                iResponse reps = DeviceCommInstance.SetLockState(state);
                if (reps.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }
        bool ISolutionDevice.Reset()
        {
            lock (locker)
            {
                iResponse reps = DeviceCommInstance.Reset();
                if (reps.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm { add => OnInstrumentComm += value; remove => OnInstrumentComm -= value; }
        int ISolutionDevice.SyncReceiveInterval { get => _SyncReceiveInterval; set => _SyncReceiveInterval = value; }
        public Thread SyncDataUploadThread { get; set; }
        /// <summary>
        /// On the async path nothing is started here. On the sync path at most one polling thread
        /// exists, because a thread is created only while the field is null.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (locker)
            {
                if (IsASyncReceived)
                {
                    //需要调用RegisterAsyncReceivedHandler，之后会自动调用OnInstrumentComm上传数据
                }
                else
                {
                    if (SyncDataUploadThread == null)
                    {
                        SyncDataUploadThread = new Thread(() =>
                        {
                            // Runs until StopDataRecieve or Dispose aborts the thread; an
                            // exception thrown by either query ends the loop.
                            while (true)
                            {

                                // Sleeping before the first query means the first sample arrives
                                // one interval after start.
                                Thread.Sleep(_SyncReceiveInterval);
                                Pressure ps = (this as IPressureGauge).GetPressure();
                                PhysicalQuantity pq = (this as IMultimeter).GetMeasurementValue();

                                if (OnInstrumentComm != null)
                                {

                                    // Pressure comes first and the multimeter reading second; the
                                    // handler runs on this background thread.
                                    OnInstrumentComm(this, new List<MeasureValueBase> { ps, pq });
                                }
                            }

                        });
                        // A background thread does not keep the process alive on exit.
                        SyncDataUploadThread.IsBackground = true;
                        SyncDataUploadThread.Start();
                    }
                }
            }
        }
        /// <summary>
        /// On the sync path it aborts the poller and clears the field so StartPostbackData can
        /// create a new one; on the async path the handler stays registered until
        /// UnRegisiterAsyncReceivedHandler. Exceptions are logged, not rethrown.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (locker)
            {
                try
                {
                    if (IsASyncReceived)
                    {

                    }
                    else//同步通信方式
                    {
                        if (SyncDataUploadThread != null)
                        {
                            SyncDataUploadThread.Abort();
                            SyncDataUploadThread = null;
                        }
                    }
                }
                catch (Exception exp)
                {
                    Cal2Logger.Instance.Exception(exp);
                }
            }
        }
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return CommModes; }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.USB; }
        }
        /// <summary>
        /// Only builds settings; nothing is opened until Open reads them. A mode not handled below
        /// leaves the stored settings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    SerialPortConfig = config.SerialPortConfig;
                }
                // If no serial configuration was ever supplied, SerialPortConfig is null here and
                // this line throws.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, SerialPortConfig.Baudrate, SerialPortConfig.DataBits, SerialPortConfig.StopBits, SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed text, which is
                // not caught here.
                var commSettings = new SocketCommSettings(
                      IPAddress.Parse(config.IPAddress),
                      int.Parse(config.Port), true, 2500);
                commSettings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = commSettings;
            }
            else if (config.CommunicationMode == CommunicationMode.USB)
            {
                // Only when all three USB identifiers are empty does the serial configuration get
                // taken from the incoming config.
                if (string.IsNullOrEmpty(config.Pid) && string.IsNullOrEmpty(config.Vid) && string.IsNullOrEmpty(config.Location))
                {
                    SerialPortConfig = config.SerialPortConfig;
                }
                // Vid and Pid are parsed as hexadecimal; an empty one is passed as 0.
                ISolutionDeviceInterface.CommSettings = new UsbCommSettings(
                    string.IsNullOrEmpty(config.Vid) ? (ushort)0 : Convert.ToUInt16(config.Vid, 16), string.IsNullOrEmpty(config.Pid) ? (ushort)0 : Convert.ToUInt16(config.Pid, 16), config.Location);
            }
            else if (config.CommunicationMode == CommunicationMode.Bluetooth)
            {
                // When IsBLEDevice is false, BLE settings are built; otherwise BLED settings with
                // a serial port. Both use the same two fixed UUID strings.
                if (!config.IsBLEDevice)
                {
                    var commSettings = new BLECommSettings(
                         ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                              "af661820-d14a-4b21-90f8-54d58f8614f0",
                              "1b6b9415-ff0d-47c2-9444-a5032f727b2d",
                              config.AdvVersion);
                    commSettings.WorkMode = Selbera.Comm.Core.CommMode.BLE;
                    ISolutionDeviceInterface.CommSettings = commSettings;
                }
                else
                {
                    var commSettings = new BLEDCommSettings(config.BLEDSerialPort,
                              ulong.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                              "af661820-d14a-4b21-90f8-54d58f8614f0",
                              "1b6b9415-ff0d-47c2-9444-a5032f727b2d",
                              config.AdvVersion);
                    commSettings.WorkMode = Selbera.Comm.Core.CommMode.BLED;
                    ISolutionDeviceInterface.CommSettings = commSettings;
                }
            }
        }

        /// <summary>
        /// Returns false only when the multimeter interface is requested, the UUT is P_TRANSMITTER,
        /// and a non-null sub-type is not one of the four listed IDs; every other case, including a
        /// null sub-type, returns true.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                {
                    if (args.SubUUTType != null)
                    {
                        if (args.SubUUTType.UUTTypeID == 10030010
                            || args.SubUUTType.UUTTypeID == 10030020
                            || args.SubUUTType.UUTTypeID == 10030030
                            || args.SubUUTType.UUTTypeID == 10030040)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Exact type equality, so an interface derived from one of these four does not match.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureSource)) return true;
            else if (type == typeof(IPressureController)) return true;
            else if (type == typeof(IPressureGauge)) return true;
            else if (type == typeof(IMultimeter)) return true;
            else return false;
        }
        /// <summary>
        /// Case-sensitive comparison; a null deviceID throws NullReferenceException.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            if (deviceID.Equals("Solvivia")) return true;
            else if (deviceID.Equals("DPS")) return true;
            else if (deviceID.Equals("DPSEX")) return true;
            else return false;
        }
        #endregion

        #region IDevice 类型需要实现的内容

        /// <summary>
        /// Fixed address 255 with addressing unsupported, so SetDeviceAddress does nothing.
        /// </summary>
        int IDevice.DeviceAddress { get { return 255; } }
        bool IDevice.SupportDeviceAddress { get { return false; } }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }
        bool IDevice.SupportConfigUsbLocation { get { return true; } }
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return DeviceCommInstance;
            }
        }

        CommSettings IDevice.CommSettings
        {
            get
            {
                return CommSettings;
            }
            set
            {
                CommSettings = value;
            }
        }
        /// <summary>
        /// False when Open has not yet created a comm instance.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (DeviceCommInstance != null)
                    return DeviceCommInstance.Connected;
                return false;
            }
        }
        /// <summary>
        /// Reads and writes go straight to the comm instance, so Open must have created it first.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return DeviceCommInstance.Enabled;
            }
            set
            {
                DeviceCommInstance.Enabled = value;
            }
        }
        /// <summary>
        /// The settings check before the try lets MissingCommSettingException reach the caller;
        /// failures inside the try are logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                // A still-connected previous instance is closed before it is replaced.
                if (DeviceCommInstance != null && DeviceCommInstance.Connected)
                {
                    DeviceCommInstance.Close();
                }
                DeviceCommInstance = Activator.CreateInstance(DeviceCommInstanceType,
                    ISolutionDeviceInterface.CommSettings) as DPC2Base;
                // BLE and BLED links get their own receive-idle and request timeouts; other links
                // keep the policy defaults.
                if (_DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.BLE
                    || _DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.BLED)
                {
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                    _DeviceCommInstance.Policy.RequestTimeOut = 2000;
                }
                DeviceCommInstance.RetryCount = 2;
                return DeviceCommInstance.Open();
            }
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {

        }
        void IDevice.Close()
        {
            // Null-safe, so Close before Open does nothing.
            DeviceCommInstance?.Close();
        }
        bool IDevice.IsASyncReceived { get { return IsASyncReceived; } }
        bool IDevice.IsHandlingAsyncMessage { get { return IsHandlingAsyncMessage; } }
        /// <summary>
        /// The flag is set before subscribing, because the handler drops data while the flag is
        /// false. This needs Open to have created the comm instance.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }
        /// <summary>
        /// Unsubscribes before clearing the flag, in reverse order of registration.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            IsASyncReceived = false;
        }

        /// <summary>
        /// Stops the polling thread before disposing the channel so it cannot query a disposed
        /// connection; DeviceCommInstance must exist.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IDigitalBarometer 类型需要实现的内容

        /// <summary>
        /// True only when the query succeeds and the barometric sensor reports OnLine.
        /// </summary>
        bool IDigitalBarometer.IsExist()
        {
            lock (locker)
            {
                iResponse<OnOFFLineState> reps = DeviceCommInstance.GetBMPOnlineState();
                return reps.IsCorrect && reps.Result == OnOFFLineState.OnLine;
            }
        }
        /// <summary>
        /// Sends no command and always reports success; SetBarometerUnit below does the same.
        /// </summary>
        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (locker)
            {
                return true;
            }
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock (locker)
            {
                iResponse<string> reps = DeviceCommInstance.GetDiagnosticBarosensorSN();
                if (reps.IsCorrect) return reps.Result;
                return string.Empty;
            }
        }
        string IDigitalBarometer.GetModel()
        {
            lock (locker)
            {
                return string.Empty;
            }
        }
        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (locker)
            {
                return true;
            }
        }
        /// <summary>
        /// Converts the library pressure into the app's Pressure using the unit's display text;
        /// Pressure.Empty on a failed response.
        /// </summary>
        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (locker)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> reps = DeviceCommInstance.GetDiagnosticBarosensor();
                if (reps.IsCorrect)
                {
                    double val = reps.Result.Value;
                    Selbera.Domain.Unit newUnit = reps.Result.Unit;
                    return new Pressure(val, newUnit.Display);
                }
                return Pressure.Empty;
            }
        }
        /// <summary>
        /// Same conversion for the range bounds; PressureRange.Empty on failure.
        /// </summary>
        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (locker)
            {
                iResponse<Selbera.Domain.Mechanics.PressureRange> reps = DeviceCommInstance.GetDiagnosticBarosensorRange();
                if (reps.IsCorrect)
                {
                    double lowVal = reps.Result.LowerValue;
                    double upVal = reps.Result.UpperValue;
                    Selbera.Domain.Unit newUnit = reps.Result.Unit;
                    return new PressureRange(lowVal, upVal, newUnit.Display);
                }
                return PressureRange.Empty;
            }
        }
        #endregion

        #region IPressureATMUserCalibration 类型需要实现的内容

        List<ATMCalibrationType> IATMUserCalibration.GetSupportedCalibrationType()
        {
            // Multipoint is listed before single point.
            return new List<ATMCalibrationType> { ATMCalibrationType.MultiPoint, ATMCalibrationType.SinglePoint };
        }

        /// <summary>
        /// Multipoint data is tried first; single-point data is read only when the multipoint
        /// Result is null. Result is read whether or not the response was correct.
        /// </summary>
        PressureCalibrationData IATMUserCalibration.GetCalibraionData()
        {
            lock (locker)
            {
                UserCalibrationData data = DeviceCommInstance.GetATMUserCalibrationData(Selbera.Comm.Devices.DPC2.ATMCalType.Multipoint).Result;
                if (data == null)
                {
                    data = DeviceCommInstance.GetATMUserCalibrationData(Selbera.Comm.Devices.DPC2.ATMCalType.SinglePoint).Result;
                }
                if (data != null && data.CalDatas != null && data.CalDatas.Count > 0)
                {
                    PressureCalibrationData calData = new PressureCalibrationData();
                    calData.CalibrationDate = data.CalDate;
                    calData.Datas = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationPointData>();
                    for (int i = 0; i < data.CalDatas.Count; i++)
                    {
                        UserCalibrationPoint p = data.CalDatas[i];
                        // Index comes from the device, and the unit of each point comes from its
                        // reference pressure; the actual value is copied without its own unit.
                        calData.Datas.Add(new PressureCalibrationPointData() { Index = p.Index, ReferenceValue = p.ReferencePressure.Value, ActualValue = p.ActualPressure.Value, StrUnit = p.ReferencePressure.Unit.Display });
                    }
                    return calData;
                }
                // Null when neither type has any calibration points.
                return null;
            }
        }
        /// <summary>
        /// Expects exactly two values, index 0 for multipoint and 1 for single point, both labelled
        /// kPa; any other count or type gives Pressure.Empty.
        /// </summary>
        Pressure IATMUserCalibration.GetOriginalValue(ATMCalibrationType type)
        {
            lock (locker)
            {
                iResponse<List<double>> reps = DeviceCommInstance.GetBMPOrgValue();
                if (reps.IsCorrect && reps.Result != null && reps.Result.Count == 2)
                {
                    if (type == ATMCalibrationType.MultiPoint)
                    {
                        return new Pressure(reps.Result[0], "kPa");
                    }
                    else if (type == ATMCalibrationType.SinglePoint)
                    {
                        return new Pressure(reps.Result[1], "kPa");
                    }
                }
                return Pressure.Empty;
            }
        }
        List<PressureCalibrationPointData> IATMUserCalibration.GetDefaultCalibrationPoints(ATMCalibrationType type)
        {
            // Multipoint defaults are 60 and 110 kPa, single point 110 kPa, and any other type
            // gets an empty list; the reference always equals the set point.
            if (type == ATMCalibrationType.MultiPoint)
            {
                return new List<PressureCalibrationPointData>()
                {
                    new PressureCalibrationPointData(){ Index=1,SetPointValue=60, ReferenceValue=60,StrUnit="kPa"},
                    new PressureCalibrationPointData(){ Index=2,SetPointValue=110, ReferenceValue=110,StrUnit="kPa"},
                };
            }
            else if (type == ATMCalibrationType.SinglePoint)
            {
                return new List<PressureCalibrationPointData>()
                {
                    new PressureCalibrationPointData(){ Index=1,SetPointValue=110, ReferenceValue=110 ,StrUnit="kPa"},
                };
            }
            else
            {
                return new List<PressureCalibrationPointData>();
            }
        }
        /// <summary>
        /// Restores the device calibration first and ignores that result, then writes the new
        /// points; the return value reflects only the final write.
        /// </summary>
        bool IATMUserCalibration.SetCalibrationData(PressureCalibrationData calData)
        {
            lock (locker)
            {
                if (calData == null || calData.Datas == null || calData.Datas.Count < 0)
                    return false;
                DeviceCommInstance.RestoreATMUserCalibrationData();
                UserCalibrationData data = new UserCalibrationData();

                // Without a date, the current local time is stored.
                if (calData.CalibrationDate.HasValue)
                    data.CalDate = calData.CalibrationDate.Value;
                else
                    data.CalDate = DateTime.Now;
                data.CalDatas = new List<UserCalibrationPoint>();
                for (int i = 0; i < calData.Datas.Count; i++)
                {
                    PressureCalibrationPointData d = calData.Datas[i];
                    // Points missing a reference or actual value are skipped, but Index still
                    // follows input position: three inputs with the second lacking an actual value
                    // give indices 1 and 3.
                    if (d.ReferenceValue.HasValue && d.ActualValue.HasValue)
                    {
                        data.CalDatas.Add(new UserCalibrationPoint()
                        {
                            Index = i + 1,
                            ReferencePressure = new Selbera.Domain.Mechanics.Pressure(d.ReferenceValue.Value, Selbera.Domain.Unit.Parse(d.StrUnit)),
                            ActualPressure = new Selbera.Domain.Mechanics.Pressure(d.ActualValue.Value, Selbera.Domain.Unit.Parse(d.StrUnit))
                        });
                    }
                }
                return DeviceCommInstance.SetATMUserCalibrationData(data).IsCorrect;
            }
        }
        bool IATMUserCalibration.RestoreCalibrationData()
        {
            lock (locker)
            {
                return DeviceCommInstance.RestoreATMUserCalibrationData().IsCorrect;
            }
        }
        #endregion

        /// <summary>
        /// Reads all available bytes, decodes them with the channel's encoding, joins them to the
        /// leftover text and splits on NUL. Each complete segment triggers the callback; the
        /// trailing piece is kept. Example: MemoryStr "AB" plus read "C\0DE" gives "ABC\0DE"; "ABC"
        /// is complete but too short, so no callback; MemoryStr becomes "DE".
        /// </summary>
        private void CommInstance_DataReceived()
        {
            //设备无效时，无法使用。
            if (!ISolutionDeviceInterface.Enabled) return;
            //不是事件上传方式获取数据，抛弃。
            if (!ISolutionDeviceInterface.IsASyncReceived)
            {
                return;
            }
            //处于正在处理事件上传的的过程，抛弃。
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
            {
                return;
            }
            try
            {
                // Set inside try so the finally block always clears it, even when decoding or the
                // callback throws.
                IsHandlingAsyncMessage = true;
                string str = MemoryStr;
                if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                {
                    byte[] buffer;
                    int count = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out buffer);
                    if (count > 0)
                    {
                        str = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(buffer);
                        str = MemoryStr + str;
                        // Cleared here because the split below assigns the new remainder.
                        MemoryStr = string.Empty;
                    }
                    else
                    {
                        // The read returned no bytes, so only the buffered text is examined.
                        str = MemoryStr;
                    }
                }
                // With no NUL in the text, the whole string is kept and waits for its terminator.
                // When nothing was available to read, str is MemoryStr, which is kept as it was.
                if (str.Contains("\0"))
                {
                    var strSplits = str.Split('\0');
                    MemoryStr = strSplits[strSplits.Length - 1];

                    for (int i = 0; i < strSplits.Length - 1; i++)
                    {
                        string tmpStr = strSplits[i];
                        // Segment content is not parsed; only segments of at least 32 characters
                        // raise the callback, with an empty Pressure, and shorter ones are
                        // dropped.
                        if (tmpStr.Length >= 32)
                        {
                            Pressure tmpTp = Pressure.Empty;
                            if (OnInstrumentComm != null)
                            {
                                OnInstrumentComm(this, new List<MeasureValueBase> { tmpTp });
                            }
                        }
                    }
                }
                else
                {
                    MemoryStr = str;
                }
            }
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
            }
            finally
            {
                IsHandlingAsyncMessage = false;
            }
        }
    }
}
