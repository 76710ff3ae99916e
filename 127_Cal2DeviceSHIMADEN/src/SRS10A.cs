/*
 * Adapts a SHIMADEN SRS10A temperature controller, reached by serial port or network, to the Cal2
 * device interfaces. InitializeCommunication builds the communication settings. Open then turns
 * them into a Selbera communication object and gives it the device address. Most members that talk
 * to the device forward to that object under one shared lock, so they depend on Open having
 * created it first. A manual-mode flag links the control calls: SetSlewratePWM switches the
 * controller to manual output once, and SetTargetTemperature or SetMeasureMode clears the flag.
 * Many other members return fixed values without any device traffic.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Devices;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.SHIMADEN;
using System.Net;
using System.Xml.Serialization;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Selbera.Comm.Devices.SHIMADEN.Base;
using Cal2.Exceptions;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.ErrorMessage;
using Selbera.Comm.Devices.SHIMADEN.Data;
using Cal2.Device.Communications;
using System.IO.Ports;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Device.SHIMADEN
{
    [ConfigurableDevice("6540")]
    public class SRS10A : ISolutionDevice, IDevice, System.IDisposable, ITemperatureSlewratePWM, ITemperatureController,ITemperatureGauge,ITemperatureReference
    {
        /// <summary>
        /// Single identifier used as the device type, as the key for the stored serial settings,
        /// and to build the device info object.
        /// </summary>
        private const string DeviceID = "SHIMADEN_SRS10A";

        /// <summary>
        /// Holds this object typed as ISolutionDevice, because the interface members are
        /// implemented explicitly and can only be called through an interface reference, for
        /// example when setting CommSettings or reading DeviceAddress.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        /// <summary>
        /// The constructor replaces this default with the configuration stored under DeviceID.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        private Selbera.Comm.Devices.SHIMADEN.SRS10A _DeviceCommInstance = null;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Serializes access to the communication object, so commands from different threads never
        /// interleave on the line.
        /// </summary>
        private Object _lock = new Object();
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase(DeviceID);
        /// <summary>
        /// Default of 300 that the SyncReceiveInterval property only stores and returns.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        private Thread SyncDataUploadThread;
        private string MemoryStr = string.Empty;
        /// <summary>
        /// Lists both modes that InitializeCommunication has a branch for.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode> { 
               CommunicationMode.SerialPort,
                CommunicationMode.Network
        };
        public SRS10A()
        {
            ISolutionDeviceInterface = this;
            // Loads the serial settings saved for "SHIMADEN_SRS10A". InitializeCommunication uses
            // them when its configuration carries no serial settings of its own.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(ISolutionDeviceInterface.DeviceID);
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

        #region ISolutionDevice 接口实现

        /// <summary>
        /// 判断设备是否存在.
        /// </summary>
        /// <returns>存在或者不存在的标志</returns>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Needs Open to have created the communication object. Before that the field is
                // null.
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// 获得设备标示符 DeviceID
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return DeviceID; }
        }

        /// <summary>
        /// 设备信息
        /// </summary>
        Cal2.Device.Base.DeviceInfo.DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        /// <summary>
        /// 是否存在错误
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                // Fixed answer with no query to the device, so ErrorMsgList is never consulted
                // because of a reported error.
                return false;
            }
        }

        /// <summary>
        /// 错误列表
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get {

                // Builds a new collection on every read, so callers never share or keep error
                // entries between calls.
                return new DeviceErrorMessageCollection(1);
            }
        }
        /// <summary>
        /// 获取设备编码
        /// </summary>
        /// <returns>设备编码</returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The device code is the serial number read from the instrument under the lock.
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// 获取设备类别
        /// </summary>
        /// <returns>设备类别</returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return DeviceID;
            }
        }

        /// <summary>
        /// 获取设备版本
        /// </summary>
        /// <returns>设备版本</returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetVersion();
            }
        }

        /// <summary>
        /// 仪器自动化初始化
        /// </summary>
        /// <returns>初始化成功</returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Initialization needs no device commands here and reports success without any I/O.
            return true;
        }

        /// <summary>
        /// 锁定键盘操作
        /// </summary>
        /// <param name="isLock">操作标记</param>
        /// <returns>执行结果</returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        /// <summary>
        /// 仪器故障恢复
        /// </summary>
        /// <returns>恢复成功或者失败的标记</returns>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// 复位设备状态
        /// </summary>
        /// <returns>复位成功或者失败的标记</returns>
        bool ISolutionDevice.Reset()
        {
            return true;
        }

        /// <summary>
        /// 自动回传数据的Handler
        /// </summary>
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

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.SerialPort;
            }
        }


        /// <summary>
        /// Only stores settings and does not open anything, so it must run before Open, which
        /// throws while CommSettings is still null.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null serial configuration keeps the one loaded in the constructor or from an
                // earlier call.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The DTR/RTS flags and Handshake.None are passed only when either line is
                // enabled. Otherwise the shorter constructor is used without them.
                if (_SerialPortConfig.DtrEnable || _SerialPortConfig.RtsEnable)
                {
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
                    config.SerialPort,
                    _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                    _SerialPortConfig.StopBits,
                    _SerialPortConfig.Parity,
                    _SerialPortConfig.DtrEnable,
                    _SerialPortConfig.RtsEnable,
                    Handshake.None
                    );
                }
                else
                {
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
                    config.SerialPort,
                    _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                    _SerialPortConfig.StopBits,
                    _SerialPortConfig.Parity);
                }
                // The device address is taken only in serial mode. In network mode the previous
                // value, 255 by default, stays in place.
                _DeviceAddress = config.DeviceAddress;
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed text, and the
                // exception leaves this method without being caught.
                SocketCommSettings commSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port),true,2500);
                // Sets four reconnect attempts for the socket connection.
                commSettings.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = commSettings;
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

        #region IDevice 接口实现

        /// <summary>
        /// Default 255 until a serial configuration or SetDeviceAddress changes it. Open sends it
        /// as uppercase hex, so 255 becomes "FF".
        /// </summary>
        private int _DeviceAddress = 255;
        /// <summary>
        /// 介质软件设备地址
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                return _DeviceAddress;
            }
        }

        /// <summary>
        /// 是否支持设备地址
        /// </summary>
        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 设置介质软件设备地址
        /// </summary>
        /// <param name="deviceAddress">地址</param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            // The address goes to the communication object first, as hex (10 becomes "A"), and the
            // field is updated only if that call returns without throwing.
            _DeviceCommInstance.SetAddress(deviceAddress.ToString("X"));
            _DeviceAddress = deviceAddress;
        }

        /// <summary>
        /// 是否支持Usb物理端口号配置
        /// </summary>
        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        ///  获取通信类实例
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }
        /// <summary>
        /// 通信参数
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
        /// 查询是否联机、脱机
        /// </summary>
        bool IDevice.Online
        {
            // Reads the connection state of the object created by Open, so Open must have run
            // first.
            get { return _DeviceCommInstance.Connected; }
        }

        /// <summary>
        /// 查询设备是否处于可操作状态（不管联机、脱机都可通过该属性设置.
        /// </summary>
        bool IDevice.Enabled
        {
            // Enabled lives on the communication object, so the value set here is lost when Open
            // creates a new object.
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// 打开通信.
        /// </summary>
        /// <returns>打开成功标记</returns>
        bool IDevice.Open()
        {
            // Missing settings raise an exception instead of returning false. Failures after this
            // check are logged and reported as false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // Closes a still-connected instance before replacing it, so the old port or socket
                // is not left open.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();

                // Every Open builds a fresh communication object from the current CommSettings, so
                // settings changed after the last Open take effect here.
                _DeviceCommInstance = new Selbera.Comm.Devices.SHIMADEN.SRS10A(ISolutionDeviceInterface.CommSettings);
                // The current address goes in as uppercase hex before the port opens; for example
                // 1 becomes "1" and 255 becomes "FF".
                _DeviceCommInstance.SetAddress (ISolutionDeviceInterface.DeviceAddress.ToString("X"));
                // Sets two retries for each command on the new object.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        void IDevice.OnBeforeClose()
        {

        }

        /// <summary>
        /// 关闭投停指令
        /// </summary>
        void IDevice.Close()
        {
            // Sends the leave-communication-mode command before closing the connection, because
            // afterwards no command could reach the device.
            _DeviceCommInstance.SetUnComMode();
            _DeviceCommInstance.Close();
        }

        private bool _IsASyncReceived = false;
        /// <summary>
        /// 是否有ASync的Handler监听
        /// </summary>
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }

        private bool _IsHandlingAsyncMessage = false;
        /// <summary>
        /// 是否进入同步处理
        /// </summary>
        bool IDevice.IsHandlingAsyncMessage
        {
            get
            {
                return _IsHandlingAsyncMessage;
            }
        }

        /// <summary>
        /// 进入异步读取指令状态
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so CommInstance_DataReceived passes its
            // IsASyncReceived check from the first event on.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Returns early unless the device is enabled, an async handler is registered, and no
        /// earlier event is still being handled. The finally block always clears the handling flag,
        /// even if an exception is logged.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled) return;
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
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// 退出异步读取指令状态
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes before clearing the flag, so an event that fires in between still finds
            // the flag set.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable 接口实现


        /// <summary>
        /// 对象销毁
        /// </summary>
        void IDisposable.Dispose()
        {
            // Disposes only the underlying channel, and only if Open ever created a communication
            // object.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion
       
        
        #region ITemperatureController 接口实现

        /// <summary>
        /// Rated range from -200 to 2300 °C. ITemperatureGauge.GetTemperatureRange also returns it.
        /// </summary>
        TemperatureRange _RatedControlRange = new TemperatureRange(-200,2300,TemperatureUnit.C);

        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            // No set-point limits are reported, only an empty range.
            get { return TemperatureRange.Empty; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get {return true; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get {return true; }
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.SetControllingTemperatureSettings(Selbera.Comm.Data.Common.ControllingTemperatureSettings settings)
        {
            return true;
        }

        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 1; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 1; }
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            lock (_lock)
            {
               // Decimals are not sent to the device. The request is accepted as is, and
               // MaxDisplayDecimals and DefaultDisplayDecimals stay at 1.
               return true ;
            }
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (_lock)
            {
                // Clearing the flag makes the next SetSlewratePWM send the manual-mode command
                // again, because this call returns the controller to set-point control.
                isManualControlMode = false;
                // Copies the value and unit into the Selbera temperature type. Control is started
                // only after the set point is accepted, and either failure returns false.
                iResponse response = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value,t.Unit));
                if (response.IsCorrect)
                {
                    response = _DeviceCommInstance.StartControl();
                    return response.IsCorrect;
                }
                return false;
            }
        }

        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentTemperature();
                if (response.IsCorrect)
                {
                    TemperatureControllerProcessValue _value = new TemperatureControllerProcessValue();
                    // ControlState is always derived from ControlModel.Constant and IsStable is
                    // always false, whatever the device is doing. A failed read returns null.
                    _value.ControlState =(ControllingTemperatureState)ControlModel.Constant;
                    _value.MeasureTemperature = new Temperature(response.Result.Value, response.Result.Unit);
                    _value.IsStable = false;
                    return _value;
                }
                return null;
            }
        }

        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentSetTemperature();
                if (response.IsCorrect)
                {
                    // Converts the Selbera result back into the Cal2 temperature with the same
                    // value and unit. A failed read gives Temperature.Empty.
                    return new Temperature(response.Result.Value, response.Result.Unit);
                }
                return Temperature.Empty;
            }
        }

        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                // Clears the manual flag along with the standby command, so a later SetSlewratePWM
                // switches the controller back to manual output.
                isManualControlMode = false;
                iResponse response = _DeviceCommInstance.Standby();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region ITemperatureSlewratePWM 接口实现
        /// <summary>
        /// Shared by the PWM and control-mode methods. It records whether the manual-mode command
        /// has already been accepted since the last set-point or standby call.
        /// </summary>
        private bool isManualControlMode = false;

        /// <summary>
        /// The controller is switched to manual output once. After the first success the flag stays
        /// true until a target temperature or standby is set, so later calls send only the power
        /// value. If the mode change fails, no power value is sent.
        /// </summary>
        bool ITemperatureSlewratePWM.SetSlewratePWM(double pwm)
        {
            lock (_lock)
            {
                iResponse response;
                if (!isManualControlMode)
                {
                     iResponse response2 = _DeviceCommInstance.SetControlModel(ControlModel.Manual); //手动控制
                    if (!response2.IsCorrect)
                        return false;
                    isManualControlMode = true;
                }
                response = _DeviceCommInstance.SetPWM(pwm);
               return response.IsCorrect;
            }
        }
        double ITemperatureSlewratePWM.GetSlewratePWM()
        {
            lock(_lock)
            {
                // Returns the communication object's PWM property. No explicit device query is
                // issued here.
                return _DeviceCommInstance.PWM;
            }
        }
        #endregion

        #region ITemperatureGauge 接口实现

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Casts this object to ITemperatureController to reach the explicitly implemented
            // property, so gauge and controller report the same -200 to 2300 °C range.
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            iResponse<Selbera.Domain.Thermology.Temperature> current;
            // Only the device query runs under the lock. The result is converted after the lock is
            // released.
            lock (_lock)
            {
                current = _DeviceCommInstance.GetCurrentTemperature();
            }
           if (current.IsCorrect)
            return new Temperature(current.Result.Value, current.Result.Unit);
            else return Temperature.Empty;         
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
           // The unit is not sent to the device, and readings keep whatever unit the device
           // returns.
           return true;
        }
#endregion
    }
}
