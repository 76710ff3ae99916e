/*
 * Manages the device side of T01Base on top of a single ATCBase communication object.
 * InitializeCommunication turns a CommunicationConfiguration into USB or socket settings,
 * IDevice.Open builds a new ATCBase from those settings and opens it, and most other members
 * forward to that object. The ISolutionDevice query and command methods (IsExist, device code,
 * type, version, keyboard lock, reset) take _lock, so commands from different threads do not
 * interleave on the link. InitializeDevice also reads the firmware version reply and parses it
 * into AtcVersion. The required order is: configure communication, open, then initialize, because
 * members that dereference _DeviceCommInstance need Open to have created it.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.ATC;
using Cal2.DomainModel;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Util;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using Cal2.Exceptions;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.ErrorMessage;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Common;
using Selbera.Comm.Devices.ATC.Data;

namespace Cal2.Device.T01
{
    /// <summary>
    /// ATC设备的父类
    /// </summary>
    public partial class T01Base
    {
        /// <summary>
        /// Points at this same object so the class can call its own explicitly implemented
        /// interface members, such as CommSettings, Enabled or DeviceCommInstance, which are not
        /// reachable through the class type itself.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;

        /// <summary>
        /// Stays null until InitializeDevice parses a version, and becomes null again after a
        /// failed parse, because Version.TryParse writes null to its out argument on failure.
        /// </summary>
        private Version _atcVersion;

        public T01Base()
        {
            ISolutionDeviceInterface = this;
            // Replaces the default SerialPortConfig from the field initializer with one loaded
            // under the "T01" key.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("T01");
        }

        /// <summary>
        /// 当前设备的ID
        /// </summary>
        protected abstract string CurrentDeviceID
        {
            // Each concrete device supplies its ID here, and ISolutionDevice.DeviceID returns it
            // unchanged.
            get;
        }

        /// <summary>
        /// 设备固件版本
        /// </summary>
        protected Version AtcVersion
        {
            get
            {
                return _atcVersion;
            }
        }

        #region ISolutionDevice members

        #region ISolutionDevice IDevice Members
        
        #region 设备公共接口

        private ISolutionDevice _HostDevice;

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

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Needs Open to have created _DeviceCommInstance; the lock keeps this query from
                // running in the middle of another command.
                return _DeviceCommInstance.IsExist();
            }
        }

        string ISolutionDevice.DeviceID
        {
            get
            {
                return CurrentDeviceID;
            }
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
            get
            {
                return false;
            }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                // A new collection is built on every read, so entries added to a returned
                // collection are not kept for the next read.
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

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // A failed device response gives string.Empty rather than an exception, so callers
                // detect failure by the empty result; GetDeviceVersion follows the same rule.
                iResponse<string> result = _DeviceCommInstance.GetDevType();
                if (result.IsCorrect)
                {
                    return result.Result;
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
                iResponse<string> result = _DeviceCommInstance.GetVersion();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return InitializeDevice(argument);
        }

        /// <summary>
        /// 初始化设备，并读取设备固件版本
        /// </summary>
        /// <param name="argument"></param>
        /// <returns></returns>
        protected virtual bool InitializeDevice(DeviceInitializationArgument argument)
        {
            // The screen saver is stopped and the device is sent back to its main form only when
            // the requested interfaces include ITemperatureController.
            if (argument.ContainInterface(new Type[] { typeof(ITemperatureController) }))
            {
                _DeviceCommInstance.StopScreenSaver();
                _DeviceCommInstance.SetDeviceGoBackToMainForm();
            }

            iResponse<string> result = _DeviceCommInstance.GetVersion();
            if (result.IsCorrect && !string.IsNullOrEmpty(result.Result))
            {
                int index = result.Result.ToUpper().LastIndexOf('V');
                string versionText = result.Result.Substring(index + 1);
                Version.TryParse(versionText, out _atcVersion);
            }

            // Returns true even when the version could not be read or parsed.
            return true;
        }


        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // A true isLock sends OpenCloseState.Open and a false one sends Close; the result
                // only tells whether the device acknowledged the command.
                iResponse response = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Open : OpenCloseState.Close);

                if (response.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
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
                iResponse response = _DeviceCommInstance.Reset();

                if (response.IsCorrect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region Data Receive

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
        /// Default is 300; the value is stored and returned as set through SyncReceiveInterval.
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

        #endregion

        #region Communications

        /// <summary>
        /// 是否是虚拟的设备
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
                
            }
        }

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }

        /// <summary>
        /// One collection per device object, handed out directly by SupportCommModes, so changes a
        /// caller makes to it are seen by later reads.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.USB, CommunicationMode.Network,
        };

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get
            {
                return CommunicationMode.USB;
            }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
               // Only USB and Network are handled; any other mode leaves CommSettings as it was.
               if(config.CommunicationMode == CommunicationMode.USB)
                {
                    // Vid and Pid are read as hex text, so "0483" becomes 0x0483 = 1155. A value
                    // above FFFF, or text that is not hex, throws; the exception is logged below
                    // and CommSettings is left unchanged.
                    ISolutionDeviceInterface.CommSettings = new UsbCommSettings(Convert.ToUInt16(config.Vid, 16), Convert.ToUInt16(config.Pid, 16), config.Location);
                }
               else if (config .CommunicationMode == CommunicationMode.Network)
               {
                   // The port text is parsed as a decimal integer, and the connect retry count is
                   // set to 4 before the settings are stored.
                   SocketCommSettings setting = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                   setting.MaxConnectRetryCount = 4;
                   ISolutionDeviceInterface.CommSettings = setting;
               }
            }
            catch (Exception ex)
            {
                // Parse failures are only logged. If no settings were ever stored, a later Open
                // throws MissingCommSettingException.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 判断设备是否符合检定需求。
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// 判断设备是否是指定类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsOneTypeOf(System.Type type)
        {
            if (type == null)
                return false;
            // Matches by simple interface name through Type.GetInterface, so the namespace is not
            // compared. A null type gives false, and a type that is not an interface finds
            // nothing.
            return this.GetType().GetInterface(type.Name) != null;
        }

        /// <summary>
        /// 传入一个设备ID，判断该设备是否能作为其父设备。
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #endregion

        #region IDevices members

        /// <summary>
        /// Replaced in the constructor by the config loaded for "T01".
        /// </summary>
        protected SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>
        /// Guards device commands sent through _DeviceCommInstance by the locking ISolutionDevice
        /// members.
        /// </summary>
        protected object _lock = new object();

        /// <summary>
        /// Null until IDevice.Open creates it, and each Open replaces it with a new ATCBase.
        /// Anything attached to the old object, such as a DataReceived subscription, does not carry
        /// over.
        /// </summary>
        protected ATCBase _DeviceCommInstance = null;

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("T01");

        int IDevice.DeviceAddress
        {
            // Fixed at 0xff (255) because addressing is not supported; SetDeviceAddress ignores
            // its argument.
            get { return 0xff; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }

        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return true;
            }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings _CommSettings;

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
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        bool IDevice.Open()
        {
            // This check runs outside the try blocks, so MissingCommSettingException reaches the
            // caller instead of being logged and turned into false.
            if (ISolutionDeviceInterface.CommSettings == null) //防止程序没有初始化通讯参数的时候就进行通讯操作
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                if (ISolutionDeviceInterface.CommSettings == null) //防止程序没有初始化通讯参数的时候就进行通讯操作
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }

                try
                {                    
                    // A connected previous instance is closed first, so its connection is not left
                    // open when the field is overwritten.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();

                    _DeviceCommInstance = new ATCBase(ISolutionDeviceInterface.CommSettings);
                    // Every new instance gets a RetryCount of 2.
                    _DeviceCommInstance.RetryCount = 2;
                    
                    // Returns the result of opening the link. Exceptions from building or opening
                    // the instance are logged and give false.
                    return _DeviceCommInstance.Open();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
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
            // Requires Open to have created _DeviceCommInstance.
            _DeviceCommInstance.Close();
        }
        #endregion

        #region 异步数据处理
        
        private bool _IsASyncReceived;

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        private bool _IsHandlingAsyncMessage;

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }


        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing; CommInstance_DataReceived returns at once
            // whenever it is false.
            _IsASyncReceived = true;

            // Subscribes on the CommInstance of the current _DeviceCommInstance, so this must run
            // after Open and again after each reopen.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// 通讯对象接收到数据
        /// </summary>
        private void CommInstance_DataReceived()
        {
            // Handling proceeds only while the device is enabled, async receive is registered, and
            // no earlier pass is still running. The finally block clears _IsHandlingAsyncMessage,
            // so an exception cannot leave it stuck at true.
            if (!(ISolutionDeviceInterface.Enabled))
                return;

            if (!(ISolutionDeviceInterface.IsASyncReceived))
                return;

            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;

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
            // Removes the handler from the current instance's CommInstance, which is the same one
            // it was added to only if Open has not run in between.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        #endregion

        #endregion

        #region Disposable

        void IDisposable.Dispose()
        {
            // Disposes only the communication object inside _DeviceCommInstance, which requires
            // Open to have created it.
            _DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion
    }
}
