/*
 * Adapts a temperature controller, reached over a serial port or a network socket, to the
 * solution's device, controller, gauge and PWM interfaces. Every member is an explicit interface
 * implementation, and the class reaches its own members through a self-reference typed as the
 * solution-device interface. InitializeCommunication builds the communication settings and the
 * device address. Open then creates a communication instance from those settings, so Open must run
 * before any member that uses that instance. The controller, gauge and PWM methods send their
 * commands under one shared lock, and they share a manual-mode flag that decides whether a PWM
 * call first switches the controller to manual control. Many members just return fixed values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;

using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Interfaces;
using Selbera.Comm.Core;
using System.Threading;
using Cal2.Device.Communications;
using Selbera.Comm.Devices.SHIMADEN;
using System.Net;
using Cal2.Exceptions;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Selbera.Comm.Data.Common;
using Unit = Selbera.Domain.Unit;
using Selbera.Comm.Devices.SHIMADEN.Data;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;

namespace Cal2.Device.SHIMADEN
{
    /// <summary>
    /// SR23炉温控制器
    /// </summary>
    [ConfigurableDevice("6540")]
    public class SR23 : ISolutionDevice, ITemperatureSlewratePWM, ITemperatureController, ITemperatureGauge
    {
        #region 内部实现变量

        /// <summary>
        /// Self-reference typed as the solution-device interface, set in the constructor.
        /// Explicitly implemented members such as CommSettings, Enabled and DeviceCommInstance can
        /// only be reached through an interface-typed reference, so the class calls its own members
        /// through this field.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;
        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;

        DeviceDataReceivedHandler _OnInstrumentComm = null;

        /// <summary>
        /// 串行端口通信配置
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// 设备通讯实例
        /// </summary>
        Selbera.Comm.Devices.SHIMADEN.SR23 _DeviceCommInstance = null;
        /// <summary>
        /// 设备线程操作锁
        /// </summary>
        object _lock = new object();
        /// <summary>
        ///设备信息
        /// 型号为设备ID
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("SHIMADEN_SR23");
        /// <summary>
        /// 同步发送指令的线程监听设备发送过来的异步命令
        /// </summary>
        Thread SyncDataUploadThread;
        /// <summary>
        /// 同步发送指令的线程监听设备发送过来的异步命令的时间间隔(ms)
        /// </summary>
        int _SyncReceiveInterval = 300;
        /// <summary>
        /// 支持的通讯模式
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        #endregion

        #region 构造函数
        public SR23()
        {
            ISolutionDeviceInterface = this;
            // Loads the stored serial settings for this device ID, which replaces the field's
            // default instance. InitializeCommunication can replace these settings again when its
            // configuration supplies a serial-port config.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("SHIMADEN_SR23");
            
        }
        #endregion

        #region ISolutionDevice圈定实现

        /// <summary>
        /// 设备的下级设备
        /// </summary>
        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            set
            {
                _ISubDevices = value;
            }
            get
            {
                return _ISubDevices;
            }
        }


        /// <summary>
        /// 设备的上级设备
        /// </summary>
        ISolutionDevice ISolutionDevice.HostDevice
        {
            set
            {
                _HostDevice = value;
            }
            get
            {
                return _HostDevice;
            }
        }
        /// <summary>
        /// 如果设备存在
        /// </summary>
        /// <returns>如果否则否</returns>
        bool ISolutionDevice.IsExist()
        {
            // Takes the device lock and asks the communication instance directly. That instance
            // only exists after Open, so calling this before Open fails on a null reference.
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }
        /// <summary>
        /// 设备的唯一标识符 在VS调试信息中显示的ComponentID
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "SHIMADEN_SR23";
            }
        }
        /// <summary>
        /// 设备信息 通过连接设备获得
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
        /// 设备是否有错误出现的标记
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 设备错误信息集合 内容
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so callers never share one instance.
            get { return new DeviceErrorMessageCollection(1); }
        }
        /// <summary>
        /// 获取设备序列号 通讯输出
        /// </summary>
        /// <returns>序列号</returns>
        string ISolutionDevice.GetDeviceCode()
        {
            // The serial number is read from the device under the lock, which needs Open to have
            // run first.
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }
        /// <summary>
        /// 获取设备型号 与设备ID等价
        /// </summary>
        /// <returns>设备型号</returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "SHIMADEN_SR23";
            }
        }

        /// <summary>
        /// 获取设备版本 无意义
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
        /// 初始化设备 
        /// </summary>
        /// <param name="argument">初始化需要的参数，不同的设备不一样</param>
        /// <returns>如果成功则True</returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // This and the next three members return true without sending anything to the device.
            // The real connection work happens in InitializeCommunication and Open.
            return true;
        }
        /// <summary>
        /// 锁住控制器按键并且加锁 
        /// </summary>
        /// <param name="isLock">是否加锁 否则解锁</param>
        /// <returns>必须返回是</returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        /// <summary>
        /// 设备出问题时的提示处理接口
        /// </summary>
        /// <returns>必须返回是</returns>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }
        /// <summary>
        /// 重置设备的状态到初始化设定 比如炉温设备输出0度
        /// </summary>
        /// <returns>必须返回是</returns>
        bool ISolutionDevice.Reset()
        {
            return true;
        }

        /// <summary>
        /// 一个事件，当设备和主机之间进行通讯交互时，此事件发生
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
        /// <summary>
        /// 同步发送指令的线程监听设备发送过来的异步命令的时间间隔(ms)
        /// </summary>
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

        /// <summary>
        /// 是否虚拟设备 不是所以Flase
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        /// <summary>
        /// 支持的通讯模式
        /// </summary>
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
        /// 设定设备的通讯参数 此处通过配置
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Only the serial and network modes do anything; any other mode leaves CommSettings
            // and the address unchanged. Open throws if CommSettings was never assigned.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null serial config in the argument keeps the settings loaded in the
                // constructor, so the constructor's load acts as the fallback.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // The longer constructor is used only when DTR or RTS is on, and it passes both
                // flags with no handshake. When both are off, the shorter constructor takes only
                // port, baud rate, data bits, stop bits and parity.
                if (_SerialPortConfig.DtrEnable || _SerialPortConfig.RtsEnable)
                {
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                        _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity,
                        _SerialPortConfig.DtrEnable, _SerialPortConfig.RtsEnable, Handshake.None);
                }
                else
                {
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                    _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
                // The address is copied here but not sent. Open formats it in hex and passes it to
                // the new communication instance.
                _DeviceAddress = config.DeviceAddress;
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed text, so a bad
                // address or port fails here rather than in Open.
                var setting = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                // Connection attempts for the socket are retried up to four times.
                setting.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = setting;
                _DeviceAddress = config.DeviceAddress;

            }
        }
        /// <summary>
        /// 本设备是否满足测试要求
        /// 目前设备主都标记为满足
        /// </summary>
        /// <param name="args">参数</param>
        /// <returns>是如果满足</returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }


        /// <summary>
        /// 是否是一个拥有共同设备类型的ISolutionDevice对象
        /// 比如SR23可以认为是ITemperatureController类型的
        /// <para>原来的设计中判断IsOneTypeOf通过判断两个ISolutionDevice对象的类型是否相同，</para>
        /// <para>现在不采用这种方式，一个设备可能分离成几个不同的类型，比如SR23不仅是炉温控制器，还是温度计， 也是压力监控器os</para>
        /// <para>ISolutionDevice可以认为是其中一种设备，判断两个ISolutionDevice对象是否是一个类型的，只需判断他们是否是ITemperatureController类型的即可</para>
        /// <para>目前认为所有的设备都必须分解到现有的19个类型的设备接口的其中一个、多个或全部的基础上，此方法在其实现类中实现即可正确。比如SR23 is ITemperatureController 等</para>
        /// </summary>
        /// <param name="type">设备类型类型 比如typeof(ITemperatureController)</param>
        /// <returns>是如果是</returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }

        /// <summary>
        /// 是否作为设备的核心，比如压力组合设备PPC3就需要DPI800作为核心，DPI800就是PPC3的核心设备
        /// </summary>
        /// <param name="deviceID">设备主控类型各种设备Device.ID</param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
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
            get
            {
                return _DeviceAddress;
            }

        }
        /// <summary>
        /// Reports that this device accepts a bus address, which SetDeviceAddress and Open pass on
        /// in hex.
        /// </summary>
        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        /// <summary>
        /// The default is 0xff (255). When Open runs with no configured address, it sends this to
        /// the communication instance as the string "FF".
        /// </summary>
        private int _DeviceAddress = 0xff;
        /// <summary>
        /// 设备地址
        /// </summary>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            // The address is sent as uppercase hex without padding: 10 becomes "A" and 255 becomes
            // "FF". The cached value changes only after the call returns, so an exception here, or
            // a null instance before Open, leaves the old address in place.
            _DeviceCommInstance.SetAddress(deviceAddress.ToString("X"));
            _DeviceAddress = deviceAddress;
        }


        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 设备通讯实例
        /// </summary>
        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }
        /// <summary>
        /// 设备通讯配置
        /// </summary>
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
        /// 是否连接上设备 有意义
        /// </summary>
        bool IDevice.Online
        {
            // Reflects the live connection state of the communication instance, so it is only
            // meaningful after Open.
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }
        /// <summary>
        /// 设备有效否
        /// </summary>
        bool IDevice.Enabled
        {
            // The async receive callback checks this flag first, so disabling the device makes
            // that callback return at once.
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
        /// 打开设备，设定通讯参数，同时连接设备，测试设备是否在线
        /// </summary>
        /// <returns>如果设备打开，同时通讯畅通则是True</returns>
        bool IDevice.Open()
        {

            // The settings must come from InitializeCommunication, or be set directly, before
            // connecting. This is the only failure Open reports by throwing.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A previous instance is closed only if it is still connected. A disconnected one
                // is simply replaced by the new instance below.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();


                // A new communication instance is created on every Open. References to the
                // previous instance, including event subscriptions made through
                // DeviceCommInstance, stay on the old object.
                _DeviceCommInstance = new Selbera.Comm.Devices.SHIMADEN.SR23(ISolutionDeviceInterface.CommSettings);
              
                // The address is sent in the same hex form as SetDeviceAddress, for example 255
                // becomes "FF".
                _DeviceCommInstance.SetAddress(((IDevice)this).DeviceAddress.ToString("X"));
                // Failed commands are retried twice by the communication instance.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any exception from closing, creating or opening is logged and returned as false,
                // so callers see a connection failure, not an exception.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// 在关闭设备前的操作
        /// </summary>
        void IDevice.OnBeforeClose()
        {

        }
        /// <summary>
        /// 关闭设备的通讯端口等
        /// </summary>
        void IDevice.Close()
        {
            // The device is taken out of communication mode before the port is closed. Both calls
            // need the instance that Open created.
            _DeviceCommInstance.SetUnComMode();
            _DeviceCommInstance.Close();
        }
        /// <summary>
        /// true如果设备支持异步接收数据是指设备通讯机可以异步接收来自被下位机发送过来的信息
        /// false如果设备不支持 是Defaut
        /// </summary>
        bool IDevice.IsASyncReceived
        {
            get
            {
                return _IsASyncReceived;
            }
        }
        /// <summary>
        /// true当设备正忙于处理异步消息
        /// false设备不忙
        /// </summary>
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }
        /// <summary>
        /// 注册异步接收时的回调函数，此过程一般在初始化设备时调用
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing so that the callback's IsASyncReceived guard
            // already passes for the first event. The handler attaches to the communication
            // instance current at this moment, so this must run after Open.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }
        /// <summary>
        /// 异步信息回调函数，此设备处理器将截获所有来自于此设备的异步报文
        /// </summary>
        private void CommInstance_DataReceived()
        {
            // The callback returns without action when the device is disabled, when async
            // receiving is off, or when an earlier message is still marked as being handled.
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;
            try
            {
                // The busy flag is raised for the duration of the handling, and the finally block
                // always lowers it, even after a logged exception.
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
        /// 取消异步接收函数，此过程一般在设备关闭时调用
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // The handler is removed before the flag is cleared, mirroring the order used in
            // registration.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        #endregion

        #region 内部实现变量

        /// <summary>
        /// 设备是否接受异步接收
        /// </summary>
        bool _IsASyncReceived = false;
        bool _IsHandlingAsyncMessage = false;

        string MemoryStr = string.Empty;
        
        /// <summary>
        /// 设备通讯配置
        /// </summary>
        CommSettings _CommSettings = null;

        #endregion

        #region IDisposable 成员

        void IDisposable.Dispose()
        {
            // Disposes only the underlying communication object; nothing is done if Open has never
            // been called.
            if (_DeviceCommInstance != null)
                _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion
        #region ITemperatureController Members
        /// <summary>
        /// The rated range is -200 to 2300 °C. ITemperatureGauge.GetTemperatureRange returns this
        /// same object.
        /// </summary>
        TemperatureRange _RatedControlRange = new TemperatureRange(-200, 2300, TemperatureUnit.C);
        

        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            // No set-point limits are reported. TemperatureRange.Empty is returned on every read.
            get { return TemperatureRange.Empty; }
        }

        bool ITemperatureController.SupportSetControlRate
        {
            get { return true; }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get { return true; }
        }


        bool ITemperatureController.SupportExternalControlTemperature
        {
            get
            {
                return false;
            }
        }

        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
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
                return true;
            }
        }


        /// <summary>
        /// The manual-mode flag is cleared first, so the next SetSlewratePWM sends the manual-mode
        /// command again. Control starts only if the target was accepted. If either step fails, the
        /// method returns false, and a failed target means StartControl is never sent.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            lock (_lock)
            {
                isManualControlMode = false;
                // The value and unit are copied into the communication library's temperature type,
                // so no unit conversion happens here.
                var resp = this._DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                if (resp.IsCorrect)
                {
                    resp = this._DeviceCommInstance.StartControl();
                    return resp.IsCorrect;
                }
                return false;
            }
        }
        /// <summary>
        /// Returns null, not an empty value, when the read fails, so callers must check for null.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                var resp = this._DeviceCommInstance.GetCurrentTemperature();
                if (resp.IsCorrect)
                {
                    var result = new TemperatureControllerProcessValue();
                    // The state is always reported as Heating and IsStable as false; only the
                    // measured temperature comes from the device.
                    result.ControlState = ControllingTemperatureState.Heating;
                    result.MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(resp.Result.Value,resp.Result.Unit);
                    result.IsStable = false;
                    return result;
                }
                return null;
            }
        }
        /// <summary>
        /// A failed read returns Temperature.Empty instead of null, unlike GetProcessTemperature.
        /// </summary>
        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                var resp = this._DeviceCommInstance.GetCurrentSetTemperature();
                if (resp.IsCorrect)
                {
                    return new Cal2.MetrologyBase.Temperatures.Temperature(resp.Result.Value, resp.Result.Unit);
                }
                return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
            }
        }


        bool ITemperatureController.IsSupplyControlMode(Cal2.MetrologyBase.Temperatures.ControllingTemperatureState state)
        {
            return true;
        }
        /// <summary>
        /// Puts the controller in standby. The manual-mode flag is cleared before the command is
        /// sent, so it is cleared even when standby fails, and the next PWM call switches to manual
        /// mode again.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                isManualControlMode = false;
                var resp = this._DeviceCommInstance.Standby();
                if (resp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region ITemperatureSlewratePWM Members

        /// <summary>
        /// The pwm value is passed to the device unchanged. If the switch to manual mode fails, the
        /// method returns false without sending the PWM value, and the flag stays false so the next
        /// call tries the switch again.
        /// </summary>
        bool ITemperatureSlewratePWM.SetSlewratePWM(double pwm)
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse resp;
                // The controller is switched to manual mode once, on the first PWM call; after
                // that the cached flag skips the mode command. The flag is cleared when a target
                // temperature or standby is set, so the next PWM call switches it back.
                if (!isManualControlMode)
                {
                    resp = this._DeviceCommInstance.SetControlModel(ControlModel.MANUAL);
                    if (!resp.IsCorrect) return false;
                    isManualControlMode = true;
                }
               
                resp = this._DeviceCommInstance.SetPWM(pwm);
                return resp.IsCorrect;
            
            }
        }
        /// <summary>
        /// Shared by SetTargetTemperature, SetMeasureMode and SetSlewratePWM, all of which change
        /// it only while holding _lock. It starts false, so the first PWM call after construction
        /// always sends the manual-mode command.
        /// </summary>
        bool isManualControlMode = false;
        double ITemperatureSlewratePWM.GetSlewratePWM()
        {
            lock (_lock)
            {
                // Returns the PWM property of the communication instance under the lock. It needs
                // Open to have run.
                return _DeviceCommInstance.PWM;
            }
        }

        #endregion

        #region ITemperatureGauge Members

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Forwards to the controller interface through the self-reference, so the gauge and the
        /// controller report the same -200 to 2300 °C range.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return ((ISolutionDeviceInterface as ITemperatureController).RatedControlRange);
        }

        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            // Like the controller methods, this read takes the device lock, so it cannot
            // interleave with a command sent from another thread.
            lock (_lock)
            {
                // Same read as GetProcessTemperature. A failed read gives Temperature.Empty, not
                // null.
                var resp = this._DeviceCommInstance.GetCurrentTemperature();
                if (resp.IsCorrect) 
                    return new Cal2.MetrologyBase.Temperatures.Temperature(resp.Result.Value,resp.Result.Unit);
                else 
                    return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
            }
        }

        #endregion

        #region ITemperatureReference
        /// <summary>
        /// Returns true without sending anything; the unit argument is not used, and readings keep
        /// the unit the device reports.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return true;
        }

        #endregion

    }
}
