/*
 * Connects a thermostatic bath, over a serial port or a network socket, to the Cal2 device
 * interfaces. It passes temperature reads and set-point writes to a Selbera.Comm BelnoRio
 * communication object. InitializeCommunication must run before Open, because Open builds a new
 * comm instance from the CommSettings it stores. Most device exchanges run under one shared lock
 * so that requests do not interleave. When SystemTestDevice.IsTestMode is set, several members
 * return fixed or random values without touching the hardware. The controller, gauge and field
 * views share one rated range of -90 to 300 °C.
 */
namespace Cal2.Device.BelnoRio
{
    using Cal2;
    using Cal2.Device.Base;
    using Cal2.Device.Base.Attributes;
    using Cal2.Device.Base.DeviceInfo;
    using Cal2.Device.Base.ErrorMessage;
    using Cal2.Device.Communications;
    using Cal2.Device.Interfaces;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Temperatures;
    using Cal2.Exceptions;
    using Cal2.MetrologyBase.Temperatures;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Net;
    using System.Threading;
    using Selbera.Comm.Core;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.BelnoRio;
    using Selbera.Domain.Thermology;
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
    using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

    /// <summary>
    /// Every interface member is implemented explicitly, so callers must go through an interface
    /// reference. The class reaches its own members the same way, through ISolutionDeviceInterface.
    /// </summary>
    [ConfigurableDevice("6530")]
    public class BelnoRio : ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureGauge, ITemperatureField, ITemperatureReference
    {
        #region Device

        #region     -   Members

        /// <summary>
        /// Holds this object typed as ISolutionDevice, because explicitly implemented members such
        /// as CommSettings, Enabled and DeviceCommInstance cannot be reached through this directly.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;
        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// This initial value is replaced by the loaded configuration in the constructor.
        /// InitializeCommunication may replace it again when its configuration carries port
        /// settings.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        Thread SyncDataUploadThread;

        CommSettings _CommSettings;
        /// <summary>
        /// Stays null until Open constructs it. IsExist, GetDeviceCode and GetDeviceVersion catch
        /// every exception, so while it is null they return false or an empty string.
        /// </summary>
        Selbera.Comm.Devices.BelnoRio.BelnoRio _DeviceCommInstance = null;
        /// <summary>
        /// Serializes request/response exchanges with the device, so two callers cannot send
        /// commands over the same comm instance at once.
        /// </summary>
        readonly object _lock = new object();
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("RrzThermostaticBath");

        public BelnoRio()
        {
            ISolutionDeviceInterface = this;
            // Loads the serial settings saved under the name "BelnoRio". InitializeCommunication
            // uses them as defaults when its configuration supplies no SerialPortConfig.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(@"BelnoRio");
            
        }

        #endregion

