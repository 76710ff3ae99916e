/*
 * Wraps a driver object for a pressure controller so the application can use it as a pressure
 * controller, a pressure gauge and a solution device. Callers set CommSettings through
 * InitializeCommunication and then call Open, which builds the driver that almost every other
 * member forwards its requests to; the driver field stays null until Open has run. Most driver
 * calls run inside a lock on one shared object, so requests from the UI and from the polling
 * thread are serialized. Each response is turned into application types, and a failed response
 * becomes false, Pressure.Empty, string.Empty, PressureRange.Empty or a null range. Controller and
 * set-point ranges are read from the device once and cached until a unit change, a pressure-type
 * change or initialization clears them. An optional background thread polls the pressure at a set
 * interval and raises OnInstrumentComm with each reading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Core;
using Selbera.Comm.Data.MensorCPC;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Communications;
using System.Threading;
using cos = Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;
using PressureControlMode = Selbera.Comm.Data.Common.PressureControlMode;
using MeasureValue = Cal2.MetrologyBase.MeasureValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
namespace Cal2.Device.MensorCPC8000
{
    /// <summary>
    /// Every interface is implemented explicitly, so its members can be reached only through an
    /// interface-typed reference; that is why the code casts this to IPressureController,
    /// IPressureGauge or IDevice when one member needs another.
    /// </summary>
    [ConfigurableDevice("3000")]
    public class MensorCPC8000 : IPressureController, ISolutionDevice, IDevice, IDisposable, IPressureGauge, IMeasuringCapability
    {

        /// <summary>
        /// The constructor sets this to the object itself, typed as ISolutionDevice, so that
        /// explicit members such as CommSettings, Enabled and DeviceCommInstance can be used
        /// without a cast each time.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Performs the actual device requests; it is null until the first Open, and each Open
        /// replaces it with a new instance.
        /// </summary>
        private Selbera.Comm.Devices.MensorCPC8000 _DeviceCommInstance = null;

        private PressureChannelType _PressureChannelType = PressureChannelType.Undefined;
        /// <summary>
        /// The default instance is replaced in the constructor by the saved config loaded under the
        /// device key; InitializeCommunication may replace it again with a config passed in by the
        /// caller.
        /// </summary>
        private Communications.SerialPortConfig _SerialPortConfig = new Communications.SerialPortConfig();
        /// <summary>
        /// One lock shared by the driver calls, so a locked request and its reply cannot overlap
        /// with another locked request on the same connection, including requests from the polling
        /// thread.
        /// </summary>
        private Object _lock = new Object();
        /// <summary>
        /// Cache for the widened controller range, built on the first read of RatedRange; once it
        /// holds a non-null value, later reads return it as is.
        /// </summary>
        private PressureRange _RatedRange = null;
        /// <summary>
        /// Cache for the device's control range; SetPressureControllerUnit, SetPressureType and
        /// InitializeDevice set it to null so that the next read fetches it again in the new unit
        /// or type.
        /// </summary>
        private PressureRange _SetPointRange = null;

        /// <summary>
        /// The same key string loads the saved serial settings here and also serves as DeviceID and
        /// as the DeviceInfo name.
        /// </summary>
        public MensorCPC8000()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = Communications.SerialPortConfig.LoadSerialPortConfig("MensorCPC8000");
        }

        #region 基本成员
        /// <summary>A array of PressureRange</summary>
        private Cal2.MetrologyBase.PressureRange[] _ControllerRanges;
        /// <summary>
        /// Reads the device range once and caches it as a one-element array; for example, a reply
        /// of 0 to 10 in MPa gives [0..10 MPa]. If the request fails, the cache stays null and null
        /// is returned, so the next read queries the device again.
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    if (_ControllerRanges == null)
                    {
                        var pRange = _DeviceCommInstance.GetPressureRange();
                        if (pRange.IsCorrect)
                        {
                            _ControllerRanges = new PressureRange[1];
                            _ControllerRanges[0] = new PressureRange(pRange.Result.LowerValue, pRange.Result.UpperValue, pRange.Result.Unit.ToString());
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        /// <summary>
        /// Widens the first controller range by 5 percent at the top and keeps the bottom, so 0 to
        /// 10 MPa becomes 0 to 10.5 MPa. An empty range is stored without widening; a null range
        /// leaves the cache null, so the next read tries again.
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    // Each of these up to three reads returns the cached array, or queries the
                    // device again while that cache is still null.
                    var range = (this as IPressureController).ControllerRanges == null || (this as IPressureController).ControllerRanges.Length == 0 ? null : (this as IPressureController).ControllerRanges[0];
                    if (range != null && !range.IsEmpty())
                        range = new PressureRange(range.Down.P,range.Up.P * 1.05,range.Unit);
                    _RatedRange = range;
                }
                return _RatedRange;
            }
        }

        /// <summary>
        /// Uses the same lazy pattern as ControllerRanges, but with the device's control range;
        /// SetTargetPressure checks targets against this range and throws when it is null.
        /// </summary>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        var result = _DeviceCommInstance.GetPressureControlRange();
                        if (result.IsCorrect)
                        {
                            _SetPointRange = new PressureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        /// <summary>
        /// Always reports the set-point limits as active; the lock only waits for any request in
        /// progress to finish.
        /// </summary>
        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Empty, so the invalid-range loop in SetTargetPressure never rejects a value.
        /// </summary>
        PressureRange[] IPressureController.InvalidRange
        {
            get { return new PressureRange[] { }; }
        }

        /// <summary>
        /// True only when the device answers and reports control mode; a failed request counts as
        /// not controlling.
        /// </summary>
        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureControlMode();
                if (result.IsCorrect)
                {
                    return result.Result == PressureControlMode.ControlMode;
                }
                return false;
            }
        }

        /// <summary>
        /// True only when the driver reports a correct response to the measure-mode command.
        /// </summary>
        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var challenge = _DeviceCommInstance.SetPressureControlMode(PressureControlMode.MeasureMode);
                if (challenge.IsCorrect)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// True only when the driver reports a correct response to the control-mode command.
        /// </summary>
        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                var challenge = _DeviceCommInstance.SetPressureControlMode(PressureControlMode.ControlMode);
                if (challenge.IsCorrect)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Sends the vent command and reports only whether the device acknowledged it.
        /// </summary>
        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                var challenge = _DeviceCommInstance.Vent();
                if (challenge.IsCorrect)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// No vent pressure is read from the device; callers always get Pressure.Empty.
        /// </summary>
        Pressure IPressureController.GetVentPressure()
        {
            return Pressure.Empty;
        }

        /// <summary>
        /// Sends the same zero command as IPressureGauge.Zero.
        /// </summary>
        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.PressureZero();
                if (resp.IsCorrect)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// In test mode returns true without contacting the device. Otherwise it checks the target
        /// against the invalid ranges, then against the set-point range, and only then sends the
        /// value. Range faults are thrown as exceptions, while a failed send returns false.
        /// </summary>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            if (SystemTestDevice.IsTestMode)
                return true;
            var ranges = (this as IPressureController).InvalidRange;
            if (ranges != null)
            {
                for (int i = 0; i < ranges.Length; i++)
                {
                    // Both bounds are exclusive, so a target exactly on the edge of an invalid
                    // range passes.
                    if (pressure > ranges[i].Down && pressure < ranges[i].Up)
                    {
                        throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.InvaildPressure);
                    }
                }
            }
            var srange = (this as IPressureController).SetPointRange;
            if (srange != null)
            {
                // A target of zero skips the range check. With a 1 to 10 MPa set-point range, 0 is
                // sent, while 0.5 and 12 throw TargetPressureOutofControllerRange.
                if (pressure.P != 0 && (pressure < srange.Down || pressure > srange.Up))
                {
                    throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.TargetPressureOutofControllerRange);
                }
            }
            else
            {
                // If the set-point range cannot be read, every target throws, zero included, and
                // nothing is sent.
                throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.GetControllerRangeFailure);
            }
            // The checks run outside this lock; SetPointRange takes the same lock itself, which is
            // released before the send takes it again.
            lock (_lock)
            {
                // Builds the driver's pressure type by copying the number and parsing the caller's
                // unit string, so the command carries the caller's unit along with the value.
                var targetvalue = Selbera.Domain.Mechanics.Pressure.Empty;
                targetvalue.Value = pressure.P;
                targetvalue.Unit = PressureUnit.Parse(pressure.SUnit);
                var resp = _DeviceCommInstance.SetTargetPressure(targetvalue);
                if (resp.IsCorrect)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// No slew-rate range is reported; callers get PressureRange.Empty.
        /// </summary>
        PressureRange IPressureController.GetSlewrateRange()
        {
            return PressureRange.Empty;
        }

        /// <summary>
        /// On success both range caches are cleared, so the next reads return ranges in the new
        /// unit; after a failed change the old caches remain.
        /// </summary>
        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureUnit(PressureUnit.Parse(unit));
                if (result.IsCorrect)
                {
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reported as SpecifiedSlewRate, but the two numeric setters below return false and only
        /// the preset modes in SetSlewrate reach the device.
        /// </summary>
        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.SpecifiedSlewRate; }
        }

        /// <summary>
        /// No maximum slew rate is sent to the device.
        /// </summary>
        bool IPressureController.SetMaxSlewrateValue()
        {
            return false;
        }

        /// <summary>
        /// The value is ignored and no request is sent.
        /// </summary>
        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            return false;
        }

        /// <summary>
        /// Maps Slow, Normal and Fast one to one to the device's rate presets and reports whether
        /// the device accepted the preset.
        /// </summary>
        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock (_lock)
            {
                var result = new iResponse();
                if (mode == SlewRateMode.Slow)
                    result = _DeviceCommInstance.SetPressureRateMode(PressureRate.Slow);
                else if (mode == SlewRateMode.Normal)
                    result = _DeviceCommInstance.SetPressureRateMode(PressureRate.Normal);
                else if (mode == SlewRateMode.Fast)
                    result = _DeviceCommInstance.SetPressureRateMode(PressureRate.Fast);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// G maps to gauge and A to absolute; any other sensor type, D included, is sent as
        /// PressureType.Invalid. On success both range caches are cleared, because the range
        /// depends on the pressure type.
        /// </summary>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {
                var type = PressureType.Invalid;
                if (sensorType == PressureSensorType.G)
                    type = PressureType.Gauge;
                else if (sensorType == PressureSensorType.A)
                    type = PressureType.Absolute;
                var result = _DeviceCommInstance.SetPressureType(type);
                if (result.IsCorrect)
                {
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Maps gauge, differential and absolute back to G, D and A; any other reply, or a failed
        /// request, gives Unknow.
        /// </summary>
        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureType();
                if (result.IsCorrect)
                {
                    if (result.Result == PressureType.Gauge)
                        return PressureSensorType.G;
                    else if (result.Result == PressureType.Differnential)
                        return PressureSensorType.D;
                    else if (result.Result == PressureType.Absolute)
                        return PressureSensorType.A;
                    return PressureSensorType.Unknow;
                }
                return PressureSensorType.Unknow;
            }
        }

        /// <summary>
        /// Returns the target in the unit the device reports, which may differ from the unit used
        /// in SetTargetPressure; a failed request gives Pressure.Empty.
        /// </summary>
        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetTargetPressure();
                if (result.IsCorrect)
                {
                    var value = result.Result.Value;
                    var unit = result.Result.Unit;
                    return new Pressure(value, unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// In test mode returns random target and current values from 0 to 1 MPa, rounded to three
        /// decimals, marked stable and in set-point mode, without contacting the device.
        /// </summary>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    var random =new System.Random(DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(new Pressure(Math.Round(random.NextDouble(), 3), "MPa"), new Pressure(Math.Round(random.NextDouble(), 3), "MPa"), null, null, true, MeasureValue.PressureControlMode.SetPoint, false, false);
                }
                // Starting value for a failed request: empty pressures, not stable and InValid
                // mode, so callers can tell a failed read from a real one.
                var data = new PressureControllerMeasureValue(Pressure.Empty, Pressure.Empty, null, null, false, MeasureValue.PressureControlMode.InValid, false, false);
                var result = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (result.IsCorrect)
                {
                    data.TargetPressure = new Pressure(result.Result.TargetPressure.Value, result.Result.TargetPressure.Unit.ToString()); ;
                    data.CurrentPressure = new Pressure(result.Result.CurrentPressure.Value, result.Result.CurrentPressure.Unit.ToString());
                    data.StableState = result.Result.StableState == PressureStableState.Stable;
                    // Device modes map to the four display modes; any other device mode keeps
                    // InValid from the starting value.
                    if (result.Result.ControlMode == PressureControlMode.ControlMode)
                        data.ControlMode = MeasureValue.PressureControlMode.SetPoint;
                    else if (result.Result.ControlMode == PressureControlMode.MeasureMode)
                        data.ControlMode = MeasureValue.PressureControlMode.Measure;
                    else if (result.Result.ControlMode == PressureControlMode.StandbyMode)
                        data.ControlMode = MeasureValue.PressureControlMode.StandbyMode;
                    else if (result.Result.ControlMode == PressureControlMode.VentMode)
                        data.ControlMode = MeasureValue.PressureControlMode.Vent;
                    // Both flags are set false on every successful read, since the device data
                    // gives no value for them.
                    data.IsFault = false;
                    data.RangeChangingState = false;
                }
                return data;
            }
        }

        /// <summary>
        /// Returns the unit name from the device, or string.Empty when the request fails.
        /// </summary>
        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureUnit();
                if (response.IsCorrect)
                {
                    var unit = response.Result;
                    return unit.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// No external module is reported for this device.
        /// </summary>
        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            return null;
        }

        /// <summary>
        /// No external standard device is reported.
        /// </summary>
        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        /// <summary>
        /// Returns default(T), such as 0 for a double or null for a reference type, without
        /// contacting the device.
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                return default(T);
            }
        }

        /// <summary>
        /// A fixed key, the same one used to load the serial settings.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "MensorCPC8000";
            }
        }

        List<ISolutionDevice> _ISubDevices;
        /// <summary>
        /// Stored as given by the caller; this class neither fills it nor reads it.
        /// </summary>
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

        ISolutionDevice _HostDevice;
        /// <summary>
        /// Stored as given by the caller, for the device that hosts this one.
        /// </summary>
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
        /// Passes the driver's IsExist answer through under the shared lock; the driver is reached
        /// through the IDevice view, so Open must have run first.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                var result = ((IDevice)this).DeviceCommInstance.IsExist();
                if (result)
                {
                    return true;
                }
                return false;
            }

        }

        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("MensorCPC8000");
        /// <summary>
        /// Starts with an info object named by the device key; a caller may replace it.
        /// </summary>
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
        /// Always false; errors from the device are not collected here.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A new collection is built on every read, so entries a caller adds to it are lost.
        /// </summary>
        Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new Base.ErrorMessage.DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// Device code as the driver returns it, or string.Empty when the request fails.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                var rsp = _DeviceCommInstance.GetCode();
                if (rsp.IsCorrect)
                {
                    return rsp.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Device type string, or string.Empty when the request fails.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var rsp = _DeviceCommInstance.GetDevType();
                if (rsp.IsCorrect)
                {
                    return rsp.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Firmware version string, or string.Empty when the request fails.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var rsp = _DeviceCommInstance.GetVersion();
                if (rsp.IsCorrect)
                {
                    return rsp.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Acts only when the test needs the controller interface. It clears both range caches and
        /// sets absolute when A is requested, otherwise gauge, so a D request also ends up as
        /// gauge. A failed type change is logged with a localized message naming the call and fails
        /// initialization; in every other case it returns true.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if(argument.ContainInterface(typeof(IPressureController)))
            { 
                _ControllerRanges = null;
                _SetPointRange = null;
                var sensor = PressureSensorType.G; 
                if (argument.PressureType == PressureSensorType.A)
                {
                    sensor = PressureSensorType.A;
                }
                if (!((IPressureController)this).SetPressureType(sensor))
                {
                    Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetPressureType()"));
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Locking sends the Close keyboard state and unlocking sends Open.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }

        }

        /// <summary>
        /// Always reports success; no device request is made.
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// Sends the reset command and reports only whether it was acknowledged.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.Reset();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Private event behind the explicit OnInstrumentComm accessors, so the polling thread can
        /// raise it directly.
        /// </summary>
        event DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Polling period in milliseconds, 300 by default; the loop reads it on every pass, so a
        /// change takes effect at the next sleep.
        /// </summary>
        int _SyncReceiveInterval = 300;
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

        Thread SyncDataUploadThread;
        /// <summary>
        /// When async receive is off, starts one background polling thread; while that thread
        /// exists, further calls do nothing because the field is not null.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                // In async mode no polling thread is started.
                if (((IDevice)this).IsASyncReceived)
                {

                }
                else
                {
                    if (SyncDataUploadThread == null)
                    {
                        SyncDataUploadThread = new Thread(() =>
                        {
                            while (true)
                            {
                                // Sleeps before the first read, so the first event arrives one
                                // interval after the start.
                                System.Threading.Thread.Sleep(_SyncReceiveInterval);
                                // GetPressure takes the shared lock, so each poll waits for any
                                // request in progress and sends Pressure.Empty when the read
                                // fails.
                                var p = (this as IPressureGauge).GetPressure();
                                // The cast gives null unless this object implements IMultimeter,
                                // in which case its reading follows the pressure in the list.
                                var multimeter = this as IMultimeter;
                                var values = new List<MeasureValueBase> { p };
                                if (multimeter != null)
                                    values.Add(multimeter.GetMeasurementValue());
                                // With no subscriber the readings are dropped and the loop goes
                                // on.
                                if (_OnInstrumentComm != null)
                                {
                                    _OnInstrumentComm(this, values);
                                }
                            }
                        });
                        // A background thread, so the endless loop does not keep the process alive
                        // at exit.
                        SyncDataUploadThread.IsBackground = true;
                        SyncDataUploadThread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// In polling mode aborts the thread and clears the field so that a later StartPostbackData
        /// can create a new one; in async mode it does nothing.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if (((IDevice)this).IsASyncReceived)
                {

                }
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

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// The two modes InitializeCommunication can turn into CommSettings.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() 
        { 
            CommunicationMode.SerialPort, 
            CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Builds CommSettings from the configuration, which Open requires. The serial mode takes
        /// the port from the config and the line parameters from the stored serial config; the
        /// network mode parses the IP and port, and a malformed string throws from Parse. Any other
        /// mode leaves CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)//如果选择时打开了匹配设置对话框即更新串口的波特率等信息.
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
        }

        /// <summary>
        /// Accepts any test argument without checking the device.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Reports only the controller and gauge capabilities, not the other interfaces this class
        /// implements.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureController))
                return true;
            else if (type == typeof(IPressureGauge))
                return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        private string MemoryStr = string.Empty;

        #endregion
        #region IDevice 成员


        /// <summary>
        /// A fixed value; SupportDeviceAddress is false and SetDeviceAddress ignores its argument.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 0xFF; }
        }
        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return false;
            }
        }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }
        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }
        /// <summary>
        /// Null until the first Open, and replaced by a new instance on each Open.
        /// </summary>
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        private CommSettings _CommSettings;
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
        /// Read from the driver, so Open must have run first.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }
        /// <summary>
        /// Both get and set pass straight through to the driver object.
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
        /// Throws MissingCommSettingException when no settings are set. Otherwise it closes any
        /// connected driver and opens a new one with two retries. An exception from creating or
        /// opening the driver is logged and reported as false, and the new driver stays assigned
        /// even when opening fails.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Devices.MensorCPC8000(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                return false;
            }

        }
        /// <summary>
        /// Nothing needs to be done before Close.
        /// </summary>
        void IDevice.OnBeforeClose()
        {

        }
        /// <summary>
        /// Closes the current driver; Open must have run first.
        /// </summary>
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        /// <summary>
        /// A fixed wait of 3 seconds, given to callers of VentWaitSeconds.
        /// </summary>
        public int VentWaitSeconds
        {
            get { return 3; }
        }

        /// <summary>
        /// Sets the async flag before subscribing; while it is set, StartPostbackData and
        /// StopDataRecieve leave the polling thread alone.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        void CommInstance_DataReceived()
        {
            // Returns early when the device is disabled, async receive is off, or an earlier
            // notification is still being handled.
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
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
        /// <summary>
        /// Removing a new delegate works because delegates compare by target and method, so it
        /// matches the one added in RegisterAsyncReceivedHandler.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// Stops the polling thread before disposing the driver's connection, so the loop does not
        /// poll during disposal; the driver must exist.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion
        #region IPressureGauge接口

        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            _PressureChannelType = channelType;
        }

        /// <summary>
        /// Returns the current reading in the device's unit, or Pressure.Empty when the request
        /// fails.
        /// </summary>
        Cal2.MetrologyBase.Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
              var result =  _DeviceCommInstance.GetPressure();
              if (result.IsCorrect)
              {
                  var value = result.Result.Value;
                  var unit = result.Result.Unit;
                  return new Pressure(value, unit.ToString());
              }
              return Pressure.Empty;
            }
        }
        


        /// <summary>
        /// Unlike ControllerRanges, queries the device on every call without caching, and returns
        /// PressureRange.Empty instead of null when the request fails.
        /// </summary>
        Cal2.MetrologyBase.PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureRange();
                if (result.IsCorrect)
                {
                    var lowvalue = result.Result.LowerValue;
                    var upvalue = result.Result.UpperValue;
                    var unit = result.Result.Unit;
                    return new PressureRange(lowvalue, upvalue, unit.ToString());
                }
                else
                    return PressureRange.Empty;
            }
        }

        /// <summary>
        /// Sends the same unit command as SetPressureControllerUnit, but leaves the range caches as
        /// they are.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureUnit(PressureUnit.Parse(unit));
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sends the same zero command as the controller's Zero.
        /// </summary>
        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.PressureZero();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// No accuracy data is provided; callers get null.
        /// </summary>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Range information is shown through the gauge interface.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }
        private Cal2.MetrologyBase.Electricity.SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue)
        {
            var s = new Cal2.MetrologyBase.Electricity.SwitchValue();
            if (switchValue.CurrentStatus == OpenCloseState.Open)
                s.CurrentStatus = SwitchStatus.On;
            else if (switchValue.CurrentStatus == OpenCloseState.Close)
                s.CurrentStatus = SwitchStatus.Off;
            else
                s.CurrentStatus = SwitchStatus.Unknown;
            if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Open)
                s.Status1 = SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Close)
                s.Status1 = SwitchStatus.Off;
            else
                s.Status1 = SwitchStatus.Unknown;
            s.ActionPressure1 = new Cal2.MetrologyBase.Pressure(switchValue.FitstActionValue.ActionPressure.Value, switchValue.FitstActionValue.ActionPressure.Unit.ToString());
            if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Open)
                s.Status2 = SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Close)
                s.Status2 = SwitchStatus.Off;
            else
                s.Status2 = SwitchStatus.Unknown;
            s.ActionPressure2 = new Cal2.MetrologyBase.Pressure(switchValue.SecondActionValue.ActionPressure.Value, switchValue.SecondActionValue.ActionPressure.Unit.ToString());
            return s;
        }

    }
}
