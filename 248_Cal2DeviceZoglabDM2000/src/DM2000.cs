/*
 * Adapts a DM2000 instrument to the Cal2 device interfaces by wrapping a LorranoDM2000
 * communication object that reads temperature, dew point and relative humidity.
 * InitializeCommunication turns a CommunicationConfiguration into serial or socket CommSettings.
 * Open builds a new LorranoDM2000 from those settings, and every reading is then requested through
 * that instance while holding the shared _lock. The expected order is: set the communication
 * settings, then Open, then read. Many ISolutionDevice members return fixed answers and never
 * contact the instrument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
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
using Cal2.MetrologyBase.Temperatures;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ZoglabDM2000;
using Selbera.Domain;

namespace Cal2.Device.ZoglabDM2000
{
    /// <summary>
    /// 添加硬件的类型，其中Model必须为正确的仪器型号，目前所有仪器为4位数字型号，具体可查看Gmes规则
    /// 仪器的IDN可以任意填写
    /// </summary>
    [ConfigurableDevice("6920")]
    public class DM2000 : ISolutionDevice, IDewpointMeter, ITemperatureReference, IHumidityReference, ITemperatureGauge
    {
        public DM2000()
        {
            // Explicit interface members can only be reached through an interface-typed reference,
            // so this self-reference lets the class reach its own CommSettings and other explicit
            // members.
            this.ISolutionDeviceInterface = this;
            // Serial line parameters are loaded by the key "LorranoDM2000" at construction, so the
            // port settings have defaults before any configuration arrives.
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("LorranoDM2000");
        }

        /// <summary>
        /// Points at this same object; it is assigned in the constructor and used wherever the
        /// class calls its own explicit interface members.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// 需要配置仪器相关资料,用于仪器添加界面做为显示。如果没有填写则统一显示为"Device"
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            // Uses the same key that the constructor passes to LoadSerialPortConfig.
            get { return "LorranoDM2000"; }
        }

        /// <summary>
        /// 子设备
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;

        #region ISolutionDevice Members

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
        /// 用于判断仪器是否存在，一般可以用于异常断开的检起
        /// 如果返回false，则程序会调用Interface.IDevice中的Open方法进行强制重连
        /// 开发者一般不用这个函数，框架中Interface.IDevice中的Connected是否正常已经足够用于监测连接情况
        /// </summary>
        /// <returns>如果返回false，则程序会调用Interface.IDevice中的Open方法进行强制重连</returns>
        bool ISolutionDevice.IsExist()
        {
            // Holds the same lock as the reads, so the existence check cannot interleave with a
            // request in progress. Before the first Open there is no instance and the result is
            // false, which per the summary above triggers a reconnect through Open.
            lock (_lock)
            {
                if (this._DeviceCommInstance == null) return false;
                return this._DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// This default description is used until the DeviceInfo setter replaces it.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("ValriVo");

        /// <summary>
        /// 读取仪器器件的相关说明
        /// 仪器器件的相关说明在数据库中配置
        /// </summary>
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return this._DeviceInfo; }
            set { this._DeviceInfo = value; }
        }

        /// <summary>
        /// 仪器端当前是否有错误产生
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                // Errors are never reported from the instrument; the value is fixed.
                return false;
            }
        }
        /// <summary>
        /// 返回仪器中的错误列表
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so callers never share or accumulate
            // entries.
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// 获取设备序列号
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Without an opened comm instance the serial number is an empty string rather than
                // an exception.
                if (this._DeviceCommInstance == null) return string.Empty;
                return this._DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            return "DM2000";
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }
        /// <summary>
        /// 初始化仪器
        /// </summary>
        /// <param name="argument"></param>
        /// <returns></returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Initialization, keyboard lock, lost-trouble handling and reset all report success
            // without sending anything to the instrument.
            return true;
        }
        /// <summary>
        /// 锁定键盘
        /// </summary>
        /// <param name="isLock"></param>
        /// <returns></returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// 复位
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            return true;
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm { add { _OnInstrumentComm += value; } remove { _OnInstrumentComm -= value; } }

        /// <summary>
        /// 开启数据回传
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
        }

        /// <summary>
        /// 停止数据回传
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
        }

        /// <summary>
        /// 设备是否被虚拟
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// 实验设备--设备驱动
        /// 同步接收时间间隔
        /// </summary>
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }

        private DeviceDataReceivedHandler _OnInstrumentComm;

        private int _SyncReceiveInterval;

        /// <summary>
        /// Lists exactly the two modes that InitializeCommunication handles.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };

        /// <summary>
        /// 获取支持的通信方式
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return this._commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }


        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // In serial mode a null SerialPortConfig keeps the current one, so the defaults loaded
            // in the constructor (or a previously supplied config) still provide baud rate, data
            // bits, stop bits and parity.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, this._SerialPortConfig.Baudrate, this._SerialPortConfig.DataBits, this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed text, so a bad address or port
                // fails here and not at Open. A mode other than SerialPort or Network leaves
                // CommSettings unchanged.
                var networkEntity = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                // The socket settings themselves allow up to 4 connect retries, separate from the
                // RetryCount of 3 that Open sets on the comm instance.
                networkEntity.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = networkEntity;
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// AsOneTypeOf
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only the two temperature interfaces are confirmed. IDewpointMeter and
            // IHumidityReference, which the class also implements, give false here.
            if (type == typeof(ITemperatureGauge) || type == typeof(ITemperatureReference))
                return true;
            else
                return false;
        }

        /// <summary>
        /// AsDeviceHost
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice Members

        private CommSettings _CommSettings;

        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        protected object _lock = new object();

        /// <summary>
        /// Null until the first Open; each Open replaces it. Every read and status member goes
        /// through this field.
        /// </summary>
        protected LorranoDM2000 _DeviceCommInstance = null;

        private bool _Enabled;


        int IDevice.DeviceAddress
        {
            // The address is fixed at 255 and SupportDeviceAddress is false; SetDeviceAddress
            // below ignores its argument.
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
            get
            {
                return false;
            }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return this._DeviceCommInstance;
            }
        }

        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { this._CommSettings = value; }
        }

        bool IDevice.Online
        {
            // Before the first Open there is no comm instance, so Online reports false.
            get { return this._DeviceCommInstance != null && _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get { return this._Enabled; }
            set { this._Enabled = value; }
        }
        /// <summary>
        /// 此方法的实现应当已包含重试机制。
        /// 目前方法实现对于仪器的连接状态进行了重试检测（具体情况请参考Cal2.Device.Interfaces.Base.IDevice.Open)
        /// 所以此处已不包含重试
        /// </summary>
        /// <returns></returns>
        bool IDevice.Open()
        {

            // Missing settings throw instead of returning false, and the throw sits outside the
            // try, so the exception reaches the caller rather than the logger.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // Only a still-connected instance is closed here. An instance that has lost its
                // connection is simply replaced without a Close call.
                if (this._DeviceCommInstance != null &&
                    _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // A fresh LorranoDM2000 is built on every Open from the current CommSettings, so
                // settings changed through InitializeCommunication take effect on the next Open;
                // any previous instance is closed first only if it still reports Connected.
                this._DeviceCommInstance = new LorranoDM2000(ISolutionDeviceInterface.CommSettings);
                // Set before Open so the retry count applies to the connection attempt as well as
                // to later requests.
                _DeviceCommInstance.RetryCount = 3;

                // Exceptions from building or opening the instance are logged and turned into
                // false. _DeviceCommInstance still holds the new, unconnected object, so Online
                // then reports false.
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
        /// The instance is closed but kept. Online then follows its Connected flag, and a later
        /// Open builds a fresh one.
        /// </summary>
        void IDevice.Close()
        {
            if (this._DeviceCommInstance != null)
                this._DeviceCommInstance.Close();
        }

        /// <summary>
        /// All readings are synchronous request/response calls, which is why the async handler
        /// registration methods below do nothing.
        /// </summary>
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
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }

        #endregion

        void IDisposable.Dispose()
        {
            // Only the underlying comm object is disposed; the LorranoDM2000 instance and the
            // connection state are left as they are.
            if (this._DeviceCommInstance != null)
            {
                if (this._DeviceCommInstance.CommInstance != null)
                {
                    _DeviceCommInstance.CommInstance.Dispose();
                }
            }


        }

        #region ITemperatureGauge Members


        /// <summary>
        /// Reports false as a fixed value; the device is not marked as standalone for this
        /// interface.
        /// </summary>
        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
             // Like the other reads, this one is taken under _lock; a missing connection, a
             // failed response or an empty value all give Temperature.Empty.
             lock (this._lock)
             if (this._DeviceCommInstance != null)
            {
                // Unlike GetCurrentData in the dewpoint and humidity reads, this request returns
                // only a temperature value and unit.
                var response = this._DeviceCommInstance.GetTemperature();
                if (response != null && response.IsCorrect)
                {
                    var data = response.Result;
                    if (!data.IsEmpty())
                    {
                        // The unit reported by the instrument is carried over as-is, with no
                        // conversion.
                        return new Temperature(data.Value, data.Unit);

                    }
                }
            }
            return Temperature.Empty;
        }


        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // A fixed range of -40 to 90 in the unit that Unit.Parse returns for code 1001; it is
            // not queried from the instrument.
            return new TemperatureRange(-40, 90, Unit.Parse(1001));
        }


        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            // No unit change is sent. Readings keep whatever unit the instrument reports, so a
            // true result does not mean the unit changed.
            return true;
        }

        #endregion

        #region IDewpointMeter Members

        DewDataInfo IDewpointMeter.GetDewDataInfo()
        {
            lock (this._lock)
            {
                // A single GetCurrentData request supplies all three values, so temperature, dew
                // point and humidity come from the same sample. The call dereferences
                // _DeviceCommInstance directly, so Open must have run first.
                var response = this._DeviceCommInstance.GetCurrentData();
                if (response.IsCorrect && response.Result!=null)
                {
                    // Copies each value and unit into new Cal2 metrology objects so callers do not
                    // hold the comm layer's result types.
                    DewDataInfo Info = new DewDataInfo();
                    Info.CurrentTemperature = new Temperature(response.Result.CurrentTemperature.Value,response.Result.CurrentTemperature.Unit);
                    Info.DewPointTemperature = new Temperature(response.Result.DewPointTemperature.Value, response.Result.DewPointTemperature.Unit);
                    Info.RelativeHumidity = new Humidity(response.Result.RelativeHumidity.Value, response.Result.RelativeHumidity.Unit);
                    return Info;
                }
                // A failed or empty response gives null here, whereas GetTemperature gives
                // Temperature.Empty in the same case.
                return null;
            }
        }

        #endregion

        #region IHygroGauge Members

        Humidity IHygroGauge.GetHumidity()
        {
            lock (this._lock)
            {
                // Sends the same full-data request as GetDewDataInfo and keeps only the relative
                // humidity. It returns null on failure and likewise needs a prior Open.
                var response = this._DeviceCommInstance.GetCurrentData();
                if (response.IsCorrect && response.Result != null)
                    return new Humidity(response.Result.RelativeHumidity.Value, response.Result.RelativeHumidity.Unit);
                return null;
            }
        }

        #endregion


        /// <summary>
        /// This public method is separate from the explicit ITemperatureGauge member; both return
        /// true without changing anything.
        /// </summary>
        public bool SetTemperatureUnit(Unit unit)
        {
            return true;
        }
    }
}
