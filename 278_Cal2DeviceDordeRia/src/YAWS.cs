/*
 * Adapts a YAWS instrument, reached over a serial port or a network socket, to the Cal2 device
 * interfaces, so that one object serves as a humidity, temperature and barometric pressure source.
 * InitializeCommunication turns the task's communication configuration into comm settings. Open
 * then builds the underlying comm object from those settings, and each reading converts that
 * object's domain value into the matching Cal2 metrology type. Every reading and both existence
 * checks share one lock, so callers on several threads reach the comm object one at a time. When
 * SystemTestDevice.IsTestMode is set, the readings, checks, Open, Close and Dispose return early
 * without touching the hardware, and the readings return random values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Selbera.Comm.Devices.DordeRia;
using Cal2.Device.Communications;
using Selbera.Comm.Core;
using Cal2.Exceptions;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase.Temperatures;
using System.Security.Cryptography;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Humiditys;

namespace Cal2.Device.DordeRia
{
    /// <summary>
    /// 热湿综合探者仪
    /// </summary>
    public class YAWS : ISolutionDevice, IDevice, IDisposable, IHumidityReference, ITemperatureGauge, IDigitalBarometer, IHygroGauge
    {
        #region Create And Init

        /// <summary>
        /// Loads the serial settings stored under "YAWS" up front. InitializeCommunication falls
        /// back to them whenever the supplied configuration carries no serial settings of its own.
        /// </summary>
        public YAWS()
        {
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("YAWS");

            // Self-reference typed as the interface, because the CommSettings, Enabled and async
            // flags are explicit implementations that can only be reached through an
            // interface-typed reference.
            ISolutionDeviceInterface = this;

            // The random generator exists only in test mode, and every reading uses it only behind
            // the same test-mode check.
            if (SystemTestDevice.IsTestMode)
            {
                // Four cryptographic random bytes become the seed, so instances created close
                // together still get different sequences; a negative Int32 seed is accepted by
                // Random.
                RNGCryptoServiceProvider Gen = new RNGCryptoServiceProvider();
                byte[] randomNumber = new byte[4];
                Gen.GetBytes(randomNumber);
                int iSeed = BitConverter.ToInt32(randomNumber, 0);
                ran = new Random(iSeed);
            }
        }

        /// <summary>
        /// Null outside test mode.
        /// </summary>
        private Random ran;

        /// <summary>
        /// Guards calls that reach the comm object, so a reading or existence check cannot
        /// interleave with another on the same connection.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// 采集屏实例对象
        /// </summary>
        protected Selbera.Comm.Devices.DordeRia.YAWS _DeviceCommInstance = null;

        /// <summary>
        /// 串口配置
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        ///  设备信息
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("YAWS");

        #endregion

        #region ISolutionDevice Members

        /// <summary>
        /// Assigned to this in the constructor.
        /// </summary>
        Cal2.Device.Interfaces.Base.ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// 所下级设备列表
        /// </summary>
        List<Cal2.Device.Interfaces.Base.ISolutionDevice> _ISubDevices;
        /// <summary>
        /// Stored only; this device neither creates nor walks sub-devices.
        /// </summary>
        List<Cal2.Device.Interfaces.Base.ISolutionDevice> ISolutionDevice.ISubDevices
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
        /// 宿主设备
        /// </summary>
        Cal2.Device.Interfaces.Base.ISolutionDevice _HostDevice;
        Cal2.Device.Interfaces.Base.ISolutionDevice ISolutionDevice.HostDevice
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
        /// 设备存在性校验
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsExist()
        {
            // In test mode this returns true before reaching the comm object, which may still be
            // null there.
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;

                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// 设备ID
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "YAWS";
            }
        }

        /// <summary>
        /// 设备信息
        /// </summary>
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

        /// <summary>
        /// 设备是否有错误信息
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// 设备最近产生的错误消息集合
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A fresh empty collection on each call, so anything a caller adds is not seen by
            // later calls.
            get { return new DeviceErrorMessageCollection(1); }
        }

        /// <summary>
        /// 从设备获取设备编码
        /// 对于非SolutionDevice的设备，返回设备配置时的设备编码
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // Test mode has no hardware serial number to read, so it reports an empty code;
                // otherwise the serial number is read from the instrument.
                if (SystemTestDevice.IsTestMode) return string.Empty;

                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// 从设备获取设备类型
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // Type and version are both the fixed string "YAWS"; the instrument is not
                // queried.
                return "YAWS";
            }
        }

        /// <summary>
        /// 从设备获取版本号
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return "YAWS";
            }
        }

        /// <summary>
        /// 设备初始化
        /// </summary>
        /// <param name="argument">实验任务参数</param>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return true;
        }

        /// <summary>
        /// 锁定设备键盘
        /// </summary>
        /// <param name="isLock">查看</param>
        /// <returns></returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// 失败恢复
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// 复位操作
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return true;
            }
        }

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
        /// Stored and returned through the interface.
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

        /// <summary>
        /// 主动上传设备数据
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
            }
        }

        /// <summary>
        /// 停止采集数据
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
            }
        }

        /// <summary>
        /// 仿真模式
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Both transports are offered; DefaultCommMode picks the serial port.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.SerialPort, 
            CommunicationMode.Network 
        };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        //默认的通讯模式
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Must run before Open, which throws MissingCommSettingException while CommSettings is
        /// still null. Any exception here is logged and swallowed, so a bad configuration leaves
        /// the previous CommSettings in place, and the failure surfaces at Open instead.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (SystemTestDevice.IsTestMode) return;

                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    if (config.SerialPortConfig != null)//若配置了则用之，若没有，则读取设备配置文件的配置
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }

                    ((IDevice)this).SetDeviceAddress(config.DeviceAddress);
                    // The port name comes from config, while the line parameters come from
                    // _SerialPortConfig. That is either the caller's settings or the ones loaded
                    // in the constructor.
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings
                        (
                        config.SerialPort,
                        _SerialPortConfig.Baudrate,
                        _SerialPortConfig.DataBits,
                        _SerialPortConfig.StopBits,
                        _SerialPortConfig.Parity
                        );
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw FormatException on malformed text, which
                    // the catch below logs, and no settings are stored.
                    SocketCommSettings commSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    // Allows up to four connection retries on the socket.
                    commSettings.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = commSettings;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 是否符合测试的硬件要求
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// 为某类型设备
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        /// <summary>
        /// 作为调用其他设备的宿主设备
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice Members

        /// <summary>
        /// 设备地址
        /// </summary>
        int _DeviceAddress = 255;
        /// <summary>
        /// Starts at 255 until SetDeviceAddress runs, which InitializeCommunication calls only for
        /// serial configurations.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        /// <summary>
        /// 设备是否支持地址模式
        /// </summary>
        /// <returns></returns>
        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        /// <summary>
        /// 配置设备地址
        /// </summary>
        /// <param name="deviceAddress"></param>
        /// <returns></returns>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceAddress = deviceAddress;
        }

        /// <summary>
        /// 是否支持USB为LocationID的模式
        /// </summary>
        /// <returns></returns>
        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        /// <summary>
        /// 获取设备物理驱动程序
        /// </summary>
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        /// <summary>
        /// 实现设备与PC通讯的物理属性
        /// </summary>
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
        /// 连接还是断开状态
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                else
                {
                    // Online and Dispose are the device-backed members here that tolerate a null
                    // comm object; reading Enabled, Close or any reading before Open would
                    // dereference null.
                    if (_DeviceCommInstance == null)
                        return false;
                    else
                        return _DeviceCommInstance.Connected;
                }

            }
        }

        /// <summary>
        /// 启用或布新
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                // Outside test mode this reads from the comm object created by Open.
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                // The setter has no test-mode branch and always writes through to the comm object.
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// 打开设备
        /// </summary>
        /// <returns></returns>
        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode) return true;

            // Refuses to connect without settings; test mode returns before this check.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // A connected previous instance is closed before being replaced, so reopening does
                // not leave the old port or socket held.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                // A new comm object is built on each Open, so settings changed by
                // InitializeCommunication take effect on the next Open.
                _DeviceCommInstance = new Selbera.Comm.Devices.DordeRia.YAWS(ISolutionDeviceInterface.CommSettings);
                // The comm object may retry a failed exchange twice before giving up.
                _DeviceCommInstance.RetryCount = 2;
                // Returns the comm object's own result. An exception from construction or opening
                // is logged and reported as false.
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
        /// 关闭设备
        /// </summary>
        void IDevice.Close()
        {
            if (SystemTestDevice.IsTestMode) return;

            // Closes the connection but keeps the comm object, so Online, Enabled and the readings
            // still reach it afterwards.
            _DeviceCommInstance.Close();
        }

        /// <summary>
        /// 是否为异步接收模式
        /// false--同步模式
        /// </summary>
        bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        /// <summary>
        /// 是否正在任务异步模式的收数命令
        /// </summary>
        bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// 开始异步调用方式
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the handler's IsASyncReceived check already
            // passes for the first DataReceived event. The subscription goes through the comm
            // object created by Open.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// 异步收数
        /// </summary>
        private void CommInstance_DataReceived()
        {
            // Events are ignored while the device is disabled, after async mode is turned off, or
            // while a previous event is still being handled.
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;

            try
            {
                // The flag is raised for the duration of handling. The finally block lowers it
                // even when an exception is logged, so later events are not ignored indefinitely.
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
        /// 取消同步监听
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // A newly created delegate for the same instance and method compares equal to the
            // subscribed one, so this removal detaches it.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            // Cleared after unsubscribing.
            _IsASyncReceived = false;
        }


        /// <summary>
        /// 回收资源
        /// </summary>
        void IDisposable.Dispose()
        {
            // The null-conditional operators make this a no-op when Open never created a comm
            // object.
            if (SystemTestDevice.IsTestMode) return;

            ((IDisposable)_DeviceCommInstance?.CommInstance)?.Dispose();
        }

        #endregion

        #region IHygroGauge Members

        /// <summary>
        /// 获取湿度
        /// </summary>
        /// <returns></returns>
        Cal2.MetrologyBase.Humiditys.Humidity IHygroGauge.GetHumidity()
        {
            // Test mode returns a random humidity from 0 up to but not including 100, e.g.
            // NextDouble 0.42 gives 42.
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return new Cal2.MetrologyBase.Humiditys.Humidity(ran.NextDouble() * 100);

                // The instrument's humidity value and unit are copied into the Cal2 humidity type
                // unchanged.
                Selbera.Domain.Thermology.Humidity humidity = _DeviceCommInstance.GetCurrentHumidity();
                return new Cal2.MetrologyBase.Humiditys.Humidity(humidity.Value, humidity.Unit);
            }
        }

        #endregion

        #region IDigitalBarometer Members

        Cal2.MetrologyBase.Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                // Test mode returns a random pressure below 100 hPa, e.g. NextDouble 0.5 gives 50
                // hPa.
                if (SystemTestDevice.IsTestMode) return new Cal2.MetrologyBase.Pressure(ran.NextDouble() * 100, "hPa");

                Selbera.Domain.Mechanics.Pressure p = _DeviceCommInstance.GetCurrentPressure();

                // The unit is handed over as its display string, so the Cal2 pressure gets
                // whatever text the domain unit shows.
                return new Cal2.MetrologyBase.Pressure(p.Value, p.Unit.Display);
            }
        }

        Cal2.MetrologyBase.PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                // A fixed 0 to 1200 hPa range; the instrument is not asked.
                return new Cal2.MetrologyBase.PressureRange(0, 1200, "hPa");
            }
        }
        /// <summary>
        /// 设置单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                // Always reports success without sending anything; readings keep the unit the
                // instrument returns.
                return true;
            }
        }

        /// <summary>
        /// 型号
        /// </summary>
        /// <returns></returns>
        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                return "YAWS";
            }
        }

        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns></returns>
        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                // Unlike GetDeviceCode, this never asks the instrument and always returns an empty
                // serial number.
                return string.Empty;
            }
        }

        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;

                // Same check as ISolutionDevice.IsExist, made through the barometer interface.
                return _DeviceCommInstance.IsExist();
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                return true;
            }
        }

        #endregion

        #region ITemperatureGauge Members

        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                // Test mode returns a random temperature below 100 °C, e.g. NextDouble 0.25 gives
                // 25 °C.
                if (SystemTestDevice.IsTestMode) return new Cal2.MetrologyBase.Temperatures.Temperature(ran.NextDouble() * 100, TemperatureUnit.C);

                Selbera.Domain.Thermology.Temperature tmp = _DeviceCommInstance.GetCurrentTemperature();
                // The instrument's temperature value and unit are copied into the Cal2 temperature
                // type unchanged.
                return new Cal2.MetrologyBase.Temperatures.Temperature(tmp.Value, tmp.Unit);
            }
        }

        bool ITemperatureGauge.IsStandaloneDevice
        {
            // Reported as a standalone gauge rather than as part of a host device.
            get => true;
        }

        Cal2.MetrologyBase.Temperatures.TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            lock (_lock)
            {
                // A fixed −50 to 50 °C range, independent of the instrument.
                return new Cal2.MetrologyBase.Temperatures.TemperatureRange(-50, 50, TemperatureUnit.C);
            }
        }

        /// <summary>
        /// 设置单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            lock (_lock)
            {
                // Accepts any unit and reports success without contacting the instrument.
                return true;
            }
        }

        #endregion
    }
}
