/*
 * Adapts a two-channel temperature acquisition instrument to the application's device interfaces
 * by forwarding each call to a DDTDevice communication object. Open builds that object from the
 * CommSettings chosen by InitializeCommunication, so communication must be initialized and then
 * opened before any command that touches the device. When SystemTestDevice.IsTestMode is set, most
 * members return fixed values without I/O. Channel work runs in a fixed order: GetChannelProfile
 * describes two channels, SetChannelProfile switches each one to RTD or thermocouple measurement,
 * and GetChannelData or GetReferencesData collect readings that GetMeasureValueWithDataFilter
 * reduces to one value per quantity. Device-level commands serialize on _lock, channel
 * configuration and reading serialize on locker, and ConvertSensorInfo maps sensor records
 * reported by the device into technical indicators.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using Cal2.Core;
using Cal2.Device.Base;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;
using Selbera.Drivers.DriverInstaller;
using Cal2.Device.Base.Attributes;
using Selbera.Domain;
using IInstallDriver = Cal2.Device.Interfaces.Base.IInstallDriver;
using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Device.P15
{
    /// <summary>
    /// Every member except CurrentDirection is implemented explicitly, so callers reach the
    /// behaviour through the interfaces. The class itself holds the connection, the selected
    /// acquisition rate and the channel-profile switch that those interfaces share.
    /// </summary>
    [ConfigurableDevice("6535")]
    public class DDTDevice_S : ISolutionDevice, IMultiChannelTemperatureCollector, IGetDataAcquisitionChannelProfile, ISetDataAcquisitionChannelProfile, IReadingMultiChannelData, IInnerColdJunctionCompensator, ISharingDevice,
                                IDataAcquisitionRate, ITemperatureReference, IInstallDriver, ITemperatureGauge,IChannelTemperatureSensor,IParallelReadingMultiChannelData,ICurrentCommutation
    {

        #region     构造函数

        /// <summary>
        /// Number of channels that GetChannelProfile reports and that GetReferencesData iterates.
        /// Channels are numbered from 1, so with the value 2 they are channels 1 and 2.
        /// </summary>
        private static int CHANNEL_COUNT = 2;

        /// <summary>
        /// Only wires the self-reference. No communication happens until InitializeCommunication
        /// and then Open are called.
        /// </summary>
        public DDTDevice_S()
        {
            ISolutionDeviceInterface = this;
            SerialPortConfig s = new SerialPortConfig();
        }

        #endregion


        #region 接口集合

        /// <summary>
        /// Explicit interface members cannot be called on the class type itself. This
        /// self-reference, typed as ISolutionDevice, is how the class reaches its own CommSettings,
        /// Enabled, IsASyncReceived and DeviceCommInstance implementations.
        /// </summary>
        ISolutionDevice ISolutionDeviceInterface;
        #region IInstallDriver 成员
        /// <summary>
        /// Created on first access to DriverInstaller and reused afterwards. Outside test mode,
        /// each IInstallDriver member except EnableAutoInstallDriver goes through it.
        /// </summary>
        private USBDriverInstaller _DriverInstaller;
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("DDT");
                return _DriverInstaller;
            }
        }
        #endregion

        /// <summary>
        /// Written through IDevice.CommSettings, normally by InitializeCommunication, and read by
        /// Open, which builds a fresh DDTDevice from it.
        /// </summary>
        private CommSettings _CommSettings;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        /// <summary>
        /// Set while DataReceived is subscribed; CommInstance_DataReceived ignores notifications
        /// while it is false.
        /// </summary>
        private bool _IsASyncReceived;
        /// <summary>
        /// True only while CommInstance_DataReceived runs its body, so a notification that arrives
        /// during that window returns early.
        /// </summary>
        private bool _IsHandlingAsyncMessage;
        private DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Serializes device-level commands: existence check, identity queries, reset, keyboard
        /// lock and single temperature reads. Channel configuration and channel reads use the
        /// separate locker instead.
        /// </summary>
        private object _lock = new object();
        #region ISolutionDevice 成员

        string ISolutionDevice.DeviceID
        {
            get { return "DDT"; }
        }

        /// <summary>
        /// Four modes, each handled by one branch of InitializeCommunication; USB is reported as
        /// the default.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.USB,CommunicationMode.Bluetooth,CommunicationMode.SerialPort,CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get
            {
                return _commModes;
            }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.USB; }
        }

        /// <summary>
        /// Outside test mode this dereferences the communication instance, so Open must already
        /// have created it.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;
                return (_DeviceCommInstance as BaseDevice).IsExist();
            }
        }

        /// <summary>
        /// Translates the generic configuration into the CommSettings subtype for the chosen mode
        /// and stores it for Open. A parse failure in any branch is logged and swallowed and leaves
        /// CommSettings as it was, so if it was never set, Open then throws
        /// MissingCommSettingException. A mode outside the four branches also leaves CommSettings
        /// unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            try
            {
                if (config.CommunicationMode == CommunicationMode.USB)
                {
                    // Vid and Pid are hexadecimal text, so "1A2B" becomes 0x1A2B (6699). A value
                    // above FFFF throws OverflowException, which the catch below logs.
                    ISolutionDeviceInterface.CommSettings = new UsbCommSettings(Convert.ToUInt16(config.Vid, 16), Convert.ToUInt16(config.Pid, 16), config.Location);
                }
                else if (config.CommunicationMode == CommunicationMode.SerialPort)
                {
                    // A supplied serial configuration replaces the stored one and is kept for
                    // later calls. When none is supplied, the last stored one (initially a default
                    // SerialPortConfig) provides baud rate, data bits, stop bits and parity.
                    if (config.SerialPortConfig != null)
                    {
                        _SerialPortConfig = config.SerialPortConfig;
                    }
                    ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                }
                else if (config.CommunicationMode == CommunicationMode.Bluetooth)
                {
                    // IsBLEDevice false selects the BLE work mode with no serial port. True
                    // selects BLED, which also takes config.BLEDSerialPort.
                    if (!config.IsBLEDevice)
                    {
                        // Colons are stripped and the rest is parsed as hex, so
                        // "01:23:45:67:89:AB" becomes 0x0123456789AB. A malformed address throws
                        // and is logged. The two identifier strings are passed through unchanged.
                        BLECommSettings blesetting = new BLECommSettings(UInt64.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), "af661820-d14a-4b21-90f8-54d58f8614f0", "1b6b9415-ff0d-47c2-9444-a5032f727b2d", config.AdvVersion);
                        blesetting.WorkMode = CommMode.BLE;
                        ISolutionDeviceInterface.CommSettings = blesetting;
                    }
                    else
                    {
                        BLEDCommSettings blesetting = new BLEDCommSettings(config.BLEDSerialPort, UInt64.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), "af661820-d14a-4b21-90f8-54d58f8614f0", "1b6b9415-ff0d-47c2-9444-a5032f727b2d", config.AdvVersion);
                        blesetting.WorkMode = CommMode.BLED;
                        ISolutionDeviceInterface.CommSettings = blesetting;
                    }
                }
                else if (config.CommunicationMode == CommunicationMode.Network)
                {
                    // IPAddress.Parse and int.Parse throw on malformed text, which the catch logs.
                    // The remaining constructor arguments are fixed values passed as they stand.
                    SocketCommSettings settings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
                    // Allows up to four connection retries for network links.
                    settings.MaxConnectRetryCount = 4;
                    ISolutionDeviceInterface.CommSettings = settings;
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// Rebuilds the communication instance on every call, so CommSettings changed since the
        /// last Open take effect.
        /// </summary>
        bool IDevice.Open()
        {
            if (SystemTestDevice.IsTestMode) return true;
            // Thrown before the try block, so this exception reaches the caller instead of turning
            // into a false result.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                // A live previous connection is closed first so it is not left open when its
                // reference is replaced.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new DDTDevice(_CommSettings);

                // Bluetooth links, in either BLE or BLED mode, get a receive idle timeout of 500
                // and a request timeout of 2000. Other modes keep whatever policy the new
                // DDTDevice starts with.
                if ((_DeviceCommInstance.CommInstance as IClient).Settings.WorkMode == CommMode.BLE || (_DeviceCommInstance.CommInstance as IClient).Settings.WorkMode == CommMode.BLED)
                {
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                    _DeviceCommInstance.Policy.RequestTimeOut = 2000;
                }

                // Two retries per request in normal use. GetChannelData and GetReferencesData
                // raise this to 3, and it stays at 3 until the next Open.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception e)
            {
                // Exceptions from construction or opening are logged and reported as false.
                Cal2Logger.Instance.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Closes the connection but keeps the instance, so Online can still read its Connected
        /// state and the next Open closes and replaces it.
        /// </summary>
        void IDevice.Close()
        {
            if (SystemTestDevice.IsTestMode) return;
            if (_DeviceCommInstance != null)
                (_DeviceCommInstance as BaseDevice).Close();
        }

        /// <summary>
        /// Disposes the underlying channel of the current instance; the DDTDevice reference itself
        /// is kept.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SystemTestDevice.IsTestMode) return;
            if (_DeviceCommInstance != null)
                (_DeviceCommInstance as BaseDevice).CommInstance.Dispose();
        }

        /// <summary>
        /// This device reports that it never acts as host for any device ID.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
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

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        string ISolutionDevice.GetDeviceCode()
        {

            lock (_lock)
            {
                // Test mode returns the first 8 characters of a newly generated GUID string, so
                // the code differs on every call.
                if (SystemTestDevice.IsTestMode) return Cal2Guid.GuidTo16String().Substring(0, 8);
                return _DeviceCommInstance.GetSN();
            }
        }

        bool IDevice.Online
        {
            get
            {
                if (SystemTestDevice.IsTestMode) return true;
                // False before the first Open has created an instance.
                if (_DeviceCommInstance == null) return false;
                return _DeviceCommInstance.Connected;
            }
        }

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

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is created on every read and nothing is added to it here, which
            // matches HasError always being false.
            get { return new DeviceErrorMessageCollection(1); }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }

        int IDevice.DeviceAddress
        {
            // Stays at 255, because SupportDeviceAddress is false and SetDeviceAddress does
            // nothing.
            get { return _DeviceAddress; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        bool IDevice.Enabled
        {
            // Requires Open to have created the communication instance before it is read or set.
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        /// <summary>
        /// Searches the interfaces this class implements, by the name of the given type, through
        /// reflection. A null type gives false, and so does a class or struct type, because only
        /// interfaces are searched.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == null)
                return false;
            else
                return this.GetType().GetInterface(type.Name) != null;
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return "TalnoRel";
                // The DPC2Base query returns a response object. Only a correct response yields its
                // text; otherwise an empty string is returned. Test mode returns a fixed name
                // without I/O.
                var rtn = (_DeviceCommInstance as DPC2Base).GetDevType();

                if (rtn.IsCorrect)
                {
                    return rtn.Result;

                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return "v1.0";
                // Same pattern as GetDeviceType: the version text on a correct response, an empty
                // string on failure.
                var rtn = (_DeviceCommInstance as DPC2Base).GetVersion();
                if (rtn.IsCorrect)
                {
                    return rtn.Result;

                }
                return string.Empty;
            }
        }

        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            return InitializeDevice(argument);
        }

        /// <summary>
        /// Virtual so a subclass can add setup. Here nothing is configured, and the result is true
        /// even when a temperature controller interface is requested.
        /// </summary>
        protected virtual bool InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.ContainInterface(typeof(ITemperatureController)))
            {
                //回路单元备用
            }

            return true;
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;
                // Locking maps to the Close keyboard state and unlocking to Open. The result is
                // true only when the device answers with a correct response.
                var rtn = (_DeviceCommInstance as DPC2Base).SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (rtn.IsCorrect)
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
        #endregion

        #region IDevice 成员

        void IDevice.OnBeforeClose()
        {
        }
        /// <summary>
        /// 注册异步数据接收处理
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing so that the first notification is not discarded
            // by the IsASyncReceived check.
            _IsASyncReceived = true;
            (ISolutionDeviceInterface.DeviceCommInstance.CommInstance as IClient).DataReceived += CommInstance_DataReceived;
        }

        /// <summary>
        /// Returns early unless the device is enabled, asynchronous receiving is registered and no
        /// other notification is being handled. The busy flag is cleared in finally, so an
        /// exception cannot leave later notifications blocked.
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
        /// 撤销异步数据接收处理
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {

            (ISolutionDeviceInterface.DeviceCommInstance.CommInstance as IClient).DataReceived -= CommInstance_DataReceived;
            // Unsubscribing happens before the flag is cleared, so a notification already in
            // flight still sees the flag as true.
            _IsASyncReceived = false;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode) return true;
                // True only when the device acknowledges the reset with a correct response.
                var rtn = (_DeviceCommInstance as DPC2Base).Reset();
                if (rtn.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 设置设备地址
        /// </summary>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        void ISolutionDevice.StartPostbackData()
        {
            // Takes the device lock without sending anything, so the call only waits for any
            // device command already in progress.
            lock (_lock)
            {
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            // Like StartPostbackData, this only waits on the device lock and sends nothing.
            lock (_lock)
            {
            }
        }
        #endregion

        #endregion

        #region 属性


        /// <summary>
        /// Guards channel configuration and channel reads. SetChannelProfile holds it while calling
        /// ChangeToMeasure_RTD and ChangeToMeasure_TC, which lock it again; this works because a C#
        /// lock is reentrant on the same thread.
        /// </summary>
        object locker = new object();

        /// <summary>
        /// Null until Open creates it, and replaced by every later Open.
        /// </summary>
        protected DDTDevice _DeviceCommInstance = null;

        /// <summary>
        /// Default serial settings, used until InitializeCommunication receives a SerialPortConfig.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("DDTDevice_S");
        /// <summary>
        /// Default 300, read and written through SyncReceiveInterval.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        private int _DeviceAddress = 255;
        string MemoryStr = string.Empty;

        #endregion

        #region IInstallDriver

        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            // Test mode reports the driver as installed without querying the installer.
            if (SystemTestDevice.IsTestMode) return USBDeviceStatus.Installed;
            return DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.EnableAutoInstallDriver
        {
            get { return true; }
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            if (SystemTestDevice.IsTestMode) return true;
            return DriverInstaller.AutoInstallDriver();
        }

        void IInstallDriver.ManualInstallDriver()
        {
            if (SystemTestDevice.IsTestMode) return;
            DriverInstaller.ManualInstallDriver();
        }
        #endregion

        #region ITemperatureGauge
        bool ITemperatureGauge.IsStandaloneDevice
        {
            get { return false; }
        }

        TemperatureRange ITemperatureGauge.GetTemperatureRange()
        {
            // No range is read from the device; TemperatureRange.Empty is returned on every call.
            return TemperatureRange.Empty;
        }

        Temperature ITemperatureGauge.GetTemperature()
        {
            lock (_lock)
            {
                // Test mode yields 20.6 ℃ without device I/O.
                if (SystemTestDevice.IsTestMode) return new Temperature(20.6, Unit.Parse("℃"));
                var rtn = _DeviceCommInstance.GetMeasureValue();
                if (rtn.IsCorrect)
                {
                    // The reading carries both an RTD and a TC result. The RTD value is returned
                    // when the device reports RTD as the measure item, otherwise the TC value,
                    // each with the unit the device reports.
                    return rtn.Result.RTDMeasureResult.DDTMeasureItem == DDTMeasureItem.RTD ? new Temperature(rtn.Result.RTDMeasureResult.TempValueAndUnit.Value, rtn.Result.RTDMeasureResult.TempValueAndUnit.Unit) : new Temperature(rtn.Result.TCMeasureResult.ValueAndUnit.Value, rtn.Result.TCMeasureResult.ValueAndUnit.Unit);

                }
                // A failed response yields null rather than an exception.
                return null;
            }
        }

        bool ITemperatureGauge.SetTemperatureUnit(Unit unit)
        {
            // Accepts any unit without sending a command; readings keep the unit the device
            // reports.
            return true;
        }

        #endregion

        #region IMultiChannelTemperatureCollector

        bool IGetDataAcquisitionChannelProfile.FixedChannelProfile
        {
            // Reports the profile as fixed; GetChannelProfile builds the same layout on every
            // call.
            get { return true; }
        }

        /// <summary>
        /// DDT的通道配置 暂时锁死
        /// </summary>
        /// <returns></returns>
        List<DataAcquisitionBoardInfo> IGetDataAcquisitionChannelProfile.GetChannelProfile()
        {
            // A new list is built on every call, so callers may modify the result freely.
            List<DataAcquisitionBoardInfo> schannel = new List<DataAcquisitionBoardInfo>();
            // A single standalone board, created with a null first argument; its description is
            // the name of its board type.
            DataAcquisitionBoardInfo sBoard = new DataAcquisitionBoardInfo(null, "DDT602", DataAcquisitionBoardType.Standalone);
            sBoard.Channels = new ObservableCollection<DataAcquisitionChannelInfo>();
            sBoard.Describtion = sBoard.BoardType.Name;
            schannel.Add(sBoard);
            for (int m = 0; m < CHANNEL_COUNT; m++)
            {
                // Channel numbers start at 1, matching the DDTChannelNameHelper lookups and the
                // 1..CHANNEL_COUNT loop in GetReferencesData.
                DataAcquisitionChannelInfo channel = new DataAcquisitionChannelInfo(sBoard, m + 1);
                // Every channel offers automatic cold-junction compensation, auto-range TC and RTD
                // measurement, and 2- or 4-wire RTD connection.
                channel.HasAutoColdJunctionCompensation = true;
                channel.MeasuringCapabilitys = new List<MeasuringGearBase>();
                channel.MeasuringCapabilitys.Add(TCMeasuringGear.AutoRange);
                channel.MeasuringCapabilitys.Add(RTDMeasuringGear.AutoRange);
                channel.WireCapabilitys = new List<RTDWireType>();
                channel.WireCapabilitys.Add(RTDWireType.Wire2);
                channel.WireCapabilitys.Add(RTDWireType.Wire4);
                sBoard.Channels.Add(channel);
            }
            return schannel;
        }
        #endregion

        #region ISetDataAcquisitionChannelProfile(设置通道配置)
        /// <summary>
        /// Applies each profile's measuring item to the device one channel at a time and returns
        /// true only if every channel it applied succeeded. When IsSetChannelProfile is false it
        /// returns true without touching the device, and a null or empty list returns false.
        /// Profiles whose item is neither RTD nor TC are skipped, so a list of only such items
        /// returns true, because All over an empty list is true.
        /// </summary>
        bool ISetDataAcquisitionChannelProfile.SetChannelProfile(List<DataAcquisitionChannelInfoBase> channelProfiles, bool isCloseOtherChannel)
        {
            if (SystemTestDevice.IsTestMode) return true;
            lock (locker)
            {
                if (!_IsSetChannelProfile)
                    return true;

                if (channelProfiles == null || channelProfiles.Count == 0)
                    return false;

                List<bool> isCorrect = new List<bool>();
                // The typed foreach casts each element, so an element that is not a
                // DataAcquisitionChannelInfo throws InvalidCastException out of this method.
                foreach (DataAcquisitionChannelInfo channel in channelProfiles)
                {
                    if (channel.MeasuringItem is RTDMeasuringGear)
                    {
                        isCorrect.Add(ChangeToMeasure_RTD(channel));
                    }
                    else if (channel.MeasuringItem is TCMeasuringGear)
                    {
                        isCorrect.Add(ChangeToMeasure_TC(channel));
                    }

                }

                return isCorrect.All(t => t);
            }
        }

        bool ISetDataAcquisitionChannelProfile.IsNeedLockDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Only the channel number is taken from the profile; resolution 3, the ohm unit and sensor
        /// type Res3 are fixed. A null channel returns false.
        /// </summary>
        private bool ChangeToMeasure_RTD(DataAcquisitionChannelInfoBase channel)
        {
            if (SystemTestDevice.IsTestMode) return true;
            lock (locker)
            {
                if (channel != null)
                {
                    // Maps the channel number from the profile to the device channel name that the
                    // command expects.
                    DDTChannelName DDTChannelName = DDTChannelNameHelper.GetChannelWithCHNumber(channel.ChannelNumber);
                    // RTD配置
                    RTDConfig config = new RTDConfig();
                    config.Resolution = 3;
                    config.RTDUnit = Unit.Parse("Ω");
                    config.RTDSensorType = RTDSensorType.Res3;

                    iResponse rtn = new iResponse<bool>();
                    rtn = _DeviceCommInstance.ChangeToMeasure_RTD(DDTChannelName, config);
                    if (rtn.IsCorrect)
                        return true;
                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Builds a thermocouple configuration from the profile's text fields and cold-junction
        /// settings and sends it. A null channel returns false.
        /// </summary>
        private bool ChangeToMeasure_TC(DataAcquisitionChannelInfoBase channel)
        {
            if (SystemTestDevice.IsTestMode) return true;
            lock (locker)
            {
                if (channel != null)
                {
                    TCSensorType type;
                    // InstrumentInfo3 is parsed case-insensitively as the thermocouple type, so
                    // "k" and "K" both give K. A null or unparsable value falls back to K.
                    if (!Enum.TryParse(channel.InstrumentInfo3, true, out type))
                    {
                        type = TCSensorType.K;
                    }

                    string str_Unit = channel.InstrumentInfo4;

                    // A null or empty InstrumentInfo4 means ℃; any other text goes to Unit.Parse.
                    if (string.IsNullOrEmpty(str_Unit))
                        str_Unit = "℃";
                    DDTChannelName DDTChannelName = DDTChannelNameHelper.GetChannelWithCHNumber(channel.ChannelNumber);
                    // TC配置
                    TCConfig config = new TCConfig();
                    config.Resolution = 3;
                    config.TCUnit = Unit.Parse(str_Unit);
                    config.TCSensorType = type;
                    // Translates between the two CJCType enums with matching member names. Any
                    // other value leaves the CJCType that the new TCConfig already has.
                    switch (channel.CJCType)
                    {
                        case Selbera.Comm.Data.Common.CJCType.Built:
                            config.CJCType = Selbera.Comm.Devices.DPC2.CJCType.Built;
                            break;
                        case Selbera.Comm.Data.Common.CJCType.Fixed:
                            config.CJCType = Selbera.Comm.Devices.DPC2.CJCType.Fixed;
                            break;
                        case Selbera.Comm.Data.Common.CJCType.External:
                            config.CJCType = Selbera.Comm.Devices.DPC2.CJCType.External;
                            break;
                    }
                    // The fixed cold-junction value is copied whatever CJC type is selected.
                    config.CJCValue = channel.CJCFixedValue;
                    iResponse rtn = new iResponse<bool>();
                    rtn = _DeviceCommInstance.ChangeToMeasure_TC(DDTChannelName, config);
                    if (rtn.IsCorrect)
                        return true;
                    return false;
                }

                return false;
            }

        }
        #endregion

        #region IReadingMultiChannelData


        CommResponse IReadingMultiChannelData.ScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            // Reports success without device I/O; each channel is read directly in GetChannelData.
            return new CommResponse(true);
        }

        CommResponse IReadingMultiChannelData.ReScanChannel(DataAcquisitionChannelInfoBase channel)
        {
            return new CommResponse(true);
        }

        void IReadingMultiChannelData.WaitingForDataReady(DataAcquisitionChannelInfoBase channel)
        {
            // Channels whose instrument is a TemperatureSwitchInfo wait a fixed 500 ms. Others
            // wait according to the acquisition rate: 2000 ms at Slow, 1000 ms at
            // MediumUnableFilter, 100 ms otherwise.
            if (channel.Instrument is TemperatureSwitchInfo)
            {
                Thread.Sleep(500);
            }
            else
            {
                Thread.Sleep(GetDelayTimeByRate());
            }

        }

        /// <summary>
        /// Reads one channel repeatedly until channel.Times temperature samples are collected, then
        /// filters temperature, electrical value and cold-junction temperature separately into one
        /// DataAcquisitionChannelData. Test mode returns a new, unfilled result. Null is returned
        /// after too many consecutive failures or on any exception, which is logged; analysis is
        /// always a newly created object that this method does not fill.
        /// </summary>
        DataAcquisitionChannelData IReadingMultiChannelData.GetChannelData(DataAcquisitionChannelInfoBase channel, out DataAcquistionChannelDataAnalysis analysis)
        {
            if (SystemTestDevice.IsTestMode)
            {
                analysis = new DataAcquistionChannelDataAnalysis();
                return new DataAcquisitionChannelData();
            }
            lock (locker)
            {
                analysis = new DataAcquistionChannelDataAnalysis();
                try
                {
                    // A profile of another type gives null here, and the MeasuringItem access
                    // below then throws; the catch turns that into a logged null result.
                    DataAcquisitionChannelInfo myChannel = channel as DataAcquisitionChannelInfo;
                    DataAcquisitionChannelData channelData = new DataAcquisitionChannelData();
                    channelData.ChannelInfo = myChannel;
                    DDTChannelName ddtChannelName = DDTChannelNameHelper.GetChannelWithCHNumber(channel.ChannelNumber);
                    List<double> tValues = new List<double>();
                    Unit tUnit = Unit.unknown;

                    List<double> aValues = new List<double>();
                    Unit aUnit = Unit.unknown;

                    List<double> cjcValues = new List<double>();
                    Unit cjcUnit = Unit.unknown;
                    // Raises per-request retries inside the communication instance; the setting
                    // persists after this method returns.
                    _DeviceCommInstance.RetryCount = 3;
                    int retryCount = 0;
                    // Because this is a do-while, at least one read is attempted even when Times
                    // is zero or one. Each pass waits before reading, so five samples at the Slow
                    // rate spend at least 10 s sleeping.
                    do
                    {
                        if (myChannel.MeasuringItem is RTDMeasuringGear)
                        {
                            (this as IReadingMultiChannelData).WaitingForDataReady(channel);
                            iResponse<RTDValue> result = _DeviceCommInstance.GetRTDMeasureValue(ddtChannelName);

                            if (!result.IsCorrect)
                            {
                                // Consecutive failures are counted, and any success resets the
                                // count. The first three failures retry and the fourth returns
                                // null: fail, fail, success, fail keeps going, while four failures
                                // in a row end the read.
                                if (++retryCount > 3)
                                    return null;
                            }
                            else
                            {
                                // RTD results supply a temperature and an electrical value only;
                                // cjcValues stays empty, so CJCTemperature is left unset for RTD
                                // channels.
                                retryCount = 0;
                                tUnit = result.Result.Unit;
                                tValues.Add(result.Result.Temperature);

                                aUnit = result.Result.ElectricUnit;
                                aValues.Add(result.Result.ElectricValue);
                            }
                        }
                        else if (myChannel.MeasuringItem is TCMeasuringGear)
                        {
                            (this as IReadingMultiChannelData).WaitingForDataReady(channel);
                            iResponse<TCValue> result = _DeviceCommInstance.GetTCMeasureValue(ddtChannelName);
                            if (!result.IsCorrect)
                            {
                                if (++retryCount > 3)
                                    return null;
                            }
                            else
                            {
                                // TC results additionally supply the cold-junction temperature and
                                // its unit for each sample.
                                retryCount = 0;
                                tUnit = result.Result.Unit;
                                tValues.Add(result.Result.Temperature);

                                aUnit = result.Result.ElectricUnit;
                                aValues.Add(result.Result.ElectricValue);

                                cjcUnit = result.Result.CJCUnit;
                                cjcValues.Add(result.Result.CJCValue);
                            }
                        }
                        else
                        {
                            // A measuring item that is neither RTD nor TC ends the loop with no
                            // samples, so the returned data carries only ChannelInfo.
                            break;
                        }

                    } while (tValues.Count < channel.Times);


                    if (tValues.Count > 0)
                    {
                        // Units come from the last successful sample. A NaN or infinite filtered
                        // value leaves the field unset instead of storing it.
                        double temp = GetMeasureValueWithDataFilter(channelData.ChannelInfo, tValues);
                        if (!Double.IsNaN(temp) && !Double.IsInfinity(temp))
                        {
                            channelData.ChannelTemperature = new Temperature(temp, tUnit);
                        }
                    }


                    if (aValues.Count > 0)
                    {
                        double electric = GetMeasureValueWithDataFilter(channelData.ChannelInfo, aValues);
                        if (!Double.IsNaN(electric) && !Double.IsInfinity(electric))
                        {
                            channelData.ChannelData = PhysicalQuantity.CreateRightInstance(electric, aUnit);
                        }
                    }


                    if (cjcValues.Count > 0)
                    {
                        double electric = GetMeasureValueWithDataFilter(channelData.ChannelInfo, cjcValues);
                        if (!Double.IsNaN(electric) && !Double.IsInfinity(electric))
                        {
                            channelData.CJCTemperature = new Temperature(electric, cjcUnit);
                        }
                    }

                    return channelData;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return null;
            }
        }



        DataAcquisitionChannelData IReadingMultiChannelData.GetSwitchChannelData(DataAcquisitionChannelInfoBase channel)
        {
            // Returns null without device I/O.
            return null;
        }

        /// <summary>
        /// Reduces samples to one value. Null or empty input gives NaN, which callers treat as no
        /// reading. With no filter method the plain mean is used, so 20.10 and 20.30 give 20.20;
        /// otherwise a DataFilter sized by channel.Times, with the channel's method and extremum
        /// setting, produces the value.
        /// </summary>
        private double GetMeasureValueWithDataFilter(DataAcquisitionChannelInfoBase channel, List<double> values)
        {
            if (values == null || values.Count == 0) return double.NaN;
            if (channel.DataFilterMethod == DataCollectorFilteringMethod.None)
            {
                return values.Average();
            }
            DataFilter filter = new DataFilter((int)channel.Times, channel.DataFilterMethod, channel.LeaveOutExtremums);
            filter.AddRange(values.ToArray());
            return filter.GetValue();
        }

        #endregion

        #region IDataAcquisitionRate

        List<DataAcquisitionRate> IDataAcquisitionRate.ConfigurableRates
        {
            get { return _MyRates; }
        }

        /// <summary>
        /// The three selectable rates; SetPresentRate does not check its argument against this
        /// list.
        /// </summary>
        List<DataAcquisitionRate> _MyRates = new List<DataAcquisitionRate> { DataAcquisitionRate.Slow, DataAcquisitionRate.MediumUnableFilter, DataAcquisitionRate.Fast };

        DataAcquisitionRate IDataAcquisitionRate.PresentDataAcquisitionRate
        {
            get { return _PresentRate; }
        }

        /// <summary>
        /// The initial rate, which gives an integration time of 1000 and a 1000 ms wait per read
        /// until it is changed.
        /// </summary>
        DataAcquisitionRate _PresentRate = DataAcquisitionRate.MediumUnableFilter;

        void IDataAcquisitionRate.SetPresentRate(DataAcquisitionRate rate)
        {
            // Any rate is stored, including one missing from ConfigurableRates; such a rate falls
            // into the fast branches below.
            _PresentRate = rate;
        }

        int IDataAcquisitionRate.GetIntegrationTimeMilliseconds()
        {
            // Slow maps to 3000, MediumUnableFilter to 1000, and every other rate to 500.
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 3000;
            }
            else if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
            {
                return 1000;
            }
            else
                return 500;
        }

        /// <summary>
        /// Milliseconds that WaitingForDataReady sleeps before each read: 2000 at Slow, 1000 at
        /// MediumUnableFilter, 100 for every other rate.
        /// </summary>
        private int GetDelayTimeByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
            {
                return 2000;
            }
            else if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
            {
                return 1000;
            }
            else
                return 100;
        }

        #endregion

        #region IChannelTemperatureSensor 成员
        /// <summary>
        /// 主动设置通道配置
        /// </summary>
        bool _IsSetChannelProfile = true;
        /// <summary>
        /// When false, SetChannelProfile reports success without configuring the device, leaving
        /// the channels as they are.
        /// </summary>
        bool IChannelTemperatureSensor.IsSetChannelProfile
        {
            get
            {
                return _IsSetChannelProfile;
            }
            set
            {
                _IsSetChannelProfile = value;
            }
        }

        /// <summary>
        /// Asks for the channel sensor information first and falls back to the smart-sensor query
        /// when that response is not correct. Returns null when both fail, and also in test mode.
        /// </summary>
        List<TemperatureSensorInfo> IChannelTemperatureSensor.GetTemperatureSensorInfo()
        {
            if (SystemTestDevice.IsTestMode)
                return null;
            var rtn = _DeviceCommInstance.GetChannelSensorInfo();
            if (rtn.IsCorrect)
            {
                return ConvertSensorInfos(rtn.Result);
            }
            else
            {
                rtn = _DeviceCommInstance.GetChannelSmartSensorInfo();
                if (rtn.IsCorrect)
                {
                    return ConvertSensorInfos(rtn.Result);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Converts each record and drops the ones ConvertSensorInfo rejects, so the result can be
        /// shorter than the input. A null list throws from the foreach.
        /// </summary>
        public static List<TemperatureSensorInfo> ConvertSensorInfos(List<TemperatureSensorInfoData> xmasSensors)
        {
            List<TemperatureSensorInfo> cal2Sensors = new List<TemperatureSensorInfo>();
            foreach (var v in xmasSensors)
            {
                var tSenosr = ConvertSensorInfo(v);
                if (tSenosr == null) continue;
                cal2Sensors.Add(tSenosr);
            }
            return cal2Sensors;
        }

        /// <summary>
        /// Copies the common fields, then builds a technical indicator from the typed sensor data
        /// in Base64Data, which must be a TCSStandardSensor, TCBStandardSensor, SPRTSensor or
        /// RTDCVDSensor. Any other type, too few coefficients or an exception while copying them
        /// returns null.
        /// </summary>
        public static TemperatureSensorInfo ConvertSensorInfo(TemperatureSensorInfoData xmasSensor)
        {
            TemperatureSensorInfo cal2Sennsor = new TemperatureSensorInfo();
            var sensorinfo = xmasSensor.Base64Data;

            cal2Sennsor.ChannelName = xmasSensor.ChannelName;
            cal2Sennsor.CalDate = sensorinfo.CalibrateDate;
            cal2Sennsor.DueDate = sensorinfo.NextCalDate;
            cal2Sennsor.SerialNumber = xmasSensor.SerialNumber;
            cal2Sennsor.Name = xmasSensor.Name;
            Guid deviceGuid = new Guid();
            // An ID that parses as a GUID is stored in the 32-digit, hyphen-free N format;
            // otherwise Id is not assigned here.
            if (Guid.TryParse(xmasSensor.ID, out deviceGuid))
            {
                cal2Sennsor.Id = deviceGuid.ToString("N");
            }
            if (sensorinfo is TCSStandardSensor)
            {
                TCSStandardSensor TCSsensor = sensorinfo as TCSStandardSensor;
                var TechnicalIndicator = new STCTechnicalIndicator();
                // NotStandard parameters are rejected before any coefficient is read.
                if (TCSsensor.ParamType == StandardTCType.NotStandard) return null;
                try
                {
                    var temps = TCSsensor.SensorParameter.ToList();
                    // Coefficients are read by position: indexes 0 and 2 always, and index 1 into
                    // Aluminum for TCS1 or into Antimony for any other type, with the unused one
                    // set to 0. Fewer than three entries throws, and the catch returns null.
                    TechnicalIndicator.Zinc = temps[0].Value;
                    TechnicalIndicator.Aluminum = TCSsensor.ParamType == StandardTCType.TCS1 ? temps[1].Value : 0;
                    TechnicalIndicator.Antimony = TCSsensor.ParamType == StandardTCType.TCS1 ? 0 : temps[1].Value;
                    TechnicalIndicator.Copper = temps[2].Value;

                }
                catch
                {
                    return null;
                }
                // Range and unit come from the shared record fields for every sensor type, and
                // Name is then replaced by the typed sensor's own name.
                TechnicalIndicator.Range = new TemperatureRange(sensorinfo.TMin, sensorinfo.TMax, Unit.Parse(sensorinfo.TemperatureUnitId));
                TechnicalIndicator.InterfaceID = typeof(ISThermocouple).Name;
                cal2Sennsor.TechnicalIndicator = TechnicalIndicator;
                cal2Sennsor.TechnicalIndicator.IsSmartSensor = sensorinfo.IsReadOnly;
                cal2Sennsor.Name = TCSsensor.Name;
                return cal2Sennsor;
            }
            else if (sensorinfo is TCBStandardSensor)
            {
                TCBStandardSensor TCBSensor = sensorinfo as TCBStandardSensor;
                var TechnicalIndicator = new BTCTechnicalIndicator();
                try
                {
                    var temps = TCBSensor.SensorParameter.ToList();
                    // Five positional coefficients are required; fewer throws and yields null.
                    TechnicalIndicator.C1100 = temps[0].Value;
                    TechnicalIndicator.C1200 = temps[1].Value;
                    TechnicalIndicator.C1300 = temps[2].Value;
                    TechnicalIndicator.C1400 = temps[3].Value;
                    TechnicalIndicator.C1500 = temps[4].Value;
                }
                catch
                {
                    return null;
                }
                TechnicalIndicator.Range = new TemperatureRange(sensorinfo.TMin, sensorinfo.TMax, Unit.Parse(sensorinfo.TemperatureUnitId));
                TechnicalIndicator.InterfaceID = typeof(ISThermocouple).Name;
                cal2Sennsor.TechnicalIndicator = TechnicalIndicator;
                cal2Sennsor.TechnicalIndicator.IsSmartSensor = sensorinfo.IsReadOnly;
                cal2Sennsor.Name = TCBSensor.Name;
                return cal2Sennsor;
            }
            else if (sensorinfo is SPRTSensor)
            {
                SPRTSensor SPRTsensor = sensorinfo as SPRTSensor;
                var TechnicalIndicator = new SPRTTechnicalIndicator();
                try
                {
                    TechnicalIndicator.a = SPRTsensor.a;
                    TechnicalIndicator.a4 = SPRTsensor.a4;
                    TechnicalIndicator.b = SPRTsensor.b;
                    TechnicalIndicator.b4 = SPRTsensor.b4;
                    TechnicalIndicator.c = SPRTsensor.c;
                    TechnicalIndicator.d = SPRTsensor.d;
                    TechnicalIndicator.Rtp = SPRTsensor.Rtp;
                    TechnicalIndicator.W660_323 = SPRTsensor.W660_323;

                    // The low- and high-range types are converted by name through ToString and
                    // TryParse. A name with no match, or a parsed value that is not defined in the
                    // target enum, leaves None.
                    TechnicalIndicator.LRType = SPRT_LR_Type.None;
                    SPRT_LR_Type sPRT_LR_Type;
                    if (Enum.TryParse<SPRT_LR_Type>(SPRTsensor.LRType.ToString(), out sPRT_LR_Type))
                    {
                        if (Enum.IsDefined(typeof(SPRT_LR_Type), sPRT_LR_Type))
                            TechnicalIndicator.LRType = sPRT_LR_Type;
                    }
                    TechnicalIndicator.HRType = SPRT_HR_Type.None;
                    SPRT_HR_Type type;
                    if (Enum.TryParse<SPRT_HR_Type>(SPRTsensor.HRType.ToString(), out type))
                    {
                        if (Enum.IsDefined(typeof(SPRT_HR_Type), type))
                            TechnicalIndicator.HRType = type;
                    }
                }
                catch
                {
                    return null;
                }
                TechnicalIndicator.Range = new TemperatureRange(sensorinfo.TMin, sensorinfo.TMax, Unit.Parse(sensorinfo.TemperatureUnitId));
                // SPRT and CVD sensors are tagged with the platinum-resistance and CVD interface
                // names, while both thermocouple kinds use the thermocouple interface name.
                TechnicalIndicator.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                cal2Sennsor.TechnicalIndicator = TechnicalIndicator;
                cal2Sennsor.TechnicalIndicator.IsSmartSensor = sensorinfo.IsReadOnly;
                cal2Sennsor.Name = SPRTsensor.Name;
                return cal2Sennsor;
            }
            else if (sensorinfo is RTDCVDSensor)
            {
                RTDCVDSensor RTDCVDsensor = sensorinfo as RTDCVDSensor;
                var TechnicalIndicator = new RTDTechnicalIndicator();
                try
                {
                    TechnicalIndicator.R0 = RTDCVDsensor.R0;
                    TechnicalIndicator.a = RTDCVDsensor.A;
                    TechnicalIndicator.b = RTDCVDsensor.B;
                    TechnicalIndicator.c = RTDCVDsensor.C;
                }
                catch
                {
                    return null;
                }
                TechnicalIndicator.Range = new TemperatureRange(sensorinfo.TMin, sensorinfo.TMax, Unit.Parse(sensorinfo.TemperatureUnitId));
                TechnicalIndicator.InterfaceID = typeof(ICVDSensor).Name;
                cal2Sennsor.TechnicalIndicator = TechnicalIndicator;
                cal2Sennsor.TechnicalIndicator.IsSmartSensor = sensorinfo.IsReadOnly;
                cal2Sennsor.Name = RTDCVDsensor.Name;
                return cal2Sennsor;
            }
            else
            {
                // Unrecognized sensor types yield null and are dropped by ConvertSensorInfos.
                return null;
            }
        }

        #endregion

        #region IParallelReadingMultiChannelData
        /// <summary>
        /// Reads all channels with one device request and distributes the values to the requested
        /// channel profiles, filtering each quantity per channel the same way as GetChannelData.
        /// Returns null after four failed requests in a row, or on any exception, which is logged;
        /// a null channel list throws inside the try and ends the same way.
        /// </summary>
        List<DataAcquisitionChannelData> IParallelReadingMultiChannelData.GetReferencesData(List<DataAcquisitionChannelInfoBase> channels, out DataAcquistionChannelDataAnalysis analysis)
        {
            lock (locker)
            {
                analysis = new DataAcquistionChannelDataAnalysis();
                try
                {
                    List<DataAcquisitionChannelData> channelData = new List<DataAcquisitionChannelData>();
                    foreach (var item in channels)
                    {
                        DataAcquisitionChannelInfo chinfo = item as DataAcquisitionChannelInfo;
                        // Only DataAcquisitionChannelInfo profiles get an output entry; other
                        // profiles are left out of the result.
                        if (chinfo == null) continue;
                        channelData.Add(new DataAcquisitionChannelData { ChannelInfo = chinfo });
                    }

                    List<ChannelValue> values = new List<ChannelValue>();

                    List<double> tValues = new List<double>();
                    Unit tUnit = Unit.unknown;

                    List<double> aValues = new List<double>();
                    Unit aUnit = Unit.unknown;

                    List<double> cjcValues = new List<double>();
                    Unit cjcUnit = Unit.unknown;

                    _DeviceCommInstance.RetryCount = 3;
                    int retryCount = 0;
                    // Retries immediately without waiting: the first three failures repeat the
                    // request and the fourth returns null. A success copies all returned values
                    // and ends the loop.
                    while (true)
                    {


                        var result = _DeviceCommInstance.GetAllChannelsData();
                        if (!result.IsCorrect)
                        {
                            if (++retryCount > 3)
                                return null;
                        }
                        else
                        {
                            var mvalues = result.Result;
                            foreach (var t in mvalues)
                            {
                                values.Add(t);
                            }
                            break;
                        }
                    }
                    for (int i = 1; i <= CHANNEL_COUNT; i++)
                    {
                        // The lists are cleared per channel so samples never carry over between
                        // channels. Units may keep the previous channel's value, but they are used
                        // only when samples exist.
                        tValues.Clear();
                        aValues.Clear();
                        cjcValues.Clear();

                        // Thermocouple entries take precedence: if channel i has any TC value, its
                        // RTD entries are ignored. Each matching entry adds one sample, so several
                        // entries for one channel are filtered together.
                        var tsecs = values.Where(t => t.ChannelNo == i && t.IsTC);
                        if (tsecs != null && tsecs.Count() != 0)
                        {
                            foreach (var tc in tsecs)
                            {
                                tUnit = tc.Unit;
                                tValues.Add(tc.Temperature);

                                aUnit = tc.ElectricUnit;
                                aValues.Add(tc.ElectricValue);

                                cjcUnit = tc.CJCUnit;
                                cjcValues.Add(tc.CJCValue);
                            }
                        }
                        else
                        {
                            // RTD entries carry no cold-junction value, so CJCTemperature stays
                            // unset for these channels.
                            tsecs = values.Where(t => t.ChannelNo == i && !t.IsTC);
                            if (tsecs != null && tsecs.Count() != 0)
                            {
                                foreach (var rtd in tsecs)
                                {
                                    tUnit = rtd.Unit;
                                    tValues.Add(rtd.Temperature);

                                    aUnit = rtd.ElectricUnit;
                                    aValues.Add(rtd.ElectricValue);
                                }
                            }

                        }

                        // This can be null when the caller passed no profile for channel i. That
                        // channel is then skipped.
                        var key = channelData.Where(t => t.ChannelInfo.ChannelNumber == i).FirstOrDefault();
                        if (key == null) continue;

                        //读出了数据
                        if (tValues.Count > 0)
                        {
                            // Same reduction as GetChannelData: a NaN or infinite result leaves
                            // the field unset.
                            double temp = GetMeasureValueWithDataFilter(key.ChannelInfo, tValues);
                            if (!Double.IsNaN(temp) && !Double.IsInfinity(temp))
                            {
                                key.ChannelTemperature = new Temperature(temp, tUnit);
                            }
                        }


                        if (aValues.Count > 0)
                        {
                            double electric = GetMeasureValueWithDataFilter(key.ChannelInfo, aValues);
                            if (!Double.IsNaN(electric) && !Double.IsInfinity(electric))
                            {
                                key.ChannelData = PhysicalQuantity.CreateRightInstance(electric, aUnit);
                            }
                        }


                        if (cjcValues.Count > 0)
                        {
                            double temp = GetMeasureValueWithDataFilter(key.ChannelInfo, cjcValues);
                            if (!Double.IsNaN(temp) && !Double.IsInfinity(temp))
                            {
                                key.CJCTemperature = new Temperature(temp, cjcUnit);
                            }
                        }
                    }
                    // Every entry built above is returned, including entries for channel numbers
                    // outside 1..CHANNEL_COUNT or with no samples, which carry only ChannelInfo.
                    return channelData;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                return null;
            }
        }
        #endregion

        #region ICurrentCommutation 成员
        /// <summary>
        /// 是否有硬件电流换相功能
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            // Reports hardware commutation while IsSupportCurrentCommutationCommand is false, so
            // no commutation command is sent; both CurrentCommunicate overloads return true
            // without device I/O.
            get { return true; }
        }

        /// <summary>
        /// 默认电流换相延迟时间
        /// </summary>
        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            // Fixed default delay of 200, returned on every call without querying the device.
            get { return 200; }
        }
        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return false; }
        }
        /// <summary>
        /// Public rather than explicit, and always Unknown because the direction is never read from
        /// the device.
        /// </summary>
        public DirectionOfCurrent CurrentDirection
        {
            get { return DirectionOfCurrent.Unknown; }
        }

        bool ICurrentCommutation.CurrentCommunicate()
        {
            return true;
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            return true;
        }

        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(ISolutionDevice multimeter)
        {
            // Declares no multimeter compatible, whatever device is passed.
            return false;
        }

        #endregion
    }
}
