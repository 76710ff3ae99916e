/*
 * Connects one pressure and electrical calibrator, over a serial port or a network socket, to the
 * application's device interfaces: pressure gauge, multimeter, HART and fieldbus transmitter link,
 * tapper, buzzer, 24V supply and pressure-module user calibration. Calls are expected in this
 * order: InitializeCommunication builds CommSettings, then IDevice.Open creates the PGC
 * communication object, and only then do the other commands work. Most members send one command
 * through that object while holding a single shared lock, and turn a failed response into false,
 * Empty or null. Live readings reach OnInstrumentComm subscribers in one of two ways: a background
 * polling thread, or a handler that buffers pushed text, splits it on '\0' and parses each frame.
 * The gear chosen through SetMeasureGear decides which reading GetMeasurementValue returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Net;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Selbera.Comm.Devices;
using Selbera.Comm.Core;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Selbera.Domain.Mechanics;
using Selbera.Domain;
using Selbera.Comm.Data.PGC;
using Cal2.MetrologyBase;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Util;
using Cal2.MetrologyBase.MeasureValue;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Cal2.Exceptions;
using System.Threading;
using Cal2;
using Cal2.MetrologyBase.Electricity;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using HartFunctionValue = Selbera.Comm.Data.ValsaRel.HartFunctionValue;
using UUT = Cal2.DomainModel.UUT;

namespace Cal2.Device.Syredex
{
    /// <summary>
    /// Every interface is implemented explicitly, so callers reach most members only through an
    /// interface cast. Apart from the constructor, the two SetMeasureGear overloads are the only
    /// public methods declared here.
    /// </summary>
    [ConfigurableDevice("5000")]
    public class Syredex :MultimeterBase, IPressureGauge, ISolutionDevice, IDevice, IDisposable, ITapper,IHARTTransmitter,IFieldbusTransmitter,IMultimeter
        , I24VPower,IBuzzer,IMeasuringCapability,IPressureTransmitterAdditionalPowerSupply
        ,IPressureModuleUserCalibration
    {
        #region 变量

        /// <summary>
        /// 接口
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Stays null until IDevice.Open creates it from CommSettings. Each Open replaces it with a
        /// new instance, first closing the old one if it is connected. Most device commands go
        /// through it while _lock is held.
        /// </summary>
        private PGC _DeviceCommInstance = null;

        /// <summary>
        /// The constructor overwrites this initial value with the stored config.
        /// InitializeCommunication can then replace it with a config passed in by the caller.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Serialises most device exchanges, including those from the polling thread and the async
        /// receive handler. C# locks are re-entrant on one thread, so the nested lock calls below
        /// do not deadlock.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Only read and replaced through ISolutionDevice.DeviceInfo.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Syredex");

        /// <summary>
        /// Switch history shared by GetMeasureValue_Switch and ClearSwitchStatus. Whichever of them
        /// runs first creates it. It is kept across calls so that each new reading can be compared
        /// with the previous status.
        /// </summary>
        private SwitchValue _SwitchValue;
        
        /// <summary>
        /// Only stored and returned through ISolutionDevice.ISubDevices; nothing in this class
        /// fills it.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;

        /// <summary>
        /// Only stored and returned through HostDevice; AsDeviceHost always answers false.
        /// </summary>
        private ISolutionDevice _HostDevice;

        /// <summary>
        /// 通讯回调函数
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// Polling thread started by StartPostbackData when async upload is off. Null means no
        /// poller is running. StopDataRecieve and Dispose abort it and set it back to null.
        /// </summary>
        private Thread SyncDataUploadThread;

        /// <summary>
        /// 两次数据请求之间的时间间隔
        /// </summary>
        private int _SyncReceiveInterval = 300;

        /// <summary>
        /// 支持的通讯模式
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };

        /// <summary>
        /// Written through ISolutionDeviceInterface.CommSettings by InitializeCommunication and
        /// read by Open, which throws MissingCommSettingException while it is still null.
        /// </summary>
        private CommSettings _CommSettings;

        /// <summary>
        /// True from RegisterAsyncReceivedHandler until UnRegisiterAsyncReceivedHandler. It decides
        /// whether StartPostbackData and StopDataRecieve switch the device's continuous upload or
        /// the local poller. The receive handler drops data while it is false.
        /// </summary>
        private bool _IsASyncReceived;

        /// <summary>
        /// Set for the length of one CommInstance_DataReceived pass and cleared in its finally
        /// block.
        /// </summary>
        private bool _IsHandlingAsyncMessage;

        /// <summary>
        /// Holds the text after the last '\0' of the previous receive pass, that is, an incomplete
        /// frame waiting for its remainder.
        /// </summary>
        private string MemoryStr= string.Empty;

        /// <summary>
        /// Filled once in the constructor and returned as the same list instance by
        /// IMultimeter.SupportMeasureingGearList.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;

        /// <summary>
        /// GetMeasurementValue dispatches on the runtime type of this value. Successful
        /// ChangeToMeasure_* calls change it, and InitializeDevice sets it to
        /// PluseMeasuringGear.AutoRange.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;

        /// <summary>
        /// Only PrimaryTapMode is listed. The CurrentTapingMode setter ignores values outside this
        /// list, so that mode is the only one it can hold.
        /// </summary>
        private List<TappingMode> _SupportTapingMode = new List<TappingMode>() { TappingMode.PrimaryTapMode };

        private TappingMode _CurrentTapingMode = TappingMode.PrimaryTapMode;

        /// <summary>
        /// These three flags are fixed answers for IPressureModuleUserCalibration; no code here
        /// changes them.
        /// </summary>
        private bool _IsSupportWriteDirect = false;

        private bool _IsSupportCancelZero = true;

        private bool _IsSupportGetHistoryCalibraionData = false;

        #endregion 变量

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public Syredex()
        {
            // Other members call this object's explicit interface members through this typed
            // reference, so it has to be set before any of them run.
            ISolutionDeviceInterface = this;
            // InitializeCommunication uses this loaded config whenever the caller's configuration
            // carries no SerialPortConfig of its own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Syredex");
            // Lists auto range and fixed ranges for voltage, resistance and current, and auto
            // range only for frequency and switch.
            _SupportMeasureingGearList = new List<MeasuringGearBase>
			{
                     VoltageMeasuringGear.AutoRange, 
                     VoltageMeasuringGear.U100mV ,
                     VoltageMeasuringGear.U1V ,
                     VoltageMeasuringGear.U10V ,
                     VoltageMeasuringGear.U100V ,
                     VoltageMeasuringGear.U1000V ,
                     ResistanceMeasuringGear.AutoRange, 
                     ResistanceMeasuringGear.R100ohm ,
                     ResistanceMeasuringGear.R1Kohm ,
                     ResistanceMeasuringGear.R10Kohm ,
                     ResistanceMeasuringGear.R100Kohm ,
                     CurrentMeasuringGear.AutoRange, 
                     CurrentMeasuringGear.I10mA ,
                     CurrentMeasuringGear.I100mA ,
                     CurrentMeasuringGear.I1A ,
                     CurrentMeasuringGear.I3A ,
                     FrequencyMeasuringGear.AutoRange, 
                     SwitchMeasuringGear.AutoRange
			};
        }
        #endregion 构造函数

        #region IPressureGauge


        /// <summary>
        /// 设置压力通道
        /// </summary>
        /// <param name="channelType">通道类型</param>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {

        }

        /// <summary>
        /// 获取压力通道
        /// </summary>
        /// <returns>压力通道</returns>
        Pressure IPressureGauge.GetPressure()
        {
            // The lock covers the whole request and response. The polling thread's pressure reads
            // therefore cannot interleave with other commands on the link.
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> Response = _DeviceCommInstance.GetPressure();
                // A failed response gives Pressure.Empty instead of throwing. On success the value
                // is copied and the device unit is passed on as its string form.
                if (Response.IsCorrect)
                {
                    double v = Response.Result.Value;
                    Unit u = Response.Result.Unit;
                    return new Pressure(v, u.ToString());
                }
                else
                    return Pressure.Empty;
            }
        }



        /// <summary>
        /// 获取压力通道的量程上限和量程下限
        /// </summary>
        /// <returns>量程上下限</returns>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.PressureRange> Response = _DeviceCommInstance.GetPressureRange();
                // Same pattern as GetPressure. The lower bound, upper bound and unit string are
                // copied into the application's PressureRange, or PressureRange.Empty is returned
                // on failure.
                if (Response.IsCorrect)
                {
                    double l = Response.Result.LowerValue;
                    double u = Response.Result.UpperValue;
                    Unit unit = Response.Result.Unit;
                    return new PressureRange(l, u, unit.ToString());
                }
                else
                    return PressureRange.Empty;
            }
        }

        /// <summary>
        /// 设置压力通道显示的单位
        /// </summary>
        /// <param name="unit">单位</param>
        /// <returns>设置成功则返回<c>true</c>，失败则返回<c>false</c>。</returns>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                // The caller's unit text is parsed before anything is sent. An exception from
                // parsing or sending passes to the caller, and the lock is released on the way
                // out.
                iResponse Response = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (Response.IsCorrect)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 压力归零
        /// </summary>
        /// <returns>成功则返回<c>true</c>，失败则返回<c>false</c>。</returns>
        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                // Sends the device's pressure zero command. The result reflects only the
                // response's IsCorrect flag.
                iResponse Response = _DeviceCommInstance.PressureZero();
                if (Response.IsCorrect)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 取得表的精度参数
        /// </summary>
        /// <returns>表的精度参数</returns>
        Cal2.MetrologyBase.PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {

            // Accuracy data is not read from this device, so callers always receive null.
            return null;
        }

        #endregion IPressureGauge
       
        #region ISolutionDevice

        string ISolutionDevice.DeviceID
        {
            // Fixed identifier, the same name used for the default DeviceInfo and for the serial
            // config lookup.
            get { return "Syredex"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return this._ISubDevices;
            }
            set
            {
                this._ISubDevices = value;
            }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return this._HostDevice;
            }
            set
            {
                this._HostDevice = value;
            }
        }

        bool ISolutionDevice.IsExist()
        {
            // Forwards the existence check to the communication object, so Open must already have
            // created it.
            lock(_lock)
                return _DeviceCommInstance.IsExist();
        }

        /// <summary>
        /// 设备信息
        /// </summary>
        Cal2.Device.Base.DeviceInfo.DeviceInfoBase ISolutionDevice.DeviceInfo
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
        /// Errors are not tracked, so this always reports false.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Each read builds a new collection, so anything a caller adds to it is gone on the next
        /// read.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// The code, type and version queries share one pattern. Each returns the device's string
        /// on a correct response and string.Empty otherwise.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                iResponse<string> Response = _DeviceCommInstance.GetCode();
                if (Response.IsCorrect)
                    return Response.Result;
                else
                    return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> Response = _DeviceCommInstance.GetDevType();
                if (Response.IsCorrect)
                    return Response.Result;
                else
                    return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> Response = _DeviceCommInstance.GetVersion();
                if (Response.IsCorrect)
                    return Response.Result;
                else
                    return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Only resets the present gear. The argument is unused and no device command is sent,
            // so the result is always true.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Locking sends OpenCloseState.Close and unlocking sends Open. True means the
                // device accepted the new state.
                iResponse Response = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (Response.IsCorrect)
                    return true;
                else
                    return false;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            // Returns true without contacting the device.
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                // Sends the device reset and returns whether the response was correct.
                iResponse Response = _DeviceCommInstance.Reset();
                if (Response.IsCorrect)
                    return true;
                else
                    return false;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                // Subscribers receive lists of two values, pressure first. These come from the
                // polling thread or from the async receive handler, depending on the mode.
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }

            set
            {
                // The poller reads this field before every sleep, so a new interval takes effect
                // on its next cycle without a restart. Thread.Sleep treats the value as
                // milliseconds.
                _SyncReceiveInterval = value;
            }
        }

        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {

                // In async mode the device pushes data itself. Only its continuous upload is
                // switched on, no poller is started, and the response does not change the outcome.
                if (ISolutionDeviceInterface.IsASyncReceived)
                {
                    iResponse Response = _DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Open);
                    if (Response.IsCorrect)
                        return;
                    else
                        return;
                }
                // A call while SyncDataUploadThread is already set does nothing, so at most one
                // poller runs.
                if (SyncDataUploadThread == null)
                {
                    SyncDataUploadThread = new Thread(new ThreadStart(() =>
                    {
                        // Each loop sleeps and then reads pressure and the current multimeter
                        // value. Both reads take _lock themselves, and the loop does not hold the
                        // lock while sleeping.
                        while (true)
                        {
                            Thread.Sleep(_SyncReceiveInterval);
                            Pressure RealPrs = ((IPressureGauge)this).GetPressure();
                            PhysicalQuantity Voltage = ((IMultimeter)this).GetMeasurementValue();
                            // Failed reads are still sent, as Empty values. Subscribers run on the
                            // polling thread itself.
                            if (_OnInstrumentComm != null)
                                _OnInstrumentComm(this, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() { RealPrs, Voltage });
                        }
                    }));
                    // A background thread, so it does not keep the process alive once the
                    // foreground threads end.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                try
                {
                    // Mirrors StartPostbackData. In async mode only the device's continuous upload
                    // is closed, and the method returns before it checks for a poller.
                    if (ISolutionDeviceInterface.IsASyncReceived)
                    {
                        iResponse Response = _DeviceCommInstance.SetContinuousUploadState(OpenCloseState.Close);
                        if (Response.IsCorrect)
                            return;
                        else
                            return;
                    }
                    if (SyncDataUploadThread != null)
                    {
                        // Ends the poller and clears the reference so that a later
                        // StartPostbackData can create a new one. The catch below logs any
                        // exception from aborting or from the upload command instead of passing it
                        // on.
                        SyncDataUploadThread.Abort();
                        SyncDataUploadThread = null;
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
            get { return false;}
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                // The same collection instance is returned each time, so changes a caller makes to
                // it are seen by later readers.
                return _commModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Only builds CommSettings; nothing is opened until IDevice.Open. A communication mode
            // other than serial or network leaves the settings unchanged.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A config without its own SerialPortConfig falls back to the one already held.
                // The chosen config is kept for later calls.
                if (config.SerialPortConfig != null)
                    _SerialPortConfig = config.SerialPortConfig;
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on missing or malformed address or port
                // text, and nothing here catches that.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            // Only multimeter tests are restricted. When the request includes IMultimeter and the
            // unit under test is a multimeter with a sub-type, only MilliVoltForT and CurrentforPt
            // pass; any other sub-type returns false. Every other request passes, including a
            // multimeter without a sub-type.
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == (int)UUT.MultiMeter
                    && args.SubUUTType != null)
                {
                    if ((args.SubUUTType.UUTTypeID == (int)MultiMeterUUT.MilliVoltForT)
                        || (args.SubUUTType.UUTTypeID == (int)MultiMeterUUT.CurrentforPt))
                        return true;
                    return false;
                }
            }
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only the pressure gauge and multimeter roles count here, although the class
            // implements more interfaces.
            if (type == typeof(IPressureGauge))
                return true;
            else if (type == typeof(IMultimeter))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice

        /// <summary>
        /// Reads the address from the communication object, which Open must already have created.
        /// </summary>
        int IDevice.DeviceAddress { get { return _DeviceCommInstance.Address; } }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }

        CommSettings IDevice.CommSettings
        {
            // InitializeCommunication writes this setting, and Open reads it, through
            // ISolutionDeviceInterface.CommSettings.
            get { return _CommSettings; }

            set
            {
                _CommSettings = value;
            }
        }


        /// <summary>
        /// Online and Enabled both live in the communication object, so reading them needs Open to
        /// have run first.
        /// </summary>
        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

        /// <summary>
        /// 指示是否可用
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
        /// 打开
        /// </summary>
        /// <returns>是否打开成功</returns>
        bool IDevice.Open()
        {
            // Checked before any connect attempt. The exception is thrown outside the try block,
            // so it reaches the caller instead of being logged.
            if(ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // Closes a connected previous instance before replacing it, so a repeated Open
                // does not leave the old connection open.
                if (_DeviceCommInstance != null
                    && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                // Each Open builds a fresh instance from the current CommSettings and sets
                // RetryCount before opening. It returns the instance's Open result; any exception
                // is logged and reported as false.
                _DeviceCommInstance = new Selbera.Comm.Devices.PGC(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {

        }

        void IDevice.Close()
        {
            // Closes the link but keeps the instance, so a later Open can replace it. It needs a
            // prior Open.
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
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        /// <summary>
        /// The flag is set before subscribing, so the first DataReceived call already passes the
        /// handler's IsASyncReceived check.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived=true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Turns pushed text from the link into measurement pairs. While holding _lock it reads the
        /// available bytes, decodes them with the link's encoding and prepends the saved tail. It
        /// then splits on '\0' and parses each complete frame of at least 32 characters. For each
        /// frame it raises OnInstrumentComm with the pressure and a second quantity.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            lock (_lock)
            {
                // A disabled device or an unregistered handler makes the method return before
                // reading, so nothing is taken from the link.
                if (!ISolutionDeviceInterface.Enabled)
                    return;

                if (!ISolutionDeviceInterface.IsASyncReceived)
                    return;
                // The lock is re-entrant, so a nested call on the same thread during a pass could
                // get in. This flag makes such a call return at once.
                if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                    return;
                try
                {
                    _IsHandlingAsyncMessage=true;
                    // Starts from the kept tail, so when nothing is available the '\0' check
                    // below finds no complete frame and the tail is kept.
                    string str=MemoryStr;
                    //首先看看上一次回执的最后是否有不完整的回执，如果有用当前的接收内容补上。
                    //------------------------------------------
                    if (ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Available > 0)
                    {

                        byte[] AsyncReadBuffer = null;
                        // Read returns the byte count together with the buffer. A count of zero
                        // leaves only the saved tail to examine.
                        int count = ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Read(out AsyncReadBuffer);
                        if (count > 0)
                        {
                            str= ISolutionDeviceInterface.DeviceCommInstance.CommInstance.Settings.Encoding.GetString(AsyncReadBuffer);//得到需要分析的字符串
                            // A non-empty tail from the previous pass goes in front of the new
                            // text and is then cleared. This joins a frame that was split across
                            // two reads.
                            if (!string.IsNullOrEmpty(MemoryStr))
                            {
                                str = MemoryStr + str;
                                MemoryStr = string.Empty;
                            }
                        }
                        else
                        {
                            str = MemoryStr;
                        }
                    }
                    //------------------------------------------
                    //如果有一条完整的回执
                    if (str.Contains("\0"))
                    {
                        //以0分割
                        string[] strings = str.Split('\0');
                        // Split leaves the text after the last '\0' as its final element, or an
                        // empty string when the data ended exactly on a terminator; that element
                        // becomes the new tail. Example: "A\0B\0C" splits into A, B and C; A and B
                        // are handled as frames and C is kept.
                        MemoryStr = strings[strings.Length - 1];
                        //将所有完整的回执都记入。
                        for (int i = 0; i < strings.Length - 1; i++)
                        {
                            string result = strings[i];
                            // Both layouts below read up to index 31 (Substring(27, 5)), so
                            // shorter parts are skipped rather than parsed.
                            if (result.Length < 32)
                                continue;
                            // Each frame starts from Empty values. If the type character matches
                            // no branch, that slot is still sent as Empty.
                            Pressure InnerPrs = Pressure.Empty;
                            PhysicalQuantity voltage = PhysicalQuantity.Empty;

                            #region 分析数据
                            if (result.StartsWith("*P"))
                            {
                                //解析压力
                                InnerPrs.P = double.Parse(result.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture);
                                InnerPrs.SUnit = result.Substring(11, 5).Replace(" ", "");
                                // In a switch frame, only the single character at index 26 is
                                // parsed as a number and paired with the unit "SW".
                                if (result[17] == 'S')//解析开关压力
                                {
                                    //压力值"*P---.----" +电压值+--' V-' + 开关状态"       A---.--- SW      "
                                    //                +电流值 "*P---.----" + '----.--- I- A' +  开关状态"       A---.--- SW      "
                                    voltage = new PhysicalQuantity(double.Parse(result.Substring(26, 1).Replace(" ", "")), "SW");

                                }
                                else if (result[17] == 'V')//解析电压
                                {
                                    // Voltage and current use the same fields: the value in
                                    // characters 18 to 26 and the unit in 27 to 31.
                                    voltage = new PhysicalQuantity(double.Parse(result.Substring(18, 9).Replace(" ", "")), result.Substring(27, 5).Replace(" ", ""));
                                }
                                else if (result[17] == 'I')//解析电流
                                {
                                    voltage = new PhysicalQuantity(double.Parse(result.Substring(18, 9).Replace(" ", "")), result.Substring(27, 5).Replace(" ", ""));
                                }

                            }
                            else if (result.Substring(16, 2) == "*P")
                            {
                                InnerPrs.P = double.Parse(result.Substring(18, 9).Replace(" ", ""));
                                InnerPrs.SUnit = result.Substring(27, 5).Replace(" ", "");
                                if (result[1] == 'S')
                                {
                                    voltage = new PhysicalQuantity(double.Parse(result.Substring(10, 1).Replace(" ", "")), "SW");
                                }
                                else if (result[1] == 'V')
                                {
                                    voltage = new PhysicalQuantity(double.Parse(result.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture), result.Substring(11, 5).Replace(" ", ""));
                                }
                                else if (result[1] == 'I')
                                {
                                    voltage = new PhysicalQuantity(double.Parse(result.Substring(2, 9).Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture), result.Substring(11, 5).Replace(" ", ""));
                                }
                            }
                            #endregion
                            // Raised once per complete frame, on the thread running this handler
                            // and while _lock is held. A call from another thread that takes _lock
                            // waits until the pass ends.
                            if (_OnInstrumentComm != null)
                                _OnInstrumentComm(ISolutionDeviceInterface, new List<Cal2.MetrologyBase.MeasureValue.MeasureValueBase>() { InnerPrs, voltage });
                        }
                    }
                    else
                    {
                        //等下一次回执
                        MemoryStr = str;
                    }
                }
                catch (Exception ex)
                {
                    // Text too short for a Substring or failing double.Parse throws. The exception
                    // is logged and the remaining frames of that pass are skipped, although
                    // MemoryStr was already updated.
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Cleared in finally so that a parse failure does not leave the handler
                    // refusing every later pass.
                    _IsHandlingAsyncMessage = false;
                }
            }
        }

        /// <summary>
        /// 反注册异步数据接收响应器
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A new delegate built from the same method and target compares equal to the one added
            // in RegisterAsyncReceivedHandler, so this removes that subscription. The flag is
            // cleared afterwards.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived=false;
        }

        
        #endregion IDevice

        #region IDisposable

        void IDisposable.Dispose()
        {
            // Stops the poller before disposing the link's CommInstance, so the thread does not
            // keep issuing commands through it. Disposing needs Open to have created the
            // communication object.
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            ((IDisposable)_DeviceCommInstance.CommInstance).Dispose();
        }

        #endregion IDisposable

        #region IMultimeter

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            // Returns the list built in the constructor itself, not a copy.
            get { return _SupportMeasureingGearList; }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }
        /// <summary>
        /// Passes four-wire as the wire type, which only the resistance path receives.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return SetMeasureGear(gear, Cal2.DomainModel.Temperatures.RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the gear's runtime type, tested in the order current, voltage, resistance,
        /// switch. Any other gear returns false and leaves the present gear unchanged. Each
        /// override records the gear only after the device accepts the new measure item.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear, Cal2.DomainModel.Temperatures.RTDWireType wire)
        {
            bool isSuccess = false;
            if (gear is CurrentMeasuringGear)
            {
                isSuccess = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                isSuccess = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                isSuccess = ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                isSuccess = ChangeToMeasure_Switch(gear);
            }
            return isSuccess;
        } 

        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                // All three branches read the same device value through GetMeasureValueInner, so
                // the branch only decides whether a reading is taken at all. Gears of other types
                // get PhysicalQuantity.Empty; switch state is read through GetSwitchValue.
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                {
                    return GetMeasureValue_A();

                }
                else if (_PresentMeasuringGear is ResistanceMeasuringGear)
                {
                    return GetMeasureValue_OHM();
                }
                else if (_PresentMeasuringGear is VoltageMeasuringGear)
                {
                    return GetMeasureValue_V();
                   
                }
                return PhysicalQuantity.Empty;
            }
        }

        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                // GetMeasureValue_Switch takes _lock again on this thread, which the re-entrant
                // lock allows.
                return GetMeasureValue_Switch();
            }
        }

        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                // Creates the shared switch value if none exists, otherwise clears its status;
                // either way the call reports true.
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();
                else
                    _SwitchValue.ClearStatus();
                return true;
            }
        }

        #endregion IMultimeter

        #region IFieldbusTransmitter

        /// <summary>
        /// HART is reported connected without contacting the device. For non-HART the device is
        /// first set to the Loop function. If that fails, it opens 24V, sets the measure item to PV
        /// and retries Loop. Unknown type IDs return false, and reConnect and the cancellation
        /// source are not used.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect,CancellationTokenSource cancellationTokenSource)
        {
            lock (_lock)
            {
                bool isSuccess = false;
                switch (transmitterTypeID)
                {
                    case (int)HARTTransmitter.HART:
                        isSuccess = true;
                        break;
                    case (int)HARTTransmitter.NoneHART:
                        iResponse response = _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.Loop);
                        if (response.IsCorrect)
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            iResponse rsp = _DeviceCommInstance.Open24V();
                            if (rsp.IsCorrect)
                            {
                                iResponse receive = _DeviceCommInstance.SetMeasureItem(MeasureItem.PV);

                                if (receive.IsCorrect)
                                {
                                    // Up to ten attempts, each after a 200 ms sleep taken while
                                    // _lock is still held. Other device calls can therefore wait
                                    // about two seconds or more when every attempt fails.
                                    int count = 0;
                                    do
                                    {
                                        count++;
                                        Thread.Sleep(200);
                                        response = _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.Loop);
                                        if (response.IsCorrect)
                                        {
                                            isSuccess = true;
                                            break;
                                        }
                                    } while (count < 10);
                                }
                            }


                        }
                        break;
                }
                return isSuccess;

            }
        }

        /// <summary>
        /// Same mapping as ConnectTransmitter without the retry. HART is always online, non-HART is
        /// online when the device accepts the Loop function, and any other ID is offline.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                bool isOnline = false;
                switch (transmitterTypeID)
                {
                    case (int)HARTTransmitter.HART:
                        isOnline = true;
                        break;
                    case (int)HARTTransmitter.NoneHART:
                        iResponse res = _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.Loop);
                        if (res.IsCorrect)
                        {
                            isOnline = true;
                        }
                        break;
                }
                return isOnline;
            }
        }
        #endregion

        #region IPhysicalConnection
      
        /// <summary>
        /// Reads the function value once as a first check, then discards it. It then switches the
        /// device to Loop for PV or to mA for AO, reads again and returns the transmitter value
        /// with its unit. Any failed step, or any other process type, gives Empty.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                iResponse<HartFunctionValue> Response = _DeviceCommInstance.GetHartFunctionValue();
                if (Response.IsCorrect)
                {
                    if (hartProcessTypeID == Cal2.DomainModel.HART.PV.ID)
                    {
                        iResponse response = _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.Loop);
                        if (response.IsCorrect)
                        {
                            Response = _DeviceCommInstance.GetHartFunctionValue();
                            if (Response.IsCorrect)
                                return PhysicalQuantity.CreateRightInstance(Response.Result.Transmitter.Value, Response.Result.Transmitter.Unit);
                        }
                    }
                    else if (hartProcessTypeID == Cal2.DomainModel.HART.AO.ID)
                    {
                        iResponse response= _DeviceCommInstance.SetHartFunctionItem(HartFunctionItem.mA);
                        if (response.IsCorrect)
                        {
                            Response = _DeviceCommInstance.GetHartFunctionValue();
                            if (Response.IsCorrect)
                                return PhysicalQuantity.CreateRightInstance(Response.Result.Transmitter.Value, Response.Result.Transmitter.Unit);
                        }
                    }
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Reports success without sending anything. SetHartProcessDisplay and
        /// DisconnectTransmitter likewise return true, and GetTransmitterDeviceInfo returns null.
        /// </summary>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                return true;
            }
        }

        bool IHARTTransmitter.SetHartProcessDisplay(HartProcessItem item)
        {
            lock (_lock)
            {
                return true;
            }
        }

        Cal2.DomainModel.TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID) 
        {
            lock (_lock)
            {
                return null;
            }

        }
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }
        #endregion

        #region ITapper

        /// <summary>
        /// Switching tappers is not supported, so this always returns false.
        /// </summary>
        bool ITapper.SwitchTapper(string tapperID)
        {
            return false;

        }
        /// <summary>
        /// Taps by pulsing the 24V output: each tap opens it, sleeps for eachTapSecond, closes it
        /// and sleeps for 1. The lock covers each command only, so other calls can run between
        /// pulses. Example: tapCount 3 sends six commands, Open and Close three times each. Command
        /// results are ignored, and a tapCount of 0 or less sends nothing but still returns true.
        /// </summary>
        bool ITapper.Tap(int tapCount, double eachTapSecond)
        {
            if (_DeviceCommInstance == null)
                return false;

            for (int ix = 0; ix < tapCount; ix++)
            {
                lock (_lock)
                    _DeviceCommInstance.Set24VState(Power24VState.Open);
                DispatcherSleeper.Sleep(eachTapSecond);
                lock (_lock)
                    _DeviceCommInstance.Set24VState(Power24VState.Close);
                DispatcherSleeper.Sleep(1);
            }
            return true;
        }

        /// <summary>
        /// Forces the 24V output closed and returns true whatever the device answers. It returns
        /// false only when Open has not yet created the communication object.
        /// </summary>
        bool ITapper.StopTap()
        {
            if (_DeviceCommInstance == null)
                return false;
            
            lock (_lock)
                _DeviceCommInstance.Set24VState(Power24VState.Close);
            DispatcherSleeper.Sleep(1);
            return true;
        }

        List<TappingMode> ITapper.SupportTapingModeList
        {
            get
            {
                return _SupportTapingMode;
            }
        }

        TappingMode ITapper.CurrentTapingMode
        {
            get
            {
                return _CurrentTapingMode;
            }
            set
            {
                // Values outside the supported list are ignored without any error.
                if (_SupportTapingMode.Contains(value))
                    _CurrentTapingMode = value;
            }
        }

        #endregion

        #region IBuzzer

        bool IBuzzer.SetBuzzerState(bool isOpen)
        {
            lock (_lock)
            {
                // true maps to OpenCloseState.Open and false to Close. The result reflects the
                // response's IsCorrect flag.
                iResponse Response = _DeviceCommInstance.SetBuzzerState(isOpen?OpenCloseState.Open:OpenCloseState.Close);
                if (Response.IsCorrect)
                    return true;
                else
                    return false;
            }
        }

        #endregion

        #region I24VPower
        /// <summary>
        /// This call takes _lock, like the other commands.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            lock (_lock)
            {
                iResponse Response = _DeviceCommInstance.Set24VState(open ? Power24VState.Open : Power24VState.Close);
                if (Response.IsCorrect)
                    return true;
                else
                    return false;
            }
        }

        #endregion
        #region IMeasuringCapability Members

        /// <summary>
        /// Range information for display is taken from the pressure gauge interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

        #endregion

        /// <summary>
        /// The transmitter type is not used; any type just switches the 24V supply on through
        /// I24VPower.
        /// </summary>
        bool IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            return ((I24VPower)this).Open24V(true);
        }

        #region 内部方法

        /// <summary>
        /// Shared reader for voltage, current and resistance. The device returns the value of its
        /// current measure item, and CreateRightInstance builds the quantity from that value and
        /// unit. A failure gives Empty.
        /// </summary>
        private PhysicalQuantity GetMeasureValueInner()
        {
            lock (_lock)
            {
                iResponse<ValueAndUnit> Response = _DeviceCommInstance.GetMeasureValue();
                if (Response.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(Response.Result.Value, Response.Result.Unit);
                }
                else
                    return PhysicalQuantity.Empty;
            }
        }

        #endregion

        #region 默认实现方法

        /// <summary>
        /// Any voltage gear, auto range or fixed, maps to the single Voltage measure item. The
        /// range itself is not sent to the device and is recorded only in the stored gear.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                MeasureItem Item = MeasureItem.None;
                if (gear is VoltageMeasuringGear)
                {
                    Item = MeasureItem.Voltage;
                }
                else
                {
                    return false;
                }

                iResponse Response = _DeviceCommInstance.SetMeasureItem(Item);
                if (Response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                else
                    return false;
            }

        }

        /// <summary>
        /// Voltage, current and resistance readings all delegate to GetMeasureValueInner, so the
        /// device's active measure item decides what comes back.
        /// </summary>
        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return GetMeasureValueInner();
        }

        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, Cal2.DomainModel.Temperatures.RTDWireType wireType)
        {
            // In system test mode the change is reported successful with no command sent and no
            // gear recorded. Otherwise false is returned, nothing is sent and the present gear
            // stays unchanged.
            if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
                return true;

            lock (_lock)
            {
                return false;
            }
        }
        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return GetMeasureValueInner();
        }
        /// <summary>
        /// Same steps as ChangeToMeasure_V, using the Current measure item for any current gear.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                MeasureItem Item = MeasureItem.None;
                if (gear is CurrentMeasuringGear)
                    Item = MeasureItem.Current;
                else
                    return false;

                iResponse Response = _DeviceCommInstance.SetMeasureItem(Item);
                if (Response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                else
                    return false;
            }

        }
        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return GetMeasureValueInner();
        }
        /// <summary>
        /// Same steps as ChangeToMeasure_V, using the Switch measure item for any switch gear.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                MeasureItem Item = MeasureItem.None;
                if (gear is SwitchMeasuringGear)
                    Item = MeasureItem.Switch;
                else
                    return false;

                iResponse Response = _DeviceCommInstance.SetMeasureItem(Item);
                if (Response.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// Keeps a two-entry history of switch transitions in _SwitchValue. The first reading,
        /// found by Status2 being Unknown, fills both entries with the same status and pressure. A
        /// later reading that differs from Status2 moves entry 2 into entry 1 and records the new
        /// status with the pressure read now. Example: readings Off, Off, On leave Status1 Off and
        /// Status2 On, with ActionPressure2 taken at the On reading.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (_lock)
            {
                iResponse<OpenCloseState> Response = _DeviceCommInstance.GetMeasureValue_Switch();
                if (Response.IsCorrect)
                {
                    if (_SwitchValue == null)
                        _SwitchValue = new SwitchValue();

                    // An enum integer of -1 is answered with null, the same as a failed response.
                    if ((int)Response.Result == -1)
                        return null;

                    SwitchStatus StatusOne = Response.Result == OpenCloseState.Open ? SwitchStatus.On : SwitchStatus.Off;
                    if (_SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        _SwitchValue.Status1 = _SwitchValue.Status2 = StatusOne;
                        // GetPressure takes _lock again on this thread, which the re-entrant lock
                        // allows. The pressure is therefore read just after the switch state, not
                        // at the same moment.
                        _SwitchValue.ActionPressure1 = _SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    else if (StatusOne != _SwitchValue.Status2)
                    {
                        _SwitchValue.Status1 = _SwitchValue.Status2;
                        _SwitchValue.ActionPressure1 = _SwitchValue.ActionPressure2;
                        _SwitchValue.Status2 = StatusOne;
                        _SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    // Updated on every correct reading, whether or not the status changed.
                    _SwitchValue.CurrentStatus = StatusOne;
                    return _SwitchValue;
                }
                else
                    return null;
            }
        }

        #endregion
        #region IPressureModuleUserCalibration

        /// <summary>
        /// 指示是否支持写入用户校准数据。
        /// </summary>
        bool IPressureModuleUserCalibration.IsSupportWriteDirect
        {
            get
            {
                return this._IsSupportWriteDirect;
            }
        }


        /// <summary>
        /// 指示是否支持取消输入的单点零位校准值。
        /// </summary>
        bool IPressureModuleUserCalibration.IsSupportCancelZero
        {
            get
            {
                return this._IsSupportCancelZero;
            }
        }
        /// <summary>
        /// 指示是否支持取得历史校准数据。
        /// </summary>
        bool IPressureModuleUserCalibration.IsSupportGetHistoryCalibraionData
        {
            get { return this._IsSupportGetHistoryCalibraionData; }
        }
        /// <summary>
        /// 进入用户校准模式。
        /// </summary>
        /// <returns>成功进入则返回<c>true</c>，失败则返回<c>false</c>。</returns>
        bool IPressureModuleUserCalibration.UserCalibraionInitialize()
        {
            // Reports success without a device command; the device side of a session begins in
            // StartCalibration.
            lock (_lock)
            {
                return true;
            }
        }
        /// <summary>
        /// 恢复用户校准数据。
        /// </summary>
        /// <returns>成功恢复则返回<c>true</c>，失败则返回<c>false</c>。</returns>
        bool IPressureModuleUserCalibration.RestoreCalibrationData()
        {
            lock (_lock)
            {
                try
                {
                    // Asks the device to restore its user calibration. Exceptions are logged and
                    // reported as false.
                    return _DeviceCommInstance.PCal_UserReset().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// 取消单点零位校准。
        /// </summary>
        /// <returns>成功则返回<c>true</c>，失败则返回<c>false</c>。</returns>
        bool IPressureModuleUserCalibration.CancleZero()
        {
            lock (_lock)
            {
                try
                {
                    // Sends the device's command to cancel the pressure zero. Exceptions are
                    // logged and reported as false.
                    return _DeviceCommInstance.CanclePressureZero().IsCorrect;

                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// 绝压零位置。
        /// </summary>
        /// <param name="calData">绝压零位校准点数据。</param>
        /// <returns>是否置零成功。</returns>
        bool IPressureModuleUserCalibration.AbsModuleZero(PressureCalibrationPointData calData)
        {
            lock (_lock)
            {
                // Reports success without sending anything; calData is not used.
                return true;
            }
        }
        /// <summary>
        /// 取得当前用户校准数据。
        /// </summary>
        /// <returns>当前用户校准数据。</returns>
        PressureCalibrationData IPressureModuleUserCalibration.GetCalibraionData()
        {
            lock (_lock)
            {
                // No calibration data is read back from the device, so callers always receive
                // null.
                return null;
            }
        }
        /// <summary>
        /// 取得当前所支持的校准类型.
        /// </summary>
        /// <returns>当前所支持的校准类型.</returns>
        List<Cal2.MetrologyBase.PressureModuleCalibrationType> IPressureModuleUserCalibration.GetSupportedCalibrationType()
        {
            lock (_lock)
            {
                // Multi-point is the only calibration type offered; a new list is built on each
                // call.
                return new List<Cal2.MetrologyBase.PressureModuleCalibrationType> { Cal2.MetrologyBase.PressureModuleCalibrationType.MultiPoint };
            }
        }
        /// <summary>
        /// 取得指定校准类型的默认校准点个数.
        /// </summary>
        /// <returns>指定校准类型的默认校准点个数列表，示例（允许的单点数，允许的两点数，允许的三点数）.</returns>
        List<Cal2.MetrologyBase.PressureCalibrationPointData> IPressureModuleUserCalibration.GetDefaultCalibrationPoints(Cal2.MetrologyBase.PressureModuleCalibrationType type)
        {
            // Builds default points for the current range. It reads the range and pressure type,
            // gets default values in kPa from PressureCalibrationPointHelper and converts each to
            // the range unit. The type argument is not used. A failed or empty response, or an
            // exception, gives an empty list.
            lock (_lock)
            {
                #region 取得当前量程默认三点
                try
                {
                    iResponse<Selbera.Domain.Mechanics.PressureRange> rangeRsp = _DeviceCommInstance.GetPressureRange();
                    iResponse<PressureType> typeRsp = _DeviceCommInstance.GetPressureType();
                    if (rangeRsp.IsCorrect && !rangeRsp.Result.IsEmpty() && typeRsp.IsCorrect)
                    {
                        Selbera.Domain.Mechanics.PressureRange curRange = rangeRsp.Result;
                        //kPa需要按kPa输入,这里先撇开单位，返回标准值。
                        List<double> defPointsKPa = PressureCalibrationPointHelper.GetDefaultCalibrationPointsWithkPa(new List<Selbera.Domain.Mechanics.PressureRange> { curRange }, typeRsp.Result);
                        List<Cal2.MetrologyBase.PressureCalibrationPointData> defPoints = new List<Cal2.MetrologyBase.PressureCalibrationPointData>();
                        // i runs from 1 to Count and reads defPointsKPa[i - 1], so three defaults
                        // get Index 1, 2 and 3. Set point and reference start equal, and StrUnit
                        // carries the range unit's display text.
                        for (int i = 1; i <= defPointsKPa.Count; i++)
                        {
                            //目前只是压力，不需要指定参数。
                            double stdValue = Cal2.MetrologyBase.UnitConverter.TransferUnit(defPointsKPa[i - 1], Cal2.MetrologyBase.PressureUnit.kPa, curRange.Unit.ToACal());
                            defPoints.Add(new Cal2.MetrologyBase.PressureCalibrationPointData()
                            {
                                Index = i,
                                SetPointValue = stdValue,
                                ReferenceValue = stdValue,
                                StrUnit = curRange.Unit.Display
                            });
                        }
                        return defPoints;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                return new List<Cal2.MetrologyBase.PressureCalibrationPointData>();
                #endregion

            }
        }

        /// <summary>
        /// 校准时取得当前的值。
        /// </summary>
        /// <returns>当前值。</returns>
        Cal2.MetrologyBase.Pressure IPressureModuleUserCalibration.GetOriginalValue()
        {
            lock (_lock)
            {
                try
                {
                    // Like IPressureGauge.GetPressure, but it also rejects a null result, labels
                    // the value with the unit's Display text, and logs exceptions before returning
                    // Empty.
                    iResponse<Selbera.Domain.Mechanics.Pressure> rsp = _DeviceCommInstance.GetPressure();
                    if (rsp.IsCorrect && rsp.Result != null)
                    {
                        double v = rsp.Result.Value;
                        Unit u = rsp.Result.Unit;
                        return new Cal2.MetrologyBase.Pressure(v, u.Display);
                    }
                    else
                        return Cal2.MetrologyBase.Pressure.Empty;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return Cal2.MetrologyBase.Pressure.Empty;
                }
            }
        }

        /// <summary>
        /// 开始校准。
        /// </summary>
        /// <param name="pointCount">校准点个数,暂时全用三点。</param>
        /// <returns>是否开始成功。</returns>
        bool IPressureModuleUserCalibration.StartCalibration(int pointCount)
        {
            lock (_lock)
            {
                try
                {
                    // Cancels any session still open on the device before starting a new one. res
                    // is overwritten, so only the start command's result is returned.
                    bool res = _DeviceCommInstance.PCal_UserCancel().IsCorrect;//暂时加上这句，取消上次的。
                    res = _DeviceCommInstance.PCal_UserStart().IsCorrect;


                    return res;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 发送校准数据点。
        /// </summary>
        /// <param name="calData">校准点数据。</param>
        /// <param name="pointsCount">校准点总个数。</param>
        /// <returns>是否成功。</returns>
        bool IPressureModuleUserCalibration.SetCalibrationData(Cal2.MetrologyBase.PressureCalibrationPointData calData, int pointsCount)
        {
            // A missing point, actual value or reference value returns false before the lock is
            // taken.
            if (calData == null || calData.ActualValue == null || calData.ReferenceValue == null)
                return false;

            lock (_lock)
            {
                try
                {
                    // Accepts only two- or three-point calibration and indexes 1 to 3. Index 1 is
                    // always Point1. Index 2 is SpanAdjust with two points and Point2 with three.
                    // Index 3 is SpanAdjust with three points; with pointsCount 2 it keeps the
                    // Point1 default.
                    if (pointsCount != 3 && pointsCount != 2)
                    {
                        return false;
                    }
                    if (calData.Index < 1 || calData.Index > 3)
                    {
                        return false;
                    }

                    PressureCalItem pcalItem = PressureCalItem.Point1;
                    switch (calData.Index)
                    {
                        case 1:
                            pcalItem = PressureCalItem.Point1;
                            break;
                        case 2:
                            if (pointsCount == 2)
                            {
                                pcalItem = PressureCalItem.SpanAdjust;
                            }
                            else
                                pcalItem = PressureCalItem.Point2;
                            break;
                        case 3:
                            if (pointsCount == 3)
                            {
                                pcalItem = PressureCalItem.SpanAdjust;
                            }
                            break;
                    }

                    // The device range is read again for each point to get its unit. The
                    // reference, read in the point's StrUnit, is converted into that unit before
                    // it is sent.
                    Unit unit = _DeviceCommInstance.GetPressureRange().Result.Unit;
                    Selbera.Domain.Mechanics.Pressure reference = new Selbera.Domain.Mechanics.Pressure((double)calData.ReferenceValue, Unit.Parse(calData.StrUnit));

                    return _DeviceCommInstance.PCal_GetUserThreePoint(pcalItem, reference.ToUnit(unit)).IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// 保存压力校准并退出压力校准模式。
        /// </summary>
        /// <param name="lastCalDate">上次校准日期.</param>
        /// <param name="nextCalDate">下次校准日期.</param>
        /// <returns></returns>
        bool IPressureModuleUserCalibration.SaveAndCancelCalibraion(DateTime lastCalDate, DateTime nextCalDate)
        {
            lock (_lock)
            {
                try
                {
                    // Saves the user calibration on the device; the two dates are not sent.
                    iResponse rsp = _DeviceCommInstance.PCal_UserSave();
                    return rsp.IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// 退出当前压力校准模式。
        /// </summary>
        /// <returns>是否成功。</returns>
        bool IPressureModuleUserCalibration.CancelCalibration()
        {
            lock (_lock)
            {
                try
                {
                    // Ends the device's calibration session without saving. Exceptions are logged
                    // and reported as false.
                    return _DeviceCommInstance.PCal_UserCancel().IsCorrect;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// 设置压力校准上次和下次校准日期。
        /// </summary>
        /// <param name="lastCalDate">上次校准日期。</param>
        /// <param name="nextCalDate">下次校准日期。</param>
        /// <returns>是否成功。</returns>
        bool IPressureModuleUserCalibration.SetCalibrationDate(DateTime lastCalDate, DateTime nextCalDate)
        {
            // Accepts the dates and reports success without any device command.
            return true;
        }
        #endregion IPressureModuleUserCalibration
    }
    // ReSharper restore InconsistentNaming
}
