/*
 * Adapts a temperature calibration device, reached over a serial port or a network socket through
 * a communication driver, to the host's solution-device, device, temperature controller, field,
 * reference and gauge interfaces. InitializeCommunication turns a configuration into CommSettings.
 * IDevice.Open then builds the driver from those settings. After that, most members talk to the
 * device through that driver while holding _lock. Readings come from the device in Celsius and are
 * converted to temperatureUnit, which SetTargetTemperature updates. When
 * SystemTestDevice.IsTestMode is set, most members skip the device and return fixed or simulated
 * values centred on the last stored target.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using System.Collections.ObjectModel;

using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.DeviceInfo;

using Selbera.Comm.Data.Common;
using Cal2.Device.Communications;
using Cal2.Exceptions;
using Selbera.Comm.Core;
using CComm = Selbera.Comm.Devices.CF610;
using Selbera.Comm.Devices;
using Ws = System.Threading.WaitHandle;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using DomainUnit = Selbera.Domain.Unit;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.EvraRio
{
    /// <summary>
    /// The class calls its own explicitly implemented members through ISolutionDeviceInterface,
    /// because members such as CommSettings, Enabled and DeviceCommInstance are not reachable on
    /// the class type itself.
    /// </summary>
    [ConfigurableDevice("6532")]
    public class EvraRio : ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureField, ITemperatureReference, ITemperatureGauge
    {
        /// <summary>
        /// Holds this instance typed as the interface, assigned in the constructor, so that code
        /// can reach explicit members such as CommSettings and IsASyncReceived.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        /// <summary>
        /// Shared by the reads and writes that go through _DeviceCommInstance, so that a
        /// temperature poll and a set-point command from different threads cannot interleave on the
        /// same link.
        /// </summary>
        private Object _lock = new Object();
        /// <summary>
        /// Stays null until IDevice.Open runs. Each Open call replaces it with a new driver, so
        /// members that use it outside test mode need a successful Open first.
        /// </summary>
        protected CComm.EvraRio _DeviceCommInstance = null;
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Source of the noise added to simulated readings in test mode.
        /// </summary>
        Random ran = new Random();
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("EvraRio");
        private int _SyncReceiveInterval = 300;
        private DeviceDataReceivedHandler _OnInstrumentComm;

        //communication field
        private Thread SyncDataUploadThread;
        /// <summary>
        /// Written by InitializeCommunication and read by Open. Open throws
        /// MissingCommSettingException while this is still null.
        /// </summary>
        private CommSettings _CommSettings;
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;
        /// <summary>
        /// Both serial and network connections are offered to the host, with serial reported as the
        /// default mode.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { CommunicationMode.Network, CommunicationMode.SerialPort };
        private string MemoryStr = string.Empty;

        /// <summary>
        /// No connection is made here. InitializeCommunication and Open must follow before any
        /// member can talk to the hardware.
        /// </summary>
        public EvraRio()
        {
            // Serial settings saved under the "EvraRio" key are the defaults until
            // InitializeCommunication supplies others.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("EvraRio");
            ISolutionDeviceInterface = this;
        }

        #region ISolutionDevice implement
        List<ISolutionDevice> ISolutionDevice.ISubDevices { set { _ISubDevices = value; } get { return _ISubDevices; } }
        ISolutionDevice ISolutionDevice.HostDevice { set { _HostDevice = value; } get { return _HostDevice; } }
        /// <summary>
        /// Test mode always reports the device as present. Otherwise the driver is queried, so Open
        /// must already have run.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;
                return _DeviceCommInstance.IsExist();
            }
        }

        string ISolutionDevice.DeviceID
        {
            get
            {
                return "EvraRio";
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
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return string.Empty;
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// Returns an empty string in test mode or when the driver's response is not marked
        /// correct, so callers cannot tell a failed read from a blank type string.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return string.Empty;
                iResponse<string> res = _DeviceCommInstance.GetDevType();
                if (res.IsCorrect)
                {
                    return res.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Follows the same rule as GetDeviceType: the version text is returned only when the
        /// response is marked correct, and an empty string otherwise.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return string.Empty;
                var version = _DeviceCommInstance.GetVersion();
                if (version.IsCorrect)
                {
                    return version.Result;
                }
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        /// <summary>
        /// Locking maps to OpenCloseState.Close and unlocking maps to Open. When there is no
        /// connected driver, nothing is sent and the call still reports success.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                if ((_DeviceCommInstance != null) && (_DeviceCommInstance.Connected == true))
                {
                    var result = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                    if (result.IsCorrect) return true;
                    return false;
                }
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

        /// <summary>
        /// Only the serial and network modes build settings; any other mode leaves the previous
        /// CommSettings in place. Parse failures and other exceptions are logged instead of thrown,
        /// which also leaves the earlier settings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (SystemTestDevice.IsTestMode) return;
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    // Line settings from the configuration replace the defaults loaded in the
                    // constructor only when they are supplied. The port name always comes from
                    // config.SerialPort.
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                                                                                          _SerialPortConfig.Baudrate,
                                                                                          _SerialPortConfig.DataBits,
                                                                                          _SerialPortConfig.StopBits,
                                                                                          _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on malformed text, and the catch below
                    // logs that case.
                    ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress),
                                                                                    int.Parse(config.Port), true, 10000);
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

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice implement
        /// <summary>
        /// Stored by SetDeviceAddress and returned by DeviceAddress, yet SupportDeviceAddress
        /// reports false and nothing else in this class reads it.
        /// </summary>
        private int _DeviceAddress = 0xFF;
        int IDevice.DeviceAddress { get { return _DeviceAddress; } }
        bool IDevice.SupportDeviceAddress { get { return false; } }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        BaseDevice IDevice.DeviceCommInstance { get { return _DeviceCommInstance; } }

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
        /// Unlike Enabled, this checks for a missing driver, so it can be queried before Open and
        /// then reports false.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                if (_DeviceCommInstance == null) return false;
                else
                    return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// Outside test mode both accessors go straight to the driver, so they need a prior Open.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                else
                    return _DeviceCommInstance.Enabled;
            }
            set
            {
                if (SystemTestDevice.IsTestMode) return;
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// The settings check sits before the try block, so missing settings surface as an
        /// exception, while driver failures are logged and return false. A driver that is still
        /// connected is closed first, so reopening does not leave two drivers holding the port. The
        /// new driver retries each exchange according to RetryCount.
        /// </summary>
        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode) return true;
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if ((_DeviceCommInstance != null) && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new CComm.EvraRio(ISolutionDeviceInterface.CommSettings);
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

        /// <summary>
        /// Closes the current driver but keeps the reference, so Online then reflects the driver's
        /// Connected state.
        /// </summary>
        void IDevice.Close()
        {
            if (SystemTestDevice.IsTestMode) return;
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

        public bool IsStandaloneDevice
        {
            get { return false; }
        }
        /// <summary>
        /// The flag is set before subscribing, so the first DataReceived callback already passes
        /// the IsASyncReceived guard. This needs an opened driver, because it subscribes on the
        /// driver's underlying comm object.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// The three guards drop callbacks while the device is disabled, after the handler has been
        /// unregistered, or while an earlier callback is still marked as in progress. The finally
        /// block clears the in-progress flag, so an exception cannot leave later callbacks blocked.
        /// </summary>
        void CommInstance_DataReceived()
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

        #endregion

        /// <summary>
        /// Unsubscribes before clearing the flag, so a callback that arrives in between is still
        /// dropped by the IsASyncReceived guard.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        /// <summary>
        /// Disposes the driver's underlying comm object rather than the driver itself. Outside test
        /// mode this needs a prior Open.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SystemTestDevice.IsTestMode) return;
            _DeviceCommInstance.CommInstance.Dispose();
        }





        #region ITemperatureGauge impl
        /// <summary>
        /// Serves as the test-mode target and starts at 25. SetTargetTemperature overwrites it in
        /// test mode, and simulated readings are centred on it.
        /// </summary>
        private double temperatureValue = 25;
        /// <summary>
        /// The unit in which readings, set points and ranges are returned. Values from the device
        /// are in Celsius and get converted to this unit. Only SetTargetTemperature changes it.
        /// </summary>
        private Selbera.Domain.Unit temperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C;
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                // Simulated reading: NextDouble() - 0.5 lies in [-0.5, 0.5), so with a target of
                // 25 the result falls between 24.5 and 25.5, rounded to three decimals, for
                // example 24.873.
                if (SystemTestDevice.IsTestMode) return new Temperature(Math.Round(temperatureValue + ran.NextDouble() - 0.5, 3), temperatureUnit);
                var temp = _DeviceCommInstance.GetControllerDataStatus_CurrentTemperature();
                // For example, after a target was set in Fahrenheit, a device reading of 100 °C is
                // returned as 212 °F. A failed read returns null rather than Temperature.Empty.
                if (temp.IsCorrect) return new Temperature(temp.Result, TemperatureUnit.C).ToUnit(temperatureUnit);

                return null;
            }
        }



        #endregion


        /// <summary>
        /// Fixed at -80 to 80 °C and exposed only through RatedControlRange. The public
        /// GetTemperatureRange below returns an empty range instead.
        /// </summary>
        private TemperatureRange _RatedControlRange = new TemperatureRange(-80, 80, TemperatureUnit.C);
        public TemperatureRange GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        #region ITemperatureController impl

        /// <summary>
        /// Reports success in both branches without contacting the device. Conversions keep using
        /// temperatureUnit, which only SetTargetTemperature changes.
        /// </summary>
        public bool SetTemperatureUnit(DomainUnit unit)
        {
            if (SystemTestDevice.IsTestMode) return true;
            return true;
        }

        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get { return TemperatureRange.Empty; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return false; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return false; }
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }

        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 2; }
        }

        int ITemperatureController.DefaultDisplayDecimals { get { return 2; } }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// The test-mode branch runs outside the lock and stores the value and unit exactly as
        /// given. On hardware the set point is sent in Celsius, so 212 °F goes out as 100. A second
        /// command then switches on temperature control, and its result becomes the return value. A
        /// rejected set point returns false and leaves temperatureUnit unchanged. Once the set
        /// point is accepted, the unit is stored whether or not the control-mode command succeeds.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Temperature temperature)
        {
            if (SystemTestDevice.IsTestMode)
            {
                temperatureValue = temperature.Value;
                temperatureUnit = temperature.Unit;
                return true;
            }
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetTargetTemperature(temperature.ToUnit(Selbera.Domain.Thermology.TemperatureUnit.C).Value);
                if (result.IsCorrect)
                {
                    iResponse getRes = _DeviceCommInstance.SetTemperatureControlMode(true);
                    temperatureUnit = temperature.Unit;
                    return getRes.IsCorrect;
                }
                return false;
            }
        }

        /// <summary>
        /// Because SupportReadControlStatus is false, the state is always reported as Controlling
        /// and IsStable as false; only the measured value comes from the device. A failed read
        /// returns null.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                // Like GetTemperature, test mode returns a simulated reading around the last target.
                if (SystemTestDevice.IsTestMode) return new TemperatureControllerProcessValue { ControlState = ControllingTemperatureState.Controlling, MeasureTemperature = new Temperature(Math.Round(temperatureValue + ran.NextDouble() - 0.5, 3), temperatureUnit), IsStable = false };
                var temp = _DeviceCommInstance.GetControllerDataStatus_CurrentTemperature();
                if (temp.IsCorrect)
                {
                    TemperatureControllerProcessValue processValue = new TemperatureControllerProcessValue();
                    processValue.ControlState = ControllingTemperatureState.Controlling;
                    processValue.MeasureTemperature = new Temperature(temp.Result, TemperatureUnit.C).ToUnit(temperatureUnit);
                    processValue.IsStable = false;
                    return processValue;
                }
                return null;
            }
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                // Returns the stored target exactly, with no simulated noise, unlike the test-mode
                // readings.
                if (SystemTestDevice.IsTestMode) return new Temperature(temperatureValue, temperatureUnit);
                var result = _DeviceCommInstance.GetTargetTemperature();
                // A failed read returns an empty temperature instead of one built from an invalid
                // Result.
                if (!result.IsCorrect) return Temperature.Empty;
                return new Temperature(result.Result, TemperatureUnit.C).ToUnit(temperatureUnit);
            }
        }


        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        /// <summary>
        /// Returns true only when the driver marks the measure-mode command response as correct.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var res = _DeviceCommInstance.SetMeasureMode();
                if (res.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion
        #region ITemperatureField
        /// <summary>
        /// These two virtual hooks let a derived device report a different field type or a fixed
        /// range without reimplementing the ITemperatureField members.
        /// </summary>
        protected virtual TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.DryField;
        }
        protected virtual bool GetIsFixedTemperatureRange()
        {
            return false;
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get
            {
                return GetIsFixedTemperatureRange();
            }
        }

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get
            {
                return GetTemperatureFieldType();
            }
        }
        /// <summary>
        /// Runs without taking _lock and returns an empty range before Open. The unit string comes
        /// from the device and is parsed before conversion; for example, -30 to 150 reported in C
        /// becomes -22 to 302 when temperatureUnit is Fahrenheit.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            if (_DeviceCommInstance != null)
            {
                // The device supplies its own range and unit string. The range is converted to the
                // current display unit. A failed read returns an empty range.
                var resRange = _DeviceCommInstance.GetRange();
                if (!resRange.IsCorrect) return TemperatureRange.Empty;
                return new TemperatureRange(resRange.Result.TemperatureLower, resRange.Result.TemperatureUpper, Selbera.Domain.Unit.Parse(resRange.Result.TemperatureUnit))
                    .ToUnit(temperatureUnit);
            }
            else
            {
                return TemperatureRange.Empty;
            }
        }

        /// <summary>
        /// Issues the same GetRange query as GetTemperatureFieldRatedRange, so the set-point range
        /// always equals the rated range the device reports.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            if (_DeviceCommInstance != null)
            {
                var resRange = _DeviceCommInstance.GetRange();
                if (!resRange.IsCorrect) return TemperatureRange.Empty;
                return new TemperatureRange(resRange.Result.TemperatureLower, resRange.Result.TemperatureUpper, Selbera.Domain.Unit.Parse(resRange.Result.TemperatureUnit))
                    .ToUnit(temperatureUnit);
            }
            else
            {
                return TemperatureRange.Empty;
            }
        }


        #endregion
    }
}
