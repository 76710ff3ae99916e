/*
 * Exposes a DordeRia DHC2 humidity reference through the Cal2 device interfaces by passing
 * presence, serial-number and humidity queries to a Selbera.Comm DHC2 driver object. Callers first
 * run InitializeCommunication to build CommSettings from a serial or network configuration. Open
 * then creates and opens the driver from those settings, and the query members use it under one
 * shared lock. With SystemTestDevice.IsTestMode on, most members bypass the hardware with fixed
 * answers, and humidity comes from a randomly seeded generator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Device.Interfaces.Base;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Humiditys;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Device.DordeRia
{
    /// <summary>
    /// All members are explicit interface implementations, reachable only through an interface
    /// reference. The IDevice and IHygroGauge members come in through the two listed interfaces.
    /// </summary>
    public class DHC2:
        ISolutionDevice,
        IHumidityReference
    {
        #region Private member        
        /// <summary>
        /// Points at this same object as ISolutionDevice, letting the class call its own explicit
        /// members such as CommSettings, Enabled and IsHandlingAsyncMessage.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Created only if test mode is on during construction, and used only by GetHumidity's
        /// test-mode branch; otherwise it stays null.
        /// </summary>
        private Random ran;
        /// <summary>
        /// 查询DHC2
        /// </summary>
        protected Selbera.Comm.Devices.DordeRia.DHC2 _DeviceCommInstance=null;
        /// <summary>
        /// Only its baud rate, data bits, stop bits and parity feed the serial settings built in
        /// InitializeCommunication.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();            
        /// <summary>
        /// 模块支持的通讯方式
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort,
            CommunicationMode.Network
        };
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("DHC1");
        /// <summary>
        /// 设备地址
        /// </summary>
        int _DeviceAddress = 255;

        #endregion
        public DHC2()
        {            
            // Loads the config saved under the "DHC2" key in place of the empty default. Serial
            // setup uses it unless the caller passes its own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("DHC2");
            ISolutionDeviceInterface = this;

            // Four cryptographic random bytes seed the generator, so each test-mode instance
            // yields its own humidity sequence. Any Int32 from BitConverter, negative included, is
            // a valid Random seed.
            if (SystemTestDevice.IsTestMode)
            {
                var seedBytes = new byte[4];
                var rdn= new System.Security.Cryptography.RNGCryptoServiceProvider();
                rdn.GetBytes(seedBytes);
                int value = System.BitConverter.ToInt32(seedBytes, 0);
                ran=new Random(value);
            }            
        }
        #region ISolutionDevice Members
        /// <summary>
        /// Sub-device and host references are only stored and handed back here.
        /// </summary>
        List<ISolutionDevice> ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {                
                return ISubDevices;
            }
            set
            {
                ISubDevices = value;
            }
        }
        ISolutionDevice HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {                
                return HostDevice;
            }
            set
            {
                HostDevice = value;
            }
        }

        /// <summary>
        /// In test mode this answers true without hardware; otherwise it queries the driver, which
        /// must already exist through Open.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock ( _lock )
            {
                if ( SystemTestDevice.IsTestMode )
                    return true;
                return _DeviceCommInstance.IsExist();
            }
        }
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "DHC1";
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
        /// Each read returns a freshly built collection, so nothing a caller adds to it persists in
        /// the device.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return (new DeviceErrorMessageCollection(1));
            }
        }
        /// <summary>
        /// Reads the serial number through the driver after Open, or returns an empty string in
        /// test mode.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock ( _lock )
            {
                if ( SystemTestDevice.IsTestMode )
                    return string.Empty;
                return _DeviceCommInstance.GetSN();
            }
        }
        string ISolutionDevice.GetDeviceType()
        {
            lock ( _lock )
            {
                return "DHC2";
            }
        }
        string ISolutionDevice.GetDeviceVersion()
        {
            lock ( _lock )
            {
                return "DHC2";
            }
        }
        /// <summary>
        /// These members report success without any instrument traffic.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {            
            return true;
        }
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock ( _lock )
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
            lock ( _lock )
            {
                return true;
            }
        }
        event DeviceDataReceivedHandler _OnInstrumentComm;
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
        /// Kept and returned as set; nothing in this class reads it.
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
            lock ( _lock )
            {
            }
        }
        void ISolutionDevice.StopDataRecieve()
        {
            lock ( _lock )
            {
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;//真实设备，非虚拟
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
            get
            {
                return CommunicationMode.SerialPort;
            }
        }

        /// <summary>
        /// Converts a CommunicationConfiguration into the CommSettings needed by Open. Parse
        /// failures on the network address or port, or any other exception, are logged and
        /// swallowed, leaving the previous CommSettings unchanged. Test mode sets nothing, which is
        /// fine because Open returns early there.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (SystemTestDevice.IsTestMode)
                    return;

                // Modes other than serial and network leave every setting untouched.
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    // With no caller SerialPortConfig, the "DHC2" config loaded at construction
                    // supplies the line parameters, and config.SerialPort supplies the port.
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                    ((IDevice)this).SetDeviceAddress(config.DeviceAddress);
                    // The device address is updated (just above) only for serial links; network
                    // setup keeps 255 or the last value set.
                    ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(
                        config.SerialPort,
                        _SerialPortConfig.Baudrate,
                        _SerialPortConfig.DataBits,
                        _SerialPortConfig.StopBits,
                        _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    var socketCommSettings = new Selbera.Comm.Core.SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), Int32.Parse(config.Port), true, 2500);
                    // Allows four socket connect retries; the driver's RetryCount of two is set
                    // separately in Open.
                    socketCommSettings.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = socketCommSettings;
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
        #region IDevice Members
        int IDevice.DeviceAddress
        {
            get
            {
                return _DeviceAddress;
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
            _DeviceAddress = deviceAddress;
        }
        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return true;
            }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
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
        /// <summary>
        /// Reports false before the first Open instead of throwing, unlike Enabled and Close,
        /// which dereference _DeviceCommInstance directly.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (SystemTestDevice.IsTestMode)
                    return true;
                if (_DeviceCommInstance == null)
                    return false;
                else
                    return _DeviceCommInstance.Connected;
            }
        }
        bool IDevice.Enabled
        {
            get
            {
                if (SystemTestDevice.IsTestMode)
                    return true;
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }
        /// <summary>
        /// Throws MissingCommSettingException outside the try when no CommSettings exist, so the
        /// caller sees it rather than a false result. Exceptions from creating or opening the
        /// driver are logged and turn into false.
        /// </summary>
        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode)
                return true;

            if ( ( ISolutionDeviceInterface ).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A connected driver is closed here because the next line overwrites the only
                // reference to it.
                if ( _DeviceCommInstance != null && _DeviceCommInstance.Connected ) _DeviceCommInstance.Close();
                // Each successful pass builds a new driver; until the first one,
                // _DeviceCommInstance is null, and IsExist, GetDeviceCode, GetHumidity, Enabled
                // and Close would dereference it outside test mode.
                _DeviceCommInstance = new Selbera.Comm.Devices.DordeRia.DHC2(( ISolutionDeviceInterface ).CommSettings);
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex );
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {
           
        }
        void IDevice.Close()
        {
            if (SystemTestDevice.IsTestMode)
                return;
            _DeviceCommInstance.Close();
        }
        /// <summary>
        /// One flag records handler registration; the other marks a handler run in progress so
        /// overlapping runs return early.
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
        /// <summary>
        /// Goes through DeviceCommInstance.CommInstance, so Open must have created the driver.
        /// Setting the flag first means the handler's registration check passes from the first
        /// event.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ( ISolutionDeviceInterface ).DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }
        /// <summary>
        /// Leaves at once if the device is disabled, the handler is not registered, or a message is
        /// already being handled.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if ( !( ISolutionDeviceInterface ).Enabled )
                return;
            if ( !( ISolutionDeviceInterface ).IsASyncReceived ) return;
            if ( ( ISolutionDeviceInterface ).IsHandlingAsyncMessage ) return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch ( Exception ex )
            {
                Cal2Logger.Instance.Exception(ex );
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }
        /// <summary>
        /// Unsubscribes through the current driver and then clears the registration flag.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ( ISolutionDeviceInterface ).DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;// this device no need to check asynchronized message.
        }
        /// <summary>
        /// Disposes the driver's communication object only if Open created a driver, and not at all
        /// in test mode.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SystemTestDevice.IsTestMode)
                return;

            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion
        /// <summary>
        /// Guards IsExist, GetDeviceCode, GetHumidity and the other locked members against
        /// interleaved driver queries; Open, Close, Enabled and Dispose do not lock. It is
        /// initialized before the constructor runs despite its position.
        /// </summary>
        private object _lock = new object();

        #region IHygroGauge Members

        /// <summary>
        /// In test mode this yields NextDouble times 100, a value in [0, 100); for example, 0.0815
        /// becomes 8.15, passed to the one-argument Humidity constructor. Otherwise the driver's
        /// reading is copied with its own unit.
        /// </summary>
        Humidity IHygroGauge.GetHumidity()
        {
            lock ( _lock )
            {
                if ( SystemTestDevice.IsTestMode )
                    return new Humidity(ran.NextDouble()*100 );
                var current = _DeviceCommInstance.GetCurrentHumidity();
                return new Humidity ( current.Value, current.Unit );
            }
        }

        #endregion              
        string MemoryStr = string.Empty;
    }
}
