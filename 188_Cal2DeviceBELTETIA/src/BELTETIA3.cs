/*
 * Adapts one temperature furnace to the Cal2 device interfaces through explicit interface members,
 * most of which either return fixed answers or forward to a ShimaxCommonController. The calls must
 * come in order: InitializeCommunication stores serial or network settings in _CommSettings, then
 * Open builds the controller from them and sends it the device address. Reads of temperature and
 * device information, target setting, standby and PWM output all run under _lock. The
 * isManualControlMode flag is shared between the PWM method and the control methods, and
 * isSupportOKWMK records which of two read paths GetProcessTemperature takes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.SHIMAX;
using Cal2.Exceptions;
using Selbera.Comm.Devices;

namespace Cal2.Device.BELTETIA
{
    /// <summary>
    /// 恒温槽BELTETIA
    /// </summary>
    [ConfigurableDevice("6531")]
    public class BELTETIA3 : ISolutionDevice, ITemperatureSlewratePWM, IMeasuringCapability, ITemperatureField, ITemperatureReference, ITemperatureGauge, ITemperatureController
    {
        #region 变量
        /// <summary>
        /// 用于对接口属性赋值
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Sub-devices and the host device are only stored and handed back through the
        /// ISolutionDevice properties; nothing else in this class reads them.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        private Thread SyncDataUploadThread;
        /// <summary>
        /// This is null until InitializeCommunication assigns it through the interface property,
        /// and Open throws MissingCommSettingException while it is still null.
        /// </summary>
        private CommSettings _CommSettings;
        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler;
        /// CommInstance_DataReceived returns at once while it is false.
        /// </summary>
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;

        /// <summary>
        /// These are the default serial parameters, and derived classes can replace them.
        /// InitializeCommunication swaps them only when the configuration supplies its own, so
        /// otherwise baud rate, data bits, stop bits and parity come from here.
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// This stays null until Open. Every member that uses it without a null check, such as
        /// IsExist, Close, Online and SetDeviceAddress, therefore needs Open to have run first.
        /// </summary>
        private ShimaxCommonController _DeviceCommInstance = null;
        /// <summary>
        /// This serializes the device reads, writes and mode changes so that two threads never send
        /// commands to the controller at the same time.
        /// </summary>
        private object _lock = new object();
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("BELTETIA3");
        /// <summary>
        /// The default is 300, and the value is only stored and returned through
        /// SyncReceiveInterval.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        /// <summary>
        /// InitializeCommunication handles exactly these two modes; any other mode leaves the
        /// settings unchanged.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        /// <summary>
        /// The address goes to the controller as uppercase hexadecimal text. For example, the
        /// default 0xFF (255) becomes "FF" and an address of 10 becomes "A".
        /// </summary>
        private int _DeviceAddress = 0xFF;
        private string MemoryStr = string.Empty;// 保存通道数组值
        private TemperatureRange _RatedControlRange = null;
        /// <summary>
        /// This starts true. GetProcessTemperature clears it once its first read fails and the
        /// helper read succeeds, and nothing sets it back to true afterwards.
        /// </summary>
        private bool isSupportOKWMK = true;//是否支持获取OKW协议
        /// <summary>
        /// This is true only after SetSlewratePWM has switched the controller to Manual, so that
        /// the mode command is sent just once. A successful SetTargetTemperature or SetMeasureMode
        /// clears it.
        /// </summary>
        private bool isManualControlMode = false;//是否手动控制模式
        public BELTETIA3()
        {
            // Explicit interface members cannot be called on this directly, so the cached
            // interface reference is used to reach properties such as CommSettings and
            // DeviceAddress from inside the class.
            this.ISolutionDeviceInterface = this;
        }

        #endregion

        #region ISolutionDevice 成员

        #region--Host & Host属性----

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get
            {
                return this._ISubDevices;
            }
            set
            {
                this._ISubDevices = value;
            }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get
            {
                return this._HostDevice;
            }
            set
            {
                this._HostDevice = value;
            }
        }

        #endregion

        #region---设备基本信息----

        /// <summary>
        /// Forwards to the controller under the lock.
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
            get { return "BELTETIA3"; }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get
            {
                return this._DeviceInfo;
            }
            set
            {
                _DeviceInfo = value;
            }
        }

        bool ISolutionDevice.HasError
        {
            // No error state is tracked, so this reports no error whatever the device has done.
            get { return false; }
        }


        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is built on every get, so anything added to it is not kept.
                return new DeviceErrorMessageCollection(1);
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The serial number is read from the controller under the lock.
                return this._DeviceCommInstance.GetSN();
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "BELTETIA3";
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return this._DeviceCommInstance.GetVersion();
            }
        }


        #endregion

        #region---设备控制----

        /// <summary>
        /// 初始化设备，用于现场使用，无法直接替代校准系统中的 Close和Initialize方法。
        /// </summary>
        /// <param name="argument"></param>
        /// <returns></returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {

            // No device-side initialization is performed here, and success is reported
            // unconditionally.
            return true;
        }

        /// <summary>
        /// LockKeyboard, LostTrouble and Reset all report success without sending anything to the
        /// device.
        /// </summary>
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
            add
            {
                this._OnInstrumentComm += value;
            }
            remove
            {
                this._OnInstrumentComm -= value;
            }
        }

        int ISolutionDevice.SyncReceiveInterval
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
        /// 开始数据回送(测量数据)。
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
            }
        }

        /// <summary>
        /// 停止数据回送(测量数据)。
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
            }
        }
        #endregion

        #region---设备虚拟化----
        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }

        #endregion

        #region---设备通讯----
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return this._commModes;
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
        /// This must be called before Open, because Open builds the controller only from the
        /// CommSettings stored here.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            lock (_lock)
            {
                if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    if (config.SerialPortConfig != null)
                    {
                        // Keeping the previous _SerialPortConfig when none is supplied means a
                        // derived class's loaded defaults survive a configuration that names only
                        // the port.
                        this._SerialPortConfig = config.SerialPortConfig;
                    }
                    this.ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, this._SerialPortConfig.Baudrate, this._SerialPortConfig.DataBits,
                                                                             this._SerialPortConfig.StopBits, this._SerialPortConfig.Parity);
                    // Only the serial branch takes the address from the configuration. In network
                    // mode _DeviceAddress keeps its earlier value, 0xFF by default, and Open still
                    // sends it.
                    this._DeviceAddress = config.DeviceAddress;
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on malformed or null text, and that
                    // exception leaves this method after the lock is released.
                    SocketCommSettings setting = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    // Allows up to four connection retries for the socket.
                    setting.MaxConnectRetryCount = 4;
                    this.ISolutionDeviceInterface.CommSettings = setting;
                }
            }
        }
        #endregion

        #region--设备能力----
        /// <summary>
        /// 判断设备的用途是否匹配当前的需求
        /// 比如:0-50mv mv有量程范围
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// This returns true for any type passed in, so a type check through this member always
        /// succeeds.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true;
        }
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // The device never acts as host for another device ID.
            return false;
        }

        #endregion

        #endregion

        #region IDevice 成员

        #region-----设备通讯基本信息----
        /// <summary>
        /// 获取设备通讯地址。
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                return this._DeviceAddress;
            }
        }
        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }
        /// <summary>
        /// 设置设备通讯地址
        /// 若该产品没有设置通讯地址，把地址保存到当前对象中。
        /// </summary>
        /// <param name="deviceAddress">设备通讯地址</param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            // The address is sent to the device first and only then stored, so if the call throws,
            // the stored address stays unchanged. For example, 16 is sent as "10". Unlike most
            // device calls, this one does not take _lock.
            this._DeviceCommInstance.SetAddress(deviceAddress.ToString("X"));
            this._DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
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
            get
            {
                return this._CommSettings;
            }
            set
            {
                this._CommSettings = value;
            }
        }

        bool IDevice.Online
        {
            // Reads the controller's Connected state, so the controller must already exist.
            get { return this._DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get
            {
                return this._DeviceCommInstance.Enabled;
            }
            set
            {
                this._DeviceCommInstance.Enabled = value;
            }
        }
        /// <summary>
        /// 打开设备通讯连接。
        /// </summary>
        /// <returns>成功打开后返回:true.否则返回:false。</returns>
        bool IDevice.Open()
        {
            lock (this._lock)
            {
                // This reads _CommSettings through the interface property. The exception below is
                // thrown outside the try block, so it reaches the caller rather than turning into
                // false.
                if (this.ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    // A still-connected controller is closed before it is replaced so that its
                    // port is released. A previous instance that is not connected is simply
                    // dropped.
                    if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected) this._DeviceCommInstance.Close();
                    this._DeviceCommInstance = new ShimaxCommonController(this.ISolutionDeviceInterface.CommSettings);
                    // The controller is given the address as hexadecimal text, for example 255 as
                    // "FF".
                    this._DeviceCommInstance.SetAddress(this.ISolutionDeviceInterface.DeviceAddress.ToString("X"));
                    // The controller retries a failed command twice.
                    this._DeviceCommInstance.RetryCount = 2;
                    // Returns the controller's own Open result. Any exception, including one from
                    // the constructor, is logged and turned into false.
                    return this._DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }
        void IDevice.OnBeforeClose()
        {
        }
        /// <summary>
        /// 关闭设备通讯连接。
        /// </summary>
        void IDevice.Close()
        {
            // This runs without _lock and needs a controller created by Open.
            this._DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            this._IsASyncReceived = true;
            // The flag is set before subscribing so that the handler accepts data from its first
            // call. Each call adds one more subscription, so registering twice delivers each event
            // twice.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        private void CommInstance_DataReceived()
        {
            // Data is ignored unless the device is enabled and registered for async receipt and no
            // earlier message is still being handled.
            if (!this.ISolutionDeviceInterface.Enabled) return;
            if (!this.ISolutionDeviceInterface.IsASyncReceived) return;
            if (this.ISolutionDeviceInterface.IsHandlingAsyncMessage) return;

            try
            {
                this._IsHandlingAsyncMessage = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Clearing the flag in finally means a thrown exception cannot leave it stuck at
                // true and block later messages.
                this._IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // The handler is removed before the flag is cleared.
            this.ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            this._IsASyncReceived = false;
        }

        #endregion

        #endregion

        #region IDisposable 成员

        void IDisposable.Dispose()
        {
            // Only the underlying comm instance is disposed, and nothing is done if Open was never
            // called.
            if (this._DeviceCommInstance != null) this._DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region---温控接口----
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                return this._RatedControlRange;
            }
        }
        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                // This returns TemperatureRange.Empty rather than the 0–1210 °C range that
                // ITemperatureField.GetTemperatureFieldSetPointRange reports.
                return TemperatureRange.Empty;
            }
        }

        /// <summary>
        /// Pid控温模式速率可更改(升温速率，降温速率)
        /// </summary>
        /// <returns></returns>
        bool ITemperatureController.SupportSetControlRate
        {
            get { return true; }
        }
        /// <summary>
        /// 是否支持可提供控制状态指示
        /// </summary>
        /// <returns></returns>
        bool ITemperatureController.SupportReadControlStatus
        {
            get { return true; }
        }
        /// <summary>
        /// 获取是否支持外控探头
        /// </summary>
        /// <returns></returns>
        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        bool ITemperatureController.CanWriteControllingTemperature
        {
            get
            {
                return false;
            }
        }

        bool ITemperatureController.SetControllingTemperatureSettings(Selbera.Comm.Data.Common.ControllingTemperatureSettings settings)
        {

            // The settings are ignored and success is reported.
            return true;
        }

        /// <summary>
        /// 最大显示小数位
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals
        {
            get
            {
                return 3;
            }
        }
        /// <summary>
        /// 默认显示小数位
        /// </summary>
        int ITemperatureController.DefaultDisplayDecimals
        {
            get
            {
                return 3;
            }
        }
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            // The requested decimals are ignored, and both display properties stay fixed at 3.
            return true;
        }

        /// <summary>
        /// 设置目标温度
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (_lock)
            {
                // Control is started only after the target is accepted; true is returned only
                // when control also starts.
                iResponse responseTemperature = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                if (responseTemperature.IsCorrect)
                {
                    iResponse responseStart = _DeviceCommInstance.StartControl();
                    if(responseStart.IsCorrect)
                    {
                        // Clearing the flag means a later SetSlewratePWM sends the Manual mode
                        // command again before it writes its PWM value.
                        isManualControlMode = false;
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 获得实测温度和控温状态
        /// </summary>
        /// <returns>实测温度</returns>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                // While the flag is set, the state is read from the controller's ControlState
                // after a successful temperature read.
                if (isSupportOKWMK)
                {
                    iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentTemperature();
                    if (response.IsCorrect)
                    {
                        TemperatureControllerProcessValue processValue = new TemperatureControllerProcessValue();
                        // PID, Standby and Manual map to the matching ControllingTemperatureState.
                        // Any other value leaves ControlState at the default of a new
                        // TemperatureControllerProcessValue.
                        if (_DeviceCommInstance.ControlState == Selbera.Comm.Devices.SHIMAX.Data.ControlModel.PID)
                            processValue.ControlState = ControllingTemperatureState.PID;
                        else if (_DeviceCommInstance.ControlState == Selbera.Comm.Devices.SHIMAX.Data.ControlModel.Standby)
                            processValue.ControlState = ControllingTemperatureState.Standby;
                        else if (_DeviceCommInstance.ControlState == Selbera.Comm.Devices.SHIMAX.Data.ControlModel.Manual)
                            processValue.ControlState = ControllingTemperatureState.Manual;
                        processValue.MeasureTemperature = new Temperature(response.Result.Value, response.Result.Unit);
                        // Stability is not taken from the device, so every value returned here
                        // reports false.
                        processValue.IsStable = false;
                        return processValue;
                    }
                    else
                    {
                        //若不支持OKW命令，则使用MPV 命令
                        TemperatureControllerProcessValue temp = this.GetProcessTemperatureByMPV();
                        // If the helper succeeds, the flag is cleared so that later calls go
                        // straight to the helper. If it fails too, null is returned and the flag
                        // stays set, so the next call tries the first path again.
                        if (temp != null)
                        {
                            isSupportOKWMK = false;
                            return temp;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    // Once the flag is cleared, each call uses only the helper path, which reports
                    // no control state.
                    return this.GetProcessTemperatureByMPV();
                }
            }
        }
        /// <summary>
        /// 通过MPV 命令获取实测温度
        /// </summary>
        /// <returns></returns>
        private TemperatureControllerProcessValue GetProcessTemperatureByMPV()
        {
            // This takes no lock of its own and is only called from GetProcessTemperature while
            // _lock is held.
            iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentTemperature();
            if (response.IsCorrect)
            {
                TemperatureControllerProcessValue processValue = new TemperatureControllerProcessValue();
                // Empty marks a measurement with no control state, so callers cannot tell PID,
                // Standby or Manual on this path.
                processValue.ControlState = ControllingTemperatureState.Empty;
                processValue.MeasureTemperature = new Temperature(response.Result.Value, response.Result.Unit);
                processValue.IsStable = false;
                return processValue;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获得当前的控制温度
        /// </summary>
        /// <returns>当前的控制目标温度</returns>
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentSetTemperature();
                if (response.IsCorrect)
                {
                    return new Temperature(response.Result.Value, response.Result.Unit);
                }
                // A failed read returns Temperature.Empty instead of null, so callers have to test
                // for Empty.
                return Temperature.Empty;
            }
        }
        /// <summary>
        /// 判断是否支持当前的控温方式(满足哪种状态下的接口)
        /// </summary>
        /// <param name="state">ControllingTemperatureState.Empty指只测量</param>
        /// <returns></returns>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            // This reports support for every state, including Empty (measure only).
            return true;
        }
        /// <summary>
        /// 状态设置为监测模式
        /// </summary>
        /// <returns></returns>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                // Standby is the command that puts the device into measurement mode. The manual
                // flag is cleared only when that command succeeds, and it is left as it was on
                // failure.
                iResponse resonpseTemperature = _DeviceCommInstance.Standby();

                if (resonpseTemperature.IsCorrect)
                {
                    isManualControlMode = false;
                    return true;
                }
                
                else
                    return false;
            }
        }

        #endregion

        #region 输出功率接口ITemperatureSlewratePWM 成员
        /// <summary>
        /// 设置温度输出，0--1之间
        /// </summary>
        /// <param name="pwm"></param>
        /// <returns></returns>
        bool ITemperatureSlewratePWM.SetSlewratePWM(double pwm)
        {
            lock (_lock)
            {
                iResponse response;

                // The mode switch is sent only when the flag is clear. If it fails, false is
                // returned before any PWM value is sent and the flag stays false, so the next call
                // tries the switch again.
                if (!isManualControlMode)
                {
                    response = _DeviceCommInstance.SetControlModel(Selbera.Comm.Devices.SHIMAX.Data.ControlModel.Manual);
                    if (!response.IsCorrect) return false;
                    isManualControlMode = true;
                }
                // The pwm value is passed unchanged to the controller, with no range check in this
                // method.
                response = _DeviceCommInstance.SetPWM(pwm);

                return response.IsCorrect;
            }
        }

        double ITemperatureSlewratePWM.GetSlewratePWM()
        {
            lock (_lock)
            {

                // Returns the controller's PWM property as it stands, without sending a command or
                // checking a response.
                return _DeviceCommInstance.PWM;
            }
        }

        #endregion

        #region 温场接口ITemperatureField 成员
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get
            {
                // The temperature field is reported as a furnace.
                return TemperatureFieldType.Furnace;
            }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            // The rated field range is 0–1200 °C. The set-point range below reaches 10 °C higher,
            // to 1210 °C.
            return new TemperatureRange(0, 1200, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0, 1210, Selbera.Domain.Thermology.TemperatureUnit.C);
        }

        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                // Names ITemperatureField as the interface that carries this device's display
                // range information.
                return typeof(ITemperatureField);
            }
        }
        #endregion

        #region 测温接口ITemperatureGauge 成员
        bool ITemperatureGauge.IsStandaloneDevice
        {
            // The gauge is reported as part of the controller device rather than as a standalone
            // instrument.
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // This returns the controller's RatedControlRange by casting the cached interface
            // reference.
            return (this.ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                // Like the controller interface methods, this reads under _lock.
                iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentTemperature();
                // A failed read returns Temperature.Empty rather than null.
                if (response.IsCorrect)
                    return new Temperature(response.Result.Value, response.Result.Unit);
                else
                    return Temperature.Empty;
            }
        }

        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            // The unit is ignored and success is reported, so readings keep whatever unit the
            // controller reports.
            return true;
        }
        #endregion
    }
}
