/*
 * Adapts one temperature calibrator's communication driver to the application's device,
 * controller, gauge, reference-sensor and calibrator-task interfaces. The sequence is:
 * InitializeCommunication stores CommSettings, then IDevice.Open builds the driver object of
 * DeviceCommInstanceType from those settings and opens it, and only after that can the other
 * members reach the hardware. Almost every hardware call takes the shared _lock, sends one driver
 * request and turns its iResponse into a bool, a converted value, or an empty or null result. The
 * second half converts UUT records, calibration tasks and reference sensors into the driver's DI
 * instrument, DI task and sensor-info objects, using the static lookup tables. Sensor data is also
 * converted back from the driver's format into the application's sensor info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Exceptions;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Communications;
using Cal2.DomainModel;
using Cal2.Device.Interfaces.Extends;
using Cal2.DomainModel.CalibratorTask;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Core;
using System.Net;
using System.Threading;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.DataClass;
using Cal2.Util;
using Cal2.DomainModel.Common;
using System.Collections.ObjectModel;
using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;

using Selbera.Comm.Devices.ATCU.Data;
using Selbera.Comm.Devices.ATCU;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Selbera.Comm.Devices.ATC.Task.Types;
using Cal2;

using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;
using TemperatureMultipexSwitch = Cal2.Device.Base.TemperatureMultipexSwitch;
using PhysicalQuantityRange = Cal2.MetrologyBase.PhysicalQuantityRange;
using Unit = Selbera.Domain.Unit;
using RTDCVDSensor = Selbera.Comm.Devices.TCB_P.RTDCVDSensor;
using SPRTSensor = Selbera.Comm.Devices.TCB_P.SPRTSensor;
using StandardTCType = Selbera.Comm.Devices.TCB_P.StandardTCType;
using TCBStandardSensor = Selbera.Comm.Devices.TCB_P.TCBStandardSensor;
using TCSStandardSensor = Selbera.Comm.Devices.TCB_P.TCSStandardSensor;
using TemperatureSensorInfoData = Selbera.Comm.Devices.TCB_P.TemperatureSensorInfoData;
using SensorType = Selbera.Comm.Devices.TCB_P.SensorType;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;

namespace Cal2.Device.T01_U
{
    /// <summary>
    /// Subclasses must supply the driver type and the device ID, and can override the fixed-range
    /// hooks. Every interface is implemented explicitly, so code inside the class reaches these
    /// members through ISolutionDeviceInterface or a cast of this.
    /// </summary>
    public abstract class ATC2Base : ISolutionDevice, ITemperatureController, ITemperatureSlewrateValue,
        ITemperatureSlewratePercent, ITemperatureField, IInnerTemperatureSensor, ITemperatureGauge, ITemperatureCalibrator, ICalibratorTask, IInnerColdJunctionCompensator, ITemperatureReference, IMeasuringCapability, IExternalReferenceTemperatureSensor
    {
        /// <summary>
        /// Set to this by the constructor. The explicit interface members, such as CommSettings,
        /// Enabled and DeviceCommInstance, can only be called through an interface reference, and
        /// this field provides one.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// The type must derive from ATCUBase and have a constructor that takes one CommSettings
        /// argument, because Open creates it with Activator.CreateInstance(type, settings). If the
        /// `as ATCUBase` cast yields null, the RetryCount assignment throws, and Open logs the
        /// exception and returns false.
        /// </summary>
        protected abstract Type DeviceCommInstanceType { get; }

        /// <summary>
        /// Returned as-is by ISolutionDevice.DeviceID.
        /// </summary>
        protected abstract string CurrentDeviceID { get; }

        /// <summary>
        /// Written only by InitializeDevice through Version.TryParse, which leaves null here when
        /// the text cannot be parsed.
        /// </summary>
        private Version _atcVersion;

        /// <summary>
        /// Null until InitializeDevice has read and parsed the firmware version string.
        /// </summary>
        protected Version AtcVersion
        {
            get { return _atcVersion; }
        }

        /// <summary>
        /// Serializes request/response exchanges with the driver between threads. Most hardware
        /// members take it. The display-decimal, unit, external-sensor and fixed-range reads do
        /// not.
        /// </summary>
        protected object _lock = new object();

        /// <summary>
        /// Points the interface reference at this instance so the class can call its own explicit
        /// members.
        /// </summary>
        public ATC2Base()
        {
            ISolutionDeviceInterface = this;
        }

        #region IDevice 设备

        /// <summary>
        /// Returned by GetTemperatureFieldRatedRange only when GetIsFixedTemperatureRange is
        /// overridden to return true. Otherwise the device is queried.
        /// </summary>
        virtual protected TemperatureRange TemperatureFieldRatedRange { get { return TemperatureRange.Empty; } }

        /// <summary>
        /// The fixed counterpart of the set-point range query, used under the same override as
        /// TemperatureFieldRatedRange.
        /// </summary>
        virtual protected TemperatureRange TemperatureFieldSetPointRange { get { return TemperatureRange.Empty; } }

        /// <summary>
        /// 基本设备初始
        /// </summary>
        /// <returns></returns>
        virtual protected bool InitializeDevice(DeviceInitializationArgument argument)
        {
            // The screen saver is stopped and the device sent back to its main form only when the
            // caller needs the controller interface.
            if (argument.ContainInterface(typeof(ITemperatureController)))
            {
                _DeviceCommInstance.StopScreenSaver();
                _DeviceCommInstance.SetDeviceGoBackToMainForm();
            }
            // The version is taken from the text after the last 'V', compared case-insensitively.
            // Example: "ATC v2.1.5" is upper-cased, its last 'V' is found, and "2.1.5" parses to
            // Version 2.1.5. With no 'V', LastIndexOf gives -1, so Substring(0) keeps the whole
            // string.
            iResponse<string> response = _DeviceCommInstance.GetVersion();

            if (response.IsCorrect && !string.IsNullOrEmpty(response.Result))
            {
                int index = response.Result.ToUpper().LastIndexOf('V');
                string versionStr = response.Result.Substring(index + 1);
                Version.TryParse(versionStr, out _atcVersion);
            }

            // Returns true whatever the version request returned. A failed or unparsable version
            // only leaves AtcVersion null.
            return true;
        }

        #region ISolutionDevice Implement
        /// <summary>
        /// Stored for callers. This class does not read the sub-device list itself.
        /// </summary>
        List<ISolutionDevice> ISolutionDevice.ISubDevices { get { return _ISubDevices; } set { _ISubDevices = value; } }
        private List<ISolutionDevice> _ISubDevices;

        ISolutionDevice ISolutionDevice.HostDevice { get { return _HostDevice; } set { _HostDevice = value; } }
        private ISolutionDevice _HostDevice;

        /// <summary>
        /// Asks the driver whether the device is present. This throws if Open has not yet created
        /// _DeviceCommInstance.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        string ISolutionDevice.DeviceID
        {
            get { return CurrentDeviceID; }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo { get { return _DeviceInfo; } set { _DeviceInfo = value; } }

        /// <summary>
        /// Describes the device with the fixed name "ATCU" until a caller assigns another
        /// DeviceInfoBase.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ATCU");

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// Each read builds a new, empty collection, so items added by a caller are not kept.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new DeviceErrorMessageCollection(1); } }

        /// <summary>
        /// Returns the serial-number text straight from the driver, with no check of the response.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// Returns an empty string when the device-type request fails, so callers cannot tell a
        /// failure from a blank type.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gives the raw version string, including any prefix before the 'V' that InitializeDevice
        /// strips.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return InitializeDevice(argument);
        }

        /// <summary>
        /// isLock true sends the Close state and false sends Open. The result is true only when the
        /// driver reports a correct response.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool ISolutionDevice.LostTrouble() { return true; }

        /// <summary>
        /// Sends the driver's reset request under the lock and reports only whether the response
        /// was correct.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.Reset();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Subscriptions are kept in the private delegate field below. The class does not raise the
        /// event itself.
        /// </summary>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        private DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// A plain stored interval that starts at 300. The unit is not shown here.
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval { get { return _SyncReceiveInterval; } set { _SyncReceiveInterval = value; } }

        private int _SyncReceiveInterval = 300;
        Thread SyncDataUploadThread;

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

        bool ISolutionDevice.IsVirtualed { get { return false; } }

        /// <summary>
        /// Only USB and network links are offered. USB is the default mode.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { CommunicationMode.USB, CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes { get { return _commModes; } }

        CommunicationMode ISolutionDevice.DefaultCommMode { get { return CommunicationMode.USB; } }

        /// <summary>
        /// USB: Vid and Pid are parsed as hexadecimal text, so "0483" becomes 0x0483 (1155).
        /// Network: IP and port are parsed and at most 4 connect retries are allowed. A parse error
        /// is logged and the previous CommSettings stay in place. Any other mode leaves them
        /// unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (config.CommunicationMode == CommunicationMode.USB)
                {
                    ISolutionDeviceInterface.CommSettings = new UsbCommSettings(Convert.ToUInt16(config.Vid, 16), Convert.ToUInt16(config.Pid, 16), config.Location);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    SocketCommSettings commSetting = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    commSetting.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = commSetting;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Matching is by simple interface name through GetType().GetInterface. An implemented
        /// interface with the same name in another namespace therefore also counts as a match. A
        /// null type gives false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == null) return false;
            return GetType().GetInterface(type.Name) != null;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// The device has no bus address. The property is fixed at 255, SupportDeviceAddress is
        /// false, and SetDeviceAddress does nothing.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 255; }
        }

        bool IDevice.SupportDeviceAddress { get { return false; } }

        void IDevice.SetDeviceAddress(int deviceAddress) { }

        /// <summary>
        /// USB location can be configured, which InitializeCommunication passes on as
        /// config.Location.
        /// </summary>
        bool IDevice.SupportConfigUsbLocation { get { return true; } }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }
        /// <summary>
        /// Null until the first successful CreateInstance in Open. Members that dereference it
        /// throw NullReferenceException if they are called before Open.
        /// </summary>
        protected ATCUBase _DeviceCommInstance = null;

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
        /// Backing store for IDevice.CommSettings. InitializeCommunication fills it, and Open
        /// requires it to be non-null.
        /// </summary>
        CommSettings _CommSettings;

        bool IDevice.Online
        {
            // Reports the driver's connection flag. Like the other members, it needs a driver
            // object from Open.
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled { get { return _DeviceCommInstance.Enabled; } set { _DeviceCommInstance.Enabled = value; } }

        /// <summary>
        /// Missing settings throw MissingCommSettingException to the caller instead of returning
        /// false. After that check, any exception from closing, creating or opening the driver is
        /// logged and turned into false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null) { throw new MissingCommSettingException("please set communication parameter before connecting"); }
            try
            {
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    // A connected previous driver is closed before it is replaced, so a second
                    // Open does not leave the old link open.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();

                    _DeviceCommInstance = Activator.CreateInstance(DeviceCommInstanceType, ISolutionDeviceInterface.CommSettings) as ATCUBase;

                    // Each driver request gets up to 2 retries. Its Open result is returned as
                    // this method's result.
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        void IDevice.OnBeforeClose() { }

        void IDevice.Close()
        {
            // Closes the driver link but keeps the object, so Online can still be read afterwards.
            // Throws if Open never created a driver.
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived { get { return _IsASyncReceived; } }

        /// <summary>
        /// _IsASyncReceived is true between RegisterAsyncReceivedHandler and
        /// UnRegisiterAsyncReceivedHandler. _IsHandlingAsyncMessage is true only while the handler
        /// body runs.
        /// </summary>
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;

        bool IDevice.IsHandlingAsyncMessage { get { return _IsHandlingAsyncMessage; } }

        /// <summary>
        /// The flag is set before subscribing, so the first DataReceived callback already passes
        /// the registration check. Needs an opened driver, because it goes through
        /// DeviceCommInstance.CommInstance.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// The handler returns at once when the device is disabled, when it is not registered, or
        /// while a previous callback is still being handled. The finally block always clears the
        /// busy flag, even after a logged exception.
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
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// Unsubscribes first, then clears the flag. A callback already running finishes but does
        /// not start again.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        #endregion

        #endregion

        #region IDisposable  资源释放

        void IDisposable.Dispose()
        {
            // The null-conditional operators make Dispose a no-op before Open. Only the underlying
            // channel is disposed, not the driver wrapper.
            ISolutionDeviceInterface.DeviceCommInstance?.CommInstance?.Dispose();
        }

        #endregion

        #region ITemperatureController Implement 温度设备的实现

        /// <summary>
        /// The first successful read is cached for the life of the object. After a failed read the
        /// field stays null, so null is returned and the next call asks the device again.
        /// </summary>
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                lock (_lock)
                {
                    if (_RatedControlRange == null)
                    {
                        var response = _DeviceCommInstance.GetRatedControlRange();

                        if (response.IsCorrect)
                        {
                            _RatedControlRange = new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
                        }
                    }
                }
                return _RatedControlRange;
            }
        }

        private TemperatureRange _RatedControlRange = null;

        /// <summary>
        /// The driver fills resultRegion through ref and signals success through a bool Result.
        /// Both IsCorrect and Result must be true before the range is cached. Otherwise null is
        /// returned and the read is retried on the next call.
        /// </summary>
        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        Selbera.Domain.Thermology.TemperatureRange resultRegion = new Selbera.Domain.Thermology.TemperatureRange();

                        var response = _DeviceCommInstance.GetSetTemperatureRange(ref resultRegion);

                        if (response.IsCorrect && response.Result == true)
                        {
                            _SetPointRange = new TemperatureRange(resultRegion.LowerValue, resultRegion.UpperValue, resultRegion.Unit);
                        }
                    }
                }

                return _SetPointRange;
            }
        }

        /// <summary>
        /// Both the maximum and the default number of display decimals are fixed at 3.
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals { get { return 3; } }

        int ITemperatureController.DefaultDisplayDecimals { get { return 3; } }

        bool ITemperatureController.CanWriteControllingTemperature { get { return true; } }

        bool ITemperatureController.SupportSetControlRate { get { return true; } }

        bool ITemperatureController.SupportReadControlStatus { get { return true; } }

        bool ITemperatureController.SupportExternalControlTemperature { get { return true; } }

        /// <summary>
        /// Sends the decimal count to the driver without taking _lock, unlike most other hardware
        /// calls.
        /// </summary>
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            iResponse response = _DeviceCommInstance.SetControlTemperatureDecimalNumber(decimals);
            return response.IsCorrect;
        }

        /// <summary>
        /// This is a read-modify-write. It reads the device's current settings and copies its slew
        /// rate, set-point limit flag, set-point range and air-valve state into the caller's
        /// object, converted to settings.Unit. It forces the percent slew type and then writes the
        /// object back. The caller's values for those fields are replaced, and nothing is written
        /// if the read fails.
        /// </summary>
        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetControllingTemperatureSettings();
                if (!response.IsCorrect) return false;

                settings.Slewrate = response.Result.Slewrate.ToUnit(settings.Unit);
                settings.EnabledSetPointLimit = response.Result.EnabledSetPointLimit;
                settings.SetPointRange = response.Result.SetPointRange.ToUnit(settings.Unit);
                settings.AirValueState = response.Result.AirValueState;
                settings.SlewrateType = SlewrateValueType.Percent;
                iResponse res = _DeviceCommInstance.SetControllingTemperatureSettings(settings);
                return res.IsCorrect;
            }
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (_lock)
            {
                // The second temperature passed to the driver is a fixed 1000.0 in the same unit
                // as the target. It is sent as the limit for SetTargetTemperatureWithinLimit.
                var response = _DeviceCommInstance.SetTargetTemperatureWithinLimit(
                    new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit),
                    new Selbera.Domain.Thermology.Temperature(1000.0, t.Unit));

                return response.IsCorrect;
            }
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetCurrentSetTemperature();
                // Converts the driver's temperature into the application's Temperature type. A
                // failed read gives Temperature.Empty, not null.
                if (response.IsCorrect) return new Temperature(response.Result.Value, response.Result.Unit);
                return Temperature.Empty;
            }
        }

        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                // A failed read returns null, so callers must check before using ControlState or
                // IsStable.
                var response = _DeviceCommInstance.GetCurrentControlData();
                if (response.IsCorrect)
                {
                    TemperatureControllerProcessValue value = new TemperatureControllerProcessValue();
                    ControllingTemperatureState tempTemperatureState = (ControllingTemperatureState)(-1);
                    // The driver's state is passed across by its integer value. For example,
                    // driver state 3 becomes the string "3" and then
                    // (ControllingTemperatureState)3. Enum.TryParse accepts any numeric string, so
                    // a number with no named member is still copied unchanged.
                    Enum.TryParse<ControllingTemperatureState>(((int)response.Result.ControlState).ToString(), out tempTemperatureState);
                    value.ControlState = tempTemperatureState;
                    value.DiffTemperature = new Temperature(response.Result.DiffTemperature.Value, response.Result.DiffTemperature.Unit);
                    value.MeasureTemperature = new Temperature(response.Result.MeasureTemperature.Value, response.Result.MeasureTemperature.Unit);

                    value.IsStable = response.Result.IsStable;
                    return value;
                }
                return null;
            }
        }

        /// <summary>
        /// Cache for ITemperatureController.SetPointRange. It stays null until a read succeeds.
        /// </summary>
        private TemperatureRange _SetPointRange = null;

        /// <summary>
        /// Five states count as active control: Rapid, Stablizing, Retry, Balanced and Keeping.
        /// Every other state, including undefined numbers from GetProcessTemperature, gives false.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            if (state == ControllingTemperatureState.Rapid || state == ControllingTemperatureState.Stablizing || state == ControllingTemperatureState.Retry || state == ControllingTemperatureState.Balanced || state == ControllingTemperatureState.Keeping) return true;
            else return false;
        }

        /// <summary>
        /// Switches the device into measure mode and reports only whether the response was correct.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.SetTemperatureMeasureMode().IsCorrect;
            }
        }

        #endregion ITemperatureController

        #region ITemperatureSlewrateValue

        bool ITemperatureSlewrateValue.SetSlewrateValue(Temperature slew)
        {
            lock (_lock)
            {
                // ToXmasValue converts the application's Temperature into the driver's temperature
                // type before sending it.
                return _DeviceCommInstance.SetSlewrateValue(slew.ToXmasValue()).IsCorrect;
            }
        }

        bool ITemperatureSlewrateValue.SetTargetTemperature(Temperature t, Temperature slew)
        {
            lock (_lock)
            {
                // Sends the target and slew rate in one request, so the slew rate is applied to
                // this move. The separate SetSlewrateValue call is not needed.
                var response = _DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), slew.ToXmasValue());
                return response.IsCorrect;
            }
        }

        Temperature ITemperatureSlewrateValue.GetSlewrateValue()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetSlewrateValue();
                // The driver returns the slew rate as text, which Temperature.Parse converts. A
                // failed request gives Temperature.Empty.
                if (response.IsCorrect) return Temperature.Parse(response.Result);
                return Temperature.Empty;
            }
        }

        TemperatureRange ITemperatureSlewrateValue.GetSlewrateValueRange()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetSlewrateValueRange();
                // Unlike the controller ranges, this range is read again on every call and is not
                // cached.
                if (response.IsCorrect) return new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
                return TemperatureRange.Empty;
            }
        }


        bool ITemperatureSlewratePercent.SetSlewratePercent(double percent)
        {
            lock (_lock)
            {
                // Sets the slew rate as a percentage. The result is the response's IsCorrect flag.
                return _DeviceCommInstance.SetSlewratePercent(percent).IsCorrect;
            }
        }

        bool ITemperatureSlewratePercent.SetTargetTemperature(Temperature t, double percent)
        {
            lock (_lock)
            {
                // Same combined request as the value form, but with the rate as a percentage
                // instead of a temperature.
                var response = _DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), percent);
                return response.IsCorrect;
            }
        }

        double ITemperatureSlewratePercent.GetSlewratePercent()
        {
            lock (_lock)
            {
                var response = _DeviceCommInstance.GetSlewratePercent();
                if (response.IsCorrect) return response.Result;
                // A failed read reports 100.0 percent, so callers cannot tell a failure from a
                // real full-rate setting.
                return 100.0;
            }
        }

        #endregion

        #region ITemperatureField  温度场/炉


        /// <summary>
        /// The field type is reported as a fixed constant.
        /// </summary>
        TemperatureFieldType ITemperatureField.DeviceType { get { return TemperatureFieldType.BlackField; } }

        /// <summary>
        /// Override to return true to make the two field-range queries return the fixed
        /// TemperatureFieldRatedRange and TemperatureFieldSetPointRange properties instead of
        /// asking the device.
        /// </summary>
        virtual protected bool GetIsFixedTemperatureRange()
        {
            return false;
        }

        bool ITemperatureField.IsFixedTemperatureRange { get { return GetIsFixedTemperatureRange(); } }

        /// <summary>
        /// Unlike ITemperatureController.RatedControlRange, this reads the device on every call,
        /// without the lock and without a cache. It returns Empty, never null, when there is no
        /// driver or the read fails.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            if (GetIsFixedTemperatureRange())
            {
                return TemperatureFieldRatedRange;
            }
            else if (_DeviceCommInstance != null)
            {
                var response = _DeviceCommInstance.GetRatedControlRange();

                if (response.IsCorrect)
                {
                    return new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
                }
                else
                {
                    return TemperatureRange.Empty;
                }
            }
            return TemperatureRange.Empty;
        }

        /// <summary>
        /// Follows the same pattern for the set-point range, and needs both IsCorrect and a true
        /// Result from the ref-filling driver call.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            if (GetIsFixedTemperatureRange())
            {
                return TemperatureFieldSetPointRange;
            }
            else if (_DeviceCommInstance != null)
            {
                Selbera.Domain.Thermology.TemperatureRange xmasTemperatureRange = new Selbera.Domain.Thermology.TemperatureRange();

                var response = _DeviceCommInstance.GetSetTemperatureRange(ref xmasTemperatureRange);

                if (response.IsCorrect && response.Result)
                {
                    return new TemperatureRange(xmasTemperatureRange.LowerValue, xmasTemperatureRange.UpperValue, xmasTemperatureRange.Unit);
                }
                else
                {
                    return TemperatureRange.Empty;
                }
            }
            return TemperatureRange.Empty;
        }

        #endregion 温度场/炉

        #region IInnerTemperatureSensor  传感器

        TemperatureSensorInfo IInnerTemperatureSensor.GetInnerTemperatureSensorInfo()
        {
            // No built-in sensor information is given, so callers get null.
            return null;
        }
        #endregion IInnerTemperatureSensor



        #region ITemperatureGauge   温度计

        /// <summary>
        /// Reported as not standalone: the gauge reading comes from the controller's own
        /// measurement.
        /// </summary>
        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Reuses the cached controller rated range, so it returns null in the same cases,
            // namely before a successful device read.
            return (this.ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                // Takes the measured temperature from the same control-data request that
                // GetProcessTemperature uses, ignoring the state fields.
                var response = _DeviceCommInstance.GetCurrentControlData();
                if (response.IsCorrect) return new Temperature(response.Result.MeasureTemperature.Value, response.Result.MeasureTemperature.Unit);
                return Temperature.Empty;
            }
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            // Changes the device's temperature unit without taking _lock.
            return _DeviceCommInstance.SetTemperatureUnit(unit).IsCorrect;
        }

        #endregion

        #region IMeasurementCapability 测量源/表
            Type IMeasuringCapability.DisplayRangeInfoInterface
            {
                get
                {
                    // Tells the display layer to take range information from the ITemperatureField
                    // implementation.
                    return typeof(ITemperatureField);
                }
            }
        #endregion

        #region IExternalReferenceTemperatureSensor
        TemperatureExternalSensorState IExternalReferenceTemperatureSensor.GetfExternalReferenceSensorAvailableState()
        {
            // Copies the online, smart and enable flags. A failed request gives a
            // default-constructed state instead of null.
            var response = _DeviceCommInstance.GetfExternalReferenceSensorAvailableState();

            if (response.IsCorrect)
                return new TemperatureExternalSensorState(response.Result.Online, response.Result.IsSmart, response.Result.Enable);
            else
                return new TemperatureExternalSensorState();
        }

        TemperatureSensorInfo IExternalReferenceTemperatureSensor.GetExternalReferenceSensorInfo()
        {
            // Converts the driver's sensor record with the static TemperatureSensorInfoData
            // overload. A failed request returns null.
            var response = _DeviceCommInstance.GetExternalReferenceSensorInfo();
            if (response.IsCorrect)
                return ConvertSensorInfo(response.Result, true);
            else
                return null;
        }

        bool IExternalReferenceTemperatureSensor.SetExternalReferenceSensorInfo(TemperatureSensorInfo sensor)
        {
            // Accepts any sensor and reports success without sending anything to the device.
            return true;
        }

        TemperatureMultipexSwitch.DataAcquisitionChannelData IExternalReferenceTemperatureSensor.GetExternalReferenceSensorData()
        {
            // PV becomes the channel temperature, SV the raw channel quantity, and Extra1 the
            // cold-junction temperature in °C. Each is set only when its value and unit are
            // present. CJC is read only inside the SV branch, so it stays unset whenever SV is
            // missing.
            var response = _DeviceCommInstance.GetExternalChannelData();
            if (response.IsCorrect)
            {
                TemperatureMultipexSwitch.DataAcquisitionChannelData channelData = new TemperatureMultipexSwitch.DataAcquisitionChannelData();
                if (response.Result.PV.HasValue && !response.Result.PVUnit.IsEmpty())
                {
                    // CreateRightInstance picks the quantity type from the unit. The `as
                    // Temperature` cast leaves ChannelTemperature null if the unit is not a
                    // temperature unit.
                    channelData.ChannelTemperature = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(response.Result.PV.Value, response.Result.PVUnit) as Temperature;
                }
                if (response.Result.SV.HasValue && !response.Result.SVUnit.IsEmpty())
                {
                    channelData.ChannelData = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(response.Result.SV.Value, response.Result.SVUnit);

                    if (response.Result.Extra1.HasValue)
                        channelData.CJCTemperature = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(response.Result.Extra1.Value, TemperatureUnit.C) as Temperature;
                }
                return channelData;
            }
            else
            {
                return null;
            }
        }

        bool IExternalReferenceTemperatureSensor.SetDisplayDecimals(int decimals)
        {
            // Uses the same driver command as the controller's SetDisplayDecimals, so both
            // interfaces change the same device setting.
            iResponse response = _DeviceCommInstance.SetControlTemperatureDecimalNumber(decimals);
            return response.IsCorrect;
        }
        #endregion

        /// <summary>
        /// Reads the switch channels (from PV) with the standard sensor and the temperature, as the
        /// T01 (ConST660) does; null when three reads fail.
        /// </summary>
        protected TemperatureMultipexSwitch.MultiSwitchCalibrationData GetT01SwitchChannelData(TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase standardChannel, List<TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase> dutChannels)
        {
            TemperatureMultipexSwitch.MultiSwitchCalibrationData data = new TemperatureMultipexSwitch.MultiSwitchCalibrationData();
            // The gauge temperature is read before the electrical data and independently of it. A
            // failed gauge read only leaves Temperature.Empty and does not stop the method.
            data.TemperatureGaugeValue = ((ITemperatureGauge)this).GetTemperature();

            Selbera.Comm.Devices.PCB.Data.AllElectricityData eData = null;
            int errorTimes = 0;
            // Up to three attempts are made. Two failures and then a success give errorTimes 2 and
            // a result. Three failures leave errorTimes at 3, and the method returns null.
            do
            {
                var ae = _DeviceCommInstance.GetAllElectricityData();
                if (ae.IsCorrect)
                {
                    eData = ae.Result;
                    break;
                }
                errorTimes++;
            } while (errorTimes < 3);
            if (errorTimes >= 3) return null;
            // Standard-sensor data is filled only when the external standard sensor is online. An
            // online sensor with no SV value or no unit makes the whole result null.
            if (eData.IsOnlineOfExternalStandardSensor)
            {
                if (eData.StandardSensorData == null || !eData.StandardSensorData.SV.HasValue || eData.StandardSensorData.SVUnit.IsEmpty())
                    return null;
                data.StandardSensorChannelData = new TemperatureMultipexSwitch.DataAcquisitionChannelData() { ChannelInfo = standardChannel };
                data.StandardSensorChannelData.ChannelData = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(eData.StandardSensorData.SV.Value, eData.StandardSensorData.SVUnit);
            }
            // Only channels measured with the switch gear are reported. Channel 1 reads CH1 and
            // channel 2 reads CH2. A PV of exactly 1 becomes a closed switch (true), and any other
            // value becomes false. A switch channel with another number, or with no PV, is still
            // added but without ChannelData.
            foreach (var item in dutChannels)
            {
                TemperatureMultipexSwitch.DataAcquisitionChannelInfo channel = item as TemperatureMultipexSwitch.DataAcquisitionChannelInfo;
                if (channel.Gear is Cal2.Device.Base.Multimeters.SwitchMeasuringGear)
                {
                    TemperatureMultipexSwitch.DataAcquisitionChannelData channelData = new TemperatureMultipexSwitch.DataAcquisitionChannelData() { ChannelInfo = channel };
                    if (channel.ChannelNumber == 1 && eData.CH1.PV.HasValue)
                    {
                        channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(eData.CH1.PV.Value == 1f);
                    }
                    else if (channel.ChannelNumber == 2 && eData.CH2.PV.HasValue)
                    {
                        channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(eData.CH2.PV.Value == 1f);
                    }
                    data.SwitchChannelData.Add(channelData);
                }
            }
            return data;
        }

        #region ICalibratorTask Implement

        /// <summary>
        /// Maps UUT type IDs to the driver's instrument category. It is used for Category in
        /// instruments, error info and tasks, and to filter task counts. Two IDs map to TC. Each
        /// UUTTypeID passed to the conversions must be a key here, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<int, InstrumentCategory> TASK_TYPE_DICTIONARY = new Dictionary<int, InstrumentCategory>()
        {
            { 200200, InstrumentCategory.RTD},
            { 200100,InstrumentCategory.TC},
            { 200000, InstrumentCategory.TC},
            { 200400, InstrumentCategory.Thermistor},
            { 220010, InstrumentCategory.TemperatureTransmitter},
            { 220000, InstrumentCategory.TemperatureController},
            { 220020, InstrumentCategory.TemperatureSwitch},

            { 210000, InstrumentCategory.TemperatureGauge},
            { 210020, InstrumentCategory.BimetallicDialGauge},
             { 210010, InstrumentCategory.FilledSystemGauge},
            { 210040, InstrumentCategory.TemperatureAnalogGauge},
        };

        /// <summary>
        /// Maps RTD subtype IDs to sensor types, with many IDs sharing one type.
        /// CalibratorTaskInfoToDIInstrument looks up UUTSubTypeID here, and a missing key throws.
        /// </summary>
        public static readonly Dictionary<int, RTDSensorType> RTD_TYPE_DICTIONARY = new Dictionary<int, RTDSensorType>()
        {
           { 20020000, RTDSensorType.JIS1604_PT100},
           { 20021010, RTDSensorType.JIS1604_PT100},
           { 20021015, RTDSensorType.JIS1604_PT100},
           { 20021020, RTDSensorType.JIS1604_PT100},
           { 20021030, RTDSensorType.JIS1604_PT100},
           { 20021040, RTDSensorType.JIS1604_PT100},
           { 20021050, RTDSensorType.JIS1604_PT100},
           { 20021060, RTDSensorType.JIS1604_PT100},
           { 20021070, RTDSensorType.JIS1604_PT100},
           { 20021080, RTDSensorType.JIS1604_PT100},

           { 20020020, RTDSensorType.JIS1604_PT50},
           { 20020025, RTDSensorType.JIS1604_PT25},
           { 20020030, RTDSensorType.JIS1604_PT10},
           { 20020040, RTDSensorType.JIS1604_JPT100},
           { 20022030, RTDSensorType.DIN43760_Pt100},

           { 20022010, RTDSensorType.DIN43760_Ni100},
           { 20022020, RTDSensorType.DIN43760_Ni100},

           { 20023000, RTDSensorType.EN60751_Pt100_ITS_90},
           { 20023010, RTDSensorType.EN60751_Pt100_ITS_90},
           { 20023020, RTDSensorType.EN60751_Pt100_ITS_68},
           { 20023030, RTDSensorType.EN60751_Pt100_GOST6651_94},
           { 20023040, RTDSensorType.EN60751_Pt100_ITS_90},

           { 20029999, RTDSensorType.Other}};

        /// <summary>
        /// Maps thermocouple subtype IDs to TC types. TC_TYPE_ACL_DICTIONARY below holds exactly
        /// the same 15 pairs the other way round, so any edit must be made to both tables.
        /// </summary>
        public static readonly Dictionary<int, TCType> TC_TYPE_DICTIONARY = new Dictionary<int, TCType>()
        {
            {20011001,  TCType.J_IEC},
            {20000003,  TCType.J_DIN},
            {20011002,  TCType.K_IEC},
            {20011003,  TCType.N_IEC},
            {20010003,  TCType.N_DIN},
            {20011004,  TCType.T_IEC},
            {20010004,  TCType.T_DIN},
            {20010001,  TCType.J_ASTM},
            {20011005,  TCType.R_IEC},
            {20011006,  TCType.S_IEC},
            {20010002,  TCType.K_DIN},
            {20000002,  TCType.K_DIN_NiCr},
            {20000001,  TCType.J_DIN_Fe},
            {20010005,  TCType.R_DIN},
            {20011007,  TCType.B_IEC},
        };

        /// <summary>
        /// Inverse of TC_TYPE_DICTIONARY, from TC type back to subtype ID. Keep the two tables in
        /// step.
        /// </summary>
        public static readonly Dictionary<TCType, int> TC_TYPE_ACL_DICTIONARY = new Dictionary<TCType, int>()
        {
            {TCType.J_IEC,      20011001},
            {TCType.J_DIN,      20000003},
            {TCType.K_IEC,      20011002},
            {TCType.N_IEC,      20011003},
            {TCType.N_DIN,      20010003},
            {TCType.T_IEC,      20011004},
            {TCType.T_DIN,      20010004},
            {TCType.J_ASTM,     20010001},
            {TCType.R_IEC,      20011005},
            {TCType.S_IEC,      20011006},
            {TCType.K_DIN,      20010002},
            {TCType.K_DIN_NiCr, 20000002},
            {TCType.J_DIN_Fe,   20000001},
            {TCType.R_DIN,      20010005},
            {TCType.B_IEC,      20011007},
        };
        /// <summary>
        /// Thermistor subtype IDs accepted by the thermistor conversion. Any other subtype throws
        /// at the lookup.
        /// </summary>
        public static readonly Dictionary<int, ThermistorType> THERMISTOR_TYPE_DICTIONARY = new Dictionary<int, ThermistorType>()
        {
            {20040010,  ThermistorType.YSI400},
            {20040020,  ThermistorType.ECE400},
        };

        /// <summary>
        /// Switch subtype IDs accepted by the switch conversion. The lookup throws for any subtype
        /// not listed.
        /// </summary>
        public static readonly Dictionary<int, SwitchCategory> SWITCH_CATEGORY_DICTIONARY = new Dictionary<int, SwitchCategory>()
        {
            {22000010,  SwitchCategory.OnOff},
            {22000020,  SwitchCategory.Materom},
            {22000030,  SwitchCategory.Three_Terminal_Switch},
            {22000040,  SwitchCategory.Mechanical_Thermostat},
        };



        /// <summary>
        /// The same 11 IDs as the TASK_TYPE_DICTIONARY keys. A new list is built on each read.
        /// GetSupportUUTTaskTypes and SendCalTask filter on it, so an override must list only IDs
        /// that the dictionary also holds.
        /// </summary>
        public virtual List<int> TASK_TYPE_IDS
        {
            get
            {
                return new List<int> { 200200, 200100, 200000, 200400, 220010,220000,220020,210000,210020,210010,210040 };
            }
        }

        /// <summary>
        /// Holds the same four IDs as the REFERENCE_TYPE_DICTIONARY keys. SendReference checks
        /// membership here and then indexes the dictionary, so an override that adds an ID missing
        /// from the dictionary would throw.
        /// </summary>
        public virtual List<string> REFERENCE_TYPE_IDS
        {
            get
            {
                return new List<string> { "0F15ADB1334C4F56A00144ADF5F5079A", "8647FFF6537145499AEDA8238BDF37F5", "00475EDF9FB3470C8DC814A30593924B", "89852FE28CE446F4AF03A4EFFDBD6D82" };

            }
        }

        /// <summary>
        /// Maps a reference's system device ID to the category name that SendReference passes to
        /// the driver's SensorInfoAdd.
        /// </summary>
        public readonly Dictionary<string, string> REFERENCE_TYPE_DICTIONARY = new Dictionary<string, string>()
        {
            {"0F15ADB1334C4F56A00144ADF5F5079A","StandardTCS"},
            {"8647FFF6537145499AEDA8238BDF37F5","StandardTCB"},
            {"00475EDF9FB3470C8DC814A30593924B","SPRT"},
            {"89852FE28CE446F4AF03A4EFFDBD6D82","CVD"},

        };


        /// <summary>
        /// Lazily filled list of supported UUT types. It is built once and then returned on every
        /// call.
        /// </summary>
        private List<UUTType> _SupportUUTTaskTypes = null;

        /// <summary>
        /// The switch builds the type-specific instrument. The common fields are then set. The
        /// method returns false as soon as error info cannot be built, the task name is empty, the
        /// resolution is null, or the input unit is unknown. In those cases the out parameter may
        /// already hold a partly filled instrument.
        /// </summary>
        public bool CalibratorTaskInfoToDIInstrument(UUT uut, out DIInstrument dIInstrument)
        {
            dIInstrument = null;

            switch (uut.UUTTypeID)
            {
                // Thermocouple cases start with Accuracy "0.1", which is replaced later when
                // ToleranceFullSpan has a value. Resolution is 1/10^UUTResolution2, so 2 decimals
                // give 0.01 and 0 decimals give 1.0.
                case 200000: //IEC
                    dIInstrument = new DIInstrumentTC();
                    (dIInstrument as DIInstrumentTC).TCType = TC_TYPE_DICTIONARY[uut.UUTSubTypeID.Value];
                    dIInstrument.Accuracy = "0.1";
                    dIInstrument.Resolution = 1.0 / (Math.Pow(10, uut.UUTResolution2.Value));
                    break;
                case 200100: //DIN
                    dIInstrument = new DIInstrumentTC();
                    (dIInstrument as DIInstrumentTC).TCType = TC_TYPE_DICTIONARY[uut.UUTSubTypeID.Value];
                    dIInstrument.Accuracy = "0.1";
                    dIInstrument.Resolution = 1.0 / (Math.Pow(10, uut.UUTResolution2.Value));
                    break;
                // This case sets a fixed TC type and does not look up the subtype.
                case 200300: //EMF
                    dIInstrument = new DIInstrumentTC();
                    (dIInstrument as DIInstrumentTC).TCType = TCType.J_DIN_Fe;
                    break;
                // RTD: the wire count is converted, and R0/A/B/C are copied only when a technical
                // indicator exists. The sensor type always comes from the subtype lookup.
                case 200200://RTD
                    dIInstrument = new DIInstrumentRTD();
                    (dIInstrument as DIInstrumentRTD).RTDWiredType = WireConvertBack(uut.RTDWireType);
                    (dIInstrument as DIInstrumentRTD).SensorInfo = new DIRTDSensorInfo();
                    if (uut.RTDTechnicalIndicator != null)
                    {
                        (dIInstrument as DIInstrumentRTD).SensorInfo.R0 = uut.RTDTechnicalIndicator.R0;
                        (dIInstrument as DIInstrumentRTD).SensorInfo.A = uut.RTDTechnicalIndicator.a;
                        (dIInstrument as DIInstrumentRTD).SensorInfo.B = uut.RTDTechnicalIndicator.b;
                        (dIInstrument as DIInstrumentRTD).SensorInfo.C = uut.RTDTechnicalIndicator.c;
                    }
                    (dIInstrument as DIInstrumentRTD).SensorInfo.SensorType = RTD_TYPE_DICTIONARY[uut.UUTSubTypeID.Value];
                    break;
                // The thermistor's Rtn, Tn and Bp go into Param1, Param2 and Param3 in that order.
                // All three must have values, or .Value throws.
                case 200400: //Thermistor
                    dIInstrument = new DIInstrumentThermistor();
                    (dIInstrument as DIInstrumentThermistor).WiredType = WireConvertBack(uut.RTDWireType);
                    (dIInstrument as DIInstrumentThermistor).Param1 = (double)(uut.ThermistorThermometerTechnicalIndicator.Rtn.Value);
                    (dIInstrument as DIInstrumentThermistor).Param2 = (double)(uut.ThermistorThermometerTechnicalIndicator.Tn.Value);
                    (dIInstrument as DIInstrumentThermistor).Param3 = (double)(uut.ThermistorThermometerTechnicalIndicator.Bp.Value);
                    (dIInstrument as DIInstrumentThermistor).ThermistorType = THERMISTOR_TYPE_DICTIONARY[uut.UUTSubTypeID.Value];
                    break;
                // The plain gauge case carries only the scale interval taken from UUTResolution.
                case 210000: //Gauge  
                    dIInstrument = new DIInstrumentGauge();
                    (dIInstrument as DIInstrumentGauge).ScaleInterval = (double)uut.UUTResolution.Value;

                    break;
                // Contact settings come from the first Switch test item in the deserialized
                // calibration profile. At most two points are used: with 3 enabled points,
                // ContactCount is 2, Points[0] is the first contact and Points[1] the second. With
                // 1 point only the first contact is set. With 0 points ContactCount is 0.
                case 210020: //Bimetallic
                    dIInstrument = new DIInstrumentBimetallicThermometer();
                    (dIInstrument as DIInstrumentBimetallicThermometer).ScaleInterval = (double)uut.UUTResolution.Value;
                    CalibrationProfileBase caliProfile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
                    TemperatureSwitchCalibrationItem calibrationItem = (caliProfile as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    if (calibrationItem != null && calibrationItem.IsEnable)
                    {
                        int pointCount = calibrationItem.Points.Count() >= 2 ? 2 : calibrationItem.Points.Count();
                        (dIInstrument as DIInstrumentBimetallicThermometer).ContactCount = pointCount;

                        if (pointCount >= 2)
                        {
                            (dIInstrument as DIInstrumentBimetallicThermometer).SecondContact = calibrationItem.Points[1].SetPoint;
                            (dIInstrument as DIInstrumentBimetallicThermometer).SecondContactLower = (double)(calibrationItem.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentBimetallicThermometer).SecondContactUpper = (double)(calibrationItem.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }

                        if (pointCount >= 1)
                        {
                            (dIInstrument as DIInstrumentBimetallicThermometer).FirstContact = calibrationItem.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentBimetallicThermometer).FirstContactLower = (double)(calibrationItem.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentBimetallicThermometer).FirstContactUpper = (double)(calibrationItem.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                // Same contact mapping as the bimetallic case, applied to the filled-system
                // thermometer.
                case 210010: //Filled
                    dIInstrument = new DIInstrumentFilledSystemThermometer();
                    (dIInstrument as DIInstrumentFilledSystemThermometer).ScaleInterval = (double)uut.UUTResolution.Value;
                    CalibrationProfileBase temp = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
                    TemperatureSwitchCalibrationItem item = (temp as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    if (item != null && item.IsEnable)
                    {
                        int pointCount = item.Points.Count() >= 2 ? 2 : item.Points.Count();
                        (dIInstrument as DIInstrumentFilledSystemThermometer).ContactCount = pointCount;

                        if (pointCount >= 2)
                        {
                            (dIInstrument as DIInstrumentFilledSystemThermometer).SecondContact = item.Points[1].SetPoint;
                            (dIInstrument as DIInstrumentFilledSystemThermometer).SecondContactLower = (double)(item.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentFilledSystemThermometer).SecondContactUpper = (double)(item.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }

                        if (pointCount >= 1)
                        {
                            (dIInstrument as DIInstrumentFilledSystemThermometer).FirstContact = item.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentFilledSystemThermometer).FirstContactLower = (double)(item.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentFilledSystemThermometer).FirstContactUpper = (double)(item.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                // Surface thermometers carry only the scale interval.
                case 210030: //Surface
                    dIInstrument = new DIInstrumentSurface();
                    (dIInstrument as DIInstrumentSurface).ScaleInterval = (double)uut.UUTResolution.Value;
                    break;
                // The analog output is enabled from the UUT flag but forced off when an enabled
                // Switch item exists, so a digital gauge is sent either with contacts or with
                // analog output.
                case 210040: //Digital gauge
                    dIInstrument = new DIInstrumentDigitGauge();
                    (dIInstrument as DIInstrumentDigitGauge).ScaleInterval = (double)uut.UUTResolution.Value;
                    Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase cp = SerializerFactory.BinaryDeserialize(typeof(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase), uut.CalProfileData) as Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase;
                    TemperatureSwitchCalibrationItem item10 = (cp as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    (dIInstrument as DIInstrumentDigitGauge).IsOutEnable = uut.IsDigitalThermometerOutputEnable;
                    if (item10 != null && item10.IsEnable)
                    {
                        (dIInstrument as DIInstrumentDigitGauge).IsOutEnable = false;
                        int pointCount10 = item10.Points.Count() >= 2 ? 2 : item10.Points.Count();
                        (dIInstrument as DIInstrumentDigitGauge).ContactCount = pointCount10;

                        if (pointCount10 >= 2)
                        {
                            (dIInstrument as DIInstrumentDigitGauge).SecondContact = (double)(item10.Points[1].SetPoint);
                            (dIInstrument as DIInstrumentDigitGauge).SecondContactLower = (double)(item10.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentDigitGauge).SecondContactUpper = (double)(item10.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }

                        if (pointCount10 >= 1)
                        {
                            (dIInstrument as DIInstrumentDigitGauge).FirstContact = (double)(item10.Points[0].SetPoint);
                            (dIInstrument as DIInstrumentDigitGauge).FirstContactLower = (double)(item10.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentDigitGauge).FirstContactUpper = (double)(item10.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }

                    // An output unit of exactly "V" selects the voltage unit type. Any other text,
                    // for example "mA", selects the current type.
                    Selbera.Domain.Unit unit = Unit.Parse(uut.OutputSignalUnit);
                    DIUnitType analogUnitType;
                    if (uut.OutputSignalUnit == "V")
                    {
                        analogUnitType = DIUnitType.定义输出信号电压;
                    }
                    else
                    {
                        analogUnitType = DIUnitType.定义输出信号电流;
                    }


                    (dIInstrument as DIInstrumentDigitGauge).AnalogAccuracy = uut.ToleranceFullSpan2.ToString();
                    (dIInstrument as DIInstrumentDigitGauge).AnalogOutputInfo = new DIRange(IOType.定义输出信号电流,
                        (double)uut.OutputSignalLRV.Value,
                        (double)uut.OutputSignalURV.Value,
                        DecimalDigitsRound.GetDataDigits((double)uut.Resolution2.Value), 6,
                        (double)uut.Resolution2.Value,
                        new DIUnit(unit.Value, unit.Display, unit.Display, unit.Display, analogUnitType));
                    (dIInstrument as DIInstrumentDigitGauge).AnalogErrorDataInfo = GenerateAnalogErrorDataInfo(uut);

                    (dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction = new DIStandardXferFunction();
                    // A transfer function whose ID equals Square's ID is sent as square, and
                    // anything else as linear. The input side of this function is filled in after
                    // the common InputInfo exists.
                    Cal2.DomainModel.TransferFunction xferFun = uut.TransferFunctionObject;
                    if (xferFun.ID.Equals(Cal2.DomainModel.TransferFunction.Square.ID))
                        (dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction.FunType = XferFunType.Square;
                    else
                        (dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction.FunType = XferFunType.Linear;
                    ((dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction as DIStandardXferFunction).OutputInfo = (dIInstrument as DIInstrumentDigitGauge).AnalogOutputInfo;

                    break;
                // This type ID is sent as a plain gauge, with only the scale interval.
                case 210050: //Thermometers
                    dIInstrument = new DIInstrumentGauge();
                    (dIInstrument as DIInstrumentGauge).ScaleInterval = (double)uut.UUTResolution.Value;
                    break;
                // Transformer-winding thermometers use the same two-contact mapping from the
                // profile's Switch item as the bimetallic case.
                case 210060: //Transformer windings
                    dIInstrument = new DIInstrumentThermometersForTransformerWindings();
                    (dIInstrument as DIInstrumentThermometersForTransformerWindings).ScaleInterval = (double)uut.UUTResolution.Value;
                    Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase cp1 = SerializerFactory.BinaryDeserialize(typeof(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase), uut.CalProfileData) as Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase;
                    TemperatureSwitchCalibrationItem item1 = (cp1 as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    if (item1 != null && item1.IsEnable)
                    {
                        int pointCount = item1.Points.Count() >= 2 ? 2 : item1.Points.Count();
                        (dIInstrument as DIInstrumentThermometersForTransformerWindings).ContactCount = pointCount;

                        if (pointCount >= 2)
                        {
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).SecondContact = item1.Points[1].SetPoint;
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).SecondContactLower = (double)(item1.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).SecondContactUpper = (double)(item1.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }

                        if (pointCount >= 1)
                        {
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).FirstContact = item1.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).FirstContactLower = (double)(item1.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).FirstContactUpper = (double)(item1.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                // The temperature controller also gets up to two contacts from the profile's
                // Switch item, besides its scale interval.
                case 220000: //Controller 
                    dIInstrument = new DIInstrumentTemperatureController();
                    (dIInstrument as DIInstrumentTemperatureController).ScaleInterval = (double)uut.UUTResolution.Value;
                    CalibrationProfileBase caliProfile2 = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
                    TemperatureSwitchCalibrationItem calibrationItem2 = (caliProfile2 as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    if (calibrationItem2 != null && calibrationItem2.IsEnable)
                    {
                        int pointCount = calibrationItem2.Points.Count() >= 2 ? 2 : calibrationItem2.Points.Count();
                        (dIInstrument as DIInstrumentTemperatureController).ContactCount = pointCount;

                        if (pointCount >= 2)
                        {
                            (dIInstrument as DIInstrumentTemperatureController).SecondContact = calibrationItem2.Points[1].SetPoint;
                            (dIInstrument as DIInstrumentTemperatureController).SecondContactLower = (double)(calibrationItem2.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentTemperatureController).SecondContactUpper = (double)(calibrationItem2.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }

                        if (pointCount >= 1)
                        {
                            (dIInstrument as DIInstrumentTemperatureController).FirstContact = calibrationItem2.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentTemperatureController).FirstContactLower = (double)(calibrationItem2.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentTemperatureController).FirstContactUpper = (double)(calibrationItem2.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                // The transmitter needs no type-specific fields here. Its current output range is
                // added after the common input range.
                case 220010: //Transmitter
                    dIInstrument = new DIInstrumentTransmitter();
                    break;
                // Switches get the switch transfer function here. The later standard transfer
                // function is skipped for this type ID, so this one stays.
                case 220020: //Switch
                    dIInstrument = new DIInstrumentSwitch();
                    dIInstrument.XferFunction = new DISwitchXferFunction();
                    (dIInstrument as DIInstrumentSwitch).SwitchCategory = SWITCH_CATEGORY_DICTIONARY[uut.UUTSubTypeID.Value];

                    // With the FixedValue accuracy type, ToleranceFullSpan becomes the set-point
                    // error, or NaN when it is empty.
                    if (uut.SelectedTemperatureAccuracyType == Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue)
                        (dIInstrument as DIInstrumentSwitch).SetpointError = uut.ToleranceFullSpan.GetValueOrDefault(double.NaN);

                    // With the Deadband accuracy type, ToleranceFullSpan2 is the minimum and
                    // ToleranceReading2 the maximum. Both must have values.
                    if (uut.SelectedTemperatureAccuracyType2 == Cal2.DomainModel.Temperatures.TemperatureAccuracyType.Deadband)
                    {
                        (dIInstrument as DIInstrumentSwitch).DeadBandMin = (double)uut.ToleranceFullSpan2.Value;
                        (dIInstrument as DIInstrumentSwitch).DeadBandMax = (double)uut.ToleranceReading2.Value;
                    }

                    Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase cp2 = SerializerFactory.BinaryDeserialize(typeof(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase), uut.CalProfileData) as Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase;
                    // The profile is null-checked only here. Only the first switch point is used,
                    // as the single set point with its recognition limits.
                    if (cp2 != null)
                    {
                        TemperatureSwitchCalibrationItem item2 = (cp2 as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                        if (item2 != null && item2.IsEnable)
                        {
                            (dIInstrument as DIInstrumentSwitch).SetPoint = item2.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentSwitch).SetpointLower = (double)(item2.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentSwitch).SetpointUpper = (double)(item2.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
            }

            // A tolerance on the UUT replaces any default Accuracy set in the switch, for example
            // the "0.1" used by thermocouples.
            if (uut.ToleranceFullSpan.HasValue)
                dIInstrument.Accuracy = uut.ToleranceFullSpan.ToString();
            // The category lookup throws if UUTTypeID is null or is not a key of
            // TASK_TYPE_DICTIONARY.
            dIInstrument.Category = TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value];
            dIInstrument.CreateTime = uut.CreateDate.Value;
            dIInstrument.UpdateTime = DateTime.Now;
            dIInstrument.CreationFlag = CreationFlag.FromCalibratorTaskPackage;
            // Null error info, from more than three custom segments or an unset formula, makes the
            // whole conversion fail.
            dIInstrument.ErrorDataInfo = GenerateErrorDataInfo(uut);

            if (dIInstrument.ErrorDataInfo == null)
                return false;

            Guid guid;
            // A UUTID that is not a GUID gets a fresh GUID, so repeated conversions of that UUT
            // produce different instrument IDs.
            Guid id = Guid.TryParse(uut.UUTID, out guid) ? guid : Guid.NewGuid();
            dIInstrument.Id = id;
            dIInstrument.Location = uut.InstallLocation;
            dIInstrument.Name = uut.Name;
            // The device shows the UUT by the number chosen in the global task-name setting. An
            // empty choice rejects the conversion.
            string taskName = GetTaskName(uut);
            if (string.IsNullOrEmpty(taskName))
                return false;
            dIInstrument.SN = taskName;
            dIInstrument.Note = uut.Remark;
            dIInstrument.Owner = uut.CustomerText;
            if (uut.UUTResolution == null)
                return false;
            // Decimals are counted from the text after the decimal point. "0.01" has '.' at index
            // 1, which leaves "01", so 2 digits. With no point, IndexOf gives -1 and the whole
            // string counts, so "1" gives 1.
            string input = uut.UUTResolution.ToString();
            int digits = input.Substring(input.IndexOf('.') + 1).Length;
            IOType ioType = IOType.定义输入信号温度;
            // These explicit casts from nullable values throw InvalidOperationException when the
            // input range or Resolution is missing.
            float lrv = (float)uut.InputSignalLRV;
            float urv = (float)uut.InputSignalURV;
            double correctorValue = (double)uut.Resolution;
            Unit inputUnit = Unit.Parse(uut.InputSignalUnit);
            // An input unit that parses as unknown rejects the conversion before any DIRange is
            // built.
            if (inputUnit == Unit.unknown || uut.InputSignalUnit == null)

                return false;
            DIUnitType unittype = DIUnitType.定义输出信号单一单位;
            DIUnit diUnit = new DIUnit(inputUnit.Value, inputUnit.Display, inputUnit.Display, inputUnit.Display, unittype);
            dIInstrument.InputInfo = new DIRange(ioType, lrv, urv, digits, 4, correctorValue, diUnit);

            // The digital gauge's analog transfer function shares the instrument's input range,
            // which exists only from this point.
            if (uut.UUTTypeID.GetValueOrDefault() == 210040)
            {
                ((dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction as DIStandardXferFunction).InputInfo = dIInstrument.InputInfo;
            }
            // Only the transmitter gets its own current output range. All other types reuse the
            // input range as their output range.
            if (uut.UUTTypeID.GetValueOrDefault() == 220010)
            {
                ioType = IOType.定义输出信号电流;
                float omin = (float)uut.OutputSignalLRV;
                float omax = (float)uut.OutputSignalURV;
                double outputCorrector = (double)uut.Resolution;
                Unit outputUnit = Unit.Parse(uut.OutputSignalUnit);
                // Unknown output units reject the conversion, as the input check does above.
                if (outputUnit == Unit.unknown || uut.InputSignalUnit == null)
                    return false;
                unittype = DIUnitType.定义输出信号电流;
                DIUnit outputDiUnit = new DIUnit(outputUnit.Value, outputUnit.Display, outputUnit.Display, outputUnit.Display, unittype);
                dIInstrument.OutputInfo = new DIRange(ioType, omin, omax, digits, 4, outputCorrector, outputDiUnit);
            }
            else
            {
                dIInstrument.OutputInfo = dIInstrument.InputInfo;
            }
            // Every type except the switch gets a standard transfer function. It is square or
            // linear, using the same ID check as the digital gauge, and links the input and output
            // ranges.
            if (uut.UUTTypeID.GetValueOrDefault() != 220020)
            {
                dIInstrument.XferFunction = new DIStandardXferFunction();
                Cal2.DomainModel.TransferFunction xferFun = uut.TransferFunctionObject;
                if (xferFun.ID.Equals(Cal2.DomainModel.TransferFunction.Square.ID))
                    dIInstrument.XferFunction.FunType = XferFunType.Square;
                else
                    dIInstrument.XferFunction.FunType = XferFunType.Linear;
                (dIInstrument.XferFunction as DIStandardXferFunction).InputInfo = dIInstrument.InputInfo;
                (dIInstrument.XferFunction as DIStandardXferFunction).OutputInfo = dIInstrument.OutputInfo;
            }
            return true;
        }

        /// <summary>
        /// FactoryNo is the starting value and is kept when the selected setting matches none of
        /// the six known settings.
        /// </summary>
        public static string GetTaskName(UUT uut)
        {
            string result = uut.FactoryNo;
            var selectTaskNameNo = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            if (selectTaskNameNo.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
                result = uut.FactoryNo;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.SampleNoSetting.ID))
                result = uut.SampleNo;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
                result = uut.ConsignationNo;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.DUTNoSetting.ID))
                result = uut.DUTNo;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
                result = uut.ReserveNoOne;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
                result = uut.ReserveNoTwo;
            return result;
        }

        /// <summary>
        /// Same selection as the UUT overload, applied to the UUT info used when building DI tasks.
        /// </summary>
        public static string GetTaskName(TemperatureUUTInfo uutInfo)
        {
            string result = uutInfo.FactoryNo;
            var selectTaskNameNo = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            if (selectTaskNameNo.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
                result = uutInfo.FactoryNo;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.SampleNoSetting.ID))
                result = uutInfo.SampleNo;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
                result = uutInfo.ConsignationNo;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.DUTNoSetting.ID))
                result = uutInfo.DUTNo;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
                result = uutInfo.ReserveNoOne;
            else if (selectTaskNameNo.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
                result = uutInfo.ReserveNoTwo;
            return result;
        }

        /// <summary>
        /// Wire4 maps to four-wire and Wire3 to three-wire. Every other value, including two-wire,
        /// maps to Two_wire. WireConvert below is the inverse.
        /// </summary>
        public static Wire WireConvertBack(RTDWireType wire)
        {
            if (wire == RTDWireType.Wire4)
                return Wire.Four_wire;
            else if (wire == RTDWireType.Wire3)
                return Wire.Three_wire;
            else
                return Wire.Two_wire;
        }

        /// <summary>
        /// Four-wire and three-wire map back directly. Any other Wire value becomes Wire2.
        /// </summary>
        public static RTDWireType WireConvert(Wire wire)
        {
            if (wire == Wire.Four_wire)
                return RTDWireType.Wire4;
            else if (wire == Wire.Three_wire)
                return RTDWireType.Wire3;
            else
                return RTDWireType.Wire2;
        }

        /// <summary>
        /// 根据TDIT数据设置Tolerance的信息（信号和温度）只应用于加载Task时
        /// </summary>
        /// <param name="dITErrorDataInfo"></param>
        /// <param name="uut"></param>
        /// <returns></returns>
        public static bool GetToleranceInfo(DITErrorDataInfo dITErrorDataInfo, ref UUT uut)
        {
            bool result = false;

            // A calibration level stored under the error info's Id takes priority. It sets the
            // ACalLevel type, and the segment strings are not read.
            TemperatureUUTCalibrationLevel temperatureUUTCalibrationLevel = TemperatureUUTCalibrationLevelDAO.GetDataByLevelID(dITErrorDataInfo.Id);
            if (temperatureUUTCalibrationLevel != null)
            {
                uut.SelectedTemperatureAccuracyType = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel;
                uut.TemperatureCalibrationLevel = temperatureUUTCalibrationLevel;
            }
            else
            {
                //fix value
                string value = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[1];
                string unit = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[2];
                uut.TemperatureUnitObject = Unit.Parse(unit);
                //Custom Accuracy
                if (dITErrorDataInfo.SegmentErrorStrs.Count() > 1 || value.Contains("|t|"))
                {

                    uut.SelectedTemperatureAccuracyType = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.Custom;
                    uut.CustomTemperatureTolerance = new DomainModel.Temperatures.CustomTemperatureTolerance();
                    uut.CustomTemperatureTolerance.Tolerances = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Temperatures.TemperatureTolerance>();

                    // Each segment takes its range from the neighbouring SegmentPoints, so the
                    // array must hold one more point than there are strings.
                    for (int i = 0; i < dITErrorDataInfo.SegmentErrorStrs.Count(); i++)
                    {
                        DomainModel.Temperatures.TemperatureTolerance item = new DomainModel.Temperatures.TemperatureTolerance();
                        item.Range = new MetrologyBase.Temperatures.TemperatureRange(dITErrorDataInfo.SegmentPoints[i], dITErrorDataInfo.SegmentPoints[i + 1], uut.TemperatureUnitObject);
                        item.Type = DomainModel.Temperatures.TemperatureToleranceType.Temperature;
                        item.FormulaType = DomainModel.Temperatures.TemperatureToleranceFormulaType.DownFormula_UpFormula;
                        // Formula text is split by shape. "0.5" has no '*' and gives down 0.5, up
                        // 0. "(0.3+0.005*|t|)" gives down 0.3, up 0.005. "0.005*|t|" has no '+'
                        // and gives down 0, up 0.005.
                        string str = dITErrorDataInfo.SegmentErrorStrs[i].Split(' ')[1];
                        string firstStr = str.Split('*')[0];
                        if (!str.Contains("*"))
                        {
                            item.DownToleranceFormula = str;
                            item.UpToleranceFormula = "0";
                        }
                        else if (firstStr.Contains("+"))
                        {
                            item.DownToleranceFormula = double.Parse(firstStr.Trim('(').Split('+')[0]).ToString();
                            item.UpToleranceFormula = double.Parse(firstStr.Split('+')[1]).ToString();
                        }
                        else
                        {
                            item.DownToleranceFormula = "0";
                            item.UpToleranceFormula = double.Parse(firstStr.Trim('(')).ToString();
                        }
                        uut.CustomTemperatureTolerance.Tolerances.Add(item);
                    }
                    // The tolerance list is also stored as a serialized buffer on the UUT.
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();

                }
                else
                {
                    // A single segment containing "FS" is full-span. "0.5%*FS" is cut at '%' and
                    // gives 0.5. A plain number is a fixed value. A single "|t|" segment is
                    // handled by the custom branch above and never reaches here.
                    if (value.Contains("FS"))
                    {
                        uut.SelectedTemperatureAccuracyType = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FullSpan;
                        uut.ToleranceFullSpan = double.Parse(value.Split('%')[0]);
                    }
                    else if (!value.Contains("|t|"))
                    {
                        uut.SelectedTemperatureAccuracyType = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;
                        uut.ToleranceFullSpan = double.Parse(value);
                    }
                }
            }

            // Returns true on every path that finishes. Malformed strings throw from Split
            // indexing or double.Parse and do not return false.
            result = true;
            return result;
        }

        /// <summary>
        /// Builds one segment over the output range. The text is "± tol unit", for example "± 0.1
        /// mA", and all tolerance fields are set to ToleranceFullSpan2.
        /// </summary>
        public static DITErrorDataInfo GenerateAnalogErrorDataInfo(UUT uut)
        {
            DITErrorDataInfo result = new DITErrorDataInfo();

            result.ErrorTolerances = new DITErrorTolerances();
            result.Category = TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value];
            result.ErrorMode = Selbera.Comm.Devices.ATC.Task.Types.ErrorMode.PositiveNegative;
            result.Removable = true;
            result.SegmentMethod = ErrorSegmentMethod.OnePoint;
            result.SegmentPoints = new double[] { (double)uut.OutputSignalLRV, (double)uut.OutputSignalURV };
            result.SegmentErrorStrs = new string[1];
            result.ResultErrorType = ErrorType.AbsoluteValue;


            string tempStr = "± " + uut.ToleranceFullSpan2.ToString() + " " + uut.OutputSignalUnit;
            result.SegmentErrorStrs = new string[] { tempStr };
            result.ErrorTolerances = GetDITErrorTolerances((double)uut.ToleranceFullSpan2.Value);
            return result;
        }

        /// <summary>
        /// The default is one segment from InputSignalLRV to InputSignalURV. The accuracy type then
        /// changes the segments, text and tolerances. The strings produced here use the layout that
        /// GetToleranceInfo parses back.
        /// </summary>
        public static DITErrorDataInfo GenerateErrorDataInfo(UUT uut)
        {
            DITErrorDataInfo result = new DITErrorDataInfo();

            result.ErrorTolerances = new DITErrorTolerances();
            result.Category = TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value];
            result.ErrorMode = Selbera.Comm.Devices.ATC.Task.Types.ErrorMode.PositiveNegative;
            result.Removable = true;
            result.SegmentMethod = ErrorSegmentMethod.OnePoint;
            result.SegmentPoints = new double[] { (double)uut.InputSignalLRV, (double)uut.InputSignalURV };
            result.SegmentErrorStrs = new string[1];
            #region 容差
            // Custom: more than three tolerances gives null. One tolerance is OnePoint, and two or
            // three are TwoPoints. Upper bounds of 100, 200 and 300 with LRV 0 give the points [0,
            // 100, 200, 300]. The last upper bound overwrites the URV written first.
            if (uut.SelectedTemperatureAccuracyType == Cal2.DomainModel.Temperatures.TemperatureAccuracyType.Custom)
            {
                if (uut.CustomTemperatureTolerance.Tolerances.Count() > 3)
                    return null;
                result.SegmentMethod = uut.CustomTemperatureTolerance.Tolerances.Count() > 1 ? ErrorSegmentMethod.TwoPoints : ErrorSegmentMethod.OnePoint;
                result.SegmentPoints = new double[uut.CustomTemperatureTolerance.Tolerances.Count() + 1];
                result.SegmentErrorStrs = new string[uut.CustomTemperatureTolerance.Tolerances.Count()];
                result.SegmentPoints[0] = (double)uut.InputSignalLRV;
                result.SegmentPoints[uut.CustomTemperatureTolerance.Tolerances.Count()] = uut.InputSignalURV.Value;
                for (int i = 0; i < uut.CustomTemperatureTolerance.Tolerances.Count(); i++)
                {
                    if (uut.CustomTemperatureTolerance.Tolerances[i].FormulaType == DomainModel.Temperatures.TemperatureToleranceFormulaType.NotSet)
                        return null;
                    result.SegmentErrorStrs[i] = uut.CustomTemperatureTolerance.Tolerances[i].BindingToleranceText;
                    result.SegmentPoints[i + 1] = uut.CustomTemperatureTolerance.Tolerances[i].Range.Upper.Value;
                }

                // The overall tolerance is the first segment's down value plus its up value times
                // URV. For example, 0.3 + 0.005 × 300 = 1.8.
                result.ErrorTolerances = GetDITErrorTolerances(double.Parse(uut.CustomTemperatureTolerance.Tolerances[0].DownToleranceFormula) + double.Parse(uut.CustomTemperatureTolerance.Tolerances[0].UpToleranceFormula) * uut.InputSignalURV.Value);
            }
            // Fixed value: an absolute error with the text "± tol unit". An empty tolerance
            // becomes NaN in every tolerance field.
            if (uut.SelectedTemperatureAccuracyType == Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue)
            {
                result.ResultErrorType = ErrorType.AbsoluteValue;

                string tempStr = "± " + uut.ToleranceFullSpan.ToString() + " " + uut.TemperatureUnitObject.ToString();
                result.SegmentErrorStrs = new string[] { tempStr };

                result.ErrorTolerances = GetDITErrorTolerances((uut.ToleranceFullSpan).GetValueOrDefault(double.NaN));
            }
            else if (uut.SelectedTemperatureAccuracyType == Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FullSpan)
            {
                // Full span: the error is relative to the range, and the text carries "%*FS" after
                // the number, which GetToleranceInfo detects through "FS".
                result.ResultErrorType = ErrorType.RelOfRange;


                string tempStr = "± " + uut.ToleranceFullSpan.ToString() + "%*FS " + uut.TemperatureUnitObject.ToString();
                result.SegmentErrorStrs = new string[] { tempStr };

                result.ErrorTolerances = GetDITErrorTolerances((uut.ToleranceFullSpan).GetValueOrDefault(double.NaN));
            
            }
            else if (uut.SelectedTemperatureAccuracyType == Cal2.DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel)
            {
                TemperatureUUTCalibrationLevel level = uut.TemperatureCalibrationLevel;

                // A calibration level replaces the whole object with one built from the level's
                // ID. The segments set above are dropped, and LevelID must be a GUID string.
                result = new DITErrorDataInfo(Guid.Parse(level.LevelID), "", "", "", TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value], false);
            }
            #endregion
            return result;
        }

        /// <summary>
        /// All seven tolerance fields get the same value, and the decimals are fixed at 2. NaN
        /// input passes through to each field.
        /// </summary>
        public static DITErrorTolerances GetDITErrorTolerances(double maxTol)
        {
            DITErrorTolerances result = new DITErrorTolerances();
            result.DeadbandRepeatabilityTolerance = maxTol;
            result.DeadbandToleranceHigh = maxTol;
            result.DeadbandToleranceLow = maxTol;
            result.HysteresisTolerance = maxTol;
            result.MaxIndicationTolerance = maxTol;
            result.RepeatabilityTolerance = maxTol;
            result.SetpointTolerance = maxTol;
            result.ToleranceDecimals = 2;
            return result;
        }

        List<UUTType> ICalibratorTask.GetSupportUUTTaskTypes()
        {
            // The null check is made outside the lock, so two first callers can each rebuild the
            // list. Only type IDs whose UUTType supports task management are kept.
            if (_SupportUUTTaskTypes == null)
            {
                lock (_lock)
                {
                    _SupportUUTTaskTypes = new List<UUTType>();

                    foreach (int typeID in TASK_TYPE_IDS)
                    {
                        UUTType uutType = UUTTypeHelper.GetUUTType(typeID);

                        if (uutType != null && uutType.SupportTaskManagement)
                        {
                            _SupportUUTTaskTypes.Add(uutType);
                        }
                    }
                }
            }
            return _SupportUUTTaskTypes;
        }

        int ICalibratorTask.GetTaskCount(UUTType taskType)
        {
            InstrumentCategory category;
            // Returns -1 both when the type is not in the category map and when the count request
            // fails.
            if (TASK_TYPE_DICTIONARY.TryGetValue(taskType.UUTTypeID, out category))
            {
                lock (_lock)
                {
                    List<InstrumentCategory> categoryFilters = new List<InstrumentCategory> { category };
                    // The device is filtered by the numeric value of the single category.
                    Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition.DIInstrumentSearchCandition candition = new Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition.DIInstrumentSearchCandition { Categorys = categoryFilters.Cast<int>().ToList() };
                    iResponse<int> rsp = _DeviceCommInstance.GetInstrumentCount(candition);
                    if (rsp.IsCorrect)
                    {
                        return rsp.Result;
                    }
                }
            }
            return -1;
        }

        void ICalibratorTask.CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            // Entries are sent one by one, each through SendTask. The ref write-back keeps the
            // list slot pointing at the updated info.
            if (taskInfoList == null || taskInfoList.Count <= 0)
                return;
            for (int i = 0; i < taskInfoList.Count; i++)
            {
                CalibratorTaskInfo taskInfo = taskInfoList[i];
                if (taskInfo == null)
                    continue;
                (this as ICalibratorTask).SendTask(ref taskInfo);
                taskInfoList[i] = taskInfo;
            }
        }

        void ICalibratorTask.SendTask(ref CalibratorTaskInfo taskInfo)
        {
            // IsDownload is cleared first. It becomes true only after AddInstrument succeeds, so
            // unsupported types and failed conversions are reported as not downloaded.
            List<UUTType> list = (this as ICalibratorTask).GetSupportUUTTaskTypes();
            taskInfo.IsDownload = false;

            int? uutTypeID = taskInfo.UUT.UUTTypeID;
            if (list.Count(type => type.UUTTypeID == uutTypeID) < 1) return;

            DIInstrument dIInstrument;

            if (!CalibratorTaskInfoToDIInstrument(taskInfo.UUT, out dIInstrument))
                return;

            lock (_lock)
            {
                iResponse rsp = _DeviceCommInstance.AddInstrument(dIInstrument);
                if (rsp.IsCorrect)
                    taskInfo.IsDownload = true;
            }
        }

        void ICalibratorTask.RemoveTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            // Task IDs are sent as strings in the default hyphenated GUID format, in one delete
            // request for the whole list.
            List<Guid> deleteGuids = new List<Guid>();
            List<string> deleteCategorys = new List<string>();

            foreach (CalibratorTaskInfo taskInfo in taskIdInfoList)
            {
                taskInfo.IsDeleted = false;
                deleteGuids.Add(taskInfo.TaskId);
                deleteCategorys.Add(taskInfo.TaskId.ToString());
            }

            lock (_lock)
            {
                iResponse rsp = _DeviceCommInstance.DeleteInstruments(deleteCategorys.ToArray());
                // Every entry's ID was collected above, so on success every entry in the list is
                // marked deleted. On failure they all stay false.
                if (rsp.IsCorrect)
                    foreach (CalibratorTaskInfo taskInfo in taskIdInfoList)
                    {
                        if (deleteGuids.Contains(taskInfo.TaskId))
                            taskInfo.IsDeleted = true;
                    }
            }
        }

        /// <summary>
        /// The device's task list, record import and record removal are not offered through this
        /// adapter; callers get <see cref="NotSupportedException"/> and handle it as a failed call.
        /// </summary>
        void ICalibratorTask.GetTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            throw new NotSupportedException();
        }

        bool ICalibratorTask.RemoveAllTasks()
        {
            throw new NotSupportedException();
        }

        void ICalibratorTask.ImportRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            throw new NotSupportedException();
        }

        void ICalibratorTask.RemoveRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            throw new NotSupportedException();
        }

        bool ICalibratorTask.RemoveAllRecords()
        {
            throw new NotSupportedException();
        }

        //Reference
        void ITemperatureCalibrator.CreateReference(ref List<CalibratorReferenceInfo> taskInfoList)
        {
            // Each non-null reference is sent through SendReference and written back into its
            // slot.
            if (taskInfoList == null || taskInfoList.Count <= 0)
                return;

            for (int i = 0; i < taskInfoList.Count; i++)
            {
                CalibratorReferenceInfo taskInfo = taskInfoList[i];
                if (taskInfo == null)
                    continue;

                (this as ITemperatureCalibrator).SendReference(ref taskInfo);

                taskInfoList[i] = taskInfo;
            }
        }

        void ITemperatureCalibrator.SendReference(ref CalibratorReferenceInfo referenceInfo)
        {
            // IDs that are not listed are skipped with IsDownload false. The listed ID chooses the
            // category name sent to the device.
            referenceInfo.IsDownload = false;

            if (!REFERENCE_TYPE_IDS.Contains(referenceInfo.Reference.SystemDeviceID)) return;

            string strRefernceType = REFERENCE_TYPE_DICTIONARY[referenceInfo.Reference.SystemDeviceID];

            TemperatureSensorInfoData data;

            // Conversion returns null for polynomial thermocouple indicators and for unsupported
            // indicator types, and such references are not sent.
            data = this.ConvertSensorInfo(referenceInfo.Reference.GetTemperatureSensorInfo());

            if (data == null)
                return;

            data.ID = referenceInfo.Reference.DeviceID;
            // The reference's DeviceID becomes the sensor ID and must be a GUID string, or
            // Guid.Parse throws.
            data.Base64Data.Id = Guid.Parse(referenceInfo.Reference.DeviceID);

            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.SensorInfoAdd(strRefernceType, data.Base64Data);

                if (response.IsCorrect) referenceInfo.IsDownload = true;
            }
        }

        /// <summary>
        /// No folder selection is needed before tasks are created.
        /// </summary>
        bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName) { return true; }

        //Calibration
        void ITemperatureCalibrator.CreateCalTask(ref List<CalibratorCalTaskInfo> calTaskInfoList)
        {
            // Sends each non-null calibration task and writes the updated info back into the list.
            if (calTaskInfoList == null || calTaskInfoList.Count <= 0)
                return;

            for (int i = 0; i < calTaskInfoList.Count; i++)
            {
                CalibratorCalTaskInfo taskInfo = calTaskInfoList[i];
                if (taskInfo == null)
                    continue;

                (this as ITemperatureCalibrator).SendCalTask(ref taskInfo);
                calTaskInfoList[i] = taskInfo;
            }

        }

        void ITemperatureCalibrator.SendCalTask(ref CalibratorCalTaskInfo calTaskInfo)
        {
            List<TemperatureUUTInfo> tempUUTInfoList = new List<TemperatureUUTInfo>();
            List<CalibratorCalTaskInfo> tempCalTaskInfoList = new List<CalibratorCalTaskInfo>();

            // Only task types listed in TASK_TYPE_IDS are handled. A UUT whose CreateDate holds
            // the default value gets the task's creation date.
            if (TASK_TYPE_IDS.Contains(calTaskInfo.CalTask.UUTType.UUTTypeID))
            {
                tempCalTaskInfoList.Add(calTaskInfo);
                foreach (var uutInfo in calTaskInfo.CalTask.UUTList)
                {
                    if (uutInfo.CreateDate != null && uutInfo.CreateDate.GetValueOrDefault() == default(DateTime))
                        uutInfo.CreateDate = calTaskInfo.CalTask.CreateDate;
                    tempUUTInfoList.Add(uutInfo);
                }
            }


            foreach (var tempUUTInfo in tempUUTInfoList)
            {
                UUT uut = tempUUTInfo.ConvertToUUT();

                DIInstrument dIInstrument;

                if (!CalibratorTaskInfoToDIInstrument(uut, out dIInstrument))
                    continue;


                // Each UUT is first sent as an instrument. Its response is not checked and does
                // not affect IsDownload.
                lock (_lock)
                {
                    iResponse rsp = _DeviceCommInstance.AddInstrument(dIInstrument);
                }
            }

            foreach (CalibratorCalTaskInfo originalCalTaskInfo in tempCalTaskInfoList)
            {
                originalCalTaskInfo.IsDownload = false;

                // Every point of the first test item is enabled in both directions. This changes
                // the caller's own profile.
                for (int index = 0; index < originalCalTaskInfo.CalTask.CalProfile.TestItems[0].Points.Count(); index++)
                {
                    originalCalTaskInfo.CalTask.CalProfile.TestItems[0].Points[index].IsDescEnabled = true;
                    originalCalTaskInfo.CalTask.CalProfile.TestItems[0].Points[index].IsEnabled = true;
                }

                List<DITask> dITasks = CalibratorCalTaskInfoToDITask(originalCalTaskInfo.CalTask);

                foreach (DITask ditask in dITasks)
                {
                    lock (_lock)
                    {
                        // IsDownload becomes true if any one of the split tasks is accepted.
                        iResponse rsp = _DeviceCommInstance.AddTask(ditask);
                        if (rsp.IsCorrect)
                            originalCalTaskInfo.IsDownload = true;
                    }
                }

            }


        }

        public List<DITask> CalibratorCalTaskInfoToDITask(TemperatureCalTask calTask)
        {
            List<DITask> dITaskList = new List<DITask>();

            if (calTask.UUTList != null)
            {
                int count = 1;
                // Thermocouple type IDs and the plain gauge are split into tasks of up to 4 UUTs,
                // and other types into one UUT per task. 10 UUTs in chunks of 4 give [0–3], [4–7]
                // and [8–9], so three tasks.
                if (calTask.UUTType.UUTTypeID == 200100 || calTask.UUTType.UUTTypeID == 200000 || calTask.UUTType.UUTTypeID == 210000)
                    count = 4;
                for (int i = 0; i < calTask.UUTList.Count; i += count)
                {
                    List<TemperatureUUTInfo> readInAssignUUTs = new List<TemperatureUUTInfo>();
                    for (int j = i; j < i + count; j++)
                    {
                        if (j < calTask.UUTList.Count)
                            readInAssignUUTs.Add(calTask.UUTList[j]);
                        else
                            break;
                    }

                    DITask dITask = CalibratorCalTaskInfoToDITask(calTask, readInAssignUUTs);
                    // The first task keeps the calibration task's ID. Later chunks get fresh GUIDs
                    // so their IDs differ.
                    if (i > 0)
                        dITask.Id = Guid.Parse(Cal2Guid.NewGuid());
                    dITaskList.Add(dITask);
                }
            }

            return dITaskList;
        }

        private DITask CalibratorCalTaskInfoToDITask(TemperatureCalTask calTask, List<TemperatureUUTInfo> uuts)
        {
            DITask dITask = new DITask();
            dITask.Category = TASK_TYPE_DICTIONARY[calTask.UUTType.UUTTypeID];
            // Creation time is the calibration date, or now when none is set.
            dITask.CreateTime = calTask.CalDate == null ? DateTime.Now : calTask.CalDate.Value;
            dITask.CreationFlag = (ushort)1;
            dITask.Id = Guid.Parse(calTask.TaskID);
            dITask.IsExecuted = calTask.Status == TemperatureCalTaskStatus.Finished;


            dITask.Name = calTask.TaskName;
            dITask.UpdateTime = calTask.UpdateDate;
            dITask.UutIDs = string.Join(",", uuts.Select(t => t.UUTID).ToArray());
            dITask.UutNames = string.Join(",", uuts.Select(t => t.UUTName).ToArray());
            dITask.UutSNs = string.Join(",", uuts.Select(t => GetTaskName(t)).ToArray());

            // Settings are taken for the lowest calibration-point temperature across all test
            // items, ordered by value. Those settings give the dwell, stability and deviation
            // values below.
            var dic = calTask.CalSetting.GetParameter(calTask.CalProfile.TestItems.SelectMany(item => item.Points.Select(point => point.BindingCalPointTemperature)).OrderBy(t => t.Value).FirstOrDefault());
            dITask.TestInfo = new DITestInfo();
            dITask.TestInfo.ExecuteDateTime = calTask.CalDate ?? DateTime.Now;
            dITask.TestInfo.Operator = calTask.CalConfiguration.Operator;
            dITask.TestInfo.ProcessTestSetting = new DIProcessTestSettings();
            // One-way point division is sent as descending mode. Anything else is sent as normal.
            if (calTask.CalProfile.PointDivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay)
            {
                dITask.TestInfo.ProcessTestSetting.ProcessMode = ProcessMode.Descending;
            }
            else
            {
                dITask.TestInfo.ProcessTestSetting.ProcessMode = ProcessMode.Normal;
            }
            // Minutes become seconds, so 2 minutes give a 120 s dwell. Reading times are capped at
            // 6 and repeats at 3, so a setting of 10 readings sends 6.
            dITask.TestInfo.ProcessTestSetting.DwellTimeSeconds = (ushort)(dic.TemperatureFieldBalanceMinutes * 60);
            dITask.TestInfo.ProcessTestSetting.ReadingTimes = (ushort)(calTask.CalSetting.NumberOfDataAcquistion > 6 ? 6 : calTask.CalSetting.NumberOfDataAcquistion);
            dITask.TestInfo.ProcessTestSetting.Repeats = (ushort)(calTask.CalSetting.TestGroupsOfIndicatorItem > 3 ? 3 : calTask.CalSetting.TestGroupsOfIndicatorItem);
            dITask.TestInfo.ProcessTestSetting.FirstTestPoints = new List<DIPoint>();
            dITask.TestInfo.ProcessTestSetting.SecondTestPoints = new List<DIPoint>();
            // Only channels that have a UUT get a point list. Two UUTs create First and Second,
            // and Third and Fourth stay null.
            dITask.TestInfo.ProcessTestSetting.FirstTestPoints = uuts.Count > 0 ? new List<DIPoint>() : null;
            dITask.TestInfo.ProcessTestSetting.SecondTestPoints = uuts.Count > 1 ? new List<DIPoint>() : null;
            dITask.TestInfo.ProcessTestSetting.ThirdTestPoints = uuts.Count > 2 ? new List<DIPoint>() : null;
            dITask.TestInfo.ProcessTestSetting.FourthTestPoints = uuts.Count > 3 ? new List<DIPoint>() : null;

            //指示
            var testGroup = calTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Indicator);
            if (testGroup != null && testGroup.IsEnable && testGroup.Points != null)
            {
                dITask.TestInfo.IndicationEnable = true;
                if (calTask.UUTType.UUTTypeID == 210040)
                {
                    // All() with a predicate that always returns true visits every UUT, so the
                    // last UUT's output flag decides AnalogEnable.
                    uuts.All(
                        t =>
                        {
                            dITask.TestInfo.AnalogEnable = (t as DigitalThermometerInfo).IsDigitalThermometerOutputEnable;
                            return true;
                        });
                }


                #region 一、二通道的测量点

                foreach (var point in testGroup.Points)
                {
                    // Each point maps by its InnerID to the UUT IDs configured for it. InnerID
                    // must be a GUID string for DIPoint.
                    var uutIDlist = testGroup.SetPointConfigDicts[point.InnerID];

                    for (int k = 0; k < uuts.Count; k++)
                    {
                        // Each indication point is added once per instrument in the chunk, into
                        // that instrument's channel list. The bool records whether that
                        // instrument is configured for the point.
                        var channelPoints = k == 0 ? dITask.TestInfo.ProcessTestSetting.FirstTestPoints
                            : k == 1 ? dITask.TestInfo.ProcessTestSetting.SecondTestPoints
                            : k == 2 ? dITask.TestInfo.ProcessTestSetting.ThirdTestPoints
                            : dITask.TestInfo.ProcessTestSetting.FourthTestPoints;
                        // Every point is added to each UUT's channel list. The bool records
                        // whether that UUT is configured for the point, so all channel lists have
                        // the same length.
                        channelPoints.Add(new DIPoint(Guid.Parse(point.InnerID), uutIDlist.Contains(uuts[k].UUTID), point.SetPoint, 1));
                    }

                }
                #endregion
            }

            //接点
            dITask.TestInfo.ContactTestSettingList = new List<DIContactTestSettings>();

            var testGroup2 = calTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Switch);
            if (testGroup2 != null && testGroup2.IsEnable && testGroup2.Points != null)
            {
                dITask.TestInfo.ContactEnable = true;

                #region 一、二通道的测量点

                foreach (GeneralTemperatureTaskCalPointInfo point in testGroup2.Points)
                {
                    var uutIDlist = testGroup2.SetPointConfigDicts[point.InnerID];

                    // 只有一个仪表，测第一列点
                    // 只有两个仪表轮流测 
                    // 每个都不一样时, 只有一个仪表，测第一列点 暂时不会出现这种情况
                    // 每个都不一样时, 只有二个仪表，每人测一列点 暂时不会出现这种情况
                    var calTaskPoint = point as TemperatureSwitchCalPointInfo;
                    // Contacts are decided by the first UUT of the chunk only. Each switch point
                    // it is configured for adds one setting with a slew rate of 1 and its
                    // recognition limits.
                    TemperatureUUTInfo uut = uuts.FirstOrDefault();
                    if (uut != null && uutIDlist.Contains(uut.UUTID))
                    {
                        dITask.TestInfo.ContactTestSettingList.Add(new DIContactTestSettings
                        {
                            SlewRate = 1f,//点到点测试速率
                            SetpointUpper = (float)calTaskPoint.ActionRecognizationURV.Value,
                            SetpointLower = (float)calTaskPoint.ActionRecognizationLRV.Value
                        });
                    }
                }
                #endregion
            }

            //标准
            dITask.TestInfo.StandardSettings = new DIStandardSettings();
            // Stability time is converted from minutes to seconds. The fluctuation limit and
            // allowed deviation are converted to °C spans before sending.
            dITask.TestInfo.StandardSettings.ControllerStabilityTimeSeconds = (ushort)(dic.FluctuateMinutes * 60);
            dITask.TestInfo.StandardSettings.ControllerStabilityTolerance = (float)dic.ControlFluctuationLimits.ToOtherUnit_Span(TemperatureUnit.C).Value;
            dITask.TestInfo.StandardSettings.ControllerTargetDeviation = (float)dic.AllowableControlDeviation.ToUnit_Span(TemperatureUnit.C).Value;

            return dITask;
        }

        /// <summary>
        /// Converts a sensor record read from the device. TCS, TCB and SPRT sensors are handled,
        /// and any other type gives null. The sensor's own Name replaces the record's name. A parse
        /// error in the TCS coefficients is ignored, but in TCB or SPRT it gives null.
        /// </summary>
        public static TemperatureSensorInfo ConvertSensorInfo(TemperatureSensorInfoData xmasSensor, bool isExternalSensor)
        {
            TemperatureSensorInfo temperatureSensorInfo = new TemperatureSensorInfo();

            Selbera.Comm.Devices.TCB_P.TemperatureSensorInfo xmasSensorInfo = xmasSensor.Base64Data;

            #region General

            temperatureSensorInfo.DueDate = xmasSensorInfo.NextCalDate;
            temperatureSensorInfo.SerialNumber = xmasSensor.SerialNumber;
            temperatureSensorInfo.Name = xmasSensor.Name;

            Guid tempVar;
            if (Guid.TryParse(xmasSensor.ID, out tempVar))
            {
                // The "N" format gives 32 hex digits without hyphens. An ID that is not a GUID
                // leaves Id unset.
                temperatureSensorInfo.Id = tempVar.ToString("N");
            }

            #endregion

            if (xmasSensorInfo is TCSStandardSensor)
            {
                TCSStandardSensor standardSensor = xmasSensorInfo as TCSStandardSensor;

                if (standardSensor.ParamType == StandardTCType.NotAvailable) return null;

                STCTechnicalIndicator tempSTC = new STCTechnicalIndicator();

                try
                {
                    List<KeyValuePair<double, double>> list = standardSensor.SensorParameter.ToList();
                    tempSTC.Zinc = list[0].Value;
                    // The second coefficient is aluminum for S-type and antimony otherwise, and
                    // the other field is 0. This mirrors the write side, where Antimony == 0
                    // selects S-type.
                    tempSTC.Aluminum = standardSensor.ParamType == StandardTCType.S分度 ? list[1].Value : 0;
                    tempSTC.Antimony = standardSensor.ParamType == StandardTCType.S分度 ? 0 : list[1].Value;
                    tempSTC.Copper = list[2].Value;
                }
                catch
                {
                }

                tempSTC.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                tempSTC.InterfaceID = typeof(ISThermocouple).Name;

                temperatureSensorInfo.TechnicalIndicator = tempSTC;

                //20200611 parser needs strings "True" or "False"
                if (xmasSensorInfo.IsReadOnly == true)
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "True");
                else
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "False");

                temperatureSensorInfo.Name = standardSensor.Name;

                return temperatureSensorInfo;
            }
            else if (xmasSensorInfo is TCBStandardSensor)
            {
                TCBStandardSensor standardSensor = xmasSensorInfo as TCBStandardSensor;
                BTCTechnicalIndicator tempBTC = new BTCTechnicalIndicator();

                try
                {
                    List<KeyValuePair<double, double>> list = standardSensor.SensorParameter.ToList();
                    // The five coefficients are read by position as C1100 to C1500. Fewer than
                    // five entries throw, which gives null.
                    tempBTC.C1100 = list[0].Value;
                    tempBTC.C1200 = list[1].Value;
                    tempBTC.C1300 = list[2].Value;
                    tempBTC.C1400 = list[3].Value;
                    tempBTC.C1500 = list[4].Value;
                }
                catch { return null; }

                tempBTC.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                tempBTC.InterfaceID = typeof(IBThermocouple).Name;

                temperatureSensorInfo.TechnicalIndicator = tempBTC;

                //20200611 parser needs strings "True" or "False"
                if (xmasSensorInfo.IsReadOnly == true)
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "True");
                else
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "False");

                temperatureSensorInfo.Name = standardSensor.Name;

                return temperatureSensorInfo;
            }
            else if (xmasSensorInfo is SPRTSensor)
            {
                // The SPRT coefficients, fixed-point ratio and both range types are copied. The
                // range types are cast across enums by number.
                SPRTSensor SPRTSensor = xmasSensorInfo as SPRTSensor;
                SPRTTechnicalIndicator tempSPRTTechnicalIndicator = new SPRTTechnicalIndicator();
                try
                {
                    tempSPRTTechnicalIndicator.a = SPRTSensor.a;
                    tempSPRTTechnicalIndicator.a4 = SPRTSensor.a4;
                    tempSPRTTechnicalIndicator.b = SPRTSensor.b;
                    tempSPRTTechnicalIndicator.b4 = SPRTSensor.b4;
                    tempSPRTTechnicalIndicator.c = SPRTSensor.c;
                    tempSPRTTechnicalIndicator.d = SPRTSensor.d;
                    tempSPRTTechnicalIndicator.Rtp = SPRTSensor.Rtp;
                    tempSPRTTechnicalIndicator.W660_323 = SPRTSensor.W660_323;
                    tempSPRTTechnicalIndicator.LRType = (Cal2.MetrologyBase.Temperatures.Conversions.SPRT_LR_Type)SPRTSensor.LRType;
                    tempSPRTTechnicalIndicator.HRType = (Cal2.MetrologyBase.Temperatures.Conversions.SPRT_HR_Type)SPRTSensor.HRType;
                }
                catch { return null; }
                tempSPRTTechnicalIndicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                tempSPRTTechnicalIndicator.InterfaceID = typeof(IPlatinumThermalResistance).Name;

                temperatureSensorInfo.TechnicalIndicator = tempSPRTTechnicalIndicator;

                //20200611 parser needs strings "True" or "False"
                if (xmasSensorInfo.IsReadOnly == true)
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "True");
                else
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "False");

                temperatureSensorInfo.Name = SPRTSensor.Name;

                return temperatureSensorInfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Converts the driver's sensor info directly, also copying the calibration date and the Id
        /// in "N" format. It handles CVD RTD, SPRT, TCS and TCB sensors, and any other type gives
        /// null.
        /// </summary>
        public static TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.TCB_P.TemperatureSensorInfo xmasSensorInfo)
        {
            TemperatureSensorInfo temperatureSensorInfo = new TemperatureSensorInfo();

            #region General

            temperatureSensorInfo.DueDate = xmasSensorInfo.NextCalDate;
            temperatureSensorInfo.CalDate = xmasSensorInfo.CalibrateDate;
            temperatureSensorInfo.SerialNumber = xmasSensorInfo.SN;
            temperatureSensorInfo.Name = xmasSensorInfo.Name;
            temperatureSensorInfo.Id = xmasSensorInfo.Id.ToString("N");


            #endregion

            if (xmasSensorInfo is RTDCVDSensor)
            {
                // CVD sensors copy R0 and the A/B/C coefficients into an RTD indicator.
                RTDCVDSensor tempRTDCVD = xmasSensorInfo as RTDCVDSensor;
                RTDTechnicalIndicator tempSTC = new RTDTechnicalIndicator();

                tempSTC.R0 = tempRTDCVD.R0;
                tempSTC.a = tempRTDCVD.A;
                tempSTC.b = tempRTDCVD.B;
                tempSTC.c = tempRTDCVD.C;

                //Range
                tempSTC.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                tempSTC.InterfaceID = typeof(ICVDSensor).Name;

                temperatureSensorInfo.TechnicalIndicator = tempSTC;

                //20200611 parser needs strings "True" or "False"
                if (xmasSensorInfo.IsReadOnly == true)
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "True");
                else
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "False");

                return temperatureSensorInfo;
            }
            else if (xmasSensorInfo is SPRTSensor)
            {
                SPRTSensor tempRTDCVD = xmasSensorInfo as SPRTSensor;
                SPRTTechnicalIndicator tempSPRTTechnicalIndicator = new SPRTTechnicalIndicator();
                // This overload copies Rtp, a, b, c, a4 and b4 but not the range types, d or the
                // fixed-point ratio.
                tempSPRTTechnicalIndicator.Rtp = tempRTDCVD.Rtp;
                tempSPRTTechnicalIndicator.a = tempRTDCVD.a;
                tempSPRTTechnicalIndicator.b = tempRTDCVD.b;
                tempSPRTTechnicalIndicator.c = tempRTDCVD.c;
                tempSPRTTechnicalIndicator.a4 = tempRTDCVD.a4;
                tempSPRTTechnicalIndicator.b4 = tempRTDCVD.b4;

                //Range
                tempSPRTTechnicalIndicator.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                tempSPRTTechnicalIndicator.InterfaceID = typeof(IPlatinumThermalResistance).Name;

                temperatureSensorInfo.TechnicalIndicator = tempSPRTTechnicalIndicator;

                //20200611 parser needs strings "True" or "False"
                if (xmasSensorInfo.IsReadOnly == true)
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "True");
                else
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "False");

                return temperatureSensorInfo;
            }
            else if (xmasSensorInfo is TCSStandardSensor)
            {
                TCSStandardSensor standardSensor = xmasSensorInfo as TCSStandardSensor;

                // A TCS sensor whose type is NotAvailable gives null. Otherwise the coefficients
                // are read as in the data overload above.
                if (standardSensor.ParamType == StandardTCType.NotAvailable) return null;

                STCTechnicalIndicator tempSTC = new STCTechnicalIndicator();

                try
                {
                    List<KeyValuePair<double, double>> list = standardSensor.SensorParameter.ToList();
                    tempSTC.Zinc = list[0].Value;
                    tempSTC.Aluminum = standardSensor.ParamType == StandardTCType.S分度 ? list[1].Value : 0;
                    tempSTC.Antimony = standardSensor.ParamType == StandardTCType.S分度 ? 0 : list[1].Value;
                    tempSTC.Copper = list[2].Value;
                }
                catch
                {
                }

                tempSTC.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                tempSTC.InterfaceID = typeof(ISThermocouple).Name;

                temperatureSensorInfo.TechnicalIndicator = tempSTC;

                //20200611 parser needs strings "True" or "False"
                if (xmasSensorInfo.IsReadOnly == true)
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "True");
                else
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "False");

                temperatureSensorInfo.Name = standardSensor.Name;

                return temperatureSensorInfo;
            }
            else if (xmasSensorInfo is TCBStandardSensor)
            {
                // TCB handling matches the data overload: five coefficients by position, and null
                // on any read error.
                TCBStandardSensor standardSensor = xmasSensorInfo as TCBStandardSensor;
                BTCTechnicalIndicator tempBTC = new BTCTechnicalIndicator();

                try
                {
                    List<KeyValuePair<double, double>> list = standardSensor.SensorParameter.ToList();
                    tempBTC.C1100 = list[0].Value;
                    tempBTC.C1200 = list[1].Value;
                    tempBTC.C1300 = list[2].Value;
                    tempBTC.C1400 = list[3].Value;
                    tempBTC.C1500 = list[4].Value;
                }
                catch { return null; }

                tempBTC.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                tempBTC.InterfaceID = typeof(IBThermocouple).Name;

                temperatureSensorInfo.TechnicalIndicator = tempBTC;
                //20200611 parser needs strings "True" or "False"
                if (xmasSensorInfo.IsReadOnly == true)
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "True");
                else
                    temperatureSensorInfo.TechnicalIndicator.Attributes.Add("IsSmart", "False");

                temperatureSensorInfo.Name = standardSensor.Name;


                return temperatureSensorInfo;
            }
            else
            {
                return null;
            }
        }

        protected TemperatureSensorInfoData ConvertSensorInfo(TemperatureSensorInfo sensor)
        {
            // An ID that cannot be parsed leaves Guid.Empty, so the driver object keeps its own
            // default Id and data.ID stays unset.
            Guid result = Guid.Empty; Guid.TryParse(sensor.Id, out result);
            TemperatureSensorInfoData data = new TemperatureSensorInfoData();

            // Each supported indicator builds its driver sensor with the range converted to °C.
            // Polynomial thermocouple indicators and any other indicator type give null.
            if (sensor.TechnicalIndicator is RTDTechnicalIndicator)
            {
                RTDCVDSensor rtdInfo = new RTDCVDSensor();

                if (result != Guid.Empty)
                {
                    rtdInfo.Id = result;
                }
                rtdInfo.SN = sensor.SerialNumber;
                rtdInfo.Name = sensor.Model;//NOTE RTD 移动服务用Model 无意义，修改材质型号用  标识数据类型名称

                RTDTechnicalIndicator indicator = sensor.TechnicalIndicator as RTDTechnicalIndicator;

                PhysicalQuantityRange range = indicator.Range.ToOtherUnit(TemperatureUnit.C);

                rtdInfo.R0 = indicator.R0;
                rtdInfo.A = indicator.a;
                rtdInfo.B = indicator.b;
                rtdInfo.C = indicator.c;

                rtdInfo.TMin = range.Lower.Value;
                rtdInfo.TMax = range.Upper.Value;
                rtdInfo.Type = SensorType.RTDCVDSensor;

                data.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                data.Base64Data = rtdInfo;
                data.Base64Data.ElectricalUnitId = 1281;


            }
            else if (sensor.TechnicalIndicator is SPRTTechnicalIndicator)
            {
                SPRTSensor rtdInfo = new SPRTSensor();

                if (result != Guid.Empty)
                {
                    rtdInfo.Id = result;
                }
                rtdInfo.SN = sensor.SerialNumber;
                rtdInfo.Name = sensor.Model;//NOTE RTD 移动服务用Model 无意义，修改材质型号用  标识数据类型名称

                SPRTTechnicalIndicator indicator = sensor.TechnicalIndicator as SPRTTechnicalIndicator;

                PhysicalQuantityRange range = indicator.Range.ToOtherUnit(TemperatureUnit.C);

                // The SPRT range types are stored as bytes, and the reverse conversion casts them
                // back by number.
                rtdInfo.LRType = (byte)indicator.LRType;
                rtdInfo.HRType = (byte)indicator.HRType;
                rtdInfo.Rtp = indicator.Rtp;
                rtdInfo.a = indicator.a;
                rtdInfo.b = indicator.b;
                rtdInfo.c = indicator.c;
                rtdInfo.d = indicator.d;
                rtdInfo.W660_323 = indicator.W660_323;
                rtdInfo.a4 = indicator.a4;
                rtdInfo.b4 = indicator.b4;

                rtdInfo.TMin = range.Lower.Value;
                rtdInfo.TMax = range.Upper.Value;
                rtdInfo.Type = SensorType.SPRTSensor;

                data.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                data.Base64Data = rtdInfo;
                data.Base64Data.ElectricalUnitId = 1281;


            }
            else if (sensor.TechnicalIndicator is STCTechnicalIndicator)
            {
                if ((sensor.TechnicalIndicator as STCTechnicalIndicator).IsPolynomial) return null;

                TCSStandardSensor stcInfo = new TCSStandardSensor();

                if (result != Guid.Empty)
                {
                    stcInfo.Id = result;
                }
                stcInfo.SN = sensor.SerialNumber;
                stcInfo.Name = sensor.Model;//NOTE STC 移动服务用Model 标志类型名称

                STCTechnicalIndicator indicator = sensor.TechnicalIndicator as STCTechnicalIndicator;

                PhysicalQuantityRange range = indicator.Range.ToOtherUnit(TemperatureUnit.C);

                Dictionary<double, double> dic = new Dictionary<double, double>();

                // A zero antimony value selects S-type with zinc, aluminum and copper. Otherwise
                // the antimony set is used. The coefficients are keyed by the temperatures shown,
                // and the reverse conversion reads them by position, zinc first.
                stcInfo.ParamType = (indicator.Antimony == 0) ? StandardTCType.S分度 : StandardTCType.K分度;
                if (stcInfo.ParamType == StandardTCType.S分度)
                {
                    dic.Add(419.527, indicator.Zinc);
                    dic.Add(660.323, indicator.Aluminum);
                    dic.Add(1084.62, indicator.Copper);
                }
                else
                {
                    dic.Add(419.527, indicator.Zinc);
                    dic.Add(630.63, indicator.Antimony);
                    dic.Add(1084.62, indicator.Copper);
                }

                stcInfo.SensorParameter = dic;
                stcInfo.TMin = range.Lower.Value;
                stcInfo.TMax = range.Upper.Value;
                stcInfo.Type = SensorType.STC;
                stcInfo.BaseTCName = "S";

                data.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                data.Base64Data = stcInfo;
                data.Base64Data.ElectricalUnitId = 1243;

            }
            else if (sensor.TechnicalIndicator is BTCTechnicalIndicator)
            {
                if ((sensor.TechnicalIndicator as BTCTechnicalIndicator).IsPolynomial) return null;

                TCBStandardSensor btcInfo = new TCBStandardSensor();

                if (result != Guid.Empty)
                {
                    btcInfo.Id = result;
                }
                btcInfo.SN = sensor.SerialNumber;
                btcInfo.Name = sensor.Model;//NOTE STC 移动服务用Model 标志类型名称

                BTCTechnicalIndicator indicator = sensor.TechnicalIndicator as BTCTechnicalIndicator;

                PhysicalQuantityRange range = indicator.Range.ToOtherUnit(TemperatureUnit.C);

                Dictionary<double, double> dic = new Dictionary<double, double>();

                // The B-type coefficients are keyed 1100 to 1500, in the order the reverse
                // conversion reads them.
                dic.Add(1100, indicator.C1100);
                dic.Add(1200, indicator.C1200);
                dic.Add(1300, indicator.C1300);
                dic.Add(1400, indicator.C1400);
                dic.Add(1500, indicator.C1500);

                btcInfo.SensorParameter = dic;

                btcInfo.TMin = range.Lower.Value;
                btcInfo.TMax = range.Upper.Value;
                btcInfo.Type = SensorType.BTC;
                btcInfo.BaseTCName = "B";

                data.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                data.Base64Data = btcInfo;
                
                data.Base64Data.ElectricalUnitId = 1243;


            }
            else
                return null;

            // The string ID is set only when the sensor ID parsed as a non-empty GUID.
            if (result != Guid.Empty)
            {
                data.ID = result.ToString();
            }

            data.Name = sensor.Name;
            data.SerialNumber = sensor.SerialNumber;
            data.IsSmart = sensor.TechnicalIndicator.IsSmartSensor;

            // The calibration date is the sensor's own date, or now when it has none. IndateDays
            // is the whole number of days to the due date. With a due date one year after 1 March,
            // this gives 365 days.
            if (sensor.CalDate != null)
            {
                data.Base64Data.CalibrateDate = sensor.CalDate.Value;
                if (sensor.CalIntervalValue != null && sensor.CalIntervalDateType != null)
                {
                    DateTime dt = CalibrationIntervalDateType.GetCalRecordDueDatetime(sensor.CalDate.Value, sensor.CalIntervalValue.Value, CalibrationIntervalDateType.Parse(sensor.CalIntervalDateType.Value));
                    data.Base64Data.IndateDays = (dt - sensor.CalDate.Value).Days;
                }
            }
            else
            {
                data.Base64Data.CalibrateDate = DateTime.Now;
                if (sensor.CalIntervalValue != null && sensor.CalIntervalDateType != null)
                {
                    DateTime dt = CalibrationIntervalDateType.GetCalRecordDueDatetime(data.Base64Data.CalibrateDate, sensor.CalIntervalValue.Value, CalibrationIntervalDateType.Parse(sensor.CalIntervalDateType.Value));
                    data.Base64Data.IndateDays = (dt - data.Base64Data.CalibrateDate).Days;
                }
            }

            // The temperature unit ID comes from the converted range's unit. IsReadOnly mirrors
            // IsSmartSensor, which the reverse conversion turns back into the IsSmart attribute.
            data.Base64Data.TemperatureUnitId = data.MeasureRange.Unit.Value;
            data.Base64Data.IsReadOnly = sensor.TechnicalIndicator.IsSmartSensor;

            return data;
        }


        #endregion
    }
}
