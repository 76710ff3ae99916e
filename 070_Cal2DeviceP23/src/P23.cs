/*
 * Adapts a pressure calibrator's communication object to the host framework's device interfaces.
 * Identity, version, keyboard-lock and restart requests go straight to the communication instance
 * under one shared lock, and the result is reduced to a string or a bool. InitializeCommunication
 * turns a communication configuration into the settings exposed through CommSettings.
 * InitializeDevice reads the firmware version and compares it with three version thresholds to
 * decide which range-selection commands to use. It then switches the instrument to a pressure
 * module whose range covers the requested test range. Every query dereferences the communication
 * instance, so it must be assigned before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using CommonDomain = Selbera.Domain;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;
using Selbera.Domain.Mechanics;
using Cal2.MetrologyBase;
using Selbera.Comm.Devices.APC2;
using Cal2.Device.Interfaces.Base;
using Selbera.Comm.Devices.APC2.Data;
using Cal2.Device.Interfaces.Others;
using Selbera.Drivers.DriverInstaller;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Device.P23
{
    /// <summary>
    /// APC2压力校准器
    /// </summary>
    [ConfigurableDevice("5000")]
    public partial class P23 : MultimeterBase, IPressureSource, ISolutionDevice, IDevice, IDisposable, IPressureController, IPressureGauge, IMultiPressureRange, ITapper, IHARTTransmitter, IFieldbusTransmitter, IGetInnerPressureModuleInfo, IGetMultipleExternalPressureModuleInfo, IPressureSwitchAutoMeasure, IProfibusTransmitter, IPressureControlRate, IManualSwitchControlPressureModule, IMultiControlModuleOrRange, ICalibratorTask, IMultimeter, I24VPower, IMultimeterWithLoopPower, IMultiSource, IMeasuringCapability, IInstallDriver, ICalibrationTaskCapability, IHartProcessValue, IProfibusProcessValue, IHartTransmitterRemoteComm, IPressureTransmitterAdditionalPowerSupply, IPressureBlowdown, IWaitZero, IDriveCPS
    {
        /// <summary>
        /// The communication object that every device query and command goes through. It starts as
        /// null, so IsExist, GetDeviceCode, Online and the other pass-through members need it
        /// assigned before they are called.
        /// </summary>
        private Selbera.Comm.Devices.APC2LiquidDevice _DeviceCommInstance = null;
        /// <summary>
        /// Holds this same object typed as the interface, so explicitly implemented members such as
        /// the CommSettings setter used in InitializeCommunication can be reached without a cast.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private PressureChannelType _PressureChannelType = PressureChannelType.Unknown;
        private bool _IsHandlingAsyncMessage;
        private Cal2.MetrologyBase.PressureRange[] _ControllerRanges;
        private List<MeasuringGearBase> _SupportMeasureingGearList;
        private double _rangeDown;
        private double _rangeUp;
        public string FolderID;
        /// <summary>
        /// Control mode read from the instrument during InitializeDevice, but only when the
        /// firmware reaches the multiple-control-mode threshold; otherwise it keeps its default
        /// value.
        /// </summary>
        private Selbera.Comm.Devices.APC2.ControlMode InitialControlMode = default(Selbera.Comm.Devices.APC2.ControlMode);
        /// <summary>
        /// Firmware version threshold. InitializeDevice enables the matching feature flag when the
        /// instrument's version is equal to or above it; the other two thresholds below work the
        /// same way.
        /// </summary>
        private string supplyRemoteModeVersion = "1.0.0.10";
        private string supplyMultiRangeVersion = "1.1.0.38";
        /// <summary>
        /// Set from the initialization argument's SwitchType in both InitializeDevice and
        /// IsMeetTestRequirements, stored as the enum's integer value.
        /// </summary>
        private int switchType = 0;
        private string supplyMultipleControlModeVersion = "1.1.0.56";
        private string MemoryStr = string.Empty;
        private Cal2.MetrologyBase.PressureRange _RatedRange = null;
        private Cal2.MetrologyBase.PressureRange _SetPointRange = null;
        private List<TappingMode> _SupportTapingMode = new List<TappingMode>(new TappingMode[] { TappingMode.PrimaryTapMode });
        private TappingMode _CurrentTapingMode = TappingMode.PrimaryTapMode;
        private MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
        private List<SourceType> _SupportSourceTypes = new List<SourceType>(new SourceType[] { SourceType.MilliAmpere, SourceType.Voltage24, SourceType.Voltage });
        private SourceType _CurrentSourceType = SourceType.Unknown;
        private readonly List<int> TASK_TYPE_IDS = new List<int>(new int[] { 100100, 100110, 100105, 100200, 100300, 100400, 1001100, 100600 });
        private bool isRangeAlreadyRead = false;

        /// <summary>
        /// Maps a unit to a related unit. UnitConversion and PressureConversion swap a key unit for
        /// its mapped unit, and any unit not listed passes through unchanged.
        /// </summary>
        Dictionary<CommonDomain.Unit, CommonDomain.Unit> UnitCorrespondence = new Dictionary<CommonDomain.Unit, CommonDomain.Unit>()
        {
            {PressureUnit.ftH2O_60F, PressureUnit.kPa} ,
            {PressureUnit.inH2O_60F, PressureUnit.kPa} ,
            {PressureUnit.mPa, PressureUnit.Pa} ,
            {PressureUnit.uPa, PressureUnit.Pa} ,
            {PressureUnit.GPa, PressureUnit.MPa} ,
            {PressureUnit.oz_in2, PressureUnit.psi} ,
            {PressureUnit.kg_m2, PressureUnit.kg_cm2} ,
            {PressureUnit.inH2O, PressureUnit.inH2O_4C} ,
            {PressureUnit.mmH2O, PressureUnit.mmH2O_4C} ,
            {PressureUnit.mH2O_4C, PressureUnit.mmH2O_4C} ,
            {PressureUnit.cmH2O_4C, PressureUnit.mmH2O_4C} ,
            {PressureUnit.cmH2O_20C, PressureUnit.mmH2O_20C} ,
            {PressureUnit.mH2O_20C, PressureUnit.mmH2O_20C} ,
            {PressureUnit.inHg, PressureUnit.inHg_0C} ,
            {PressureUnit.cmHg_0C, PressureUnit.mmHg_0C} ,
            {PressureUnit.mHg_0C, PressureUnit.mmHg_0C} ,
            {PressureUnit.mmHg, PressureUnit.mmHg_0C} ,
            {PressureUnit.ftH2O, PressureUnit.ftH2O_4C } ,
        };

        /// <summary>
        /// The serial settings loaded here overwrite the field initializer's default instance,
        /// because field initializers run before the constructor body; InitializeCommunication may
        /// replace them again.
        /// </summary>
        public P23()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("ConST811A");
            // Measuring gears the device offers: voltage, current and switch, each in auto range.
            _SupportMeasureingGearList = new List<MeasuringGearBase>(new MeasuringGearBase[] { VoltageMeasuringGear.AutoRange, CurrentMeasuringGear.AutoRange, SwitchMeasuringGear.AutoRange });
        }

        /// <summary>
        /// Looks up the unit in UnitCorrespondence; for example mPa returns Pa, while kPa is not a
        /// key and comes back as kPa.
        /// </summary>
        CommonDomain.Unit UnitConversion(CommonDomain.Unit unit)
        {
            if (UnitCorrespondence.ContainsKey(unit))
            {
                return UnitCorrespondence[unit];
            }
            else return unit;
        }
        /// <summary>
        /// Unlike UnitConversion, this re-expresses the value through Pressure.ToUnit instead of
        /// only swapping the unit. A pressure in mPa comes back in Pa, and a pressure in an
        /// unlisted unit is returned as the same object.
        /// </summary>
        CommonDomain.Mechanics.Pressure PressureConversion(CommonDomain.Mechanics.Pressure pressure)
        {
            if (UnitCorrespondence.ContainsKey(pressure.Unit))
            {
                return pressure.ToUnit(UnitCorrespondence[pressure.Unit]);
            }
            else return pressure;
        }

        #region Implementation of ISolutionDevice
        #region Fields
        private USBDriverInstaller _DriverInstaller;
        /// <summary>
        /// Creates the installer on first read and returns that same instance afterwards; the
        /// creation is not guarded by a lock.
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (_DriverInstaller == null) _DriverInstaller = new USBDriverInstaller("APC2");
                return _DriverInstaller;
            }
        }
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// 从设备列表
        /// </summary>
        List<ISolutionDevice> _ISubDevices;

        /// <summary>
        /// 主设备
        /// </summary>
        ISolutionDevice _HostDevice;

        /// <summary>
        /// 设备信息对象
        /// </summary>
        DeviceInfoBase _DeviceInfo = new DeviceInfoBase("P23");
        #endregion

        #region Properties
        #region ISolutionDevice Members

        /// <summary>
        /// 设备ID，唯一对应一种设备
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get
            {
                return "APC2";
            }
        }

        /// <summary>
        /// 从设备列表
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

        /// <summary>
        /// 主设备
        /// </summary>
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
        /// Serializes the communication calls made by IsExist, GetDeviceCode, GetDeviceType,
        /// GetDeviceVersion, LockKeyboard and Reset so they do not interleave on the one
        /// communication instance.
        /// </summary>
        object _lock = new object();
        /// <summary>
        /// 设备是否存在（判断设备是否在系统中被发现）
        /// </summary>
        /// <returns></returns>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// 设备信息对象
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
        /// 设备是否有错误
        /// </summary>
        bool ISolutionDevice.HasError
        {
            get
            {
                // Always reports no error. The error list below is a new collection built on each
                // read, so nothing added through it is kept.
                return false;
            }
        }

        /// <summary>
        /// 设备错误消息队列
        /// </summary>
        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get
            {
                return new DeviceErrorMessageCollection(1);
            }
        }

        /// <summary>
        /// 读取设备编码
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.GetSN();
            }
        }

        /// <summary>
        /// 读取设备类型
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                // A response that is not marked correct yields an empty string rather than an
                // exception; GetDeviceVersion follows the same pattern, and InitializeDevice
                // treats an empty version as "no optional features".
                var r = _DeviceCommInstance.GetDevType();
                if (r.IsCorrect)
                {
                    return r.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 读取设备版本
        /// </summary>
        /// <returns></returns>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                var r = _DeviceCommInstance.GetVersion();
                if (r.IsCorrect)
                {
                    return r.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Feature flags derived from the firmware version in InitializeDevice; they decide whether
        /// range selection uses the multi-range commands and whether the initial control mode is
        /// read.
        /// </summary>
        bool _supplyRemoteMode = false;
        bool _supplyMultiRange = false;
        bool _supplyMultipleControlMode = false;
        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <returns>是否初始化成功</returns>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // All range and version work happens only when the test needs the device as a pressure
            // controller; otherwise execution jumps straight to storing the switch type.
            if (argument.ContainInterface(typeof(IPressureController)))
            {
                // Cleared on every controller initialization so flags and ranges from a previous
                // device or firmware do not carry over.
                _supplyRemoteMode = false;
                _supplyMultiRange = false;
                _supplyMultipleControlMode = false;
                _ControllerRanges = null;
                _SetPointRange = null;
                // Only sensor type A is passed through; every other requested type is sent as G.
                PressureSensorType type = PressureSensorType.G;
                if (argument.PressureType == PressureSensorType.A) type = PressureSensorType.A;
                // If setting the pressure type fails, the failure is logged and initialization
                // stops with false before any range switching.
                if (((IPressureController)this).SetPressureType(type) == false)
                {
                    Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetPressureType()"));
                    return false;
                }
                var version = ((ISolutionDevice)this).GetDeviceVersion();
                if (!string.IsNullOrEmpty(version))
                {
                    var vs = version.ToUpper().Split(new char[] { 'V' });
                    if (vs.Length == 2)
                    {
                        var remoteModeVersion = new System.Version(supplyRemoteModeVersion);
                        var currentVersion = new System.Version(vs[1]);
                        _supplyRemoteMode = currentVersion.CompareTo(remoteModeVersion) >= 0;
                        var multiRangeVersion = new System.Version(supplyMultiRangeVersion);
                        _supplyMultiRange = currentVersion.CompareTo(multiRangeVersion) >= 0;
                        var multipleControlModeVersion = new System.Version(supplyMultipleControlModeVersion);
                        _supplyMultipleControlMode = currentVersion.CompareTo(multipleControlModeVersion) >= 0;
                    }
                }
                if (_supplyMultipleControlMode)
                {
                    // Reads the Result of the response directly, without checking IsCorrect.
                    InitialControlMode=this._DeviceCommInstance.GetCurrentControlMode().Result;
                }
                // Range of the module currently used for control, read at the external position;
                // an empty (default) range skips the whole switching step.
                var curRange = this._DeviceCommInstance.GetControlPressureModelRange(PressureModel.ExternalPress).Result.PressureRange;
                if (curRange != default(CommonDomain.Mechanics.PressureRange))
                {
                    // The range to cover is the device-under-test range, or the span between the
                    // lower and upper set points when both are given.
                    var deviceRangeXmas = argument.UUTPressureRange.ToSelbera();
                    if (argument.LowerSetPoint != null && argument.UpperSetPoint != null)
                        deviceRangeXmas = new CommonDomain.Mechanics.PressureRange(argument.LowerSetPoint.ToSelbera(), argument.UpperSetPoint.ToSelbera());
                    // No switching happens when the active module already covers the target range.
                    if (!curRange.Contains(deviceRangeXmas))
                    {
                        if (_supplyMultiRange)
                        {
                            // Multi-range firmware path: fetch every module's ranges and search
                            // the positions in order internal, external 1, external 2. The first
                            // range that contains the target wins, and it is selected by both
                            // position and range index.
                            var listRange = _DeviceCommInstance.GetControllerPressureModelRange(default(PressureModel)).Result;

                            PressureModel[] poss = { PressureModel.InternalPress, PressureModel.ExternalPress1, PressureModel.ExternalPress2 };
                            foreach (var modelPosition in poss)
                            {
                                var infos = listRange.Where(r => r.Position == modelPosition).ToList();
                                bool match = false;
                                if (infos != null && infos.Count > 0)
                                {
                                    foreach (var info in infos)
                                    {
                                        if (info != null && info.PressureRange.Contains(deviceRangeXmas))
                                        {
                                            // The set command is sent only when the chosen range
                                            // differs from the active one, so a match with the
                                            // current range costs no extra command.
                                            if (curRange != info.PressureRange)
                                            {
                                                _DeviceCommInstance.SetControlPressureModelRange(info.Position, info.RangeIndex);
                                            }
                                            match = true;
                                            break;
                                        }
                                    }
                                }
                                // Ends the position search after the first match, so a later
                                // position is never chosen when an earlier one also fits.
                                if (match)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Older firmware path: modules are searched at InternalPress1 and then
                            // InternalPress. The first one whose range contains the target is
                            // selected by position alone and compared with the range reported at
                            // the external position.
                            var response = _DeviceCommInstance.GetPressureModelRange(default(PressureModel));
                            var ranges = response.Result;
                            var curInfo = ranges.FirstOrDefault(r => r.Position == PressureModel.ExternalPress);
                            PressureModel[] poss = { PressureModel.InternalPress1, PressureModel.InternalPress };
                            foreach (var modelPosition in poss)
                            {
                                var info = ranges.FirstOrDefault(r => r.Position == modelPosition);
                                if (info != null && info.PressureRange.Contains(deviceRangeXmas))
                                {
                                    if (curInfo.PressureRange != info.PressureRange)
                                    {
                                        _DeviceCommInstance.SetControlPressureModel(info.Position);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The switch type is stored whether or not the controller branch ran.
            if (argument.SwitchType.HasValue)
            {
                switchType = (int)argument.SwitchType.Value;
            }
            // Every successful initialization resets the measuring gear to pulse auto range,
            // replacing the voltage default set at field initialization.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;

            return true;
        }

        /// <summary>
        /// 锁定设备键盘
        /// </summary>
        /// <param name="isLock">是否锁定</param>
        /// <returns>是否锁定成功</returns>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Returns true only when the instrument reports a correct response; any other
                // response maps to false. Reset below follows the same rule.
                var r = _DeviceCommInstance.SetLockScreenState(isLock);
                if (r.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 设备自动解决问题（如奔溃，硬件自动重置）
        /// </summary>
        /// <returns>是否解决成功</returns>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// 重置设备（可通过命令的方式）
        /// </summary>
        /// <returns>是否重置成功</returns>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                var r = _DeviceCommInstance.SetRestart();
                if (r.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        Selbera.Comm.Core.CommSettings _CommSettings;
        bool _IsASyncReceived = false;

        /// <summary>
        /// 收到仪器数据时
        /// </summary>
        DeviceDataReceivedHandler _OnInstrumentComm;
        /// <summary>
        /// Handlers are kept in the private delegate field, so subscribing and unsubscribing
        /// through the interface only changes that field.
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
        System.Threading.Thread SyncDataUploadThread;

        /// <summary>
        /// 主动获取仪器数据的间隔时间
        /// </summary>
        int _SyncReceiveInterval = 300;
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
        /// 开始数据主动回传（数据监听）
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {

        }

        /// <summary>
        /// 停止监听
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {

        }

        /// <summary>
        /// 是否为虚拟仪器
        /// </summary>
        bool ISolutionDevice.IsVirtualed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Modes offered to the host; DefaultCommMode below picks USB from this list.
        /// </summary>
        ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>(new CommunicationMode[] { CommunicationMode.USB, CommunicationMode.Network, CommunicationMode.Bluetooth, CommunicationMode.SerialPort });
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }
        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.USB; }
        }


        /// <summary>
        /// Builds the communication settings for the chosen mode and stores them through
        /// CommSettings. A mode outside the four handled here leaves the previous settings
        /// unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                // Serial settings from the configuration replace the stored ones only when
                // present; otherwise the settings loaded in the constructor supply baud rate, data
                // bits, stop bits and parity.
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.SerialPortCommSettings(config.SerialPort
                    , _SerialPortConfig.Baudrate
                    , _SerialPortConfig.DataBits
                    , _SerialPortConfig.StopBits
                    , _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw on malformed address or port text. The
                // settings are given four connection retries.
                var s = new Selbera.Comm.Core.SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port),true,2500);
                s.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = s;
            }
            else if (config.CommunicationMode == CommunicationMode.USB)
            {
                // When no USB identifiers are given, the serial settings in the configuration are
                // used in their place. A Vid or Pid that is given is parsed as hexadecimal, and an
                // empty one is passed as 0.
                if (string.IsNullOrEmpty(config.Pid) && string.IsNullOrEmpty(config.Vid)
                    && string.IsNullOrEmpty(config.Location))
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }

                // For example a Vid of "1A2B" is parsed in base 16 to 6699, and the Location
                // string is passed through unchanged, matching SupportConfigUsbLocation reporting
                // true.
                ISolutionDeviceInterface.CommSettings = new Selbera.Comm.Core.UsbCommSettings(string.IsNullOrEmpty(config.Vid) ? (ushort)0 : Convert.ToUInt16(config.Vid, 16), string.IsNullOrEmpty(config.Pid) ? (ushort)0 : Convert.ToUInt16(config.Pid, 16), config.Location);
            }
            else if (config.CommunicationMode == CommunicationMode.Bluetooth)
            {
                // Default service, read and write identifiers, with read and write the same; a Mid
                // equal to "0" swaps in a different identifier set below. Any other Mid, or none,
                // keeps the defaults.
                var serviceUuid = "41444449-5445-4C42-4C45-4D4F44554C49";
                var readUuid = "41444449-5445-4C42-4C45-4D4F44554C44";
                var writeUuid = "41444449-5445-4C42-4C45-4D4F44554C44";
                if (!string.IsNullOrEmpty(config.Mid) && config.Mid.Equals("0"))
                {
                    serviceUuid = "0000A002-0000-1000-8000-00805F9B34FB";
                    readUuid = "0000C305-0000-1000-8000-00805F9B34FB";
                    writeUuid = "0000C304-0000-1000-8000-00805F9B34FB";
                }

                // A configuration with IsBLEDevice false gets plain BLE settings, and one with it
                // true gets BLED settings that also carry a serial port. In both cases the MAC
                // text has its colons removed and is parsed as one hexadecimal number.
                if (!config.IsBLEDevice)
                { 
                    var ble = new Selbera.Comm.Core.BLECommSettings(ulong.Parse(config.BLEMacAddress.Replace(":", ""),System.Globalization.NumberStyles.HexNumber), serviceUuid, readUuid, writeUuid, config.AdvVersion);
                    ble.WorkMode = Selbera.Comm.Core.CommMode.BLE;
                    ISolutionDeviceInterface.CommSettings = ble;
                }
                else
                {
                    var ble = new Selbera.Comm.Core.BLEDCommSettings(config.BLEDSerialPort, ulong.Parse(config.BLEMacAddress.Replace(":", ""),System.Globalization.NumberStyles.HexNumber), 
                        serviceUuid, readUuid, writeUuid, config.AdvVersion);
                    ble.WorkMode = Selbera.Comm.Core.CommMode.BLED;
                    ISolutionDeviceInterface.CommSettings = ble;
                }
            }
        }

        /// <summary>
        /// Also stores the switch type, like InitializeDevice. A multimeter request for a pressure
        /// transmitter with a sub-type is accepted only for three listed sub-type IDs; every other
        /// request is accepted.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.SwitchType.HasValue)
            {
                switchType = (int)args.SwitchType.Value;
            }
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER && args.SubUUTType!=null)
                {
                    //泵10030010\10030020\10030030泵校表
                    if (args.SubUUTType.UUTTypeID == 10030010 || args.SubUUTType.UUTTypeID == 10030020 || args.SubUUTType.UUTTypeID == 10030030)
                        return true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only these four interfaces count as interchangeable types for this device; every other
        /// type returns false.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IPressureSource)) return true;
            if (type == typeof(IPressureController)) return true;
            if (type == typeof(IPressureGauge)) return true;
            if (type == typeof(IMultimeter)) return true;
            return false;
        }

        /// <summary>
        /// The comparison is an exact, case-sensitive string match against one fixed device ID.
        /// </summary>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            if (deviceID.Equals("Solvivia")) return true;
            return false;
        }
        #endregion
        #endregion
        #endregion

        #region Implementation of IDevice
        #region Properties
        #region IDevice Members

        /// <summary>
        /// 设备地址，部分设备需要设置地址
        /// </summary>
        int IDevice.DeviceAddress
        {
            get
            {
                // Fixed value: SetDeviceAddress ignores its argument and SupportDeviceAddress
                // reports false, so this address never changes.
                return 255;
            }
        }

        /// <summary>
        /// 设置设备地址
        /// </summary>
        /// <param name="deviceAddress"></param>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }

        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return false;
            }
        }
        bool IDevice.SupportConfigUsbLocation
        {
            get { return true; }
        }

        /// <summary>
        /// 设备通讯实例
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _DeviceCommInstance;
            }
        }

        /// <summary>
        /// 通讯设置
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
        /// 是否在线
        /// </summary>
        bool IDevice.Online
        {
            get
            {
                // Online and Enabled read and write the communication instance directly, without
                // taking the shared lock.
                return _DeviceCommInstance.Connected;
            }
        }

        /// <summary>
        /// 是否可用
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
        #endregion
        #endregion
        #endregion
    }
}
