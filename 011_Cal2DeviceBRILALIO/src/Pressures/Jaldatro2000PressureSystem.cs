/*
 * Adapts a Jaldatro2000 communication driver to the Cal2 device contracts, so one instrument
 * serves as pressure source, pressure controller, pressure gauge and multimeter.
 * InitializeCommunication builds serial or socket settings. IDevice.Open then uses them to create
 * and open the driver instance. The other members forward to that instance and turn its iResponse
 * results into Cal2 pressures, ranges, switch values and physical quantities. Most device calls
 * run under one lock object and report a rejected command as false, an empty value or null. Ranges
 * are cached after the first successful query, the selected measuring gear picks the multimeter
 * read path, and system test mode lets several setters and the live-data read skip the instrument.
 */
namespace Cal2.Device.BRILALIO.Pressures
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Net;
    using System.Threading;

    using Cal2.Device.Base;
    using Cal2.Device.Base.Attributes;
    using Cal2.Device.Base.DeviceInfo;
    using Cal2.Device.Base.ErrorMessage;
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Communications;
    using Cal2.Device.Interfaces;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.DomainModel.Temperatures;
    using Cal2.Exceptions;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Electricity;
    using Cal2.MetrologyBase.MeasureValue;

    using Selbera.Comm.Core;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.Cspmk;
    using Selbera.Comm.Devices.Cspmk.Pressure.Data;
