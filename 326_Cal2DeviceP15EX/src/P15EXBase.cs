/*
 * Drives a multifunction calibrator-style instrument through several device interfaces: multimeter
 * gear switching and readings, single-channel data acquisition for RTD, thermistor, thermocouple,
 * voltage, current and switch inputs, the built-in barometer and its user calibration, USB driver
 * status, and pushing readings to listeners. Derived classes supply only the communication class
 * type and the device ID. InitializeCommunication stores CommSettings through
 * ISolutionDeviceInterface, and IDevice.Open then builds DeviceCommInstance from
 * DeviceCommInstanceType with those settings, so that order must hold before any measurement call.
 * Most device calls run inside the shared locker so that heartbeat, the polling thread and user
 * actions do not interleave requests and responses. Each device reply is an iResponse whose
 * IsCorrect flag decides between a converted value and an Empty, false or null result.
 */
namespace Cal2.Device.P15EX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;

    using Cal2.Device.Base;
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Base.DeviceInfo;
    using Cal2.Device.Base.ErrorMessage;
    using Cal2.Device.Base.TemperatureMultipexSwitch;
    using Cal2.Device.Communications;
    using Cal2.Device.Interfaces;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.Device.Interfaces.Temperatures;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Temperatures;
    using Cal2.Exceptions;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Electricity.Switch;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.Util;
    using Selbera.Comm.Core;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.DPCEX;
    using Selbera.Domain;
    using Selbera.Drivers.DriverInstaller;
