/*
 * Adapts a temperature controller, reached over a serial port or a network socket, to the
 * ISolutionDevice, ITemperatureController and ITemperatureSlewratePWM interfaces by forwarding
 * calls to a ConST40012 communication object. InitializeCommunication builds the comm settings.
 * Open then creates a fresh ConST40012 from those settings and the stored address. Members that
 * use the device need Open to have run first, because they dereference _DeviceCommInstance.
 * Queries and control commands are serialised on one lock object, and two flags carry state
 * between calls: whether the combined control-data query works, and whether the controller was
 * last put into manual mode.
 */
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using System;
using System.Collections.Generic;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Exceptions;
using System.Collections.ObjectModel;
using System.Net;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using System.Threading;

namespace Cal2.Device.SELVENO40011
{
    [ConfigurableDevice("6540")]
    public class SELVENO40012 : ISolutionDevice,
                            ITemperatureController,
                            ITemperatureSlewratePWM
    {
        /// <summary>
        /// Explicit interface members can only be reached through an interface reference, so this
        /// self-reference lets the class read its own CommSettings, DeviceAddress, Enabled and
        /// similar members.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface; //quote to itself
        List<ISolutionDevice> _ISubDevices;
        ISolutionDevice _HostDevice;
        DeviceDataReceivedHandler _OnInstrumentComm;

        Thread SyncDataUploadThread;

        /// <summary>
        /// 串口配置
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// The list is stored and returned as the same reference the caller set; no copy is made.
        /// </summary>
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

        /// <summary>
        /// The field initializer's default config is replaced here by the one loaded under this
        /// device ID. InitializeCommunication can replace it again when a non-null serial config is
        /// supplied.
        /// </summary>
        public SELVENO40012()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("SELVENO40012");
        }

        private ConST40012 _DeviceCommInstance = null;

        /// <summary>
        /// Precondition: Open must have created the communication object, otherwise this
        /// dereferences null.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        private object _lock = new object();

        string ISolutionDevice.DeviceID
        {
            get { return "SELVENO40012"; }
        }

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("SELVENO40012");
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

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// A new collection is built on every read and not stored, so anything added to it is lost
        /// on the next read.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// An incorrect reply yields string.Empty rather than an exception, so callers cannot tell
        /// a failed query from an empty type; GetDeviceVersion follows the same pattern.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var res = _DeviceCommInstance.GetDevType();
                if (res.IsCorrect)
                {
                    return res.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var res = _DeviceCommInstance.GetVersion();
                if (res.IsCorrect)
                {
                    return res.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Reports success without sending anything to the device.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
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

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        private int _SyncReceiveInterval = 300;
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

        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network }; //默认支持的通讯模式
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// Only the serial branch takes the device address from the config. In network mode
        /// _DeviceAddress keeps its previous value, which is 0xFF unless set earlier.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            //根据串口模式
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // A null SerialPortConfig keeps the config loaded in the constructor, so baud
                // rate, data bits, stop bits and parity fall back to the stored values.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                _DeviceAddress = config.DeviceAddress;
            }
            else if (config.CommunicationMode == CommunicationMode.Network) //Socket模式
            {
                // IPAddress.Parse and int.Parse throw FormatException on malformed text; nothing
                // here catches it, so it reaches the caller.
                SocketCommSettings s = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                s.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = s;
            }

        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Answers true for every type passed in.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            return true; //支持多态
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        /// <summary>
        /// This value is copied onto each new ConST40012 in Open. It changes only through the
        /// serial branch of InitializeCommunication or through SetDeviceAddress.
        /// </summary>
        private int _DeviceAddress = 0xFF;
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

