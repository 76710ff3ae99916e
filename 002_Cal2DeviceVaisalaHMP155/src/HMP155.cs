/*
 * Adapts a Vaisala HMP155 humidity transmitter to the Cal2 device interfaces, so the calibration
 * system can read humidity from it over a serial port or a network socket. InitializeCommunication
 * turns a configuration into CommSettings. Open then builds a fresh Selbera driver instance from
 * those settings, and GetHumidity queries that instance under a shared lock. In system test mode
 * most communication steps are skipped: existence, online and enabled report true, and humidity
 * comes from a seeded random generator. Most other interface members return fixed values.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Security.Cryptography;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Device.Interfaces;
using Cal2.Device.Communications;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.MetrologyBase.Humiditys;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Comm.Devices;
using Selbera.Comm.Core;
using Cal2.Exceptions;

namespace Cal2.Device.VaisalaHMP155
{
    public class HMP155 : ISolutionDevice
        , IHumidityReference
        , IHygroGauge
    {

        /// <summary>
        /// Points at this object, so that explicit interface members, which are only reachable
        /// through an interface reference, can call one another.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface = null;

        /// <summary>
        /// Shared by the driver queries and the identity members, so that one caller's exchange
        /// with the instrument cannot interleave with another's.
        /// </summary>
        object _lock = new object();

        #region Constructor

        public HMP155()
        {
            // Loads the stored serial settings under the "HMP155" key as defaults. A non-null
            // SerialPortConfig passed to InitializeCommunication replaces them.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("HMP155");
            ISolutionDeviceInterface = this;

            // Only test mode creates the generator. Outside test mode ran stays null, so only the
            // test-mode branch of GetHumidity may touch it.
            if (SystemTestDevice.IsTestMode)
            {
                RNGCryptoServiceProvider csp = new RNGCryptoServiceProvider();
                byte[] csprng = new byte[4];
                csp.GetBytes(csprng);
                // The four random bytes become a signed int. Random accepts any int as a seed,
                // negative ones included.
                int seed = BitConverter.ToInt32(csprng, 0);
                ran = new Random(seed);
            }
        }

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
        /// <summary>
        /// Stays null unless a host assigns a list; this class never fills it itself.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices = null;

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


        private ISolutionDevice _HostDevice = null;

        #endregion

        #region ISolutionDevice 成員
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
            get { return "HMP155"; }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("HMP155");

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so anything a caller adds to it is lost.
            // HasError is fixed at false.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Test mode has no real instrument to ask, so the device code is an empty string.
                if (SystemTestDevice.IsTestMode) return string.Empty;
                // The serial number comes from the driver, so Open must already have created
                // _DeviceCommInstance.
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "HMP155";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return "HMP155";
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

        DeviceDataReceivedHandler _OnInstrumentComm;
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

        /// <summary>
        /// Only stored and returned through SyncReceiveInterval; nothing else in this class reads
        /// it.
        /// </summary>
        private int _SyncReceiveInterval = 300;

        #endregion

        #region ISolutionDevice 成員
        /// <summary>
        /// Serial and network are the two modes InitializeCommunication handles; serial is reported
        /// as the default.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { CommunicationMode.SerialPort, CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes { get { return _commModes; } }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                // In serial mode the address is stored first, then the port settings are built.
                // Baud rate, data bits, stop bits and parity come from the loaded defaults unless
                // the configuration supplied its own SerialPortConfig.
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                    ISolutionDeviceInterface.SetDeviceAddress(config.DeviceAddress);
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // Parsing the IP address or the port string can throw, for example on a
                    // non-numeric port. The catch below then logs the error and leaves the
                    // previous CommSettings in place.
                    var socketCommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500)
                    {
                        MaxConnectRetryCount = 4,
                    };
                    ISolutionDeviceInterface.CommSettings = socketCommSettings;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the caller gets no signal here. If no
                // settings were ever stored, Open later throws MissingCommSettingException.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion

        #region ISolutionDevice 成員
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


        #region IDevice 成員
        int IDevice.DeviceAddress { get { return _DeviceAddress; } }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        /// <summary>
        /// 255 until SetDeviceAddress runs; the serial branch of InitializeCommunication sets it
        /// from the configuration.
        /// </summary>
        private int _DeviceAddress = 255;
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

        bool IDevice.Online
        {
            get
            {
                // Before Open has created a driver the device reports offline; afterwards this
                // follows the driver's connection state.
                if (SystemTestDevice.IsTestMode) return true;
                else if (_DeviceCommInstance == null) return false;
                else return _DeviceCommInstance.Connected;
            }
        }

        bool IDevice.Enabled
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                else return this._DeviceCommInstance.Enabled;
            }
            set
            {
                if (SystemTestDevice.IsTestMode) return;
                this._DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Open Communication
        /// </summary>
        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode) return true;
            else
            {
                // Open has a precondition: InitializeCommunication or the CommSettings setter must
                // have stored settings first.
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    // A connected earlier driver is closed before it is replaced, so two instances
                    // never hold the same connection.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                    _DeviceCommInstance = new Selbera.Comm.Devices.VaisalaHMP155.HMP155(
                        ISolutionDeviceInterface.CommSettings);
                    // The driver may retry a failed exchange up to this many times; the count only
                    // applies to the new instance.
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    // Any failure while building or opening the driver is logged and reported as
                    // false instead of thrown.
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            if (SystemTestDevice.IsTestMode) return;
            // Close needs the driver that Open created.
            _DeviceCommInstance.Close();
        }

        CommSettings _CommSettings;
        #endregion

        #region Sync Receive
        /// <summary>
        /// _IsASyncReceived records whether the handler is registered; _IsHandlingAsyncMessage
        /// blocks re-entry while one event is being processed.
        /// </summary>
        bool _IsASyncReceived = false;
        bool _IsHandlingAsyncMessage = false;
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

        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            // Requires an opened driver, because the subscription goes through the driver's
            // CommInstance.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Async main function!!!
        /// </summary>
        void CommInstance_DataReceived()
        {
            // The handler returns early if the device is disabled, the handler is not registered,
            // or an earlier event is still being handled.
            if (!ISolutionDeviceInterface.Enabled) return; // skip it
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
                // Clearing the flag in finally means an exception cannot leave later events
                // blocked.
                _IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A new delegate built from the same target and method compares equal to the
            // registered one, so this removes the subscription that RegisterAsyncReceivedHandler
            // added.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }

        #endregion
        void IDisposable.Dispose()
        {
            if (SystemTestDevice.IsTestMode) return;
            // Nothing is disposed when Open never created a driver.
            if (_DeviceCommInstance == null) return;
            _DeviceCommInstance.CommInstance.Dispose();
        }
        protected Cal2.Device.Communications.SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        protected Selbera.Comm.Devices.VaisalaHMP155.HMP155 _DeviceCommInstance = null;
        string MemoryStr = string.Empty;
        private Random ran;

        Humidity IHygroGauge.GetHumidity()
        {
            lock (_lock)
            {
                // NextDouble lies in [0, 1), so the test value lies in [0, 100); for example 0.42
                // gives 42, built with Humidity's single-value constructor.
                if (SystemTestDevice.IsTestMode) return new Humidity(ran.NextDouble() * 100);
                // The driver returns a result wrapper. When IsCorrect is false the method returns
                // null, so callers must check for null before using the reading.
                var retino = this._DeviceCommInstance.GetHumidity();
                if (retino.IsCorrect)
                {
                    var humnum = retino.Result;
                    // Both the value and the unit are taken from the driver's reading.
                    return new Humidity(humnum.Value, humnum.Unit);
                }
                else return null;
            }
        }
    }
}
