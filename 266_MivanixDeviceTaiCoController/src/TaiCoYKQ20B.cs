/*
 * Adapts a YKQ20B communication driver to the application's barometer, pressure gauge, pressure
 * controller and solution-device interfaces. InitializeCommunication turns a serial or network
 * configuration into CommSettings. Open then builds a fresh YKQ20B from those settings, so both
 * must run before any member that uses the driver, or the null driver field throws. Members that
 * talk to the device lock a shared object, check the driver result through IsCorrect, and turn it
 * into Cal2 pressure or range types, falling back to Empty or null on failure. The control mode
 * and the ranges are kept locally: ranges are cached after the first good read, and many members
 * return fixed values without contacting the device.
 */
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using System.Collections.ObjectModel;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.TAICO;
using System;
using System.Collections.Generic;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Unit = Selbera.Domain.Unit;
using Cal2.Exceptions;
using Cal2.Device.Base ;
using System.Threading;

namespace Cal2.Device.TaiCoController
{
    /// <summary>
    /// TAICO YKQ-20B压力控制器设备驱动类
    /// </summary>
    public class TaiCoYKQ20B : IPressureGauge, ISolutionDevice, IDevice, IDisposable, IDigitalBarometer, IMeasuringCapability, IPressureController
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so the class can reach its own
        /// explicitly implemented members such as CommSettings, which InitializeCommunication
        /// writes through it.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// The driver is null until the first Open, and each later Open replaces it with a new
        /// instance.
        /// </summary>
        YKQ20B _DeviceCommInstance = null;
        // 设置通讯配置
        CommSettings _CommSettings;
        /// <summary>
        /// The field default is replaced in the constructor by the configuration loaded for this
        /// device id, and again by InitializeCommunication when a configuration carries its own
        /// serial settings.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serialises driver calls across members; Open, Close, Online, Enabled, Dispose and
        /// RatedRange do not take it themselves.
        /// </summary>
        object _lock = new object();
        /// <summary>
        /// Set to true by RegisterAsyncReceivedHandler and reported by IsASyncReceived; no member
        /// here sets it back to false.
        /// </summary>
        private bool _IsASyncReceived = false;
        /// <summary>
        /// No member assigns this, so IsHandlingAsyncMessage reports false.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;
        private List<ISolutionDevice> _ISubDevices = null;
        private ISolutionDevice _HostDevice = null;
        /// <summary>
        /// Backing delegate for the explicitly implemented OnInstrumentComm event; the event's add
        /// and remove accessors combine handlers into it.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        /// <summary>
        /// 控制器控制模式
        /// </summary>
        private PressureControlMode controlModel = PressureControlMode.PressureMeasurement;
        /// <summary>
        /// 控制器量程
        /// </summary>
        private PressureRange[] _ControllerRanges;
        /// <summary>
        /// 当前设置值
        /// </summary>
        private Pressure currentSetPoint = Pressure.Empty;
        /// <summary>
        /// 设备信息
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("TaiCoYKQ20B");
        /// <summary>
        /// 自动上传采集间隔 ms
        /// </summary>
        private int _SyncReceiveInterval = 300;

        /// <summary>
        /// 设备量程
        /// </summary>
        private PressureRange _RatedRange = null;

        /// <summary>
        /// 设定量程
        /// </summary>
        private PressureRange _SetPointRange = null;