        /// <summary>
        /// The address is sent to the communication object before the field is updated, so if that
        /// call throws, the stored address stays unchanged. It requires Open to have run.
        /// </summary>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            _DeviceCommInstance.SetAddress(deviceAddress);
            _DeviceAddress = deviceAddress;
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        private CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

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
        /// 连接设备
        /// </summary>
        /// <returns></returns>
        bool IDevice.Open()
        {
            // This check sits outside the try block, so a missing configuration surfaces as an
            // exception instead of being logged and turned into false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {

                // A connected instance is closed before its reference is overwritten. One that
                // exists but is not connected is simply replaced.
                if (this._DeviceCommInstance != null && this._DeviceCommInstance.Connected)
                    this._DeviceCommInstance.Close();

                // Every Open builds a new communication object, so settings or an address changed
                // since the last Open take effect here.
                _DeviceCommInstance = new ConST40012(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.Address = ISolutionDeviceInterface.DeviceAddress;
                _DeviceCommInstance.RetryCount = 2;

                // Exceptions from construction or opening are logged and reported as false, so a
                // false return can mean either a refused connection or an error.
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

        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        private bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// The flag is set before subscribing, so the handler's IsASyncReceived guard passes as
        /// soon as data arrives. Calling this twice attaches the handler twice, and it needs a
        /// communication object from Open.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// 仪表上传数据到来
        /// </summary>
        private void CommInstance_DataReceived()
        {
            // The handler returns at once unless the device is enabled, async receiving is
            // registered and no earlier message is still being handled.
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return; //避免异步处理数据时响应最旧的数据，如果数据大的话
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

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        /// <summary>
        /// Only the underlying comm instance is disposed, and Open must have run first.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }

        private string MemoryStr = string.Empty;

        #region ITemperatureController

        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        private TemperatureRange _RatedControlRange = null;

        /// <summary>
        /// Reports an empty set-point range rather than a device-specific one.
        /// </summary>
        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                return TemperatureRange.Empty;
            }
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

        /// <summary>
        /// Both maximum and default are three decimals. SetDisplayDecimals below ignores its
        /// argument and reports success.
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

        /// <summary>
        /// The temperature is rebuilt from its value and unit as the communication library's
        /// Temperature type. On success the manual flag is cleared, so the next SetSlewratePWM
        /// sends the manual-mode command again before writing PWM.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            lock (_lock)
            {
                var res = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                if (res.IsCorrect)
                {
                    isManualControlMode = false;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 是否支持读取控制数据命令，不支持时改用MPV命令
        /// </summary>
        private bool isSupportOKWMK = true;

        /// <summary>
        /// 添加手动模式，避免每次设定PWM都需要执行几次指令,True: 工作在手动模式
        /// </summary>
        bool isManualControlMode = false;

        /// <summary>
        /// Example: if the combined query fails and the MPV read returns 25.0 °C, that value comes
        /// back with state Unknown and later calls go straight to MPV. If both queries fail, the
        /// result is null and the flag stays true, so the next call tries the combined query again.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                if (isSupportOKWMK)
                {
                    var res2 = _DeviceCommInstance.GetCurrentControlData();
                    if (res2.IsCorrect)
                    {
                        TemperatureControllerProcessValue pv = new TemperatureControllerProcessValue();
                        var state = ControllingTemperatureState.Unknown;
                        // The state is carried across by its integer value, so the device
                        // library's control-state numbering must line up with
                        // ControllingTemperatureState. For example, value 2 becomes whichever
                        // member has value 2.
                        Enum.TryParse(((int)res2.Result.ControlState).ToString(), out state);
                        pv.ControlState = state;
                        pv.MeasureTemperature = new MetrologyBase.Temperatures.Temperature(res2.Result.MeasureTemperature.Value, res2.Result.MeasureTemperature.Unit);
                        pv.IsStable = res2.Result.IsStable;
                        return pv;
                    }
                    else
                    {
                        //如果不支持此命令，需要转化到MPV（仅支持有限命令的温控器）
                        var res3 = GetProcessTemperatureByMPV();
                        if (res3 != null)
                        {
                            isSupportOKWMK = false; //不支持此命令，以后就只能使用MPV命令
                            return res3;
                        }
                    }
                    return null;
                }
                else //仅依赖于MPV
                {
                    return GetProcessTemperatureByMPV();
                }
            }
        }

        /// <summary>
        /// 使用部分温控器的语言
        /// </summary>
        /// <returns></returns>
        private TemperatureControllerProcessValue GetProcessTemperatureByMPV()
        {
            var res = _DeviceCommInstance.GetCurrentTemperature();
            if (res.IsCorrect)
            {
                TemperatureControllerProcessValue pv = new TemperatureControllerProcessValue();
                pv.ControlState = ControllingTemperatureState.Unknown;
                pv.MeasureTemperature = new MetrologyBase.Temperatures.Temperature(res.Result.Value, res.Result.Unit);
                pv.IsStable = false;
                return pv;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A failed query returns Temperature.Empty instead of throwing.
        /// </summary>
        MetrologyBase.Temperatures.Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                var res = _DeviceCommInstance.GetCurrentSetTemperature();
                if (res.IsCorrect)
                {
                    return new MetrologyBase.Temperatures.Temperature(res.Result.Value, res.Result.Unit);
                }
                return MetrologyBase.Temperatures.Temperature.Empty;
            }
        }

        /// <summary>
        /// Reports every control state as supported.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(ControllingTemperatureState state)
        {
            return true;
        }

        /// <summary>
        /// Measure mode is entered through the standby command. Success clears the manual flag, so
        /// the next PWM write sends the manual-mode switch again.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var res = _DeviceCommInstance.Standby();
                if (res.IsCorrect)
                {
                    isManualControlMode = false;
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region ITemperatureController Slewrate

        /// <summary>
        /// Example: on the first call after SetTargetTemperature, the flag is false, so the
        /// manual-mode command is sent. If that command fails, false is returned, no PWM is written
        /// and the flag stays false. Once it succeeds, later calls send only the PWM value, which
        /// is passed through unchanged with no range check here.
        /// </summary>
        bool ITemperatureSlewratePWM.SetSlewratePWM(double pwm)
        {
            lock (_lock)
            {
                if (!isManualControlMode)//如果当前不是手动模式
                {
                    var res2 = _DeviceCommInstance.SetManualControlMode();
                    if (!res2.IsCorrect)
                        return false;
                    isManualControlMode = true;
                }
                var res = _DeviceCommInstance.SetPWM(pwm);
                return res.IsCorrect;
            }
        }

        /// <summary>
        /// A failed read returns 0, which callers cannot tell apart from a real PWM of zero.
        /// </summary>
        double ITemperatureSlewratePWM.GetSlewratePWM()
        {
            lock (_lock)
            {
                var res = _DeviceCommInstance.GetPWM();
                if (res.IsCorrect)
                    return res.Result;
                return 0;
            }
        }

        #endregion
    }
}
