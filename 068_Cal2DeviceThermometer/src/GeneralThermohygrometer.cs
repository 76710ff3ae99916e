/*
 * Presents a thermohygrometer as a device that does no real communication. Every lifecycle call
 * (initialize, open, reset, lock keyboard) succeeds at once, and the device reports itself online,
 * virtual and error-free. Identity queries return a fixed ID or empty strings. The temperature,
 * humidity and dew-point readers return NaN in their proper unit unless the private test-mode flag
 * is set; in that case they return random values near 20 °C, 50 %RH and 10 °C. Host, sub-devices,
 * device info, comm settings, the enabled flag and the sync interval are only stored and handed
 * back, and none of them changes what the readers return. Apart from GetDewDataInfo, every member
 * is an explicit interface implementation, so callers reach it through an interface reference.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.Device.Thermometer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Selbera.Comm.Devices;
    using Cal2.Device.Base.ErrorMessage;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Communications;
    using Selbera.Domain.Thermology;
    using Cal2.Device.Interfaces.Temperatures;
    using Cal2.Device.Base.Attributes;
    using Cal2.Device.Interfaces.Thermohygrometer;
    using Cal2.MetrologyBase.Humiditys;
    using Cal2.Device.Interfaces;
    using Selbera.Comm.Core;
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
    using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
    using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;

    /// <summary>
    /// 温度计，此类用于6940及其他类型
    /// </summary>
    [ConfigurableDevice("6940")    //此处是为了通用性特别保留的字串，请勿修改
    ]
    public class GeneralThermohygrometer : Cal2.Device.Interfaces.Base.ISolutionDevice, Cal2.Device.Interfaces.Base.IDevice, IDisposable, Cal2.Device.Interfaces.Temperatures.ITemperatureReference, Cal2.Device.Interfaces.Thermohygrometer.IHumidityReference, Cal2.Device.Interfaces.Thermohygrometer.IDewpointReference, Cal2.Device.Interfaces.Temperatures.ITemperatureGauge, Cal2.Device.Interfaces.Thermohygrometer.IHygroGauge, Cal2.Device.Interfaces.Thermohygrometer.IDewpointMeter, Cal2.Device.Interfaces.IMeasuringCapability
    {
        /// <summary>
        /// Chooses between random and NaN readings in GetTemperature, GetHumidity and
        /// GetDewDataInfo; it starts false and is only read in those three methods.
        /// </summary>
        private bool IsTestMode = false;

        public GeneralThermohygrometer()
        {
        }

        #region ISolutionDevice Members

        /// <summary>
        /// 获取或设置设备的ID
        /// 此ID与具体的基准无关，只与产品型号等相关联
        /// 例如，两只6940湿度/温度计，其ID相同
        /// </summary>
        string Cal2.Device.Interfaces.Base.ISolutionDevice.DeviceID
        {
            // The same fixed string for every instance, and the same text used to build the
            // default DeviceInfoBase below.
            get { return "GeneralThermometer"; }
        }

        /// <summary>
        /// Has no initializer, so the getter returns null until a caller assigns a list.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;

        /// <summary>
        /// 获取或设置子设备列表
        /// </summary>
        List<Cal2.Device.Interfaces.Base.ISolutionDevice> Cal2.Device.Interfaces.Base.ISolutionDevice.ISubDevices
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
        /// Null until assigned; nothing in the class reads it.
        /// </summary>
        private Cal2.Device.Interfaces.Base.ISolutionDevice _HostDevice;

        /// <summary>
        /// 获取或设置宿主设备
        /// </summary>
        Cal2.Device.Interfaces.Base.ISolutionDevice Cal2.Device.Interfaces.Base.ISolutionDevice.HostDevice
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
        /// 基准是否存在（是否挂接在主机上）
        /// </summary>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsExist()
        {
            // Reports the device as attached without probing anything.
            return true;
        }

        /// <summary>
        /// Built once per instance with the same ID string; the setter can replace it with any
        /// value, null included.
        /// </summary>
        private Cal2.Device.Base.DeviceInfo.DeviceInfoBase _DeviceInfo = new Cal2.Device.Base.DeviceInfo.DeviceInfoBase("GeneralThermometer");
        /// <summary>
        /// 获取或设置设备的信息
        /// </summary>
        Cal2.Device.Base.DeviceInfo.DeviceInfoBase Cal2.Device.Interfaces.Base.ISolutionDevice.DeviceInfo
        {
            get
            {
                return this._DeviceInfo;
            }
            set
            {
                this._DeviceInfo = value;
            }
        }
        /// <summary>
        /// 设备是否存在问题
        /// </summary>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.HasError
        {
            get
            {
                // Fixed at false, because no operation here can fail or record an error.
                return false;
            }
        }

        /// <summary>
        /// 获取设备的错误信息列表
        /// </summary>
        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection Cal2.Device.Interfaces.Base.ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is created on each read, so anything a caller adds to it is
                // lost on the next read.
                return new DeviceErrorMessageCollection(1);
            }
        }
        /// <summary>
        /// 获取设备的随机编码
        /// 此方式用于未知的产品系列
        /// </summary>
        /// <returns></returns>
        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceCode()
        {
            // Code, type and version all come back as empty strings, since no hardware is queried.
            return string.Empty;
        }

        /// <summary>
        /// 获取设备的型号
        /// 此方式用于未知的产品系列
        /// </summary>
        /// <returns></returns>
        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceType()
        {
            return string.Empty;
        }

        /// <summary>
        /// 获取设备的版本
        /// 此方式用于未知的产品系列
        /// </summary>
        /// <returns></returns>
        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// 初始化基准
        /// </summary>
        /// <param name="argument">初始化参数</param>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.InitializeDevice(Cal2.Device.Base.DeviceInitializationArgument argument)
        {
            // The initialization argument is ignored and the call always reports success.
            return true;
        }

        /// <summary>
        /// 锁定基准的键盘
        /// </summary>
        /// <param name="isLock">true=锁定键盘，false=打开键盘</param>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.LockKeyboard(bool isLock)
        {
            // No keyboard exists to lock; true is returned for either value of isLock.
            return true;
        }
        /// <summary>
        /// 基准失联时发生
        /// </summary>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// 重启基准
        /// </summary>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.Reset()
        {
            return true;
        }

        /// <summary>
        /// Backing delegate for OnInstrumentComm; add and remove only combine or strip handlers,
        /// and no code in this class invokes it.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// 获取或设置设备通讯事件绑定
        /// </summary>
        event DeviceDataReceivedHandler Cal2.Device.Interfaces.Base.ISolutionDevice.OnInstrumentComm
        {
            add { this._OnInstrumentComm += value; }
            remove { this._OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Stored and returned only; no receive loop here uses the interval.
        /// </summary>
        int _SyncReceiveInterval;
        /// <summary>
        /// 获取或设置同步接收信息的时间间隔
        /// </summary>
        int Cal2.Device.Interfaces.Base.ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return this._SyncReceiveInterval;
            }
            set
            {
                this._SyncReceiveInterval = value;
            }
        }

        /// <summary>
        /// 如果基准支持连续上送数据，则开始传送
        /// </summary>
        void Cal2.Device.Interfaces.Base.ISolutionDevice.StartPostbackData()
        {
        }

        /// <summary>
        /// 如果基准支持连续上送数据，则停止传送
        /// </summary>
        void Cal2.Device.Interfaces.Base.ISolutionDevice.StopDataRecieve()
        {
        }

        /// <summary>
        /// 基准的真伪
        /// </summary>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsVirtualed
        {
            // True, marking the device as virtual rather than a physical reference.
            get { return true; }
        }

        /// <summary>
        /// Starts empty and nothing in the class adds modes, so callers see no supported
        /// communication mode.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>();

        /// <summary>
        /// 获取基准支持的通讯模式
        /// </summary>
        ObservableCollection<CommunicationMode> Cal2.Device.Interfaces.Base.ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        /// <summary>
        /// 获取默认使用的通讯模式（如果要修改，最简单的就是重载类，在其中覆盖此属性）
        /// </summary>
        CommunicationMode Cal2.Device.Interfaces.Base.ISolutionDevice.DefaultCommMode
        {
            // NA matches the empty mode list above.
            get { return CommunicationMode.NA; }
        }

        /// <summary>
        /// The configuration is discarded, because there is no channel to set up.
        /// </summary>
        void Cal2.Device.Interfaces.Base.ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
        }
        /// <summary>
        /// 检查基准是否能适应某个测试需求（例如检查温度基准是否可以适应测量1000℃温度计），继承者需要实现此方法，本方法不是用于启动检查，而是在程序设计状态检查基准型号与程序的适应性
        /// </summary>
        /// <param name="args">测试需求</param>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsMeetTestRequirements(Cal2.Device.Base.DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Only ITemperatureGauge and ITemperatureReference give true; any other type, including
        /// the humidity and dew-point interfaces this class also implements, gives false.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(ITemperatureGauge)
                || type == typeof(ITemperatureReference))
                return true;
            return false;
        }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // Never hosts another device, whatever ID is asked for.
            return false;
        }
        #endregion

        #region IDevice Members

        /// <summary>
        /// 获取设备地址
        /// </summary>
        int Cal2.Device.Interfaces.Base.IDevice.DeviceAddress
        {
            // A fixed address of 255; SupportDeviceAddress is false and SetDeviceAddress does
            // nothing, so this value cannot change.
            get { return 255; }

        }
        /// <summary>
        /// 设备是否支持地址设置
        /// </summary>
        bool Cal2.Device.Interfaces.Base.IDevice.SupportDeviceAddress
        {
            get { return false; }

        }
        /// <summary>
        /// 设置设备的地址
        /// </summary>
        /// <param name="deviceAddress">地址值</param>
        void Cal2.Device.Interfaces.Base.IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        /// <summary>
        /// 设备是否支持USB
        /// </summary>
        bool Cal2.Device.Interfaces.Base.IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 获取或设置设备通讯实例
        /// </summary>
        Selbera.Comm.Devices.BaseDevice Cal2.Device.Interfaces.Base.IDevice.DeviceCommInstance
        {
            // Each read constructs a new ConSTBaseDevice from whatever CommSettings holds at that
            // moment, passed as is, even if it was never assigned and is still null.
            get { return new ConSTBaseDevice(((IDevice)this).CommSettings); }
        }

        Selbera.Comm.Core.CommSettings _CommSettings;
        /// <summary>
        /// 获取或设置通讯设置
        /// </summary>
        Selbera.Comm.Core.CommSettings Cal2.Device.Interfaces.Base.IDevice.CommSettings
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
        /// 判断设备是否已经连接并联机
        /// </summary>
        bool Cal2.Device.Interfaces.Base.IDevice.Online
        {
            // Always true, whether or not Open, Close or Enabled have been used.
            get { return true; }
        }

        /// <summary>
        /// Stored only; turning it off does not stop the readers from returning values.
        /// </summary>
        bool _Enabled;
        /// <summary>
        /// 判断设备是否已被用户启用
        /// </summary>
        bool Cal2.Device.Interfaces.Base.IDevice.Enabled
        {
            get
            {
                return this._Enabled;
            }
            set
            {
                this._Enabled = value;
            }
        }

        /// <summary>
        /// 打开设备
        /// </summary>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.IDevice.Open()
        {
            // Opening needs no port, so it always succeeds; OnBeforeClose and Close below are
            // empty to match.
            return true;
        }

        void Cal2.Device.Interfaces.Base.IDevice.OnBeforeClose()
        {
        }

        void Cal2.Device.Interfaces.Base.IDevice.Close()
        {
        }

        /// <summary>
        /// No asynchronous receive exists, so both flags are false and the register and unregister
        /// calls are empty.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.IDevice.IsASyncReceived
        {
            get { return false; }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.IsHandlingAsyncMessage { get { return false; } }
        void Cal2.Device.Interfaces.Base.IDevice.RegisterAsyncReceivedHandler()
        {

        }
        void Cal2.Device.Interfaces.Base.IDevice.UnRegisiterAsyncReceivedHandler()
        {

        }

        /// <summary>
        /// Holds no unmanaged or communication resources, so there is nothing to release.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #region IMeasuringCapability Members

        /// <summary>
        /// 此方法获取设备支持的设备间聚合功能定义（例如温度设备的温度传感器、压力设备中的压力传感器等）。
        /// </summary>
        System.Type Cal2.Device.Interfaces.IMeasuringCapability.DisplayRangeInfoInterface
        {
            // Capability lookups are pointed at the temperature gauge interface, in line with
            // AsOneTypeOf.
            get { return typeof(ITemperatureGauge); }
        }
        #endregion IMeasuringCapability Members

        #endregion

        #region ITemperatureGauge Members

        bool Cal2.Device.Interfaces.Temperatures.ITemperatureGauge.IsStandaloneDevice
        {
            // Treated as a device of its own rather than a channel of a host.
            get { return true; }
        }

        TemperatureRange Cal2.Device.Interfaces.Temperatures.ITemperatureGauge.GetTemperatureRange()
        {
            // No measuring range is declared, so callers get TemperatureRange.Empty instead of
            // real limits.
            return TemperatureRange.Empty;
        }

        Cal2.MetrologyBase.Temperatures.Temperature Cal2.Device.Interfaces.Temperatures.ITemperatureGauge.GetTemperature()
        {
            // NextDouble is in [0, 1), so 20 + x − 0.5 falls between 19.5 and just under 20.5
            // before rounding to three decimals; for example, x = 0.1234 gives 19.6234 and then
            // 19.623.
            if (this.IsTestMode)
                return new Temperature(Math.Round(20 + new Random().NextDouble() - 0.5, 3), TemperatureUnit.C);
            // NaN marks "no reading". A caller must test it with double.IsNaN, because NaN
            // compares unequal even to itself.
            return new Temperature(double.NaN, TemperatureUnit.C);
        }

        bool Cal2.Device.Interfaces.Temperatures.ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            // Unit changes are refused, and readings stay in Celsius.
            return false;
        }

        #endregion

        #region IHygroGauge Members

        Humidity Cal2.Device.Interfaces.Thermohygrometer.IHygroGauge.GetHumidity()
        {
            // Same scheme as the temperature reader: 50 + x − 0.5 gives roughly 49.5 to 50.5 %RH,
            // for example x = 0.9 gives 50.4.
            if (this.IsTestMode)
                return new Humidity(Math.Round(50 + new Random().NextDouble() - 0.5, 3), HumidityUnit.RH);
            // Without test mode, humidity is NaN in %RH, which callers must detect the same way as
            // the temperature.
            return new Humidity(double.NaN, HumidityUnit.RH);
        }

        /// <summary>
        /// Public as well as part of the hygro gauge region, so it can be called on the class type
        /// directly. It bundles all three readings at once.
        /// </summary>
        public DewDataInfo GetDewDataInfo()
        {
            // Each field draws from its own new Random, so the three test values are independent.
            // The dew point, near 10 °C (9.5 to 10.5), is not derived from the temperature and
            // humidity returned with it.
            if (this.IsTestMode)
                return new DewDataInfo()
                {
                    RelativeHumidity = new Humidity(Math.Round(50 + new Random().NextDouble() - 0.5, 3), HumidityUnit.RH),
                    CurrentTemperature = new Temperature(Math.Round(20 + new Random().NextDouble() - 0.5, 3), TemperatureUnit.C),
                    DewPointTemperature = new Temperature(Math.Round(10 + new Random().NextDouble() - 0.5, 3), TemperatureUnit.C)
                };
            // Outside test mode, all three fields are NaN, each in its usual unit, so every field
            // needs its own NaN check.
            return new DewDataInfo
            {
                RelativeHumidity = new Humidity(double.NaN, HumidityUnit.RH),
                CurrentTemperature = new Temperature(double.NaN, TemperatureUnit.C),
                DewPointTemperature = new Temperature(double.NaN, TemperatureUnit.C)
            };
        }
        #endregion
    }
}
