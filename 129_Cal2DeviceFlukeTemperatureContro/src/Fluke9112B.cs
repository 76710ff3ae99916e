/*
 * Adapts a temperature controller directly onto the device interfaces by wrapping a communication
 * object, with no base class. InitializeCommunication turns a configuration into serial or socket
 * settings. Open uses those settings to build a fresh communication instance, closing any
 * connected one first. Later queries and commands go through that instance, and most of them hold
 * one shared lock. Many interface members return fixed answers instead of asking the device, and
 * the slew-rate PWM value is only kept in a field. Members that touch the instance must follow
 * Open, because that is where the instance is created.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.EurothermSeries;
using Selbera.Comm.Devices.FlukeTemperatureController;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.FlukeTemperatureController
{
    [ConfigurableDevice("6530")]
    public class Fluke9112B : ISolutionDevice, ITemperatureController, ITemperatureSlewratePWM, ITemperatureField, ITemperatureGauge
    {
        /// <summary>
        /// Holds this object typed as ISolutionDevice so the class can reach its own explicitly
        /// implemented members, such as CommSettings, Enabled and DeviceCommInstance; assigned in
        /// the constructor.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;

        public Fluke9112B()
        {
            ISolutionDeviceInterface = this;
            // Loads the serial settings stored under this adapter's identifier.
            // InitializeCommunication replaces them only when the configuration carries its own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Fluke9112B");
        }

        List<ISolutionDevice> _ISubDevices;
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
        /// Holds the shared lock so a presence check does not interleave with commands on the same
        /// link.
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
            get { return "Fluke9112B"; }
        }

        /// <summary>
        /// Starts with the same identifier string that DeviceID returns.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Fluke9112B");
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

        bool ISolutionDevice.HasError { get { return false; } }
        /// <summary>
        /// Each read builds a new collection, so anything a caller adds to it is not kept.
        /// </summary>
        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection(1); } }

        /// <summary>
        /// The device code is the serial number returned by GetSN.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetDeviceType();
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetVersion();
            }
        }

        /// <summary>
        /// This member and the LockKeyboard, LostTrouble and Reset members that follow report
        /// success without contacting the device.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        bool ISolutionDevice.LostTrouble() { return true; }
        bool ISolutionDevice.Reset() { return true; }

        /// <summary>
        /// Backing delegate for OnInstrumentComm; the add and remove accessors only combine and
        /// remove handlers on it.
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        /// <summary>
        /// Default of 300, readable and replaceable through the interface property.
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
        #region IDevice

        /// <summary>
        /// Default serial settings; the constructor replaces them with the loaded ones.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Stays 255 until a serial configuration sets it; a network configuration leaves it
        /// unchanged.
        /// </summary>
        int _DeviceAddress = 255;

        string MemoryStr = string.Empty;

        /// <summary>
        /// Serial port and network are the two modes InitializeCommunication acts on. Any other
        /// mode leaves CommSettings as it was.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { Cal2.Device.Communications.CommunicationMode.SerialPort, Cal2.Device.Communications.CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return Cal2.Device.Communications.CommunicationMode.SerialPort; }
        }
        /// <summary>
        /// For serial, the configuration's own serial settings win when present, otherwise the
        /// loaded ones are kept. Either way the port name comes from the configuration and the
        /// address is stored for Open. For network, the IP text and port text are parsed; for
        /// example, Port "502" becomes 502.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                _DeviceAddress = config.DeviceAddress;
            }
            else if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed text, and nothing in this
                // method catches that.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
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

        /// <summary>
        /// Returns the stored address even though SupportDeviceAddress is false. SetDeviceAddress
        /// below has an empty body, so the address changes only through InitializeCommunication.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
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
        /// Null until Open creates it; every member that dereferences it depends on that.
        /// </summary>
        Selbera.Comm.Devices.Fluke9112B _DeviceCommInstance = null;
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings _CommSettings;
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
            get { return _DeviceCommInstance.Connected; }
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

        /// <summary>
        /// The missing-settings exception is thrown before the try block, so it reaches the caller
        /// instead of becoming false. Any exception inside the try is logged and turned into false.
        /// A connected instance is closed before being replaced, while a disconnected one is simply
        /// replaced. The new instance gets the stored address and a retry count of 2.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
                throw new MissingCommSettingException("please set communication parameter before connecting");
            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new Selbera.Comm.Devices.Fluke9112B(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.SetAddress(((IDevice)this).DeviceAddress);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e); return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        /// <summary>
        /// Set to true by RegisterAsyncReceivedHandler and back to false by
        /// UnRegisiterAsyncReceivedHandler.
        /// </summary>
        bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        bool _IsHandlingAsyncMessage;

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// The flag is raised before subscribing, so the handler's IsASyncReceived check already
        /// passes for the first event.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Proceeds only when the device is enabled, async receiving is registered and no other
        /// call is already inside. The handling flag is raised for the try block and cleared in
        /// finally, even after a logged exception.
        /// </summary>
        private void CommInstance_DataReceived()
        {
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
        /// Unsubscribing with a newly built delegate works because delegates for the same method on
        /// the same target compare equal.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Disposes the communication instance's underlying CommInstance.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        /// <summary>
        /// Taken by the presence, identity, display, control, measure-mode, PWM and gauge-read
        /// members. Open, Close, Online, Enabled and SetTemperatureUnit use the instance without
        /// it.
        /// </summary>
        object _lock = new object();

        /// <summary>
        /// 获取控制温度设备的额定温度范围
        /// </summary>
        /// 
        TemperatureRange ITemperatureController.RatedControlRange
        {
            // Backed by the field at the end of the class, 0 to 1100 °C; the gauge's
            // GetTemperatureRange returns the same object.
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                //9112B has no setpoint
                return TemperatureRange.Empty;
            }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return false; }
        }
        /// <summary>
        /// Reading control status is the only capability reported as supported. Setting a control
        /// rate, using an external control temperature and writing the controlling temperature are
        /// all reported as unsupported.
        /// </summary>
        bool ITemperatureController.SupportReadControlStatus
        {
            get { return true; }
        }

        /// <summary>
        /// Support External Temperature Value
        /// </summary>
        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }

        /// <summary>
        /// Reports success without storing or sending the settings.
        /// </summary>
        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }

        /// <summary>
        /// At most 2 decimals with 1 as the default. SetDisplayDecimals takes the lock and reports
        /// success without sending anything.
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 2; }
        }
        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 1; }
        }
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// ITemperatureController.SetTargetTemperature
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            // The value and unit are copied into the library's temperature type. StartControl is
            // sent only after the set point is accepted, so the result is false if either step is
            // refused.
            lock (_lock)
            {
                iResponse r = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                if (r.IsCorrect)
                {
                    r = _DeviceCommInstance.StartControl();
                    return r.IsCorrect;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// ITemperatureController.GetProcessTemperature
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            // A failed read gives null here, unlike the gauge and set-temperature readers, which
            // return Temperature.Empty. A successful read is always reported with state
            // Controlling.
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> r = _DeviceCommInstance.GetCurrentTemperature();
                if (r.IsCorrect)
                {
                    TemperatureControllerProcessValue v = new TemperatureControllerProcessValue();
                    v.ControlState = ControllingTemperatureState.Controlling;
                    v.MeasureTemperature = new Temperature(r.Result.Value, r.Result.Unit);
                    v.IsStable = false;//because 9102B's "stable" achieved by stop control
                    return v;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// The current set temperature can be read even though SetPointRange reports Empty; a
        /// failed read gives Temperature.Empty.
        /// </summary>
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> r = _DeviceCommInstance.GetCurrentSetTemperature();
                if (r.IsCorrect)
                {
                    return new Temperature(r.Result.Value, r.Result.Unit);
                }
                else
                    return Temperature.Empty;
            }
        }

        /// <summary>
        /// Reports false for every state.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return false;
        }

        /// <summary>
        /// Measure mode is entered by sending Standby; the result is true only if the device
        /// accepts it.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                iResponse r = _DeviceCommInstance.Standby();
                if (r.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reported as a fluid field, unlike the dry fields in the other adapters.
        /// </summary>
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.Fluid; }
        }
        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return new TemperatureRange(0, 1100, TemperatureUnit.C);
        }

        /// <summary>
        /// The set-point range reaches 10 °C past the rated 1100 °C top, up to 1110 °C.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0, 1110, TemperatureUnit.C);
        }
        /// <summary>
        /// Starts at 100 and is only stored. SetSlewratePWM always reports success, GetSlewratePWM
        /// returns the last stored value, and neither sends anything to the device.
        /// </summary>
        double pwmValue = 100;
        bool ITemperatureSlewratePWM.SetSlewratePWM(double pwm)
        {
            lock (_lock)
            {
                pwmValue = pwm;
                return true;
            }
        }
        double ITemperatureSlewratePWM.GetSlewratePWM()
        {
            lock (_lock)
            {
                return pwmValue;
            }
        }
        /// <summary>
        /// Reported as not a standalone gauge.
        /// </summary>
        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }
        /// <summary>
        /// Goes through the controller interface on this same object, so the range is the rated
        /// control range, 0 to 1100 °C.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        /// <summary>
        /// Same device read as GetProcessTemperature, but a failed read gives Temperature.Empty
        /// here.
        /// </summary>
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> r = _DeviceCommInstance.GetCurrentTemperature();
                if (r.IsCorrect)
                    return new Temperature(r.Result.Value, r.Result.Unit);
                else
                    return Temperature.Empty;
            }
        }
        /// <summary>
        /// Passes the unit straight to the device and returns its acknowledgement without taking
        /// the lock.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return _DeviceCommInstance.SetTemperatureUnit(unit).IsCorrect;
        }
        TemperatureRange _RatedControlRange = new TemperatureRange(0, 1100, TemperatureUnit.C);
    }

}
