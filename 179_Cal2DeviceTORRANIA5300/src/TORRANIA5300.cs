/*
 * Wraps a dewpoint device behind the Cal2 device interfaces and passes dewpoint reads, setpoint
 * writes and cooling on/off commands to a CommTORRANIA5300 communication object.
 * InitializeCommunication builds the CommSettings for a serial or network link. Open then creates
 * a fresh communication object from those settings, and the dewpoint methods call through it while
 * holding _lock. Outside test mode, the dewpoint methods use _DeviceCommInstance without a null
 * check, so Open must have run first. When SystemTestDevice.IsTestMode is set, every method that
 * would reach the hardware returns early, and the dewpoint methods return simulated values around
 * a setpoint kept in the dewpoint field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Humiditys;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using CommTemperature = Selbera.Domain.Thermology.Temperature;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;
using HumidityUnit = Selbera.Domain.Thermology.HumidityUnit;
using CommTORRANIA5300 = Selbera.Comm.Devices.TORRANIA5300.TORRANIA5300;

namespace Cal2.Device.TORRANIA5300
{
    [ConfigurableDevice("6960")]
    public class TORRANIA5300 : ISolutionDevice, IDevice, IDisposable, IDewpointMeter, IDewpointReference, IDewpointController
    {
        /// <summary>
        /// Holds this as an ISolutionDevice, so code inside the class can reach explicitly
        /// implemented members such as CommSettings, which cannot be called directly on this.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private int _SyncReceiveInterval;
        private CommSettings _CommSettings;
        private bool _Enabled;
        /// <summary>
        /// The default instance here is replaced in the constructor by the configuration saved
        /// under "TORRANIA5300".
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Taken by the existence check, the device-code read and every dewpoint command, so one
        /// exchange with _DeviceCommInstance finishes before another starts. Open, Close and
        /// Dispose do not take it.
        /// </summary>
        protected object _lock = new object();
        /// <summary>
        /// Stays null until Open succeeds in creating it, and each later Open replaces it.
        /// </summary>
        protected CommTORRANIA5300 _DeviceCommInstance = null;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("TORRANIA5300");
        /// <summary>
        /// The two modes offered here match the two branches handled in InitializeCommunication.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        private Random ran = new Random();
        /// <summary>
        /// Used only in test mode: SetTargetDewpoint stores the simulated setpoint here, and the
        /// simulated readings vary around its Value.
        /// </summary>
        private Temperature dewpoint = new Temperature();

        #region constructors
        public TORRANIA5300()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("TORRANIA5300");
        }
        #endregion

        #region ISolutionDevice members
        string ISolutionDevice.DeviceID
        {
            get { return "TORRANIA5931"; }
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

        /// <summary>
        /// In test mode the device always reports as present. Before Open it reports false, and
        /// afterwards it asks the communication object.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;
                if (_DeviceCommInstance == null) return false;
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
            // Builds a new collection on each call, so anything added to a returned collection is
            // not seen by the next caller.
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// Returns an empty string in test mode or before Open; otherwise returns the serial number
        /// read from the device.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return string.Empty;
                if (_DeviceCommInstance == null) return string.Empty;
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            return "TORRANIA5931";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// This method and the ones below it report success without sending anything to the device.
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

        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }

        /// <summary>
        /// Does nothing; readings are taken only on demand through the dewpoint methods.
        /// </summary>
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
            // In test mode CommSettings stays unset, which is harmless because Open also returns
            // early in test mode.
            if (SystemTestDevice.IsTestMode) return;
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A config without its own serial settings keeps the ones loaded in the
                // constructor, so baud rate, data bits, stop bits and parity still come from the
                // saved "TORRANIA5300" configuration.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on a malformed address or port, and this
                // method does not catch that, so the exception reaches the caller.
                SocketCommSettings settings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                // The connection is retried up to this many times before it fails.
                settings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = settings;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Reports true only for the three dewpoint interfaces the class implements; any other
            // type, including IDevice, gives false.
            if (type == typeof(IDewpointMeter) || type == typeof(IDewpointReference) || type == typeof(IDewpointController)) return true; else return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice members
        int IDevice.DeviceAddress
        {
            // The address is fixed, and SetDeviceAddress below ignores its argument, matching
            // SupportDeviceAddress being false.
            get { return 255; }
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
            // Builds a new ConSTBaseDevice from the current CommSettings on every get, separate
            // from the instance that Open creates.
            get { return new ConSTBaseDevice(((IDevice)this).CommSettings); }
        }

        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get { return true; }
        }

        bool IDevice.Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>
        /// The missing-settings exception is thrown before the try block, so it reaches the caller.
        /// Any failure while creating or opening the connection is logged and returned as false.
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
                // Closing a still-connected instance first releases the previous connection before
                // a new one is made, so calling Open twice does not leave the old port or socket
                // held.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new CommTORRANIA5300(ISolutionDeviceInterface.CommSettings);
                // Lets each command be retried twice by the communication object.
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
            if (SystemTestDevice.IsTestMode) return;
            // The instance is kept after closing, so IsExist and GetDeviceCode still call through
            // it rather than reporting a missing device.
            if (_DeviceCommInstance != null) _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return false; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return false; }
        }

        public bool IsStandaloneDevice
        {
            get { return true; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }
        #endregion

        void IDisposable.Dispose()
        {
            if (SystemTestDevice.IsTestMode) return;
            if (_DeviceCommInstance != null)
            {
                // Disposes the underlying transport held by the communication object, not the
                // communication object itself.
                IDisposable comm = _DeviceCommInstance.CommInstance;
                if (comm != null) comm.Dispose();
            }
        }

        #region dewpoint members
        DewDataInfo IDewpointMeter.GetDewDataInfo()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    // Relative humidity is random in 0 to 100. Temperature falls in 19.5 to 20.5
                    // °C, because NextDouble is in [0, 1) and 0.5 is subtracted. Dewpoint lies
                    // within ±0.5 of the stored setpoint; for example, a setpoint of -10 gives
                    // readings from -10.5 up to -9.5.
                    return new DewDataInfo()
                    {
                        RelativeHumidity = new Humidity(ran.NextDouble() * 100d, HumidityUnit.RH),
                        CurrentTemperature = new Temperature(20d + ran.NextDouble() - 0.5, TemperatureUnit.C),
                        DewPointTemperature = new Temperature(dewpoint.Value + ran.NextDouble() - 0.5, TemperatureUnit.C)
                    };
                }
                iResponse<CommTemperature> response = _DeviceCommInstance.GetCurDew();
                if (response.IsCorrect)
                {
                    // Only the dewpoint is filled from the device; RelativeHumidity and
                    // CurrentTemperature keep their defaults. A failed response gives null rather
                    // than an exception.
                    DewDataInfo info = new DewDataInfo();
                    info.DewPointTemperature = new Temperature(response.Result.Value, response.Result.Unit);
                    return info;
                }
                return null;
            }
        }

        public bool SetTargetDewpoint(Temperature temperature)
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    // The simulated readings later use dewpoint.Value with the unit C, whatever
                    // unit this setpoint carried.
                    dewpoint = temperature;
                    return true;
                }
                iResponse response = _DeviceCommInstance.SetTargetDewpoint(new CommTemperature(temperature.Value, temperature.Unit));
                if (response.IsCorrect)
                {
                    // Cooling is switched on only after the setpoint is accepted. The returned
                    // value comes from the last command sent, so it is false if either step fails.
                    response = _DeviceCommInstance.SetCoolStatus(true);
                }
                return response.IsCorrect;
            }
        }

        public Temperature GetTargetDewpoint()
        {
            lock (_lock)
            {
                // Returns the stored setpoint object itself, without the random offset used for
                // current readings.
                if (SystemTestDevice.IsTestMode) return dewpoint;
                iResponse<CommTemperature> response = _DeviceCommInstance.GetTargetDew();
                if (response.IsCorrect)
                {
                    return new Temperature(response.Result.Value, response.Result.Unit);
                }
                return null;
            }
        }

        public Temperature GetCurrentDewpoint()
        {
            lock (_lock)
            {
                // Same ±0.5 spread around the setpoint as the dewpoint in GetDewDataInfo.
                if (SystemTestDevice.IsTestMode) return new Temperature(dewpoint.Value + ran.NextDouble() - 0.5, TemperatureUnit.C);
                iResponse<CommTemperature> response = _DeviceCommInstance.GetCurDew();
                if (response.IsCorrect)
                {
                    return new Temperature(response.Result.Value, response.Result.Unit);
                }
                return null;
            }
        }

        public TemperatureRange GetDewpointRange()
        {
            // No range limits are reported, so callers get TemperatureRange.Empty rather than a
            // bounded range.
            return TemperatureRange.Empty;
        }

        public bool StandbyDewpointControl()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;
                // Standby only switches cooling off, undoing the SetCoolStatus(true) sent by
                // SetTargetDewpoint. The stored target setpoint is not changed.
                iResponse response = _DeviceCommInstance.SetCoolStatus(false);
                return response.IsCorrect;
            }
        }
        #endregion
    }
}