using Cal2.Wpf.ModuleBase;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

    /// <summary>
    /// Presents one instrument under four Cal2 roles; AsOneTypeOf answers true for exactly these
    /// four interfaces.
    /// </summary>
    [ConfigurableDevice("3000")]
    public class Jaldatro2000PressureSystem : MultimeterBase, IPressureSource, IPressureController, IPressureGauge, IMultimeter, IMeasuringCapability
    {
        #region Fileds

        /// <summary>
        /// The object itself seen as ISolutionDevice; the class reaches its own explicit interface
        /// members, such as IDevice.CommSettings and IDevice.Enabled, through this reference.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Created by the first ClearSwitchStatus call and cleared in place by later ones.
        /// </summary>
        private SwitchValue _SwitchValue;

        private List<ISolutionDevice> _ISubDevices;

        private ISolutionDevice _HostDevice;

        /// <summary>
        /// Backing delegate for the OnInstrumentComm event; the add and remove accessors combine
        /// and detach subscribers here.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;

        private CommSettings _CommSettings;

        /// <summary>
        /// Raised by RegisterAsyncReceivedHandler and lowered by UnRegisiterAsyncReceivedHandler;
        /// CommInstance_DataReceived ignores events while it is false.
        /// </summary>
        private bool _IsASyncReceived;

        /// <summary>
        /// True only while CommInstance_DataReceived is inside its try block, so an event arriving
        /// during that window returns early.
        /// </summary>
        private bool _IsHandlingAsyncMessage;

        /// <summary>
        /// Filled by ControllerRanges after the first successful range query and kept from then on.
        /// </summary>
        private PressureRange[] _ControllerRanges;

        /// <summary>
        /// Set by InitializeDevice and by each accepted gear change; GetMeasurementValue and
        /// GetSwitchValue choose their read path from its runtime type.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear;

        /// <summary>
        /// Null until IDevice.Open builds it, and nearly every device member dereferences it, so
        /// those members need Open first. Each Open call replaces it with a fresh instance.
        /// </summary>
        private Jaldatro2000 _DeviceCommInstance = null;

        /// <summary>
        /// Replaced in the constructor by the stored configuration; InitializeCommunication may
        /// replace it again from its argument.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Serializes commands to the instrument. C# locks are reentrant on the same thread, so
        /// Vent can call GetPressure and SetMeasureMode, and GetMeasurementValue can call
        /// GetMeasureValueInner, while already holding it.
        /// </summary>
        private object _lock = new object();

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Jaldatro2000");

        /// <summary>
        /// Default returned by SyncReceiveInterval until a caller sets another value.
        /// </summary>
        private int _SyncReceiveInterval = 300;

        #endregion

        #region Constructors and Destructors

        public Jaldatro2000PressureSystem()
        {
            this.ISolutionDeviceInterface = this as ISolutionDevice;

            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Jaldatro2000");
            // These three auto-range gears are the ones advertised; SetMeasureGear handles the
            // same three gear kinds.
            _SupportMeasureingGearList = new List<MeasuringGearBase> 
                { VoltageMeasuringGear.AutoRange, CurrentMeasuringGear.AutoRange, SwitchMeasuringGear.AutoRange };
        }
        #endregion

        #region ISolutionDevice Members

        string ISolutionDevice.DeviceID { get { return "Jaldatro2000"; } }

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
        /// Needs a prior Open, because _DeviceCommInstance is null until then.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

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

        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A new collection is built on each call, so nothing a caller adds to it is kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        #region Methods

        string ISolutionDevice.GetDeviceCode()
        {
            return "Jaldatro2000";
        }

        string ISolutionDevice.GetDeviceType()
        {
            return "Jaldatro2000";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return "v1.0";
        }

        /// <summary>
        /// For any UUT type other than pressure transmitter, pressure switch or pressure sensor,
        /// the instrument is put into kPa measuring; for those three the measure item is left as it
        /// was. The command result is not checked, and the method returns true either way. This
        /// call is made outside the lock and needs an opened device.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.UUTType.UUTTypeID != UUTTypeConstant.P_TRANSMITTER &&
                argument.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES &&
                argument.UUTType.UUTTypeID != UUTTypeConstant.P_SENSOR)
            {
                var pressureMode = MeasureType.kPa;

                // 设置压力测量模式
                iResponse commandResult = this._DeviceCommInstance.SetMeasureItem(pressureMode);
            }
            // Replaces whatever gear was selected before, so a caller wanting current, voltage or
            // switch reads selects one of them through SetMeasureGear afterwards.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }

        /// <summary>
        /// isLock true sends OpenCloseState.Open and false sends Close; the return value only tells
        /// whether the instrument accepted the command.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                iResponse commandResult = this._DeviceCommInstance.SetKeyboardState(
                        isLock ? Selbera.Comm.Data.Common.OpenCloseState.Open : Selbera.Comm.Data.Common.OpenCloseState.Close);
                if (commandResult.IsCorrect)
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
            return true;
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                this._OnInstrumentComm += value;
            }
            remove
            {
                this._OnInstrumentComm -= value; 
            }
        }

        #endregion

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

        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
            }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Must run before IDevice.Open, which throws while CommSettings is null. Any mode other
        /// than serial port or network leaves CommSettings as it was.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null SerialPortConfig in the argument keeps the one loaded in the constructor;
                // the port name always comes from config.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ((IDevice)ISolutionDeviceInterface).CommSettings = _CommSettings = new SerialPortCommSettings(
                    config.SerialPort,
                    _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                    _SerialPortConfig.StopBits,
                    _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed text, so a bad
                // address or port fails here rather than at Open. Unlike the serial branch,
                // _CommSettings is written only through the interface setter, which stores to the
                // same field.
                SocketCommSettings socket = new SocketCommSettings(
                    IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                socket.MaxConnectRetryCount = 4;
                ((IDevice)ISolutionDeviceInterface).CommSettings = socket;


            }
        }
        #region ISolutionDevice Members


        /// <summary>
        /// Only one case can fail: the arguments ask for an IMultimeter, the UUT is a pressure
        /// transmitter and a sub-type is given. The result then depends on the sub-type ID alone,
        /// and every other combination returns true.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                // 如果不是匹配系误差，则不需要数字表了。
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010)
                    {
                        return true;
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares by exact type equality, so any other type, IMeasuringCapability and derived
        /// interfaces included, gives false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureSource))
                return true;
            else if (type == typeof(IPressureController))
                return true;
            else if (type == typeof(IPressureGauge))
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

        #endregion

        #region IDevice

        int IDevice.DeviceAddress
        {
            get
            {
                return 0;
            }
        }

        bool IDevice.SupportDeviceAddress
        {
            get 
            {
                return true;
            }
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
                return this._DeviceCommInstance;
            }
        }

        CommSettings IDevice.CommSettings
        {
            get
            {
                return this._CommSettings;
            }
            set
            {
                this._CommSettings = value;
            }
        }

        bool IDevice.Online
        {
            get
            {
                return this._DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get
            {
                return this._DeviceCommInstance.Enabled;
            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }


        /// <summary>
        /// CommSettings must be set through InitializeCommunication first, or this throws. Any
        /// connection that is already open is closed before a new Jaldatro2000 replaces it. Exceptions
        /// during opening are logged, and the method returns false.
        /// </summary>
        bool IDevice.Open()
        {
            if (((IDevice)this.ISolutionDeviceInterface).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // The old link is closed before a new instance is built from the current settings;
                // a disconnected old instance is dropped without Close.
                if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                    this._DeviceCommInstance.Close();

                this._DeviceCommInstance = new Jaldatro2000(((IDevice)this.ISolutionDeviceInterface).CommSettings);
                this._DeviceCommInstance.RetryCount = 2;
                return this._DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into false, including one from closing the
                // old instance. If the failure comes from Open, _DeviceCommInstance already holds
                // the new, unopened instance.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// Needs a prior Open, because _DeviceCommInstance is null until then.
        /// </summary>
        void IDevice.Close()
        {
            this._DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get
            {
                return this._IsASyncReceived;
            }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return this._IsHandlingAsyncMessage;
            }
        }

        /// <summary>
        /// Needs an opened device, because it reads CommInstance from the current Jaldatro2000
        /// instance.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is raised before subscribing, so an event fired right after subscription is
            // not dropped by the IsASyncReceived guard.
            this._IsASyncReceived = true;            
            ((IClient)((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance).DataReceived +=  
                new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Guards run in order: disabled device, unregistered handler, then a message already being
        /// handled; any of them ends the call without touching the handling flag.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!((IDevice)ISolutionDeviceInterface).Enabled)
            {
                return;
            }
            //if the device is't registeHandler ,then return
            if (!((IDevice)ISolutionDeviceInterface).IsASyncReceived)
            {
                return;
            }
            //if asysc handler message , then return
            if (((IDevice)ISolutionDeviceInterface).IsHandlingAsyncMessage)
            {
                return;
            }
            try
            {
                this._IsHandlingAsyncMessage = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);

            }
            finally
            {
                this._IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// Removing a freshly created delegate works because delegates compare equal by target and
        /// method, so this detaches the handler added in RegisterAsyncReceivedHandler. Like
        /// registration, it needs an opened device.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ((IClient)((IDevice)ISolutionDeviceInterface).DeviceCommInstance.CommInstance).DataReceived -=  
                new DataReceivedEventHandler(CommInstance_DataReceived);
            this._IsASyncReceived = false;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes only the driver's underlying transport, not the driver instance itself; nothing
        /// happens if Open never ran. The cast throws if the transport does not implement
        /// IDisposable.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this._DeviceCommInstance != null)
                ((IDisposable)this._DeviceCommInstance.CommInstance).Dispose();
        }

        #endregion

        #region IPressureController Members

        /// <summary>
        /// Queries the instrument once and caches a one-element array built from its range, with
        /// the unit passed as the driver unit's string. A failed query leaves the cache null, so
        /// this call returns null and the next call queries again.
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (this._lock)
                {
                    if (this._ControllerRanges == null)
                    {
                        iResponse<Selbera.Domain.Mechanics.PressureRange> result = this._DeviceCommInstance.GetPressureRange();
                        if (result.IsCorrect)
                        {
                            this._ControllerRanges = new Cal2.MetrologyBase.PressureRange[1];
                            this._ControllerRanges[0] = new MetrologyBase.PressureRange(
                                result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                        }
                    }
                }
                return this._ControllerRanges;
            }
        }

        /// <summary>
        /// Built from the first controller range with the lower bound kept and the upper bound
        /// raised by 5 percent; for example 0 to 1000 kPa becomes 0 to 1050 kPa. This getter takes
        /// no lock itself, but ControllerRanges locks for its own query.
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (this._RatedRange == null)
                {
                    Cal2.MetrologyBase.PressureRange[] range = ((IPressureController)this).ControllerRanges;
                    Cal2.MetrologyBase.PressureRange pr = null;
                    if (range == null || range.Length == 0)
                        pr = null;
                    else
                        pr = range[0];

                    if (pr != null && !pr.IsEmpty())
                        pr = new MetrologyBase.PressureRange(
                            pr.Down.P,
                            pr.Up.P * 1.05,
                            pr.Unit);

                    // A null result is stored as null, so a later call tries again; an empty range
                    // is cached unchanged.
                    this._RatedRange = pr;
                }

                return this._RatedRange;
            }
        }

        /// <summary>
        /// Uses the same range query as ControllerRanges but keeps its own cache, and returns the
        /// range without the 5 percent margin that RatedRange adds. A failed query returns null and
        /// is retried next time.
        /// </summary>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (this._lock)
                {
                    if (this._SetPointRange == null)
                    {
                        iResponse<Selbera.Domain.Mechanics.PressureRange> result = this._DeviceCommInstance.GetPressureRange();
                        if (result.IsCorrect)
                        {
                            this._SetPointRange = new Cal2.MetrologyBase.PressureRange(
                                result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        bool IPressureController.GetSetPointLimitsState()
        {
            lock (this._lock)
            {
                return true;
            }
        }

        PressureRange[] IPressureController.InvalidRange
        {
            get
            {
                return new PressureRange[] { };
            }
        }

        bool IPressureController.IsControlMode()
        {
            return _IsControlMode;
        }

        bool IPressureController.Zero()
        {
            return true;
        }

        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            return true;
        }

        Cal2.MetrologyBase.PressureRange IPressureController.GetSlewrateRange()
        {
            lock (this._lock)
            {
                return Cal2.MetrologyBase.PressureRange.Empty;
            }
        }

        PressureSensorType IPressureController.GetPressureType()
        {
            return PressureSensorType.G;
        }

        Pressure IPressureController.GetTargetPressure()
        {
            return Pressure.Empty;
        }

        string IPressureController.GetPressureControllerUnit()
        {
            return "";
        }

        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            return null;
        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            lock (this._lock)
            {
                return null;
            }
        }

        /// <summary>
        /// Vent returns to measure mode through this method once venting ends.
        /// </summary>
        bool IPressureController.SetMeasureMode()
        {
            lock (this._lock)
            {
                iResponse result = this._DeviceCommInstance.SetPressureMeasureMode();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (this._lock)
            {
                iResponse result = this._DeviceCommInstance.SetPressureControlMode();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 泄压
        /// </summary>
        /// <returns></returns>
        bool IPressureController.Vent()
        {
            // Commands a 0 kPa target, then polls the gauge every 500 ms until the reading is near
            // zero or the time cap passes, waits one more second and switches back to measure
            // mode. The lock is held throughout, so other device calls wait up to about 78
            // seconds.
            lock (this._lock)
            {
                iResponse result = this._DeviceCommInstance.SetTargetPressure(
                        new Selbera.Domain.Mechanics.Pressure(0, Selbera.Domain.Mechanics.PressureUnit.kPa));
                DateTime startTime = DateTime.Now;
                DateTime endTime = DateTime.Now;
                if (result.IsCorrect)
                {
                    while (true)
                    {
                        Thread.Sleep(500);
                        // If the difference comes out in kPa, a reading of 15 kPa gives P = -15
                        // and |-15| < 20 ends the loop, while a reading of 50 kPa keeps it
                        // polling.
                        Pressure goal = new Pressure(0, "KPA") - ((IPressureGauge)this).GetPressure();
                        // 卸压时间为75s，此处设置为77秒
                        endTime = DateTime.Now;
                        // The time cap ends the loop even if the pressure never falls below the
                        // threshold, and the method still returns true.
                        if (Math.Abs(goal.P) < 20 || (endTime - startTime).TotalSeconds > 77)
                        {
                            break;
                        }
                    }
                    Thread.Sleep(1 * 1000);
                    ((IPressureController)this).SetMeasureMode();
                    return true;
                }
                // False only when the instrument rejects the zero-target command itself.
                return false;
            }
        }

        Pressure IPressureController.GetVentPressure()
        {
            return Pressure.Empty;
        }
        /// <summary>
        /// In system test mode this succeeds without contacting the instrument. Otherwise the value
        /// is copied into the driver's pressure type and the unit is parsed from the unit string;
        /// for example 2.5 with "MPa" is sent as 2.5 MPa.
        /// </summary>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
                return true;
            lock (this._lock)
            {
                Selbera.Domain.Mechanics.Pressure unit = Selbera.Domain.Mechanics.Pressure.Empty;
                unit.Value = pressure.P;
                unit.Unit = Selbera.Domain.Mechanics.PressureUnit.Parse(pressure.SUnit);
                iResponse result = this._DeviceCommInstance.SetTargetPressure(unit);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        SlewRateType IPressureController.SlewRateType
        {
            get
            {
                return SlewRateType.None;
            }
        }

        bool IPressureController.SetMaxSlewrateValue()
        {
            return false;
        }

        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            return false;
        }

        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock (this._lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Only gauge pressure is accepted, matching GetPressureType; any other sensor type returns
        /// false.
        /// </summary>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            if (sensorType != PressureSensorType.G)
                return false;
            return true;

        }

        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (this._lock)
            {
                if(SystemTestDevice.IsTestMode )
                {
                    // Test mode returns random target and current pressures between 0 and 1 MPa,
                    // rounded to three decimals and marked stable and in control mode, without
                    // touching the instrument. Seeding from the current millisecond makes the
                    // values differ between calls.
                    Random random = new Random(DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(
                        new Pressure(Math.Round(random.NextDouble(),3), "MPa"),
                        new Pressure(Math.Round(random.NextDouble(),3), "MPa"),
                        null, null, true, PressureControlMode.Control, false, false);
                }

                // Returned unchanged when the query fails: empty pressures, not stable, control
                // mode None.
                PressureControllerMeasureValue controllerLiveData = new PressureControllerMeasureValue
                    (Pressure.Empty,
                    Pressure.Empty, null, null, false, PressureControlMode.None, false, false);

                var result = this._DeviceCommInstance.GetPressureControllerData_AllData();
                if (result.IsCorrect)
                {
                    var status = result.Result;

                    controllerLiveData.TargetPressure = new 
                        Pressure(status.TargetPressure.Value, status.TargetPressure.Unit.ToString());
                    controllerLiveData.CurrentPressure = new 
                        Pressure(status.CurrentPressure.Value, status.CurrentPressure.Unit.ToString());

                    controllerLiveData.CurrentElectricalValue =
                        PhysicalQuantity.CreateRightInstance(status.ElectricalValue, status.ElectricalUnit);

                    controllerLiveData.CurrentSwitchValue = this.SwitchConvert(status.SwitchValue);
                    controllerLiveData.StableState = status.StableState == Selbera.Comm.Data.Common.PressureStableState.Stable;

                    // Driver control modes map by name onto the Cal2 ones; any other value leaves
                    // ControlMode at None from the default object.
                    if (status.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Control)
                        controllerLiveData.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control;
                    else if (status.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Measure)
                        controllerLiveData.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Measure;
                    else if (status.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Pumping)
                        controllerLiveData.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Pumping;
                    else if (status.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Pumping_Vent)
                        controllerLiveData.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Pumping_Vent;

                    controllerLiveData.IsFault = status.IsError;
                    // Always false, so this device never reports a range change in progress.
                    controllerLiveData.RangeChangingState = false; 
                }
                return controllerLiveData;
            }
        }

        T IPressureController.GetPressureRate<T>()
        {
            lock (this._lock)
            {
                return default(T);
            }
        }

        int IPressureController.VentWaitSeconds
        {
            get
            {
                return 5;
            }
        }

        #endregion

        #region IPressureGauge Members

        /// <summary>
        /// Returns Pressure.Empty when the read fails, so callers such as Vent must handle an empty
        /// value. The unit is passed on as the driver unit's string.
        /// </summary>
        Pressure IPressureGauge.GetPressure()
        {
            lock (this._lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> pressureValue = this._DeviceCommInstance.GetPressure();
                if (pressureValue.IsCorrect)
                {
                    double value = pressureValue.Result.Value;
                    Selbera.Domain.Unit unit = pressureValue.Result.Unit;

                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Queries the range on every call, unlike ControllerRanges and SetPointRange, which cache
        /// it; a failed query returns PressureRange.Empty.
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (this._lock)
            {
                iResponse<Selbera.Domain.Mechanics.PressureRange> range = this._DeviceCommInstance.GetPressureRange();
                if (range.IsCorrect)
                {
                    Selbera.Domain.Mechanics.PressureRange range2 = range.Result;
                    double lv = range2.LowerValue;
                    double uv = range2.UpperValue;
                    Selbera.Domain.Unit unit = range2.Unit;

                    return new PressureRange(lv, uv, unit.ToString ());
                }
                return PressureRange.Empty;
            }
        }
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            return true;
        }

        bool IPressureGauge.Zero()
        {
            return true;
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        #endregion

        #region IMultimeter Members

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return this._PresentMeasuringGear; }
        }

        List<MeasuringGearBase> _SupportMeasureingGearList;
        public List<MeasuringGearBase> SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        /// <summary>
        /// Defaults to the four-wire setting and calls the two-argument overload through the
        /// interface.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return (this as IMultimeter).SetMeasureGear(gear, RTDWireType.Wire4);    
        }
        /// <summary>
        /// Dispatches on the gear's runtime type to the matching ChangeToMeasure override; any
        /// other gear returns false and leaves the present gear unchanged.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            bool result = false;
            if (gear is CurrentMeasuringGear)
            {
                result = this.ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                result = this.ChangeToMeasure_V(gear);
            }
            else if (gear is SwitchMeasuringGear)
            {
                result = this.ChangeToMeasure_Switch(gear);
            }
            return result;
        }

        /// <summary>
        /// Current and voltage gears share one read through GetMeasureValueInner, which takes the
        /// lock again on the same thread; with any other gear the result is PhysicalQuantity.Empty.
        /// </summary>
        MetrologyBase.PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (this._lock)
            {
                if (this._PresentMeasuringGear is CurrentMeasuringGear)
                {
                    return  GetMeasureValue_A();
                }
                else if (this._PresentMeasuringGear is VoltageMeasuringGear)
                {
                    return this.GetMeasureValue_V();
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <summary>
        /// Returns null unless a switch gear is active; the switch read itself also returns null
        /// when the query fails.
        /// </summary>
        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (this._lock)
            {
                if (this._PresentMeasuringGear is SwitchMeasuringGear)
                {
                    return GetMeasureValue_Switch();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns true in both cases, whether the switch value was just created or cleared.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (this._lock)
            {
                if (_SwitchValue == null)
                    _SwitchValue = new SwitchValue();
                else
                    _SwitchValue.ClearStatus();

                return true;
            }
        }

        /// <summary>
        /// Reads whatever quantity the current measure item produces and lets CreateRightInstance
        /// choose the quantity from the reported unit; a failed read gives Empty.
        /// </summary>
        private PhysicalQuantity GetMeasureValueInner()
        {
            lock (this._lock)
            {
                var result = this._DeviceCommInstance.GetMeasureValue();
                if (result.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(result.Result.Value, result.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }
        #region 覆写实体

        /// <summary>
        /// In test mode this returns true without sending a command or updating the present gear.
        /// Otherwise the gear is recorded only after the instrument accepts the voltage measure
        /// item.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
                return true;
            lock (this._lock)
            {
                var pressureMode = MeasureType.V;
                iResponse result = this._DeviceCommInstance.SetMeasureItem(pressureMode);
                if (result.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override  PhysicalQuantity GetMeasureValue_V()
        {
            return GetMeasureValueInner();
        }

        /// <summary>
        /// Same pattern as ChangeToMeasure_V, with the milliamp measure item.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
                return true;
            lock (this._lock)
            {
                var pressureMode =  MeasureType.mA;
                iResponse result = this._DeviceCommInstance.SetMeasureItem(pressureMode);
                if (result.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return GetMeasureValueInner();
        }

        /// <summary>
        /// Same pattern as ChangeToMeasure_V, with the switch measure item.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            if (Cal2.Device.Base.SystemTestDevice.IsTestMode)
                return true;
            lock (this._lock)
            {
                var pressureMode = MeasureType.SW;
                iResponse result = this._DeviceCommInstance.SetMeasureItem(pressureMode);
                if (result.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads the switch state from the full controller data rather than from the measure value;
        /// returns null when the query fails.
        /// </summary>
        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (this._lock)
            {
                SwitchValue switchValue = new SwitchValue();
                var result = this._DeviceCommInstance.GetPressureControllerData_AllData();
                if (result.IsCorrect)
                {
                    var status = result.Result;
                    return this.SwitchConvert(status.SwitchValue);
                }
                return null;
            }
        }
        #endregion

        #endregion

        #region IMeasuringCapability Members

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return  typeof(IPressureGauge); }
        }

        #endregion

        #region IPressureSource Members

        string IPressureSource.WorkMedium
        {
            get
            {
                return Cal2.DomainModel.WorkMediumHelper.Oil;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Field initializers run before the constructor body, so SupportCommModes already lists
        /// serial port and network once the object is built.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() 
            { CommunicationMode.SerialPort, CommunicationMode.Network }; 

        #endregion

        #region パラメータ
        /// <summary>
        /// Lazily filled caches that Open and Close do not reset, so they keep their values across
        /// reconnections.
        /// </summary>
        private PressureRange _RatedRange = null;
        private PressureRange _SetPointRange = null;

        bool _IsControlMode = false;
        #endregion

        /// <summary>
        /// A closed contact maps to On, an open one to Off and any other state to Unknown, applied
        /// alike to the live state and both action points. Each action pressure keeps its value and
        /// takes its unit as the driver unit's string.
        /// </summary>
        private SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue)
        {
            SwitchValue switchValue1 = new SwitchValue();

            if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                switchValue1.CurrentStatus = SwitchStatus.On;
            else if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                switchValue1.CurrentStatus = SwitchStatus.Off;
            else
                switchValue1.CurrentStatus = SwitchStatus.Unknown;

            if (switchValue.FitstActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                switchValue1.Status1 = SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                switchValue1.Status1 = SwitchStatus.Off;
            else
                switchValue1.Status1 = SwitchStatus.Unknown;

            switchValue1.ActionPressure1 = new Pressure(switchValue.FitstActionValue.ActionPressure.Value,
                switchValue.FitstActionValue.ActionPressure.Unit.ToString());

            if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                switchValue1.Status2 = SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                switchValue1.Status2 = SwitchStatus.Off;
            else
                switchValue1.Status2 = SwitchStatus.Unknown;

            switchValue1.ActionPressure2 = new Pressure(switchValue.SecondActionValue.ActionPressure.Value,
                switchValue.SecondActionValue.ActionPressure.Unit.ToString());

            return switchValue1;
        }
    }
}
