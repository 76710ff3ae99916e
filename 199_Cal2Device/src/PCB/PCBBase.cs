/*
 * Adapts a PCB-family calibrator to the application's device interfaces by forwarding each call to
 * a comm-layer device object (_DeviceCommInstance) and converting the replies between comm-layer
 * and Cal2 types. Callers store CommSettings through InitializeCommunication, and then Open builds
 * the comm object; InitializeDevice and almost every other call need that object. Most device
 * calls run under _lock, and several values that are read once, such as ranges and the supported
 * task types, are cached in fields. The task half turns UUT records and calibration tasks into
 * DIInstrument and DITask objects through the static type dictionaries, and converts reference
 * sensors in both directions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Util;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DataAccess.DataClass;

using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Drivers.DriverInstaller;

using Selbera.Comm.Devices;
using Selbera.Comm.Data.PCB;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Core;

using Selbera.Comm.Devices.PCB.Data;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition;

using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Extends;

using Cal2.Exceptions;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.ModuleBase.Configuration;

using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;
using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;
using TemperatureMultipexSwitch = Cal2.Device.Base.TemperatureMultipexSwitch;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;
using ExternalSensorState = Selbera.Comm.Devices.TCB_P.ExternalSensorState;


namespace Cal2.Device.PCB
{
    /// <summary>
    /// Abstract base for the concrete models. A subclass must name the comm-layer class to
    /// instantiate (DeviceCommInstanceType) and its device ID. It may override CheckDeviceMode, the
    /// fixed field ranges, GetIsFixedTemperatureRange and the task and reference type ID lists.
    /// Everything else is implemented here, mostly as explicit interface members.
    /// </summary>
    public abstract class PCBBase
        : ISolutionDevice, IDevice, IDisposable,
        ITemperatureController, ITemperatureSlewrateValue, ITemperatureSlewratePercent, ITemperatureField, IInnerTemperatureSensor,
        ITemperatureGauge, 
        ITemperatureCalibrator, ICalibratorTask,
        IInnerColdJunctionCompensator,
        ITemperatureReference,
        IMeasuringCapability, IInstallDriver,
        IExternalReferenceTemperatureSensor
    {
        /// <summary>
        /// Points at this same object, typed as the interface. The class uses it to call its own
        /// explicit interface members (CommSettings, DeviceCommInstance, Enabled, IsASyncReceived
        /// and so on), which a plain this reference cannot reach.
        /// </summary>
        protected ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Open passes this type to Activator.CreateInstance with CommSettings as the only
        /// constructor argument. The type must derive from the comm-layer PCBBase: the result is
        /// cast with "as", so a wrong type leaves _DeviceCommInstance null.
        /// </summary>
        protected abstract Type DeviceCommInstanceType { get; }
        /// <summary>
        /// Returned unchanged as ISolutionDevice.DeviceID.
        /// </summary>
        protected abstract string CurrentDeviceID { get; }
        /// <summary>
        /// Only InitializeDevice fills this, from the device's version reply. It stays null before
        /// that call, and after a reply that does not parse as a Version.
        /// </summary>
        private Version _atcVersion = null;
        protected Version AtcVersion
        {
            get { return _atcVersion; }
        }

        /// <summary>
        /// One monitor shared by most device calls, so that request and reply exchanges with the
        /// instrument from different threads run one at a time. C# lock is re-entrant on the same
        /// thread. That is why getters such as StabilityRange can lock again while
        /// SetControllingTemperatureSettings already holds the lock.
        /// </summary>
        protected object _lock = new object();

        private USBDriverInstaller _DriverInstaller = null;
        /// <summary>
        /// Created on first access with the "PCB" argument and reused afterwards. The
        /// driver-install methods further down all go through this one instance.
        /// </summary>
        public USBDriverInstaller DriverInstaller 
        {
            get
            {
                if (_DriverInstaller == null) _DriverInstaller = new USBDriverInstaller("PCB");
                return _DriverInstaller;
            }
        }

        /// <summary>
        /// Maps a reference's SystemDeviceID to the sensor type name that SendReference passes to
        /// SensorInfoAdd. The keys match REFERENCE_TYPE_IDS. SendReference first checks that list
        /// and then indexes this dictionary, so an ID added to the list but not here throws
        /// KeyNotFoundException, and an ID added here but not to the list is skipped.
        /// </summary>
        public readonly Dictionary<string, string> REFERENCE_TYPE_DICTIONARY = new Dictionary<string, string>
        {
            {"0F15ADB1334C4F56A00144ADF5F5079A", "StandardTCS"},    
            {"8647FFF6537145499AEDA8238BDF37F5", "StandardTCB"},
            {"00475EDF9FB3470C8DC814A30593924B", "SPRT"},      
            {"89852FE28CE446F4AF03A4EFFDBD6D82", "CVD"},
        };

        /// <summary>
        /// Sets ISolutionDeviceInterface before any other member runs, because Open,
        /// InitializeCommunication and the gauge range all reach explicit members through it.
        /// </summary>
        public PCBBase() : base() 
        {
            ISolutionDeviceInterface = this;
        }

        /// <summary>
        /// The ITemperatureField range methods return these only when GetIsFixedTemperatureRange
        /// returns true. A subclass that reports fixed ranges overrides both; otherwise callers get
        /// TemperatureRange.Empty.
        /// </summary>
        protected virtual TemperatureRange TemperatureFieldRatedRange { get { return TemperatureRange.Empty; } }
        protected virtual TemperatureRange TemperatureFieldSetPointRange { get { return TemperatureRange.Empty; } }


        /// <summary>
        /// Reached through ISolutionDevice.InitializeDevice after Open, and needs a live
        /// _DeviceCommInstance. It may first bring the panel back to its main form, then reads the
        /// device's version string into AtcVersion. It reports success even when the version read
        /// fails.
        /// </summary>
        protected virtual bool InitializeDevice(DeviceInitializationArgument argument)
        {
            // The screen-saver stop and the return to the main form are sent only when the caller
            // asks for ITemperatureController, and in that order. Their replies are not checked.
            if (argument.ContainInterface(typeof(ITemperatureController)))
            {
                // 停机并退出屏保界面
                _DeviceCommInstance.StopScreenSaver();
                _DeviceCommInstance.SetDeviceGoBackToMainForm();
            }

            // 获取内部版本号

            iResponse<string> version = _DeviceCommInstance.GetVersion();
            // Parses the text after the last 'V', found case-insensitively through ToUpper. For a
            // reply shaped like "name Va.b", the substring "a.b" goes to Version.TryParse. If
            // there is no 'V', LastIndexOf gives -1 and the whole reply is parsed instead.
            if (version.IsCorrect && !string.IsNullOrEmpty(version.Result))
            {
                int index = version.Result.ToUpper().LastIndexOf('V');
                string strVersion = version.Result.Substring(index + 1);
                // Version.TryParse writes null into _atcVersion when the text is not a valid
                // version, so a bad reply clears any earlier value.
                Version.TryParse(strVersion, out _atcVersion);
            }

            return true;
        }


        #region ISolutionDevice 成员

        /// <summary>
        /// Host and sub-device links are stored here and handed back through the ISolutionDevice
        /// properties below.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }
        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        /// <summary>
        /// Accepts the TCS_3, TCS_6, TCS_10 and TC_3 models and rejects every other value. IsExist
        /// applies it to the model the device reports. It is virtual, so a subclass can change the
        /// accepted set.
        /// </summary>
        public  virtual bool CheckDeviceMode(DeviceModel deviceModel)
        {
            switch (deviceModel)
            {
                case DeviceModel.TCS_3:
                case DeviceModel.TCS_6:
                case DeviceModel.TCS_10:
                case DeviceModel.TC_3:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Presence is decided by asking the connected device for its model and passing that to
        /// CheckDeviceMode. A reply that is not correct counts as not present.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                iResponse<DeviceModel> response = _DeviceCommInstance.GetDeviceModel();
                if (response.IsCorrect)
                {
                    return CheckDeviceMode(response.Result);
                }
                return false;
            }
        }
        string ISolutionDevice.DeviceID { get { return CurrentDeviceID; } }


        /// <summary>
        /// Starts as a generic "PCB" info object; the ISolutionDevice setter lets callers replace
        /// it.
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("PCB");
        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        /// <summary>
        /// A new collection is built on every read, so anything a caller adds to it is not kept.
        /// Together with HasError returning false, this class reports no stored errors.
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }
        /// <summary>
        /// Returns whatever GetSN gives, with no success check. The type and version getters below
        /// instead map a failed reply to an empty string.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }
        /// <summary>
        /// Returns the device type text, or string.Empty when the reply is not correct.
        /// </summary>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetDevType();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns the raw version reply, not the parsed AtcVersion, or string.Empty on a failed
        /// reply.
        /// </summary>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> response = _DeviceCommInstance.GetVersion();
                if (response.IsCorrect)
                {
                    return response.Result;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Forwards to the protected virtual InitializeDevice, so subclasses can extend
        /// initialization while the interface entry point stays here.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(Cal2.Device.Base.DeviceInitializationArgument argument)
        {
            return InitializeDevice(argument);
        }
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Locking maps to OpenCloseState.Close and unlocking to OpenCloseState.Open. The
                // result is true only when the device acknowledges the command.
                iResponse response =  _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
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
                // Sends the reset command under the lock; a reply that is not correct yields
                // false.
                iResponse response = _DeviceCommInstance.Reset();
                if (response.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Backing delegate for the explicit OnInstrumentComm event; its add and remove accessors
        /// combine handlers onto this field.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Default of 300, stored and returned through SyncReceiveInterval.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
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

        #endregion

        #region Private
        /// <summary>
        /// The two transports that InitializeCommunication can configure; USB is also the
        /// DefaultCommMode.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { 
            CommunicationMode.USB,
            CommunicationMode.Network
        };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.USB; }
        }
        /// <summary>
        /// Builds CommSettings from a CommunicationConfiguration for USB or network. Any other mode
        /// leaves CommSettings unchanged. A parse error is logged and swallowed, so if no settings
        /// were ever stored, the next Open throws MissingCommSettingException.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (config.CommunicationMode == CommunicationMode.USB)
                {
                    // Vid and Pid are text in base 16, so "1A" becomes 26; Location is passed
                    // through unchanged. A non-hex string, or a value above 0xFFFF, throws and
                    // ends up in the catch below.
                    ISolutionDeviceInterface.CommSettings = new UsbCommSettings(Convert.ToUInt16(config.Vid, 16), Convert.ToUInt16(config.Pid, 16), config.Location);
                }

                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on malformed text. The true flag and
                    // 2500 go straight to the SocketCommSettings constructor, and the connect
                    // retry count is raised to 4 before the settings are stored.
                    SocketCommSettings setting = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    setting.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = setting;
                }
            }
            catch (Exception exp)
            {
                // Errors are only logged; the method returns normally, so callers get no direct
                // failure signal.
                Cal2Logger.Instance.Exception(exp);
            }


        }
        
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Matches by interface name through Type.GetInterface, so the requested type counts if the
        /// runtime class implements any interface with that name. A null type returns false before
        /// type.Name is touched.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == null) return false;
            return GetType().GetInterface(type.Name) != null;
        }
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion


        /// <summary>
        /// The live comm-layer device object, null until Open creates it. Most members below
        /// dereference it without a null check, so they need a prior Open.
        /// </summary>
        protected Selbera.Comm.Devices.PCBBase _DeviceCommInstance = null;
        #region IDevice 成员
        /// <summary>
        /// Addressing is not used: a fixed 0xff is reported, SupportDeviceAddress is false, and
        /// SetDeviceAddress ignores its argument.
        /// </summary>
        int IDevice.DeviceAddress
        {
            get { return 0xff; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        /// <summary>
        /// True, so a USB location may be configured; InitializeCommunication forwards
        /// config.Location to UsbCommSettings.
        /// </summary>
        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings _CommSettings = null;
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
        /// Reads the comm instance's Connected flag directly, so it needs the instance that Open
        /// creates.
        /// </summary>
        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

        /// <summary>
        /// Enabled lives on the comm instance, not here. A new instance created by a later Open
        /// therefore carries its own value.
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
        /// Opens a fresh connection. It throws MissingCommSettingException when CommSettings is
        /// null, closes a previously connected comm instance, creates a new one from
        /// DeviceCommInstanceType and returns the result of its Open. Any exception during creation
        /// or opening is logged and reported as false.
        /// </summary>
        bool IDevice.Open()    // 打开设备通信连接
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (ISolutionDeviceInterface.CommSettings == null)
                {
                    throw new MissingCommSettingException("please set communication parameter before connecting");
                }
                try
                {
                    // An instance that is still connected is closed first, so its connection is
                    // released before the new instance opens one. A disconnected old instance is
                    // simply replaced.
                    if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                        _DeviceCommInstance.Close();

                    // A new instance is built on every Open. The adapter's own cached fields
                    // (_RatedControlRange, _SetPointRange, _StabilityRange and others) are not
                    // reset here, so they keep the values read through the previous connection.
                    _DeviceCommInstance = Activator.CreateInstance(DeviceCommInstanceType, ISolutionDeviceInterface.CommSettings) as Selbera.Comm.Devices.PCBBase;
                    _DeviceCommInstance.RetryCount = 2;
                    return _DeviceCommInstance.Open();
                }
                catch (Exception exp)
                {
                    Cal2Logger.Instance.Exception(exp);
                    return false;
                }
            }
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// Null-conditional, so Close before any Open does nothing.
        /// </summary>
        void IDevice.Close()   // 关闭设备通信连接
        {
            _DeviceCommInstance?.Close();
        }

        #region 数据接收
        /// <summary>
        /// Set by RegisterAsyncReceivedHandler and cleared by UnRegisiterAsyncReceivedHandler.
        /// CommInstance_DataReceived ignores events while it is false.
        /// </summary>
        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived { get { return _IsASyncReceived; } }

        /// <summary>
        /// Re-entrancy flag for CommInstance_DataReceived; while it is true, further DataReceived
        /// events are dropped.
        /// </summary>
        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage { get { return _IsHandlingAsyncMessage; } }

        /// <summary>
        /// Needs an opened comm instance, because it reaches CommInstance through
        /// DeviceCommInstance. Each call adds one more subscription of the handler.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
        }

        /// <summary>
        /// Drops the event unless the device is enabled, async receiving is registered, and no
        /// earlier event is still being handled. The flag is set inside try and cleared in finally,
        /// so an exception cannot leave it stuck at true.
        /// </summary>
        void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled)
                return;
            if (!ISolutionDeviceInterface.IsASyncReceived)
                return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage)
                return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception exp)
            {
                Cal2Logger.Instance.Exception(exp);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// A new delegate for the same method on the same object compares equal to the subscribed
        /// one, so this removes one earlier subscription. The flag is cleared afterwards.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
            _IsASyncReceived = false;
        }
        #endregion

        #endregion

        /// <summary>
        /// Disposes the channel of the current comm instance; both null-conditionals make this a
        /// no-op before Open.
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance?.CommInstance?.Dispose();
        }

        #region iTemperatureController 成员


        /// <summary>
        /// Cached after the first correct reply. While reads fail it stays null, so the next access
        /// asks the device again, and a caller may receive null.
        /// </summary>
        TemperatureRange _RatedControlRange = null;
        TemperatureRange ITemperatureController.RatedControlRange
        {
            get
            {
                lock (_lock)
                {
                    if (_RatedControlRange == null)
                    {
                        iResponse<Selbera.Domain.Thermology.TemperatureRange> response = _DeviceCommInstance.GetRatedControlRange();
                        if (response.IsCorrect)
                        {
                            _RatedControlRange = new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
                        }
                    }
                    return _RatedControlRange;
                }
            }
        }

        /// <summary>
        /// Cached like _RatedControlRange, but filled only when GetSetTemperatureRange answers
        /// correctly and also returns true. temp is passed by ref and holds the range on success.
        /// </summary>
        TemperatureRange _SetPointRange = null;
        TemperatureRange ITemperatureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        Selbera.Domain.Thermology.TemperatureRange temp = default(Selbera.Domain.Thermology.TemperatureRange);
                        iResponse<bool> response = _DeviceCommInstance.GetSetTemperatureRange(ref temp);
                        if (response.IsCorrect && response.Result)
                        {
                            _SetPointRange = new TemperatureRange(temp.LowerValue, temp.UpperValue, temp.Unit);
                        }
                    }
                    return _SetPointRange; 
                }
            }
        }

        /// <summary>
        /// The maximum and the default display decimals are both a fixed 3.
        /// </summary>
        int ITemperatureController.MaxDisplayDecimals
        {
            get { return 3; }
        }

        int ITemperatureController.DefaultDisplayDecimals
        {
            get { return 3; }
        }

        /// <summary>
        /// These capability flags are constants, so every subclass reports the same answers.
        /// </summary>
        bool ITemperatureController.CanWriteControllingTemperature
        {
            get { return true; }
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
            get { return true; }
        }

        /// <summary>
        /// Sends the decimal count to the device and returns whether the device accepted it.
        /// </summary>
        bool ITemperatureController.SetDisplayDecimals(int decimals)
        {
            iResponse response = _DeviceCommInstance.SetControlTemperatureDecimalNumber(decimals);
            return response.IsCorrect;
        }

        /// <summary>
        /// Cache checked with IsEmpty(). On first access the device is asked for the allowed
        /// stability range; if that fails, 0.01 to 10 °C is stored instead. Because the fallback is
        /// stored too, a failed first read is not retried.
        /// </summary>
        private Selbera.Domain.Thermology.TemperatureRange _StabilityRange;
        public Selbera.Domain.Thermology.TemperatureRange StabilityRange
        {
            get
            {
                lock (_lock)
                {
                    if (_StabilityRange.IsEmpty())
                    {
                        iResponse<Selbera.Domain.Thermology.TemperatureRange> response = _DeviceCommInstance.GetStabilityRange();
                        if (response.IsCorrect)
                            _StabilityRange = response.Result;
                        else
                            _StabilityRange = new Selbera.Domain.Thermology.TemperatureRange(0.01, 10d, TemperatureUnit.C);
                    }
                    return _StabilityRange;
                }

            }
        }

        /// <summary>
        /// Same pattern as StabilityRange, with a 0.05 to 10 °C fallback when the device cannot
        /// report its allowed control deviation.
        /// </summary>
        private Selbera.Domain.Thermology.TemperatureRange _ControlDeviationRange;
        public Selbera.Domain.Thermology.TemperatureRange ControlDeviationRange
        {
            get
            {
                lock (_lock)
                {
                    if (_ControlDeviationRange.IsEmpty())
                    {
                        iResponse<Selbera.Domain.Thermology.TemperatureRange> response = _DeviceCommInstance.GetControlDeviationRange();
                        if (response.IsCorrect)
                            _ControlDeviationRange = response.Result;
                        else
                            _ControlDeviationRange = new Selbera.Domain.Thermology.TemperatureRange(0.05, 10d, TemperatureUnit.C);
                    }
                    return _ControlDeviationRange;
                }
            }
        }
        /// <summary>
        /// Merges the caller's settings with the device's current ones before writing. Device-owned
        /// fields (slew rate, set-point limit and range, air valve state) are copied from the
        /// device reply in the caller's unit. The slew rate type is forced to percent, and
        /// stability and control deviation are clamped into their allowed ranges. If the current
        /// settings cannot be read, nothing is written and false is returned.
        /// </summary>
        bool ITemperatureController.SetControllingTemperatureSettings(Selbera.Comm.Data.Common.ControllingTemperatureSettings settings)
        {
            lock (_lock)
            {
                // 修正设置参数,根据设备能力
                iResponse<Selbera.Comm.Data.Common.ControllingTemperatureSettings> response = _DeviceCommInstance.GetControllingTemperatureSettings();
                if (!response.IsCorrect)
                    return false;
                // ToUnit converts the device's values into settings.Unit, so the object that is
                // written uses one unit throughout.
                settings.Slewrate = response.Result.Slewrate.ToUnit(settings.Unit);
                settings.EnabledSetPointLimit = response.Result.EnabledSetPointLimit;
                settings.SetPointRange = response.Result.SetPointRange.ToUnit(settings.Unit);
                settings.AirValueState = response.Result.AirValueState;
                // Set to SlewratePercent whatever the caller had set.
                settings.SlewrateType = Selbera.Comm.Data.Common.SlewrateValueType.SlewratePercent;

                // Clamping with the fallback range 0.01 to 10: a requested stability of 0.005
                // becomes 0.01, and 12 becomes 10. Values inside the range pass unchanged, as does
                // any value when the range is empty.
                if (!StabilityRange.IsEmpty() && !StabilityRange.Contains(settings.Stability))
                {
                    if (settings.Stability < StabilityRange.Lower)
                        settings.Stability = StabilityRange.Lower;
                    else if (settings.Stability > StabilityRange.Upper)
                        settings.Stability = StabilityRange.Upper;
                }
                // Same clamp for control deviation: with the fallback 0.05 to 10, a request of
                // 0.02 becomes 0.05.
                if (!ControlDeviationRange.IsEmpty() && !ControlDeviationRange.Contains(settings.ControlDeviation))
                {
                    if (settings.ControlDeviation < ControlDeviationRange.Lower)
                        settings.ControlDeviation = ControlDeviationRange.Lower;
                    else if (settings.ControlDeviation > ControlDeviationRange.Upper)
                        settings.ControlDeviation = ControlDeviationRange.Upper;
                }
            }

            // Returns whether the device accepted the merged settings. The caller's settings
            // object was already modified in place by the steps above.
            iResponse response2 = _DeviceCommInstance.SetControllingTemperatureSettings(settings);
            return response2.IsCorrect;
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            lock (_lock)
            {
                // Converts the Cal2 temperature to the comm-layer type and passes a fixed 10 °C as
                // the limit argument of SetTargetTemperatureWithinLimit. The result is only the
                // device's acknowledgement.
                iResponse response = _DeviceCommInstance.SetTargetTemperatureWithinLimit(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit), new Selbera.Domain.Thermology.Temperature(10, TemperatureUnit.C));
                return response.IsCorrect;
            }
        }

        /// <summary>
        /// Returns Temperature.Empty, not null, when the set point cannot be read.
        /// </summary>
        Temperature ITemperatureController.GetCurrentSetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetCurrentSetTemperature();
                if (response.IsCorrect) return new Temperature(response.Result.Value, response.Result.Unit);
                return Temperature.Empty;
            }
        }

        /// <summary>
        /// Copies the device's control snapshot into the Cal2 type. It returns null when the read
        /// fails, so callers must check before use.
        /// </summary>
        Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue ITemperatureController.GetProcessTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Comm.Data.Common.TemperatureControllerProcessValue> response = _DeviceCommInstance.GetCurrentControlData();
                if (response.IsCorrect)
                {
                    Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue processValue = new Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue();
                    Cal2.MetrologyBase.Temperatures.ControllingTemperatureState state = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState.CommunicationError;
                    // The control state is carried across by its number: the comm-layer enum is
                    // cast to int, turned into text and parsed as the Cal2 enum. Both enums must
                    // therefore keep the same number for each state.
                    Enum.TryParse<Cal2.MetrologyBase.Temperatures.ControllingTemperatureState>(((int)response.Result.ControlState).ToString(), out state);
                    processValue.ControlState = state;
                    processValue.DiffTemperature = new Temperature(response.Result.DiffTemperature.Value, response.Result.DiffTemperature.Unit);
                    processValue.MeasureTemperature = new Temperature(response.Result.MeasureTemperature.Value, response.Result.MeasureTemperature.Unit);
                    processValue.IsStable = response.Result.IsStable;
                    return processValue;
                }
                return null;
            }
        }

        /// <summary>
        /// True for ConstantSlewrate, Goto, Maintain, PreHeat and Meausure; StopControl and every
        /// state not listed give false.
        /// </summary>
        bool ITemperatureController.IsSupplyControlMode(Cal2.MetrologyBase.Temperatures.ControllingTemperatureState state)
        {
            switch (state)
            {
                case Cal2.MetrologyBase.Temperatures.ControllingTemperatureState.ConstantSlewrate:
                case Cal2.MetrologyBase.Temperatures.ControllingTemperatureState.Goto:
                case Cal2.MetrologyBase.Temperatures.ControllingTemperatureState.Maintain:
                case Cal2.MetrologyBase.Temperatures.ControllingTemperatureState.PreHeat:
                case Cal2.MetrologyBase.Temperatures.ControllingTemperatureState.Meausure:
                    return true;
                case Cal2.MetrologyBase.Temperatures.ControllingTemperatureState.StopControl:
                    return false;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Switches the device to measuring mode and returns its acknowledgement.
        /// </summary>
        bool ITemperatureController.SetMeasureMode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.SetTemperatureMeasureMode().IsCorrect;
            }
        }

        #endregion

        #region iTemperatureSlewrateValue 成员

        /// <summary>
        /// ToXmasValue converts the Cal2 Temperature into the comm-layer temperature the device
        /// calls expect; the target-setting methods below use the same conversion.
        /// </summary>
        bool ITemperatureSlewrateValue.SetSlewrateValue(Temperature slew)
        {
            lock (_lock)
            {
                return _DeviceCommInstance.SetSlewrateValue(slew.ToXmasValue()).IsCorrect;
            }
        }

        /// <summary>
        /// Target and slew rate go to the device in one command rather than two separate writes.
        /// </summary>
        bool ITemperatureSlewrateValue.SetTargetTemperature(Temperature t, Temperature slew)
        {
            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), slew.ToXmasValue());
                return response.IsCorrect;
            }
        }

        /// <summary>
        /// Temperature.Parse builds the Cal2 value from the comm-layer reply; a failed read gives
        /// Temperature.Empty.
        /// </summary>
        Temperature ITemperatureSlewrateValue.GetSlewrateValue()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.Temperature> response = _DeviceCommInstance.GetSlewrateValue();
                if (response.IsCorrect) return Temperature.Parse(response.Result);
                return Temperature.Empty;
            }
        }

        /// <summary>
        /// Not cached, unlike RatedControlRange: each call queries the device, and a failed read
        /// gives TemperatureRange.Empty.
        /// </summary>
        TemperatureRange ITemperatureSlewrateValue.GetSlewrateValueRange()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Thermology.TemperatureRange> response = _DeviceCommInstance.GetSlewrateValueRange();
                if (response.IsCorrect) return new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
                return TemperatureRange.Empty;
            }
        }

        #endregion

        #region iTemperatureSlewratePercent 成员

        /// <summary>
        /// The percentage is sent as given; this class applies no range check to it.
        /// </summary>
        bool ITemperatureSlewratePercent.SetSlewratePercent(double percent)
        {
            lock (_lock)
            {
                return _DeviceCommInstance.SetSlewratePercent(percent).IsCorrect;
            }
        }

        /// <summary>
        /// Target and slew percentage go to the device in one command.
        /// </summary>
        bool ITemperatureSlewratePercent.SetTargetTemperature(Temperature t, double percent)
        {
            lock (_lock)
            {
                iResponse response = _DeviceCommInstance.SetTargetTemperature(t.ToXmasValue(), percent);
                return response.IsCorrect;
            }
        }

        /// <summary>
        /// A failed read yields 100 rather than an error marker.
        /// </summary>
        double ITemperatureSlewratePercent.GetSlewratePercent()
        {
            lock (_lock)
            {
                iResponse<double> response = _DeviceCommInstance.GetSlewratePercent();
                if (response.IsCorrect) return response.Result;
                return 100d;
            }
        }

        #endregion

        #region iTemperatureField 成员

        /// <summary>
        /// The field type is fixed as CalibrateDryBlockFurnace.
        /// </summary>
        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.CalibrateDryBlockFurnace; }
        }
        /// <summary>
        /// Virtual switch between the subclass's fixed ranges (TemperatureFieldRatedRange and
        /// TemperatureFieldSetPointRange) and live device queries. The base returns false, so by
        /// default the device is asked.
        /// </summary>
        protected virtual bool GetIsFixedTemperatureRange() { return false; }
        bool ITemperatureField.IsFixedTemperatureRange { get { return GetIsFixedTemperatureRange(); } }


        /// <summary>
        /// With a fixed range, the subclass constant is returned. Otherwise the device's rated
        /// control range is read on every call, without the cache that
        /// ITemperatureController.RatedControlRange uses. A missing comm instance or a failed read
        /// gives TemperatureRange.Empty.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            // 名义范围是固定的.就算是SMART类型的TCS也是如此
            if (GetIsFixedTemperatureRange())
            {
                return TemperatureFieldRatedRange;
            }
            else if (_DeviceCommInstance != null)
            {
                iResponse<Selbera.Domain.Thermology.TemperatureRange> response = _DeviceCommInstance.GetRatedControlRange();
                if (response.IsCorrect)
                {
                    return new TemperatureRange(response.Result.LowerValue, response.Result.UpperValue, response.Result.Unit);
                }
                else
                {
                    return TemperatureRange.Empty;
                }
            }
            else
            {
                return TemperatureRange.Empty;
            }
        }

        /// <summary>
        /// Mirrors the rated-range method for the set-point range: the fixed subclass value, else a
        /// live GetSetTemperatureRange that must answer correctly and return true, else
        /// TemperatureRange.Empty.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            Selbera.Domain.Thermology.TemperatureRange temp = new Selbera.Domain.Thermology.TemperatureRange();
            // 设置点范围是固定的.**只是针对固定次数的数采型的PCB系列
            if (GetIsFixedTemperatureRange())
            {
                return TemperatureFieldSetPointRange;
            }
            else if (_DeviceCommInstance != null)
            {
                iResponse<bool> response = _DeviceCommInstance.GetSetTemperatureRange(ref temp);
                if (response.IsCorrect && response.Result)
                {
                    return new TemperatureRange(temp.LowerValue, temp.UpperValue, temp.Unit);
                }
                else
                {
                    return TemperatureRange.Empty;
                }
            }
            else
            {
                return TemperatureRange.Empty;
            }
        }

        #endregion

        #region iInnerTemperatureSensor 成员

        /// <summary>
        /// No inner sensor info is offered; callers receive null.
        /// </summary>
        TemperatureSensorInfo IInnerTemperatureSensor.GetInnerTemperatureSensorInfo()
        {
            return null;
        }


        #endregion

        #region iTemperatureGauge 成员

        /// <summary>
        /// Not a standalone gauge; its range comes from the controller side.
        /// </summary>
        bool ITemperatureGauge.IsStandaloneDevice { get { return false; } }

        /// <summary>
        /// Goes through the interface-typed self reference because RatedControlRange is an explicit
        /// member. It therefore shares the cached controller range, including null before the first
        /// good read.
        /// </summary>
        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            return (ISolutionDeviceInterface as ITemperatureController).RatedControlRange;
        }

        /// <summary>
        /// Uses the same control-data read as GetProcessTemperature but keeps only the measured
        /// temperature; a failed read gives Temperature.Empty.
        /// </summary>
        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                iResponse<Selbera.Comm.Data.Common.TemperatureControllerProcessValue> response = _DeviceCommInstance.GetCurrentControlData();
                if (response.IsCorrect)
                    return new Temperature(response.Result.MeasureTemperature.Value, response.Result.MeasureTemperature.Unit);
                else
                    return Temperature.Empty;
            }
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            return this._DeviceCommInstance.SetTemperatureUnit(unit).IsCorrect;
        }



        #endregion

        #region iInstallDriver 成员

        /// <summary>
        /// The three driver operations all go through the lazily created DriverInstaller.
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.EnableAutoInstallDriver
        {
            get { return true; }
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            return DriverInstaller.AutoInstallDriver();
        }

        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }

        #endregion

        #region IMeasuringCapability 成员

        /// <summary>
        /// Tells callers to take display range information from the ITemperatureField
        /// implementation above.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get
            {
                return typeof(ITemperatureField);
            }
        }

        #endregion


        /// <summary>
        /// Maps the device's online, smart and enable flags into the Cal2 state. A failed read
        /// returns a default-constructed state rather than null.
        /// </summary>
        TemperatureExternalSensorState IExternalReferenceTemperatureSensor.GetfExternalReferenceSensorAvailableState()
        {
            iResponse<ExternalSensorState> response = _DeviceCommInstance.GetfExternalReferenceSensorAvailableState();
            if (response.IsCorrect)
                return new TemperatureExternalSensorState(response.Result.Online, response.Result.IsSmart, response.Result.Enable);
            return new TemperatureExternalSensorState();
        }

        /// <summary>
        /// Reads the attached external reference sensor and converts it with the two-argument
        /// ConvertSensorInfo. Null comes back when the read fails, and also when that converter
        /// does not handle the sensor type.
        /// </summary>
        TemperatureSensorInfo IExternalReferenceTemperatureSensor.GetExternalReferenceSensorInfo()
        {
            iResponse<TemperatureSensorInfoData> response = _DeviceCommInstance.GetExternalReferenceSensorInfo();
            if (response.IsCorrect)
                return ConvertSensorInfo(response.Result, true);
            return null;
        }

        /// <summary>
        /// Accepts the call and reports success without sending anything to the device.
        /// </summary>
        bool IExternalReferenceTemperatureSensor.SetExternalReferenceSensorInfo(TemperatureSensorInfo sensor)
        {
            return true;
        }

        /// <summary>
        /// Builds channel data from the external channel reply. Each optional part is filled only
        /// when its value and unit are present; the others stay at their defaults. Null is returned
        /// when the read fails.
        /// </summary>
        TemperatureMultipexSwitch.DataAcquisitionChannelData IExternalReferenceTemperatureSensor.GetExternalReferenceSensorData()
        {
            iResponse<ChannelData> response = _DeviceCommInstance.GetExternalChannelData();
            if (response.IsCorrect)
            {
                TemperatureMultipexSwitch.DataAcquisitionChannelData data = new TemperatureMultipexSwitch.DataAcquisitionChannelData();

                // PV becomes the channel temperature through PhysicalQuantity.CreateRightInstance.
                // The "as Temperature" cast yields null if the unit produces a quantity that is
                // not a temperature.
                if (response.Result.PV.HasValue && !response.Result.PVUnit.IsEmpty())
                {
                    data.ChannelTemperature = PhysicalQuantity.CreateRightInstance(response.Result.PV.Value, response.Result.PVUnit) as Temperature;
                }
                // SV is kept as a general physical quantity in its own unit. The CJC temperature
                // from Extra1 is read as °C and only inside this branch, so it is dropped when SV
                // is missing.
                if (response.Result.SV.HasValue && !response.Result.SVUnit.IsEmpty())
                {
                    data.ChannelData = PhysicalQuantity.CreateRightInstance(response.Result.SV.Value, response.Result.SVUnit);
                    if (response.Result.Extra1.HasValue)
                        data.CJCTemperature = PhysicalQuantity.CreateRightInstance(response.Result.Extra1.Value, TemperatureUnit.C) as Temperature;
                }
                return data;
            }
            else
            {
                return null;
            }
        }



        /// <summary>
        /// Sends the same decimal command as ITemperatureController.SetDisplayDecimals, so both
        /// interfaces drive one device command.
        /// </summary>
        bool IExternalReferenceTemperatureSensor.SetDisplayDecimals(int decimals)
        {
            iResponse response = _DeviceCommInstance.SetControlTemperatureDecimalNumber(decimals);
            return response.IsCorrect;
        }

        #region ICalibratorTask 成员

        /// <summary>
        /// UUT type IDs this device accepts for tasks; a new list is built on each access. Every ID
        /// here is also a key of TASK_TYPE_DICTIONARY, which the conversions below index directly.
        /// </summary>
        public virtual List<int> TASK_TYPE_IDS =>
            new List<int> { 200200, 200100, 200000, 200400, 220010, 220000, 220020, 210000, 210020, 210010, 210040 };

        /// <summary>
        /// Reference device IDs that SendReference accepts. They must stay in step with the keys of
        /// REFERENCE_TYPE_DICTIONARY; like TASK_TYPE_IDS, the list is virtual and rebuilt on each
        /// access.
        /// </summary>
        public virtual List<string> REFERENCE_TYPE_IDS =>
            new List<string>
            {
                "0F15ADB1334C4F56A00144ADF5F5079A",
                "8647FFF6537145499AEDA8238BDF37F5",
                "00475EDF9FB3470C8DC814A30593924B",
                "89852FE28CE446F4AF03A4EFFDBD6D82",
            };

        /// <summary>
        /// Converts one UUT record into the DIInstrument the device stores. A per-type branch picks
        /// the DIInstrument subclass and fills its type-specific fields. Common code then fills
        /// category, error data, identity, name, input and output ranges, and the transfer
        /// function. It returns false, leaving a partly filled dIInstrument, when error data cannot
        /// be built, the task name is empty, UUTResolution is missing, or a signal unit does not
        /// parse.
        /// </summary>
        public bool CalibratorTaskInfoToDIInstrument(UUT uut, out DIInstrument dIInstrument)
        {
            dIInstrument = null;

            switch (uut.UUTTypeID)
            {
                // UUTResolution2 is used as a power of ten: 2 gives 1 / 10^2 = 0.01. The subtype
                // must be a key of TC_TYPE_DICTIONARY, or the indexer throws.
                case UUTTypeConstant.T_NOBLE_METAL_TC:
                    dIInstrument = new DIInstrumentTC()
                    {
                        TCType = TC_TYPE_DICTIONARY[uut.UUTSubTypeID.Value],
                        Accuracy = "0.1",
                        Resolution = 1 / Math.Pow(10, uut.UUTResolution2.Value),
                    };
                    break;
                // Same conversion as the noble-metal branch. The "0.1" accuracy here and above is
                // replaced later whenever the UUT carries ToleranceFullSpan.
                case UUTTypeConstant.T_CHEAP_METAL_TC:
                case UUTTypeConstant.T_NOBLE_METAL_STDS:
                    dIInstrument = new DIInstrumentTC()
                    {
                        TCType = TC_TYPE_DICTIONARY[uut.UUTSubTypeID.Value],
                        Accuracy = "0.1",//无铂接点：0.1,铂接点：0.05
                        Resolution = 1 / Math.Pow(10, uut.UUTResolution2.Value),
                    };
                    break;

                // Without an RTD technical indicator, the sensor is described by its subtype from
                // RTD_TYPE_DICTIONARY, with R0 = 100 and zero coefficients. With an indicator, the
                // type is "other" and R0, A, B and C come from the indicator.
                case UUTTypeConstant.T_RTD:
                    dIInstrument = new DIInstrumentRTD()
                    {
                        RTDWiredType = WireConvertBack(uut.RTDWireType),
                        SensorInfo = new DIRTDSensorInfo
                        {
                            R0 = uut.RTDTechnicalIndicator == null ? 100 : uut.RTDTechnicalIndicator.R0,
                            A = uut.RTDTechnicalIndicator == null ? 0 : uut.RTDTechnicalIndicator.a,
                            B = uut.RTDTechnicalIndicator == null ? 0 : uut.RTDTechnicalIndicator.b,
                            C = uut.RTDTechnicalIndicator == null ? 0 : uut.RTDTechnicalIndicator.c,
                            SensorType = uut.RTDTechnicalIndicator == null ? RTD_TYPE_DICTIONARY[uut.UUTSubTypeID.Value] : RTDSensorType.other
                        }
                    };
                    break;
                // Needs ThermistorThermometerTechnicalIndicator with Rtn, Tn and Bp all set, since
                // their .Value is read directly. The wire count reuses RTDWireType through
                // WireConvertBack.
                case UUTTypeConstant.T_THERMISTOR:
                    dIInstrument = new DIInstrumentThermistor
                    {
                        WiredType = WireConvertBack(uut.RTDWireType),
                        Param1 = uut.ThermistorThermometerTechnicalIndicator.Rtn.Value,
                        Param2 = uut.ThermistorThermometerTechnicalIndicator.Tn.Value,
                        Param3 = uut.ThermistorThermometerTechnicalIndicator.Bp.Value,
                        ThermistorType = THERMISTOR_TYPE_DICTIONARY[uut.UUTSubTypeID.Value]
                    };
                    break;

                // Gauge types carry only the scale interval from UUTResolution, which must have a
                // value.
                case UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER:
                    dIInstrument = new DIInstrumentGauge
                    {
                        ScaleInterval = uut.UUTResolution.Value,
                    };
                    break;
                // Filled-system thermometers also take up to two switch contacts from the UUT's
                // calibration profile, which is deserialized here from CalProfileData.
                case UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER://充液式
                    dIInstrument = new DIInstrumentFilledSystemThermometer
                    {
                        ScaleInterval = uut.UUTResolution.Value,
                    };
                    CalibrationProfileBase dutProfile210010 = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;

                    // Takes the first Switch test item of the profile. The "as" casts assume the
                    // profile is a TemperatureDUTCalibrationProfile and the points are
                    // TemperatureSwitchCalPointInfo.
                    var switchItem210010 = (dutProfile210010 as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    if (switchItem210010 != null && switchItem210010.IsEnable)
                    {
                        // The contact count is capped at 2: three switch points give 2, one gives
                        // 1, and none gives 0, which leaves the contact fields unset. Points[0]
                        // becomes the first contact and Points[1] the second, each with its
                        // action-recognition lower and upper values.
                        int standardCount = switchItem210010.Points.Count() >= 2 ? 2 : switchItem210010.Points.Count();
                        ((DIInstrumentFilledSystemThermometer)dIInstrument).ContactCount = standardCount;

                        if (standardCount >= 2)
                        {
                            ((DIInstrumentFilledSystemThermometer)dIInstrument).SecondContact = switchItem210010.Points[1].SetPoint;
                            ((DIInstrumentFilledSystemThermometer)dIInstrument).SecondContactLower = (switchItem210010.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentFilledSystemThermometer)dIInstrument).SecondContactUpper = (switchItem210010.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (standardCount >= 1)
                        {
                            ((DIInstrumentFilledSystemThermometer)dIInstrument).FirstContact = switchItem210010.Points[0].SetPoint;
                            ((DIInstrumentFilledSystemThermometer)dIInstrument).FirstContactLower = (switchItem210010.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentFilledSystemThermometer)dIInstrument).FirstContactUpper = (switchItem210010.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                // Same contact extraction as the filled-system branch, applied to the bimetallic
                // type.
                case UUTTypeConstant.T_BIMETAL_THERMOMETER://双金属温度计
                    dIInstrument = new DIInstrumentBimetallicThermometer
                    {
                        ScaleInterval = uut.UUTResolution.Value,
                    };
                    CalibrationProfileBase dutProfile210020 = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;

                    var switchItem210020 = (dutProfile210020 as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    if (switchItem210020 != null && switchItem210020.IsEnable)
                    {
                        int standardCount = switchItem210020.Points.Count() >= 2 ? 2 : switchItem210020.Points.Count();
                        ((DIInstrumentBimetallicThermometer)dIInstrument).ContactCount = standardCount;

                        if (standardCount >= 2)
                        {
                            ((DIInstrumentBimetallicThermometer)dIInstrument).SecondContact = switchItem210020.Points[1].SetPoint;
                            ((DIInstrumentBimetallicThermometer)dIInstrument).SecondContactLower = (switchItem210020.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentBimetallicThermometer)dIInstrument).SecondContactUpper = (switchItem210020.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (standardCount >= 1)
                        {
                            ((DIInstrumentBimetallicThermometer)dIInstrument).FirstContact = switchItem210020.Points[0].SetPoint;
                            ((DIInstrumentBimetallicThermometer)dIInstrument).FirstContactLower = (switchItem210020.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentBimetallicThermometer)dIInstrument).FirstContactUpper = (switchItem210020.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                // Surface thermometers carry only the scale interval.
                case UUTTypeConstant.T_SURFACE_THERMOMETER://表面温度计
                    dIInstrument = new DIInstrumentSurface
                    {
                        ScaleInterval = uut.UUTResolution.Value,
                    };
                    break;
                // Digital thermometers have a display side and an analog output. Contacts come
                // from the profile as above; the analog output range, error data and transfer
                // function are built from the UUT's output signal fields.
                case UUTTypeConstant.T_DIGITAL_THERMOMETER:
                    dIInstrument = new DIInstrumentDigitGauge
                    {
                        ScaleInterval = uut.UUTResolution.Value,
                    };
                    CalibrationProfileBase dutProfile210040 = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;

                    var switchItem210040 = (dutProfile210040 as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;

                    ((DIInstrumentDigitGauge)dIInstrument).IsOutEnable = uut.IsDigitalThermometerOutputEnable;

                    // When the Switch item is enabled, the analog output flag just copied from the
                    // UUT is forced off, so contact testing takes precedence for this instrument.
                    if (switchItem210040 != null && switchItem210040.IsEnable)
                    {
                        ((DIInstrumentDigitGauge)dIInstrument).IsOutEnable = false;

                        int standardCount = switchItem210040.Points.Count() >= 2 ? 2 : switchItem210040.Points.Count();
                        ((DIInstrumentDigitGauge)dIInstrument).ContactCount = standardCount;

                        if (standardCount >= 2)
                        {
                            ((DIInstrumentDigitGauge)dIInstrument).SecondContact = switchItem210040.Points[1].SetPoint;
                            ((DIInstrumentDigitGauge)dIInstrument).SecondContactLower = (switchItem210040.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentDigitGauge)dIInstrument).SecondContactUpper = (switchItem210040.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (standardCount >= 1)
                        {
                            ((DIInstrumentDigitGauge)dIInstrument).FirstContact = switchItem210040.Points[0].SetPoint;
                            ((DIInstrumentDigitGauge)dIInstrument).FirstContactLower = (switchItem210040.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentDigitGauge)dIInstrument).FirstContactUpper = (switchItem210040.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }

                    // OutputSignalUnit is parsed once for the DIUnit below; its Value and Display
                    // fill all of the unit fields.
                    Selbera.Domain.Unit digitDisplayUnit = Selbera.Domain.Unit.Parse(uut.OutputSignalUnit);

                    // Only the exact text "V" selects Voltage; any other text, including a current
                    // unit or null, selects AmpereCurrent.
                    DIUnitType digitUnitType = DIUnitType.Temperature;
                    if (uut.OutputSignalUnit == "V")
                        digitUnitType = DIUnitType.Voltage;
                    else
                        digitUnitType = DIUnitType.AmpereCurrent;

                    ((DIInstrumentDigitGauge)dIInstrument).AnalogAccuracy = uut.ToleranceFullSpan2.ToString();
                    ((DIInstrumentDigitGauge)dIInstrument).AnalogOutputInfo = new DIRange
                    {
                        Lrv = (double)uut.OutputSignalLRV.Value,
                        Urv = (double)uut.OutputSignalURV.Value,
                        Decimals = DecimalDigitsRound.GetDataDigits((double)uut.Resolution2.Value),
                        Type = IOType.DigitalVoltage,
                        Resolution = (double)uut.Resolution2.Value,
                        Digits = 6,
                        Unit = new DIUnit
                        {
                            Unit = digitDisplayUnit.Value,
                            UnitString = digitDisplayUnit.Display,
                            UnitDisplay = digitDisplayUnit.Display,
                            UnitCode = digitDisplayUnit.Display,
                            UnitType = digitUnitType
                        }
                    };

                    ((DIInstrumentDigitGauge)dIInstrument).AnalogErrorDataInfo = GenerateAnalogErrorDataInfo(uut);
                    ((DIInstrumentDigitGauge)dIInstrument).AnalogXferFunction = new DIStandardXferFunction();

                    // A Square transfer function maps to XferFunType.Root and anything else to
                    // Linear. The same rule is applied to the main XferFunction further down.
                    var fum = uut.TransferFunctionObject;
                    var id = fum.ID;
                    if ((id).Equals(TransferFunction.Square.ID))
                        ((DIInstrumentDigitGauge)dIInstrument).AnalogXferFunction.FunType = XferFunType.Root;
                    else
                        ((DIInstrumentDigitGauge)dIInstrument).AnalogXferFunction.FunType = XferFunType.Linear;

                    ((DIInstrumentDigitGauge)dIInstrument).AnalogXferFunction.InputInfo = ((DIInstrumentDigitGauge)dIInstrument).AnalogOutputInfo;
                    ((DIInstrumentDigitGauge)dIInstrument).AnalogXferFunction.OutputInfo = ((DIInstrumentDigitGauge)dIInstrument).AnalogOutputInfo;

                    // AnalogXferFunction.InputInfo is later repointed to the instrument's
                    // InputInfo, once the common part below has built it.
                    break;
                case UUTTypeConstant.T_GLASS_BODY_THERMOMETER:
                    dIInstrument = new DIInstrumentGauge
                    {
                        ScaleInterval = uut.UUTResolution.Value,
                    };
                    break;
                // Same contact extraction again, for transformer-winding thermometers.
                case UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER:
                    dIInstrument = new DIInstrumentThermometersForTransformerWindings
                    {
                        ScaleInterval = uut.UUTResolution.Value,
                    };
                    CalibrationProfileBase dutProfile210060 = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;

                    var switchItem210060 = (dutProfile210060 as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    if (switchItem210060 != null && switchItem210060.IsEnable)
                    {
                        int standardCount = switchItem210060.Points.Count() >= 2 ? 2 : switchItem210060.Points.Count();
                        ((DIInstrumentThermometersForTransformerWindings)dIInstrument).ContactCount = standardCount;

                        if (standardCount >= 2)
                        {
                            ((DIInstrumentThermometersForTransformerWindings)dIInstrument).SecondContact = switchItem210060.Points[1].SetPoint;
                            ((DIInstrumentThermometersForTransformerWindings)dIInstrument).SecondContactLower = (switchItem210060.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentThermometersForTransformerWindings)dIInstrument).SecondContactUpper = (switchItem210060.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (standardCount >= 1)
                        {
                            ((DIInstrumentThermometersForTransformerWindings)dIInstrument).FirstContact = switchItem210060.Points[0].SetPoint;
                            ((DIInstrumentThermometersForTransformerWindings)dIInstrument).FirstContactLower = (switchItem210060.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentThermometersForTransformerWindings)dIInstrument).FirstContactUpper = (switchItem210060.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                // Same contact extraction again, for temperature indicators.
                case UUTTypeConstant.T_INDICATOR:
                    dIInstrument = new DIInstrumentTemperatureController
                    {
                        ScaleInterval = uut.UUTResolution.Value,
                    };
                    CalibrationProfileBase dutProfile220000 = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;

                    var switchItem220000 = (dutProfile220000 as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    if (switchItem220000 != null && switchItem220000.IsEnable)
                    {
                        int standardCount = switchItem220000.Points.Count() >= 2 ? 2 : switchItem220000.Points.Count();
                        ((DIInstrumentTemperatureController)dIInstrument).ContactCount = standardCount;

                        if (standardCount >= 2)
                        {
                            ((DIInstrumentTemperatureController)dIInstrument).SecondContact = switchItem220000.Points[1].SetPoint;
                            ((DIInstrumentTemperatureController)dIInstrument).SecondContactLower = (switchItem220000.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentTemperatureController)dIInstrument).SecondContactUpper = (switchItem220000.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (standardCount >= 1)
                        {
                            ((DIInstrumentTemperatureController)dIInstrument).FirstContact = switchItem220000.Points[0].SetPoint;
                            ((DIInstrumentTemperatureController)dIInstrument).FirstContactLower = (switchItem220000.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            ((DIInstrumentTemperatureController)dIInstrument).FirstContactUpper = (switchItem220000.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                // Transmitters get an empty instrument here; their separate output range is set in
                // the common part below.
                case UUTTypeConstant.T_TRANSMITTER:
                    dIInstrument = new DIInstrumentTransmitter
                    {
                    };
                    break;
                // Switches use a switch transfer function and a category from
                // SWITCH_CATEGORY_DICTIONARY. A FixedValue accuracy becomes the set-point error
                // (NaN when ToleranceFullSpan is missing). A Deadband second accuracy supplies the
                // dead-band minimum and maximum.
                case UUTTypeConstant.T_SWITCHES:

                    dIInstrument = new DIInstrumentSwitch
                    {
                        XferFunction = new DISwitchXferFunction(),
                        SwitchCategory = SWITCH_CATEGORY_DICTIONARY[uut.UUTSubTypeID.Value]
                    };
                    if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FixedValue)
                        ((DIInstrumentSwitch)dIInstrument).SetpointError = uut.ToleranceFullSpan ?? double.NaN;

                    if (uut.SelectedTemperatureAccuracyType2 == TemperatureAccuracyType.Deadband)
                    {
                        ((DIInstrumentSwitch)dIInstrument).DeadBandMin = (double)uut.ToleranceFullSpan2.Value;
                        ((DIInstrumentSwitch)dIInstrument).DeadBandMax = (double)uut.ToleranceReading2.Value;
                    }
                    // Only Points[0] of an enabled Switch item becomes the switch set point.
                    // Unlike the contact branches there is no count check, so an enabled item must
                    // have at least one point.
                    CalibrationProfileBase dutProfile220020 = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
                    var switchItem220020 = (dutProfile220020 as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                    if (switchItem220020 != null && switchItem220020.IsEnable)
                    {
                        ((DIInstrumentSwitch)dIInstrument).SetPoint = switchItem220020.Points[0].SetPoint;
                        ((DIInstrumentSwitch)dIInstrument).SetpointLower = (switchItem220020.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                        ((DIInstrumentSwitch)dIInstrument).SetpointUpper = (switchItem220020.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                    }
                    break;
            }
            // ToleranceFullSpan, when present, replaces any accuracy set in the branches above.
            if (uut.ToleranceFullSpan.HasValue)
                dIInstrument.Accuracy = uut.ToleranceFullSpan.ToString();
            // The UUT type must be a TASK_TYPE_DICTIONARY key; otherwise the indexer throws
            // instead of the method returning false.
            dIInstrument.Category = TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value];
            // CreateDate must have a value here; UpdateTime is the moment of conversion.
            dIInstrument.CreateTime = uut.CreateDate.Value;
            dIInstrument.UpdateTime = DateTime.Now;
            dIInstrument.CreationFlag = CreationFlag.Local;
            // Null error data means GenerateErrorDataInfo could not express the tolerance, and the
            // whole conversion fails.
            dIInstrument.ErrorDataInfo = GenerateErrorDataInfo(uut);
            if (dIInstrument.ErrorDataInfo == null)
                return false;

            // A UUTID that parses as a Guid becomes the instrument Id, so repeated downloads of
            // the same UUT reuse it. A UUTID that is not a Guid gets a fresh random Guid each
            // time.
            Guid utute = Guid.TryParse(uut.UUTID, out utute) ? utute : Guid.NewGuid();
            dIInstrument.Id = utute;
            dIInstrument.Location = uut.InstallLocation;
            dIInstrument.Name = uut.Name;
            // The serial number shown on the device is whichever UUT number the global task-name
            // setting selects; an empty result aborts the conversion.
            string name = GetTaskName(uut);
            if (string.IsNullOrEmpty(name)) return false;
            dIInstrument.SN = name;
            dIInstrument.Note = uut.Remark;
            dIInstrument.Owner = uut.CustomerText;
            // The decimal count of the ranges below comes from UUTResolution's text, so it must be
            // present.
            if (!uut.UUTResolution.HasValue)
                return false;
            // The decimal places are the characters after the first '.': "0.05" leaves "05", so 2.
            // Without a '.', IndexOf returns -1 and the whole text is counted.
            var dotIndex = uut.UUTResolution.ToString();
            int decimalLoc = dotIndex.Substring(dotIndex.IndexOf('.') + 1).Length;

            // The input range is described as LinearPt100 with a DIUnit typed Voltage, whatever
            // the actual input unit. Only the unit value and the display texts come from
            // InputSignalUnit.
            IOType ioType = IOType.LinearPt100;
            float lowInput = (float)uut.InputSignalLRV.Value;
            float highInput = (float)uut.InputSignalURV.Value;
            double inputSignalResolution = (double)uut.Resolution.Value;
            Selbera.Domain.Unit inputSignalUnitObject = Selbera.Domain.Unit.Parse(uut.InputSignalUnit);
            // A null or unknown input unit stops the conversion. InputSignalLRV, InputSignalURV
            // and Resolution are read before this check and must have values.
            if (inputSignalUnitObject == Selbera.Domain.Unit.unknown || uut.InputSignalUnit == null)
                return false;
            DIUnitType unitType = DIUnitType.Voltage;
            DIUnit diunit = new DIUnit
            {
                Unit = inputSignalUnitObject.Value,
                UnitString = inputSignalUnitObject.Display,
                UnitDisplay = inputSignalUnitObject.Display,
                UnitCode = inputSignalUnitObject.Display,
                UnitType = unitType
            };

            // The input range uses 4 digits and the decimal count derived from UUTResolution.
            dIInstrument.InputInfo = new DIRange
            {
                Type = ioType,
                Lrv = lowInput,
                Urv = highInput,
                Decimals = decimalLoc,
                Digits = 4,
                Resolution = inputSignalResolution,
                Unit = diunit
            };
            // For digital thermometers, the analog transfer function's input is repointed to this
            // final InputInfo.
            if (uut.UUTTypeID == UUTTypeConstant.T_DIGITAL_THERMOMETER)
                ((DIInstrumentDigitGauge)dIInstrument).AnalogXferFunction.InputInfo = dIInstrument.InputInfo;

            // Every type except transmitters gets an output range cloned from the input range, so
            // later changes to one do not affect the other.
            if (uut.UUTTypeID != UUTTypeConstant.T_TRANSMITTER)
            {
                dIInstrument.OutputInfo = (DIRange)dIInstrument.InputInfo.Clone();
            }
            else
            {
                // Transmitters get their own output range: DigitalAmpereCurrent, the output LRV
                // and URV, the UUT's Resolution, and the parsed OutputSignalUnit typed as
                // AmpereCurrent.
                ioType = IOType.DigitalAmpereCurrent;
                float lowOutput = (float)uut.OutputSignalLRV.Value;
                float highOutput = (float)uut.OutputSignalURV.Value;
                double outputSignalResolution = (double)uut.Resolution.Value;
                Selbera.Domain.Unit outputSignalUnitObject = Selbera.Domain.Unit.Parse(uut.OutputSignalUnit);
                if (outputSignalUnitObject == Selbera.Domain.Unit.unknown || uut.InputSignalUnit == null)
                    return false;
                unitType = DIUnitType.AmpereCurrent;
                DIUnit outputdiunit = new DIUnit
                {
                    Unit = outputSignalUnitObject.Value,
                    UnitString = outputSignalUnitObject.Display,
                    UnitDisplay = outputSignalUnitObject.Display,
                    UnitCode = outputSignalUnitObject.Display,
                    UnitType = unitType
                };
                dIInstrument.OutputInfo = new DIRange
                {
                    Type = ioType,
                    Lrv = lowOutput,
                    Urv = highOutput,
                    Decimals = decimalLoc,
                    Digits = 4,
                    Resolution = outputSignalResolution,
                    Unit = outputdiunit
                };
            }
            // Switches keep the DISwitchXferFunction set in their branch. Every other type gets a
            // standard transfer function that links InputInfo to OutputInfo.
            if (uut.UUTTypeID != UUTTypeConstant.T_SWITCHES)
            {
                dIInstrument.XferFunction = new DIStandardXferFunction();

                var fum = uut.TransferFunctionObject;
                var id = fum.ID;
                if ((id).Equals(TransferFunction.Square.ID))
                    dIInstrument.XferFunction.FunType = XferFunType.Root;
                else
                    dIInstrument.XferFunction.FunType = XferFunType.Linear;

                ((DIStandardXferFunction)dIInstrument.XferFunction).InputInfo = dIInstrument.InputInfo;
                ((DIStandardXferFunction)dIInstrument.XferFunction).OutputInfo = dIInstrument.OutputInfo;
            }
            // Reached only when every check above passed; dIInstrument is then ready for
            // AddInstrument.
            return true;
        }

        /// <summary>
        /// Picks which UUT number serves as the task name, based on the global
        /// SelectedTaskNameNoSetting. FactoryNo is the default when the selected ID matches none of
        /// the six settings checked. The result can be null or empty if the chosen field is unset.
        /// </summary>
        public static string GetTaskName(UUT uut)
        {
            string name = uut.FactoryNo;
            var uutType = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            if ((uutType).Equals(GlobalParam.Instance.FactoryNoSetting.ID))
                name = uut.FactoryNo;
            else if ((uutType).Equals(GlobalParam.Instance.SampleNoSetting.ID))
                name = uut.SampleNo;
            else if ((uutType).Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
                name = uut.ConsignationNo;
            else if ((uutType).Equals(GlobalParam.Instance.DUTNoSetting.ID))
                name = uut.DUTNo;
            else if ((uutType).Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
                name = uut.ReserveNoOne;
            else if ((uutType).Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
                name = uut.ReserveNoTwo;

            return name;
        }

        /// <summary>
        /// Same selection as the UUT overload, applied to TemperatureUUTInfo; the DITask
        /// conversions use it for UutSNs.
        /// </summary>
        public static string GetTaskName(TemperatureUUTInfo uutInfo)
        {
            string name = uutInfo.FactoryNo;
            var uutType = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            if ((uutType).Equals(GlobalParam.Instance.FactoryNoSetting.ID))
                name = uutInfo.FactoryNo;
            else if ((uutType).Equals(GlobalParam.Instance.SampleNoSetting.ID))
                name = uutInfo.SampleNo;
            else if ((uutType).Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
                name = uutInfo.ConsignationNo;
            else if ((uutType).Equals(GlobalParam.Instance.DUTNoSetting.ID))
                name = uutInfo.DUTNo;
            else if ((uutType).Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
                name = uutInfo.ReserveNoOne;
            else if ((uutType).Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
                name = uutInfo.ReserveNoTwo;

            return name;
        }


        /// <summary>
        /// Four-wire and three-wire map to their comm-layer counterparts; every other RTDWireType
        /// becomes two-wire.
        /// </summary>
        public static Selbera.Comm.Devices.ATC.Task.Types.Wire WireConvertBack(RTDWireType wire)
        {
            Selbera.Comm.Devices.ATC.Task.Types.Wire wireType;
            if (wire == RTDWireType.Wire4) wireType = Selbera.Comm.Devices.ATC.Task.Types.Wire.Four;
            else if (wire == RTDWireType.Wire3) wireType = Selbera.Comm.Devices.ATC.Task.Types.Wire.Three;
            else wireType = Selbera.Comm.Devices.ATC.Task.Types.Wire.Two;
            return wireType;
        }

        /// <summary>
        /// Inverse of WireConvertBack, with the same fallback to two-wire.
        /// </summary>
        public static RTDWireType WireConvert(Selbera.Comm.Devices.ATC.Task.Types.Wire wire)
        {
            RTDWireType wireType;
            if (wire == Selbera.Comm.Devices.ATC.Task.Types.Wire.Four) wireType = RTDWireType.Wire4;
            else if (wire == Selbera.Comm.Devices.ATC.Task.Types.Wire.Three) wireType = RTDWireType.Wire3;
            else wireType = RTDWireType.Wire2;
            return wireType;
        }

        /// <summary>
        /// Fills the UUT's tolerance from a device error-data record by reading back the strings
        /// that GenerateErrorDataInfo writes. A known calibration level ID wins. Otherwise the
        /// first segment string is split on spaces into sign, tolerance and unit, which decides
        /// between custom segments, full-span percent and fixed value. It returns true in every
        /// case that does not throw.
        /// </summary>
        public static bool GetToleranceInfo(DITErrorDataInfo dITErrorDataInfo, ref UUT uut)
        {
            bool re = false;
            // A record whose Id names a stored calibration level is taken as a level reference,
            // and no strings are parsed.
            var level = TemperatureUUTCalibrationLevelDAO.GetDataByLevelID(dITErrorDataInfo.Id);

            if (level != null)
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.ACalLevel;
                uut.TemperatureCalibrationLevel = level;
            }
            else
            {
                // For example, "± 0.5 C" gives type "0.5" and unit "C", while "± 1.5%*FS C" gives
                // type "1.5%*FS". The string needs at least three space-separated parts.
                string type = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[1];
                string unit = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[2];

                uut.TemperatureUnitObject = Selbera.Domain.Unit.Parse(unit);
                // More than one segment, or a formula containing "|t|", means custom tolerances.
                // SegmentPoints must then hold one more entry than SegmentErrorStrs, because
                // segment i spans points i and i + 1.
                if (dITErrorDataInfo.SegmentErrorStrs.Count() > 1 || type.Contains("|t|"))
                {
                    uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Custom;

                    uut.CustomTemperatureTolerance = new CustomTemperatureTolerance();
                    uut.CustomTemperatureTolerance.Tolerances = new ObservableCollection<TemperatureTolerance>();

                    for (int i = 0; i < dITErrorDataInfo.SegmentErrorStrs.Count(); i++)
                    {
                        TemperatureTolerance tt = new TemperatureTolerance();
                        // Each segment's range is built from consecutive segment points, in the
                        // unit parsed above.
                        tt.Range = new TemperatureRange(dITErrorDataInfo.SegmentPoints[i], dITErrorDataInfo.SegmentPoints[i + 1], uut.TemperatureUnitObject);
                        tt.Type = TemperatureToleranceType.Temperature;
                        tt.FormulaType = TemperatureToleranceFormulaType.Formula;

                        // Formula parsing, traced. "(0.3+0.005*|t|)" splits at '*' to
                        // "(0.3+0.005", which gives down "0.3" and up "0.005". "(0.005*|t|)" gives
                        // down "0" and up "0.005". A plain "0.5" with no '*' becomes the down
                        // formula, with up "0".
                        string tol = dITErrorDataInfo.SegmentErrorStrs[i].Split(' ')[1];
                        string tolNumber = tol.Split('*')[0];
                        if (!tol.Contains("*"))
                        {
                            tt.DownToleranceFormula = tol;
                            tt.UpToleranceFormula = "0";
                        }
                        else if (tolNumber.Contains("+"))
                        {
                            tt.DownToleranceFormula = double.Parse(tolNumber.Trim('(').Split('+')[0]).ToString();
                            tt.UpToleranceFormula = double.Parse(tolNumber.Split('+')[1]).ToString();
                        }
                        else
                        {
                            tt.DownToleranceFormula = "0";
                            tt.UpToleranceFormula = double.Parse(tolNumber.Trim('(')).ToString();
                        }
                        uut.CustomTemperatureTolerance.Tolerances.Add(tt);
                    }

                    // The custom tolerance list is also serialized into ToleranceCustomData, so
                    // the UUT keeps it in stored form.
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
                else
                {
                    // A single segment containing "FS" is a full-span percent, so "1.5%*FS" stores
                    // 1.5; a plain number is a fixed value. A single "|t|" formula does not reach
                    // this branch, because the test above already sent it to the custom branch.
                    if (type.Contains("FS"))
                    {
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
                        uut.ToleranceFullSpan = double.Parse(type.Split('%')[0]);
                    }
                    else if (!type.Contains("|t|"))
                    {
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
                        uut.ToleranceFullSpan = double.Parse(type);
                    }
                }
            }

            re = true;
            return re;
        }

        /// <summary>
        /// Error data for a digital thermometer's analog output: one absolute segment from
        /// OutputSignalLRV to OutputSignalURV, with the text "± tol unit" built from
        /// ToleranceFullSpan2 and OutputSignalUnit. Both output bounds and ToleranceFullSpan2 must
        /// have values.
        /// </summary>
        public static DITErrorDataInfo GenerateAnalogErrorDataInfo(UUT uut)
        {
            DITErrorDataInfo dITErrorDataInfo = new DITErrorDataInfo();
            dITErrorDataInfo.ErrorTolerances = new DITErrorTolerances();

            // The UUT type must be a TASK_TYPE_DICTIONARY key.
            dITErrorDataInfo.Category = TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value];
            dITErrorDataInfo.ErrorMode = Selbera.Comm.Devices.ATC.Task.Types.ErrorMode.Preset;//可修改
            dITErrorDataInfo.Removable = true;
            dITErrorDataInfo.SegmentMethod = Selbera.Comm.Devices.ATC.Task.Types.ErrorSegmentMethod.Single;
            dITErrorDataInfo.SegmentPoints = new double[] { uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value };
            dITErrorDataInfo.SegmentErrorStrs = new string[1];
            dITErrorDataInfo.ResultErrorType = Selbera.Comm.Devices.ATC.Task.Types.ErrorType.Absolute;

            string errorStr = "± " + uut.ToleranceFullSpan2.ToString() + " " + uut.OutputSignalUnit;

            dITErrorDataInfo.SegmentErrorStrs = new string[1] { errorStr };
            // Every tolerance field gets the same ToleranceFullSpan2 value, through
            // GetDITErrorTolerances.
            dITErrorDataInfo.ErrorTolerances = GetDITErrorTolerances((double)uut.ToleranceFullSpan2.Value);

            return dITErrorDataInfo;
        }

        /// <summary>
        /// Builds the main error data from the UUT's selected accuracy type. Custom tolerances
        /// become up to three segments; fixed value and full span each become one segment string; a
        /// calibration level becomes a reference to its level ID. Null means the tolerance cannot
        /// be sent, because there are more than three custom segments or a custom segment has a
        /// default formula type.
        /// </summary>
        public static DITErrorDataInfo GenerateErrorDataInfo(UUT uut)
        {
            DITErrorDataInfo dITErrorDataInfo = new DITErrorDataInfo();
            dITErrorDataInfo.ErrorTolerances = new DITErrorTolerances();

            dITErrorDataInfo.Category = TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value];
            dITErrorDataInfo.ErrorMode = Selbera.Comm.Devices.ATC.Task.Types.ErrorMode.Preset; //可修改
            dITErrorDataInfo.Removable = true;
            dITErrorDataInfo.SegmentMethod = Selbera.Comm.Devices.ATC.Task.Types.ErrorSegmentMethod.Single;
            // The default is a single segment over the input signal range, which FixedValue and
            // FullSpan keep.
            dITErrorDataInfo.SegmentPoints = new double[] { uut.InputSignalLRV.Value, uut.InputSignalURV.Value };
            dITErrorDataInfo.SegmentErrorStrs = new string[1];
            if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.Custom)
            {
                // More than three custom segments return null, which makes
                // CalibratorTaskInfoToDIInstrument fail.
                if (uut.CustomTemperatureTolerance.Tolerances.Count > 3)
                    return null;
                // One segment is Single; two or three are Linear.
                dITErrorDataInfo.SegmentMethod = uut.CustomTemperatureTolerance.Tolerances.Count > 1 ? Selbera.Comm.Devices.ATC.Task.Types.ErrorSegmentMethod.Linear : Selbera.Comm.Devices.ATC.Task.Types.ErrorSegmentMethod.Single;
                // Segment points, traced for two tolerances over input 0 to 200, with ranges
                // ending at 100 and 200: the array ends as [0, 100, 200]. The loop writes each
                // tolerance's upper bound at i + 1, so the last entry is the last tolerance's
                // upper bound, which overwrites the InputSignalURV stored just before.
                dITErrorDataInfo.SegmentPoints = new double[uut.CustomTemperatureTolerance.Tolerances.Count + 1];
                dITErrorDataInfo.SegmentErrorStrs = new string[uut.CustomTemperatureTolerance.Tolerances.Count];
                dITErrorDataInfo.SegmentPoints[0] = uut.InputSignalLRV.Value;
                dITErrorDataInfo.SegmentPoints[uut.CustomTemperatureTolerance.Tolerances.Count] = uut.InputSignalURV.Value;
                for (int i = 0; i < uut.CustomTemperatureTolerance.Tolerances.Count; i++)
                {
                    // A tolerance with FormulaType.Default makes the whole result null.
                    if (uut.CustomTemperatureTolerance.Tolerances[i].FormulaType == TemperatureToleranceFormulaType.Default)
                        return null;
                    // BindingToleranceText supplies the segment string that GetToleranceInfo later
                    // parses back.
                    dITErrorDataInfo.SegmentErrorStrs[i] = uut.CustomTemperatureTolerance.Tolerances[i].BindingToleranceText;
                    dITErrorDataInfo.SegmentPoints[i + 1] = uut.CustomTemperatureTolerance.Tolerances[i].Range.Upper.Value;
                }
                // One overall tolerance is taken from the first segment, evaluated at the input
                // upper value. Down "0.3", up "0.005" and InputSignalURV 200 give 0.3 + 0.005 ×
                // 200 = 1.3. Both formula texts must parse as numbers.
                dITErrorDataInfo.ErrorTolerances = GetDITErrorTolerances(double.Parse(uut.CustomTemperatureTolerance.Tolerances[0].DownToleranceFormula)
                    + double.Parse(uut.CustomTemperatureTolerance.Tolerances[0].UpToleranceFormula) * (uut.InputSignalURV.Value));
            }

            // FixedValue writes "± value unit" with an absolute error type; a missing
            // ToleranceFullSpan gives NaN tolerances.
            if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FixedValue)
            {
                dITErrorDataInfo.ResultErrorType = Selbera.Comm.Devices.ATC.Task.Types.ErrorType.Absolute;
                string typeStr = "± " + uut.ToleranceFullSpan.ToString() + " " + uut.TemperatureUnitObject.ToString();
                dITErrorDataInfo.SegmentErrorStrs = new string[1] { typeStr };
                dITErrorDataInfo.ErrorTolerances = GetDITErrorTolerances((double)(uut.ToleranceFullSpan ?? double.NaN));
            }
            else if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FullSpan)
            {
                // FullSpan writes "± value%*FS unit" with a relative error type; GetToleranceInfo
                // recognises this form by its "FS".
                dITErrorDataInfo.ResultErrorType = Selbera.Comm.Devices.ATC.Task.Types.ErrorType.Relative;
                string typeStr = "± " + uut.ToleranceFullSpan.ToString() + "%*FS " + uut.TemperatureUnitObject.ToString();
                dITErrorDataInfo.SegmentErrorStrs = new string[1] { typeStr };
                dITErrorDataInfo.ErrorTolerances = GetDITErrorTolerances((double)(uut.ToleranceFullSpan ?? double.NaN));
            }
            else if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.ACalLevel)
            {
                // A calibration level replaces the object built so far with one that carries only
                // the level ID and the category; level.LevelID must be a Guid string.
                TemperatureUUTCalibrationLevel level = uut.TemperatureCalibrationLevel;
                dITErrorDataInfo = new DITErrorDataInfo(Guid.Parse(level.LevelID), "", "", "", TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value], false);
            }
            return dITErrorDataInfo;
        }

        /// <summary>
        /// Copies one tolerance value into every deadband, hysteresis, indication, repeatability
        /// and set-point field, with 2 decimals; NaN passes through unchanged.
        /// </summary>
        public static DITErrorTolerances GetDITErrorTolerances(double maxTol)
        {
            DITErrorTolerances dITErrorTolerances = new DITErrorTolerances();
            dITErrorTolerances.DeadbandRepeatabilityTolerance = maxTol;
            dITErrorTolerances.DeadbandToleranceHigh = maxTol;
            dITErrorTolerances.DeadbandToleranceLow = maxTol;
            dITErrorTolerances.HysteresisTolerance = maxTol;
            dITErrorTolerances.MaxIndicationTolerance = maxTol;
            dITErrorTolerances.RepeatabilityTolerance = maxTol;
            dITErrorTolerances.SetpointTolerance = maxTol;
            dITErrorTolerances.ToleranceDecimals = 2;

            return dITErrorTolerances;
        }

        /// <summary>
        /// Built once from TASK_TYPE_IDS; later calls return the same list.
        /// </summary>
        private List<Cal2.Wpf.ModuleBase.UUTType> _SupportUUTTaskTypes;
        List<Cal2.Wpf.ModuleBase.UUTType> ICalibratorTask.GetSupportUUTTaskTypes()
        {
            // Only IDs that UUTTypeHelper resolves and marks SupportTaskManagement are kept, so an
            // ID can be listed in TASK_TYPE_IDS and still be unsupported.
            if (_SupportUUTTaskTypes == null)
            {
                lock (_lock)
                {
                    _SupportUUTTaskTypes = new List<UUTType>();
                    foreach (var item in TASK_TYPE_IDS)
                    {
                        UUTType type = UUTTypeHelper.GetUUTType(item);
                        if (type != null && type.SupportTaskManagement)
                        {
                            _SupportUUTTaskTypes.Add(type);
                        }
                    }
                }
            }
            return _SupportUUTTaskTypes;
        }

        /// <summary>
        /// Counts the instruments of one category stored on the device. -1 means the type has no
        /// category mapping or the read failed; 0 is a real empty result.
        /// </summary>
        int ICalibratorTask.GetTaskCount(UUTType taskType)
        {
            InstrumentCategory futType;
            if (TASK_TYPE_DICTIONARY.TryGetValue(taskType.UUTTypeID, out futType))
            {
                lock (_lock)
                {
                    List<InstrumentCategory> categorys = new List<InstrumentCategory> { futType };

                    // The search condition takes category numbers, so the single category is cast
                    // to int before the query.
                    var searchCandition = new DIInstrumentSearchCandition() { Categorys = categorys.Cast<int>().ToList() };
                    iResponse<int> response = _DeviceCommInstance.GetInstrumentCount(searchCandition);
                    if (response.IsCorrect)
                    {
                        return response.Result;
                    }
                }
            }
            return -1; // 出错
        }

        /// <summary>
        /// Sends each task in turn and writes the possibly updated info back into the list. Null
        /// entries are skipped, and a null or empty list does nothing.
        /// </summary>
        void ICalibratorTask.CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            if (taskInfoList == null || taskInfoList.Count <= 0) return;

            for (int i = 0; i < taskInfoList.Count; i++)
            {
                CalibratorTaskInfo taskInfo = taskInfoList[i];
                if (taskInfo == null) continue;
                ((ICalibratorTask)this).SendTask(ref taskInfo);
                taskInfoList[i] = taskInfo;
            }
        }

        /// <summary>
        /// IsDownload is cleared first. It ends true only when the type is supported, the
        /// conversion succeeds and the device accepts the instrument.
        /// </summary>
        void ICalibratorTask.SendTask(ref CalibratorTaskInfo taskInfo)
        {
            List<UUTType> utt = ((ICalibratorTask)this).GetSupportUUTTaskTypes();
            taskInfo.IsDownload = false;
            var uutTypeId = taskInfo.UUT.UUTTypeID;
            // The UUT type must be among GetSupportUUTTaskTypes, which can be narrower than
            // TASK_TYPE_IDS.
            if (utt.Count(type => type.UUTTypeID == uutTypeId) < 1) return;
            DIInstrument dIInstrument;
            // The conversion runs outside the lock, since it does not talk to the device; only
            // AddInstrument does.
            if (!CalibratorTaskInfoToDIInstrument(taskInfo.UUT, out dIInstrument)) return;
            lock (_lock)
            {
                var response = _DeviceCommInstance.AddInstrument(dIInstrument);
                if (response.IsCorrect)
                    taskInfo.IsDownload = true;
            }
        }

        /// <summary>
        /// Deletes all listed instruments in one device call, sending their task IDs as Guid
        /// strings. Success marks every listed entry as deleted; failure leaves them all false, so
        /// there is no per-item result.
        /// </summary>
        void ICalibratorTask.RemoveTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            // taskIdList holds the same IDs as Guids, for the success marking below.
            List<Guid> taskIdList = new List<Guid>();
            List<string> delTaskIdList = new List<string>();
            foreach (var calTaskInfo in taskIdInfoList)
            {
                calTaskInfo.IsDeleted = false;
                Guid taskId = calTaskInfo.TaskId;
                taskIdList.Add(taskId);
                delTaskIdList.Add(calTaskInfo.TaskId.ToString());
            }
            lock (_lock)
            {
                var response = _DeviceCommInstance.DeleteInstruments(delTaskIdList.ToArray());
                if (response.IsCorrect)
                {
                    foreach (var item in taskIdInfoList)
                    {
                        if (taskIdList.Contains(item.TaskId))
                            item.IsDeleted = true;
                    }
                }
            }
        }

        /// <summary>
        /// The device's task list, record import and record removal are not offered through this
        /// adapter; callers get <see cref="NotSupportedException"/> and handle it as a failed call.
        /// </summary>
        void ICalibratorTask.GetTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            throw new NotSupportedException();
        }

        bool ICalibratorTask.RemoveAllTasks()
        {
            throw new NotSupportedException();
        }

        void ICalibratorTask.ImportRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            throw new NotSupportedException();
        }

        void ICalibratorTask.RemoveRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            throw new NotSupportedException();
        }

        bool ICalibratorTask.RemoveAllRecords()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same loop as CreateTasks, for reference sensors.
        /// </summary>
        void ITemperatureCalibrator.CreateReference(ref List<CalibratorReferenceInfo> taskInfoList)
        {
            if (taskInfoList == null || taskInfoList.Count <= 0) return;

            for (int i = 0; i < taskInfoList.Count; i++)
            {
                CalibratorReferenceInfo taskInfo = taskInfoList[i];
                if (taskInfo == null) continue;
                ((ITemperatureCalibrator)this).SendReference(ref taskInfo);
                taskInfoList[i] = taskInfo;
            }
        }

        /// <summary>
        /// Downloads one reference sensor. The SystemDeviceID must be in REFERENCE_TYPE_IDS, its
        /// sensor info must convert to device data, and the device must accept it; IsDownload is
        /// true only when all three hold.
        /// </summary>
        void ITemperatureCalibrator.SendReference(ref CalibratorReferenceInfo taskInfo)
        {
            taskInfo.IsDownload = false;
            if (!REFERENCE_TYPE_IDS.Contains(taskInfo.Reference.SystemDeviceID)) return;
            TemperatureSensorInfoData sensor;
            string sensorType = REFERENCE_TYPE_DICTIONARY[taskInfo.Reference.SystemDeviceID];
            // ConvertSensorInfo returns null for unsupported or polynomial indicators, and then
            // nothing is sent.
            sensor = ConvertSensorInfo(taskInfo.Reference.GetTemperatureSensorInfo());
            if (sensor == null) return;
            lock (_lock)
            {
                // The device-side record is keyed by the reference's DeviceID, which must parse as
                // a Guid for Base64Data.Id; an ID that is not a Guid throws here.
                sensor.ID = taskInfo.Reference.DeviceID;
                sensor.Base64Data.Id = Guid.Parse(taskInfo.Reference.DeviceID);
                var response = _DeviceCommInstance.SensorInfoAdd(sensorType, sensor.Base64Data);

                if (response.IsCorrect)
                    taskInfo.IsDownload = true;
            }
        }

        /// <summary>
        /// Folders are not used, so the call reports success.
        /// </summary>
        bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName)
        {
            return true;
        }

        /// <summary>
        /// Same loop, for calibration tasks.
        /// </summary>
        void ITemperatureCalibrator.CreateCalTask(ref List<CalibratorCalTaskInfo> calTaskInfoList)
        {
            if (calTaskInfoList == null || calTaskInfoList.Count <= 0) return;

            for (int i = 0; i < calTaskInfoList.Count; i++)
            {
                CalibratorCalTaskInfo calTaskInfo = calTaskInfoList[i];
                if (calTaskInfo == null) continue;
                ((ITemperatureCalibrator)this).SendCalTask(ref calTaskInfo);
                calTaskInfoList[i] = calTaskInfo;
            }
        }

        /// <summary>
        /// Downloads a calibration task in two phases. First every UUT is sent as an instrument;
        /// then the task is split into DITasks and each one is sent. Only the task phase sets
        /// IsDownload, and a UUT whose instrument conversion fails is skipped without changing it.
        /// </summary>
        void ITemperatureCalibrator.SendCalTask(ref CalibratorCalTaskInfo calTaskInfo)
        {
            List<TemperatureUUTInfo> uuts = new List<TemperatureUUTInfo>();
            List<CalibratorCalTaskInfo> calTasks = new List<CalibratorCalTaskInfo>();
            // A task whose UUT type is not in TASK_TYPE_IDS sends nothing and leaves IsDownload as
            // it was.
            if (TASK_TYPE_IDS.Contains(calTaskInfo.CalTask.UUTType.UUTTypeID))
            {
                calTasks.Add(calTaskInfo);
                foreach (TemperatureUUTInfo uut in calTaskInfo.CalTask.UUTList)
                {
                    // UUTs without a creation date take the task's date, because the instrument
                    // conversion reads CreateDate.Value.
                    if (uut.CreateDate == default(DateTime)) uut.CreateDate = calTaskInfo.CalTask.CreateDate;
                    uuts.Add(uut);
                }
            }

            foreach (var uutInfo in uuts)
            {
                var uut = uutInfo.ConvertToUUT();
                DIInstrument dIInstrument;
                if (!CalibratorTaskInfoToDIInstrument(uut, out dIInstrument))
                    continue;
                lock (_lock)
                {
                    // Each instrument is added under its own lock; the task phase runs whatever
                    // these replies are.
                    var response = _DeviceCommInstance.AddInstrument(dIInstrument);
                }
            }

            foreach (var calTask in calTasks)
            {
                calTask.IsDownload = false;
                List<DITask> dITask;
                // Sets IsDescEnabled and IsEnabled on every point of the first test item before
                // conversion. This edits the caller's profile in place, and TestItems must not be
                // empty.
                for (int i = 0; i < calTask.CalTask.CalProfile.TestItems[0].Points.Count; i++)
                {
                    calTask.CalTask.CalProfile.TestItems[0].Points[i].IsDescEnabled = true;
                    calTask.CalTask.CalProfile.TestItems[0].Points[i].IsEnabled = true;
                }
                dITask = CalibratorCalTaskInfoToDITask(calTask.CalTask);

                // IsDownload becomes true if any chunk is accepted, so a partly downloaded task
                // still reports true.
                for (int i = 0; i < dITask.Count; i++)
                {
                    lock (_lock)
                    {
                        var response = _DeviceCommInstance.AddTask(dITask[i]);
                        if (response.IsCorrect)
                            calTask.IsDownload = true;
                    }
                }

            }


        }
        /// <summary>
        /// 考虑到开关在一组任务中只会存在一个的情况下，一对多
        /// </summary>
        /// <param name="calTask"></param>
        /// <returns></returns>
        public List<DITask> CalibratorCalTaskInfoToDITask(TemperatureCalTask calTask)
        {
            // The list stays empty when UUTList is null; SendCalTask then sends no task and
            // IsDownload stays false.
            List<DITask> dITaskList = new List<DITask>();
            if (calTask.UUTList != null)
            {

                // Chunk size: the two thermocouple types and the glass-liquid type put up to four
                // UUTs in each DITask; every other type puts each UUT in a task of its own.
                int group = 1;
                if (calTask.UUTType.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC || calTask.UUTType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_TC || calTask.UUTType.UUTTypeID == UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER)
                {
                    group = 4;
                }
                // Traced with six UUTs and group 4, the chunks are UUTs 0–3 and 4–5. With group 1,
                // six UUTs give six tasks.
                for (int i = 0; i < calTask.UUTList.Count; i += group)
                {
                    List<TemperatureUUTInfo> uuts = new List<TemperatureUUTInfo>();
                    for (int j = i; j < i + group; j++)
                    {
                        if (j < calTask.UUTList.Count) uuts.Add(calTask.UUTList[j]);
                        else break;
                    }
                    DITask dITask = CalibratorCalTaskInfoToDITask(calTask, uuts);
                    // The first chunk keeps the calibration task's own TaskID and each later chunk
                    // gets a new Guid, so every DITask sent has a distinct Id.
                    if (i > 0) dITask.Id = System.Guid.Parse(Cal2.Core.Cal2Guid.NewGuid());
                    dITaskList.Add(dITask);
                }
            }

            return dITaskList;
        }

        /// <summary>
        /// 每个task最多包含四个uut，开关共用一个task
        /// </summary>
        /// <param name="calTask"></param>
        /// <param name="uuts"></param>
        /// <returns></returns>
        private DITask CalibratorCalTaskInfoToDITask(TemperatureCalTask calTask, List<TemperatureUUTInfo> uuts)
        {
            // Builds one DITask for a chunk of up to four UUTs. The header and UUT lists come from
            // the task; the process settings come from the calibration parameter at the lowest
            // point temperature; there is one point list per UUT slot; contact settings come from
            // the first UUT; and the controller stability settings are given in °C.
            DITask dITask = new DITask();
            dITask.Category = TASK_TYPE_DICTIONARY[calTask.UUTType.UUTTypeID];
            dITask.CreateTime = !calTask.CalDate.HasValue ? DateTime.Now : calTask.CalDate.Value;
            dITask.CreationFlag = (ushort)CreationFlag.Local;
            dITask.Id = System.Guid.Parse(calTask.TaskID);
            dITask.IsExecuted = (calTask.Status == TemperatureCalTaskStatus.Finished);
            dITask.Name = calTask.TaskName;
            dITask.UpdateTime = calTask.UpdateDate;
            // The three lists are comma-joined in the same UUT order, so position n in UutIDs,
            // UutNames and UutSNs refers to the same UUT.
            dITask.UutIDs = string.Join(",", uuts.Select(t => t.UUTID).ToArray());
            dITask.UutNames = string.Join(",", uuts.Select(t => t.UUTName).ToArray());
            dITask.UutSNs = string.Join(",", uuts.Select(t => GetTaskName(t)).ToArray());
            // Parameters come from the lowest BindingCalPointTemperature across all test items
            // (OrderBy Value, then FirstOrDefault), so a task covering several temperatures uses
            // the settings for its coldest point.
            TemperatureCalibrationParameter param = calTask.CalSetting.GetParameter(calTask.CalProfile.TestItems.SelectMany(item => item.Points.Select(point => point.BindingCalPointTemperature)).OrderBy(t => t.Value).FirstOrDefault());

            dITask.TestInfo = new DITestInfo();
            // Falls back to DateTime.Now when CalDate is null, as CreateTime above does.
            dITask.TestInfo.ExecuteDateTime = calTask.CalDate ?? DateTime.Now;
            // CalConfiguration must be set.
            dITask.TestInfo.Operator = calTask.CalConfiguration.Operator;
            #region 工艺测试参数
            // OneWay point division maps to ProcessMode.OneWay; any other method becomes TwoWay.
            dITask.TestInfo.ProcessTestSetting = new DIProcessTestSettings();
            if (calTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                dITask.TestInfo.ProcessTestSetting.ProcessMode = ProcessMode.OneWay;
            }
            else
            {
                dITask.TestInfo.ProcessTestSetting.ProcessMode = ProcessMode.TwoWay;
            }
            // Minutes become seconds in a ushort: 15 minutes gives 900, and fractional results are
            // truncated by the cast.
            dITask.TestInfo.ProcessTestSetting.DwellTimeSeconds = (ushort)(param.TemperatureFieldBalanceMinutes * 60);
            // Readings are capped at 6 and repeats at 3: 10 readings are sent as 6 and 5 repeats
            // as 3, while smaller values pass through.
            dITask.TestInfo.ProcessTestSetting.ReadingTimes = (ushort)(calTask.CalSetting.NumberOfDataAcquistion > 6 ? 6 : calTask.CalSetting.NumberOfDataAcquistion);
            dITask.TestInfo.ProcessTestSetting.Repeats = (ushort)(calTask.CalSetting.TestGroupsOfIndicatorItem > 3 ? 3 : calTask.CalSetting.TestGroupsOfIndicatorItem);
            dITask.TestInfo.ProcessTestSetting.FirstTestPoints = new List<DIPoint>();
            dITask.TestInfo.ProcessTestSetting.SecondTestPoints = new List<DIPoint>();
            // The lists created just above are replaced. A slot gets a list only when the chunk
            // has a UUT for it, so with two UUTs the third and fourth slots are null.
            dITask.TestInfo.ProcessTestSetting.FirstTestPoints = uuts.Count > 0 ? new List<DIPoint>() : null;
            dITask.TestInfo.ProcessTestSetting.SecondTestPoints = uuts.Count > 1 ? new List<DIPoint>() : null;
            dITask.TestInfo.ProcessTestSetting.ThirdTestPoints = uuts.Count > 2 ? new List<DIPoint>() : null;
            dITask.TestInfo.ProcessTestSetting.FourthTestPoints = uuts.Count > 3 ? new List<DIPoint>() : null;


                // The Indicator item supplies the test points. When it is missing or disabled,
                // IndicationEnable stays false and the point lists stay empty.
                var item = calTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Indicator);
                if (item != null && item.IsEnable && item.Points != null)
                {
                    dITask.TestInfo.IndicationEnable = true;
                    // All is used only to visit each UUT. The lambda returns true every time, so
                    // every UUT is visited and AnalogEnable ends with the last UUT's flag. Each
                    // UUT must be a DigitalThermometerInfo here.
                    if(calTask.UUTType.UUTTypeID == UUTTypeConstant.T_DIGITAL_THERMOMETER)
                    uuts.All(t => { dITask.TestInfo.AnalogEnable = (t as DigitalThermometerInfo).IsDigitalThermometerOutputEnable; return true; });
                    foreach (var point in item.Points)
                    {
                        // SetPointConfigDicts maps a point's InnerID to the UUT IDs assigned to
                        // it, and the same InnerID must also parse as a Guid for the DIPoint.
                        List<string> uutIDlist = item.SetPointConfigDicts[point.InnerID];
                        // Every point is added for every UUT in the chunk, into that UUT's slot
                        // list; the enabled flag records whether that UUT is assigned to this
                        // point in SetPointConfigDicts.
                        for (int k = 0; k < uuts.Count; k++)
                        {
                            // Slot index k picks the First to Fourth lists. Any k of 3 or more
                            // maps to Fourth, which is enough because a chunk holds at most four
                            // UUTs.
                            var slot = k == 0 ? dITask.TestInfo.ProcessTestSetting.FirstTestPoints
                                : k == 1 ? dITask.TestInfo.ProcessTestSetting.SecondTestPoints
                                : k == 2 ? dITask.TestInfo.ProcessTestSetting.ThirdTestPoints
                                : dITask.TestInfo.ProcessTestSetting.FourthTestPoints;
                            slot.Add(new DIPoint(System.Guid.Parse(point.InnerID), uutIDlist.Contains(uuts[k].UUTID), point.SetPoint, 1));
                        }
                    }
                }
            #endregion

            #region 接点参数
            // Contact settings are taken from the first UUT of the chunk only. Each switch point
            // assigned to that UUT adds one entry with slew rate 1 and its action-recognition
            // bounds.
            dITask.TestInfo.ContactTestSettingList = new List<DIContactTestSettings>();
            var contactItem = calTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Switch);
            if (contactItem != null && contactItem.IsEnable && contactItem.Points != null)
            {
                dITask.TestInfo.ContactEnable = true;
                foreach (var point in contactItem.Points)
                {
                    List<string> uutIDlist = contactItem.SetPointConfigDicts[point.InnerID];
                    TemperatureSwitchCalPointInfo switchPoint = point as TemperatureSwitchCalPointInfo;
                    TemperatureUUTInfo uut = uuts.FirstOrDefault();
                    if (uut != null && uutIDlist.Contains(uut.UUTID))
                    {
                        dITask.TestInfo.ContactTestSettingList.Add(new DIContactTestSettings()
                        {
                            SlewRate = 1,
                            SetpointUpper = (float)switchPoint.ActionRecognizationURV.Value,
                            SetpointLower = (float)switchPoint.ActionRecognizationLRV.Value
                        });
                    }
                }
            }
            #endregion

            #region 通用参数
            dITask.TestInfo.StandardSettings = new DIStandardSettings();
            // FluctuateMinutes is converted to seconds in the same way as the dwell time.
            dITask.TestInfo.StandardSettings.ControllerStabilityTimeSeconds = (ushort)(param.FluctuateMinutes * 60);
            // Stability tolerance and target deviation are converted to °C spans before being
            // narrowed to float.
            dITask.TestInfo.StandardSettings.ControllerStabilityTolerance = (float)param.ControlFluctuationLimits.ToOtherUnit_Span(Selbera.Domain.Thermology.TemperatureUnit.C).Value;
            dITask.TestInfo.StandardSettings.ControllerTargetDeviation = (float)param.AllowableControlDeviation.ToUnit_Span(Selbera.Domain.Thermology.TemperatureUnit.C).Value;
            #endregion
            return dITask;
        }

        /// <summary>
        /// Two-UUT form of the chunk conversion, with the same steps as the four-UUT version but
        /// taking the UUTs as separate arguments. The second UUT may be null; firstUUT must not be,
        /// because its fields are read before any check.
        /// </summary>
        private DITask CalibratorCalTaskInfoToDITask(TemperatureCalTask calTask, TemperatureUUTInfo firstUUT, TemperatureUUTInfo secondtUUT)
        {
            DITask dITask = new DITask();
            dITask.Category = TASK_TYPE_DICTIONARY[calTask.UUTType.UUTTypeID];
            dITask.CreateTime = !calTask.CalDate.HasValue ? DateTime.Now : calTask.CalDate.Value;
            dITask.CreationFlag = (ushort)CreationFlag.Local;
            dITask.Id = System.Guid.Parse(calTask.TaskID);
            dITask.IsExecuted = (calTask.Status == TemperatureCalTaskStatus.Finished);
            dITask.Name = calTask.TaskName;
            dITask.UpdateTime = calTask.UpdateDate;
            // The IDs, names and SNs start with the first UUT, and a second entry is appended
            // after a comma only when a second UUT is given.
            dITask.UutIDs = firstUUT.UUTID ;
            dITask.UutNames = firstUUT.UUTName;
            dITask.UutSNs = GetTaskName(firstUUT);
            if (secondtUUT != null)
            {
                dITask.UutIDs += "," + secondtUUT.UUTID;
                dITask.UutNames += "," + secondtUUT.UUTName;
                dITask.UutSNs += "," + GetTaskName(secondtUUT);
            }
            TemperatureCalibrationParameter param = calTask.CalSetting.GetParameter(calTask.CalProfile.TestItems.SelectMany(item => item.Points.Select(point => point.BindingCalPointTemperature)).OrderBy(t => t.Value).FirstOrDefault());

            dITask.TestInfo = new DITestInfo();
            // Unlike the four-UUT version, this requires CalDate to have a value.
            dITask.TestInfo.ExecuteDateTime = calTask.CalDate.Value;
            dITask.TestInfo.Operator = calTask.CalConfiguration.Operator;
            #region 工艺测试参数
            dITask.TestInfo.ProcessTestSetting = new DIProcessTestSettings();
            if (calTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                dITask.TestInfo.ProcessTestSetting.ProcessMode = ProcessMode.OneWay;
            }
            else
            {
                dITask.TestInfo.ProcessTestSetting.ProcessMode = ProcessMode.TwoWay;
            }
            dITask.TestInfo.ProcessTestSetting.DwellTimeSeconds = (ushort)(param.TemperatureFieldBalanceMinutes * 60);
            dITask.TestInfo.ProcessTestSetting.ReadingTimes = (ushort)(calTask.CalSetting.NumberOfDataAcquistion > 6 ? 6 : calTask.CalSetting.NumberOfDataAcquistion);
            dITask.TestInfo.ProcessTestSetting.Repeats = (ushort)(calTask.CalSetting.TestGroupsOfIndicatorItem > 3 ? 3 : calTask.CalSetting.TestGroupsOfIndicatorItem);
            dITask.TestInfo.ProcessTestSetting.FirstTestPoints = new List<DIPoint>();
            dITask.TestInfo.ProcessTestSetting.SecondTestPoints = new List<DIPoint>();

            dITask.TestInfo.ProcessTestSetting.FirstTestPoints = firstUUT != null ? new List<DIPoint>() : null;
            dITask.TestInfo.ProcessTestSetting.SecondTestPoints = secondtUUT != null ? new List<DIPoint>() : null;

                var item = calTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Indicator);
                if (item != null && item.IsEnable && item.Points != null)
                {
                    dITask.TestInfo.IndicationEnable = true;
                    // For digital thermometers, the second UUT's output flag replaces the first
                    // one's when both are present.
                    if (calTask.UUTType.UUTTypeID == UUTTypeConstant.T_DIGITAL_THERMOMETER)
                    {
                        if (firstUUT != null && firstUUT is DigitalThermometerInfo)
                        {
                            dITask.TestInfo.AnalogEnable = (firstUUT as DigitalThermometerInfo).IsDigitalThermometerOutputEnable;
                        }
                        if (secondtUUT != null && secondtUUT is DigitalThermometerInfo)
                        {
                            dITask.TestInfo.AnalogEnable = (secondtUUT as DigitalThermometerInfo).IsDigitalThermometerOutputEnable;
                        }
                    }
                    foreach (var point in item.Points)
                    {
                        List<string> uutIDlist = item.SetPointConfigDicts[point.InnerID];
                        if (firstUUT != null)
                        {
                            dITask.TestInfo.ProcessTestSetting.FirstTestPoints.Add(new DIPoint(System.Guid.Parse(point.InnerID), uutIDlist.Contains(firstUUT.UUTID), point.SetPoint, 1));
                        }
                        if (secondtUUT != null)
                        {
                            dITask.TestInfo.ProcessTestSetting.SecondTestPoints.Add(new DIPoint(System.Guid.Parse(point.InnerID), uutIDlist.Contains(secondtUUT.UUTID), point.SetPoint, 1));
                        }
                    }
                }
            #endregion

            #region 接点参数
            dITask.TestInfo.ContactTestSettingList = new List<DIContactTestSettings>();
            var contactItem = calTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Switch);
            if (contactItem != null && contactItem.IsEnable && contactItem.Points != null)
            {
                dITask.TestInfo.ContactEnable = true;
                foreach (var point in contactItem.Points)
                {
                    List<string> uutIDlist = contactItem.SetPointConfigDicts[point.InnerID];
                    TemperatureSwitchCalPointInfo switchPoint = point as TemperatureSwitchCalPointInfo;
                    // A contact entry is added when the point is assigned to either UUT; the
                    // four-UUT version checks only the first.
                    if (firstUUT != null && uutIDlist.Contains(firstUUT.UUTID) || (secondtUUT != null && uutIDlist.Contains(secondtUUT.UUTID)))
                    {
                        dITask.TestInfo.ContactTestSettingList.Add(new DIContactTestSettings()
                        {
                            SlewRate = 1,
                            SetpointUpper = (float)switchPoint.ActionRecognizationURV.Value,
                            SetpointLower = (float)switchPoint.ActionRecognizationLRV.Value
                        });
                    }
                }
            }
            #endregion

            #region 通用参数
            dITask.TestInfo.StandardSettings = new DIStandardSettings();
            dITask.TestInfo.StandardSettings.ControllerStabilityTimeSeconds = (ushort)(param.FluctuateMinutes * 60);
            dITask.TestInfo.StandardSettings.ControllerStabilityTolerance = (float)param.ControlFluctuationLimits.ToOtherUnit_Span(Selbera.Domain.Thermology.TemperatureUnit.C).Value;
            dITask.TestInfo.StandardSettings.ControllerTargetDeviation = (float)param.AllowableControlDeviation.ToUnit_Span(Selbera.Domain.Thermology.TemperatureUnit.C).Value;
            #endregion
            return dITask;
        }

        /// <summary>
        /// Reads a device sensor record into a Cal2 TemperatureSensorInfo. It handles the standard
        /// thermocouple records (TCS and TCB) and SPRTs. Any other record type, the
        /// TheRange168_1064 parameter set, or a record with too few parameters gives null.
        /// </summary>
        public static Cal2.Device.Base.TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.PCB.Data.TemperatureSensorInfoData xmasSensor, bool isExternalSensor)
        {
            Cal2.Device.Base.TemperatureSensorInfo sensor = new TemperatureSensorInfo();
            var xmasSensorInfo = xmasSensor.Base64Data;
            // Due date and serial number come from the record. The ID is reformatted with "N" (32
            // hex digits, no hyphens) when it parses as a Guid, and is left unset otherwise.
            sensor.DueDate = xmasSensorInfo.NextCalDate;

            sensor.SerialNumber = xmasSensor.SerialNumber;

            sensor.Name = xmasSensor.Name;

            Guid g;
            if (Guid.TryParse(xmasSensor.ID, out g))
            {
                sensor.Id = g.ToString("N");
            }
            if (xmasSensorInfo is TCSStandardSensor)
            {
                TCSStandardSensor xmasSensorRaw = xmasSensorInfo as TCSStandardSensor;
                STCTechnicalIndicator stci = new STCTechnicalIndicator();
                // Records with this parameter type are not converted; they return null before any
                // coefficient is read.
                if (xmasSensorRaw.ParamType == StandardTCType.TheRange168_1064)
                    return null;

                try
                {
                    // Parameters are read by position in stored order: zinc first, then aluminum
                    // for TheRange505_1064 or antimony otherwise, then copper. Fewer than three
                    // entries throw inside the try, and the method returns null.
                    List<KeyValuePair<double, double>> sensorParams = xmasSensorRaw.SensorParameter.ToList();
                    stci.Zinc = sensorParams[0].Value;
                    stci.Aluminum = xmasSensorRaw.ParamType == StandardTCType.TheRange505_1064 ? sensorParams[1].Value : 0;
                    stci.Antimony = xmasSensorRaw.ParamType == StandardTCType.TheRange505_1064 ? 0 : sensorParams[1].Value;
                    stci.Copper = sensorParams[2].Value;
                }
                catch
                {
                    return null;
                }

                // The range keeps the record's stored unit, parsed from TemperatureUnitId.
                stci.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                stci.InterfaceID = typeof(ISThermocouple).Name;
                sensor.TechnicalIndicator = stci;
                // The record's IsReadOnly becomes IsSmartSensor; the writer below does the
                // reverse, storing IsSmartSensor into IsReadOnly.
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                sensor.Name = xmasSensorRaw.Name;

                return sensor;
            }
            else if (xmasSensorInfo is TCBStandardSensor)
            {
                // TCB records need five positional coefficients, matching the 1100 to 1500 order
                // the writer uses; fewer entries throw and give null.
                TCBStandardSensor xmasSensorRaw = xmasSensorInfo as TCBStandardSensor;
                BTCTechnicalIndicator stci = new BTCTechnicalIndicator();
                try
                {
                    List<KeyValuePair<double, double>> sensorParams = xmasSensorRaw.SensorParameter.ToList();
                    stci.C1100 = sensorParams[0].Value;
                    stci.C1200 = sensorParams[1].Value;
                    stci.C1300 = sensorParams[2].Value;
                    stci.C1400 = sensorParams[3].Value;
                    stci.C1500 = sensorParams[4].Value;
                }
                catch
                {
                    return null;
                }
                stci.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                stci.InterfaceID = typeof(IBThermocouple).Name;
                sensor.TechnicalIndicator = stci;
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                sensor.Name = xmasSensorRaw.Name;
                return sensor;
            }
            else if (xmasSensorInfo is SPRTSensor)
            {
                // SPRT coefficients are copied by name, and LRType and HRType are cast from the
                // record values to the Cal2 range enums.
                SPRTSensor xmasSensorRaw = xmasSensorInfo as SPRTSensor;
                SPRTTechnicalIndicator stci = new SPRTTechnicalIndicator();
                try
                {
                    stci.a = xmasSensorRaw.a;
                    stci.a4 = xmasSensorRaw.a4;
                    stci.b = xmasSensorRaw.b;
                    stci.b4 = xmasSensorRaw.b4;
                    stci.c = xmasSensorRaw.c;
                    stci.d = xmasSensorRaw.d;
                    stci.Rtp = xmasSensorRaw.Rtp;
                    stci.W660_323 = xmasSensorRaw.W660_323;

                    stci.LRType = (SPRT_LR_Type)xmasSensorRaw.LRType;
                    stci.HRType = (SPRT_HR_Type)xmasSensorRaw.HRType;
                }
                catch
                {
                    return null;
                }

                stci.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                stci.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                sensor.TechnicalIndicator = stci;
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                sensor.Name = xmasSensorRaw.Name;
                return sensor;
            }
            // Any record that is none of the three handled types, a CVD record included, returns
            // null.
            return null;
        }

        /// <summary>
        /// Same conversion, but from a bare sensor record rather than the data wrapper. It also
        /// handles CVD RTDs and copies the calibration date, but for SPRTs it copies only Rtp, a,
        /// b, c, a4 and b4.
        /// </summary>
        public static Cal2.Device.Base.TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.PCB.Data.TemperatureSensorInfo xmasSensorInfo)
        {
            Cal2.Device.Base.TemperatureSensorInfo sensor = new TemperatureSensorInfo();
            sensor.DueDate = xmasSensorInfo.NextCalDate;
            sensor.CalDate = xmasSensorInfo.CalibrateDate;
            sensor.SerialNumber = xmasSensorInfo.SN;

            sensor.Name = xmasSensorInfo.Name;

            // Id is set unconditionally here, formatted without hyphens.
            sensor.Id = xmasSensorInfo.Id.ToString("N");

            // CVD records map to an RTD indicator carrying R0 and the A, B and C coefficients.
            if (xmasSensorInfo is Selbera.Comm.Devices.PCB.Data.RTDCVDSensor)
            {
                Selbera.Comm.Devices.PCB.Data.RTDCVDSensor cvdSensor = xmasSensorInfo as Selbera.Comm.Devices.PCB.Data.RTDCVDSensor;
                RTDTechnicalIndicator tim = new RTDTechnicalIndicator();
                tim.R0 = cvdSensor.R0;
                tim.a = cvdSensor.A;
                tim.b = cvdSensor.B;
                tim.c = cvdSensor.C;
                tim.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                tim.InterfaceID = typeof(ICVDSensor).Name;
                sensor.TechnicalIndicator = tim;
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                return sensor;
            }
            else if (xmasSensorInfo is Selbera.Comm.Devices.PCB.Data.SPRTSensor)
            {
                Selbera.Comm.Devices.PCB.Data.SPRTSensor sprtSensor = xmasSensorInfo as Selbera.Comm.Devices.PCB.Data.SPRTSensor;
                SPRTTechnicalIndicator tim = new SPRTTechnicalIndicator();
                tim.Rtp = sprtSensor.Rtp;
                tim.a = sprtSensor.a;
                tim.b = sprtSensor.b;
                tim.c = sprtSensor.c;
                tim.a4 = sprtSensor.a4;
                tim.b4 = sprtSensor.b4;
                tim.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                tim.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                sensor.TechnicalIndicator = tim;
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                return sensor;
            }
            else if (xmasSensorInfo is Selbera.Comm.Devices.PCB.Data.TCSStandardSensor)
            {
                // Standard thermocouple handling matches the other overload, including the null
                // result for TheRange168_1064.
                TCSStandardSensor xmasSensorRaw = xmasSensorInfo as Selbera.Comm.Devices.PCB.Data.TCSStandardSensor;
                STCTechnicalIndicator stci = new STCTechnicalIndicator();
                if (xmasSensorRaw.ParamType == StandardTCType.TheRange168_1064)
                    return null;

                try
                {
                    List<KeyValuePair<double, double>> sensorParams = xmasSensorRaw.SensorParameter.ToList();
                    stci.Zinc = sensorParams[0].Value;
                    stci.Aluminum = xmasSensorRaw.ParamType == StandardTCType.TheRange505_1064 ? sensorParams[1].Value : 0;
                    stci.Antimony = xmasSensorRaw.ParamType == StandardTCType.TheRange505_1064 ? 0 : sensorParams[1].Value;
                    stci.Copper = sensorParams[2].Value;
                }
                catch
                {
                    return null;
                }
                stci.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                stci.InterfaceID = typeof(ISThermocouple).Name;
                sensor.TechnicalIndicator = stci;
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                sensor.Name = xmasSensorRaw.Name;
                return sensor;
            }
            else if (xmasSensorInfo is Selbera.Comm.Devices.PCB.Data.TCBStandardSensor)
            {
                TCBStandardSensor xmasSensorRaw = xmasSensorInfo as Selbera.Comm.Devices.PCB.Data.TCBStandardSensor;
                BTCTechnicalIndicator stci = new BTCTechnicalIndicator();
                try
                {
                    List<KeyValuePair<double, double>> sensorParams = xmasSensorRaw.SensorParameter.ToList();
                    stci.C1100 = sensorParams[0].Value;
                    stci.C1200 = sensorParams[1].Value;
                    stci.C1300 = sensorParams[2].Value;
                    stci.C1400 = sensorParams[3].Value;
                    stci.C1500 = sensorParams[4].Value;
                }
                catch
                {
                    return null;
                }
                stci.Range = new TemperatureRange(xmasSensorInfo.TMin, xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
                stci.InterfaceID = typeof(IBThermocouple).Name;
                sensor.TechnicalIndicator = stci;
                sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
                sensor.Name = xmasSensorRaw.Name;
                return sensor;
            }
            // Other record types give null.
            return null;
        }

        /// <summary>
        /// Writes a Cal2 sensor into the device's TemperatureSensorInfoData. The indicator type
        /// picks CVD, SPRT, standard S or standard B; ranges are converted to °C; and the
        /// calibration date and validity days are filled. Null is returned for any other indicator
        /// and for polynomial standard thermocouples. The record's Name comes from sensor.Model,
        /// and the wrapper's Name from sensor.Name.
        /// </summary>
        protected Selbera.Comm.Devices.PCB.Data.TemperatureSensorInfoData ConvertSensorInfo(Cal2.Device.Base.TemperatureSensorInfo sensor)
        {

            Guid xmasSensorInfoId = Guid.Empty;
            // A missing Id, or one that is not a Guid, leaves Guid.Empty; the record and wrapper
            // IDs are then not set here.
            Guid.TryParse(sensor.Id, out xmasSensorInfoId);
            Selbera.Comm.Devices.PCB.Data.TemperatureSensorInfoData xmasSensorData = new Selbera.Comm.Devices.PCB.Data.TemperatureSensorInfoData();

            if (sensor.TechnicalIndicator is RTDTechnicalIndicator)
            {
                Selbera.Comm.Devices.PCB.Data.RTDCVDSensor cvdSensor = new Selbera.Comm.Devices.PCB.Data.RTDCVDSensor();
                if (xmasSensorInfoId != Guid.Empty)
                {
                    cvdSensor.Id = xmasSensorInfoId;
                }
                cvdSensor.SN = sensor.SerialNumber;
                cvdSensor.Name = sensor.Model;
                RTDTechnicalIndicator rtd = (sensor.TechnicalIndicator as RTDTechnicalIndicator);
                // Ranges are stored in °C whatever unit the indicator uses; the same range fills
                // MeasureRange, and later TemperatureUnitId.
                var range = rtd.Range.ToOtherUnit(Selbera.Domain.Thermology.TemperatureUnit.C);
                cvdSensor.R0 = rtd.R0;
                cvdSensor.A = rtd.a;
                cvdSensor.B = rtd.b;
                cvdSensor.C = rtd.c;
                cvdSensor.TMax = range.Upper.Value;
                cvdSensor.TMin = range.Lower.Value;
                cvdSensor.Type = Selbera.Comm.Devices.PCB.Data.SensorType.CVD;

                xmasSensorData.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                xmasSensorData.Base64Data = cvdSensor;
                // ElectricalUnitId is a fixed value per family: 1281 for the CVD and SPRT records
                // and 1243 for the two thermocouple records below.
                xmasSensorData.Base64Data.ElectricalUnitId = 1281;
            }
            else if (sensor.TechnicalIndicator is SPRTTechnicalIndicator)
            {
                #region 标准铂电阻
                Selbera.Comm.Devices.PCB.Data.SPRTSensor sprtSensor = new Selbera.Comm.Devices.PCB.Data.SPRTSensor();
                if (xmasSensorInfoId != Guid.Empty)
                {
                    sprtSensor.Id = xmasSensorInfoId;
                }
                sprtSensor.SN = sensor.SerialNumber;
                sprtSensor.Name = sensor.Model;
                SPRTTechnicalIndicator sprt = (sensor.TechnicalIndicator as SPRTTechnicalIndicator);
                var range = sprt.Range.ToOtherUnit(Selbera.Domain.Thermology.TemperatureUnit.C);
                // SPRT range types are stored as bytes, which the readers cast back.
                sprtSensor.LRType = (byte)sprt.LRType;
                sprtSensor.HRType = (byte)sprt.HRType;
                sprtSensor.Rtp = sprt.Rtp;
                sprtSensor.a = sprt.a;
                sprtSensor.b = sprt.b;
                sprtSensor.c = sprt.c;
                sprtSensor.d = sprt.d;
                sprtSensor.W660_323 = sprt.W660_323;
                sprtSensor.a4 = sprt.a4;
                sprtSensor.b4 = sprt.b4;

                sprtSensor.TMax = range.Upper.Value;
                sprtSensor.TMin = range.Lower.Value;
                sprtSensor.Type = Selbera.Comm.Devices.PCB.Data.SensorType.SPRT;

                xmasSensorData.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                xmasSensorData.Base64Data = sprtSensor;
                xmasSensorData.Base64Data.ElectricalUnitId = 1281;
                #endregion
            }

            else if (sensor.TechnicalIndicator is STCTechnicalIndicator)
            {
                // Polynomial S-type indicators are rejected with null before anything is built.
                if ((sensor.TechnicalIndicator as STCTechnicalIndicator).IsPolynomial) return null;
                #region 铂铑合金标准热电偶

                Selbera.Comm.Devices.PCB.Data.TCSStandardSensor tcsStandardSensor = new Selbera.Comm.Devices.PCB.Data.TCSStandardSensor();
                if (xmasSensorInfoId != Guid.Empty)
                {
                    tcsStandardSensor.Id = xmasSensorInfoId;
                }
                tcsStandardSensor.SN = sensor.SerialNumber;
                tcsStandardSensor.Name = sensor.Model;
                STCTechnicalIndicator stc = (sensor.TechnicalIndicator as STCTechnicalIndicator);
                var range = stc.Range.ToOtherUnit(Selbera.Domain.Thermology.TemperatureUnit.C);

                Dictionary<double, double> param = new Dictionary<double, double>();
                // Antimony of exactly 0 selects TheRange505_1064 with zinc, aluminum and copper;
                // any non-zero antimony selects TheRange168_1064 with zinc, antimony and copper.
                tcsStandardSensor.ParamType = stc.Antimony == 0 ? StandardTCType.TheRange505_1064 : StandardTCType.TheRange168_1064;
                if (tcsStandardSensor.ParamType == StandardTCType.TheRange505_1064)
                {
                    // Coefficients are keyed by temperature in the insertion order zinc, aluminum
                    // or antimony, copper, which is the positional order the readers expect.
                    param.Add(419.527, stc.Zinc);
                    param.Add(660.323, stc.Aluminum);
                    param.Add(1084.62, stc.Copper);
                }
                else
                {
                    param.Add(419.527, stc.Zinc);
                    param.Add(630.63, stc.Antimony);
                    param.Add(1084.62, stc.Copper);
                }
                tcsStandardSensor.SensorParameter = param;

                tcsStandardSensor.TMax = range.Upper.Value;
                tcsStandardSensor.TMin = range.Lower.Value;
                tcsStandardSensor.Type = Selbera.Comm.Devices.PCB.Data.SensorType.StandardS;
                tcsStandardSensor.BaseTCName = "S";

                xmasSensorData.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                xmasSensorData.Base64Data = tcsStandardSensor;
                xmasSensorData.Base64Data.ElectricalUnitId = 1243;
                #endregion
            }

            else if (sensor.TechnicalIndicator is BTCTechnicalIndicator)
            {
                // Polynomial B-type indicators are rejected the same way.
                if ((sensor.TechnicalIndicator as BTCTechnicalIndicator).IsPolynomial) return null;
                #region 铂铑合金标准热电偶

                Selbera.Comm.Devices.PCB.Data.TCBStandardSensor tcsStandardSensor = new Selbera.Comm.Devices.PCB.Data.TCBStandardSensor();
                if (xmasSensorInfoId != Guid.Empty)
                {
                    tcsStandardSensor.Id = xmasSensorInfoId;
                }
                tcsStandardSensor.SN = sensor.SerialNumber;
                tcsStandardSensor.Name = sensor.Model;
                BTCTechnicalIndicator btc = (sensor.TechnicalIndicator as BTCTechnicalIndicator);
                var range = btc.Range.ToOtherUnit(Selbera.Domain.Thermology.TemperatureUnit.C);

                Dictionary<double, double> param = new Dictionary<double, double>();

                // Five coefficients keyed 1100 to 1500 in that order, which the readers take back
                // by position.
                param.Add(1100, btc.C1100);
                param.Add(1200, btc.C1200);
                param.Add(1300, btc.C1300);
                param.Add(1400, btc.C1400);
                param.Add(1500, btc.C1500);
                tcsStandardSensor.SensorParameter = param;

                tcsStandardSensor.TMax = range.Upper.Value;
                tcsStandardSensor.TMin = range.Lower.Value;
                tcsStandardSensor.Type = Selbera.Comm.Devices.PCB.Data.SensorType.StandardB;

                tcsStandardSensor.BaseTCName = "B";

                xmasSensorData.MeasureRange = new Selbera.Domain.Thermology.TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                xmasSensorData.Base64Data = tcsStandardSensor;
                xmasSensorData.Base64Data.ElectricalUnitId = 1243;
                #endregion
            }
            else
            {
                // Any other indicator type gives null, and SendReference then sends nothing.
                return null;
            }

            if (xmasSensorInfoId != Guid.Empty)
            {
                xmasSensorData.ID = xmasSensorInfoId.ToString();
            }
            xmasSensorData.Name = sensor.Name;
            xmasSensorData.SerialNumber = sensor.SerialNumber;
            xmasSensorData.IsSmart= sensor.TechnicalIndicator.IsSmartSensor;

            // With a calibration date, IndateDays is the number of days from that date to the due
            // date computed from the interval; a one-year interval gives 365, or 366 across a leap
            // day. Without one, the calibration date is set to now and the same calculation starts
            // there. IndateDays stays unset when the interval value or type is missing.
            if(sensor.CalDate.HasValue)
            {
                xmasSensorData.Base64Data.CalibrateDate =sensor.CalDate.Value;
                if (sensor.CalIntervalValue.HasValue && sensor.CalIntervalDateType.HasValue)
                {
                    DateTime next = CalibrationIntervalDateType.GetCalRecordDueDatetime(sensor.CalDate.Value, sensor.CalIntervalValue.Value, CalibrationIntervalDateType.Parse(sensor.CalIntervalDateType.Value));
                    xmasSensorData.Base64Data.IndateDays = (next-sensor.CalDate.Value).Days;
                }
            }
            else
            {
                xmasSensorData.Base64Data.CalibrateDate = DateTime.Now;
                if (sensor.CalIntervalValue.HasValue && sensor.CalIntervalDateType.HasValue)
                {
                    DateTime next = CalibrationIntervalDateType.GetCalRecordDueDatetime(xmasSensorData.Base64Data.CalibrateDate, sensor.CalIntervalValue.Value, CalibrationIntervalDateType.Parse(sensor.CalIntervalDateType.Value));
                    xmasSensorData.Base64Data.IndateDays = (next-xmasSensorData.Base64Data.CalibrateDate).Days;
                }
            }
            // MeasureRange was built from the °C range, so TemperatureUnitId takes that range's
            // unit value.
            xmasSensorData.Base64Data.TemperatureUnitId = xmasSensorData.MeasureRange.Unit.Value;
            // IsReadOnly mirrors IsSmartSensor, and the readers turn it back into IsSmartSensor.
            xmasSensorData.Base64Data.IsReadOnly = sensor.TechnicalIndicator.IsSmartSensor;
            

            return xmasSensorData;
        }

        #endregion

        #region 温度模块匹配转换Task参数

        /// <summary>
        /// Maps UUT type IDs to device instrument categories; two IDs share TC_Precious. Every ID
        /// in TASK_TYPE_IDS must be a key here, because the conversions index this dictionary
        /// directly.
        /// </summary>
        public static readonly Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory> TASK_TYPE_DICTIONARY = new Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.InstrumentCategory>
        {
            {200200, InstrumentCategory.RTD},
            {200100, InstrumentCategory.TC_Precious},
            {200000, InstrumentCategory.TC_Precious},
            {200400, InstrumentCategory.Thermistor},
            {220010, InstrumentCategory.TemperatureTransmitter},
            {220020, InstrumentCategory.TemperatureSwitch},
            {210000, InstrumentCategory.IndustrialThermometer},
            {210020, InstrumentCategory.BimetallicThermometer},
            {210010, InstrumentCategory.FilledSystemThermometer},
            {210040, InstrumentCategory.ElectronicThermometer},
            {220000, InstrumentCategory.TemperatureController},
        };
        /// <summary>
        /// Maps RTD subtype IDs to sensor types. It is used only when the UUT has no RTD technical
        /// indicator, and a subtype missing here throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.RTDSensorType> RTD_TYPE_DICTIONARY = new Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.RTDSensorType>
        {
            {20020000, RTDSensorType.CuW100},
            {20021010, RTDSensorType.CuW100},
            {20021015, RTDSensorType.CuW100},
            {20021020, RTDSensorType.CuW100},
            {20021030, RTDSensorType.CuW100},
            {20021040, RTDSensorType.CuW100},
            {20021050, RTDSensorType.CuW100},
            {20021060, RTDSensorType.CuW100},
            {20021070, RTDSensorType.CuW100},
            {20021080, RTDSensorType.CuW100},
            {20020020, RTDSensorType.NiW1_300},
            {20020025, RTDSensorType.NiW100},
            {20020030, RTDSensorType.NiW120},
            {20020040, RTDSensorType.NiW140},
            {20022030, RTDSensorType.PtW1_3925},
            {20022010, RTDSensorType.PtW1_385},
            {20022020, RTDSensorType.PtW1_385},
            {20023000, RTDSensorType.PtW100_385},
            {20023010, RTDSensorType.PtW100_385},
            {20023020, RTDSensorType.PtW100_391},
            {20023030, RTDSensorType.PtW100_3926},
            {20023040, RTDSensorType.PtW100_385},
            {20029999, RTDSensorType.other},
        };
        /// <summary>
        /// Maps thermocouple subtype IDs to device TC types for the instrument conversion.
        /// </summary>
        public static readonly Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.TCType> TC_TYPE_DICTIONARY = new Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.TCType>
        {
            {20011001, TCType.B},
            {20000003, TCType.E},
            {20011002, TCType.EA_2},
            {20011003, TCType.JA_1},
            {20010003, TCType.KA_K},
            {20011004, TCType.NN},
            {20010004, TCType.ET},
            {20010001, TCType.R},
            {20011005, TCType.RA_1},
            {20011006, TCType.RA_2},
            {20010002, TCType.S},
            {20000002, TCType.T},
            {20000001, TCType.K},
            {20010005, TCType.WRe3},
            {20011007, TCType.CKS}
        };
        /// <summary>
        /// Inverse of TC_TYPE_DICTIONARY; the two must be edited together to stay consistent.
        /// </summary>
        public static readonly Dictionary<TCType, int> TC_TYPE_ACL_DICTIONARY = new Dictionary<TCType, int>
        {
            {TCType.B, 20011001},
            {TCType.E, 20000003},
            {TCType.EA_2, 20011002},
            {TCType.JA_1, 20011003},
            {TCType.KA_K, 20010003},
            {TCType.NN, 20011004},
            {TCType.ET, 20010004},
            {TCType.R, 20010001},
            {TCType.RA_1, 20011005},
            {TCType.RA_2, 20011006},
            {TCType.S, 20010002},
            {TCType.T, 20000002},
            {TCType.K, 20000001},
            {TCType.WRe3, 20010005},
            {TCType.CKS, 20011007}
        };
        /// <summary>
        /// Thermistor subtypes; a thermistor UUT with any other subtype throws on lookup.
        /// </summary>
        public static readonly Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.ThermistorType> THERMISTOR_TYPE_DICTIONARY = new Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.ThermistorType>
        {
            {20040010, ThermistorType.Hyperbolic},
            {20040020, ThermistorType.Single}
        };
        /// <summary>
        /// Maps switch subtypes to the device's switch categories; it is looked up when a switch
        /// UUT is converted.
        /// </summary>
        public static readonly Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.SwitchCategory> SWITCH_CATEGORY_DICTIONARY = new Dictionary<int, Selbera.Comm.Devices.ATC.Task.Types.SwitchCategory>
        {
            {22000010, SwitchCategory.BattenType},
            {22000020, SwitchCategory.MutipleHoleGripingType},
            {22000030, SwitchCategory.ElectronicType},
            {22000040, SwitchCategory.SwitchWithCapillaryType}
        };
        #endregion

    }
}
