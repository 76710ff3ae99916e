/*
 * Wraps the IxteLin thermohygrometer link from the Selbera comm library so the Cal2 device
 * interfaces can open it, read temperature and humidity, and report fixed device facts. The
 * constructor loads serial defaults, InitializeCommunication turns a CommunicationConfiguration
 * into CommSettings, and Open builds a fresh comm instance from those settings, so that order is
 * expected before any reading. Most reads and queries go straight to _DeviceCommInstance, while
 * many ISolutionDevice and IDevice members are fixed answers that never touch the hardware. The
 * derived class adds barometric pressure reads through the same comm instance.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Net;
using Cal2.Exceptions;
using Cal2.Device.Base;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Environment;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.Device.Communications;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.IxteLin;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Cal2.Device.IxteLin
{
    /// <summary>
    /// Zog温湿度仪设备实现类
    /// </summary>
    public class LorranoLabDSRTH : IHygrothermogroph, IEnvironmentDevice, IDevice, System.IDisposable, IHygroGauge, ISolutionDevice, ITemperatureGauge
    {
        /// <summary>
        /// 获取通讯实例
        /// </summary>
        protected Selbera.Comm.Devices.IxteLin.IxteLin _DeviceCommInstance = null;

        #region  Attribute

        /// <summary>
        /// Holds the serial parameters used to build SerialPortCommSettings; this default instance
        /// is replaced in the constructor by the configuration loaded for the "IxteLin" device ID.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        #endregion

        #region IDevice Members

        /// <summary>
        /// 此设备的地址
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                // A fixed address is reported because SupportDeviceAddress is false and
                // SetDeviceAddress ignores its argument, so callers cannot change it.
                return 0xff;
            }
        }

        /// <summary>
        /// 设备是否支持地址
        /// </summary>
        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 设置设备地址
        /// </summary>
        /// <param name="deviceAddress"></param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            return;
        }

        /// <summary>
        /// 是否支持配置USB连接端口
        /// </summary>
        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 获取通讯实例
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }

        /// <summary>
        /// 获取设置设备的通讯设置
        /// </summary>
        private CommSettings _CommSettings;

        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set
            {
                _CommSettings = value;
            }
        }

        /// <summary>
        /// 设备是否也联机状态(已经建立连接)
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                // Null-safe, so this reports false before the first Open instead of failing.
                return _DeviceCommInstance?.Connected ?? false;
            }
        }

        /// <summary>
        /// 获取设置设备是否可用
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                // Reads straight from the comm instance, so Open must have run first; it is
                // created only there.
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// 打开设备。
        /// </summary>
        /// <returns>true=成功 false=失败。</returns>
        bool IDevice.Open()
        {
            // Hygrothermogroph refers to this same instance (set in the constructor), so this
            // checks the settings produced by InitializeCommunication or the CommSettings setter;
            // the exception is thrown outside the try block and so reaches the caller rather than
            // being logged.
            if (Hygrothermogroph.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication before connecting");
            }
            try
            {
                // A still-connected previous instance is closed before the field is overwritten,
                // so reopening does not leave the old link open.
                if (_DeviceCommInstance?.Connected ?? false) _DeviceCommInstance.Close();

                // A new comm instance is built on each Open, so settings changed since the last
                // Open take effect here.
                _DeviceCommInstance = new Selbera.Comm.Devices.IxteLin.IxteLin(Hygrothermogroph.CommSettings);
                return _DeviceCommInstance.Open();
            }
            catch (System.Exception e1)
            {
                // Any failure while closing, creating or opening is logged and turned into a false
                // result.
                Cal2Logger.Instance.Exception(e1);
                return false;
            }

        }

        /// <summary>
        /// 关闭之前执行
        /// </summary>
        void IDevice.OnBeforeClose()
        {

        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        void IDevice.Close()
        {
            // Null-safe, so closing before any Open is a no-op; the instance is kept and can be
            // reopened only through Open, which replaces it.
            _DeviceCommInstance?.Close();
        }

        /// <summary>
        /// Async message
        /// </summary>
        public event DeviceDataReceivedHandler OnInstrumentComm;

        private bool _IsASyncReceived;

        /// <summary>
        /// 是否接受异步仪器推送消息
        /// </summary>
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandingAsyncMessage;
        /// <summary>
        /// 是否正在处理一条异步消息
        /// </summary>
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandingAsyncMessage; }
        }

        /// <summary>
        /// 设备ID号
        /// </summary>
        string IEnvironmentDevice.DeviceID
        {
            get { return "IxteLin"; }
        }
        #endregion

        /// <summary>
        /// new an instance
        /// </summary>
        public LorranoLabDSRTH()
        {
            // Must be set before Open, which reads the communication settings through this field.
            Hygrothermogroph = this;
            // Loads the saved serial parameters keyed by the environment device ID, so
            // InitializeCommunication has values to fall back on when no SerialPortConfig is
            // passed.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(((IEnvironmentDevice)this).DeviceID);
        }

        /// <summary>
        /// Disposing before any Open does nothing, since the comm instance is created only in Open.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            ((System.IDisposable)_DeviceCommInstance?.CommInstance)?.Dispose();
        }

        #region 公共接口

        /// <summary>
        /// 获取温湿度仪数据
        /// </summary>
        /// <param name="t"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        bool IHygrothermogroph.GetTemperatureHumidityData(out Temperature t, out Humidity h)
        {
            // Passes through to the comm instance; the out values and the success flag come from
            // it unchanged.
            return _DeviceCommInstance.GetTemperatureHumidityData(out t, out h);
        }

        #endregion

        #region IDevice 成员

        bool IEnvironmentDevice.IsExist()
        {
            return _DeviceCommInstance.IsExist();
        }

        string IEnvironmentDevice.GetDeviceCode()
        {
            string deviceName;
            // Returns the serial number read from the instrument, or an empty string when that
            // read reports failure.
            if (_DeviceCommInstance.GetSerialNumber(out deviceName))
                return deviceName;
            else
            {
                return "";
            }
        }

        void IEnvironmentDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // The passed value is taken when present; otherwise the loaded defaults stay in use.
                if (config.SerialPortConfig != null)
                {
                    // The passed configuration also replaces the stored one, so a later call
                    // without a SerialPortConfig reuses it; for example, a 19200 baud config given
                    // once stays in effect for following calls.
                    _SerialPortConfig = config.SerialPortConfig;
                }

                // Only the port name comes from config; baud rate, data bits, stop bits and parity
                // all come from the stored serial configuration.
                _CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);

            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException for malformed address or
                // port text, and any other mode leaves the previous settings untouched.
                _CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
        }
        #endregion
        #region IEnvironmentDevice 成员

        Cal2.Device.Interfaces.Environment.IHygrothermogroph Hygrothermogroph;

        /// <summary>
        /// 获取湿度
        /// </summary>
        /// <returns></returns>
        public Cal2.MetrologyBase.Humiditys.Humidity GetHumidity()
        {
            Temperature t;
            Humidity h;
            // The success flag of the read is not checked here; the reading is only converted into
            // the MetrologyBase humidity type with the same value and unit.
            this._DeviceCommInstance.GetTemperatureHumidityData(out t, out h);

            return new Cal2.MetrologyBase.Humiditys.Humidity(h.Value, h.Unit);
        }
        #endregion
        #region IDevice 成员

        string ISolutionDevice.DeviceID
        {
            get { return "IxteLin"; }
        }

        private List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        private ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        /// <summary>
        /// Named with the same "IxteLin" ID used for DeviceID and the serial configuration lookup.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("IxteLin");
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
            // No errors are kept, in line with HasError always being false.
            get { return new DeviceErrorMessageCollection(1); }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        System.Collections.ObjectModel.ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                // A new collection is built on each read, so changes a caller makes to it are not
                // kept.
                ObservableCollection<CommunicationMode> modes = new ObservableCollection<CommunicationMode>();
                modes.Add(CommunicationMode.SerialPort);
                modes.Add(CommunicationMode.Network);
                return modes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {

        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {

        }

        bool ISolutionDevice.IsExist()
        {
            // Same call as IEnvironmentDevice.IsExist; both need Open to have created the comm
            // instance.
            return _DeviceCommInstance.IsExist();
        }

        string ISolutionDevice.GetDeviceCode()
        {
            string deviceName;
            if (_DeviceCommInstance.GetSerialNumber(out deviceName))
                return deviceName;
            else
            {
                return "";
            }
        }


        string ISolutionDevice.GetDeviceType()
        {
            return string.Empty;
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }


        /// <summary>
        /// This member and the three after it report success without sending anything to the
        /// instrument.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(Cal2.Device.Base.DeviceInitializationArgument argument)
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

        void ISolutionDevice.StartPostbackData()
        {

        }

        void ISolutionDevice.StopDataRecieve()
        {

        }

        /// <summary>
        /// Same steps as IEnvironmentDevice.InitializeCommunication; both write the same fields, so
        /// they must be kept in step when either changes.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }

                _CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);

            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                _CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
        }
        /// <summary>
        /// Always false, so this device never reports itself as meeting test requirements through
        /// this check.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return false;
        }

        bool ISolutionDevice.AsOneTypeOf(System.Type type)
        {
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region ITemperatureGauge 成员

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return true; }
        }

        public Cal2.MetrologyBase.Temperatures.TemperatureRange GetTemperatureRange()
        {
            // Fixed range from -30 to 70 in Celsius, independent of the instrument.
            return new Cal2.MetrologyBase.Temperatures.TemperatureRange(-30, 70 ,Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        public Cal2.MetrologyBase.Temperatures.Temperature GetTemperature()
        {
            Temperature t;
            Humidity h;
            // In test mode the instrument is not read at all; NextDouble gives a value in [0, 1),
            // so the result lies in [0, 100) °C, for example 0.25 gives 25 °C.
            if(Cal2.Device.Base.SystemTestDevice.IsTestMode == true)
                return new Cal2.MetrologyBase.Temperatures.Temperature(new System.Random().NextDouble() * 100, Selbera.Domain.Thermology.TemperatureUnit.C);
            this._DeviceCommInstance.GetTemperatureHumidityData(out t, out h);
            // Converts the comm library's temperature into the MetrologyBase type, keeping value
            // and unit; the read's success flag is not checked.
            return new Cal2.MetrologyBase.Temperatures.Temperature(t.Value, t.Unit);
        }

        public bool SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            // Reports success without changing anything on the device.
            return true;
        }
        #endregion
    }

    /// <summary>
    /// 温湿度气压实现类
    /// </summary>
    public class LorranoLabDSRTHP : LorranoLabDSRTH, ITHBPGauge, IBarometricPressureGauge
    {
        bool ITHBPGauge.GetTHBPData(out Temperature t, out Humidity h, out Pressure bp)
        {
            // One combined read fills temperature, humidity and pressure, and its success flag is
            // returned.
            return _DeviceCommInstance.GetTemperatureHumidityBPData(out t,
                out h, out bp);
        }

        bool IBarometricPressureGauge.GetBarometricPressure(out Pressure bp)
        {
            Temperature t;
            Humidity h;
            // Uses the same combined read as GetTHBPData and discards the temperature and
            // humidity, returning only pressure and the success flag.
            return _DeviceCommInstance.GetTemperatureHumidityBPData(out t,
                out h, out bp);
        }
    }
}
