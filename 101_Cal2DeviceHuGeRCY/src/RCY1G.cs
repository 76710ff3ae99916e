/*
 * Adapts a multichannel RCY-1G thermometer to the Cal2 device interfaces and exposes per-channel
 * temperature reads. The caller first runs InitializeCommunication to store serial or network
 * CommSettings, then Open, which, under the lock, replaces any earlier communication object with a
 * new one built from those settings. GetTemperature(channel) forwards the channel number to that
 * object and converts a valid reading into a Cal2 Temperature. Without an open instance it returns
 * Temperature.Empty. Most remaining ISolutionDevice and IDevice members return fixed values, and
 * calls that would change device state report success without acting.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Collections.ObjectModel;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;

using HugeRcy = Selbera.Comm.Devices.HuaGeRCY;
using Selbera.Comm.Devices.HuaGeRCY;

using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;


namespace Cal2.Device.HuGeRCY
{
    /// <summary>
    /// Besides the device interfaces, it advertises a measuring capability through
    /// IMeasuringCapability and answers type queries through AsOneTypeOf for the multichannel
    /// thermometer and temperature reference roles.
    /// </summary>
    [ConfigurableDevice("6600")]
    // RCY-1G 多通道数字式测温仪
    public class RCY1G : ISolutionDevice, IDevice, IDisposable, IMultichannelThermometer, ITemperatureReference, IMeasuringCapability
    {
        /// <summary>
        /// Points to this instance, so that explicit interface members such as CommSettings can be
        /// used from inside the class without a cast.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private int _SyncReceiveInterval;
        private CommSettings _CommSettings;
        private bool _Enabled;
        /// <summary>
        /// Default serial parameters, replaced only when InitializeCommunication receives a
        /// non-null SerialPortConfig.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Shared by Open, IsExist and GetDeviceCode, so a replacement of the communication object
        /// in Open cannot interleave with either query.
        /// </summary>
        protected object _lock = new object();
        /// <summary>
        /// Stays null until Open constructs it. Each later Open swaps in a new object.
        /// </summary>
        protected HugeRcy.RCY1G _DeviceCommInstance = null;

        #region ISolutionDevice成员
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ValriVo");
        /// <summary>
        /// Exposes one shared observable instance, so edits by any caller change what every caller
        /// sees.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        public RCY1G()
        {
            ISolutionDeviceInterface = this;
        }

        string ISolutionDevice.DeviceID
        {
            get { return "RCY-1G"; }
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

        bool ISolutionDevice.IsExist()
        {

            lock (_lock)
            {
                // Without an instance the device is reported absent rather than queried.
                if (_DeviceCommInstance == null) return false;
                else return _DeviceCommInstance.IsExist();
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
            get
            {
                // A new collection on every read, so nothing added to it is kept.
                return new DeviceErrorMessageCollection(1); // 没有错误消息列表
            }
        }

        /// <summary>
        /// Reads the serial number from the device under the lock, or gives an empty string when
        /// Open has not yet created the communication object.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                if (_DeviceCommInstance == null) return string.Empty;
                else return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            return "RCY-1G";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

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

        System.Collections.ObjectModel.ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return Communications.CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Only builds and stores settings and opens nothing. Open must still be called, and
        /// unsupported modes leave the previous CommSettings in place.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    // When the caller supplies no serial config, the last stored one (initially
                    // the default) supplies baud rate, data bits, stop bits and parity.
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                    _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                    _SerialPortConfig.StopBits,
                    _SerialPortConfig.Parity
                    );
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // Parsing the address and port can throw on bad text. The exception is not caught
                // here and reaches the caller.
                SocketCommSettings networkSetting = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                networkSetting.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = networkSetting;
            }
        }
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // AsOneTypeOf accepts only interfaces that the class implements, so callers may cast on
            // a true result.
            if (type == typeof(IMultichannelThermometer) ||
                type == typeof(Cal2.Device.Interfaces.Temperatures.ITemperatureReference))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice成员

        /// <summary>
        /// Always 255. The device does not support addressing, so SetDeviceAddress below has no
        /// effect.
        /// </summary>
        int IDevice.DeviceAddress
        {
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
            get { return _DeviceCommInstance; }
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
            // True only once Open has built an instance and that instance reports a connection.
            get { return _DeviceCommInstance != null && _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                _Enabled = value;
            }
        }

        bool IDevice.Open()
        {
            // The whole replacement runs under the lock, so IsExist and GetDeviceCode never
            // observe a half-replaced communication object.
            lock (_lock)
            {
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    // Thrown before the try, so it is not logged and not converted to false like
                    // the exceptions below.
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    // A previously connected instance is closed first, so the port or socket is
                    // released before the new object opens it.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                    _DeviceCommInstance = new HugeRcy.RCY1G(ISolutionDeviceInterface.CommSettings);
                    _DeviceCommInstance.RetryCount = 3;
                   
                    return _DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    // Construction or open failures are logged and reported as false, leaving the
                    // new, possibly unopened instance in the field.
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
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return false; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return false; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // Do nothing
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Do nothing
        }

        #endregion

        #region IDisposable成员

        /// <summary>
        /// Disposes only the comm channel beneath the device object. The device object itself stays
        /// referenced and is not closed first.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_DeviceCommInstance != null)
            {
                if (_DeviceCommInstance.CommInstance != null)
                    _DeviceCommInstance.CommInstance.Dispose();
            }
        }

        #endregion

        #region IMultichannelThermometer 成员

        /// <summary>
        /// The channel number passes to the device unchanged, with no range check here.
        /// Temperature.Empty covers a missing instance, a null or incorrect response, and an empty
        /// reading.
        /// </summary>
        Temperature IMultichannelThermometer.GetTemperature(int channel)
        {
            if (_DeviceCommInstance != null)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> result = _DeviceCommInstance.GetTemperature(channel);

                if (result != null && result.IsCorrect)
                {
                    Selbera.Domain.Thermology.Temperature temperature = result.Result;
                    if (!temperature.IsEmpty())
                    {
                        // Copies value and unit as reported, so no unit conversion happens on this
                        // path.
                        return new MetrologyBase.Temperatures.Temperature(temperature.Value, temperature.Unit);
                    }
                }
            }
            return Temperature.Empty;
        }

        PhysicalQuantity IMultichannelThermometer.GetPhysicalQuantity(int channel)
        {
            // Always Empty for every channel, whatever the device holds.
            return PhysicalQuantity.Empty;
        }

        #endregion

        #region IMeasuringCapability 成员

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Returns the ITemperatureGauge type object itself, not an instance, as the interface
            // used for display range information.
            get { return typeof(ITemperatureGauge); }
        }

        #endregion
    }
}
