/*
 * Drives a multifunction calibrator through a device communication object, exposing it as a
 * solution device, a multi-output source, a port-line drawing source and an accuracy-table
 * provider. InitializeCommunication builds the communication settings, and Open then creates the
 * communication object from them; most other members call that object, so they need Open to have
 * run first. Output works in two steps: SetSourceType records the requested kind, then a
 * SetSourceValue overload (DC value, or AC value plus frequency) checks that kind and sends a
 * voltage, current or resistance command chosen by the value's unit. Two fields hold the requested
 * kind (_SourceType) and the kind the instrument is actually in (_CurrentSourceType), so external
 * sense for 4-wire resistance is switched only when the wiring mode changes. Calls that query or
 * drive the instrument during normal use are serialized on _lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Threading;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Fluke5720;
using Selbera.Domain.Electricity;

using Cal2.Core;
using Cal2.Exceptions;

using Cal2.Device.Base;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.Multimeters;

using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;

using Voltage = Cal2.MetrologyBase.Electricity.Voltage;
using Current = Cal2.MetrologyBase.Electricity.Current;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;
using VoltageRange = Cal2.MetrologyBase.Electricity.VoltageRange;
using ResistanceRange = Cal2.MetrologyBase.Electricity.ResistanceRange;
using CurrentRange = Cal2.MetrologyBase.Electricity.CurrentRange;


namespace Cal2.Device.Fluke5700
{
    /// <summary>
    /// Fluke5700
    /// </summary>
    public abstract class Fluke5700Base : IMultiSource, IMultiSourcePortLine, IMultiSourceAccuracyInfo
    {

        #region 属性
        /// <summary>
        /// Communication object for the instrument; it stays null until Open creates it from
        /// CommSettings, and Open replaces it on every call.
        /// </summary>
        protected Selbera.Comm.Devices.Fluke57XXA_ACal _DeviceCommInstance = null;
        /// <summary>
        /// Serial settings used when InitializeCommunication builds serial CommSettings; the
        /// default set here is replaced by the stored configuration in the constructor.
        /// </summary>
        protected SerialPortConfig SerialPortConfig   //存储串口配置信息
        {
            get;
            set;
        } = new SerialPortConfig();

        #endregion
       

        #region 构造函数

        /// <summary>
        /// Loads the stored serial configuration so a serial connection can be set up without the
        /// caller supplying baud rate, data bits, stop bits or parity.
        /// </summary>
        public Fluke5700Base()
        {
            // Self-reference typed as the interface, so this class can read its own explicitly
            // implemented members such as CommSettings and Enabled, which are not reachable
            // through plain member access.
            ISolutionDeviceInterface = this;
            SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Fluke5700");
        }
        protected ISolutionDevice ISolutionDeviceInterface;
        #endregion

        #region ISolutionDevice
        /// <summary>
        /// 设备驱动类型 如果设备驱动相同 请直接返回一样的类型
        /// </summary>
        protected abstract string CurrentDeviceID
        {
            get;
        }

        /// <summary>
        /// Reports the subclass's CurrentDeviceID, so all subclasses share this implementation
        /// while each supplies its own identifier.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return CurrentDeviceID; }
        }

        /// <summary>
        /// Plain backing store for sub-devices; this class never fills it, so it stays null until a
        /// caller assigns a list.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;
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

        /// <summary>
        /// Host device assigned from outside; AsDeviceHost below always answers false, so this
        /// class never acts as a host itself.
        /// </summary>
        private ISolutionDevice _HostDevice=null;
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
        /// 检查设备是否可用
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsExist()
        {
            // Takes _lock so the presence query cannot interleave with a source command or reading
            // running on another thread.
            lock (_lock)
            {

                return _DeviceCommInstance.IsExist();
            }
        }
        /// <summary>
        /// Shared monitor for instrument traffic; IsExist, GetDeviceCode, GetDeviceType, Reset,
        /// Standby, both public SetSourceValue members and both readback members take it, while
        /// Open, Close and InitializeDevice do not.
        /// </summary>
        protected object _lock = new object();

        /// <summary>
        /// Device information starts with the same device key that the constructor uses to load the
        /// serial configuration.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Fluke5700");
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
        /// Always reports no error, and ErrorMsgList returns a new collection on every read, so no
        /// error state builds up in this class.
        /// </summary>
        bool ISolutionDevice.HasError
        { get { return false; } }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        { get { return new DeviceErrorMessageCollection(1); } }
        /// <summary>
        /// 获取设备序列号
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceCode()
        {
            // Returns the serial number string exactly as the communication object reports it,
            // with no check for a failed response.
            lock (_lock)
            {

                return _DeviceCommInstance.GetSN();
            }
        }


        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // Device type query that wraps its answer in a response object; only a correct
                // response is passed on.
                iResponse<string> res = _DeviceCommInstance.GetDevType();
                if (res.IsCorrect)
                {
                    return res.Result;
                }

                // A failed type query gives an empty string, not an exception, so callers must
                // treat empty as "unknown".
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取设备版本号
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            // No version query is sent; the version is always reported as empty.
            return string.Empty;
        }

        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // The remote-control command is sent only over serial or network links; over GPIB it
            // is skipped.
            if (!(this._DeviceCommInstance.CommInstance is Selbera.Comm.Core.GPIBClient))
            {
                _DeviceCommInstance.SetRemoteState();//开启远程遥控
            }


            // Clears the current-output type on the instrument and then marks the active output
            // kind as Unknown, so the next resistance or AC command starts from a known state; the
            // method reports true even if these commands fail.
            _DeviceCommInstance.SetmASourceType(
                CurrentTypes._NULL);
            _CurrentSourceType = SourceType.Unknown;
            return true;
        }
        /// <summary>
        /// No keyboard lock command is sent; the call only reports success.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            return true;
        }

        /// <summary>
        /// 问题检测 判断是设备是否出现错误或是异常 出现异常或者错误时 调用 ResetInstrument 进行修复
        /// </summary>
        /// <returns>true 正常 flase 不正常需要进行一次ResetInstrument进行修复 程序架构层需要加入大量的二次处理</returns>
        bool ISolutionDevice.LostTrouble()
        {
            // Always reports the device as healthy, so callers never receive a request to run a
            // recovery reset from this class.
            return true;
        }

        /// <summary>
        /// 复位
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            // Reset sends the standby command under _lock and reports whether it was accepted;
            // unlike IMultiSource.Standby it leaves _CurrentSourceType unchanged.
            lock (_lock)
            {
                iResponse res = _DeviceCommInstance.Standby();
                if (res.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 异步方式获取设备数据
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Handlers are stored in _OnInstrumentComm; no member shown here raises this event.
        /// </summary>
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

        /// <summary>
        /// Interval exposed to the framework through SyncReceiveInterval; this class only stores
        /// the value.
        /// </summary>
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

        /// <summary>
        /// 开始异步数据上送
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {

        }

        /// <summary>
        /// 开始停止上送数据
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
        }


        private System.Threading.Thread SyncDataUploadThread;

        /// <summary>
        /// 是否虚拟设备
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        { 
            get { return false; } 
        }


        private CommSettings _CommSettings;
        #region 通信扩展

        /// <summary>
        /// The three link types InitializeCommunication can build settings for; the same collection
        /// instance is returned on every read, so changes made by a caller persist.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>
        {
            CommunicationMode.SerialPort
            ,CommunicationMode.Network
            ,CommunicationMode.GPIB
        };
        /// <summary>
        /// 设备支持的通讯模式
        /// </summary>
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        /// <summary>
        /// 默认的通讯模式
        /// </summary>
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            // Serial is offered as the default link, matching the configuration the constructor
            // preloads.
            get { return CommunicationMode.SerialPort; }
        }
        /// <summary>
        /// 根据传入的参数决定通讯方式
        /// </summary>
        /// <param name="config"></param>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Builds CommSettings for the chosen link type. Serial uses the port name from config
            // plus the stored serial parameters; network parses the IP address and port text, so
            // malformed text throws from IPAddress.Parse or int.Parse, and allows up to three
            // connect retries. Any other mode leaves CommSettings as it was.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                //串口模式
                //重置串口配置信息
                if (config.SerialPortConfig != null)
                {
                    // A serial configuration passed in replaces the stored one and stays in effect
                    // for later calls that pass none.
                    SerialPortConfig = config.SerialPortConfig;
                }
                // Only the port name comes from config; baud rate, data bits, stop bits and parity
                // come from the stored SerialPortConfig.
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                    SerialPortConfig.Baudrate, SerialPortConfig.DataBits, SerialPortConfig.StopBits, SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                //网络模式
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 3000)
                {
                    MaxConnectRetryCount = 3,
                };
            }
            else if (config.CommunicationMode == CommunicationMode.GPIB)
            {
                //GPIB
                if (!string.IsNullOrEmpty(config.GPIBAddress))
                {
                    // An empty or null GPIB address leaves CommSettings unchanged, so a later Open
                    // may fail for lack of settings or reuse the previous link.
                    ISolutionDeviceInterface.CommSettings = new GPIBCommSettings(config.GPIBAddress);
                }
            }
        }


        /// <summary>
        /// 检查是否符合入参
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            // Accepts every initialization argument without checking it.
            return true;
            
        }

        /// <summary>
        /// 是否是某一类的设备
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // A null type is answered with false before reflection is used.
            if (type == null)
                return false;

            // Matches by interface name only: the device counts as the given kind when its runtime
            // type implements an interface with that simple name. A class type is never matched,
            // because only interfaces are searched.
            return this.GetType().GetInterface(type.Name) != null;            
        }

        /// <summary>
        /// 是否是某一类的设备Host
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // This device never reports itself as host for any device ID.
            return false;
        }
        #endregion

        int IDevice.DeviceAddress
        {
            get { return _DeviceAddress; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return true; }
        }

    
        /// <summary>
        /// Only stores the address; the shown members neither send it to the instrument nor use it
        /// when building CommSettings.
        /// </summary>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
            this._DeviceAddress = deviceAddress;
        }


        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        /// <summary>
        /// Exposes the current communication object, which is null before the first Open.
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }

        /// <summary>
        /// Plain store filled by InitializeCommunication and read by Open; assigning new settings
        /// has no effect until Open runs again.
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
        /// 是否正常连接
        /// </summary>
        bool IDevice.Online
        {
            // Reads the connection flag from the communication object, so it requires a prior
            // Open.
            get
            {
                return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// 是否启用状态
        /// 启用状态指连接状态下可读取或获取仪器的信息。比如关闭状态的电源。再电源开机后 
        /// 无须调用仪器的Open方法，仪器可接受命令，我们成这样的状态为启用状态。
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                // Enabled is held by the communication object, so its value is lost when Open
                // replaces that object.
                return _DeviceCommInstance.Enabled;
            }
            set
            {
                _DeviceCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Opens a fresh connection from CommSettings; missing settings throw, while failures
        /// during connection are logged and reported as false.
        /// </summary>
        bool IDevice.Open()
        {
            //检查CommSettings是否为空
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                // This check lies outside the try blocks, so the exception reaches the caller
                // instead of being logged.
                throw new Cal2.Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                //检查CommSettings是否为空
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new Cal2.Exceptions.MissingCommSettingException("please set communication parameter before connecting");
                }

                try
                {
                    // An existing connected object is closed first so the old link is released
                    // before a new object takes the same port or address.
                    if ((_DeviceCommInstance != null) && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();
                    // A new communication object is built on every Open, so any state held by the
                    // previous one, including Enabled and DataReceived subscriptions, is
                    // discarded.
                    _DeviceCommInstance = new Selbera.Comm.Devices.Fluke57XXA_ACal(
                        ISolutionDeviceInterface.CommSettings);
                    // Failed exchanges are retried twice by the communication object before a
                    // response is reported as failed.
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception ec)
                {
                    // Construction or open failures are logged and turned into false, so callers
                    // see the same result as a refused connection.
                    Cal2Logger.Instance.Exception(ec);
                    return false;
                }

            }
            catch (Exception ec)
            {
                Cal2Logger.Instance.Exception(ec);
                return false;
            }
        }

        /// <summary>
        /// 在关闭前处理
        /// </summary>
        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// 关闭
        /// </summary>
        void IDevice.Close()
        {
            // Closes the current communication object; this requires a prior Open, since the
            // object is null before that.
            _DeviceCommInstance.Close();
        }

        #region 异步通信

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsASyncReceived = false;


        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        private bool _IsHandlingAsyncMessage=false;

        /// <summary>
        /// 向设备仪器注册异步接收事件
        /// 
        /// 注册之后在DataReceived被触发的时候Device会检查是否启用了IsASyncReceived如果为true
        /// 则设备会调用AsyncReceivedDataHandler 以异步方式处理数据
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so the handler's IsASyncReceived check already
            // passes when the first event arrives.
            _IsASyncReceived = true;
            (ISolutionDeviceInterface.DeviceCommInstance.CommInstance).DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// DataReceived handler; it returns at once when the device is disabled, when asynchronous
        /// receiving is off, or when a message is already being handled.
        /// </summary>
        private void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;


            try
            {
                this._IsHandlingAsyncMessage = true;
            }
            catch (Exception ec)
            {
                Cal2Logger.Instance.Exception(ec);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// 解除异步接收事件
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            (ISolutionDeviceInterface.DeviceCommInstance.CommInstance).DataReceived -= new Selbera.Comm.Core.DataReceivedEventHandler(CommInstance_DataReceived);
            // Unsubscribing with a new delegate for the same method on the same instance removes
            // the earlier subscription, because delegate equality compares target and method.
            _IsASyncReceived = false;
        }
        #endregion
        #endregion

        /// <summary>
        /// 释放
        /// </summary>
        void IDisposable.Dispose()
        {
            // Disposes the underlying link object of the communication object; the
            // null-conditional calls make this do nothing if Open never ran.
            _DeviceCommInstance?.CommInstance?.Dispose();
        }

        #region IMultiSource

        #region 属性
        /// <summary>
        /// DC current (A, mA, µA), DC voltage (mV, V), resistance, frequency and the AC current and
        /// voltage kinds; Resistance_4Wire is not in this list, although SetSourceType and
        /// SetSourceValue handle it.
        /// </summary>
        private List<SourceType> _SupportSourceTypes=new List<SourceType>() {SourceType.Ampere
                ,SourceType.MilliAmpere,SourceType.MicroAmpere
                ,SourceType.MillVolt
                ,SourceType.Voltage
                ,SourceType.Resistance
                ,SourceType.Frequency
                ,SourceType.ACAmpere
                ,SourceType.ACMilliAmpere
                ,SourceType.ACMicroAmpere
                ,SourceType.ACMillVolt
                ,SourceType.ACVoltage};
        /// <summary>
        /// Returns the live list, so a caller that changes it also changes what IsContainSourceType
        /// answers.
        /// </summary>
        List<SourceType> IMultiSource.SupportSourceTypes
        {
            get { return _SupportSourceTypes; }
        }



        /// <summary>
        /// Output kind the instrument is believed to be in; it is updated only after a successful
        /// command or a type change that needs no command, and reset to Unknown by InitializeDevice
        /// and Standby.
        /// </summary>
        private SourceType _CurrentSourceType = SourceType.Unknown;
        SourceType IMultiSource.CurrentSourceType
        {
            get { return _CurrentSourceType; }
        }

        /// <summary>
        /// Output kind most recently requested through SetSourceType; SetSourceValue compares it
        /// with _CurrentSourceType to decide on 2-wire/4-wire switching.
        /// </summary>
        private SourceType _SourceType = SourceType.Unknown;
        #endregion

        #region 方法
        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            // Compares by ID, so a different SourceType instance with the same ID still counts as
            // supported.
            return _SupportSourceTypes.Any(t => t.ID == type.ID);
        }

        /// <summary>
        /// 在设置值前需要判定，从而可以少发一些设置使得效率更高
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            // The requested kind is always recorded, and the method always returns true because no
            // command is sent here.
            _SourceType = type;

            // AC kinds become active at once; the AC SetSourceValue overload then requires
            // _CurrentSourceType to be an AC kind.
            if (SourceType.IsACType(type))
            {

                // Example: after SetSourceType(ACVoltage), _CurrentSourceType is ACVoltage, so a
                // following SetSourceValue(10 V, 1 kHz) passes the AC check.
                _CurrentSourceType = type;
                return true;

            }
            else
            {
                //不是Ohm类的输出将有保护机制来保护二线输出
                if ((type == SourceType.Resistance_4Wire) || (type == SourceType.Resistance))
                {

                }
                else
                {
                    // Non-resistance DC kinds become active immediately; for 2-wire or 4-wire
                    // resistance the active kind is left unchanged, so SetSourceValue can detect a
                    // wiring change and switch external sense before recording the new kind.
                    _CurrentSourceType = type;

                }
                return true;
            }


        }





        /// <summary>
        /// Sets a DC output or resistance value; the requested kind must be known and not AC,
        /// otherwise nothing is sent.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source)
        {
            lock (_lock)
            {
                // Null or empty quantities are rejected before any command is sent.
                if ((source == null) ||
                    (source.IsEmpty()))
                    return false;

                // Stops when SetSourceType has not yet recorded a kind.
                if ((_SourceType == SourceType.Unknown) && (_SourceType != SourceType.Resistance_4Wire))
                    return false;
                // AC kinds need a frequency, so a single-value call for an AC kind is refused.
                if (SourceType.IsACType(_SourceType))
                    return false;

                // Runs the unit-based dispatch while still holding _lock, so the type fields and
                // the instrument commands change together.
                return SetSourceValue(source);
            }
        }

        /// <summary>
        /// Sets an AC output at a frequency; both quantities must be present and the active kind
        /// must be AC.
        /// </summary>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            lock (_lock)
            {

                if ((source == null) || (source.IsEmpty()) ||
                (frequency == null) || (frequency.IsEmpty()))
                    return false;

                // Checks _CurrentSourceType, not _SourceType; for AC kinds SetSourceType sets
                // both, so either field gives the same answer.
                if ((_CurrentSourceType == SourceType.Unknown) || (!SourceType.IsACType(_CurrentSourceType)))
                    return false;


                return SetSourceValue(source, frequency);
            }
        }

        #endregion
        #endregion

        #region 
        /// <summary>
        /// Standby is always offered, matching the standby command used by Standby and Reset.
        /// </summary>
        bool IMultiSource.SupportStandbyFunction
        {
            get
            {
                return true;
            }
        }

        bool IMultiSource.Standby()
        {
            lock (_lock)
            {
                // The active kind is cleared before the command and stays Unknown even if the
                // command fails; _SourceType is kept. Example: with 4-wire requested, the next
                // resistance value sees Unknown as active and therefore switches external sense on
                // again.
                _CurrentSourceType = SourceType.Unknown;
                iResponse res = _DeviceCommInstance.Standby();
                if (res.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region IMultiSourcePortLine

        private int _DeviceAddress = 255;


        private string MemoryStr = String.Empty;

        /// <summary>
        /// Reads the instrument's current output and returns only the first reported value with its
        /// unit.
        /// </summary>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            lock (_lock)
            {
                // The readback is a list of value and unit pairs; only a correct response is
                // converted.
                iResponse<List<Selbera.Comm.Data.Common.ValueAndUnit>> results = _DeviceCommInstance.GetSourceValues();
                if (results.IsCorrect)
                {
                    // Unlike GetSourceValues, a NaN first value is passed on unchanged rather than
                    // replaced by an empty quantity.
                    return PhysicalQuantity.CreateRightInstance(results.Result.First().Value, results.Result.First().Unit);

                }

            }
            // A failed readback gives an empty quantity rather than an exception.
            return PhysicalQuantity.Empty;
        }

        /// <summary>
        /// Reads all reported output values and converts each into a quantity.
        /// </summary>
        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (_lock)
            {

                iResponse<List<Selbera.Comm.Data.Common.ValueAndUnit>> results = _DeviceCommInstance.GetSourceValues();
                if (results.IsCorrect)
                {
                    List<PhysicalQuantity> physics = new List<PhysicalQuantity>();

                    foreach (Selbera.Comm.Data.Common.ValueAndUnit item in results.Result)
                    {

                        // A NaN entry becomes an empty quantity, so the list keeps one entry per
                        // reported value and positions stay aligned.
                        if (double.IsNaN(item.Value))
                            physics.Add(PhysicalQuantity.Empty);
                        else
                            physics.Add(PhysicalQuantity.CreateRightInstance(item.Value, item.Unit));
                    }
                    return physics;
                }
            }
            // A failed readback returns two empty quantities, so callers reading the first two
            // entries still find placeholders.
            return new List<PhysicalQuantity>() { PhysicalQuantity.Empty, PhysicalQuantity.Empty };
        }

        /// <summary>
        /// 获取设备的校准数据
        /// </summary>
        /// <returns></returns>
        List<CorrectionBase> IMultiSourceAccuracyInfo.GetCorrectionList()
        {
            // Builds a new accuracy table on each call, with a new GUID for every entry: 6 DC
            // voltage, 7 AC voltage, 11 resistance, 6 DC current and 6 AC current entries, 36 in
            // all. Each Range sets the span the entry covers, every CorrectionValue is zero, and
            // only PercentReading and FixedValue differ.
            List<CorrectionBase> list = new List<CorrectionBase>();

            #region 电压
            //直流
            //0-220mV
            CorrectionBase vol_dc_0_220_mV = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 220, VoltageUnit.mV),
                CorrectionValue = new Voltage(0,VoltageUnit.mV),
                PercentReading = 0.0009,
                FixedValue = 0.0005
            };
            // First DC voltage entry, 0 to 220 mV; the DC voltage entries step up to 1100 V.
            list.Add(vol_dc_0_220_mV);
            //0 2.2V
            CorrectionBase vol_dc_0_2V_22 = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 2.2, VoltageUnit.V),
                CorrectionValue = new Voltage(0, VoltageUnit.V),
                PercentReading = 0.0006,
                FixedValue = 0.0000008
            };
            list.Add(vol_dc_0_2V_22);
            //0 11
            CorrectionBase vol_dc_0_110V = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 11, VoltageUnit.V),
                CorrectionValue = new Voltage(0, VoltageUnit.V),
                PercentReading = 0.0004 ,
                FixedValue =0.000003
            };
            list.Add(vol_dc_0_110V);
            //0 22
            CorrectionBase vol_dc_0_22V = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 22, VoltageUnit.V),
                CorrectionValue = new Voltage(0, VoltageUnit.V),
                PercentReading =0.0004,
                FixedValue =0.000005
            };
            list.Add(vol_dc_0_22V);
            //0 220
            CorrectionBase vol_dc_0_220V = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 220, VoltageUnit.V),
                CorrectionValue = new Voltage(0, VoltageUnit.V),
                PercentReading = 0.0006,
                FixedValue = 0.00005
            };
            list.Add(vol_dc_0_220V);
            //0 1100
            CorrectionBase vol_dc_0_1000V = new CorrectionBase()
            {
                Type = CorrectionType.Voltage,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 1100, VoltageUnit.V),
                CorrectionValue = new Voltage(0, VoltageUnit.V),
                PercentReading =0.0008,
                FixedValue =0.0005
            };
            list.Add(vol_dc_0_1000V);

            //交流 
            

            //0-2.2mV
            CorrectionBase vol_ac_0_220_mV = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 2.2, VoltageUnit.mV),
                CorrectionValue = new Voltage(0, VoltageUnit.mV),
                PercentReading = 0.01 ,
                FixedValue = 0.000005
            };
            // Lowest AC voltage entry, 0 to 2.2 mV, followed by 22 mV, 220 mV, 2.2 V, 22 V, 220 V
            // and 1100 V spans.
            list.Add(vol_ac_0_220_mV);
            //0 22mV
            CorrectionBase vol_ac_0_22mV = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 22, VoltageUnit.mV),
                CorrectionValue = new Voltage(0, VoltageUnit.mV),
                PercentReading = 0.01,
                FixedValue = 0.000005
                
            };
            list.Add(vol_ac_0_22mV);
            //0 220mv
            CorrectionBase vol_ac_0_220mV = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 220, VoltageUnit.mV),
                CorrectionValue = new Voltage(0, VoltageUnit.mV),
                PercentReading = 0.007,
                FixedValue = 0.000008
            };
            list.Add(vol_ac_0_220mV);
            //0 2.2V
            CorrectionBase vol_ac_0_2chenc = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 2.2, VoltageUnit.V),
                CorrectionValue = new Voltage(0, VoltageUnit.V),
                PercentReading =0.0048,
                FixedValue =0.00001
            };
            list.Add(vol_ac_0_2chenc);
            //0 22V
            CorrectionBase vol_ac_0_22chenc = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 22, VoltageUnit.V),
                CorrectionValue = new Voltage(0, VoltageUnit.V),
                PercentReading = 0.0048,
                FixedValue = 0.00007
            };
            list.Add(vol_ac_0_22chenc);
            //0 220V
            CorrectionBase vol_ac_0_220vhenc = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 220, VoltageUnit.V),
                CorrectionValue = new Voltage(0, VoltageUnit.V),
                PercentReading = 0.0065,
                FixedValue = 0.0007
            };
            list.Add(vol_ac_0_220vhenc);

            //0 1100
            CorrectionBase vol_ac_0_1100V = new CorrectionBase()
            {
                Type = CorrectionType.Voltage_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new VoltageRange(0, 1100, VoltageUnit.V),
                CorrectionValue = new Voltage(0, VoltageUnit.V),
                PercentReading = 0.0085,
                FixedValue = 0.04
            };
            // Largest AC voltage entry, 0 to 1100 V, with the largest FixedValue of the voltage
            // entries.
            list.Add(vol_ac_0_1100V);

            #endregion

            #region 电阻

            //0-2
            CorrectionBase res_dc_0_2ohm = new CorrectionBase()
                    {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(0, 2, ResistanceUnit.Ohm),
                CorrectionValue = new Resistance(0, ResistanceUnit.Ohm),
                PercentReading = 0.011,
                FixedValue = 0.0
            };
            // Resistance entries cover adjacent spans from 0 Ω to 100 MΩ, and every one has a
            // FixedValue of zero.
            list.Add(res_dc_0_2ohm);

            //2-20
            CorrectionBase res_dc_2ohm_20ohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(2, 20, ResistanceUnit.Ohm),
                CorrectionValue = new Resistance(0, ResistanceUnit.Ohm),
                PercentReading =0.0027,
                FixedValue = 0.0
            };
            list.Add(res_dc_2ohm_20ohm);
            //20-200
            CorrectionBase res_dc_20ohm_200ohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(20, 200, ResistanceUnit.Ohm),
                CorrectionValue = new Resistance(0, ResistanceUnit.Ohm),
                PercentReading =0.0012,
                FixedValue = 0.0
            };
            list.Add(res_dc_20ohm_200ohm);
            //200-20k
            CorrectionBase res_dc_200ohm_2kohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(0.2, 20, ResistanceUnit.kOhm),
                CorrectionValue = new Resistance(0, ResistanceUnit.kOhm),
                PercentReading = 0.0008,
                FixedValue = 0.0
            };
            // This span runs from 0.2 kΩ to 20 kΩ, written in kΩ, so it picks up where the 20 to
            // 200 Ω entry ends.
            list.Add(res_dc_200ohm_2kohm);
            //20k-100k
            CorrectionBase res_dc_2kohm_20kohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(20, 100, ResistanceUnit.kOhm),
                CorrectionValue = new Resistance(0, ResistanceUnit.kOhm),
                PercentReading = 0.0010,
                FixedValue = 0.0
            };
            list.Add(res_dc_2kohm_20kohm);
            //100k-200k
            CorrectionBase res_dc_20kohm_200kohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(100, 200, ResistanceUnit.kOhm),
                CorrectionValue = new Resistance(0, ResistanceUnit.kOhm),
                PercentReading =0.0012,
                FixedValue = 0.0
            };
            list.Add(res_dc_20kohm_200kohm);
            //200k-1M
            CorrectionBase res_dc_200kohm_2000kohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(0.2, 1, ResistanceUnit.MOhm),
                CorrectionValue = new Resistance(0, ResistanceUnit.MOhm),
                PercentReading =0.0015,
                FixedValue = 0.0
            };
            // Spans from here on are written in MΩ; 0.2 MΩ continues from the 200 kΩ upper end of
            // the previous entry.
            list.Add(res_dc_200kohm_2000kohm);
            //1M-2M
            CorrectionBase res_dc_2mohm_20mohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(1, 2, ResistanceUnit.MOhm),
                CorrectionValue = new Resistance(0, ResistanceUnit.MOhm),
                PercentReading =0.0021,
                FixedValue = 0.0
            };
            list.Add(res_dc_2mohm_20mohm);
            //2M-10M
            CorrectionBase res_dc_20mohm_200mohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(2, 10, ResistanceUnit.MOhm),
                CorrectionValue = new Resistance(0, ResistanceUnit.MOhm),
                PercentReading =0.0046,
                FixedValue = 0.0
            };
            list.Add(res_dc_20mohm_200mohm);
            //10M-20M
            CorrectionBase res_dc_200mohm_2000mohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(10, 20, ResistanceUnit.MOhm),
                CorrectionValue = new Resistance(0, ResistanceUnit.MOhm),
                PercentReading =0.0055,
                FixedValue = 0.0
            };
            list.Add(res_dc_200mohm_2000mohm);
             //20M-100M
            CorrectionBase res_dc_200mohm_2001mohm = new CorrectionBase()
            {
                Type = CorrectionType.Resistance,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new ResistanceRange(20, 100, ResistanceUnit.MOhm),
                CorrectionValue = new Resistance(0, ResistanceUnit.MOhm),
                PercentReading =0.012,
                FixedValue = 0.0
            };
            // Last resistance entry, 20 MΩ to 100 MΩ, which covers values above the 19.1 MΩ 2-wire
            // threshold.
            list.Add(res_dc_200mohm_2001mohm);  

            #endregion

            #region  电流

            //电流直流
            //0 220uA
            CorrectionBase cur_dc_0_2ua = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0,220, CurrentUnit.uA),
                CorrectionValue = new Current(0, CurrentUnit.uA),
                PercentReading = 0.005,
                FixedValue = 0.007
            };
            // DC current entries start at 0 to 220 µA and rise to 0 to 11 A.
            list.Add(cur_dc_0_2ua);
            //0-2.2
            CorrectionBase cur_dc_0_2ma = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 2.2, CurrentUnit.mA),
                CorrectionValue = new Current(0, CurrentUnit.mA),
                PercentReading = 0.004,
                FixedValue = 0.000008
            };
            list.Add(cur_dc_0_2ma);

            //0-22mA
            CorrectionBase cur_dc_0_22ma = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 22, CurrentUnit.mA),
                CorrectionValue = new Current(0, CurrentUnit.mA),
                PercentReading = 0.004,
                FixedValue = 0.00005
            };
            list.Add(cur_dc_0_22ma);
            //0-220mA
            CorrectionBase cur_dc_0_220ma = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 220, CurrentUnit.mA),
                CorrectionValue = new Current(0, CurrentUnit.mA),
                PercentReading =0.005,
                FixedValue =0.0008
            };
            list.Add(cur_dc_0_220ma);
            //0 2.2A
            CorrectionBase cur_dc_0_2a = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 2.2, CurrentUnit.A),
                CorrectionValue = new Current(0, CurrentUnit.A),
                PercentReading = 0.009 ,
                FixedValue =0.000015
            };
            list.Add(cur_dc_0_2a);
            //0 11A
            CorrectionBase cur_dc_0_11a = new CorrectionBase()
            {
                Type = CorrectionType.Current,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 11, CurrentUnit.A),
                CorrectionValue = new Current(0, CurrentUnit.A),
                PercentReading = 0.036,
                FixedValue = 0.00048
            };
            // The AC current entries repeat the six DC current spans with their own PercentReading
            // and FixedValue.
            list.Add(cur_dc_0_11a);

            //0 220uA
            CorrectionBase cur_ac_0_2ua = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0,220, CurrentUnit.uA),
                CorrectionValue = new Current(0, CurrentUnit.uA),
                PercentReading = 0.012,
                FixedValue = 0.01
            };
            list.Add(cur_ac_0_2ua);
            //0-2.2
            CorrectionBase cur_ac_0_2ma = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 2.2, CurrentUnit.mA),
                CorrectionValue = new Current(0, CurrentUnit.mA),
                PercentReading = 0.012,
                FixedValue = 0.00004
            };
            list.Add(cur_ac_0_2ma);

            //0-22mA
            CorrectionBase cur_ac_0_22ma = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 22, CurrentUnit.mA),
                CorrectionValue = new Current(0, CurrentUnit.mA),
                PercentReading = 0.012,
                FixedValue = 0.0004
            };
            list.Add(cur_ac_0_22ma);
            //0-220mA
            CorrectionBase cur_ac_0_220ma = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 220, CurrentUnit.mA),
                CorrectionValue = new Current(0, CurrentUnit.mA),
                PercentReading = 0.012,
                FixedValue = 0.003
            };
            list.Add(cur_ac_0_220ma);
            //0 2.2A
            CorrectionBase cur_ac_0_2a = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 2.2, CurrentUnit.A),
                CorrectionValue = new Current(0, CurrentUnit.A),
                PercentReading = 0.03,
                FixedValue = 0.00004
            };
            list.Add(cur_ac_0_2a);
            //0 11A
            CorrectionBase cur_ac_0_11a = new CorrectionBase()
            {
                Type = CorrectionType.Current_AC,
                CorrectionID = Cal2Guid.NewGuid(),
                Range = new CurrentRange(0, 11, CurrentUnit.A),
                CorrectionValue = new Current(0, CurrentUnit.A),
                PercentReading = 0.046,
                FixedValue = 0.00017
            };
            // Last AC current entry, 0 to 11 A, with the largest PercentReading in the table.
            list.Add(cur_ac_0_11a);




            #endregion
            // The caller receives its own list, so changes to it do not affect later calls.
            return list;
        }
        #endregion

        #region 方法

        /// <summary>
        /// Chooses the DC command by the unit of the value, and for resistance also handles
        /// 2-wire/4-wire external sense and updates _CurrentSourceType after success.
        /// </summary>
        private bool SetSourceValue(PhysicalQuantity physicalQuantity)
        {

            // Starts from a newly built response; if the unit is none of current, voltage or
            // resistance, this object's IsCorrect is what gets returned.
            iResponse response = new iResponse();
            // The unit is taken from the quantity's display text; text the domain parser cannot
            // read returns false without sending anything.
            if (Selbera.Domain.Unit.TryParse(physicalQuantity.Unit.Display,out Selbera.Domain.Unit unit))
            {

                // Current and voltage units are sent directly and leave both type fields
                // unchanged.
                if (CurrentUnit.IsUnit(unit))
                {
                    Selbera.Domain.Electricity.Current cur = new Selbera.Domain.Electricity.Current(physicalQuantity.Value, unit);

                    response = _DeviceCommInstance.SetSourceValue_A(cur);
                } 
                else if (VoltageUnit.IsUnit(unit))
                {
                     Selbera.Domain.Electricity.Voltage vol = new Selbera.Domain.Electricity.Voltage(physicalQuantity.Value, unit);
                    response = _DeviceCommInstance.SetSourceValue_V(vol);

                } else if (ResistanceUnit.IsUnit(unit))
                {
                    // Values above 19.1 MΩ are always sent as 2-wire output, the same limit
                    // GetTwoWireResistance reports; for example, 20 MΩ requested in 4-wire mode
                    // turns external sense off first, and exactly 19.1 MΩ takes the normal path.
                    Selbera.Domain.Electricity.Resistance res = new Selbera.Domain.Electricity.Resistance(physicalQuantity.Value, unit);
                    //在遇到19.1Mohm时强制4线为2线上送模式
                    if(res> new Selbera.Domain.Electricity.Resistance(19.1,ResistanceUnit.MOhm))
                    {
                        // External sense is turned off only when 4-wire is currently active, and
                        // the result of that command is not checked.
                        if (_CurrentSourceType == SourceType.Resistance_4Wire)
                            _DeviceCommInstance.SetExtsenseState(false);
                        // After the value is accepted, the active kind becomes 2-wire even if
                        // 4-wire was requested, so a later smaller 4-wire value will switch
                        // external sense back on.
                        response = _DeviceCommInstance.SetSourceValue_OHM(res);
                        if (response.IsCorrect)
                            _CurrentSourceType = SourceType.Resistance;
                    }
                    else
                    {
                        // At or below the limit, the value is sent first and the sense mode is
                        // adjusted afterwards, each step only if the previous command succeeded.
                        response = _DeviceCommInstance.SetSourceValue_OHM(res);

                        // Example: 4-wire requested while 2-wire or Unknown is active, so external
                        // sense is switched on; if 4-wire is already active, no command is sent.
                        if((response.IsCorrect) &&(_SourceType==SourceType.Resistance_4Wire))
                            if (!(_SourceType == _CurrentSourceType))
                                response = _DeviceCommInstance.SetExtsenseState(true);
                        // Example: 2-wire requested while 4-wire is active, so external sense is
                        // switched off; this check cannot fire in the same call as the one above.
                        if ((response.IsCorrect) && (_SourceType != SourceType.Resistance_4Wire) && (_CurrentSourceType == SourceType.Resistance_4Wire))
                            response = _DeviceCommInstance.SetExtsenseState(false);
                        // Only a fully successful sequence records the requested kind as active,
                        // so a failed step leaves the previous kind in place.
                        if (response.IsCorrect)
                            _CurrentSourceType = _SourceType;
                    }
                    
                }

                // Reports the result of the last command sent in the sequence.
                return response.IsCorrect;
            }


            // Reached only when the unit text could not be parsed.
            return false;
        }

        /// <summary>
        /// 设置交流值
        /// </summary>
        /// <returns></returns>
        private bool SetSourceValue(PhysicalQuantity source,PhysicalQuantity frequency)
        {

            // Both the output value and the frequency must have parseable units, or nothing is
            // sent.
            string u = source.Unit.Display;
            if (Selbera.Domain.Unit.TryParse(u, out Selbera.Domain.Unit unit) &&
                Selbera.Domain.Unit.TryParse(frequency.Unit.Display, out Selbera.Domain.Unit frequencyUnit))
            {

                // If the unit is neither current nor voltage, this newly built response is what
                // gets returned.
                iResponse response = new iResponse();
                // The frequency is built once and shared by the current and voltage branches.
                Selbera.Domain.Electricity.Frequency fre = new Selbera.Domain.Electricity.Frequency(frequency.Value, frequencyUnit);
                if (CurrentUnit.IsUnit(unit))
                {
                    Selbera.Domain.Electricity.Current cur = new Selbera.Domain.Electricity.Current(source.Value, unit);
                    response = _DeviceCommInstance.SetSourceValue_AC_Current(cur, fre);

                }
                else if (VoltageUnit.IsUnit(unit))
                {
                    Selbera.Domain.Electricity.Voltage vol = new Selbera.Domain.Electricity.Voltage(source.Value, unit);
                    response = _DeviceCommInstance.SetSourceValue_AC_Voltage(vol, fre);

                }
                // AC output leaves _CurrentSourceType unchanged, since SetSourceType already made
                // the AC kind active.
                return response.IsCorrect;
            }
            // Reached only when one of the two unit texts could not be parsed.
            return false;
        }


        /// <summary>
        /// 面板接口实现
        /// 一个端口对应一个Dic里面存储的是对应端口号的边界
        /// </summary>
        /// <returns></returns>
        Dictionary<byte, Thickness> IMultiSourcePortLine.GetPortMarginDics()
        {
            // Maps each port ID to a margin as left, top, right, bottom, for positioning that port
            // in the panel drawing.
            Dictionary<byte, Thickness> dic = new Dictionary<byte, Thickness>();
            dic.Add(MultimeterRefPort.RefCOM.ID, new Thickness(0, 20, 125, 0));
            dic.Add(MultimeterRefPort.RefV_Ω.ID, new Thickness(0, 0, 125, 125));
            dic.Add(MultimeterRefPort.RefmA.ID, new Thickness(0, 0, 125, 125));
            // The two 4-wire ports use negative right and bottom margins, which place them on the
            // opposite side from the other ports.
            dic.Add(MultimeterRefPort.RefΩ_4Wire_Com.ID, new Thickness(0, 0, -125, -20));
            dic.Add(MultimeterRefPort.RefΩ_4Wire.ID, new Thickness(0, 0, -125, 125));
            return dic;
        }

        /// <summary>
        /// 获取多功能校准器的端口连线
        /// 获取绘制端口的相关信息
        /// </summary>
        /// <returns></returns>
        List<MultimeterRefPort> IMultiSourcePortLine.GetMultimeterPorts()
        {
            // V/Ω+  mA+ COM fluke5730
            MultimeterRefPort mA = new MultimeterRefPort(MultimeterRefPort.RefmA.ID, "AUX", new List<int> { 8, 9, 11, 12, 14, 15 },
                new List<int>() { 13, 7, 10 }, new CurrentRange(-2.2, 2.2, CurrentUnit.A), true);


            // Returns three ports: the shared V/Ω and COM ports plus the auxiliary current port
            // built above, which is limited to -2.2 A to 2.2 A.
            List<MultimeterRefPort> multimeterSourcePorts = new List<MultimeterRefPort>()
            {MultimeterRefPort.RefV_Ω ,MultimeterRefPort.RefCOM, mA };
            return multimeterSourcePorts;
        }

        double IMultiSourcePortLine.GetPortWidth()
        {
            // Width and height returned here are fixed values for drawing each port.
            return 50;
        }

        double IMultiSourcePortLine.GetPorHeight()
        {
            return 74;
        }

        string IMultiSourcePortLine.GetImageKey()
        {
            // Fixed image key for the instrument picture, shared by all subclasses.
            return "Fluke5730A";
        }

        Dictionary<byte, string> IMultiSourcePortLine.GetPortImageKeyDics()
        {
            // Port image keys: the V/Ω and mA ports share one image and the 4-wire port has its
            // own; COM has no entry.
            Dictionary<byte, string> dic = new Dictionary<byte, string>();
            dic.Add(MultimeterRefPort.RefV_Ω.ID, "Fluke5730A_V");
            dic.Add(MultimeterRefPort.RefmA.ID, "Fluke5730A_V");
            dic.Add(MultimeterRefPort.RefΩ_4Wire.ID, "Fluke5730A_Ohm");

            return dic;
        }

        /// <summary>
        /// 获取二线模式下转换不同的量程
        /// </summary>
        /// <returns></returns>
        Resistance IMultiSourcePortLine.GetTwoWireResistance()
        {
            // Same 19.1 MΩ limit that SetSourceValue uses to force 2-wire output; keep the two
            // values equal.
            return new Resistance(19.1, ResistanceUnit.MOhm);
        }

        #endregion



    }
}
