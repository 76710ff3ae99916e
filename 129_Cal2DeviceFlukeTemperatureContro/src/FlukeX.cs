/*
 * Wraps a generic Fluke temperature-controller communication object (UnknownTypeController) as a
 * solution device that also acts as temperature controller, gauge and field with adaptively
 * matched commands. The constructor loads the stored serial settings for its ID.
 * InitializeCommunication builds CommSettings, and Open then creates a fresh communication
 * instance from them and pushes the stored command index into it. Most device calls take _lock and
 * forward to that instance, turning a failed reply into Empty, null, string.Empty or false.
 * CommandInfo is a byte index in which 255 marks an unmatched command; AutoMatchCommandInfo
 * reports each slot, and SupportSetControlRate reads slot 4.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.SolutionDevice;
using Cal2.Device.Communications;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Exceptions;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.FlukeTemperatureController;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Domain.Thermology;
using Selbera.Comm.Data.Common;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
namespace Cal2.Device.FlukeTemperatureController
{
    [ConfigurableDevice("6530")]
    public class FlukeX : ISolutionDevice,ITemperatureController ,IAdaptiveCommandDevice, ITemperatureField, ITemperatureGauge, IMeasuringCapability
    {
        /// <summary>
        /// Holds this object so that explicitly implemented members such as CommSettings, Enabled
        /// and DeviceCommInstance can be reached from inside the class.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// The initializer is replaced in the constructor by LoadSerialPortConfig, and again by
        /// InitializeCommunication when its configuration carries serial settings.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Stays null until IDevice.Open. Members that use it without a null check (IsExist,
        /// GetDeviceCode, Online, Enabled, Close, Dispose and the temperature reads) need Open to
        /// have run first, or they throw NullReferenceException.
        /// </summary>
        private UnknownTypeController _DeviceCommInstance = null;

        /// <summary>
        /// Serializes each request/reply exchange on the communication instance, so that concurrent
        /// callers do not interleave commands on one connection.
        /// </summary>
        private Object _lock = new Object();

        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private DeviceInfoBase _DeviceInfo;
        private DeviceDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// Defaults to 300. It is only stored and returned through SyncReceiveInterval.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        private System.Collections.ObjectModel.ObservableCollection<CommunicationMode> _commModes = new System.Collections.ObjectModel.ObservableCollection<CommunicationMode>()
        {CommunicationMode.SerialPort ,
            CommunicationMode.Network};
        private System.Threading.Thread SyncDataUploadThread;

        /// <summary>
        /// No communication object is created here. The serial settings are looked up by
        /// CurrentDeviceID, and the communication object appears only when Open runs.
        /// </summary>
        public FlukeX()
        {
            ISolutionDeviceInterface = this;


            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(CurrentDeviceID);

            _DeviceInfo = new DeviceInfoBase(CurrentDeviceID);

            

        }

        protected string CurrentDeviceID
        {
            get
            {
                return "FlukeX";
            }
        }
        #region ISolutionDevice
        #region IDevice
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
        /// Forwards the presence check under the lock. Before Open this throws because the instance
        /// is null.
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
            get { return CurrentDeviceID; }
        }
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
        /// A new collection is built on every read, so entries added to a returned collection are
        /// not kept.
        /// </summary>
        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get {

                return new Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection(1);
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
        /// Returns string.Empty rather than null when the reply is not correct; GetDeviceVersion
        /// below follows the same rule.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {

            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetDevType();
                if (resp.IsCorrect)
                {
                    return resp.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {

            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetVersion();
                if (resp.IsCorrect)
                {
                    return resp.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// The argument is ignored. The call returns false when there is no connected instance, and
        /// true once Initialize has been sent, whatever Initialize itself returns.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {

            lock (_lock)
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                {
                    _DeviceCommInstance.Initialize();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// LockKeyboard, LostTrouble and Reset report success without any exchange with the device.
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

        System.Collections.ObjectModel.ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        /// <summary>
        /// On the serial path, a null SerialPortConfig keeps the previously loaded settings, and
        /// the device address is stored only here. On the network path, IPAddress.Parse and
        /// int.Parse throw FormatException on malformed text. Any other mode leaves CommSettings
        /// unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, (byte)_SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                _DeviceAddress = config.DeviceAddress;

            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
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
        

        /// <summary>
        /// Starts at 255 and changes only through the serial branch of InitializeCommunication;
        /// SetDeviceAddress ignores its argument.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }
        private int _DeviceAddress = 255;

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int  deviceAddress)
        {
        }
        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings _CommSettings;
        CommSettings  IDevice.CommSettings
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
        /// Throws MissingCommSettingException when InitializeCommunication has not set
        /// CommSettings. A connected earlier instance is closed and replaced by a new one with two
        /// retries. CommandInfo is re-applied before Open, so the new instance uses the previously
        /// matched indexes. Any exception is logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
                throw new Cal2.Exceptions.MissingCommSettingException("please set communication parameter before connecting");

            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();

                _DeviceCommInstance = new Selbera.Comm.Devices.FlukeTemperatureController.UnknownTypeController(ISolutionDeviceInterface.CommSettings);
                _DeviceCommInstance.RetryCount = 2;

                this.InitializeCommandInfo();//初始化指令索引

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
        /// Closes the current instance but keeps the reference, so a later Open closes nothing
        /// further and creates a fresh instance.
        /// </summary>
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        private bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// The flag is set before subscribing so that the handler's IsASyncReceived check already
        /// passes when the first data event arrives.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;

            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Returns early when the device is disabled, async receiving is not registered, or a
        /// message is already being handled. The finally block clears the handling flag even when
        /// an exception is logged.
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
        /// A new delegate for the same instance method compares equal to the one added at
        /// registration, so this removes that subscription.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
         

            _IsASyncReceived = false;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Disposes only the underlying CommInstance; this object's own fields are left as they
        /// are.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }
        #endregion

        #endregion

        #region ITemperatureController
        /// <summary>
        /// RatedControlRange 没有该类型指令无法实现   或 由调用该接口的客户实现
        /// </summary>
        private TemperatureRange _RatedControlRange = null;
        /// <summary>
        /// The backing field is never assigned in this class, so this returns null.
        /// ITemperatureGauge.GetTemperatureRange passes that null on.
        /// </summary>
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get { return _RatedControlRange; }
        }

        TemperatureRange ITemperatureController.SetPointRange
        {
            get { return TemperatureRange.Empty; }
        }

        /// <summary>
        /// True only when CommandInfo has at least five entries and slot 4 is not 255. For example,
        /// {2,0,1,1,255,0} gives false, while {2,0,1,1,3,0} gives true.
        /// </summary>
        bool ITemperatureController.SupportSetControlRate
        {
            get
            {
                var cmdInfo = (this as IAdaptiveCommandDevice).CommandInfo;
                //只有当控温速率相应命令索引存在且有效时支持,否则不支持
                return cmdInfo != null && cmdInfo.Length > 4 && cmdInfo[4] != 255;
            }
        }

        bool ITemperatureController.SupportReadControlStatus
        {
            get 
            {
                return false;
            }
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

        bool ITemperatureController.SetControllingTemperatureSettings(Selbera.Comm.Data.Common.ControllingTemperatureSettings settings)
        {
            return true;
        }

        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 2; }
        }
        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 2; }
        }
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            return true;
        }

        private string MemoryStr = string.Empty;
        /// <summary>
        /// Copies value and unit from the Cal2 temperature into the Selbera temperature type that
        /// the communication instance expects.
        /// </summary>
        bool ITemperatureController.SetTargetTemperature(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
                return resp.IsCorrect;
            }
        }

        /// <summary>
        /// Returns null on a failed reply, unlike the other reads, which return Temperature.Empty.
        /// Control state and stability are fixed values, not read from the device.
        /// </summary>
        TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetCurrentTemperature();
                if (resp.IsCorrect)
                {
                    TemperatureControllerProcessValue val = new TemperatureControllerProcessValue();
                    val.MeasureTemperature = new Cal2.MetrologyBase.Temperatures.Temperature(resp.Result.Value, resp.Result.Unit);
                    val.ControlState = ControllingTemperatureState.Temperature;//没有判断仪器状态的命令,默认是控温状态
                    val.IsStable = false;//无法获取稳定性
                    return val;
                }
            }
            return null;
        }

        Cal2.MetrologyBase.Temperatures.Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetCurrentSetTemperature();
                if (resp.IsCorrect)
                {
                    return new Cal2.MetrologyBase.Temperatures.Temperature(resp.Result.Value,resp.Result.Unit);
                }
                return Cal2.MetrologyBase.Temperatures.Temperature.Empty;
            }
        }

        /// <summary>
        /// 无法实现
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(Cal2.MetrologyBase.Temperatures.ControllingTemperatureState state)
        {
            // Reports every control state as supported.
            return true;
        }


        /// <summary>
        /// Measure mode is entered by sending the standby command; the result mirrors whether that
        /// reply is correct.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.Standby();
                if (resp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region ITemperatureField
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.Calib; }
        }

        /// <summary>
        /// Not a fixed range, and both field ranges are Empty, because this generic device carries
        /// no built-in limits.
        /// </summary>
        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return false; }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return TemperatureRange.Empty;
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return TemperatureRange.Empty;
        }
        #endregion

        #region IAdaptiveCommandDevice
        /// <summary>
        /// Null until set here or through InitializeCommandInfo(byte[]). Open re-applies it to each
        /// new communication instance.
        /// </summary>
        byte[] IAdaptiveCommandDevice.CommandInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Asks the instance to match commands, then writes one status line per slot: version,
        /// temperature unit, current temperature, target temperature, control rate and standby.
        /// Slot 4 appears only when it matched, and slots past 5 get no line. For example,
        /// {2,0,255,1,255,0} gives five lines with the current-temperature line marked failed. The
        /// array is returned but not stored in CommandInfo. Without an instance, the result is an
        /// empty array and an empty status.
        /// </summary>
        byte[] IAdaptiveCommandDevice.AutoMatchCommandInfo(out string adaptiveCommandStatus)
        {
            adaptiveCommandStatus = string.Empty;
            lock (_lock)
            {                
                if (_DeviceCommInstance != null)
                {
                    var cmdIndex = _DeviceCommInstance.AutoMatchCommandIndex();
                    int cmdCount = cmdIndex.Length;
                    string Successful = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SUCCESSFUL");
                    string Failure = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED");
                    if (cmdCount > 0)
                    {
                        adaptiveCommandStatus += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_MATCH_VERSION_COMMAND") + ":" + (cmdIndex[0] != 255 ? Successful : Failure) + "\r\n";
                    }
                    if (cmdCount > 1)
                    {
                        adaptiveCommandStatus += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_MATCH_TEMPERATUREUNIT_COMMAND") + ":" + (cmdIndex[1] != 255 ? Successful : Failure) + "\r\n";
                    }
                    if (cmdCount > 2)
                    {
                        adaptiveCommandStatus += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_MATCH_CURRENTTEMPERATURE_COMMAND") + ":" + (cmdIndex[2] != 255 ? Successful : Failure) + "\r\n";
                    }
                    if (cmdCount > 3)
                    {
                        adaptiveCommandStatus += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_MATCH_TARGETTEMPERATURE_COMMAND") + ":" + (cmdIndex[3] != 255 ? Successful : Failure) + "\r\n";
                    }
                    if (cmdCount > 4 && cmdIndex[4] != 255)
                    {
                        adaptiveCommandStatus += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_MATCH_CONTROLRATE_COMMAND") + ":" + Successful + "\r\n";
                    }
                    if (cmdCount > 5)
                    {
                        adaptiveCommandStatus += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_MATCH_STANDBY_COMMAND") + ":" + (cmdIndex[5] != 255 ? Successful : Failure) + "\r\n";
                    }
                    return cmdIndex;
                }
                return new byte[0];
            }
          
        }

        /// <summary>
        /// Stores the index before applying it. If there is no instance yet this returns false, but
        /// the stored index is still applied at the next Open.
        /// </summary>
        bool IAdaptiveCommandDevice.InitializeCommandInfo(byte[] commandInfo)
        {
            (this as IAdaptiveCommandDevice).CommandInfo = commandInfo;
            return this.InitializeCommandInfo();
        }

        /// <summary>
        /// Shared by Open and InitializeCommandInfo(byte[]). Returns false when there is no
        /// communication instance to receive the index.
        /// </summary>
        private bool InitializeCommandInfo()
        {
            lock (_lock)
            {
                if (_DeviceCommInstance != null)
                    return _DeviceCommInstance.InitializeCommandIndex((this as IAdaptiveCommandDevice).CommandInfo);
            }
            return false;
        }

        #endregion

        #region ITemperatureGauge 成员

        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Routed through the controller interface, so it returns RatedControlRange, which is null
        /// here.
        /// </summary>
        MetrologyBase.Temperatures.TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        /// <summary>
        /// Uses the same current-temperature command as GetProcessTemperature but returns
        /// Temperature.Empty on failure instead of null.
        /// </summary>
        MetrologyBase.Temperatures.Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                var resp = _DeviceCommInstance.GetCurrentTemperature();
                if (resp.IsCorrect)
                    return new Cal2.MetrologyBase.Temperatures.Temperature(resp.Result.Value, resp.Result.Unit);

                
            }
            return MetrologyBase.Temperatures.Temperature.Empty;
        }

        /// <summary>
        /// The Selbera unit goes to the device unchanged. The device's own reply decides the
        /// result.
        /// </summary>
        bool ITemperatureGauge.SetTemperatureUnit(Selbera.Domain.Unit unit)
        {
            lock (_lock)
            {
                return this._DeviceCommInstance.SetTemperatureUnit(unit).IsCorrect;
            }
        }

        #endregion

        #region IMeasuringCapability 成员

        /// <summary>
        /// Points display-range lookups at ITemperatureField, whose ranges for this device are
        /// Empty.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(ITemperatureField); }
        }

        #endregion


    }
}
