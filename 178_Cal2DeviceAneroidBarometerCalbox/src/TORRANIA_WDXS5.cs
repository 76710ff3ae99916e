/*
 * Connects a barometer calibration box, which has no pressure control, to the Cal2 device
 * framework over a serial port or a socket. The class implements the solution-device, device and
 * calibration-box interfaces explicitly. Most hardware calls go to a TorraniaWDXS5 communication
 * object and return that response's IsCorrect flag as a bool, and temperatures come back as
 * Celsius Temperature values. The call order is fixed: InitializeCommunication builds
 * CommSettings, Open creates the communication object from them, and only after that do the
 * commands, queries, Close and Dispose have an object to work on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain.Thermology;

using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Cal2.Exceptions;
using System.Threading;
using Cal2.MetrologyBase.Temperatures;
using Cal2;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Device.AneroidBarometerCalbox
{
    /// <summary>
    /// 气压计检定箱
    /// 说明：硬件 没有压力控制功能
    /// </summary>
    [ConfigurableDeviceAttribute("6755")]
    public class TORRANIA_WDXS5 : ISolutionDevice, IDevice, IDisposable, IAneroidBarometerCalibrationBox
    {
        /// <summary>
        /// 气压计检定箱
        /// </summary>
        public TORRANIA_WDXS5() 
        {
            // Holding this instance typed as ISolutionDevice lets the class reach its own
            // explicitly implemented members, such as the CommSettings property implemented for
            // IDevice, which a plain this reference cannot see.
            this.ISolutionDeviceInterface = this;
            // Serial parameters stored under this device key become the defaults.
            // InitializeCommunication replaces them only when the supplied configuration carries
            // its own SerialPortConfig.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("TORRANIA_WDXS5");
        }

        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// This stays null until Open creates it, and Open replaces it on every call. Every
        /// hardware command below is sent through it.
        /// </summary>
        Selbera.Comm.Devices.TorraniaWDXS5.TorraniaWDXS5 _DeviceCommInstance = null;
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Only the members that wrap their body in lock blocks share this object. The
        /// calibration-box commands and the private helpers are called without it.
        /// </summary>
        private object _lock = new object();

        #region Additional ABarometer Calbox Interface Implementation
        /// <summary>
        /// Refrigeration is switched on only if switching controlling on got a correct response. A
        /// false result therefore means either step failed, and refrigeration may still be in its
        /// old state.
        /// </summary>
        bool IAneroidBarometerCalibrationBox.SetControlMode()
        {
            bool bRet = true;
            if(bRet) bRet &= this.SetControlling(true);
            if(bRet) bRet &= this.SetRefrigeration(true);
            return bRet;
        }
        /// <summary>
        /// Measure mode only turns controlling off and sends no refrigeration command, so
        /// refrigeration keeps whatever state control mode left it in.
        /// </summary>
        bool IAneroidBarometerCalibrationBox.SetMeasureMode()
        {
            bool bRet = true;
            if(bRet) bRet &= this.SetControlling(false);
            return bRet;
        }
        bool IAneroidBarometerCalibrationBox.SetControllingOffDelay(int second)
        {
            iResponse r=this._DeviceCommInstance.SetControllingOffDelay(second);
            return r.IsCorrect;
        }
        bool IAneroidBarometerCalibrationBox.SetLighting(bool on)
        {
            iResponse r=this._DeviceCommInstance.SetLighting(on);
            return r.IsCorrect;
        }
        bool IAneroidBarometerCalibrationBox.StartShake()
        {
            iResponse r=this._DeviceCommInstance.StartShake();
            return r.IsCorrect;
        }
        bool IAneroidBarometerCalibrationBox.SetVenting(bool on)
        {
            iResponse r=this._DeviceCommInstance.SetVenting(on);
            return r.IsCorrect;
        }
        /// <summary>
        /// The value is converted to Celsius and rounded to one decimal before it is sent. For
        /// example, 25.06 °C is sent as 25.1.
        /// </summary>
        bool IAneroidBarometerCalibrationBox.SetTargetTemperature(Temperature t)
        {
            Temperature celsius = t.ToUnit(TemperatureUnit.C);
            iResponse r=this._DeviceCommInstance.SetTargetTemperature(Math.Round (celsius.Value,1));
            return r.IsCorrect;
        }
        /// <summary>
        /// The device reply is taken to be in Celsius. A failed response returns Temperature.Empty
        /// instead of throwing, so callers have to check for that value.
        /// </summary>
        Temperature IAneroidBarometerCalibrationBox.GetTargetTemperature()
        {
            iResponse<double> r = this._DeviceCommInstance.GetTargetTemperature();
            if (r.IsCorrect) return new Temperature(r.Result, TemperatureUnit.C);
            else return Temperature.Empty;
        }
        /// <summary>
        /// This has the same contract as GetTargetTemperature, but it reads the measured
        /// temperature. Failure also yields Temperature.Empty.
        /// </summary>
        Temperature IAneroidBarometerCalibrationBox.GetTemperature()
        {
            iResponse<double> r = this._DeviceCommInstance.GetTemperature();
            if (r.IsCorrect) return new Temperature(r.Result, TemperatureUnit.C);
            else return Temperature.Empty;
        }
        #endregion

        #region ISolutionDevice 接口实现

        /// <summary>
        /// This fixed identifier is the same key the constructor uses to load the stored serial
        /// settings.
        /// </summary>
        string ISolutionDevice.DeviceID { get { return "TORRANIA_WDXS5"; } }

        private List<ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        private Cal2.Device.Interfaces.Base.ISolutionDevice _HostDevice;
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        /// <summary>
        /// This relies on Open having already created the communication object.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Telveria681");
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
        /// No error is ever reported. HasError is constant, and every read of ErrorMsgList builds a
        /// new collection, so anything added to a returned collection is not kept.
        /// </summary>
        bool ISolutionDevice.HasError { get { return false; } }
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList { get { return new DeviceErrorMessageCollection(1); } }

        /// <summary>
        /// The device code is the serial number read from the hardware under the lock.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "TORRANIA WDXS-5";
            }
        }

        /// <summary>
        /// If the version query fails, the method returns an empty string rather than null or an
        /// exception.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> rsp = _DeviceCommInstance.GetVersion();
                if (rsp.IsCorrect)
                {
                    return rsp.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Initialization, keyboard locking, trouble recovery and reset all report success without
        /// sending any command to the box.
        /// </summary>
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

        /// <summary>
        /// Handlers are stored in this field, but nothing in this class raises the event.
        /// </summary>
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

        /// <summary>
        /// The interval defaults to 300 and is only stored. The postback start and stop methods
        /// below have empty bodies, so data is read only when a query method is called.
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

        Thread SyncDataUploadThread;

        void ISolutionDevice.StartPostbackData()
        {
        }

        void ISolutionDevice.StopDataRecieve()
        {
        }

        /// <summary>
        /// 通讯配置
        /// </summary>
        Selbera.Comm.Core.CommSettings _CommSettings;

        /// <summary>
        /// 异步电文是否正在监听
        /// </summary>
        bool _IsASyncReceived;
        /// <summary>
        /// 异步串口通讯是否正在阻塞处理数据
        /// </summary>
        bool _IsHandlingAsyncMessage;

        /// <summary>
        /// 当前设备是否为虚拟设备
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// Both serial and network connections are offered, and serial is the default mode.
        /// </summary>
        private ObservableCollection<Cal2.Device.Communications.CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { CommunicationMode.SerialPort, CommunicationMode.Network };
        /// <summary>
        /// 设备支持的通讯模式列表
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return this._commModes; }
        }
        /// <summary>
        /// 设备默认的通讯模式
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return Cal2.Device.Communications.CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// 初始化通讯参数
        /// </summary>
        /// <param name="config"></param>
        void ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {
            // On the serial path, the port name comes from the configuration. Baud rate, data
            // bits, stop bits and parity come from its SerialPortConfig if one is present, and
            // otherwise from the defaults loaded in the constructor.
            if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    this._SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(
                    config.SerialPort,
                    this._SerialPortConfig.Baudrate,
                    this._SerialPortConfig.DataBits,
                    this._SerialPortConfig.StopBits,
                    this._SerialPortConfig.Parity
                    );
            }
            else if (config.CommunicationMode == Cal2.Device.Communications.CommunicationMode.Network)
            {
                // On the network path, the address and port strings are parsed here, so a
                // malformed value throws from IPAddress.Parse or int.Parse. Any mode other than
                // these two leaves CommSettings unchanged.
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
        }

        /// <summary>
        /// 判断系统配置是否满足被检设备的检定要求
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// 当前设备是否具有指定的功能类型约束。
        /// </summary>
        /// <param name="type"></param>
        /// <returns>true，当前设备属于指定的功能类型</returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // The match is on the exact type. Only IAneroidBarometerCalibrationBox gives true, and
            // every other type, including the base interfaces this class implements, gives false.
            if (type == typeof(IAneroidBarometerCalibrationBox)) return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(String deviceID)
        {
            return false;
        }

        #endregion

        #region IDevice接口实现

        /// <summary>
        /// 设备地址
        /// </summary>
        int IDevice.DeviceAddress
        {
            // The box has a fixed address of 0 and supports neither address reading nor USB
            // location settings, so SetDeviceAddress has nothing to do.
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 是否自动读取设备地址
        /// </summary>
        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 是否支持配置USB设备地址
        /// </summary>
        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 设置USB设备地址
        /// </summary>
        /// <param name="deviceAddress"></param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        /// <summary>
        /// 获取设备的通讯对象实例
        /// </summary>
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

        /// <summary>
        /// 获取仪器是否在线
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                // Online reports the connection state of the communication object and needs Open
                // to have run first.
                return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// 获取或设置使能仪器
        /// </summary>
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
        /// 打开与仪器的通讯
        /// </summary>
        /// <returns>true 表示成功，否则表示失败</returns>
        bool IDevice.Open()
        {
            // Missing settings raise an exception instead of returning false. Any other failure
            // while opening is reported as false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A previous instance that is still connected is closed before it is replaced. One
                // that is not connected is simply dropped.
                if (_DeviceCommInstance != null)
                {
                    if (_DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                }
                _DeviceCommInstance = new Selbera.Comm.Devices.TorraniaWDXS5.TorraniaWDXS5(ISolutionDeviceInterface.CommSettings);                
                // The retry count is set on the new instance before the port is opened.
                _DeviceCommInstance.RetryCount = 2;
                bool result = _DeviceCommInstance.Open();

                return result;
            }
            catch (Exception ex)
            {
                // Any exception from constructing or opening the communication object is logged
                // and turned into a false result.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }

        }
        void IDevice.OnBeforeClose()
        {
        }
        /// <summary>
        /// 关闭仪器的通讯
        /// </summary>
        void IDevice.Close()
        {
            // Close acts on the instance created by the last Open.
            _DeviceCommInstance.Close();
        }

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
        /// This only sets the flag and attaches no handler. UnRegisiterAsyncReceivedHandler does
        /// not clear the flag, so IsASyncReceived stays true once it has been set.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
        }
        private void CommInstance_DataReceived()
        {
        }
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }


        #endregion
        #region IDispose 接口实现

        void IDisposable.Dispose()
        {
             // Disposal goes to the underlying CommInstance of the communication object, which
             // Open must have created.
             _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion
        #region My Methods
        /// <summary>
        /// Each helper sends a single command and returns whether its response was correct.
        /// SetControlling and SetRefrigeration are used by SetControlMode and SetMeasureMode.
        /// </summary>
        private bool SetControlling(bool on)
        {
            iResponse r=_DeviceCommInstance.SetControlling(on);
            return r.IsCorrect;
        }
        private bool SetRefrigeration(bool on)
        {
            iResponse r = _DeviceCommInstance.SetRefrigeration(on);
            return r.IsCorrect;
        }
        private bool SetHeating(bool on)
        {
            iResponse r = _DeviceCommInstance.SetHeating(on);
            return r.IsCorrect;
        }
        #endregion
    }
}
