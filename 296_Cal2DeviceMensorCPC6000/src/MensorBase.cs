/*
 * Adapts a pressure controller and gauge driver to the application's device interfaces, so test
 * code can open a connection, set units and pressure types, send set points and read live pressure
 * through one object. InitializeCommunication chooses the communication settings, and Open builds
 * a fresh driver instance from them; nearly every other member calls that instance, so Open must
 * run first. One lock object serialises driver calls from callers and from the polling thread
 * started by StartPostbackData. Controller and set-point ranges are read from the device once and
 * cached until a unit change, a pressure type change or initialization clears them. Driver replies
 * are checked with IsCorrect, and a failed reply becomes an Empty value, an empty string or false
 * rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Core;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Communications;
using Cal2.Device.Base.DeviceInfo;
using Cal2.MetrologyBase.MeasureValue;
using Pressure = Cal2.MetrologyBase.Pressure;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;
using PressureControlMode = Selbera.Comm.Data.Common.PressureControlMode;
using MeasureValue = Cal2.MetrologyBase.MeasureValue;

namespace Cal2.Device.MensorCPC6000
{
    /// <summary>
    /// Adapter of the Mensor CPC6000 family over the CPC6000 driver, the same way MensorCPC8000
    /// sits over its driver. The models differ only by name: the device ID, the device info and
    /// the stored serial settings take the name of the model class.
    /// </summary>
    public abstract class MensorBase : IPressureController, ISolutionDevice, IDevice, IDisposable, IPressureGauge, IMeasuringCapability
    {
        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so members that exist only as explicit
        /// interface implementations, such as CommSettings and Enabled, can be reached without
        /// casts.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Stays null until the first Open, which replaces it with a new instance each time;
        /// members that use it must not be called before Open has run.
        /// </summary>
        private Selbera.Comm.Devices.CPC6000 _DeviceCommInstance = null;

        /// <summary>
        /// Only SetPressureChannel writes this field.
        /// </summary>
        private PressureChannelType _PressureChannelType = PressureChannelType.Undefined;
        /// <summary>
        /// Baud rate, data bits, stop bits and parity used when InitializeCommunication builds
        /// serial settings.
        /// </summary>
        private Communications.SerialPortConfig _SerialPortConfig = new Communications.SerialPortConfig();
        /// <summary>
        /// Makes one driver command and its reply finish before another starts, including commands
        /// from the polling thread.
        /// </summary>
        private Object _lock = new Object();
        /// <summary>
        /// Derived from the first controller range and kept once found; a null result is worked out
        /// again on the next read.
        /// </summary>
        private PressureRange _RatedRange = null;
        /// <summary>
        /// Limits for target pressures, read from the device; SetTargetPressure refuses every
        /// target while this is still null after a read.
        /// </summary>
        private PressureRange _SetPointRange = null;
        /// <summary>
        /// Built from the model class name in the constructor; callers can replace it through the
        /// interface.
        /// </summary>
        private DeviceInfoBase _DeviceInfo;

        /// <summary>
        /// Only derived model classes can create instances, and GetType() returns that derived
        /// class, so each model gets its own name and its own stored settings.
        /// </summary>
        protected MensorBase()
        {
            ISolutionDeviceInterface = this;
            _DeviceInfo = new DeviceInfoBase(GetType().Name);
            // Loads the stored serial settings for this model, so they act as defaults until a
            // communication setup supplies new ones.
            _SerialPortConfig = Communications.SerialPortConfig.LoadSerialPortConfig(GetType().Name);
        }

        #region IPressureController
        /// <summary>
        /// Null means not yet read or cleared; it stays null after a failed read, so the next
        /// access asks the device again.
        /// </summary>
        private PressureRange[] _ControllerRanges;
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    // Read once and cached; a unit or pressure type change clears the cache.
                    if (_ControllerRanges == null)
                    {
                        // The single range the device reports becomes a one-element array.
                        var pRange = _DeviceCommInstance.GetPressureRange();
                        if (pRange.IsCorrect)
                        {
                            _ControllerRanges = new PressureRange[1];
                            // The unit is stored as the text form of the driver's unit value.
                            _ControllerRanges[0] = new PressureRange(pRange.Result.LowerValue, pRange.Result.UpperValue, pRange.Result.Unit.ToString());
                        }
                    }
                }
                // Returned outside the lock; null when the device read failed.
                return _ControllerRanges;
            }
        }

        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    // Takes the first controller range; a null or empty array gives null.
                    var range = (this as IPressureController).ControllerRanges == null || (this as IPressureController).ControllerRanges.Length == 0 ? null : (this as IPressureController).ControllerRanges[0];
                    // Only the upper limit gets 5% headroom and the lower limit and unit are kept:
                    // a device range of 0 to 100 bar gives a rated range of 0 to 105 bar.
                    if (range != null && !range.IsEmpty())
                        range = new PressureRange(range.Down.P, range.Up.P * 1.05, range.Unit);
                    _RatedRange = range;
                }
                return _RatedRange;
            }
        }

        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        // Read only while the cache is null; a failed read leaves it null so the
                        // next access tries again.
                        var result = _DeviceCommInstance.GetSetPointLimitPressureRange();
                        if (result.IsCorrect)
                        {
                            _SetPointRange = new PressureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                        }
                    }
                }
                return _SetPointRange;
            }
        }

        bool IPressureController.GetSetPointLimitsState()
        {
            // Set-point limits are always reported as active.
            return true;
        }

        PressureRange[] IPressureController.InvalidRange
        {
            // No pressure band is excluded.
            get { return new PressureRange[] { }; }
        }

        /// <summary>
        /// Number of seconds callers wait after venting.
        /// </summary>
        public int VentWaitSeconds
        {
            // A fixed value; the device is not asked.
            get { return 3; }
        }

        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureControlMode();
                // A failed reply counts as not in control mode, and so does every other mode, such
                // as measure or vent.
                return result.IsCorrect && result.Result == PressureControlMode.Control;
            }
        }

        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                // True only when the driver accepts the command; the cached ranges are kept.
                return _DeviceCommInstance.SetPressureControlMode(PressureControlMode.Measure).IsCorrect;
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.SetPressureControlMode(PressureControlMode.Control).IsCorrect;
            }
        }

        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                // Returns whether the driver accepted the vent command; callers use
                // VentWaitSeconds for the wait that follows.
                return _DeviceCommInstance.Vent().IsCorrect;
            }
        }

        Pressure IPressureController.GetVentPressure()
        {
            // The vent pressure is not read from the device.
            return Pressure.Empty;
        }

        bool IPressureController.Zero()
        {
            // The CPC6000 driver has no zeroing call.
            return false;
        }

        /// <summary>
        /// Checks run in this order: excluded bands, then set-point limits, then the command is
        /// sent. With set-point limits of 0 to 20 bar, a target of 25 bar throws
        /// TargetPressureOutofControllerRange, and a target of 0 always passes the limit check.
        /// </summary>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            // In test mode no limits are checked and nothing is sent.
            if (SystemTestDevice.IsTestMode)
                return true;
            var ranges = (this as IPressureController).InvalidRange;
            if (ranges != null)
            {
                for (int i = 0; i < ranges.Length; i++)
                {
                    // Band ends are open, so a pressure equal to Down or Up is allowed; with the
                    // empty InvalidRange this loop never throws.
                    if (pressure > ranges[i].Down && pressure < ranges[i].Up)
                    {
                        throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.InvaildPressure);
                    }
                }
            }
            // Reading SetPointRange may query the device on first use; a failed read leaves it
            // null, which is reported below as GetControllerRangeFailure.
            var srange = (this as IPressureController).SetPointRange;
            if (srange != null)
            {
                if (pressure.P != 0 && (pressure < srange.Down || pressure > srange.Up))
                {
                    throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.TargetPressureOutofControllerRange);
                }
            }
            else
            {
                throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.GetControllerRangeFailure);
            }
            // The lock here covers only the send; SetPointRange takes the same lock itself, and a
            // lock on the same thread can be taken again.
            lock (_lock)
            {
                // Sent in the caller's value and unit.
                var targetvalue = new Selbera.Domain.Mechanics.Pressure(pressure.P, PressureUnit.Parse(pressure.SUnit));
                // Returns whether the driver accepted the set point; it does not wait for the
                // pressure to reach it.
                return _DeviceCommInstance.SetTargetPressure(targetvalue).IsCorrect;
            }
        }

        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                // The caches are cleared only on success; when the device refuses the unit they
                // keep their values and false is returned.
                var result = _DeviceCommInstance.SetPressureUnit(PressureUnit.Parse(unit));
                if (result.IsCorrect)
                {
                    // The cached ranges were read in the old unit.
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The CPC6000 driver has no slew rate calls, so no slew rate is offered.
        /// </summary>
        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.None; }
        }

        /// <summary>
        /// No rate can be read, so the default of T is returned: null for reference types and 0 for
        /// numbers.
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            return default(T);
        }

        /// <summary>
        /// The slew-rate setters always report failure and the slew-rate range is Empty, which
        /// matches SlewRateType.None.
        /// </summary>
        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            return false;
        }

        bool IPressureController.SetMaxSlewrateValue()
        {
            return false;
        }

        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            return false;
        }

        PressureRange IPressureController.GetSlewrateRange()
        {
            return PressureRange.Empty;
        }

        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {
                // Any sensor type other than G or A is sent as Invalid.
                var type = PressureType.Invalid;
                if (sensorType == PressureSensorType.G)
                    type = PressureType.Gauge;
                else if (sensorType == PressureSensorType.A)
                    type = PressureType.Absolute;
                // The caches are cleared only when the driver accepts the type.
                var result = _DeviceCommInstance.SetPressureType(type);
                if (result.IsCorrect)
                {
                    // Gauge and absolute types can report different ranges.
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Maps the two known types back; a failed reply or any other type gives Unknow.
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
                    else if (result.Result == PressureType.Absolute)
                        return PressureSensorType.A;
                }
                return PressureSensorType.Unknow;
            }
        }

        /// <summary>
        /// The target comes back in the unit the device currently uses.
        /// </summary>
        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetTargetPressure();
                if (result.IsCorrect)
                {
                    return new Pressure(result.Result.Value, result.Result.Unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// Starts from an empty, unstable record with an invalid mode, so a failed read returns
        /// that record rather than null.
        /// </summary>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                // In test mode the live data holds random values between 0 and 1 MPa, always
                // stable and in set-point mode.
                if (SystemTestDevice.IsTestMode)
                {
                    // The seed is the millisecond part of the current time, so two calls in the
                    // same millisecond give the same values.
                    var random = new System.Random(DateTime.Now.Millisecond);
                    // NextDouble gives a value from 0 up to but not including 1, and rounding to
                    // three decimals turns 0.4567 into 0.457 MPa.
                    return new PressureControllerMeasureValue(new Pressure(Math.Round(random.NextDouble(), 3), "MPa"), new Pressure(Math.Round(random.NextDouble(), 3), "MPa"), null, null, true, MeasureValue.PressureControlMode.SetPoint, false, false);
                }
                var data = new PressureControllerMeasureValue(Pressure.Empty, Pressure.Empty, null, null, false, MeasureValue.PressureControlMode.InValid, false, false);
                // One driver call returns target, current pressure, stability and mode together,
                // so all four come from the same reply.
                var result = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (result.IsCorrect)
                {
                    data.TargetPressure = new Pressure(result.Result.TargetPressure.Value, result.Result.TargetPressure.Unit.ToString());
                    data.CurrentPressure = new Pressure(result.Result.CurrentPressure.Value, result.Result.CurrentPressure.Unit.ToString());
                    data.StableState = result.Result.StableState == PressureStableState.Stable;
                    // Any other driver mode leaves ControlMode at InValid from the starting
                    // record.
                    if (result.Result.ControlMode == PressureControlMode.Control)
                        data.ControlMode = MeasureValue.PressureControlMode.SetPoint;
                    else if (result.Result.ControlMode == PressureControlMode.Measure)
                        data.ControlMode = MeasureValue.PressureControlMode.Measure;
                    else if (result.Result.ControlMode == PressureControlMode.Vent)
                        data.ControlMode = MeasureValue.PressureControlMode.Vent;
                    // The fault and range-change flags are always false for this device.
                    data.IsFault = false;
                    data.RangeChangingState = false;
                }
                return data;
            }
        }

        /// <summary>
        /// Returns the device's unit as text, or an empty string when the read fails.
        /// </summary>
        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetPressureUnit();
                if (response.IsCorrect)
                {
                    return response.Result.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// No external pressure modules or standards are reported; both calls return null.
        /// </summary>
        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            return null;
        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }
        #endregion

        #region ISolutionDevice
        /// <summary>
        /// Instances of the same model class report the same ID.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Null until a caller sets it; nothing in this class fills it.
        /// </summary>
        List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Presence is checked on the communication instance, so Open must have run first.
                return ((IDevice)this).DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        /// <summary>
        /// No device errors are tracked: HasError is always false and ErrorMsgList returns a new
        /// collection on every read.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new Base.ErrorMessage.DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The device code is the serial number of the identity reply.
                var rsp = _DeviceCommInstance.GetSerialNumber();
                if (rsp.IsCorrect)
                {
                    return rsp.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // The device type text from the driver, or an empty string when the read fails.
                var rsp = _DeviceCommInstance.GetDevType();
                if (rsp.IsCorrect)
                {
                    return rsp.Result;
                }
                return string.Empty;
            }
        }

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
        /// Clearing the caches before setting the type makes the next range read query the device,
        /// even when the device already had the requested type.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // The pressure type is only set when the test needs the controller interface.
            if (argument.ContainInterface(typeof(IPressureController)))
            {
                _ControllerRanges = null;
                _SetPointRange = null;
                // Any requested type other than absolute is set up as gauge.
                var sensor = PressureSensorType.G;
                if (argument.PressureType == PressureSensorType.A)
                {
                    sensor = PressureSensorType.A;
                }
                // A communication failure is logged with a localized message naming
                // SetPressureType() and stops initialization with false.
                if (!((IPressureController)this).SetPressureType(sensor))
                {
                    Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetPressureType()"));
                    return false;
                }
            }
            // Requests without the controller interface, such as gauge-only use, succeed without
            // any device command.
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // The driver's Open state locks the keys and Close unlocks them.
                var result = isLock ? _DeviceCommInstance.LockKeyboard() : _DeviceCommInstance.UnlockKeyboard();
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// Always reports success without any device command.
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            // The CPC6000 driver has no reset call.
            return false;
        }

        /// <summary>
        /// Private backing event; the polling thread raises it with each pressure reading.
        /// </summary>
        event DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Milliseconds between polls; the thread reads the field on every pass, so a change
        /// applies at the next sleep.
        /// </summary>
        int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }

        Thread SyncDataUploadThread;
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                // With asynchronous receiving on, no polling thread is started; only one polling
                // thread runs at a time.
                if (!((IDevice)this).IsASyncReceived && SyncDataUploadThread == null)
                {
                    // The loop runs until StopDataRecieve or Dispose aborts the thread; each pass
                    // sleeps, reads the pressure under the lock and sends it as a one-item list,
                    // an Empty pressure included when the read fails.
                    SyncDataUploadThread = new Thread(() =>
                    {
                        while (true)
                        {
                            System.Threading.Thread.Sleep(_SyncReceiveInterval);
                            var p = (this as IPressureGauge).GetPressure();
                            // Readings taken while no handler is subscribed are dropped.
                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm(this, new List<MeasureValueBase> { p });
                            }
                        }
                    });
                    // As a background thread it does not keep the process alive at exit.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                // Aborts the polling thread and clears the field, so a later StartPostbackData can
                // start a new one.
                if (!((IDevice)this).IsASyncReceived && SyncDataUploadThread != null)
                {
                    SyncDataUploadThread.Abort();
                    SyncDataUploadThread = null;
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Serial port and network are the connection types offered; serial port is the default.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Only builds CommSettings and makes no connection until Open; any other mode leaves
        /// CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A new serial setup replaces the stored one; without one the values loaded in
                // the constructor are used.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The port name comes from the configuration, and the line settings come from the
                // stored or newly supplied serial setup.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException when the address or port
                // text is malformed.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            // Every initialization argument is accepted.
            return true;
        }

        /// <summary>
        /// The device can act as a pressure controller or a pressure gauge.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return type == typeof(IPressureController) || type == typeof(IPressureGauge);
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // This device hosts no other device.
            return false;
        }
        #endregion

        #region IDevice
        /// <summary>
        /// Device addressing is not supported.
        /// </summary>
        int IDevice.DeviceAddress
        {
            // A fixed value, and SetDeviceAddress below ignores its argument.
            get { return 0xFF; }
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

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        private CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            // Reports the connection state of the current driver instance.
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        bool IDevice.Open()
        {
            // Communication settings must be set through InitializeCommunication first.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // An open connection is closed first, as a new driver instance replaces it.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Devices.CPC6000(ISolutionDeviceInterface.CommSettings);
                // Each command gets two retries before it is reported as failed.
                _DeviceCommInstance.RetryCount = 2;
                // Returns the driver's Open result; exceptions from building or opening are logged
                // and become false, while missing settings throw before this try.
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
            // The driver instance is kept after closing, so Online still reads it and a later Open
            // replaces it.
            _DeviceCommInstance.Close();
        }

        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler;
        /// while it is set, StartPostbackData starts no polling thread.
        /// </summary>
        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the handler's own check already passes for
            // the first message.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        void CommInstance_DataReceived()
        {
            // Incoming data is ignored while the device is disabled, when asynchronous receiving
            // is off, or while an earlier message is still being handled.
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
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Removing a new delegate for the same method and target removes the earlier
            // subscription, because delegates compare equal by method and target.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable
        void IDisposable.Dispose()
        {
            // Polling stops first, so the thread stops calling the driver before its communication
            // instance is disposed.
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #region IPressureGauge
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            // The channel is only stored; reads do not depend on it.
            _PressureChannelType = channelType;
        }

        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                // Used by callers and by the polling thread; the reading keeps the unit the device
                // currently uses.
                var result = _DeviceCommInstance.GetPressure();
                if (result.IsCorrect)
                {
                    return new Pressure(result.Result.Value, result.Result.Unit.ToString());
                }
                return Pressure.Empty;
            }
        }

        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                // Unlike ControllerRanges, this reads the device on every call and keeps nothing.
                var result = _DeviceCommInstance.GetPressureRange();
                if (result.IsCorrect)
                {
                    return new PressureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                // Sends the unit to the device and returns whether the reply was correct.
                return _DeviceCommInstance.SetPressureUnit(PressureUnit.Parse(unit)).IsCorrect;
            }
        }

        bool IPressureGauge.Zero()
        {
            // The CPC6000 driver has no zeroing call.
            return false;
        }

        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            // No accuracy data is available, so null is returned.
            return null;
        }
        #endregion

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Range display for this device goes through the gauge interface.
            get { return typeof(IPressureGauge); }
        }
    }
}