using Cal2.Wpf.ModuleBase;

    using UnitUtility = Selbera.Domain.Unit;
    using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
    using PhysicalQuantityRange = Cal2.MetrologyBase.PhysicalQuantityRange;
    using UnitConverter = Cal2.MetrologyBase.UnitConverter;
    using RangeType = Selbera.Comm.Devices.DPCEX.RangeType;

    /// <summary>
    /// P15x系列的控制类：
    /// </summary>
    public abstract class P15EXBase : MultimeterBase, ISolutionDevice, IDevice, IDisposable, IMultiZero, IReadingMultiChannelData,
        IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile, IInstallDriver, ISharingDevice, IUSBLanlaNorommPort, IDigitalBarometer, IATMUserCalibration
    {
        /// <summary>
        /// Backing field for DeviceCommInstance. It stays null until IDevice.Open creates it, and
        /// every later Open replaces it.
        /// </summary>
        private Selbera.Comm.Devices.DPCEXBase _DeviceCommInstance;
        private USBDriverInstaller _DriverInstaller;
        /// <summary>
        /// Concrete communication class that IDevice.Open instantiates through Activator, passing
        /// the CommSettings as the only constructor argument. The result is cast with "as" to
        /// DPCEXBase, so a type outside that hierarchy leaves DeviceCommInstance null.
        /// </summary>
        protected abstract Type DeviceCommInstanceType { get; }

        /// <summary>
        /// Returned unchanged as ISolutionDevice.DeviceID.
        /// </summary>
        protected abstract string CurrentDeviceID { get; }

        #region -- IDiscreteDevice Implmented

        /// <summary>
        /// Set true by RegisterAsyncReceivedHandler and false by UnRegisiterAsyncReceivedHandler.
        /// While true, StartPostbackData and StopDataRecieve return at once, and
        /// CommInstance_DataReceived processes incoming bytes.
        /// </summary>
        public bool IsASyncReceived { get; set; }

        /// <summary>
        /// Re-entrance guard for CommInstance_DataReceived. It is raised at the start of handling
        /// and cleared in its finally block.
        /// </summary>
        public bool IsHandlingAsyncMessage { get; set; }

        public bool HardwareCurrentCommutation { get; set; }

        public bool IsSupportCurrentCommutationCommand { get; set; }

        public bool HardwareMeasuringWirewoundResistance { get; set; }

        public bool IsSupportChangingChannelWiringMethodCommand { get; set; }

        public bool IsNeedCloseZero { get; }

        public bool FixedChannelProfile { get; set; }

        public ushort DefaultDelayOfCurrentCommutation { get; set; }
        #endregion

        /// <summary>
        /// Holds text received asynchronously after the last NUL separator, so that a message split
        /// across two DataReceived events is joined on the next call.
        /// </summary>
        public string MemoryStr { get; set; }
        public PressureChannelType PressureChannelType { get; set; }
        public ISolutionDevice ISolutionDeviceInterface { get; set; }
        /// <summary>
        /// Delegate called with fresh measure values, both by the polling thread and by the
        /// asynchronous receive handler. The explicit ISolutionDevice event adds and removes
        /// handlers through it.
        /// </summary>
        public DeviceDataReceivedHandler OnInstrumentComm { get; set; }

        public SerialPortConfig SerialPortConfig { get; set; }

        public CommSettings CommSettings { get; set; }

        public Version SoftVersion { get; private set; }

        /// <summary>
        /// Updated only when a ChangeToMeasure_* call succeeds, and set to the pulse auto-range
        /// gear by InitializeDevice.
        /// </summary>
        public MeasuringGearBase PresentMeasuringGear { get; set; }

        /// <summary>
        /// 当前档位下的设备量值
        /// </summary>
        public Cal2.MetrologyBase.Electricity.SwitchValue SwitchValue { get; set; }
        /// <summary>
        /// 档位集合
        /// </summary>
        public List<MeasuringGearBase> SupportMeasureingGearList { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<CommunicationMode> CommModes { get; set; }

        /// <summary>
        /// 支持的源类型
        /// </summary>
        public List<SourceType> SupportSourceTypes { get; set; }

        /// <summary>
        /// The live protocol object that almost every method dereferences without a null check, so
        /// IDevice.Open must have succeeded before those methods are used.
        /// </summary>
        public Selbera.Comm.Devices.DPCEXBase DeviceCommInstance
        {
            get
            {
                return this._DeviceCommInstance;
            }

            set
            {
                this._DeviceCommInstance = value;
            }
        }

        public USBDriverInstaller DriverInstaller
        {
            get
            {
                // The installer is created on first access and then cached, so GetDeviceStatus and
                // ManualInstallDriver always talk to the same instance.
                if (this._DriverInstaller == null)
                {
                    this._DriverInstaller = new USBDriverInstaller("STM32", unchecked(0x0483), unchecked(0x5740));
                }

                return this._DriverInstaller;
            }
        }

        /// <summary>
        /// 在任一设备控制类里面建立一个locker用于设备连接和与设备通讯的互斥处理
        /// 在设备接入系统的时候会开启一个设备连接心跳，并且可能出现客户会同时在进行设备操作
        /// 此时会引起设备通讯信号的混乱（送请求，收响应），因为所有通讯方法是共用一个
        /// 串口的输出流和输入流的，所以很重要
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Only the exact U100mV gear object selects the millivolt command, and every other gear
        /// selects the volt command. The requested gear becomes PresentMeasuringGear only when the
        /// device confirms the change.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (locker)
            {
                // Placeholder reply; both branches below overwrite it.
                iResponse res = new iResponse<bool>(); 
                if(gear == VoltageMeasuringGear.U100mV)
                {
                    res = this.DeviceCommInstance.ChangeToMeasure_mV();
                }
                else
                {
                    res = this.DeviceCommInstance.ChangeToMeasure_V();
                }
                if (res.IsCorrect)
                {
                    this.PresentMeasuringGear = gear; return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Reads whatever the device is currently measuring and turns its unit string into a unit
        /// through UnitConverterHelper. The volt, ohm and ampere readers share this body, so the
        /// mode chosen by the last ChangeToMeasure_* call decides the quantity. A failed reply
        /// gives PhysicalQuantity.Empty.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            lock (locker)
            {
                var rm = this.DeviceCommInstance.GetMeasureValue();
                if (rm.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(rm.Result.Value
                        , UnitConverterHelper.GetInstance().ConverterStrToUnit(rm.Result.Unit));
                }
                else return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Same read as GetMeasureValue_V. The result is a resistance only if an ohm mode was
        /// selected beforehand.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            lock (locker)
            {
                var rm = this.DeviceCommInstance.GetMeasureValue();
                if (rm.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(rm.Result.Value
                        , UnitConverterHelper.GetInstance().ConverterStrToUnit(rm.Result.Unit));
                }
                else return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Accepts any CurrentMeasuringGear and always sends the milliamp command, whichever
        /// current gear was asked for. Gears of any other type return false without contacting the
        /// device.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse res = new iResponse<bool>();

                if (gear is CurrentMeasuringGear)
                {
                    res = this.DeviceCommInstance.ChangeToMeasure_mA();
                }
                else
                {
                    return false;
                }

                if (res.IsCorrect)
                {
                    this.PresentMeasuringGear = gear; return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Same read path as the volt and ohm readers, returning Empty when the reply is not
        /// correct.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            lock (locker)
            {
                var rm = this.DeviceCommInstance.GetMeasureValue();
                if (rm.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(rm.Result.Value
                         , UnitConverterHelper.GetInstance().ConverterStrToUnit(rm.Result.Unit));
                }
                else return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Only switch gears pass. Anything else returns false before any command is sent.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse res = new iResponse<bool>();

                if (gear is SwitchMeasuringGear)
                {
                    res = this.DeviceCommInstance.ChangeToMeasure_Switch();
                }
                else
                {
                    return false;
                }

                if (res.IsCorrect)
                {
                    this.PresentMeasuringGear = gear; return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Sends the frequency command for any gear without checking its type, and records that
        /// gear on success.
        /// </summary>
        protected override bool ChangeToMeasure_Frequency(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse res = this.DeviceCommInstance.ChangeToMeasure_Hz();

                if (res.IsCorrect)
                {
                    this.PresentMeasuringGear = gear;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sends the pulse command for any gear and records it on success, in the same way as the
        /// frequency switch.
        /// </summary>
        protected override bool ChangeToMeasure_Pluse(MeasuringGearBase gear)
        {
            lock (locker)
            {
                iResponse res = this.DeviceCommInstance.ChangeToMeasure_Pulse();

                if (res.IsCorrect)
                {
                    this.PresentMeasuringGear = gear;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #region ISolutionDevice接口实现
        string ISolutionDevice.DeviceID
        {
            get { return this.CurrentDeviceID; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices { get; set; }

        ISolutionDevice ISolutionDevice.HostDevice { get; set; }

        /// <summary>
        /// Asks the device whether it responds, under the lock so this probe cannot interleave with
        /// other traffic.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (this.locker)
            {
                return this.DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo { get; set; }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// A new collection is built on every read, so changes made to a returned instance are not
        /// kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// Returns the serial number string exactly as the communication layer gives it, with no
        /// IsCorrect check.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (this.locker)
            {
                return this.DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// Falls back to an empty string when the model query fails, so callers cannot tell a
        /// failure from a blank model.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (this.locker)
            {
                iResponse<string> handle = this.DeviceCommInstance.GetModel();
                if (handle.IsCorrect)
                {
                    return handle.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same pattern as GetDeviceType: the firmware version text, or an empty string when the
        /// query fails.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (this.locker)
            {
                iResponse<string> handle = this.DeviceCommInstance.GetVersion();
                if (handle.IsCorrect)
                {
                    return handle.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Sends nothing to the device and ignores the argument. It only resets the tracked gear to
        /// pulse auto-range.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            this.PresentMeasuringGear = PluseMeasuringGear.AutoRange;

            return true;
        }

        /// <summary>
        /// Takes the lock but sends no keyboard command, and always reports success.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (this.locker)
            {
                return true;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            return true;
        }

        /// <summary>
        /// Adding or removing a handler goes through the OnInstrumentComm property, which reads the
        /// delegate, combines it and writes it back.
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                this.OnInstrumentComm += value;
            }

            remove
            {
                this.OnInstrumentComm -= value;
            }
        }

        /// <summary>
        /// get or set Synchronous receive device data interval
        /// </summary>
        private int _SyncReceiveInterval;
        /// <summary>
        /// Milliseconds the polling thread sleeps before each sample. It is passed straight to
        /// Thread.Sleep, so 0 only yields, -1 blocks forever and any other negative value makes
        /// Sleep throw.
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return this._SyncReceiveInterval;
            }

            set
            {
                this._SyncReceiveInterval = value;
            }
        }

        /// <summary>
        /// 数据偷听线程
        /// </summary>
        public Thread SyncDataUploadThread { get; set; }

        /// <summary>
        /// Starts a background polling loop unless asynchronous receive is active or a thread
        /// already exists, so at most one poller runs. Each cycle sleeps, reads a pressure through
        /// IPressureGauge and a value through IMultimeter, then raises OnInstrumentComm with both.
        /// The concrete class must implement IPressureGauge, because the "as" casts are used
        /// without a null check.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (locker)
            {
                if (((IDevice)this).IsASyncReceived)
                {
                    return;  //通过驱动已经开启异步接收
                }

                if (this.SyncDataUploadThread == null)
                {
                    this.SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            Thread.Sleep(_SyncReceiveInterval);
                            Pressure p = (this as IPressureGauge).GetPressure();
                           PhysicalQuantity  m= (this as IMultimeter).GetMeasurementValue();
                            if (this.OnInstrumentComm != null)
                            {
                                this.OnInstrumentComm(this, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() { p,m });
                            }
                        }
                    });
                    // A background thread does not keep the process alive when the application
                    // exits.
                    this.SyncDataUploadThread.IsBackground = true;
                    this.SyncDataUploadThread.Start();
                }
            }
        }

        /// <summary>
        /// Aborts the poller and clears the reference so a later StartPostbackData can create a new
        /// one. Exceptions from aborting are logged rather than raised, and nothing happens while
        /// asynchronous receive is active.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (locker)
            {
                try
                {
                    if (((IDevice)this).IsASyncReceived)
                    {
                        return;  //通过驱动己经停止异步接收
                    }

                    if (this.SyncDataUploadThread != null)
                    {
                        this.SyncDataUploadThread.Abort();
                        this.SyncDataUploadThread = null;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        System.Collections.ObjectModel.ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return this.CommModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Builds the CommSettings for the chosen transport and stores them on
        /// ISolutionDeviceInterface, which must already be assigned. IDevice.Open reads them from
        /// there later. A mode other than serial, network or USB leaves the settings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    // A missing port configuration keeps the previously stored SerialPortConfig,
                    // which then supplies the baud rate, data bits, stop bits and parity below.
                    SerialPortConfig = config.SerialPortConfig;
                }

                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
                    config.SerialPort,
                    this.SerialPortConfig.Baudrate,
                    (ushort)this.SerialPortConfig.DataBits,
                    this.SerialPortConfig.StopBits,
                    this.SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on text they cannot read,
                // and this method does not catch it.
                SocketCommSettings settings = new SocketCommSettings(
                IPAddress.Parse(config.IPAddress),
                int.Parse(config.Port),
                true,
                2500);
                // Connection retry limit for socket transport.
                settings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = settings;
            }
            else if (config.CommunicationMode == CommunicationMode.USB)
            {
                // When VID, PID and location are all empty, the serial configuration is copied
                // from the argument even if it is null.
                if (string.IsNullOrEmpty(config.Pid)
                    && string.IsNullOrEmpty(config.Vid)
                    && string.IsNullOrEmpty(config.Location))
                {
                    this.SerialPortConfig = config.SerialPortConfig;
                }

                // VID and PID are read as hexadecimal, so "1A2B" becomes 6699, and an empty value
                // becomes 0.
                ISolutionDeviceInterface.CommSettings = new UsbCommSettings(
                    string.IsNullOrEmpty(config.Vid) ? (ushort)0 : Convert.ToUInt16(config.Vid, 16),
                    string.IsNullOrEmpty(config.Pid) ? (ushort)0 : Convert.ToUInt16(config.Pid, 16),
                    config.Location);
            }
        }

        /// <summary>
        /// Only one case can reject a test: the test needs IMultimeter, the unit under test is a
        /// pressure transmitter and a sub-type is given. That sub-type must then be one of the two
        /// listed IDs. Every other combination returns true, including a pressure transmitter with
        /// no sub-type.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {

                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                {
                    if (args.SubUUTType != null)
                    {
                        if (
                          args.SubUUTType.UUTTypeID == 10030010 //直流电压
                     || args.SubUUTType.UUTTypeID == 10030020 //直流电流
                        ) return true;
                        else return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Reports compatibility with exactly four interfaces. Any other type returns false,
        /// including interfaces this class implements such as IDigitalBarometer.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(Cal2.Device.Interfaces.Pressure.IPressureSource))
            {
                return true;
            }
            if (type == typeof(Cal2.Device.Interfaces.Pressure.IPressureController))
            {
                return true;
            }
            if (type == typeof(Cal2.Device.Interfaces.Pressure.IPressureGauge))
            {
                return true;
            }
            if (type == typeof(Cal2.Device.Interfaces.Electrics.IMultimeter))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exact, case-sensitive match against two host IDs. A null deviceID throws
        /// NullReferenceException from Equals.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            if (deviceID.Equals("Solvivia"))
            {
                return true;
            }
            else if (deviceID.Equals("DPSEX"))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region IDevice Property

        /// <summary>
        /// Fixed address 0xff. Addressing is unsupported, so SetDeviceAddress below does nothing.
        /// </summary>
        int IDevice.DeviceAddress { get { return 0xff; } }

        bool IDevice.SupportDeviceAddress { get { return false; } }

        void IDevice.SetDeviceAddress(int deviceAddress) { }

        bool IDevice.SupportConfigUsbLocation { get { return false; } }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance { get { return this.DeviceCommInstance; } }

        CommSettings IDevice.CommSettings
        {
            get
            {
                return this.CommSettings;
            }

            set
            {
                this.CommSettings = value;
            }
        }

        /// <summary>
        /// Reads the live connection flag, so this property needs DeviceCommInstance to have been
        /// created by Open.
        /// </summary>
        bool IDevice.Online { get { return this.DeviceCommInstance.Connected; } }

        bool IDevice.Enabled
        {
            get
            {
                return this.DeviceCommInstance.Enabled;
            }

            set
            {
                this.DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// A missing CommSettings throws MissingCommSettingException before the try block, so that
        /// error reaches the caller. Failures inside the try block are logged and turned into
        /// false.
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

                // Closes an existing open connection first, because a new protocol object replaces
                // it and the old port would otherwise stay held.
                if (this.DeviceCommInstance != null && this.DeviceCommInstance.Connected)
                {
                    this.DeviceCommInstance.Close();
                }

                // Creates the protocol object of the derived class's chosen type, passing the
                // current settings as its only constructor argument.
                this.DeviceCommInstance = Activator.CreateInstance(
                    DeviceCommInstanceType, new object[] { ISolutionDeviceInterface.CommSettings }) as Selbera.Comm.Devices.DPCEXBase;

                // Two retries is the default after connecting. GetChannelData raises this to 3 and
                // does not set it back.
                this.DeviceCommInstance.RetryCount = 2;

                return this.DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose() { }

        /// <summary>
        /// Closes without taking the lock and without a null check, so it needs a prior successful
        /// Open.
        /// </summary>
        void IDevice.Close() { this.DeviceCommInstance.Close(); }

        bool IDevice.IsASyncReceived
        {
            get { return this.IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return this.IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// The flag is set before the handler is attached, so the first event already passes the
        /// IsASyncReceived check in CommInstance_DataReceived.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            this.IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += this.CommInstance_DataReceived;
        }

        /// <summary>
        /// Detaches the handler before clearing the flag, so no event can arrive that sees the flag
        /// cleared while still attached.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= this.CommInstance_DataReceived;
            this.IsASyncReceived = false;

        }
        #endregion



        #region IZero member

        bool IMultiZero.IsNeedCloseZero
        {
            get { return false; }
        }

        /// <summary>
        /// Sends the zero command directly, without the lock, and reports only whether the reply
        /// was correct.
        /// </summary>
        bool IMultiZero.OpenZero()
        {
            return this.DeviceCommInstance.MeasureZero().IsCorrect;
        }

        /// <summary>
        /// Always reports failure. IsNeedCloseZero above is false, so callers are not expected to
        /// call this.
        /// </summary>
        bool IMultiZero.CloseZero()
        {
            return false;
        }

        #endregion



        #region IReadingMultiChannelData Members

        /// <summary>
        /// PresentDataAcquisitionRate chooses the settle delay in WaitingForDataReady.
        /// </summary>
        public List<DataAcquisitionRate> ConfigurableRates { get; set; }

        public DataAcquisitionRate PresentDataAcquisitionRate { get; set; }

        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            get { return true; }
        }

        /// <summary>
        /// Describes a fixed layout: one standalone board holding one channel numbered 1, with the
        /// supported gears and 2, 3 and 4 wire RTD connections. A new list is built on every call.
        /// </summary>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            List<DataAcquisitionBoardInfo> boardInfos = new List<DataAcquisitionBoardInfo>();

            DataAcquisitionBoardInfo boardInfo = new DataAcquisitionBoardInfo(null, "ADT22X", DataAcquisitionBoardType.Standalone);
            boardInfos.Add(boardInfo);
            boardInfo.Channels = new System.Collections.ObjectModel.ObservableCollection<DataAcquisitionChannelInfo>();
            // Uses the board type's name as its description text.
            boardInfo.Describtion = boardInfo.BoardType.Name;
            DataAcquisitionChannelInfo channelInfo = new DataAcquisitionChannelInfo(boardInfo, 1);
            channelInfo.HasAutoColdJunctionCompensation = true;
            channelInfo.MeasuringCapabilitys = new List<MeasuringGearBase>();
            channelInfo.MeasuringCapabilitys.Add(CurrentMeasuringGear.I100mA);
            channelInfo.MeasuringCapabilitys.Add(VoltageMeasuringGear.U100mV);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R1Kohm);
            channelInfo.MeasuringCapabilitys.Add(ResistanceMeasuringGear.R10Kohm);
            channelInfo.MeasuringCapabilitys.Add(SwitchMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(ThermistorMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
            channelInfo.MeasuringCapabilitys.Add(HARTMeasuringGear.AutoRange);

            channelInfo.WireCapabilitys = new List<RTDWireType>();
            channelInfo.WireCapabilitys.Add(RTDWireType.Wire2);
            channelInfo.WireCapabilitys.Add(RTDWireType.Wire3);
            channelInfo.WireCapabilitys.Add(RTDWireType.Wire4);

            boardInfo.Channels.Add(channelInfo);

            return boardInfos;
        }

        /// <summary>
        /// Configures the channel from the first profile that matches one of the branches below,
        /// because each matching branch returns at once. Profiles that match none are skipped.
        /// isCloseOtherChannel is ignored. Each element is cast to DataAcquisitionChannelInfo by
        /// the foreach, so another subtype throws InvalidCastException.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> channelProfiles, bool isCloseOtherChannel)
        {
            if (channelProfiles == null || channelProfiles.Count == 0)
            {
                return false;
            }

            foreach (DataAcquisitionChannelInfo info in channelProfiles)
            {
                if (info.MeasuringItem is Base.Multimeters.RTDMeasuringGear)
                {
                    // The integer RTDWireType is cast directly to OhmWires. ChangeToMeasure_RTD
                    // then chooses the ohm or kilo-ohm range.
                    return this.ChangeToMeasure_RTD(info, (OhmWires)info.RTDWireType);
                }
                else if (info.MeasuringItem is Base.Multimeters.ThermistorMeasuringGear)
                {
                    // Thermistors use the same resistance setup as RTDs. The range comes from
                    // DUTResistanceUpperValue inside ChangeToMeasure_RTD.
                    return this.ChangeToMeasure_RTD(info, (OhmWires)info.RTDWireType);
                }
                else if (info.MeasuringItem is TCMeasuringGear)
                {
                    return this.ChangeToMeasure_TC(info);
                }
                else if (info.Gear is CurrentMeasuringGear)
                {
                    return this.ChangeToMeasure_A(info.Gear);
                }
                else if (info.Gear is VoltageMeasuringGear)
                {
                    return this.ChangeToMeasure_V(info.Gear);
                }
                   else if (info.Gear is SwitchMeasuringGear)
                {
                    return this.ChangeToMeasure_Switch(info.Gear);
                }
            }
            return false;
        }

        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get { return false; }
        }

        /// <summary>
        /// There is only one channel, so there is nothing to scan, and success is reported at once.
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
        /// Blocks to let the reading settle: 500 ms for a temperature switch, otherwise 2000 ms at
        /// Slow rate, 1000 ms at MediumUnableFilter and 100 ms at any other rate. For example, an
        /// RTD channel at Slow rate with Times = 5 waits at least 10 s in total.
        /// </summary>
        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
            if (channel.Instrument is TemperatureSwitchInfo)
            {
                System.Threading.Thread.Sleep(500);
                return;
            }

            int interval = 100;
            if (this.PresentDataAcquisitionRate == DataAcquisitionRate.Slow)
            {
                interval = 2000;
            }
            else if (this.PresentDataAcquisitionRate == DataAcquisitionRate.MediumUnableFilter)
            {
                interval = 1000;
            }

            System.Threading.Thread.Sleep(interval);
        }

        /// <summary>
        /// Collects channel.Times samples, or at least one because of the do-while, and filters
        /// them into one value. RTD and thermocouple channels also gather a secondary series for
        /// lead resistance or cold-junction temperature. Four failures in a row return null. Any
        /// exception is logged and also returns null.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis)
        {
            lock (locker)
            {
                analysis = new DataAcquistionChannelDataAnalysis();
                try
                {
                    DataAcquisitionChannelInfo channelInfo = channel as DataAcquisitionChannelInfo;
                    DataAcquisitionChannelData info = new DataAcquisitionChannelData { ChannelInfo = channelInfo };

                    UnitUtility unit = UnitUtility.unknown;
                    List<double> values = new List<double>();
                    List<double> cjcValues = new List<double>();

                    // Raises the retry count for this acquisition. The new value stays in effect
                    // after the method returns.
                    this.DeviceCommInstance.RetryCount = 3;
                    int times = 0;
                    do
                    {
                        // RTD path: wait, select the RTD channel (the reply is not checked), then
                        // read the resistance.
                        if (channelInfo.MeasuringItem is RTDMeasuringGear)
                        {
                            ((IReadingMultiChannelData)this).WaitingForDataReady(channel);
                            iResponse res = this.DeviceCommInstance.ChangeToMeasure(ChannelType.RTD);
                            iResponse<Selbera.Domain.Electricity.Resistance> iRes = this.DeviceCommInstance.GetMeasureValue_OHM();

                            if (!iRes.IsCorrect)
                            {
                                // The pre-increment means the fourth consecutive failure gives up:
                                // times goes 1, 2, 3 and the loop keeps trying, then 4 returns
                                // null. A success resets the count.
                                if (++times > 3) return null;
                            }
                            else
                            {
                                times = 0;
                                unit = iRes.Result.Unit;
                                values.Add(iRes.Result.Value);

                                // For a 3-wire RTD whose lead resistance r is still NaN, the
                                // method takes a 2-wire reading alongside each 3-wire one. The
                                // difference later gives r. Once r is stored on the channel, later
                                // calls skip this extra step.
                                if (channel.RTDWireType == (int)OhmWires.W3 && double.IsNaN(channel.r))
                                {
                                    if (this.ChangeToMeasure_RTD(channel, OhmWires.W2))
                                    {
                                        // Gives the device time to settle after the wiring change
                                        // before the 2-wire reading is taken.
                                        Thread.Sleep(2000);
                                        var iRes0 = this.DeviceCommInstance.GetMeasureValue_OHM();
                                        // Restores 3-wire mode whether or not the 2-wire read
                                        // succeeded, so the next 3-wire sample uses the right
                                        // wiring.
                                        this.ChangeToMeasure_RTD(channel, OhmWires.W3);
                                        if (!iRes0.IsCorrect)
                                        {
                                            if (++times > 3) return null;
                                        }
                                        else
                                        {
                                            times = 0;
                                            cjcValues.Add(iRes0.Result.Value);
                                        }
                                    }
                                }
                            }
                        }
                        else if (channelInfo.MeasuringItem is TCMeasuringGear)
                        {
                            ((IReadingMultiChannelData)this).WaitingForDataReady(channel);
                            // Thermocouple path: the sensor type comes from SubUUTType.Name
                            // through Enum.Parse, and the unit and decimal digits come from the
                            // instrument cast to TemperatureUUTInfo. An unknown name or a
                            // different instrument type throws, and the outer catch turns that
                            // into null.
                            iResponse res = this.DeviceCommInstance.ChangeToMeasure(ChannelType.TC);
                            TCConfigStruct config = new TCConfigStruct
                            {
                                TCSensorTypes = (TCSensorTypes)Enum.Parse(typeof(TCSensorTypes), channel.SubUUTType.Name),
                                TCUint = ((TemperatureUUTInfo)(channel.Instrument)).MeasureRange.Unit,
                                DecimalDigits = (ushort)((TemperatureUUTInfo)(channel.Instrument)).Resolution,
                                CJCType = channel.CJCType,
                                CJCValue = channel.CJCFixedValue
                            };
                            res = this.DeviceCommInstance.SetChannelTCConfig(config);

                            var iRes = this.DeviceCommInstance.GetMeasureValue_TC();
                            if (!iRes.IsCorrect)
                            {
                                if (++times > 3) return null;
                            }
                            else
                            {
                                times = 0;
                                // Each sample adds the electrical value to values and the device's
                                // cold-junction temperature to cjcValues. The unit is taken from
                                // the thermocouple temperature unit text.
                                unit = UnitUtility.Parse(iRes.Result.TemperatureUnit);
                                values.Add(iRes.Result.ElectricValue);
                                cjcValues.Add(iRes.Result.CJCValue);
                            }
                        }
                        else
                        {
                            // Every other channel takes a plain reading in whatever mode was
                            // selected earlier, without waiting for data to settle first.
                            PhysicalQuantity q = PhysicalQuantity.Empty;
                            var rm = this.DeviceCommInstance.GetMeasureValue();
                            if (rm.IsCorrect)
                            {
                                q = PhysicalQuantity.CreateRightInstance(rm.Result.Value
                                     , UnitConverterHelper.GetInstance().ConverterStrToUnit(rm.Result.Unit));
                            }

                            if (q != PhysicalQuantity.Empty)
                            {
                                values.Add(q.Value);
                                unit = q.Unit;
                            }
                            else if (++times > 3)
                            {
                                return null;
                            }
                        }
                    }
                    while (values.Count < channel.Times);

                    // values can be empty only when channel.Times is 0 or less and the single pass
                    // failed. In that case info is returned without ChannelData.
                    if (values.Count > 0)
                    {
                        // NaN or infinity from the filter means no usable value, and the whole
                        // result becomes null.
                        double value = this.GetMeasureValueWithDataFilter(info.ChannelInfo, values);
                        if (double.IsNaN(value) || double.IsInfinity(value))
                        {
                            return null;
                        }
                        else
                        {
                            info.ChannelData = PhysicalQuantity.CreateRightInstance(value, unit);

                            if (cjcValues.Count > 0)
                            {
                                if (channelInfo.MeasuringItem is RTDMeasuringGear)
                                {
                                    double rcjc = this.GetMeasureValueWithDataFilter(info.ChannelInfo, cjcValues);
                                    if (!double.IsNaN(rcjc) && !double.IsInfinity(rcjc))
                                    {
                                        // Lead resistance is half the difference between the
                                        // 2-wire and 3-wire readings. For example, 100.8 Ω and
                                        // 100.0 Ω give r = 0.4, Ra = 100.4 and Rb = 100.8. r is
                                        // stored on the channel, so later calls skip the 2-wire
                                        // step.
                                        channel.r = (rcjc - value) / 2;
                                        info.Ra = PhysicalQuantity.CreateRightInstance(value + channel.r, unit);
                                        info.Rb = PhysicalQuantity.CreateRightInstance(value + 2 * channel.r, unit);
                                    }
                                }
                                else if (channelInfo.MeasuringItem is TCMeasuringGear)
                                {
                                    double cjcValue = this.GetMeasureValueWithDataFilter(info.ChannelInfo, cjcValues);
                                    if (!double.IsNaN(cjcValue) && !double.IsInfinity(cjcValue))
                                    {
                                        // The filtered cold-junction readings become
                                        // CJCTemperature, in the same unit as the main
                                        // thermocouple reading.
                                        info.CJCTemperature = new Temperature(cjcValue, unit);
                                    }
                                }
                            }
                        }
                    }

                    return info;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Reads the open or closed state. A reply whose integer value is -1 is treated as no
        /// reading and leaves ChannelData unset. Open maps to Switch(true).
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            lock (locker)
            {
                DataAcquisitionChannelData info = new DataAcquisitionChannelData { ChannelInfo = channel };

                var data = this.DeviceCommInstance.GetMeasureValue_Switch();
                if (data.IsCorrect && (int)data.Result != -1)
                {
                    info.ChannelData = new Switch(data.Result == OpenCloseState.Open);
                }

                return info;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The polling thread is stopped; the underlying comm channel is released only when a
        /// connection was created.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            if (this.DeviceCommInstance != null)
            {
                // Disposes only the inner CommInstance, without the lock. The DeviceCommInstance
                // reference stays assigned.
                this.DeviceCommInstance.CommInstance.Dispose();
            }
        }

        #endregion

        #region IInstallDriver member
        /// <summary>
        /// Automatic installation is reported as unavailable, and AutoInstallDriver below returns
        /// true without doing anything.
        /// </summary>
        bool IInstallDriver.EnableAutoInstallDriver
        {
            get { return false; }
        }

        /// <summary>
        /// Delegates to the cached installer from the DriverInstaller property.
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return this.DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            return true;
        }

        void IInstallDriver.ManualInstallDriver()
        {
            this.DriverInstaller.ManualInstallDriver();
        }

        #endregion

        #region IDigitalBarometer Members
        /// <summary>
        /// The barometer counts as present only when the diagnostic profile for the Atmosph feature
        /// replies Open. A failed query gives false.
        /// </summary>
        bool IDigitalBarometer.IsExist()
        {
            lock (locker)
            {
                var res = this.DeviceCommInstance.GetDiagnosticProfile(FeatureEnum.Atmosph);
                if (res.IsCorrect)
                {
                    return res.Result == OpenCloseState.Open;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// No display command is sent. Success is always reported.
        /// </summary>
        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (locker)
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the barometer serial text as given, with no IsCorrect check.
        /// </summary>
        string IDigitalBarometer.GetSerialNumber()
        {
            lock (locker)
            {
                string sn = this.DeviceCommInstance.GetAtmosphSN();
                return sn;
            }
        }

        /// <summary>
        /// The model is not read from the device. Callers always get an empty string.
        /// </summary>
        string IDigitalBarometer.GetModel()
        {
            lock (locker)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The unit is not sent to the device. GetBarometerPressure always reports kPa.
        /// </summary>
        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (locker)
            {
                return true;
            }
        }

        /// <summary>
        /// The raw barometer value is labelled kPa. A failed query gives Pressure.Empty.
        /// </summary>
        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (locker)
            {
                iResponse<double> iRes = this.DeviceCommInstance.GetBMPValue();
                if (iRes.IsCorrect)
                {
                    return new Pressure(iRes.Result, "kPa");
                }
                else
                {
                    return Pressure.Empty;
                }

            }
        }

        /// <summary>
        /// Reads the source range of the ATM pressure model and converts the unit to its display
        /// text for PressureRange.
        /// </summary>
        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (locker)
            {
                var res = this.DeviceCommInstance.GetPressureRange(PressureModelType.ATM, RangeType.Source);
                if (res.IsCorrect)
                {
                    double min = res.Result.LowerValue;
                    double max = res.Result.UpperValue;
                    UnitUtility unit = res.Result.Unit;

                    return new PressureRange(min, max, unit.Display);
                }
                else
                {
                    return PressureRange.Empty;
                }
            }
        }

        #endregion


        #region IATMUserCalibration Members

        /// <summary>
        /// MultiPoint and SinglePoint are the only supported types, in that order.
        /// </summary>
        List<ATMCalibrationType> IATMUserCalibration.GetSupportedCalibrationType()
        {
            return new List<ATMCalibrationType>() { ATMCalibrationType.MultiPoint, ATMCalibrationType.SinglePoint };
        }

        /// <summary>
        /// Tries the two-point record first. If that query fails it reads the single-point offset
        /// record, and returns null when both fail. The stored year, month and day are joined and
        /// parsed with "yyyy-M-d". If they do not form a valid date, CalibrationDate keeps its
        /// default.
        /// </summary>
        PressureCalibrationData IATMUserCalibration.GetCalibraionData()
        {
            lock (locker)
            {
                var res = this.DeviceCommInstance.GetCalibrationBarosensorDualData(CalculateMethod.LinearOneCurveFourSegment);

                if (res.IsCorrect)
                {
                    CalibrationDataStruct data = res.Result;

                    PressureCalibrationData calData = new PressureCalibrationData();
                    calData.Datas = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationPointData>();

                    DateTime time;
                    if (DateTime.TryParseExact(string.Format("{0}-{1}-{2}", data.Year, data.Month, data.Day), "yyyy-M-d",
                        null, System.Globalization.DateTimeStyles.None, out time))
                        calData.CalibrationDate = time;
                    // PointCount drives the loop. Entry i pairs the standard ListStands[i] as the
                    // reference with ListPoints[i] as the actual value, numbered from 1 and
                    // labelled kPa.
                    for (int i = 0; i < data.PointCount; i++)
                    {
                        calData.Datas.Add(new PressureCalibrationPointData
                        {
                            Index = i + 1,
                            ReferenceValue = data.ListStands[i],
                            ActualValue = data.ListPoints[i],
                            StrUnit = "kPa",
                        });
                    }
                    return calData;
                }
                else
                {
                    // The fallback record holds a single standard and indicator pair, so the
                    // result has exactly one point.
                    res = this.DeviceCommInstance.GetCalibrationBarosensorOffset(CalculateMethod.LinearOneCurveFourSegment);

                    if (res.IsCorrect)
                    {
                        CalibrationDataStruct data = res.Result;

                        PressureCalibrationData calData = new PressureCalibrationData();
                        calData.Datas = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationPointData>();

                        DateTime time;
                        if (DateTime.TryParseExact(string.Format("{0}-{1}-{2}", data.Year, data.Month, data.Day), "yyyy-M-d",
                            null, System.Globalization.DateTimeStyles.None, out time))
                            calData.CalibrationDate = time;

                        calData.Datas.Add(new PressureCalibrationPointData
                        {
                            Index = 1,
                            ReferenceValue = data.StandValue,
                            ActualValue = data.IndicatorValue,
                            StrUnit = "kPa",
                        });

                        return calData;
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// The device must return exactly two raw values. Index 0 serves multi-point calibration
        /// and index 1 serves single-point. Any other reply or type gives Pressure.Empty.
        /// </summary>
        Pressure IATMUserCalibration.GetOriginalValue(ATMCalibrationType type)
        {
            lock (locker)
            {
                var res = this.DeviceCommInstance.GetBMPOrgValue();
                if (res.IsCorrect && res.Result != null && res.Result.Count == 2)
                {
                    if (type == ATMCalibrationType.MultiPoint)
                    {
                        return new Pressure(res.Result[0], "kPa");
                    }
                    else if (type == ATMCalibrationType.SinglePoint)
                    {
                        return new Pressure(res.Result[1], "kPa");
                    }
                }

                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Suggested points: 60 and 110 kPa for multi-point, 110 kPa for single-point, with each
        /// set point equal to its reference. Other types get an empty list.
        /// </summary>
        List<PressureCalibrationPointData> IATMUserCalibration.GetDefaultCalibrationPoints(ATMCalibrationType type)
        {
            if (type == ATMCalibrationType.MultiPoint)
            {
                return new List<PressureCalibrationPointData>() 
                { 
                    new PressureCalibrationPointData(){
                        Index=1, SetPointValue= 60,ReferenceValue=60,StrUnit="kPa",
                    },
                    new PressureCalibrationPointData(){
                        Index=2, SetPointValue= 110,ReferenceValue= 110,StrUnit="kPa"
                    }
                };
            }
            else if (type == ATMCalibrationType.SinglePoint)
            {
                return new List<PressureCalibrationPointData>() 
                { 
                    new PressureCalibrationPointData(){
                        Index=1, SetPointValue=110, ReferenceValue=110, StrUnit="kPa",
                    },
                };
            }
            return new List<PressureCalibrationPointData>();
        }

        /// <summary>
        /// Both stored records are reset first, with their replies ignored, so only the newly
        /// written one remains. Two or more points write the two-point record from the first two
        /// entries only, and later entries are ignored. Exactly one point writes the offset record.
        /// The write is stamped with today's date.
        /// </summary>
        bool IATMUserCalibration.SetCalibrationData(PressureCalibrationData calData)
        {
            lock (locker)
            {
                if (calData == null || calData.Datas == null || calData.Datas.Count < 1) return false;

                this.DeviceCommInstance.ResetCalibrationBarosensorDualData(CalculateMethod.LinearOneCurveFourSegment);
                this.DeviceCommInstance.ResetCalibrationBarosensorOffset(CalculateMethod.LinearOneCurveFourSegment);

                DateTime now = DateTime.Now;
                if (calData.Datas.Count > 1)
                {
                    var p1 = calData.Datas[0];
                    // Each value is converted from its point's own StrUnit to kPa, so points given
                    // in different units can be mixed. ActualValue and ReferenceValue must be
                    // non-null because .Value is read.
                    var l1_actual = UnitConverter.TransferUnit(p1.ActualValue.Value,  Cal2.MetrologyBase.Unit.GetUnit(p1.StrUnit), Cal2.MetrologyBase.Unit.GetUnit("kPa"));
                    var l1_reference = UnitConverter.TransferUnit(p1.ReferenceValue.Value,  Cal2.MetrologyBase.Unit.GetUnit(p1.StrUnit), Cal2.MetrologyBase.Unit.GetUnit("kPa"));
                    var p2 = calData.Datas[1];
                    var l2_actual = UnitConverter.TransferUnit(p2.ActualValue.Value, Cal2.MetrologyBase.Unit.GetUnit(p2.StrUnit), Cal2.MetrologyBase.Unit.GetUnit("kPa"));
                    var l2_reference = UnitConverter.TransferUnit(p2.ReferenceValue.Value, Cal2.MetrologyBase.Unit.GetUnit(p2.StrUnit), Cal2.MetrologyBase.Unit.GetUnit("kPa"));

                    return this.DeviceCommInstance.SetCalibrationBarosensorDualData(CalculateMethod.LinearOneCurveFourSegment,
                        l1_reference, l1_actual, l2_reference, l2_actual,
                        now.Year, now.Month, now.Day).IsCorrect;
                }
                else if (calData.Datas.Count == 1)
                {
                    var p = calData.Datas[0];
                    var actual = UnitConverter.TransferUnit(p.ActualValue.Value, Cal2.MetrologyBase.Unit.GetUnit(p.StrUnit), Cal2.MetrologyBase.Unit.GetUnit("kPa"));
                    var reference =UnitConverter.TransferUnit( p.ReferenceValue.Value,Cal2.MetrologyBase.Unit.GetUnit(p.StrUnit),  Cal2.MetrologyBase.Unit.GetUnit("kPa"));

                    return this.DeviceCommInstance.SetCalibrationBarosensorOffset(CalculateMethod.LinearOneCurveFourSegment,
                          reference, actual, now.Year, now.Month, now.Day).IsCorrect;
                }

                return false;
            }
        }

        /// <summary>
        /// Both resets are always sent, because their results are stored before being combined.
        /// True means both succeeded.
        /// </summary>
        bool IATMUserCalibration.RestoreCalibrationData()
        {
            lock (locker)
            {
                bool state1 = this.DeviceCommInstance.ResetCalibrationBarosensorDualData(CalculateMethod.LinearOneCurveFourSegment).IsCorrect;
                bool state2 = this.DeviceCommInstance.ResetCalibrationBarosensorOffset(CalculateMethod.LinearOneCurveFourSegment).IsCorrect;
                return state1 && state2;
            }
        }

        #endregion

        /// <summary>
        /// Handles bytes pushed by the device while asynchronous receive is active. New text is
        /// decoded with the connection's encoding, appended to the leftover MemoryStr and split on
        /// NUL characters. For example, leftover "ab" plus received "cd\0ef" gives fragments "abcd"
        /// and "ef": "abcd" is skipped as shorter than 32 characters, and "ef" is kept for the next
        /// call.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            // All three checks go through ISolutionDeviceInterface, so it must point to a device
            // whose state matches this object.
            if (!ISolutionDeviceInterface.Enabled)
            {
                return;
            }

            if (!ISolutionDeviceInterface.IsASyncReceived)
            {
                return;
            }

            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
            {
                return;
            }

            try
            {

                // Set inside the try block and cleared in finally, so an exception cannot leave
                // later events blocked.
                this.IsHandlingAsyncMessage = true;

                string retStr = this.MemoryStr;
                // With nothing waiting, or a zero-length read, only the leftover text is parsed
                // again.
                if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                {
                    byte[] data = null;
                    int retLen = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out data);
                    if (retLen > 0)
                    {
                        retStr = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(data);
                        retStr = this.MemoryStr + retStr;
                        this.MemoryStr = string.Empty;
                    }
                    else
                    {
                        retStr = this.MemoryStr;
                    }
                }

                #region 解析数据
                if (retStr.Contains("\0"))
                {
                    string[] strs = retStr.Split('\0');
                    // The piece after the last NUL may be incomplete, so it is kept for the next
                    // event instead of being processed.
                    this.MemoryStr = strs[strs.Length - 1];
                    for (int i = 0; i < strs.Length - 1; i++)
                    {
                        var pressureStr = strs[i];

                        // Complete fragments shorter than 32 characters are dropped. Each longer
                        // fragment triggers one OnInstrumentComm notification.
                        if (pressureStr.Length < 32)
                        {
                            continue;
                        }

                        Pressure p = Pressure.Empty;

                        if (this.OnInstrumentComm != null)
                        {
                            this.OnInstrumentComm(this, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() { p });
                        }

                        continue;
                    }
                }
                else
                {
                    this.MemoryStr = retStr;
                }
                #endregion
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                this.IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// Returns NaN for no samples, the arithmetic mean when filtering is None (100.1 and 100.3
        /// give 100.2), and otherwise the result of a DataFilter set up from the channel's Times,
        /// method and LeaveOutExtremums.
        /// </summary>
        private double GetMeasureValueWithDataFilter(DataAcquisitionChannelInfoBase channel, List<double> values)
        {
            if (values == null || values.Count == 0)
            {
                return double.NaN;
            }
            else if (channel.DataFilterMethod == DataCollectorFilteringMethod.None)
            {
                return values.Average();
            }
            else
            {
                DataFilter filter = new DataFilter(channel.Times, channel.DataFilterMethod, channel.LeaveOutExtremums);
                filter.AddRange(values.ToArray());
                return filter.GetValue();
            }
        }

        /// <summary>
        /// Chooses the resistance range from the largest resistance the sensor can show. Up to 400
        /// selects the ohm range and anything above selects kilo-ohms. An instrument type not
        /// listed keeps 400 and so uses the ohm range, while a thermistor whose
        /// DUTResistanceUpperValue is 10000 selects kilo-ohms. The channel's gear is recorded only
        /// on success.
        /// </summary>
        private bool ChangeToMeasure_RTD(DataAcquisitionChannelInfoBase channel, OhmWires wireType)
        {
            lock (locker)
            {
                iResponse res = new iResponse<bool>();

                double maxValue = 400;
                if (channel.Instrument is TemperatureSensorInfo)
                {
                    maxValue = (channel.Instrument as TemperatureSensorInfo).GetRTDSensorMaxEValue();
                }
                else if (channel.Instrument is RTDInfo)
                {
                    maxValue = (channel.Instrument as RTDInfo).GetSensorMaxEValue();
                }
                else if (channel.Instrument is SPRTInfo)
                {
                    maxValue = (channel.Instrument as SPRTInfo).GetSensorMaxEValue();
                }
                else if (channel.Instrument is ThermistorThermometerInfo)
                {
                    maxValue = channel.DUTResistanceUpperValue;
                }

                if (maxValue <= 400)
                {
                    res = this.DeviceCommInstance.ChangeToMeasure_OHM(wireType);
                }
                else
                {
                    res = this.DeviceCommInstance.ChangeToMeasure_kOHM(wireType);
                }

                if (res.IsCorrect)
                {
                    this.PresentMeasuringGear = channel.Gear; return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Configures thermocouple measurement from the sensor type named in InstrumentInfo3.
        /// Parsing is case-insensitive, so "s" matches S, and text that cannot be parsed falls back
        /// to type S. The temperature unit is fixed at °C, and the cold-junction settings come from
        /// the channel.
        /// </summary>
        private bool ChangeToMeasure_TC(DataAcquisitionChannelInfoBase channel)
        {
            lock (locker)
            {
                iResponse res = new iResponse<bool>();
                TCSensorTypes type;

                if (!Enum.TryParse<Selbera.Comm.Devices.DPCEX.TCSensorTypes>(channel.InstrumentInfo3, true, out type))
                {
                    type = Selbera.Comm.Devices.DPCEX.TCSensorTypes.S;
                }

                Selbera.Comm.Devices.DPCEX.TCConfigStruct config = new Selbera.Comm.Devices.DPCEX.TCConfigStruct()
                {
                    TCSensorTypes = type,
                    CJCType = channel.CJCType,
                    TCUint = Selbera.Domain.Unit.Parse("°C"),
                    CJCValue = channel.CJCFixedValue
                };

                res = this.DeviceCommInstance.SetChannelTCConfig(config);

                if (res.IsCorrect)
                {
                    this.PresentMeasuringGear = channel.Gear; return true;
                }
                else return false;
            }
        }
    }
}
