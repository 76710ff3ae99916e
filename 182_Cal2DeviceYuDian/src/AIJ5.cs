/*
 * Presents a temperature controller, reached through an AIJController5 connection, to the host
 * framework as a solution device, temperature controller, slew-rate PWM source, gauge and
 * reference. InitializeCommunication must build the serial or network settings first. Open then
 * creates a new AIJController5 from those settings and the stored station address. Every member
 * that sends commands uses that instance, so it fails until Open has run. Temperature, PWM and
 * identity calls share one lock. State carried between calls: a cached rated range, the last
 * process value with a timestamp that SetTargetTemperature resets, a manual-mode flag for PWM, and
 * a flag that moves process reads to a fallback path.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Exceptions;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.YuDian;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using System.Threading;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;


#endregion

namespace Cal2.Device.YuDian
{
    [ConfigurableDevice("6540")]
    public class AIJ5 : ISolutionDevice, IDevice, IDisposable, ITemperatureController, ITemperatureSlewratePWM, ITemperatureGauge, ITemperatureReference
    {
        #region --fields--

        /// <summary>
        /// Every interface member below is implemented explicitly, so the class reaches its own
        /// members through this interface-typed reference to itself, which the constructor sets.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Temperature, PWM and identity queries hold this lock so their commands on the shared
        /// connection do not interleave; Open, Close, SetDeviceAddress, Online and Enabled do not
        /// take it.
        /// </summary>
        private object _lock = new object();

        private string MemoryStr = string.Empty;

        public AIJ5()
        {
            ISolutionDeviceInterface = this;
            // These serial parameters stay in use unless InitializeCommunication receives a
            // configuration that carries its own serial settings.
            _SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig("YuDian_AIJ5.2");
        }

        # region ISolutionDevice接口成员
        System.Collections.Generic.List<Cal2.Device.Interfaces.Base.ISolutionDevice> _ISubDevices;
        List<ISolutionDevice> Cal2.Device.Interfaces.Base.ISolutionDevice.ISubDevices
        {
            get { return this._ISubDevices; }
            set { this._ISubDevices = value; }
        }

        ISolutionDevice _HostDevice;
        ISolutionDevice Cal2.Device.Interfaces.Base.ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { this._HostDevice = value; }
        }
        #endregion
        /// <summary>
        /// Forwards to the connection instance, which exists only after Open has run.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }
        string Cal2.Device.Interfaces.Base.ISolutionDevice.DeviceID
        {
            get { return "YuDian_AIJ5.2"; }
        }
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("YuDian_AIJ5.2");

        Cal2.Device.Base.DeviceInfo.DeviceInfoBase Cal2.Device.Interfaces.Base.ISolutionDevice.DeviceInfo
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
        /// No error state is tracked, so this always reports false.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.HasError
        {
            get
            {
                return false;
            }
        }
        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection Cal2.Device.Interfaces.Base.ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every get, so nothing added to it is kept between
            // calls.
            get { return new DeviceErrorMessageCollection(1); }
        }
        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The device code is the serial number read from the controller over the open
                // connection.
                return _DeviceCommInstance.GetSN();
            }
        }
        /// <summary>
        /// Type and version both return the same fixed string that DeviceID reports, without
        /// contacting the device.
        /// </summary>
        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                return "YuDian_AIJ5.2";
            }
        }
        string Cal2.Device.Interfaces.Base.ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                return "YuDian_AIJ5.2";
            }
        }

        /// <summary>
        /// Initialization, keyboard lock, LostTrouble and Reset all return true without sending any
        /// command.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.InitializeDevice(Cal2.Device.Base.DeviceInitializationArgument argument)
        {
            return true;
        }
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.LostTrouble()
        {
            return true;
        }
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.Reset()
        {
            return true;
        }

        DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler Cal2.Device.Interfaces.Base.ISolutionDevice.OnInstrumentComm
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
        /// 同步获取数据时间间隔
        /// </summary>
        private int _SyncReceiveInterval = 300;
        int Cal2.Device.Interfaces.Base.ISolutionDevice.SyncReceiveInterval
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

        void Cal2.Device.Interfaces.Base.ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {

            }
        }
        void Cal2.Device.Interfaces.Base.ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {

            }
        }
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }


        ObservableCollection<CommunicationMode> Cal2.Device.Interfaces.Base.ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        /// <summary>
        /// Both serial and network connections are offered, and DefaultCommMode picks serial.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };


        CommunicationMode Cal2.Device.Interfaces.Base.ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        protected Cal2.Device.Communications.SerialPortConfig _SerialPortConfig = new Cal2.Device.Communications.SerialPortConfig();

        /// <summary>
        /// For serial mode, the settings are built from the configured port name plus the current
        /// _SerialPortConfig, and the device address is taken from the configuration. For network
        /// mode, the settings are built from the parsed IP address and port, with
        /// MaxConnectRetryCount set to 4, and the stored address is kept. Any other mode leaves
        /// CommSettings unchanged.
        /// </summary>
        void Cal2.Device.Interfaces.Base.ISolutionDevice.InitializeCommunication(Cal2.Device.Communications.CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                _DeviceAddress = config.DeviceAddress;
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed text, for example a port of
                // "abc", and the settings are then left as they were.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500) { MaxConnectRetryCount = 4 };
            }
        }

        bool Cal2.Device.Interfaces.Base.ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// 检查设备的类型属性是否匹配传入的参数
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.AsOneTypeOf(System.Type type)
        {
            return true;
        }

        /// <summary>
        /// 指出该设备是否一个主机设备
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        #endregion
        /// <summary>
        /// Defaults to 255 until a serial configuration or SetDeviceAddress replaces it; Open
        /// narrows it to a byte for the station.
        /// </summary>
        private int _DeviceAddress = 255;
        int Cal2.Device.Interfaces.Base.IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        void Cal2.Device.Interfaces.Base.IDevice.SetDeviceAddress(int deviceAddress)
        {
            // Updates the station on the live instance immediately and stores the address for the
            // next Open; the byte cast keeps only the low 8 bits, so 256 becomes 0.
            _DeviceCommInstance.Station = (byte)deviceAddress;
            _DeviceAddress = deviceAddress;
        }

        bool Cal2.Device.Interfaces.Base.IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        AIJController5 _DeviceCommInstance = null;
        BaseDevice Cal2.Device.Interfaces.Base.IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings _CommSettings;
        CommSettings Cal2.Device.Interfaces.Base.IDevice.CommSettings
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
        /// Online and Enabled forward to the current connection instance and need Open to have
        /// created it.
        /// </summary>
        bool Cal2.Device.Interfaces.Base.IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

        bool Cal2.Device.Interfaces.Base.IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// 打开设备
        /// </summary>
        /// <returns></returns>
        bool Cal2.Device.Interfaces.Base.IDevice.Open()
        {
            // Open creates a fresh AIJController5 on each call, so communication settings must
            // exist before the instance can be built.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A previously connected instance is closed first so two instances are not left
                // connected at once.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();

                _DeviceCommInstance = new AIJController5(ISolutionDeviceInterface.CommSettings);
                // The station comes from the stored address, so SetDeviceAddress or
                // InitializeCommunication must run before Open for the address to take effect.
                _DeviceCommInstance.Station = (byte)(this as IDevice).DeviceAddress;//设置地址
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception err)
            {
                Cal2Logger.Instance.Exception(err);
                return false;
            }
        }
        void Cal2.Device.Interfaces.Base.IDevice.OnBeforeClose()
        {

        }

        void Cal2.Device.Interfaces.Base.IDevice.Close()
        {
            // Closes the current connection instance; the instance itself is kept, so a later Open
            // replaces it.
            _DeviceCommInstance.Close();
        }

        #region IDevice接口成员

        bool _IsASyncReceived;
        bool Cal2.Device.Interfaces.Base.IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool _IsHandlingAsyncMessage;
        bool Cal2.Device.Interfaces.Base.IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }
        /// <summary>
        /// The flag is set before subscribing, so the handler's guard already passes when the first
        /// event arrives.
        /// </summary>
        void Cal2.Device.Interfaces.Base.IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (System.Exception err)
            {
                Cal2Logger.Instance.Exception(err);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        void Cal2.Device.Interfaces.Base.IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes first and then clears the flag, the reverse of the registration order.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable 成员

        void IDisposable.Dispose()
        {
            // Disposes the underlying connection object of the current instance.
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion


        /***************************************恒温器（温度计）参数配置***************************************/

        /// <summary>
        /// 环境试验箱额定温度量程（即厂家规定的短时间内【如5分钟】能连续测量的温度范围）。
        /// </summary>
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                lock (_lock)
                {
                    // The rated range is read from the device once and cached. A failed read
                    // leaves the cache null, returns null and is retried on the next get. The
                    // library range is converted to the framework's TemperatureRange with the same
                    // bounds and unit.
                    if (_RatedControlRange == null)
                    {
                        iResponse<Selbera.Domain.Thermology.TemperatureRange> response = _DeviceCommInstance.GetControllerRange();
                        if (response.IsCorrect)
                        {
                            _RatedControlRange = new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
                        }
                    }
                    return _RatedControlRange;
                }
            }
        }

        private TemperatureRange _RatedControlRange = null;

        /// <summary>
        /// 恒温器可调设定值温度量程。
        /// </summary>
        TemperatureRange ITemperatureController.SetPointRange
        {
            // No adjustable set-point range is reported; callers receive TemperatureRange.Empty.
            get { return TemperatureRange.Empty; }
        }

        /// <summary>
        /// 环境试验箱是否支持设置控温斜率
        /// </summary>
        bool ITemperatureController.SupportSetControlRate
        {
            get { return true; }
        }

        /// <summary>
        /// 环境试验箱是否支持读取控温状态
        /// </summary>
        bool ITemperatureController.SupportReadControlStatus
        {
            get { return true; }
        }

        /// <summary>
        /// 环境试验箱是否支持外部设定被控温度
        /// </summary>
        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return false; }
        }

        /// <summary>
        /// 环境试验箱是否支持写入控温状态
        /// </summary>
        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return false; }
        }

        /// <summary>
        /// Accepts any settings and returns true without contacting the device.
        /// </summary>
        bool ITemperatureController.SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            return true;
        }
        /// <summary>
        /// Starts true and becomes false only when the primary process read fails and the fallback
        /// read succeeds; after that every process read goes straight to the fallback.
        /// </summary>
        private bool isSupportOKWMK = true;//是否支持读自校平温度命令

        /// <summary>
        /// Display precision is fixed at 3 decimals, and SetDisplayDecimals accepts any value
        /// without changing it.
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 3; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }

        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return true;
        }

        bool ITemperatureController.SetTargetTemperature(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            lock (_lock)
            {
                // The current set point and run state are read before writing, so a target equal
                // to the stored set point, for example 25 °C against 25 °C in 自动, returns true
                // with no write and no restart.
                var preTemp = _DeviceCommInstance.GetCurrentSetTemperature();//获取当前设定值
                var newTemp = new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit);
                var crtState = _DeviceCommInstance.GetControlState();
                // Skips the write only when the set point already matches in Celsius and the
                // controller is in 自动; a matching set point in any other state is rewritten and
                // control is restarted. If either read fails, the set point is written.
                if (preTemp.IsCorrect && crtState.IsCorrect && preTemp.Result.ToUnit(TemperatureUnit.C).Value == newTemp.ToUnit(TemperatureUnit.C).Value && crtState.Result == EnumAIJRunningState.自动)
                {
                    return true;
                }
                iResponse response = _DeviceCommInstance.SetTargetTemperature(newTemp);
                if (response.IsCorrect)
                {

                    // Resetting the timestamp restarts the window in which GetProcessTemperature
                    // returns its cached value, so readings taken just before the new set point
                    // are served for the next few seconds.
                    dateTime = DateTime.UtcNow;//重设时间

                    // Control is started after the set point is accepted; the method returns true
                    // and clears the manual flag only when the start succeeds.
                    iResponse responseStart = _DeviceCommInstance.StartControl();
                    if (responseStart.IsCorrect)
                    {
                        isManualControlMode = false;
                        return true;
                    }
                }
                // False when either the write or the start fails; after a failed start the new set
                // point may already be stored in the device.
                return false;
            }
        }
        /// <summary>
        /// 自校平温度
        /// </summary>
        private int StopGetCurrentTemperatureTime = 3;//设定恒温后停止读取自校平温度的时间
        /// <summary>
        /// Uses UTC so local clock changes do not affect the cache window; it starts at
        /// construction time.
        /// </summary>
        private DateTime dateTime = DateTime.UtcNow;
        /// <summary>
        /// Last process value built by GetProcessTemperature; it is returned only inside the window
        /// measured from dateTime.
        /// </summary>
        TemperatureControllerProcessValue temperatureControllerProcessValue = null;
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                if (isSupportOKWMK)
                {
                    // While fewer than StopGetCurrentTemperatureTime seconds have passed since
                    // dateTime, a cached value is returned without a device read. For example, a
                    // target set at t=0s gives the cached value at t=2s and a fresh read at t=3s.
                    // Only SetTargetTemperature moves dateTime, so once the window passes every
                    // call reads the device.
                    if (temperatureControllerProcessValue != null && DateTime.UtcNow - dateTime < new TimeSpan(0, 0, StopGetCurrentTemperatureTime))
                    {
                        return temperatureControllerProcessValue;
                    }

                    var response = _DeviceCommInstance.GetCurrentTemperature();
                    if (response.IsCorrect)
                    {
                        var tv = new TemperatureControllerProcessValue();
                        // The run state reported by the connection instance is mapped the other
                        // way round: 自动 becomes Stop, 停止 becomes Running and 手动 becomes Standby.
                        // Any other state leaves ControlState as the new object set it.
                        if (_DeviceCommInstance.ControlState == EnumAIJRunningState.自动)
                            tv.ControlState = ControllingTemperatureState.Stop;//运行状态与控制状态相反，故将状态取反显示
                        else if (_DeviceCommInstance.ControlState == EnumAIJRunningState.停止)
                            tv.ControlState = ControllingTemperatureState.Running;
                        else if (_DeviceCommInstance.ControlState == EnumAIJRunningState.手动)
                            tv.ControlState = ControllingTemperatureState.Standby;
                        tv.MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(response.Result.Value, response.Result.Unit);
                        // Stability is never detected here, so every reading reports IsStable as
                        // false.
                        tv.IsStable = false;
                        temperatureControllerProcessValue = tv;
                        return tv;
                    }
                    // When the primary read fails, the fallback read is tried. If it succeeds, the
                    // primary path is switched off for the life of this object, and later readings
                    // carry ControlState Unknown with no cache window.
                    var mpvRes = GetProcessTemperatureByMPV();
                    if (mpvRes != null)
                    {
                        isSupportOKWMK = false;
                        temperatureControllerProcessValue = mpvRes;
                        return mpvRes;
                    }
                    else
                    {
                        // When both reads fail, the flag stays true, so the next call tries the
                        // primary path again.
                        return null;
                    }
                }
                return GetProcessTemperatureByMPV();
            }
        }
        /// <summary>
        /// 当读取自校平温度异常时，读取实测温度
        /// </summary>
        /// <returns></returns>
        private TemperatureControllerProcessValue GetProcessTemperatureByMPV()
        {
            var response = _DeviceCommInstance.GetCurrentTemperature();
            if (response.IsCorrect)
            {
                var v = new TemperatureControllerProcessValue();
                v.ControlState = ControllingTemperatureState.Unknown;
                v.MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(response.Result.Value, response.Result.Unit);
                v.IsStable = false;
                return v;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取设定值温度
        /// </summary>
        /// <returns></returns>
        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                // Returns Temperature.Empty instead of throwing when the device read fails.
                var response = _DeviceCommInstance.GetCurrentSetTemperature();
                if (response.IsCorrect)
                {
                    return new Cal2.MetrologyBase.Temperatures.Temperature(response.Result.Value, response.Result.Unit);
                }
                return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
            }
        }

        /// <summary>
        /// Standby,Running,Stop
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            // Every control state is reported as supported, whatever the argument.
            return true;
        }

        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                // Standby ends manual control. Clearing the flag on success makes the next
                // SetSlewratePWM send the manual-mode command again.
                var response = _DeviceCommInstance.Standby();
                if (response.IsCorrect)
                {
                    isManualControlMode = false;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Records whether the manual-mode command has been accepted; successful
        /// SetTargetTemperature and SetMeasureMode calls clear it.
        /// </summary>
        private bool isManualControlMode = false;//当前是否处于手动控温模式
        bool ITemperatureSlewratePWM.SetSlewratePWM(double pwm)
        {
            lock (_lock)
            {
                // The device is put into manual mode only once per mode change. For example,
                // SetSlewratePWM(40) then SetSlewratePWM(60) sends manual mode plus PWM 40, then
                // only PWM 60. A failed mode switch returns false without sending the PWM value.
                if (!isManualControlMode)
                {
                    var responseMcMode = _DeviceCommInstance.SetManualControlMode();
                    if (!responseMcMode.IsCorrect) return false;
                    isManualControlMode = true;
                }
                
                var response = _DeviceCommInstance.SetPWM(pwm);
                // A failed PWM write returns false but leaves the manual flag set, so the retry
                // skips the mode command.
                return response.IsCorrect;
            }
        }

        double ITemperatureSlewratePWM.GetSlewratePWM()
        {
            lock (_lock)
            {
                // Returns the PWM property held by the connection instance; no command is sent
                // from this method.
                return _DeviceCommInstance.PWM;
            }
        }

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // Uses the same cached rated control range as the controller, so it is null when that
            // device read fails.
            return (this as ITemperatureController).RatedControlRange;
        }

        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            // Like the controller reads, this call takes the lock, so it does not overlap another
            // command on the same connection.
            lock (_lock)
            {
                // Sends the same read as the controller's process temperature but returns only the
                // value, with Temperature.Empty on failure.
                var response = _DeviceCommInstance.GetCurrentTemperature();
                if (response.IsCorrect)
                    return new MetrologyBase.Temperatures.Temperature(response.Result.Value, response.Result.Unit);
                return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
            }
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            // Any unit is accepted without change; readings keep the unit the device reports.
            return true;
        }
    }
}
