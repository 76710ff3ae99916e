/*
 * Adapts a chilled-mirror dewpoint meter to the solution's device interfaces, so it can report
 * temperature, relative humidity and dew point. Communication settings go from
 * InitializeCommunication into CommSettings. Open then builds a fresh Selbera communication object
 * from those settings, and the reading methods query that object under a shared lock. In test mode
 * all communication is skipped: presence checks succeed and readings come from a Random seeded in
 * the constructor. Many housekeeping members simply return fixed values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Security.Cryptography;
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
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Comm.Devices.DM9200;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;


namespace Cal2.Device.DM9200
{
    /// <summary>
    /// 冷镜式露点仪
    /// </summary>
    [ConfigurableDevice("6920")]
    public class DM9200 : ISolutionDevice, IDewpointMeter,ITemperatureReference,IHumidityReference, ITemperatureGauge
    {
        /// <summary>
        /// Set to this in the constructor so the class can reach its own explicitly implemented
        /// members, such as CommSettings, which is backed by _CommSettings.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        #region ISolutionDevice

        #region ISubDevices property

        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private int _SyncReceiveInterval;
        private CommSettings _CommSettings;

        string ISolutionDevice.DeviceID
        {
            get { return "DM9200"; }
        }
        #endregion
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
        /// 判断仪器是否存在
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsExist()
        {
            // Shares _lock with GetDeviceCode and the reading methods, so a presence check never
            // interleaves with another query on the same connection.
            lock (_lock)
            {
                //虚拟工程校验
                if (SystemTestDevice.IsTestMode)
                {
                    return true;
                }

                // Before Open has created the communication object, the device is reported absent
                // instead of being queried.
                if (_DeviceCommInstance == null)
                { 
                    return false;
                }

                return _DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return this._DeviceInfo; }
            set { this._DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new one-slot collection is built on each call, so no error list is kept; HasError
            // is likewise always false.
            get { return new DeviceErrorMessageCollection(1); }
        }



        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                //虚拟工程校验
                if (SystemTestDevice.IsTestMode)
                {
                    return string.Empty;
                }

                // Without an opened communication object there is no serial number to read, so an
                // empty code is returned.
                if (_DeviceCommInstance == null)
                {
                    return string.Empty;
                }

                return _DeviceCommInstance.GetSN();
            }
        }
        string ISolutionDevice.GetDeviceType()
        {
            return "DM9200";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        /// <summary>
        /// 关闭/打开设备键盘控制
        /// </summary>
        /// <param name="isLock"></param>
        /// <returns></returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        /// <summary>
        /// 仪器状态检测与恢复
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// 软件重启设备
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.Reset()
        {
            return true;
        }
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return this._SyncReceiveInterval;
            }
            set
            {
                _SyncReceiveInterval = value;
            }
        }




        /// <summary>
        /// The meter only answers requests, so there is no pushed data to start or stop.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            //仪器不支持被动发送
        }

        void ISolutionDevice.StopDataRecieve()
        {
            //仪器不支持被动发送
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        readonly ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (SystemTestDevice.IsTestMode)
            {
                return;
            }

            // For serial mode, a SerialPortConfig in config replaces the one loaded by the
            // constructor, and a null one keeps it. The port name always comes from
            // config.SerialPort.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                //串口配置
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }

                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                //网络配置
                var socketSetting = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500) { MaxConnectRetryCount = 4 };
                // IPAddress.Parse and int.Parse throw on malformed text before this assignment,
                // leaving earlier settings in place. New settings only take effect on the next
                // Open, which builds its communication object from CommSettings.
                ISolutionDeviceInterface.CommSettings = socketSetting;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// 设备可作为某种仪器
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only the temperature gauge and temperature reference roles are accepted here.
            // IDewpointMeter and IHumidityReference are implemented but answer false.
            return type == typeof(ITemperatureGauge)||type==typeof(ITemperatureReference);
        }

        /// <summary>
        /// 设备可作为设备的Host
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion
        #region IDevice

        #region protected fields 

        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        protected object _lock = new object();

        #endregion

        /// <summary>
        /// The address is fixed, and SetDeviceAddress ignores its argument, matching
        /// SupportDeviceAddress being false.
        /// </summary>
        int IDevice.DeviceAddress { get { return 0xff; } }
        bool IDevice.SupportDeviceAddress { get { return false; } }
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// 设备与上位机通信接口类的实例
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                // Builds a new ConSTBaseDevice from the current settings on every get. This is
                // separate from _DeviceCommInstance, which Open creates and the reading methods
                // use.
                return new ConSTBaseDevice(ISolutionDeviceInterface.CommSettings);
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

        /// <summary>
        /// 默认在线状态
        /// </summary>
        bool IDevice.Online { get { return true; } }

        private bool _Enabled;
        /// <summary>
        /// 默认不可用状态
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                // In test mode the device always reports enabled. The setter still stores the
                // value for use outside test mode.
                if (SystemTestDevice.IsTestMode)
                {
                    return true;
                }
                else
                {
                    return _Enabled;
                }
            }
            set { _Enabled = value; }
        }

        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }

            // Missing settings are signalled by an exception, while any failure while connecting
            // below is logged and turned into false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            // Both catch blocks log and return false, so after the settings check no exception
            // leaves Open.
            try
            {
                try
                {
                    //重建仪器
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();

                    // A new instance is created on every Open, after closing a still-connected
                    // previous one. This keeps the old connection from holding the port and
                    // applies any changed CommSettings.
                    _DeviceCommInstance = new global::Selbera.Comm.Devices.DM9200.DM9200(ISolutionDeviceInterface.CommSettings);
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

        void IDevice.OnBeforeClose()
        {
        }
        void IDevice.Close()
        {
            if (SystemTestDevice.IsTestMode)
            {
                return;
            }

            // The null-conditional call makes Close before any Open a no-op.
            _DeviceCommInstance?.Close();
        }
        /// <summary>
        /// 默认不支持异步接收
        /// </summary>
        bool IDevice.IsASyncReceived { get { return false; } }
        /// <summary>
        /// 默认不支持异步接收
        /// </summary>
        bool IDevice.IsHandlingAsyncMessage { get { return false; } }
        /// <summary>
        /// 是否为单机设备（即是否可以单独的进行检定，不由主机控制）
        /// </summary>
        public bool IsStandaloneDevice { get { return true; } }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        void IDisposable.Dispose()
        {
            if (SystemTestDevice.IsTestMode)
            {
                return;
            }
            // Only the underlying communication object of the last opened instance is disposed; if
            // Open never ran, nothing is done.
            if (_DeviceCommInstance != null)
            {
                _DeviceCommInstance.CommInstance?.Dispose();
            }
        }

        #endregion

        #region lock member

        protected global::Selbera.Comm.Devices.DM9200.DM9200 _DeviceCommInstance=null;

        #endregion

        #region private fields

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("DM9200");

        #endregion

        #region private methods
        private Random ran;
        #endregion 

        /// <summary>
        /// Loads the serial settings stored under "DM9200", so InitializeCommunication has baud
        /// rate, data bits, stop bits and parity even when its config carries none. In test mode,
        /// Random is seeded from four cryptographic bytes so instances created at the same moment
        /// produce different simulated readings. ran exists only in that case.
        /// </summary>
        public DM9200()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("DM9200");
            if (SystemTestDevice.IsTestMode)
            {
                RNGCryptoServiceProvider rngCrypto=new RNGCryptoServiceProvider() ;
                byte[] randomBytes=new byte[4];
                rngCrypto.GetBytes(randomBytes);
                int seed =BitConverter.ToInt32(randomBytes, 0);
                ran=new Random(seed);
            }
        }

        /// <summary>
        /// 获取温度，相对湿度，露点值
        /// </summary>
        /// <returns></returns>
        DewDataInfo IDewpointMeter.GetDewDataInfo()
        {
            // Uses the lock so this query does not overlap other requests on the connection.
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    // Simulated ranges are humidity [0, 100) %RH, temperature [19.5, 20.5) °C and
                    // dew point [-20, 0) °C rounded to three decimals. For example, draws of 0.25
                    // give 25 %RH, 19.75 °C and -15 °C; each field takes its own draw.
                    return new DewDataInfo()
                    {
                        RelativeHumidity = new Humidity(ran.NextDouble() * 100, HumidityUnit.RH),
                        CurrentTemperature = new Temperature(20 + ran.NextDouble() - 0.5, TemperatureUnit.C),
                        DewPointTemperature = new Temperature(Math.Round(ran.NextDouble() * 20 - 20, 3), TemperatureUnit.C)
                    };
                }

                // One GetCurrentData request supplies all three values. It relies on Open having
                // created _DeviceCommInstance. An incorrect response or a missing result yields
                // null rather than partial data.
                iResponse<DeviceCurrentInfo> dm9200Info = _DeviceCommInstance.GetCurrentData();
                if (dm9200Info.IsCorrect && dm9200Info.Result != null)
                {
                    DewDataInfo dewInfo=new DewDataInfo();
                    // Values are copied into the Cal2 metrology types with the unit the device
                    // reported, without conversion.
                    dewInfo.CurrentTemperature = new Temperature(dm9200Info.Result.CurrentTemperature.Value,dm9200Info.Result.CurrentTemperature.Unit);
                    dewInfo.DewPointTemperature = new Temperature(dm9200Info.Result.DewPointTemperature.Value, dm9200Info.Result.DewPointTemperature.Unit);
                    dewInfo.RelativeHumidity = new Humidity(dm9200Info.Result.RelativeHumidity.Value, dm9200Info.Result.RelativeHumidity.Unit);

                    return dewInfo;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取温度
        /// </summary>
        /// <returns></returns>
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    return new Temperature(20 + ran.NextDouble() - 0.5, TemperatureUnit.C);
                }

                // Makes the same full-data request as GetDewDataInfo and keeps only the current
                // temperature. It returns null when the response is not correct.
                iResponse<DeviceCurrentInfo> dm9200Info = _DeviceCommInstance.GetCurrentData();
                if (dm9200Info.IsCorrect && dm9200Info.Result != null)
                    return new Temperature(dm9200Info.Result.CurrentTemperature.Value, dm9200Info.Result.CurrentTemperature.Unit);
                return null;
            }
        }


        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // No measuring range is declared for this instrument.
            return TemperatureRange.Empty;
        }

        /// <summary>
        /// 获取湿度
        /// </summary>
        /// <returns></returns>
        Humidity IHygroGauge.GetHumidity()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    return new Humidity(ran.NextDouble()*100, HumidityUnit.RH);
                }

                // Makes the same request again and keeps only relative humidity, in the unit the
                // device reported.
                iResponse<DeviceCurrentInfo> dm9200Info = _DeviceCommInstance.GetCurrentData();
                if (dm9200Info.IsCorrect && dm9200Info.Result != null)
                    return new Humidity(dm9200Info.Result.RelativeHumidity.Value, dm9200Info.Result.RelativeHumidity.Unit);
                return null;
            }
        }
        /// <summary>
        /// Always returns true without changing anything; readings keep whatever unit the device
        /// sends.
        /// </summary>
        public bool SetTemperatureUnit(Unit unit)
        {
            return true;
        }
    }
}