        #region     ISolutionDevice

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
            // In test mode this reports presence without a device. Otherwise it asks the comm
            // instance, and any exception, including a missing instance, gives false.
            lock (_lock)
            {
                try
                {
                    if (SystemTestDevice.IsTestMode)
                    {
                        return true;
                    }

                    return _DeviceCommInstance.IsExist();
                }
                catch
                {
                    return false;
                }
            }
        }
        string ISolutionDevice.DeviceID
        {
            get { return "Kambic"; }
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
        /// <summary>
        /// Errors are never reported. ErrorMsgList builds a new collection on every read, so
        /// anything a caller adds to the returned collection is not kept.
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                try
                {
                    // Test mode returns a fixed code; outside it, the serial number comes from the
                    // device, and an empty string is returned on any exception.
                    if (SystemTestDevice.IsTestMode)
                    {
                        return "TORRANIA001254";
                    }

                    return _DeviceCommInstance.GetSN();
                }
                catch
                {
                    return "";
                }
            }
        }
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "BelnoRio";
            }
        }
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                try
                {
                    // This has no test-mode branch. Without an opened instance the exception is
                    // caught and an empty string is returned.
                    return _DeviceCommInstance.GetVersion();
                }
                catch
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// These four operations return success without sending anything to the device.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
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
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Only stored and returned through SyncReceiveInterval; nothing in this class reads it.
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


        /// <summary>
        /// The two modes listed here are the two branches InitializeCommunication handles; any
        /// other mode leaves CommSettings unchanged.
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
            get
            {
                return CommunicationMode.SerialPort;
            }
        }
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
                // In the serial branch, the configuration's port settings replace the loaded
                // defaults only when present. The port name from the configuration plus those
                // settings then form the CommSettings. Only this branch takes the device address;
                // the network branch leaves it as it was.
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                    _DeviceAddress = config.DeviceAddress;
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on malformed text, and nothing here
                    // catches that, so a bad address or port fails the call instead of leaving old
                    // settings in place.
                    SocketCommSettings setting = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    setting.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = setting;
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

        #region     -   IDevice 部分

        #region     -   IDevice   Communication

        /// <summary>
        /// Starts at 255 and changes only through the serial branch of InitializeCommunication or
        /// through SetDeviceAddress.
        /// </summary>
        int _DeviceAddress = 255;
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }
        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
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
        bool IDevice.Online
        {
            get
            {
                if (SystemTestDevice.IsTestMode)
                {
                    return true;
                }

                // Outside test mode this reports the comm instance's own connection state.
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
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }

            // This check sits outside the try block, so the MissingCommSettingException reaches
            // the caller instead of being logged and turned into false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A connected previous instance is closed before it is replaced, so its port or
                // socket is released. A new instance is built on every Open, so settings changed
                // since the last Open take effect.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Devices.BelnoRio.BelnoRio(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                // Any failure while constructing or opening is logged and reported as false,
                // leaving the new, unopened instance in the field.
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {
        }
        void IDevice.Close()
        {
            // Null-safe, so Close before any Open does nothing.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.Close();
        }

        #endregion

        #region     -   IDevice   Data Receive

        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }
        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, because the handler returns at once while
            // IsASyncReceived is false.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        void CommInstance_DataReceived()
        {
            // The handler returns early unless the device is enabled, async receipt is registered,
            // and no earlier notification is still being handled. The finally block clears the
            // busy flag even when handling throws.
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
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Removing a newly built delegate works because delegate equality compares the target
            // and the method, so this removes the handler added in RegisterAsyncReceivedHandler.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion
        
        #region     -   IDisposable Members

        void IDisposable.Dispose()
        {
            // Disposes the underlying CommInstance directly, without calling Close on the device
            // wrapper.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion 
        #endregion

        #endregion

        #region ITemperatureController, ITemperatureGauge, ITemperatureField

        string MemoryStr = string.Empty;

        /// <summary>
        /// Shared by ITemperatureController.RatedControlRange,
        /// ITemperatureGauge.GetTemperatureRange and
        /// ITemperatureField.GetTemperatureFieldRatedRange.
        /// </summary>
        TemperatureRange _RatedControlRange = new TemperatureRange(-90, 300, TemperatureUnit.C);
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                return _RatedControlRange;
            }
        }
        TemperatureRange ITemperatureController.SetPointRange
        {
            // The controller reports an empty set-point range, while ITemperatureField returns its
            // own fixed range of -100 to 310 °C.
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

        /// <summary>
        /// The settings are ignored and success is reported; this matches
        /// CanWriteControllingTemperature being false.
        /// </summary>
        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }
        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 3; }
        }
        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            lock (_lock)
            {
                return true;
            }
        }
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    return true;
                }

                // The Cal2 temperature becomes a Selbera domain temperature with the same value
                // and unit. Success depends only on the device response's IsCorrect.
                iResponse response = _DeviceCommInstance.SetTargetTemperature(new global::Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                return response.IsCorrect;
            }
        }
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    // Next(25, 30) gives an integer from 25 to 29, and the rounded NextDouble adds
                    // 0.00 to 1.00. For example, 27 plus 0.456 rounded to 0.46 gives 27.46 °C.
                    // Each Random is seeded from a new Guid hash, so back-to-back calls do not
                    // repeat.
                    double value = new Random(Guid.NewGuid().GetHashCode()).Next(25, 30) + Math.Round(new Random(Guid.NewGuid().GetHashCode()).NextDouble(), 2);
                    return new TemperatureControllerProcessValue()
                    {
                        ControlState = ControllingTemperatureState.Control,
                        MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(value, Selbera.Domain.Thermology.TemperatureUnit.C),
                        IsStable = false
                    };
                }

                var result = _DeviceCommInstance.GetCurrentTemperature();
                if (result.IsCorrect)
                {
                    // ControlState is always Control and IsStable is always false, because the
                    // device reading carries no control or stability status here.
                    return new TemperatureControllerProcessValue()
                    {
                        ControlState = ControllingTemperatureState.Control,
                        MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(result.Result.Value, result.Result.Unit),
                        IsStable = false
                    };
                }
                else
                {
                    // A failed read returns null, so callers must check for null.
                    // GetCurrentSetTemperature and the gauge read return Temperature.Empty
                    // instead.
                    return null;
                }
            }
        }
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    double value = new Random(Guid.NewGuid().GetHashCode()).Next(25, 30) + Math.Round(new Random(Guid.NewGuid().GetHashCode()).NextDouble(), 2);
                    return new Cal2.MetrologyBase.Temperatures.Temperature(value, Selbera.Domain.Thermology.TemperatureUnit.C);
                }

                // Reads back the target (set-point) temperature from the device, not the measured
                // one.
                var result = _DeviceCommInstance.GetTargetTemperature();
                if (result.IsCorrect)
                {
                    return new Cal2.MetrologyBase.Temperatures.Temperature(result.Result.Value, result.Result.Unit);
                }
                else
                {
                    return Temperature.Empty;
                }
            }
        }
        /// <summary>
        /// Every control state is reported as supported, whatever is passed.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    return true;
                }

                // Measure mode is entered by writing a fixed 25 °C set point. The result is true
                // only when the device accepts that write.
                iResponse response = _DeviceCommInstance.SetTargetTemperature(new global::Selbera.Domain.Thermology.Temperature(25, Selbera.Domain.Thermology.TemperatureUnit.C));
                if (response.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Uses the controller's rated range, so the gauge and controller always report the
            // same -90 to 300 °C.
            return (this as ITemperatureController).RatedControlRange;
        }
        Temperature ITemperatureGauge.GetTemperature()
        {
            if (SystemTestDevice.IsTestMode)
            {
                // Same 25.00..30.00 °C simulation as the controller path; this test-mode branch
                // does not take _lock, unlike the controller reads.
                double value = new Random(Guid.NewGuid().GetHashCode()).Next(25, 30) + Math.Round(new Random(Guid.NewGuid().GetHashCode()).NextDouble(), 2);
                return new Cal2.MetrologyBase.Temperatures.Temperature(value, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
            // Under _lock, so this exchange cannot interleave with a locked controller call on
            // the same comm instance.
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetCurrentTemperature();
                // A failed read gives Temperature.Empty, unlike the controller's process read,
                // which gives null.
                if (result.IsCorrect)
                    return new Cal2.MetrologyBase.Temperatures.Temperature(result.Result.Value, result.Result.Unit);
                else
                    return Temperature.Empty;
            }


        }
        /// <summary>
        /// The requested unit is ignored and success is returned. Readings keep the unit that the
        /// device response carries.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            return true;
        }

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get
            {
                return TemperatureFieldType.Liquid;
            }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get
            {
                // True because both field ranges come from constants and never from the device.
                return true;
            }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return _RatedControlRange;
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            // A new range object is built on each call, so callers can change it without affecting
            // later calls.
            return new TemperatureRange(-100, 310, TemperatureUnit.C);
        }
        #endregion
    }

    
}
