/*
 * Adapts a dewpoint instrument to the Cal2 device interfaces, so one object can act as a dewpoint
 * meter, temperature and humidity gauge, and solution device. The constructor loads default serial
 * settings, InitializeCommunication turns a CommunicationConfiguration into CommSettings, and Open
 * builds the communication-layer device object from those settings. Every reading method and most
 * device queries go through that object under a shared lock. The required order is
 * InitializeCommunication, or setting CommSettings directly, then Open, then any reading. Before
 * Open the communication object is null. Many ISolutionDevice members return fixed values and
 * never contact the instrument.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Selbera.Comm.Core;
using Cal2.Device.Base;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Exceptions;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.MetrologyBase.Humiditys;
using Selbera.Domain.Thermology;
using Cal2.Device.Base.Attributes;
using System.Collections.ObjectModel;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;


namespace Cal2.Device.MBW473
{
    [ConfigurableDeviceAttribute("6920")]
    public class MBW473 : ISolutionDevice, IDewpointMeter, ITemperatureReference, IHumidityReference, ITemperatureGauge, IHygroGauge
    {
        /// <summary>
        /// Serializes instrument queries so that multi-step reads, such as dewpoint followed by
        /// humidity, are not interleaved by another thread. Open, Close and Enabled do not take it.
        /// </summary>
        private object _lock = new object();

        public MBW473()
        {
            // Default line parameters are loaded under the "MBW473" key. InitializeCommunication
            // replaces them only when its config carries non-null serial settings.
            _SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig("MBW473");
            // Members here are explicit interface implementations, so they cannot be called on the
            // class type. This interface-typed self reference is how the class reaches its own
            // CommSettings, Enabled and async flags.
            ISolutionDeviceInterface = this;
        }

        #region ISolutionDevice成员
        private ISolutionDevice ISolutionDeviceInterface;
        List<ISolutionDevice> _ISubDevices = null;
         List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        private ISolutionDevice _HostDevice = null;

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
        /// Requires a successful Open, because the communication object stays null until then.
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
            get { return "MBW473"; }
        }

        Cal2.Device.Base.DeviceInfo.DeviceInfoBase  _DeviceInfo = new Cal2.Device.Base.DeviceInfo.DeviceInfoBase(typeof(MBW473).Name);//设备信息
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

        /// <summary>
        /// The device code is the serial number read from the instrument, not a fixed string.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// Both type and version return the fixed DeviceID, so they report the same text and never
        /// query the device.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return ((ISolutionDevice)this).DeviceID;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return ((ISolutionDevice)this).DeviceID;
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

        private DeviceDataReceivedHandler _OnInstrumentComm;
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
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Exactly two modes are offered. InitializeCommunication handles only these two, and
        /// ignores any other mode without changing CommSettings.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes =
                     new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Any exception, such as an unparsable IP address or a non-numeric port, is logged and
        /// swallowed. CommSettings then keeps its previous value, and if none was ever set, Open
        /// later throws MissingCommSettingException.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }

                    //获取设备地址，默认地址255
                    ((IDevice)this).SetDeviceAddress(config.DeviceAddress);

                    // The port name comes from the config, while baud rate, data bits, stop bits
                    // and parity come from whichever serial config survived the null check above.
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    SocketCommSettings sc = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    // Allows up to four connection retries on the socket.
                    sc.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = sc;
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


        #region IDevice 成员
        /// <summary>
        /// Stays at 0xFF (255) until InitializeCommunication or SetDeviceAddress replaces it.
        /// </summary>
        private int _DeviceAddress = 0xFF;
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

        protected Cal2.Device.Communications.SerialPortConfig _SerialPortConfig = new Cal2.Device.Communications.SerialPortConfig();

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }


        protected Selbera.Comm.Devices.MBW473.MBW473 _DeviceCommInstance = null;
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

        /// <summary>
        /// Returns false rather than throwing when Open has not yet created the communication
        /// object.
        /// </summary>
        bool IDevice.Online
        {
            get
            {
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
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Connects using the current CommSettings.
        /// </summary>
        bool IDevice.Open()
        {
            // This check sits outside the try, so the missing-settings exception reaches the
            // caller instead of being logged.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A previous instance that is still connected is closed before being replaced. A
                // new instance is built on every call, so settings changed after an earlier Open
                // take effect on reconnect.
                if (_DeviceCommInstance != null)
                {
                    if (_DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                }
                _DeviceCommInstance = new Selbera.Comm.Devices.MBW473.MBW473(ISolutionDeviceInterface.CommSettings);
                // Two retries per request; other failures during construction or Open are logged
                // and reported as false.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return false;
        }

        void IDevice.OnBeforeClose()
        {
        }

        void IDevice.Close()
        {
            // Requires Open to have run first.
            _DeviceCommInstance.Close();
        }

        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        /// <summary>
        /// The flag is set before subscribing. An event raised during subscription therefore
        /// already passes the IsASyncReceived guard in the handler.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ((ISolutionDeviceInterface.DeviceCommInstance.CommInstance)).DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// The handler returns early when the device is disabled, when async receiving was not
        /// registered, or when a message is already being handled. The last check keeps the handler
        /// from running again while it is already active.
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
                // Clearing the flag in finally ensures that a failure during handling never leaves
                // later events blocked.
                _IsHandlingAsyncMessage = false;
            }
        }
        
        /// <summary>
        /// Unsubscribes first, then clears the flag, so the handler sees IsASyncReceived true until
        /// it is detached.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ((ISolutionDeviceInterface.DeviceCommInstance.CommInstance)).DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Disposes only the underlying communication object, and assumes Open created it.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion
        private string MemoryStr = string.Empty; //设备返回的指令
        #region IDewpointMeter 成员
        /// <summary>
        /// Reads dewpoint temperature and then humidity under one lock. A 50 ms pause separates the
        /// two requests. Both responses must be correct and non-null, otherwise the result is null
        /// and a partial reading is discarded. Value and unit are carried over into the Cal2
        /// metrology types.
        /// </summary>
        DewDataInfo IDewpointMeter.GetDewDataInfo()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> tem = _DeviceCommInstance.GetCurDew();
                System.Threading.Thread.Sleep(50);
                iResponse<Selbera.Domain.Thermology.Humidity> hum = _DeviceCommInstance.GetCurHumi();

                if (tem.IsCorrect && tem.Result != null && hum.IsCorrect && hum.Result != null)
                {
                    DewDataInfo dew = new DewDataInfo();

                    dew.DewPointTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(tem.Result.Value, tem.Result.Unit);
                    dew.RelativeHumidity = new Cal2.MetrologyBase.Humiditys.Humidity(hum.Result.Value, hum.Result.Unit);
                    return dew;
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Issues one temperature query. An incorrect or empty response yields null instead of an
        /// exception.
        /// </summary>
        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> Tm = _DeviceCommInstance.GetCurTemp();
                if (Tm.IsCorrect && Tm.Result != null)
                    return new Cal2.MetrologyBase.Temperatures.Temperature(Tm.Result.Value, Tm.Result.Unit); ;
                return null;
            }
        }

        /// <summary>
        /// No range is reported. The empty range is returned regardless of device state.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return TemperatureRange.Empty;
        }

        /// <summary>
        /// Accepts any unit and reports success without sending anything to the instrument.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            return true;
        }

        /// <summary>
        /// Same pattern as the temperature read, but for the humidity query. An incorrect or empty
        /// response yields null.
        /// </summary>
        Cal2.MetrologyBase.Humiditys.Humidity IHygroGauge.GetHumidity()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Humidity> Tm = _DeviceCommInstance.GetCurHumi();
                if (Tm.IsCorrect && Tm.Result != null)
                    return new Cal2.MetrologyBase.Humiditys.Humidity(Tm.Result.Value, Tm.Result.Unit);
                return null;
            }
        }
    }
}