        /// <summary>
        /// SupportCommModes returns this same collection on every read, so a change made by one
        /// caller is seen by the next.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes =
            new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };


        /// <summary>
        /// 构造函数
        /// </summary> 
        public TaiCoYKQ20B()
        {
            // Explicit interface members cannot be called through plain this, so the cast
            // reference is stored once here.
            ISolutionDeviceInterface = this;
            // Loads the serial defaults stored under the same id that DeviceID reports, replacing
            // the instance made by the field initializer.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("TaiCoYKQ20B");
        }
        #region IDigitalBarometer Members
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                // Presence is decided by the driver, so Open must have run first.
                return _DeviceCommInstance.IsExist();
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                return true;
            }
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                return string.Empty;
            }
        }

        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                // The model text comes from the driver's device type; a failed read gives an empty
                // string instead of throwing.
                var r = _DeviceCommInstance.GetDevType();
                if (r.IsCorrect)
                    return r.Result;
                return ("");
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                return true;
            }
        }

        Cal2.MetrologyBase.Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                var r = _DeviceCommInstance.GetPressure();
                if (r.IsCorrect)
                {
                    double v_converted = r.Result.Value;
                    Unit u_converted = r.Result.Unit;
                    // The unit text here comes from Unit.Display, while IPressureGauge.GetPressure
                    // builds it with ToString, so the two entry points take their unit text from
                    // different sources.
                    return new Cal2.MetrologyBase.Pressure(v_converted, u_converted.Display);
                }
                return Cal2.MetrologyBase.Pressure.Empty;
            }
        }

        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                // Same driver call as IPressureGauge.GetPressureRange; only the unit text source
                // (Display) differs, and a failed read yields PressureRange.Empty.
                var r = _DeviceCommInstance.GetPressureRange();
                if (r.IsCorrect)
                {
                    double lv_converted = r.Result.LowerValue;
                    double uv_converted = r.Result.UpperValue;
                    Unit u_converted = r.Result.Unit;
                    return new PressureRange(lv_converted, uv_converted, u_converted.Display);
                }
                return PressureRange.Empty;
            }
        }
        #endregion


        #region IPressureGauge Members
        /// <summary>
        /// Accepts any channel type and sends nothing to the device.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {

        }

        Cal2.MetrologyBase.Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                var r = _DeviceCommInstance.GetPressure();
                if (r.IsCorrect)
                {
                    double v_converted = r.Result.Value;
                    Unit u_converted = r.Result.Unit;
                    // Unit text is built with ToString; IMeasuringCapability points display code
                    // at this interface, so this form is what the display shows.
                    return new Cal2.MetrologyBase.Pressure(v_converted, u_converted.ToString());
                }
                return Cal2.MetrologyBase.Pressure.Empty;
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                var r = _DeviceCommInstance.GetPressureRange();
                if (r.IsCorrect)
                {
                    double lv_converted = r.Result.LowerValue;
                    double uv_converted = r.Result.UpperValue;
                    Unit u_converted = r.Result.Unit;
                    return new PressureRange(lv_converted, uv_converted, u_converted.ToString());
                }
                return PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Reports success without sending any zero command.
        /// </summary>
        bool IPressureGauge.Zero()
        {
            return true;
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            // Callers get null here and must handle a missing accuracy.
            return null;
        }
        #endregion

        #region IDevice Members
        int IDevice.DeviceAddress
        {
            // The address is fixed at 0, SupportDeviceAddress is false, and SetDeviceAddress
            // ignores its argument.
            get { return 0; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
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
            get { return _DeviceCommInstance; }
        }

        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get
            {
                // Reads the driver's Connected flag without the lock; before Open the driver is
                // null.
                return _DeviceCommInstance.Connected;
            }
        }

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

        bool IDevice.Open()
        {
            // Missing settings are reported by throwing, while any failure while creating or
            // opening the driver is logged and returned as false.
            if (((IDevice)this).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // An existing connection is closed before the field is overwritten, so the old
                // port or socket is not left open behind the new instance.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new YKQ20B(((IDevice)this).CommSettings);
                // Every new driver instance gets a retry count of 2.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so callers only see false.
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {

        }

        void IDevice.Close()
        {
            // Closes the current driver connection but keeps the instance; a later Open replaces
            // it.
            _DeviceCommInstance.Close();
        }
        #endregion

        #region IMeasuringCapability Members

        /// <summary>
        /// 实现源的值与显示量程值接口
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                // Display values and ranges are read through IPressureGauge, so they use its
                // ToString unit text.
                return typeof(IPressureGauge);
            }
        }
        #endregion

        #region ISolutionDevice members
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // Only sets the flag; UnRegisiterAsyncReceivedHandler leaves it set.
            _IsASyncReceived = true;
        }
        private void CommInstance_DataReceived()
        {

        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {

        }

        void IDisposable.Dispose()
        {
            // Disposes the driver's underlying communication object rather than the driver itself,
            // and needs a prior Open.
            _DeviceCommInstance.CommInstance.Dispose();
        }

        string ISolutionDevice.DeviceID
        {
            // Fixed id, the same key used to load serial settings in the constructor and to name
            // the default DeviceInfoBase.
            get { return "TaiCoYKQ20B"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }


        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on each read, so entries a caller adds to one are not seen
            // in the next.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The device code is the driver's serial number, while
                // IDigitalBarometer.GetSerialNumber returns an empty string.
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "TaiCo YKQ20B";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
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
            lock (_lock)
            {
                return true;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            // Interval in milliseconds, 300 by default; the setter stores any value without
            // checking it.
            set { _SyncReceiveInterval = value; }
        }

        void ISolutionDevice.StartPostbackData()
        {

        }

        void ISolutionDevice.StopDataRecieve()
        {

        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Serial mode uses the configuration's serial settings when given, otherwise the ones
            // loaded in the constructor, with config.SerialPort as the port; any other mode leaves
            // CommSettings unchanged.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed or null text, so a bad address
                // or port ends this call with an exception.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {

            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only IAneroidBarometerCalibrationBox is reported as compatible; every other type
            // gives false.
            if (type == typeof(IAneroidBarometerCalibrationBox))
                return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IPressureController Members

        /// <summary>
        /// 增压等待时间
        /// </summary>
        public int VentWaitSeconds => 3;

        /// <summary>
        /// The range is read from the driver once and cached as a one-element array; if the read
        /// fails the field stays null and the next read tries again.
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    if (_ControllerRanges == null)
                    {
                        var r = _DeviceCommInstance.GetPressureRange();
                        if (r.IsCorrect)
                        {
                            _ControllerRanges = new Cal2.MetrologyBase.PressureRange[1];
                            _ControllerRanges[0] = new Cal2.MetrologyBase.PressureRange(r.Result.LowerValue, r.Result.UpperValue, r.Result.Unit.ToString());
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    // The rated range is the first controller range; a null or empty array leaves
                    // the cache null, so a later read retries through ControllerRanges, which
                    // takes the lock itself.
                    var r = ((IPressureController)this).ControllerRanges;
                    PressureRange mPressure;
                    if (r == null || r.Length == 0)
                        mPressure = null;
                    else
                        mPressure = r[0];
                    _RatedRange = mPressure;
                }
                return _RatedRange;
            }
        }

        /// <summary>
        /// Cached apart from ControllerRanges but filled from the same driver call, so both hold
        /// the same bounds; a failed read leaves null, and SetTargetPressure then throws
        /// GetRangeFail.
        /// </summary>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        var r = _DeviceCommInstance.GetPressureRange();
                        if (r.IsCorrect)
                        {
                            _SetPointRange = new Cal2.MetrologyBase.PressureRange(r.Result.LowerValue, r.Result.UpperValue, r.Result.Unit.ToString());
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// A new empty array on each read, so the invalid-range loop in SetTargetPressure finds
        /// nothing to reject.
        /// </summary>
        PressureRange[] IPressureController.InvalidRange { get { return new PressureRange[0]; } }

        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                // Answers from the locally tracked mode, not from a device query.
                return controlModel == PressureControlMode.PressureControl;
            }
        }

        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                // The local mode changes only after the device accepts the measure command.
                var r = _DeviceCommInstance.ChangeToPressureMeasure();
                if (r.IsCorrect)
                {
                    controlModel = PressureControlMode.PressureMeasurement;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                // Only changes the local mode, without sending any command; SetTargetPressure also
                // sets this mode after a successful set.
                controlModel = PressureControlMode.PressureControl;
                return true;
            }
        }

        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                // On success the mode becomes VentToAtmosphere, so IsControlMode then returns
                // false until a new set point or SetControlMode.
                var r = _DeviceCommInstance.ChangeToVent();
                if (r.IsCorrect)
                {
                    controlModel = PressureControlMode.VentToAtmosphere;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        Pressure IPressureController.GetVentPressure()
        {
            // No vent pressure is read from the device; Empty is returned.
            return Pressure.Empty;
        }

        bool IPressureController.Zero()
        {
            return true;
        }

        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            // In test mode this returns true before any check or device command, and
            // currentSetPoint is not changed.
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }
            PressureRange[] InvalidRanges = ((IPressureController)this).InvalidRange;
            if (InvalidRanges != null)
            {
                for (int index = 0; index < InvalidRanges.Length; index++)
                {
                    // Strict comparisons let a pressure exactly on an invalid-range bound pass.
                    if (pressure > InvalidRanges[index].Down && pressure < InvalidRanges[index].Up)
                    {
                        throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.InvalidPoint);
                    }
                }
            }
            PressureRange presetPointRange = ((IPressureController)this).SetPointRange;
            if (presetPointRange != null)
            {
                // A target whose numeric value is 0 skips the range check. Example: with a
                // set-point range of 800 to 1100 in the target's unit, 0 passes, 800 passes
                // because the bounds are inclusive, and 500 throws OutOfRange.
                if (pressure.P != 0 && (pressure < presetPointRange.Down || pressure > presetPointRange.Up))
                {
                    throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.OutOfRange);
                }
            }
            else
            {
                // A null range means the driver range read failed, so the set point cannot be
                // checked and is refused.
                throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.GetRangeFail);
            }
            // The checks above run outside the lock; SetPointRange takes it on its own, and
            // Monitor locks are re-entrant.
            lock (_lock)
            {
                // 给主机指定压力值
                var pMessage = Selbera.Domain.Mechanics.Pressure.Empty;
                pMessage.Value = pressure.P;
                // The driver message takes the numeric value unchanged and parses the unit from
                // the target's unit text, so that text must be something the driver's unit parser
                // accepts.
                pMessage.Unit = Selbera.Domain.Mechanics.PressureUnit.Parse(pressure.SUnit);
                var r = _DeviceCommInstance.SetTargetPressure(pMessage);
                if (r.IsCorrect)
                {
                    // The set point and control mode are recorded only after the device accepts
                    // the command; on failure both keep their earlier values.
                    currentSetPoint = pressure;
                    controlModel = PressureControlMode.PressureControl;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        PressureRange IPressureController.GetSlewrateRange()
        {
            // No slew-rate range is available; Empty is returned.
            return PressureRange.Empty;
        }

        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                return true;
            }
        }

        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.PressureOutput; }
        }

        bool IPressureController.SetMaxSlewrateValue()
        {
            // Neither slew-rate value setter is supported, and both return false, while
            // SetSlewrate with a mode reports success without a command.
            return false;
        }

        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            return false;
        }

        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            return true;
        }

        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {
                return true;
            }
        }

        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                return PressureSensorType.Unknow;
            }
        }

        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                // Returns Empty; the value stored in currentSetPoint by SetTargetPressure is not
                // read here.
                return Pressure.Empty;
            }
        }

        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                // Starts from empty pressures, null ranges, flags set to false and a mode built
                // from -1; if the pressure read fails this object is returned unchanged.
                PressureControllerMeasureValue pValue = new PressureControllerMeasureValue(Pressure.Empty, Pressure.Empty, null, null, false
                    , (PressureControlMode)(-1), false, false);
                var rPressure = _DeviceCommInstance.GetPressure();
                if (rPressure.IsCorrect)
                {
                    pValue.CurrentPressure = new Cal2.MetrologyBase.Pressure(rPressure.Result.Value, rPressure.Result.Unit.ToString());
                    // A good pressure read alone marks the value stable and not faulted; no
                    // stability or fault state is asked of the device.
                    pValue.StableState = true;
                    pValue.IsFault = false;
                }
                return pValue;
            }
        }

        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                // Reports the hPa unit text whatever unit the driver's readings carry.
                return Cal2.MetrologyBase.PressureUnit.HPa.ToString();
            }
        }

        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            return null;
        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                // Gives default(T) for any T: null for reference types and zero for numeric types.
                return default(T);
            }
        }
        #endregion
    }
}
