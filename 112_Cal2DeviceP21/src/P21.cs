/*
 * Adapts one pressure controller, reached through the _DeviceCommInstance connection object, to
 * the many device roles the calibration application asks for: pressure controller and gauge,
 * electrical meter and source, HART and PA transmitter link, switch tester, barometer and task
 * store. Callers first call InitializeCommunication to build CommSettings, then Open to create the
 * connection, then InitializeDevice, which picks the inner pressure module for the job and turns
 * the firmware version into feature flags that later calls branch on. Many device calls take the
 * shared _lock and turn the connection's IsCorrect responses into booleans, empty values or nulls
 * instead of throwing. Controller and set-point ranges are cached lazily and reset whenever the
 * unit or pressure type changes. The task part converts CalibratorTaskInfo records into instrument
 * objects and downloads them to the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Threading;
using Cal2.Core.Services;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.Hart;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.APC2.Data;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.HartProtocal;
using Selbera.Drivers.DriverInstaller;

using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant;
using PressureModuleInfo = Cal2.MetrologyBase.PressureModuleInfo;

namespace Cal2.Device.P21
{
    [ConfigurableDevice("5000")]
    public partial class P21 : MultimeterBase, IPressureSource, IPressureController, IPressureGauge, ITapper, IHARTTransmitter,
        IFieldbusTransmitter, IMultimeterWithLoopPower, IMultiControlModuleOrRange, IProfibusTransmitter,
        IGetInnerPressureModuleInfo, I24VPower, IMultimeter, ICalibratorTask, IPressureSwitchAutoMeasure,
        ICalibrationTaskCapability, IPressureControlRate, ISolutionDevice, IDevice, IDisposable, IInstallDriver,
        IGetMultipleExternalPressureModuleInfo, IHartProcessValue, IProfibusProcessValue, IMultiSource,
        IHartTransmitterRemoteComm, IPressureTransmitterAdditionalPowerSupply, IPressureBlowdown, IMeasuringCapability,
        IDigitalBarometer, IDriveCPS, INewHardwareSupportDriveCPS
    {
        #region Private Fields

        /// <summary>
        /// Holds this instance typed as ISolutionDevice, so explicitly implemented members it
        /// exposes, such as CommSettings, Enabled and DeviceCommInstance, can be called without a
        /// cast each time; it is set once in the constructor.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        private USBDriverInstaller _DriverInstaller ;
        /// <summary>
        /// Creates the USB driver installer on first access and then reuses it, so the three
        /// IInstallDriver members all work on the same installer instance.
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("APC2");
                return _DriverInstaller;
            }
        }

        /// <summary>
        /// Sub-device list for the ISolutionDevice hierarchy; this class only stores and returns
        /// whatever a caller assigns.
        /// </summary>
        private List<ISolutionDevice> _ISubDevices;
        /// <summary>
        /// The live connection. It is null until IDevice.Open runs and is replaced by a new object
        /// on every Open. Most members dereference it without a null check, so Open must have
        /// succeeded before they are called; Open, Tap, StopTap and Dispose are the members that
        /// test for null first.
        /// </summary>
        private APC2Device _DeviceCommInstance = null;

        private ISolutionDevice _HostDevice;

        private PressureChannelType _PressureChannelType = PressureChannelType.Any;
        /// <summary>
        /// Serial line parameters used when building serial settings. The constructor replaces this
        /// default with the saved configuration, and InitializeCommunication replaces it again when
        /// a serial setup supplies its own config or a USB setup gives no Vid, Pid or Location.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();

        /// <summary>获得P21仪器版本是否支持远程模式</summary>
        private bool _supplyRemoteMode;

        /// <summary>获得P21仪器版本是否支持新增命令</summary>
        private bool _supplyNewAllData;

        /// <summary>获得P21仪器版本是否支持小压力CPS</summary>
        private bool _supplyMultipleControlMode;

        /// <summary>
        /// Backing delegate for the OnInstrumentComm event accessors.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm;

        private Thread SyncDataUploadThread = null;

        private CommSettings _CommSettings ;



        /// <summary>
        /// _IsASyncReceived is true between RegisterAsyncReceivedHandler and
        /// UnRegisiterAsyncReceivedHandler; _IsHandlingAsyncMessage marks that
        /// CommInstance_DataReceived is inside its body, so a notification arriving meanwhile
        /// returns early.
        /// </summary>
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;

        /// <summary>
        /// Gear list reported by SupportMeasureingGearList; the constructor fills it with the
        /// voltage, current and switch auto-range gears.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;

        /// <summary>
        /// Switch-test pressure bounds in kPa, saved by SetSwitchPressureRange with _rangeDown
        /// never above _rangeUp and resent by the start and stop calls. Both stay 0 until a range
        /// has been set successfully.
        /// </summary>
        private double _rangeDown;
        private double _rangeUp;

        /// <summary>
        /// Guards exchanges with _DeviceCommInstance so request and response pairs from different
        /// threads do not interleave. A C# lock is re-entrant on one thread, so a locked member may
        /// call another locked member, as SetPressureType calls GetPressureType and
        /// ControllerRanges calls GetInnerPressureModuleInfo.
        /// </summary>
        private readonly object _lock=new object();

        private string MemoryStr = string.Empty;

        /// <summary>
        /// Cached inner module ranges: slot 0 holds the module reported as
        /// OnLinePressureModelType.High, slot 1 the one reported as Low. Two nulls mean not loaded;
        /// ControllerRanges refills them, and unit or pressure-type changes reset the array so the
        /// next read comes back in the new setting.
        /// </summary>
        private PressureRange[] _ControllerRanges = new PressureRange[2];
        /// <summary>
        /// _RatedRange caches the combined span built by RatedRange; _SetPointRange caches the
        /// allowed set-point span and is cleared together with _ControllerRanges.
        /// </summary>
        private PressureRange _RatedRange = null;
        private PressureRange _SetPointRange = null;

        /// <summary>
        /// Source functions listed by SupportSourceTypes; IsContainSourceType answers yes for
        /// exactly these three types.
        /// </summary>
        private List<SourceType> _SupportSourceTypes = new List<SourceType>()
        {
            SourceType.MilliAmpere,
            SourceType.Voltage24,
            SourceType.Voltage
        };
        private SourceType _CurrentSourceType = SourceType.Unknown;

        /// <summary>
        /// UUT type IDs this device may take as download tasks; GetSupportUUTTaskTypes filters them
        /// before offering them.
        /// </summary>
        private readonly List<int> TASK_TYPE_IDS = new List<int>() { 100100, 100110, 100105, 100200, 100300, 100400, 1001100, 100600 };

        /// <summary>
        /// True when IDigitalBarometer.IsExist found a barometer module online; the other barometer
        /// members take their inner-module branch on it, otherwise they fall back to the main
        /// pressure channel. Stays false until IsExist is called.
        /// </summary>
        private bool IsInnerATM = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Only prepares local state; no connection is made until InitializeCommunication and Open
        /// are called.
        /// </summary>
        public P21()
        {
            ISolutionDeviceInterface = this;
            // Loads the saved serial settings under the key "ConST811A", so a serial connection
            // has baud rate, data bits, stop bits and parity even when InitializeCommunication is
            // given no serial config.
            _SerialPortConfig = Cal2.Device.Communications.SerialPortConfig.LoadSerialPortConfig("ConST811A");
            _SupportMeasureingGearList =
                new List<MeasuringGearBase>()
                {
                    VoltageMeasuringGear.AutoRange,  
                    CurrentMeasuringGear.AutoRange, 
                    SwitchMeasuringGear.AutoRange 
                };
        }

        #endregion

        #region retrieving instrument infomation

        ///<inheritdoc/>
        string ISolutionDevice.DeviceID { get { return "APC2"; } }

        ///<inheritdoc/>
        List<ISolutionDevice> ISolutionDevice.ISubDevices { get { return _ISubDevices; } set { _ISubDevices = value; } }

        ///<inheritdoc/>
        ISolutionDevice ISolutionDevice.HostDevice { get { return _HostDevice; } set { _HostDevice = value; } }

        ///<inheritdoc/>
        bool ISolutionDevice.IsExist()
        {
            // Asks the open connection whether the device answers; Open must have created the
            // connection first.
            lock (_lock)
            {
                return _DeviceCommInstance.IsExist();
            }
        }

        /// <summary>
        /// Device info starts with the name "P21" until a caller assigns another through
        /// ISolutionDevice.DeviceInfo.
        /// </summary>
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("P21");

        ///<inheritdoc/>
        DeviceInfoBase ISolutionDevice.DeviceInfo { get => _DeviceInfo; set => _DeviceInfo = value; }

        /// <summary>
        /// HasError is fixed at false and ErrorMsgList builds a new collection on every read, so no
        /// device error is reported through these two members.
        /// </summary>
        bool ISolutionDevice.HasError => false;

        Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList => new Cal2.Device.Base.ErrorMessage.DeviceErrorMessageCollection(1);

        ///<inheritdoc/>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // The serial number is passed through as the connection returns it, while type and
                // version below fall back to an empty string when the response is not IsCorrect.
                return _DeviceCommInstance.GetSN();
            }
        }

        ///<inheritdoc/>
        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetDevType();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        ///<inheritdoc/>
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                // InitializeDevice and GetIsSupportDriveCPS parse this string for firmware gates,
                // so an empty result makes them skip their version checks.
                var result = _DeviceCommInstance.GetVersion();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        #endregion

        #region Control instruments

        ///<inheritdoc/>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Pressure type and inner module selection are handled only when the caller needs the
            // controller role; the firmware check further down runs for every argument.
            if (argument.ContainInterface(typeof(IPressureController)))
            {
                // Feature flags are cleared here so a version that cannot be read below leaves
                // them off instead of carrying them over from an earlier session.
                _supplyRemoteMode = false;
                _supplyNewAllData = false;
                _supplyMultipleControlMode = false;

                // Drops cached module and set-point ranges so ControllerRanges and SetPointRange
                // are read fresh for this session.
                _ControllerRanges = new PressureRange[2] { null, null };
                _SetPointRange = null;
                // Only an absolute UUT keeps the device in absolute mode; gauge, differential and
                // unknown UUT types all put it in gauge mode.
                PressureSensorType pestype = PressureSensorType.G;
                if (argument.PressureType == PressureSensorType.A)
                    pestype = PressureSensorType.A;
                // A failed pressure-type write is logged with the localized communication-failure
                // text naming SetPressureType() and ends initialization with false.
                if (!((IPressureController)this).SetPressureType(pestype))
                {
                    var mess = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetPressureType()");
                    Cal2Logger.Instance.Info(mess);
                    return false;
                }
                // ranges[0] is the module listed as High and ranges[1] the one listed as Low;
                // reading the property loads them when the cache is empty.
                var ranges = ((IPressureController)this).ControllerRanges;
                // The active control module comes back as a letter; the code below treats "L" as
                // PressureModel.High being active and "H" as PressureModel.Medium, and writes a
                // module only when the letter differs from the wanted one.
                var qresult = _DeviceCommInstance.GetControlPressureModel();
                if (!qresult.IsCorrect)
                    return false;
                // For set-point based UUTs the range to cover is LowerSetPoint..UpperSetPoint;
                // pressure switches, and arguments lacking a UUT type or either set point, keep
                // UUTPressureRange.
                var argumentpressurerange = argument.UUTPressureRange;
                if (argument.UUTType != null && argument.UUTType.UUTTypeID!=UUTTypeConstant.P_SWITCHES && argument.LowerSetPoint != null && argument.UpperSetPoint != null)
                    argumentpressurerange = new PressureRange(argument.LowerSetPoint,argument.UpperSetPoint);
                // The Low module in slot 1 is tried first, so a range that passes IsOverrideRange
                // for both modules runs on the Low module. A failed module write aborts
                // initialization with false.
                if (ranges[1] != null && ranges[1].IsOverrideRange(argumentpressurerange))
                {
                    if (qresult.Result != "L")
                    {
                        var setmodelresult = _DeviceCommInstance.SetControlPressureModel_Q(PressureModel.High);
                        if (!setmodelresult.IsCorrect)
                            return false;
                    }
                }
                else if (ranges[0] != null && ranges[0].IsOverrideRange(argumentpressurerange))
                {
                    if (qresult.Result != "H")
                    {
                        var setmodelresult = _DeviceCommInstance.SetControlPressureModel_Q(PressureModel.Medium);
                        if (!setmodelresult.IsCorrect)
                            return false;
                    }
                }
                else if (ranges[1] != null && ranges[0] != null)
                {
                    if (ranges[1].Contains(argumentpressurerange.Down))
                    {
                        if (qresult.Result != "L")
                        {
                            var setmodelresult = _DeviceCommInstance.SetControlPressureModel_Q(PressureModel.High);
                            if (!setmodelresult.IsCorrect)
                                return false;
                        }
                    }
                    else if (ranges[0].Contains(argumentpressurerange.Down))
                    {
                        if (qresult.Result != "H")
                        {
                            var setmodelresult = _DeviceCommInstance.SetControlPressureModel_Q(PressureModel.Medium);
                            if (!setmodelresult.IsCorrect)
                                return false;
                        }
                    }
                }
            }

            // 硬件supplyRemoteMode判断
            var ver = ((ISolutionDevice)this).GetDeviceVersion();
            if (!string.IsNullOrEmpty(ver))
            {
                var versions = ver.ToUpper().Split('V');
                if (versions.Length == 2)
                {
                    Version minReqVersion = new Version(supplyRemoteModeVersion);
                    Version version = new Version(versions[1]);
                    _supplyRemoteMode = version.CompareTo(minReqVersion) >= 0;

                    minReqVersion = new Version(supplyNewAllDataVersion);
                    _supplyNewAllData = version.CompareTo(minReqVersion) >= 0;

                    minReqVersion = new Version(supplyMultipleControlModeVersion);
                    _supplyMultipleControlMode = version.CompareTo(minReqVersion) >= 0;
                }
            }
            // Saves the control mode the device had at start-up so SetMaxSlewrateValue can later
            // put the device back into it.
            if (_supplyMultipleControlMode)
            {
                InitialControlMode = _DeviceCommInstance.GetCurrentControlMode().Result;
            }

            // switchType is the parameter passed with every Switch measure function write, so the
            // switch kind from the argument reaches SetMeasureGear, ClearSwitchStatus and
            // SetSwitchPressureRange.
            if (argument.SwitchType.HasValue)
            {
                switchType = (int)argument.SwitchType;
            }
            // Resets the reported gear to PluseMeasuringGear.AutoRange; no device command goes
            // with it.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }

        const string supplyRemoteModeVersion = "1.0.0.10";
        const string supplyNewAllDataVersion = "1.0.0.39";

        /// <summary>
        /// Stays 0 until InitializeDevice or IsMeetTestRequirements sees an argument with
        /// SwitchType set.
        /// </summary>
        int switchType = 0;

        const string supplyMultipleControlModeVersion = "1.0.0.64";

        /// <summary>APC仪器原始CPS配置</summary>
        ControlMode InitialControlMode = ControlMode.Standard;

        /// <inheritdoc/>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Sends the lock flag straight to the device screen-lock command; only the
                // response status comes back.
                var result = _DeviceCommInstance.SetLockScreenState(isLock);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        ///<inheritdoc/>
        bool ISolutionDevice.LostTrouble() { return true; }

        ///<inheritdoc/>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                // Sends the restart command; true reports only that the response was IsCorrect.
                var result = _DeviceCommInstance.SetRestart();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        ///<inheritdoc/>
        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add => _OnInstrumentComm += value; 
            remove => _OnInstrumentComm -= value;
        }

        /// <summary>
        /// Default value, 300, held for the ISolutionDevice.SyncReceiveInterval property; callers
        /// may change it.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        ///<inheritdoc/>
        int ISolutionDevice.SyncReceiveInterval { get { return _SyncReceiveInterval; } set { _SyncReceiveInterval = value; } }

        ///<inheritdoc/>
        void ISolutionDevice.StartPostbackData() { }

        ///<inheritdoc/>
        void ISolutionDevice.StopDataRecieve() { }

        ///<inheritdoc/>
        bool ISolutionDevice.IsVirtualed => false;

        /// <summary>
        /// Modes offered for selection; InitializeCommunication has one branch for each of these
        /// four.
        /// </summary>
        readonly System.Collections.ObjectModel.ObservableCollection<CommunicationMode> _commModes = new System.Collections.ObjectModel.ObservableCollection<CommunicationMode>()
        {
            CommunicationMode.USB,
            CommunicationMode.Network,
            CommunicationMode.Bluetooth
            ,CommunicationMode.SerialPort
        };

        System.Collections.ObjectModel.ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes => _commModes;

        CommunicationMode ISolutionDevice.DefaultCommMode => CommunicationMode.USB;

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Serial: the saved config is kept unless the caller supplies one, and only the port
            // name is taken from config itself.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // Network: the address and port text are parsed here, so malformed text throws
                // from InitializeCommunication; MaxConnectRetryCount is set to 4 on these
                // settings.
                SocketCommSettings socketParam = new SocketCommSettings(IPAddress.Parse(config.IPAddress), Int32.Parse(config.Port), true, 2500);
                socketParam.MaxConnectRetryCount = 4;
                ISolutionDeviceInterface.CommSettings = socketParam;
            }
            else if (config.CommunicationMode == CommunicationMode.USB)
            {
                // With no Pid, Vid or Location given, the serial settings are copied from config.
                // An empty Vid or Pid is passed as 0, so the UsbCommSettings below then gets
                // zero IDs.
                if (string.IsNullOrEmpty(config.Pid) && string.IsNullOrEmpty(config.Vid) && string.IsNullOrEmpty(config.Location))
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                // Vid and Pid are read as hexadecimal text, so "1A86" becomes 6790 (0x1A86);
                // Location is passed through as given.
                ISolutionDeviceInterface.CommSettings = new UsbCommSettings(string.IsNullOrEmpty(config.Vid) ? (ushort)0 : Convert.ToUInt16(config.Vid, 16), string.IsNullOrEmpty(config.Pid) ? (ushort)0 : Convert.ToUInt16(config.Pid, 16), config.Location);
            }
            else if (config.CommunicationMode == CommunicationMode.Bluetooth)
            {
                // Default service, write and read identifiers for the Bluetooth link; in this set
                // the write and read identifiers are the same value.
                var serviceID = "41444449-5445-4C42-4C45-4D4F44554C49";
                var wirteID = "41444449-5445-4C42-4C45-4D4F44554C44";
                var readID = "41444449-5445-4C42-4C45-4D4F44554C44";
                // A module ID of exactly "0" selects the other identifier set, which has separate
                // write and read identifiers; an empty or any other Mid keeps the defaults.
                if (!string.IsNullOrEmpty(config.Mid) && config.Mid.Equals("0"))
                {
                    serviceID = "0000A002-0000-1000-8000-00805F9B34FB";
                    wirteID = "0000C305-0000-1000-8000-00805F9B34FB";
                    readID = "0000C304-0000-1000-8000-00805F9B34FB";
                }
                // IsBLEDevice false builds central-mode BLECommSettings; true builds
                // BLEDCommSettings, which also takes BLEDSerialPort. In both, the MAC text has its
                // colons removed and is parsed as one hex number, so "AA:BB:CC:DD:EE:FF" becomes
                // 0xAABBCCDDEEFF.
                if (!config.IsBLEDevice)
                {
                    var param = new BLECommSettings(UInt64.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), serviceID, wirteID, readID, config.AdvVersion);
                    param.WorkMode = CommMode.BLE_CentralDevice;
                    ISolutionDeviceInterface.CommSettings = param;
                }
                else
                {
                    var param = new BLEDCommSettings(config.BLEDSerialPort, UInt64.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber), serviceID, wirteID, readID, config.AdvVersion);
                    param.WorkMode = CommMode.BLED_CentralDevice;
                    ISolutionDeviceInterface.CommSettings = param;
                }

            }
        }

        /// <inheritdoc/>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            // The switch kind is picked up here as well as in InitializeDevice, whichever of the
            // two is called with the argument.
            if (args.SwitchType.HasValue)
            {
                switchType = (int)args.SwitchType;
            }
            // Multimeter use on a pressure transmitter with a sub-type is accepted only for
            // sub-types 10030010, 10030020 and 10030030, which ConnectTransmitter also handles;
            // other arguments return true.
            if (args.ContainInterface(typeof(IMultimeter)))
            {
                if (args.UUTType.UUTTypeID == (int)AvailableUUTType.PressureTransmitter && args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010 || args.SubUUTType.UUTTypeID == 10030020 || args.SubUUTType.UUTTypeID == 10030030)
                    {
                        return true;
                    }
                    else
                        return false;
                }
            }
            return true;
        }


        /// <inheritdoc/>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only these four roles count as interchangeable; any other type, including other
            // interfaces this class implements, returns false.
            if (type == typeof(IPressureSource)) return true;
            else if (type == typeof(IPressureController)) return true;
            else if (type == typeof(IPressureGauge)) return true;
            else if (type == typeof(IMultimeter)) return true;
            else return false;
        }

        ///<inheritdoc/>
        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // Only the host ID "Solvivia" is accepted, compared case-sensitively.
            if (deviceID.Equals("Solvivia")) return true;
            else return false;
        }

        #endregion
        #region Abstract Device

        ///<inheritdoc/>
        int IDevice.DeviceAddress { get { return 255; } }

        ///<inheritdoc/>
        bool IDevice.SupportDeviceAddress { get { return false; } }

        ///<inheritdoc/>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {

        }

        ///<inheritdoc/>
        bool IDevice.SupportConfigUsbLocation { get { return true; } }

        ///<inheritdoc/>
        BaseDevice IDevice.DeviceCommInstance { get { return _DeviceCommInstance; } }

        ///<inheritdoc/>
        CommSettings IDevice.CommSettings { get { return _CommSettings; } set { _CommSettings = value; } }

        ///<inheritdoc/>
        bool IDevice.Online { get { return _DeviceCommInstance.Connected; } }

        ///<inheritdoc/>
        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        ///<inheritdoc/>
        bool IDevice.Open()
        {
            // Open requires CommSettings, normally set through InitializeCommunication; without
            // them a MissingCommSettingException is thrown instead of false being returned.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // A still-connected previous instance is closed first, then each Open builds a
                // fresh connection object from the current settings.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new APC2Device(ISolutionDeviceInterface.CommSettings);
                // Both Bluetooth work modes get a receive-idle timeout of 500 before the
                // connection is opened.
                if (_DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.BLE_CentralDevice
                    || _DeviceCommInstance.CommInstance.Settings.WorkMode == CommMode.BLED_CentralDevice)
                {
                    _DeviceCommInstance.Policy.ReceiveIdleTimeOut = 500;
                }
                // RetryCount 2 is set on the new instance before opening.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                // Any exception from building or opening the connection is logged and reported as
                // false, so callers only see a failed open.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        ///<inheritdoc/>
        void IDevice.OnBeforeClose()
        {
        }

        ///<inheritdoc/>
        void IDevice.Close()
        {
            // Requires a prior Open; the connection object stays assigned after closing, so a
            // later Open can close-check and replace it.
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived { get { return _IsASyncReceived; } }
        bool IDevice.IsHandlingAsyncMessage { get { return _IsHandlingAsyncMessage; } }

        ///<inheritdoc/>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, so a notification raised straight away already
            // passes the IsASyncReceived check in the handler.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        private void CommInstance_DataReceived()
        {
            // Returns at once when the device is disabled, async receiving is off, or an earlier
            // notification is still being handled.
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

        ///<inheritdoc/>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }

        ///<inheritdoc/>
        void IDisposable.Dispose()
        {
            // Disposes only the underlying communication object; nothing happens when Open was
            // never called.
            if (_DeviceCommInstance != null)
            {
                _DeviceCommInstance.CommInstance.Dispose();
            }
        }

        #endregion

        #region IPressureSource
        /// <inheritdoc/>
        string IPressureSource.WorkMedium { get { return WorkMediumHelper.Air; } }

        #endregion

        #region Snaps As IPressureController
        /// <inheritdoc/>
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                // The emptiness check and the load run under _lock, so two threads reading
                // together load the modules once; GetInnerPressureModuleInfo locks the same object
                // again, which C# allows on the same thread.
                lock (_lock)
                {
                    if (_ControllerRanges[0] == null && _ControllerRanges[1] == null)
                    {
                        var modulelist = ((IGetInnerPressureModuleInfo)this).GetInnerPressureModuleInfo();

                        // Modules are matched by the Name that GetInnerPressureModuleInfo assigns,
                        // the enum name. A missing module leaves its slot null, and when neither
                        // is found the next read tries again.
                        var highmodule = modulelist.FirstOrDefault(i => i.Name == OnLinePressureModelType.High.ToString());
                        if (highmodule != null)
                        {
                            _ControllerRanges[0] = highmodule.Range;
                        }
                        var lowmodule = modulelist.FirstOrDefault(i => i.Name == OnLinePressureModelType.Low.ToString());
                        if (lowmodule != null)
                        {
                            _ControllerRanges[1] = lowmodule.Range;
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        /// <inheritdoc/>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                // Computed once from ControllerRanges and then cached; this getter does not take
                // _lock itself.
                if (_RatedRange == null)
                {
                    PressureRange[] ranges = ((IPressureController)this).ControllerRanges;
                    PressureRange rating = null;
                    if (ranges[0] != null) rating = new PressureRange(ranges[0].Down, ranges[0].Up);
                    // Widens the starting range by every later non-null slot. Example: slot 0 =
                    // 0..700 kPa and slot 1 = -80..200 kPa give -80..700 kPa before headroom is
                    // added.
                    for (int i = 1; i < ranges.Count(); i++)
                    {
                        if (ranges[i] != null)
                        {
                            // When slot 0 is null, rating starts from this slot's range.
                            if (rating == null || rating == PressureRange.Empty) rating = new PressureRange(ranges[i].Down, ranges[i].Up);
                            if (ranges[i].Down < rating.Down) rating.Down = ranges[i].Down;
                            if (ranges[i].Up > rating.Up) rating.Up = ranges[i].Up;
                        }
                    }
                    // Adds 5% headroom on the top only: -80..700 kPa becomes -80..735 kPa. A null
                    // result leaves the cache null, so the next read computes it again.
                    if (rating != null && !rating.IsEmpty())
                        rating = new PressureRange(rating.Down.P, rating.Up.P * 1.05, rating.Unit);
                    _RatedRange = rating;
                }
                return _RatedRange;
            }
        }

        /// <inheritdoc/>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    // Loaded once and kept until a unit or pressure-type change clears it. When
                    // set-point limits are switched on in the device their range is used,
                    // otherwise the main module's full range. A failed read leaves it null, which
                    // makes SetTargetPressure throw SetPointRangeIsNotFound.
                    if (_SetPointRange == null)
                    {
                        //增加新功能
                        if (((IPressureController)this).GetSetPointLimitsState())
                        {
                            var result = _DeviceCommInstance.GetSetPointLimitPressureRange();
                            if (result.IsCorrect)
                                _SetPointRange = new PressureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                        }
                        else
                        {
                            var result = _DeviceCommInstance.GetControlPressureModelRange(PressureModel.Main);
                            if (result.IsCorrect)
                                _SetPointRange = new PressureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                        }
                    }
                    return _SetPointRange;
                }
            }
        }

        /// <inheritdoc/>
        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                // True only when the device reports the set-point limit state as Open.
                var result = _DeviceCommInstance.GetSetPointLimitState();
                return result.Result == OpenCloseState.Open;
            }
        }

        /// <inheritdoc/>
        PressureRange[] IPressureController.InvalidRange { get { return new PressureRange[0]; } }

        /// <inheritdoc/>
        int IPressureController.VentWaitSeconds => 3;

        /// <inheritdoc/>
        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                // False for any mode other than Control and also for a failed read, so callers
                // cannot tell those apart.
                var result = _DeviceCommInstance.GetPressureControlMode();
                if (result.IsCorrect)
                {
                    return result.Result == DevicePressureControlMode.Control;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureControlMode(DevicePressureControlMode.Measure);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureControlMode(DevicePressureControlMode.Control);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                // The max-speed flag is written false before venting and its own result is
                // ignored; only the vent mode write decides the return value.
                _DeviceCommInstance.SetOpenMaxControlPressureSpeed(false);
                var result = _DeviceCommInstance.SetPressureControlMode(DevicePressureControlMode.Vent);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        Pressure IPressureController.GetVentPressure()
        {
            lock (_lock)
            {
                // Returns Pressure.Empty on a failed read, otherwise the vent pressure in the unit
                // the device reports.
                var result = _DeviceCommInstance.GetVentPressure();
                if (result.IsCorrect)
                {
                    var vvalue = result.Result.Value;
                    var vunit = result.Result.Unit;
                    return new Pressure(vvalue, vunit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <inheritdoc/>
        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                // Zeroes the main module only; IPressureGauge.Zero sends the same command.
                var result = _DeviceCommInstance.ClearPressureModel(PressureModel.Main);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IPressureController.SetTargetPressure(Pressure pressure)
        {
            // In system test mode every target is accepted without checks or device traffic.
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }

            if (((IPressureController)this).InvalidRange != null)
            {
                for (int i = 0; i < ((IPressureController)this).InvalidRange.Length; i++)
                {
                    if (pressure > ((IPressureController)this).InvalidRange[i].Down && pressure < ((IPressureController)this).InvalidRange[i].Up)
                    {
                        throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.PressureValueInInvalidRange);
                    }
                }
            }
            // A target of exactly 0 skips the bounds check, so 0 is accepted even when the
            // set-point range is 10..700 kPa; any other value outside the range throws
            // PressureValueIsOutOfRange.
            var settingRange = ((IPressureController)this).SetPointRange;
            if (settingRange != null)
            {
                if(pressure.P!=0)
                if (pressure < settingRange.Down || pressure > settingRange.Up)
                {
                    throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.PressureValueIsOutOfRange);
                }
            }
            else
            {
                // No set-point range could be read, so no target can be checked and the call
                // throws instead of sending.
                throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.SetPointRangeIsNotFound);
            }
            // Before sending, the active inner module may be switched so the target lies inside
            // it. While "L" is active and the target is outside the Low range but inside the High
            // range, PressureModel.Medium is selected; while "H" is active the reverse selects
            // PressureModel.High. Any other letter, or a target in neither range, leaves the
            // module as it is.
            var ranges = ((IPressureController)this).ControllerRanges;
            var qresult = _DeviceCommInstance.GetControlPressureModel();
            if (qresult.Result == "L")
            {
                if (ranges[1] != null && ranges[1].Contains(pressure))
                {
                    //不需要切换
                }
                else
                {
                    if (ranges[0] != null && ranges[0].Contains(pressure))
                    {                        
                        if (qresult.Result != "H")
                        {
                            var setmodelresult = _DeviceCommInstance.SetControlPressureModel_Q(PressureModel.Medium);
                            // Waits 300 ms after sending the module switch, before its result is
                            // checked.
                            System.Threading.Thread.Sleep(300);
                            if (!setmodelresult.IsCorrect)
                                return false;
                        }
                    }
                }
            }
            else if (qresult.Result == "H")
            {
                if (ranges[0] != null && ranges[0].Contains(pressure))
                {
                    //不需要切换
                }
                else
                {                    
                    if (ranges[1] != null && ranges[1].Contains(pressure))
                    {                        
                        if (qresult.Result != "L")
                        {
                            var setmodelresult = _DeviceCommInstance.SetControlPressureModel_Q(PressureModel.High);
                            System.Threading.Thread.Sleep(300);
                            if (!setmodelresult.IsCorrect)
                                return false;
                        }
                    }
                }
            }

            // Only the final set-point write runs under _lock; the module queries and switches
            // above run outside it.
            lock (_lock)
            {
                // Copies value and unit into the library Pressure type, then PressureConversion
                // converts units listed in UnitCorrespondence, so a 2 GPa target is sent as 2000
                // MPa.
                var val = Selbera.Domain.Mechanics.Pressure.Empty;
                val.Value = pressure.P;
                val.Unit = Selbera.Domain.Mechanics.PressureUnit.Parse(pressure.SUnit);
                var result = _DeviceCommInstance.SetTargetPressureValue(PressureConversion(val));
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                //增加新功能。
                var result = _DeviceCommInstance.GetPressureModelLimitSetting();
                // For DeviceModel APC2P or APC2M only the main module unit is written. For other
                // models, or when the limit-setting read fails, each online inner module is
                // written first (Low online writes PressureModel.High, High online writes
                // PressureModel.Medium) with its result ignored, and the main module write decides
                // the return value.
                if (result.IsCorrect && (result.Result.DeviceModel == DeviceModelEnum.APC2P || result.Result.DeviceModel == DeviceModelEnum.APC2M))
                {
                    var lresult = _DeviceCommInstance.SetPressureModelUnit(PressureModel.Main, UnitConversion(Selbera.Domain.Mechanics.PressureUnit.Parse(unit)));
                    if (lresult.IsCorrect)
                    {
                        // Clears cached ranges so the next ControllerRanges and SetPointRange
                        // reads come back in the new unit.
                        _ControllerRanges = new PressureRange[2];
                        _SetPointRange = null;
                        return true;
                    }
                }
                else
                {
                    var olresult2 = _DeviceCommInstance.GetPressureModelOnlineState(OnLinePressureModelType.Low);
                    if (olresult2.IsCorrect && olresult2.Result == OnOFFLineState.Online)
                    {
                        var lresult = _DeviceCommInstance.SetPressureModelUnit(PressureModel.High, UnitConversion(Selbera.Domain.Mechanics.PressureUnit.Parse(unit)));
                    }
                    var olresult1 = _DeviceCommInstance.GetPressureModelOnlineState(OnLinePressureModelType.High);
                    if (olresult1.IsCorrect && olresult1.Result == OnOFFLineState.Online)
                    {
                        var lresult = _DeviceCommInstance.SetPressureModelUnit(PressureModel.Medium, UnitConversion(Selbera.Domain.Mechanics.PressureUnit.Parse(unit)));
                    }
                    var lresult3 = _DeviceCommInstance.SetPressureModelUnit(PressureModel.Main, UnitConversion(Selbera.Domain.Mechanics.PressureUnit.Parse(unit)));
                    if (lresult3.IsCorrect)
                    {
                        _ControllerRanges = new PressureRange[2];
                        _SetPointRange = null;
                        return true;
                    }
                }

                return false;
            }
        }

        /// <inheritdoc/>
        SlewRateType IPressureController.SlewRateType { get { return SlewRateType.Actual; } }

        /// <inheritdoc/>
        bool IPressureController.SetMaxSlewrateValue()
        {
            // With multiple control modes the maximum rate is reached by restoring the mode saved
            // in InitializeDevice: Standard and MultiPress are simply set again, StandardHigh is
            // set and then the custom-rate flag is cleared, and any other saved mode returns false
            // without a write. Older firmware only clears the custom-rate flag.
            if (_supplyMultipleControlMode)
            {
                if (InitialControlMode == ControlMode.Standard || InitialControlMode == ControlMode.MultiPress)
                {
                    return _DeviceCommInstance.SetCurrentControlMode(InitialControlMode).IsCorrect;
                }
                else
                {
                    if (InitialControlMode == ControlMode.StandardHigh)
                    {
                        if (_DeviceCommInstance.SetCurrentControlMode(InitialControlMode).IsCorrect)
                        {
                            return _DeviceCommInstance.SetOpenMaxControlPressureSpeed(false).IsCorrect;
                        }
                    }
                    return false;
                }
            }
            else
            {
                return _DeviceCommInstance.SetOpenMaxControlPressureSpeed(false).IsCorrect;
            }
        }

        /// <inheritdoc/>
        bool IPressureController.SetSlewrateValue(Pressure value)
        {
            // A null rate means there is nothing to change and counts as success.
            if (value == null)
            {
                return true;
            }
            // The allowed rate range is read from the device on every call; a failed read leaves
            // it Empty and the call returns false.
            Selbera.Domain.Mechanics.PressureRange range = Selbera.Domain.Mechanics.PressureRange.Empty;
            var result = _DeviceCommInstance.GetPressureControlRateRange();
            if (result.IsCorrect)
            {
                range = result.Result;
            }
            if (range.IsEmpty()) return false;
            // The requested rate is converted to the range's unit and clamped into it: with a
            // 0.1..50 kPa/s range, 80 becomes 50 and 0.05 becomes 0.1.
            var rate = value.ToSelbera();
            rate = rate.ToUnit(range.Unit);
            if (!range.Contains(rate))
            {
                if (rate > range.Upper)
                {
                    rate = range.Upper;
                }
                else if (rate < range.Lower)
                {
                    rate = range.Lower;
                }
            }
            // With multiple control modes, a rate at the top of the range goes through
            // SetMaxSlewrateValue; a lower rate first sets the custom-rate flag and only then
            // writes the value, stopping with false if the flag write fails.
            if (_supplyMultipleControlMode)
            {
                if (rate >= range.Upper)
                {
                    return ((IPressureController)this).SetMaxSlewrateValue();
                }
                else
                {
                    if (_DeviceCommInstance.SetOpenMaxControlPressureSpeed(true).IsCorrect)
                    {
                        var vresult = _DeviceCommInstance.SetPressureControlRate(rate.Value);
                        return vresult.IsCorrect;
                    }
                    else return false;
                }
            }
            else
            {
                // Older firmware writes the value first and then sets the custom-rate flag to
                // whether the rate is below the top, so a clamped 50 in a 0.1..50 range clears the
                // flag.
                var vresult = _DeviceCommInstance.SetPressureControlRate(rate.Value);
                if (!vresult.IsCorrect)
                {
                    return false;
                }
                else
                {
                    vresult = _DeviceCommInstance.SetOpenMaxControlPressureSpeed(rate < range.Upper);
                    return vresult.IsCorrect;
                }
            }
        }

        /// <inheritdoc/>
        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock(_lock)
            {
                // Max goes through SetMaxSlewrateValue; Medium and Min set the custom-rate flag,
                // with its result ignored, and then write a value taken from the device's rate
                // range.
                if (mode == SlewRateMode.Max)
                {
                    return ((IPressureController)this).SetMaxSlewrateValue();
                }
                Selbera.Domain.Mechanics.PressureRange range = Selbera.Domain.Mechanics.PressureRange.Empty;
                var result = _DeviceCommInstance.GetPressureControlRateRange();
                if (result.IsCorrect)
                {
                    range = result.Result;
                }
                if (range.IsEmpty()) return false;
                _DeviceCommInstance.SetOpenMaxControlPressureSpeed(true);
                Selbera.Domain.Mechanics.Pressure target = Selbera.Domain.Mechanics.Pressure.Empty;
                // Medium is half the range width, (upper - lower) / 2, so a 0..20 range gives 10;
                // Min is the lower bound.
                if (mode == SlewRateMode.Medium) target = new Selbera.Domain.Mechanics.Pressure((range.UpperValue - range.LowerValue) / 2, range.Unit);
                else if (mode == SlewRateMode.Min) target = range.Lower;
                return _DeviceCommInstance.SetPressureControlRate(target.Value).IsCorrect;
            }
        }

        /// <inheritdoc/>
        PressureRange IPressureController.GetSlewrateRange()
        {
            // Reads the allowed rate range without taking _lock and returns it as a PressureRange
            // in the device's unit; Empty on failure.
            var result = _DeviceCommInstance.GetPressureControlRateRange();
            if (result.IsCorrect)
            {
                return new PressureRange(result.Result.Lower.Value, result.Result.Upper.Value, result.Result.Unit.ToString());
            }
            else
            {
                return PressureRange.Empty;
            }
        }

        /// <inheritdoc/>
        Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetTargetPressure();
                if (result.IsCorrect)
                {
                    var tvalue = result.Result.pressure.Value;
                    var tunit = result.Result.pressure.Unit;
                    return new Pressure(tvalue, tunit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <inheritdoc/>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                // Test mode returns random current and target values from 0 up to below 1 MPa,
                // rounded to 3 decimals, without device traffic.
                if (SystemTestDevice.IsTestMode)
                {
                    System.Random rnd = new Random(DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(new Pressure(Math.Round(rnd.NextDouble(), 3), "MPa"), new Pressure(Math.Round(rnd.NextDouble(), 3), "MPa"), null, null, true, Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control, false, false);
                }

                // Starting value returned unchanged when the read fails: empty pressures, Unknown
                // mode, not stable and no fault.
                var result = new PressureControllerMeasureValue(Pressure.Empty, Pressure.Empty, null, null, false, Cal2.MetrologyBase.MeasureValue.PressureControlMode.Unknown, false, false);
                Selbera.Comm.Devices.iResponse<PressureControllerData_AllData> crueallData;
                if (_supplyNewAllData)
                    crueallData = _DeviceCommInstance.GetPressureControllerData_AllData_New();
                else
                    crueallData = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (crueallData.IsCorrect)
                {
                    result.TargetPressure = new Pressure(crueallData.Result.TargetPressure.Value, crueallData.Result.TargetPressure.Unit.Display);
                    result.CurrentPressure = new Pressure(crueallData.Result.CurrentPressure.Value, crueallData.Result.CurrentPressure.Unit.Display);
                    // Control, Measure, PauseControl and PauseVent map one to one; any other
                    // library mode becomes Unknown.
                    if (crueallData.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Control)
                        result.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control;
                    else if (crueallData.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Measure)
                        result.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Measure;
                    else if (crueallData.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.PauseControl)
                        result.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.PauseControl;
                    else if (crueallData.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.PauseVent)
                        result.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.PauseVent;
                    else
                        result.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Unknown;
                    result.StableState = crueallData.Result.StableState == PressureStableState.Stable;
                    // A missing unit or a NaN electrical reading is reported as
                    // PhysicalQuantity.Empty rather than as a number.
                    if (string.IsNullOrEmpty(crueallData.Result.ElectricalUnit) || double.IsNaN(crueallData.Result.ElectricalValue))
                        result.CurrentElectricalValue = PhysicalQuantity.Empty;
                    else
                        result.CurrentElectricalValue = PhysicalQuantity.CreateRightInstance(crueallData.Result.ElectricalValue, crueallData.Result.ElectricalUnit);
                    // SwitchConvert gives null when the device sent no switch data;
                    // RangeChangingState is set false here on every successful read.
                    result.CurrentSwitchValue = SwitchConvert(crueallData.Result.SwitchValue);
                    result.IsFault = crueallData.Result.IsError;
                    result.RangeChangingState = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Translates the library switch record into the metrology type: Open becomes On, Close
        /// becomes Off and any other state Unknown, for the current state and both action points,
        /// and each action pressure is copied with its unit. A null input returns null.
        /// </summary>
        private Cal2.MetrologyBase.Electricity.SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue)
        {
            if (switchValue == null)
                return null;
            Cal2.MetrologyBase.Electricity.SwitchValue sw = new Cal2.MetrologyBase.Electricity.SwitchValue();
            if (switchValue.CurrentStatus == OpenCloseState.Open)
                sw.CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.On;
            else if (switchValue.CurrentStatus == OpenCloseState.Close)
                sw.CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
            else
                sw.CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
            if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Open)
                sw.Status1 = Cal2.MetrologyBase.Electricity.SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == OpenCloseState.Close)
                sw.Status1 = Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
            else
                sw.Status1 = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
            sw.ActionPressure1 = new Pressure(switchValue.FitstActionValue.ActionPressure.Value, switchValue.FitstActionValue.ActionPressure.Unit.ToString());
            if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Open)
                sw.Status2 = Cal2.MetrologyBase.Electricity.SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == OpenCloseState.Close)
                sw.Status2 = Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
            else
                sw.Status2 = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
            sw.ActionPressure2 = new Pressure(switchValue.SecondActionValue.ActionPressure.Value, switchValue.SecondActionValue.ActionPressure.Unit.ToString());
            return sw;
        }

        /// <inheritdoc/>
        bool IPressureController.SetPressureType(Cal2.MetrologyBase.PressureSensorType sensorType)
        {
            lock (_lock)
            {
                //增加了新功能
                if (((IPressureController)this).GetPressureType() == sensorType)
                {
                    // Nothing is written when the device already reports the requested type;
                    // GetPressureType takes _lock again on this thread, which C# permits.
                    return true;
                }
                // For DeviceModel APC2P or APC2A the type is not written and true is returned; a
                // failed model read falls through to the write.
                var result = _DeviceCommInstance.GetPressureModelLimitSetting();
                if (result.IsCorrect && (result.Result.DeviceModel == DeviceModelEnum.APC2P || result.Result.DeviceModel == DeviceModelEnum.APC2A))
                    return true;
                PressureType pressureType = PressureType.Unknown;
                // A sensor type other than G, D or A is written as PressureType.Unknown.
                if (sensorType == PressureSensorType.G)
                    pressureType = PressureType.Gauge;
                else if (sensorType == PressureSensorType.D)
                    pressureType = PressureType.Differential;
                else if (sensorType == PressureSensorType.A)
                    pressureType = PressureType.Abs;
                var mresult = _DeviceCommInstance.SetPressureModelPressureType(PressureModel.Main, pressureType);
                if (mresult.IsCorrect)
                {
                    _ControllerRanges = new PressureRange[2];//修改了主模块量程，子模块量程也得修改
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureModelPressureType(PressureModel.Main);
                if (result.IsCorrect)
                {
                    if (result.Result == PressureType.Gauge)
                        return PressureSensorType.G;
                    else if (result.Result == PressureType.Differential)
                        return PressureSensorType.D;
                    else if (result.Result == PressureType.Abs)
                        return PressureSensorType.A;
                    return PressureSensorType.Unknow;
                }
                return PressureSensorType.Unknow;
            }
        }

        /// <inheritdoc/>
        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureModelUnit(PressureModel.Main);
                if (result.IsCorrect)
                {
                    var vunit = result.Result;
                    return vunit.ToString();
                }
                return string.Empty;
            }

        }

        /// <inheritdoc/>
        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            // Returns the first external module from GetMultipleExternalPressureModuleInfo, which
            // lists P5 before P6; null when neither is online.
            List<PressureModuleInfo> k = ((IGetMultipleExternalPressureModuleInfo)this).GetMultipleExternalPressureModuleInfo();
            return k.FirstOrDefault();
        }

        /// <inheritdoc/>
        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        /// <inheritdoc/>
        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                Pressure value = new Pressure();
                // When the custom-rate flag reads false the device is taken to run at full speed
                // and the top of the rate range is reported; otherwise, or when that range read
                // fails, the current rate setting is read.
                var openmax = _DeviceCommInstance.GetOpenMaxControlPressureSpeed();
                if (openmax.IsCorrect && !openmax.Result)
                {
                    var result = _DeviceCommInstance.GetPressureControlRateRange();
                    if (result.IsCorrect)
                    {
                        value.P = result.Result.Upper.Value;
                        value.Unit = Unit.GetUnit(result.Result.Unit.ToString());
                        // The value is boxed and cast to T, so T must be Pressure or one of its
                        // base types; any other T throws InvalidCastException.
                        return (T)(object)value;
                    }
                }
                var termresult = _DeviceCommInstance.GetPressureControlRate();
                if (termresult.IsCorrect)
                {
                    value.P = termresult.Result.Value;
                    value.Unit = Unit.GetUnit(termresult.Result.Unit.Display);
                }
                // A failed rate read returns the default-constructed Pressure.
                return (T)(object)value;
            }
        }
        #endregion

        #region Implementation of IPressureControlRate

        /// <summary>
        /// Reads the pressure control rate, as a change per second (null when the read fails), as P23 reads it.
        /// </summary>
        ChangeRate<Pressure> IPressureControlRate.GetPressureControlRate()
        {
            lock (_lock)
            {
                var ret = _DeviceCommInstance.GetPressureControlRate();
                if (ret.IsCorrect)
                {
                    return new ChangeRate<Pressure>()
                    {
                        Value = ret.Result.ToACal(),
                        Period = TimeSpan.FromSeconds(1)
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Sets the pressure control rate: its value goes on as the slew rate (a per-second value), as P23 sets it.
        /// </summary>
        bool IPressureControlRate.SetPressureControlRate(ChangeRate<Pressure> pressureChangeRate)
        {
            // Goes through SetSlewrateValue, so the same clamping and max-speed handling apply;
            // Period is not looked at.
            return ((IPressureController)this).SetSlewrateValue(pressureChangeRate.Value);
        }

        #endregion

        #region Snaps As IPressureGauge

        /// <inheritdoc/>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            // Only stores the channel type; the gauge reads below use the main module.
            _PressureChannelType = channelType;
        }

        /// <inheritdoc/>
        Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressure(PressureModel.Main);
                if (result.IsCorrect)
                {
                    var pvalue = result.Result.pressure.Value;
                    var punit = result.Result.pressure.Unit;
                    return new Pressure(pvalue, punit.ToString());
                }
                return Pressure.Empty;
            }
        }

        /// <inheritdoc/>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                PressureRange range = PressureRange.Empty;
                var result = _DeviceCommInstance.GetControlPressureModelRange(PressureModel.Main);
                if (result.IsCorrect)
                    range = new PressureRange(result.Result.LowerValue, result.Result.UpperValue, result.Result.Unit.ToString());
                return range;
            }
        }

        /// <inheritdoc/>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                // Writes the main module unit only, mapped through UnitCorrespondence, and clears
                // the cached ranges just as the controller unit change does.
                var result = _DeviceCommInstance.SetPressureModelUnit(PressureModel.Main, UnitConversion(Selbera.Domain.Mechanics.PressureUnit.Parse(unit)));
                if (result.IsCorrect)
                {
                    _ControllerRanges = new PressureRange[2];
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.ClearPressureModel(PressureModel.Main);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }
        #endregion

        #region IPressureUnitConversionType

        /// <summary>
        /// Units the device is sent in place of the caller's unit. UnitConversion uses this map for
        /// unit settings and PressureConversion converts target values, so setting "mmHg" selects
        /// mmHg_0C and a 10 inH2O_60F target is sent as its kPa equivalent. Units not listed pass
        /// through unchanged.
        /// </summary>
        private readonly Dictionary<Selbera.Domain.Unit, Selbera.Domain.Unit> UnitCorrespondence = 
            new Dictionary<Selbera.Domain.Unit, Selbera.Domain.Unit>()
            {
                {Selbera.Domain.Mechanics.PressureUnit.ftH2O_60F,Selbera.Domain.Mechanics.PressureUnit.kPa},
                {Selbera.Domain.Mechanics.PressureUnit.inH2O_60F,Selbera.Domain.Mechanics.PressureUnit.kPa},
                {Selbera.Domain.Mechanics.PressureUnit.mPa,Selbera.Domain.Mechanics.PressureUnit.Pa},
                {Selbera.Domain.Mechanics.PressureUnit.uPa,Selbera.Domain.Mechanics.PressureUnit.Pa},
                {Selbera.Domain.Mechanics.PressureUnit.GPa,Selbera.Domain.Mechanics.PressureUnit.MPa},
                {Selbera.Domain.Mechanics.PressureUnit.oz_in2,Selbera.Domain.Mechanics.PressureUnit.psi},
                {Selbera.Domain.Mechanics.PressureUnit.kg_m2,Selbera.Domain.Mechanics.PressureUnit.kg_cm2},
                {Selbera.Domain.Mechanics.PressureUnit.inH2O,Selbera.Domain.Mechanics.PressureUnit.inH2O_4C},
                {Selbera.Domain.Mechanics.PressureUnit.mmH2O,Selbera.Domain.Mechanics.PressureUnit.mmH2O_4C},
                {Selbera.Domain.Mechanics.PressureUnit.mH2O_4C,Selbera.Domain.Mechanics.PressureUnit.mmH2O_4C},
                {Selbera.Domain.Mechanics.PressureUnit.cmH2O_4C,Selbera.Domain.Mechanics.PressureUnit.mmH2O_4C},
                {Selbera.Domain.Mechanics.PressureUnit.cmH2O_20C,Selbera.Domain.Mechanics.PressureUnit.mmH2O_20C},
                {Selbera.Domain.Mechanics.PressureUnit.mH2O_20C,Selbera.Domain.Mechanics.PressureUnit.mmH2O_20C},
                {Selbera.Domain.Mechanics.PressureUnit.inHg,Selbera.Domain.Mechanics.PressureUnit.inHg_0C},
                {Selbera.Domain.Mechanics.PressureUnit.cmHg_0C,Selbera.Domain.Mechanics.PressureUnit.mmHg_0C},
                {Selbera.Domain.Mechanics.PressureUnit.mHg_0C,Selbera.Domain.Mechanics.PressureUnit.mmHg_0C},
                {Selbera.Domain.Mechanics.PressureUnit.mmHg,Selbera.Domain.Mechanics.PressureUnit.mmHg_0C},
                {Selbera.Domain.Mechanics.PressureUnit.ftH2O,Selbera.Domain.Mechanics.PressureUnit.ftH2O_4C},
            };
        /// <summary>
        /// 获取其他等效易获取单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private Selbera.Domain.Unit UnitConversion(Selbera.Domain.Unit unit)
        {
            if (UnitCorrespondence.ContainsKey(unit))
            {
                return UnitCorrespondence[unit];
            }
            return unit;
        }

        /// <summary>
        /// Converts the value, not only its label, to the mapped unit; unlisted units return the
        /// input as it is.
        /// </summary>
        private Selbera.Domain.Mechanics.Pressure PressureConversion(Selbera.Domain.Mechanics.Pressure pressure)
        {
            if (UnitCorrespondence.ContainsKey(pressure.Unit))
            {
                return pressure.ToUnit(UnitCorrespondence[pressure.Unit]);
            }
            return pressure;
        }
        #endregion

        #region ISwitchActionTapping
        ///<inheritdoc/>
        bool ITapper.SwitchTapper(string tapperID)
        {
            return false;
        }

        ///<inheritdoc/>
        bool ITapper.Tap(int tapCount, double eachTapSecond)
        {
            // Tapping is done by pulsing the 24 V loop supply: for each tap it is switched on,
            // held for eachTapSecond, switched off, then followed by a fixed pause of 1, so 3 taps
            // of 0.5 wait 3 × (0.5 + 1) = 4.5 in total. Open24V results are ignored and _lock is
            // not taken.
            if (_DeviceCommInstance == null)
                return false;
            for (int i = 0; i < tapCount; i++)
            {
                ((I24VPower)this).Open24V(true);
                DispatcherSleeper.Sleep(eachTapSecond);
                ((I24VPower)this).Open24V(false);
                DispatcherSleeper.Sleep(1f);
            }
            return true;
        }

        ///<inheritdoc/>
        bool ITapper.StopTap()
        {
            // Switches the loop supply off and waits the fixed pause of 1; true does not depend on
            // the Open24V result.
            if (_DeviceCommInstance == null)
                return false;
            ((I24VPower)this).Open24V(false);
            DispatcherSleeper.Sleep(1f);
            return true;
        }

        private List<TappingMode> _SupportTapingMode = new List<TappingMode>() { TappingMode.PrimaryTapMode };

        /// <inheritdoc/>
        List<TappingMode> ITapper.SupportTapingModeList { get { return _SupportTapingMode; } }

        private TappingMode _CurrentTapingMode = TappingMode.PrimaryTapMode;
        /// <inheritdoc/>
        TappingMode ITapper.CurrentTapingMode
        {
            get { return _CurrentTapingMode; }
            // Values not in _SupportTapingMode, which holds only PrimaryTapMode, are ignored
            // without error.
            set { if (_SupportTapingMode.Contains(value)) _CurrentTapingMode = value; }
        }
        #endregion

        #region IFieldbusTransmitter

        /// <inheritdoc/>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (_lock)
            {
                bool result = false;
                // Each case reports whether a link to that transmitter kind is up, all under
                // _lock; an ID without a case returns false.
                switch (transmitterTypeID)
                {
                    // 10030010 needs no fieldbus link and returns true at once, as does 30002040
                    // further down.
                    case 10030010:
                        result = true;
                        break;
                    case 10030020:
                        // The 10030020 branch switches the electric measure function to HART when
                        // another is active, then reuses an already listed device: true when it is
                        // connected, otherwise it connects to the first device in the list.
                        var gresult = _DeviceCommInstance.GetElectricMeasureFunction();
                        if (gresult.IsCorrect)
                        {
                            if (!(_DeviceCommInstance.GetElectricMeasureFunction().Result == ElectricMeasureFunction.HART))
                                _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.HART, 0);
                            var vresult = _DeviceCommInstance.GetHartDevices();
                            if (vresult.IsCorrect && vresult.Result.Count > 0)
                            {
                                var cresult = _DeviceCommInstance.IsHartDeviceConnected();
                                if (cresult.IsCorrect && cresult.Result)
                                {
                                    result = true;
                                }
                                else
                                {
                                    if (_DeviceCommInstance.ConnectHartDevice(vresult.Result[0]).IsCorrect)
                                    {
                                        result = true; 
                                    }
                                }
                            }
                            else
                            {
                                // No device listed: the HART supply mode is set to Close, a search
                                // is started and the list is polled every 3 s. redCount starts at
                                // -1 and the loop ends once it passes 10, so there are up to 12
                                // polls, about 36 s; finding a device breaks out with redCount at
                                // most 10.
                                _DeviceCommInstance.SetHartSupplyMode(ResistancePowerSupplyMode.Close);
                                _DeviceCommInstance.SearchHart(SearchState.Start);
                                int redCount = -1;
                                do
                                {
                                    System.Threading.Thread.Sleep(3000);
                                    vresult = _DeviceCommInstance.GetHartDevices();
                                    if (vresult.IsCorrect && vresult.Result.Count > 0)
                                    {
                                        break;
                                    }
                                    redCount++;
                                } while (redCount <= 10);
                                // The redCount test tells a found device from a timed-out search.
                                // After connecting, the link is checked every 500 ms up to 7 times
                                // (indexCount from -1 to 5), about 3.5 s, before the call gives up
                                // with false.
                                if ((redCount <= 10) && _DeviceCommInstance.ConnectHartDevice(vresult.Result[0]).IsCorrect)
                                {
                                    int indexCount = -1;
                                    do
                                    {
                                        System.Threading.Thread.Sleep(500);
                                        var isConnect = _DeviceCommInstance.IsHartDeviceConnected();
                                        if (isConnect.IsCorrect && isConnect.Result)
                                        {
                                            result = true;
                                            break;
                                        }
                                        indexCount++;
                                    } while (indexCount <= 5);
                                }
                            }

                        }
                        else
                        {
                            result = false;
                        } 
                        break;
                    case 10030030:
                        // The 10030030 branch switches the measure function to PA when another is
                        // active and searches for PA devices, polling the list once a second and
                        // issuing a new SearchPA after each empty answer, up to 12 polls; it then
                        // connects to the first device's address.
                        var qresult = _DeviceCommInstance.GetElectricMeasureFunction();
                        if (qresult.IsCorrect)
                        {
                            if (!(_DeviceCommInstance.GetElectricMeasureFunction().Result== ElectricMeasureFunction.PA))
                                _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.PA, 0);
                            //先查询控制器在线的PA仪表
                            var searchPA = _DeviceCommInstance.SearchPA();
                            int StartCount = -1;
                            Selbera.Comm.Devices.iResponse<List<PAMassage>> paLinks;
                            do
                            {
                                System.Threading.Thread.Sleep(1000);
                                paLinks = _DeviceCommInstance.GetPAMassage();
                                if (paLinks.IsCorrect && paLinks.Result.Count > 0)
                                {
                                    break;
                                }
                                StartCount++;
                                searchPA = _DeviceCommInstance.SearchPA();
                            } while (StartCount <= 10);
                            if ((StartCount <= 10) && _DeviceCommInstance.ConnectPA(paLinks.Result[0].Address).IsCorrect)
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case 30002040:
                        result = true;
                        break;
                }
                return result;
            }
        }

        /// <inheritdoc/>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                // Online checks differ by kind: 10030020 asks whether the HART device is
                // connected, 10030030 counts any readable PA serial number as online, 10030010 and
                // 10030040 report true, and unlisted IDs, 30002040 among them, report false.
                bool result = false;
                switch (transmitterTypeID)
                {
                    case 10030010:
                        result = true;
                        break;
                    case 10030020:
                        var hrresult = _DeviceCommInstance.IsHartDeviceConnected();
                        result = hrresult.IsCorrect && hrresult.Result;
                        break;
                    case 10030030:
                        var paresult = _DeviceCommInstance.GetPADeviceSerialNumber();
                        result = paresult.IsCorrect;
                        break;
                    case 10030040:
                        result = true;
                        break;
                }
                return result;
            }
        }

        #endregion

        #region IHartTransmitter

        /// <inheritdoc/>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                // Domain process IDs map to library items: PV and AO to themselves, LOOP to
                // Current and Percent to AOPercent; an unknown ID asks for HartProcessItem.None.
                global::Selbera.Comm.HartProtocal.HartProcessItem item = global::Selbera.Comm.HartProtocal.HartProcessItem.None;
                if (hartProcessTypeID == Cal2.DomainModel.HART.PV.ID)
                    item = global::Selbera.Comm.HartProtocal.HartProcessItem.PV;
                else if (hartProcessTypeID == Cal2.DomainModel.HART.AO.ID)
                    item = global::Selbera.Comm.HartProtocal.HartProcessItem.AO;
                else if (hartProcessTypeID == Cal2.DomainModel.HART.LOOP.ID)
                    item = global::Selbera.Comm.HartProtocal.HartProcessItem.Current;
                else if (hartProcessTypeID == Cal2.DomainModel.HART.Percent.ID)
                    item = global::Selbera.Comm.HartProtocal.HartProcessItem.AOPercent;
                var result = _DeviceCommInstance.GetHartDeviceProcessInfo(item);
                if (result.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(result.Result.Value, result.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <inheritdoc/>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                // Accepts any parameter without sending anything to the device and reports
                // success.
                return true;
            }
        }

        /// <inheritdoc/>
        bool IHARTTransmitter.SetHartProcessDisplay(global::Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (_lock)
            {
                // Loop is sent as HartProcessItem.Current and the other supported items as
                // themselves; an item outside these five leaves result null and returns false.
                iResponse result = null;
                if (item == global::Selbera.Comm.HartProtocal.HartProcessItem.AO)
                    result = _DeviceCommInstance.SetHartDeviceProcess(global::Selbera.Comm.HartProtocal.HartProcessItem.AO);
                else if (item == global::Selbera.Comm.HartProtocal.HartProcessItem.Loop)
                    result = _DeviceCommInstance.SetHartDeviceProcess(global::Selbera.Comm.HartProtocal.HartProcessItem.Current);
                else if (item == global::Selbera.Comm.HartProtocal.HartProcessItem.AOPercent)
                    result = _DeviceCommInstance.SetHartDeviceProcess(global::Selbera.Comm.HartProtocal.HartProcessItem.AOPercent);
                else if (item == global::Selbera.Comm.HartProtocal.HartProcessItem.PV)
                    result = _DeviceCommInstance.SetHartDeviceProcess(global::Selbera.Comm.HartProtocal.HartProcessItem.PV);
                else if (item == global::Selbera.Comm.HartProtocal.HartProcessItem.None)
                    result = _DeviceCommInstance.SetHartDeviceProcess(global::Selbera.Comm.HartProtocal.HartProcessItem.None);
                return result != null && result.IsCorrect;
            }
        }

        #endregion

        #region Get Transmitter info
        /// <inheritdoc/>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                Cal2.DomainModel.TransmitterDeviceInfo transmitterInfo = null;
                // Connects first with reConnect false; when that fails, or for IDs without an info
                // reader, null is returned.
                if ((this as IHARTTransmitter).ConnectTransmitter(transmitterTypeID, false, null))
                {
                    switch (transmitterTypeID)
                    {
                        case 10030010:
                            break;
                        case 10030020:
                            var hresult = _DeviceCommInstance.GetHartDeviceAllInfo();
                            if (hresult.IsCorrect)
                            {
                                // HART info text is split on ';' into groups and each group on
                                // '|'. Group 1 gives tag, manufacturer, name and serial in that
                                // order; group 3 gives unit, lower and upper bound and, at index
                                // 4, the transfer function text; group 2 index 4 gives the
                                // resolution text. Fewer groups or fields return null.
                                string[] strinfos = hresult.Result.Split(';');
                                if (strinfos.Length > 2)
                                {
                                    var info1 = strinfos[0].Split('|');
                                    var info2 = strinfos[1].Split('|');
                                    var info3 = strinfos[2].Split('|');
                                    if (info1.Length > 3 && info2.Length > 4 && info3.Length > 4)
                                    {
                                        try
                                        {
                                            transmitterInfo = new Cal2.DomainModel.TransmitterDeviceInfo();
                                            transmitterInfo.Tag = info1[0];
                                            transmitterInfo.Manufacturer = info1[1];
                                            transmitterInfo.Name = info1[2];
                                            transmitterInfo.SerialNumber = info1[3];
                                            transmitterInfo.Range = new PressureRange(double.Parse(info3[1]), double.Parse(info3[2]), PressureUnit.Parse(info3[0]));
                                            // Resolution is one step of the last decimal shown:
                                            // "0.01" has 2 digits after the point, so 1 / 10^2 =
                                            // 0.01; text without a point gives 0.1.
                                            if (info2[4].Contains("."))
                                            {
                                                int resLen = info2[4].Length - info2[4].IndexOf('.') - 1;
                                                transmitterInfo.Resolution = 1 / Math.Pow(10, resLen);
                                            }
                                            else
                                            {
                                                transmitterInfo.Resolution = 0.1;
                                            }
                                            // Any transfer text containing "Linear" gives Linear;
                                            // any other text becomes Square.
                                            transmitterInfo.TransferFunction = info3[4].Contains("Linear") ? TransferFunction.Linear : TransferFunction.Square;
                                        }
                                        catch
                                        {
                                            // A parse failure in any field discards the partly
                                            // filled info and returns null.
                                            transmitterInfo = null;
                                        }
                                    }

                                }
                            }
                            break;
                        case 10030030:
                            var presult = _DeviceCommInstance.GetPADeviceAllInfo();
                            if (presult.IsCorrect)
                            {
                                if (presult.IsCorrect)
                                {
                                    string[] strinfos = presult.Result.Split(';');
                                    // PA info text needs at least six ';' fields: field 1 is
                                    // comma-split for manufacturer (index 1) and name (index 3),
                                    // field 2 is the serial number, fields 3 and 4 the range
                                    // bounds and field 5 the unit.
                                    if (strinfos.Length > 5)
                                    {
                                        var info1 = strinfos[1].Split(',');
                                        if (info1.Length > 3)
                                        {
                                            try
                                            {
                                                transmitterInfo = new Cal2.DomainModel.TransmitterDeviceInfo();
                                                transmitterInfo.Name = info1[3];
                                                transmitterInfo.Manufacturer = info1[1];
                                                transmitterInfo.SerialNumber = strinfos[2];
                                                transmitterInfo.Range = new PressureRange(double.Parse(strinfos[3]), double.Parse(strinfos[4]), PressureUnit.Parse(strinfos[5]));
                                            }
                                            catch
                                            {
                                                transmitterInfo = null;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case 30002040:
                            break;
                    }
                }
                return transmitterInfo;
            }
        }

        /// <inheritdoc/>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            return true;
        }
        #endregion

        #region IProfibusTransmitter

        /// <inheritdoc/>
        bool IProfibusTransmitter.IsProfibusEnabled()
        {
            return true;
        }

        /// <inheritdoc/>
        PhysicalQuantity IProfibusTransmitter.GetProfibusProcessValue(int profibusProcessTypeID)
        {
            lock (_lock)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;
                // Unknown process IDs fall back to BlockPV, the same item used for
                // TRANS1_PRIMARY_VALUE.
                PAProcessItem type = PAProcessItem.BlockPV;
                if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID)
                {
                    type = PAProcessItem.BlockPV;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID)
                {
                    type = PAProcessItem.SensorPV;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID)
                {
                    type = PAProcessItem.Channel1;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID)
                {
                    type = PAProcessItem.Channel2;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID)
                {
                    type = PAProcessItem.Channel3;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_STATIC_PRESS_VALUE.ID)
                {
                    type = PAProcessItem.Channel4;
                }
                var result = _DeviceCommInstance.GetProcess(type);
                if (result.IsCorrect)
                {
                    value = PhysicalQuantity.CreateRightInstance(result.Result.Value, result.Result.Unit);
                }
                return value;
            }
        }

        /// <inheritdoc/>
        bool IProfibusTransmitter.SetProfibusProcessDisplay(int profibusProcessTypeID)
        {
            return true;
        }
        #endregion

        #region IPressureModule

        /// <inheritdoc/>
        List<PressureModuleInfo> IGetInnerPressureModuleInfo.GetInnerPressureModuleInfo()
        {
            lock (_lock)
            {
                List<PressureModuleInfo> result = new List<PressureModuleInfo>();
                try
                {
                    // Both inner modules are checked in this order, High then Low. High reads
                    // PressureModel.Medium and Low reads PressureModel.High, the same pairing
                    // InitializeDevice and SetTargetPressure use when switching modules.
                    List<OnLinePressureModelType> typelist = new List<OnLinePressureModelType>()
                    {
                        OnLinePressureModelType.High,
                        OnLinePressureModelType.Low,
                    };

                    foreach (var type in typelist)
                    {
                        var onlinestate = _DeviceCommInstance.GetPressureModelOnlineState(type);
                        if (onlinestate.IsCorrect && onlinestate.Result == OnOFFLineState.Online)
                        {
                            PressureModuleInfo moduleinfo = new PressureModuleInfo();
                            var moduleresult = _DeviceCommInstance.GetControlPressureModelInfo(type == OnLinePressureModelType.High ? PressureModel.Medium : PressureModel.High);
                            if (moduleresult.IsCorrect)
                            {
                                // A module is listed only when it is online and both its info and
                                // range reads succeed; Name holds the enum name that
                                // ControllerRanges looks for, and the serial is the text before
                                // the first comma.
                                moduleinfo.Name = type.ToString();
                                string[] strs = moduleresult.Result.Split(',');
                                moduleinfo.SerialNumber = strs[0];
                                var rangeresult = _DeviceCommInstance.GetControlPressureModelRange(type == OnLinePressureModelType.High ? PressureModel.Medium : PressureModel.High);
                                if (rangeresult.IsCorrect)
                                {
                                    moduleinfo.Range = new PressureRange(rangeresult.Result.LowerValue, rangeresult.Result.UpperValue, rangeresult.Result.Unit.ToString());
                                    result.Add(moduleinfo);
                                }
                            }
                        }
                    }
                    return result;
                }
                catch (Exception )
                {
                    // Any exception ends the scan and returns the modules collected so far.
                    return result;
                }
            }
        }

        /// <inheritdoc/>
        List<PressureModuleInfo> IGetMultipleExternalPressureModuleInfo.GetMultipleExternalPressureModuleInfo()
        {
            lock (_lock)
            {
                List<PressureModuleInfo> result = new List<PressureModuleInfo>();
                // Reads the online state of every module position in one call; entries 2 and 3 are
                // the external positions, reported as P5 (PressureModel.Sub) and P6 (Sub2). The
                // list needs at least four entries for ElementAt.
                var onlinestate = _DeviceCommInstance.GetPressureModelOnlineState();
                if (onlinestate.IsCorrect)
                {
                    var onLinePressureModelTypes = onlinestate.Result;
                    var sub = onLinePressureModelTypes.ElementAt(2);

                    if (sub == OpenCloseState.Open)
                    {
                        PressureModuleInfo moduleinfo = new PressureModuleInfo();
                        moduleinfo.Position = PressureModulePosition.P5;
                        var pressureModel = PressureModel.Sub;
                        var moduleresult = _DeviceCommInstance.GetControlPressureModelInfo(pressureModel);
                        if (moduleresult.IsCorrect)
                        {
                            var model = moduleresult.Result;
                            var values = model.Split(',');
                            // Module info text is comma-separated with at least three parts; part
                            // 0 is the serial and part 1 a range text that PressureRange.TryParse
                            // must accept.
                            if (values.Length > 2)
                            {
                                moduleinfo.SerialNumber = values[0];
                                var rangeString = values[1];
                                PressureRange range;
                                if (PressureRange.TryParse(rangeString, out range))
                                {
                                    moduleinfo.Range = range;
                                }
                            }
                        }

                        // An open position is listed even when its info read or parse fails, then
                        // with only Position set.
                        result.Add(moduleinfo);
                    }
                    var mod4 = onLinePressureModelTypes.ElementAt(3);
                    if (mod4 == OpenCloseState.Open)
                    {
                        PressureModuleInfo moduleinfo = new PressureModuleInfo();
                        moduleinfo.Position = PressureModulePosition.P6;
                        var pressureModel = PressureModel.Sub2;
                        var moduleresult = _DeviceCommInstance.GetControlPressureModelInfo(pressureModel);
                        if (moduleresult.IsCorrect)
                        {
                            var model = moduleresult.Result;
                            var values = model.Split(',');
                            if (values.Length > 2)
                            {
                                moduleinfo.SerialNumber = values[0];
                                var rangeString = values[1];
                                PressureRange range;
                                if (PressureRange.TryParse(rangeString, out range))
                                {
                                    moduleinfo.Range = range;
                                }
                            }
                        }

                        result.Add(moduleinfo);
                    }                    
                }
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Reports the main module's range as the current inner control range; Empty on a failed
        /// read.
        /// </summary>
        PressureRange IMultiControlModuleOrRange.GetCurrentInnerModuleControlRange()
        {
            lock (_lock)
            {
                PressureRange result = PressureRange.Empty;
                var mresult = _DeviceCommInstance.GetControlPressureModelRange(PressureModel.Main);
                if (mresult.IsCorrect)
                    result = new PressureRange(mresult.Result.LowerValue, mresult.Result.UpperValue, mresult.Result.Unit.ToString());
                return result;
            }
        }

        #region IMultimeter

        /// <inheritdoc/>
        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList { get { return _SupportMeasureingGearList; } }

        /// <summary>
        /// Last gear the device accepted; it changes only after a successful function write, and
        /// InitializeDevice resets it.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;
        /// <inheritdoc/>
        MeasuringGearBase IMultimeter.PresentMeasuringGear { get { return _PresentMeasuringGear; } }

        /// <inheritdoc/>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            // Goes through the IMultimeter interface with RTDWireType.Wire4 as the wire type.
            return ((IMultimeter)this).SetMeasureGear(gear, RTDWireType.Wire4);
        }
        /// <inheritdoc/>
        public bool SetMeasureGear(MeasuringGearBase gear, Cal2.DomainModel.Temperatures.RTDWireType wire)
        {
            // The wire argument is not used; the gear kind alone picks the function. Current uses
            // E_EXT, voltage uses E_EXT01 for U100mV and E_EXT10 for any other voltage gear, both
            // with loop type 0, and switch passes switchType. Any other gear returns false. No
            // _lock is taken here.
            bool result = false;
            if (gear is CurrentMeasuringGear)
            {
                result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.E_EXT, 0).IsCorrect;
            }
            else if (gear is VoltageMeasuringGear)
            {
                if (gear.ID == VoltageMeasuringGear.U100mV.ID)
                    result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.E_EXT01, 0).IsCorrect;
                else
                    result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.E_EXT10, 0).IsCorrect;
            }
            else if (gear is SwitchMeasuringGear)
            {
                result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.Switch, switchType).IsCorrect;
            }
            if (result)
                _PresentMeasuringGear = gear;
            return result;
        }

        /// <inheritdoc/>
        bool IMultimeterWithLoopPower.SetMeasureGear(MeasuringGearBase gear, bool openLoop)
        {
            lock (_lock)
            {
                bool result = false;
                // openLoop true sends type 1 with the current and voltage functions, the same
                // value Open24V sends to switch the loop supply on; switch gears ignore openLoop
                // and pass switchType.
                int type = openLoop ? 1 : 0;
                if (gear is CurrentMeasuringGear)
                {
                    result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.E_EXT, type).IsCorrect;
                }
                else if (gear is VoltageMeasuringGear)
                {
                    VoltageMeasuringGear vgear = gear as VoltageMeasuringGear;
                    if (vgear == VoltageMeasuringGear.U100mV)
                    {
                        result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.E_EXT01, type).IsCorrect;
                    }
                    else
                    {
                        result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.E_EXT10, type).IsCorrect;
                    }
                }
                else if (gear is SwitchMeasuringGear)
                {
                    result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.Switch, switchType).IsCorrect;
                }
                if (result)
                    _PresentMeasuringGear = gear;
                return result;
            }
        }

        /// <inheritdoc/>
        bool IMultimeterWithLoopPower.GetLoopPowerState()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetCurrentGearLoopPowerState();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                // Returns the live electrical reading in whatever unit the active measure function
                // reports; Empty on failure.
                var result = _DeviceCommInstance.GetCurrentElectricMeasure();
                if (result.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(result.Result.MeasureValue, result.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }

        /// <inheritdoc/>
        Cal2.MetrologyBase.Electricity.SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                // On a failed read a blank SwitchValue is returned rather than null.
                Cal2.MetrologyBase.Electricity.SwitchValue value = new Cal2.MetrologyBase.Electricity.SwitchValue();
                var result = _DeviceCommInstance.GetSwitchValue();
                if (result.IsCorrect)
                    value = SwitchConvert(result.Result);
                return value;
            }
        }

        /// <inheritdoc/>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                // Clearing is done by re-sending the Switch function with the current switchType.
                var result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.Switch, switchType);
                return result.IsCorrect;
            }
        }
        #endregion

        #region I24VPowerSupply

        /// <inheritdoc/>
        bool I24VPower.Open24V(bool open)
        {
            // Switching on always writes E_EXT with type 1, replacing whatever measure function
            // was active. Switching off writes E_EXT with type 0 only while E_EXT is active; with
            // another function active nothing is sent and true is returned, and a failed function
            // read returns false.
            if (open)
            {
                return _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.E_EXT, open ? 1 : 0).IsCorrect;
            }
            else
            {
                var result = _DeviceCommInstance.GetElectricMeasureFunction();
                if (result.IsCorrect)
                {
                    if (result.Result == ElectricMeasureFunction.E_EXT)
                    {
                        return _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.E_EXT, open ? 1 : 0).IsCorrect;
                    }
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region IMultiSource

        /// <inheritdoc/>
        List<SourceType> IMultiSource.SupportSourceTypes { get { return _SupportSourceTypes; } }

        /// <inheritdoc/>
        SourceType IMultiSource.CurrentSourceType { get { return _CurrentSourceType; } }

        /// <inheritdoc/>
        bool IMultiSource.IsContainSourceType(SourceType type)
        {
            if (type == SourceType.MilliAmpere) return true;
            else if (type == SourceType.Voltage) return true;
            else if (type == SourceType.Voltage24) return true;
            else return false;
        }

        /// <inheritdoc/>
        bool IMultiSource.SetSourceType(SourceType type)
        {
            lock (_lock)
            {
                // Source types outside the three supported ones map to None and return false
                // without a device write.
                ElectricSourceFunction function = ElectricSourceFunction.None;
                if (type == SourceType.MilliAmpere)
                    function = ElectricSourceFunction.Current;
                else if (type == SourceType.Voltage)
                    function = ElectricSourceFunction.Voltage;
                else if (type == SourceType.Voltage24)
                    function = ElectricSourceFunction.Voltage24;
                if (function == ElectricSourceFunction.None)
                    return false;
                return _DeviceCommInstance.SetElectricSourceFunction(function, 0).IsCorrect;
            }
        }

        /// <inheritdoc/>
        bool IMultiSource.SetSourceValue(PhysicalQuantity value)
        {
            lock (_lock)
            {
                // The unit text is upper-cased, so "mA" matches "MA". Current from 0 to 25 mA
                // re-selects the Current function on every call; voltage from 0 to 16 V selects
                // Voltage and above 16 up to 30 V selects Voltage24, written only when the device
                // reports a different function. Other values or units return false before any
                // target write. Example: 24 V picks Voltage24, 12 V picks Voltage.
                if (value != null && !value.IsEmpty())
                {
                    string unit = value.Unit.Display.ToUpper();
                    if (unit == "MA")
                    {
                        if (value.Value >= 0 && value.Value <= 25)
                        {
                            if (!_DeviceCommInstance.SetElectricSourceFunction(ElectricSourceFunction.Current, 0).IsCorrect)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (unit == "V")
                    {
                        ElectricSourceFunction function = ElectricSourceFunction.None;
                        if (value.Value >= 0 && value.Value <= 16)
                        {
                            function = ElectricSourceFunction.Voltage;
                        }
                        else if (value.Value > 16 && value.Value <= 30)
                        {
                            function = ElectricSourceFunction.Voltage24;
                        }
                        else
                        {
                            return false;
                        }
                        if (_DeviceCommInstance.GetElectricSourceFunction().Result != function)
                        {
                            if (!_DeviceCommInstance.SetElectricSourceFunction(function, 0).IsCorrect)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                // The target is sent as a bare number in the unit the selected function implies; a
                // null value returns false. An empty non-null value skips the function choice
                // above and its Value is still sent.
                return value != null && _DeviceCommInstance.SetElectricSourceTarget(value.Value).IsCorrect;
            }
        }

        /// <inheritdoc/>
        PhysicalQuantity IMultiSource.GetSourceValue()
        {
            lock (_lock)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;
                var result = _DeviceCommInstance.GetElectricSourceTarget();
                if (result.IsCorrect)
                    value = PhysicalQuantity.CreateRightInstance(result.Result.Value, result.Result.Unit);
                return value;
            }
        }

        /// <inheritdoc/>
        List<PhysicalQuantity> IMultiSource.GetSourceValues()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetElectricSourceTarget();
                if (result.IsCorrect)
                {
                    return new List<PhysicalQuantity>()
                    {
                        PhysicalQuantity.CreateRightInstance(result.Result.Value, result.Result.Unit)
                    };
                }
            }
            // A failed read returns a one-item list holding Empty, never an empty list.
            return new List<PhysicalQuantity>() { PhysicalQuantity.Empty };
        }

        /// <inheritdoc/>
        bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
        {
            return false;
        }

        /// <inheritdoc/>
        bool IMultiSource.SupportStandbyFunction { get { return false; } }

        /// <inheritdoc/>
        bool IMultiSource.Standby()
        {
            lock (_lock)
            {
                // Standby sets the source target to 0; the source function itself is left
                // unchanged.
                var result = _DeviceCommInstance.SetElectricSourceTarget(0);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region IPressureSwitchAutoMeasure

        /// <inheritdoc/>
        bool IPressureSwitchAutoMeasure.SetSwitchPressureRange(PressureRange range)
        {
            lock (_lock)
            {
                // A range with a NaN end is refused. The Switch measure function is written only
                // when another one is active, and a failed read of the function is returned as
                // failure.
                if (!double.IsNaN(range.Down.P) && !double.IsNaN(range.Up.P))
                {
                    var measureFunction = _DeviceCommInstance.GetElectricMeasureFunction();
                    iResponse result = measureFunction;
                    if (measureFunction.IsCorrect && measureFunction.Result != ElectricMeasureFunction.Switch)
                        result = _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.Switch, switchType);
                    if (!result.IsCorrect)
                    {
                        return false;
                    }
                    // Bounds are converted to kPa and sent lower first whichever way the range was
                    // given: 500..200 kPa is sent as 200 and 500, with state Stop.
                    range = range.ConvertTo(PressureUnit.kPa);
                    if (range.Down.P < range.Up.P)
                    {
                        result = _DeviceCommInstance.SetSwitchMeasure(new SwitchMode() { State = SwitchState.Stop }, range.Down.P, range.Up.P);
                    }
                    else
                    {
                        result = _DeviceCommInstance.SetSwitchMeasure(new SwitchMode() { State = SwitchState.Stop }, range.Up.P, range.Down.P);
                    }
                    if (result.IsCorrect)
                    {
                        // Saved sorted so the later start and stop calls resend the same bounds.
                        _rangeDown = Math.Min(range.Down.P, range.Up.P);
                        _rangeUp = Math.Max(range.Down.P, range.Up.P);
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStop()
        {
            lock (_lock)
            {
                // Stop resends the saved bounds with state Stop; SetSwitchPressureRange must have
                // succeeded first, otherwise 0 and 0 are sent.
                var result = _DeviceCommInstance.SetSwitchMeasure(new SwitchMode() { State = SwitchState.Stop }, _rangeDown, _rangeUp);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStart()
        {
            lock (_lock)
            {
                // Start always sends Stop first and then Start with the saved bounds; a failed
                // stop returns false before starting.
                var result = _DeviceCommInstance.SetSwitchMeasure(new SwitchMode() { State = SwitchState.Stop }, _rangeDown, _rangeUp);
                if (!result.IsCorrect)
                {
                    return false;
                }
                result = _DeviceCommInstance.SetSwitchMeasure(new SwitchMode() { State = SwitchState.Start }, _rangeDown, _rangeUp);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStopNarrow()
        {
            lock (_lock)
            {
                // StopNarrow uses the same saved bounds as start and stop.
                var result = _DeviceCommInstance.SetSwitchMeasure(new SwitchMode() { State = SwitchState.StopNarrow }, _rangeDown, _rangeUp);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region IInstallDriver

        /// <inheritdoc/>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        /// <inheritdoc/>
        bool IInstallDriver.EnableAutoInstallDriver { get { return true; } }

        /// <inheritdoc/>
        bool IInstallDriver.AutoInstallDriver()
        {
            return DriverInstaller.AutoInstallDriver();
        }

        /// <inheritdoc/>
        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }

        #endregion

        Type IMeasuringCapability.DisplayRangeInfoInterface { get { return typeof(IPressureGauge); } }

        #region ICalibratorTask

        /// <summary>
        /// Folder chosen in the download dialog; CreateDIInstrumentTask uses it as the group ID for
        /// every task built afterwards, and it keeps its value until another folder is selected.
        /// </summary>
        public string FolderID;
        /// <inheritdoc/>
        bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName)
        {
            bool result = true;
            // Shows the DownloadTaskView dialog for the open connection and folder name.
            // Cancelling returns false; confirming without a selected node returns true and keeps
            // the previous FolderID.
            var view = ServiceLocator.Instance.Resolve<Windows.Interfaces.IUIVisualizer>();
            var vm = new Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant.DownloadTaskViewModel(_DeviceCommInstance, deviceFolderName);
            var ok = view.ShowDialog("DownloadTaskView", vm);
            if (ok.HasValue && ok.Value)
            {
                if (vm.SeletedNode != null)
                    FolderID = vm.SeletedNode.ID;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <inheritdoc/>
        public void CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            // Null or empty lists return without work; null entries are skipped and each sent
            // entry is written back, since SendTask takes it by ref.
            if (taskInfoList == null)
                return;
            if (taskInfoList.Count == 0)
                return;
            for (int i = 0; i < taskInfoList.Count; i++)
            {
                var taskInfo = taskInfoList[i];
                if (taskInfo == null)
                {
                    continue;
                }
                ((ICalibratorTask)this).SendTask(ref taskInfo);
                taskInfoList[i] = taskInfo;
            }
        }

        /// <inheritdoc/>
        public void SendTask(ref CalibratorTaskInfo taskInfo)
        {
            // Builds the device instrument first; an unsupported UUT type gives null and the task
            // is marked not downloaded without any device traffic.
            DIInstrument instrument = ConvertToDIInstrument(taskInfo);
            if (instrument == null)
            {
                taskInfo.IsDownload = false;
                return;
            }
            lock (_lock)
            {
                Guid id;
                // When UUTID parses as a GUID, any task stored under that ID is cleared first, so
                // re-sending a UUT replaces its task. IsDownload reflects only the add command's
                // result.
                if (Guid.TryParse(taskInfo.UUT.UUTID, out id))
                {
                    _DeviceCommInstance.ClearTask(id.ToString());
                }
                var result = _DeviceCommInstance.SetTaskAddTask(instrument);
                if (result.IsCorrect)
                {
                    taskInfo.IsDownload = true;
                }
                else
                {
                    taskInfo.IsDownload = false;
                }
            }
        }

        DIInstrument ConvertToDIInstrument(CalibratorTaskInfo calTask)
        {
            DIInstrument instrument = null;
            // Dispatches on UUT type ID; a type without a case returns null, which SendTask
            // reports as not downloaded. Dial and dial-vacuum gauges share one builder.
            switch (calTask.UUTType.UUTTypeID)
            {                
                case (int)AvailableUUTType.PressureDialGauge:
                case (int)AvailableUUTType.PressureDialVacuumGauge:
                    CreateDIPressureDialGaugeTask(calTask, out instrument);
                    break;
                case (int)AvailableUUTType.PressureDigitalGauge:
                    CreateDIPressureDigitalGaugeTask(calTask, out instrument);
                    break;
                case (int)AvailableUUTType.PressureTransmitter:
                    CreateDIPressureTransmitterTask(calTask, out instrument);
                    break;
                case (int)AvailableUUTType.PressureSwitch:
                    CreateDIPressureSwitchTask(calTask, out instrument);
                    break;
                case (int)AvailableUUTType.IPConvertor:
                    CreateDIIPConverterTask(calTask, out instrument);
                    break;
                case (int)AvailableUUTType.PressureContactGauge:
                    CreateDIPressureContactGaugeTask(calTask, out instrument);
                    break;
                case (int)AvailableUUTType.PressureTransducer:
                    CreateDIPressureTransducerTask(calTask, out instrument);
                    break;
                default:
                    break;
            }
            return instrument;
        }

        /// <summary>
        /// Fills a range with fixed display settings: 2 decimals, 6 digits, digit limits 4 to 6 and
        /// unbounded value limits. lrv and urv must both have values, since .Value is read
        /// directly.
        /// </summary>
        private void GetDITRange(double? lrv, double? urv, DITRange range)
        {
            range.Accuracy = string.Empty;
            range.Decimals = 2;
            range.Digits = 6;
            range.LRV = lrv.Value;
            range.URV = urv.Value;
            range.Name = string.Empty;
            range.Setting = new DITRangeSetting()
            {
                DigitsLower = 4,
                DigitsUpper = 6,
                LowerLimit = double.MinValue,
                UpperLimit = double.MaxValue,
            };
        }

        /// <summary>
        /// Missing LRV or URV returns a bare DIPressureRange with no bounds or unit. Otherwise the
        /// sensor letter G, A or D sets PType, anything else Unknown, and the unit text is parsed
        /// into a pressure DIUnit.
        /// </summary>
        private DIPressureRange GetInputDITRange(double? lrv, double? urv, Cal2.MetrologyBase.PressureSensorType ptype, string unit)
        {
            DITRange diRange = new DIPressureRange();
            if (lrv.HasValue && urv.HasValue)
            {
                GetDITRange(lrv, urv, diRange);
                if (diRange != null)
                {
                    switch (ptype.Value)
                    {
                        case "G":
                            (diRange as DIPressureRange).PType = PressureType.Gauge;
                            break;
                        case "A":
                            (diRange as DIPressureRange).PType = PressureType.Abs;
                            break;
                        case "D":
                            (diRange as DIPressureRange).PType = PressureType.Differential;
                            break;
                        default:
                            (diRange as DIPressureRange).PType = PressureType.Unknown;
                            break;
                    }
                    var rangeUnit = Selbera.Domain.Unit.Parse(unit);
                    diRange.Unit = new DIUnit()
                    {
                        Id = rangeUnit.Value,
                        Name = rangeUnit.Display,
                        UnitType = DIUnitType.Pressure,
                    };
                }
            }
            return diRange as DIPressureRange;
        }

        /// <summary>
        /// Unlike the input version this returns null when either bound is missing, so callers can
        /// fall back with ??. The unit is tagged as DIUnitType.Voltage whatever the text parses to.
        /// </summary>
        private DITRange GetOutputDITRange(double? lrv, double? urv, string unit)
        {
            DITRange diRange = new DITRange();
            if (lrv.HasValue && urv.HasValue)
            {
                GetDITRange(lrv, urv, diRange);
                var rangeUnit = Selbera.Domain.Unit.Parse(unit);
                diRange.Unit = new DIUnit()
                {
                    Id = rangeUnit.Value,
                    Name = rangeUnit.Display,
                    UnitType = DIUnitType.Voltage,
                };
                return diRange;
            }
            else
                return null;
        }

        /// <summary>
        /// Largest decimal digit count among the set points, skipping NaN points, so every DITPoint
        /// of a task is built with the same count; an empty list gives 0.
        /// </summary>
        private int GetMaxDecimalLength(ObservableCollection<CalibrationPointInfo> pointsInfoList)
        {
            int maxlength = 0;
            foreach (var pointInfo in pointsInfoList)
            {
                if (!double.IsNaN(pointInfo.SetPoint))
                {
                    int length = DecimalDigitsRound.GetDataDigits(pointInfo.SetPoint);
                    maxlength = maxlength > length ? maxlength : length;
                }
            }
            return maxlength;
        }

        /// <summary>
        /// Fills the fields shared by every instrument kind. InputSignalLRV, InputSignalURV and
        /// ToleranceSpan must have values, as .Value is read from them below.
        /// </summary>
        DIInstrument CreateDIInstrumentTask(CalibratorTaskInfo calTask, DIInstrument instrument)
        {
            instrument.CreateTime = DateTime.Now;

            instrument.CreationFlag = CreationFlag.FromDevice;
            // An empty FolderID means no folder and gives Guid.Empty; a non-empty one must be GUID
            // text.
            instrument.GroupID = string.IsNullOrEmpty(FolderID) ? Guid.Empty : new Guid(FolderID);
            Guid id;
            // Keeps the UUT's own GUID as task ID when it has one, which lets SendTask's
            // clear-then-add replace the old task; otherwise a new GUID is generated on each call.
            instrument.ID = Guid.TryParse(calTask.UUT.UUTID, out id) ? id : Guid.NewGuid();
            instrument.InputRange = GetInputDITRange(calTask.UUT.InputSignalLRV, calTask.UUT.InputSignalURV, calTask.UUT.PressureSensorType, calTask.UUT.InputSignalUnit);
            instrument.Location = calTask.UUT.InstallLocation ?? "";
            instrument.Model = calTask.UUT.Model ?? "";
            instrument.Name = calTask.UUT.Name;
            instrument.Note = calTask.UUT.Remark ?? "";
            // Without output bounds the output range falls back to the input range, so a gauge's
            // output info equals its pressure input.
            instrument.OutputRange = GetOutputDITRange(calTask.UUT.OutputSignalLRV, calTask.UUT.OutputSignalURV, calTask.UUT.OutputSignalUnit) ?? instrument.InputRange;
            instrument.Owner = calTask.UUT.Customer?.Name ?? "";
            instrument.ResultCount = 0;
            // A missing factory number is replaced by the current time formatted as
            // yyyyMMddhhmmss.
            instrument.SN = calTask.UUT.FactoryNo ?? DateTime.Now.ToString("yyyyMMddhhmmss");
            // The transfer function gets the input and output ranges attached, so it carries both
            // ends of the scaling.
            instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);
            if (instrument.XferFunction is DIStandardXferFunction)
            {
                (instrument.XferFunction as DIStandardXferFunction).InputInfo = instrument.InputRange;
                (instrument.XferFunction as DIStandardXferFunction).OutputInfo = instrument.OutputRange;
            }
            //搜索
            instrument.SearchKey = new DITaskFuzzySearchKey()
            {
                Location = instrument.Location,
                Name = instrument.Name,
                Note = instrument.Note,
                Owner = instrument.Owner,
                SN = instrument.SN
            };
            instrument.UpdateTime = instrument.CreateTime;
            // Tolerance is one span segment covering the whole input range.
            instrument.TError = new DITError()
            {
                CalType = ErrorCalType.Span,
                DivideType = ErrorDivideType.None,
                Errors = new DISegmentError[1],
            };
            // Range bound decimals follow the digit count of the UUT resolution, or 3 when no
            // resolution is set; tolerance decimals are two more than
            // DecimalDigitsRound.GetDataDigits of ToleranceSpan, and the tolerance unit is percent
            // of span.
            int rangeDecimals = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;
            var rangeUnit = Selbera.Domain.Unit.Parse(calTask.UUT.InputSignalUnit);
            var error = new DISegmentError()
            {
                ErrorType = ErrorType.SegmentError,
                SegmentInfo = new DISegmentInfo()
                {
                    Lower = calTask.UUT.InputSignalLRV.Value,
                    LowerDecimals = rangeDecimals,
                    Upper = calTask.UUT.InputSignalURV.Value,
                    UpperDecimals = rangeDecimals,
                    Unit = new DIUnit()
                    {
                        Id = rangeUnit.Value,
                        Name = rangeUnit.Display,
                        UnitType = DIUnitType.Pressure,
                    },
                },
                Tolerace = new DISpanErrorTolerance()
                {
                    Accuracy = calTask.UUT.ToleranceSpan.Value,
                    AccuracyDecimals = 2 + DecimalDigitsRound.GetDataDigits(calTask.UUT.ToleranceSpan.Value),
                    ToleranceUnit = new DIUnit()
                    {
                        Id = Selbera.Domain.Unit.Parse("%").Value,
                        Name = Selbera.Domain.Unit.Parse("%").Display,
                        UnitType = DIUnitType.Span,
                    }
                },
            };
            instrument.TError.Errors[0] = error;
            return instrument;
        }

        /// <summary>
        /// Starts Linear; Unknow and Linear stay Linear, Square and SquareRoot map across, and any
        /// other ID also stays Linear.
        /// </summary>
        DIXferFunction GetDIXferFunction(TransferFunction acalTransferFunction)
        {
            DIXferFunction xfun = new DIStandardXferFunction()
            {
                FunType = XferFunType.Linear,
            };
            if (acalTransferFunction.ID.Equals(TransferFunction.Unknow.ID)) xfun.FunType = XferFunType.Linear;
            else if (acalTransferFunction.ID.Equals(TransferFunction.Linear.ID)) xfun.FunType = XferFunType.Linear;
            else if (acalTransferFunction.ID.Equals(TransferFunction.Square.ID)) xfun.FunType = XferFunType.Square;
            else if (acalTransferFunction.ID.Equals(TransferFunction.SquareRoot.ID)) xfun.FunType = XferFunType.SquareRoot;
            return xfun;
        }

        /// <summary>
        /// Adds the pressure type to the shared fields; instrument must be a DIPressureInstrument
        /// subtype for the PType cast. Sensor letters other than G, A or D keep Gauge.
        /// </summary>
        DIInstrument CreateDIPressureInstrumentTask(CalibratorTaskInfo calTask, DIInstrument instrument)
        {
            instrument = CreateDIInstrumentTask(calTask, instrument);
            DIPressureType diPressureType = DIPressureType.Gauge;
            switch (calTask.UUT.PressureSensorType.Value)
            {
                case "G":
                    diPressureType = DIPressureType.Gauge;
                    break;
                case "A":
                    diPressureType = DIPressureType.Abs;
                    break;
                case "D":
                    diPressureType = DIPressureType.Differential;
                    break;
            }
            (instrument as DIPressureInstrument).PType = diPressureType;
            return instrument;
        }

        /// <summary>
        /// Dial gauge task: scale division from UUTResolution, every profile set point as a test
        /// point, and fixed run settings of one reading, DwellTimeSeconds 5 and
        /// ReadingIntervalSeconds 2. Stroke is single for OneWay division and dual otherwise, and
        /// tapping follows the profile.
        /// </summary>
        private void CreateDIPressureDialGaugeTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureDialGauge()
            {
                Category = InstrumentCategory.DialGauge,
            };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);
            (instrument as DIPressureDialGauge).ScaleDivision = calTask.UUT.UUTResolution.Value;

            // CalProfileData must hold a PressureCalibrationProfile, because Points, Cycles and
            // the other settings are read from the as-cast result directly.
            PressureCalibrationProfile profile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
            int maxDecimalLength = GetMaxDecimalLength(profile.Points);
            List<DITPoint> diPoints = new List<DITPoint>();
            foreach (var point in profile.Points)
            {
                diPoints.Add(new DITPoint(point.SetPoint, maxDecimalLength));
            }
            instrument.TestInfo = new DITTestInfo()
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITDialGaugeProcessTestSettings()
                {
                    Repeats = (ushort)profile.Cycles,
                    ReadoutFormat = ReadoutFormatType.Actual,
                    ProcessMode = profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.Single : DIStroke.Dual,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TapEnable = profile.IsTapping,
                    TestPointList = diPoints,
                },
            };
        }

        /// <summary>
        /// Contact gauge task: like the dial gauge task, plus contact points built from the profile
        /// and a contact test setting per point.
        /// </summary>
        private void CreateDIPressureContactGaugeTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureContactGauge()
            {
                Category = InstrumentCategory.ContactGauge,
            };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);
            (instrument as DIPressureContactGauge).ScaleDivision = calTask.UUT.UUTResolution.Value;
            var diContactPointsList = new List<DIElectricContactPoint>();

            ElectricContactPressureGaugeCalibrationProfile profile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as ElectricContactPressureGaugeCalibrationProfile;
            var adjustType = profile.ElectricContactAdjustType;
            // Two-adjustment: each contact point takes its upper limit from
            // ElectricContactUpperLimitSetPoints at the same index and a lower limit mirrored
            // about the point, so value 1.0 with upper 1.2 gives lower 0.8. The upper-limit list
            // must be at least as long as the set-point list.
            if (adjustType == ElectricContactPressureGaugeAdjustType.TwoAdjustment && profile.EnableElectricContactPointTestItem)
            {
                for (int i = 0; i < profile.ElectricContactSetPoints.Count; i++)
                {
                    var value = profile.ElectricContactSetPoints[i].SetPoint;
                    var upper = profile.ElectricContactUpperLimitSetPoints[i].SetPoint;                    
                    diContactPointsList.Add(new DIElectricContactPoint()
                    {
                        ContactValue = value,
                        ContactUpper = upper,
                        ContactLower = 2 * value - upper,
                    });
                }
            }
            else if (adjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment && profile.EnableElectricContactPointTestItem)
            {
                // Three-adjustment: each pair adds one point at value and one at upper, each
                // mirrored about itself and clipped to the input range. With value 1.0, upper 1.2,
                // LRV 0 and URV 1.3, point 1.0 spans 0.8..1.2 and point 1.2 spans 1.0..1.3 (1.4
                // clipped). A point whose value is already listed is skipped.
                for (int i = 0; i < profile.ElectricContactSetPoints.Count; i++)
                {
                    var value = profile.ElectricContactSetPoints[i].SetPoint;
                    var upper = profile.ElectricContactUpperLimitSetPoints[i].SetPoint;
                    

                    if (diContactPointsList.Where(p=>p.ContactValue== value).FirstOrDefault()==null)
                    {
                        diContactPointsList.Add(new DIElectricContactPoint()
                        {
                            ContactValue = value,
                            ContactUpper = upper,
                            ContactLower = 2 * value - upper < calTask.UUT.InputSignalLRV.Value ? calTask.UUT.InputSignalLRV.Value : 2 * value - upper,
                        });
                    }


                    if (diContactPointsList.Where(p => p.ContactValue == upper).FirstOrDefault() == null)
                    {
                        diContactPointsList.Add(new DIElectricContactPoint()
                        {
                            ContactValue = upper,
                            ContactUpper = 2 * upper - value > calTask.UUT.InputSignalURV.Value ? calTask.UUT.InputSignalURV.Value : 2 * upper - value,
                            ContactLower = value,
                        });
                    }

                   
                }
            }
            (instrument as DIPressureContactGauge).ContactPoints = diContactPointsList.ToArray();

            // The input unit's coefficient scales the contact test slew rate: 0.1 is divided by
            // it, so coefficient text "1000" gives 0.0001; a unit Unit.GetUnit does not know keeps
            // 0.1.
            var diDialUnit = Unit.GetUnit(calTask.UUT.InputSignalUnit);

            int maxDecimalLength = GetMaxDecimalLength(profile.Points);
            List<DITPoint> diPoints = new List<DITPoint>();
            List<DITContactTestSettings> diContactTestSettingsList = new List<DITContactTestSettings>();
            foreach (var point in profile.Points)
            {
                diPoints.Add(new DITPoint(point.SetPoint, maxDecimalLength));
            }
            foreach (var diContactPoint in diContactPointsList)
            {
                diContactTestSettingsList.Add(new DITContactTestSettings()
                {
                    ContactPointLower = diContactPoint.ContactLower,
                    ContactPointUpper = diContactPoint.ContactUpper,
                    SlewRate = diDialUnit == null ? 0.1 : 0.1 / double.Parse(diDialUnit.Coefficient),
                });
            }
            // Indication and contact testing follow the profile's two enable flags, where the
            // other gauge builders fix contact testing off.
            instrument.TestInfo = new DITTestInfo()
            {
                IndicationEnable = profile.EnablePressureTestItem,
                ContactEnable = profile.EnableElectricContactPointTestItem,
                ProcessSetting = new DITDialGaugeProcessTestSettings()
                {
                    Repeats = (ushort)profile.Cycles,
                    ReadoutFormat = ReadoutFormatType.Actual,
                    ProcessMode = profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.Single : DIStroke.Dual,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TapEnable = profile.IsTapping,
                    TestPointList = diPoints,
                },
                ContactSettingList = diContactTestSettingsList,
            };
        }

        /// <summary>
        /// Digital gauge task: the dial gauge settings plus Decimals from the UUT resolution, or 3
        /// when it is unset.
        /// </summary>
        private void CreateDIPressureDigitalGaugeTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureDigitalGauge()
            {
                Category = InstrumentCategory.DigitalGauge,
            };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);            

            PressureCalibrationProfile profile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
            int maxDecimalLength = GetMaxDecimalLength(profile.Points);            
            List<DITPoint> diPoints = new List<DITPoint>();
            foreach (var point in profile.Points)
            {
                diPoints.Add(new DITPoint(point.SetPoint, maxDecimalLength));
            }
            (instrument as DIPressureDigitalGauge).Decimals = calTask.UUT.Resolution.HasValue ? DecimalDigitsRound.GetDataDigits(calTask.UUT.Resolution.Value) : 3;
            instrument.TestInfo = new DITTestInfo()
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITDialGaugeProcessTestSettings()
                {
                    Repeats = (ushort)profile.Cycles,
                    ReadoutFormat = ReadoutFormatType.Actual,
                    ProcessMode = profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.Single : DIStroke.Dual,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TapEnable = profile.IsTapping,
                    TestPointList = diPoints,
                },
            };
        }

        /// <summary>
        /// Pressure switch task: the first profile point, when it is a SwitchCalibrationPointInfo,
        /// supplies the set point, its decimals and the dead band limits; action type is fixed to
        /// Increase and category to NormallyOpen. The run uses current supply with value 0 and no
        /// loop power.
        /// </summary>
        private void CreateDIPressureSwitchTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureSwitch()
            {
                Category = InstrumentCategory.PressureSwitch,
            };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);

            PressureSwitchCalibrationProfile profile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureSwitchCalibrationProfile;
            if (profile != null)
            {
                SwitchCalibrationPointInfo switchpoint = profile.Points.FirstOrDefault() as SwitchCalibrationPointInfo;
                if (switchpoint != null)
                {
                    (instrument as DIPressureSwitch).SetPoint = switchpoint.SetPoint;
                    (instrument as DIPressureSwitch).SetpointDecimals = DecimalDigitsRound.GetDataDigits(switchpoint.SetPoint);
                    (instrument as DIPressureSwitch).SetActionType = SwitchSetActionType.Increase;
                    (instrument as DIPressureSwitch).SwitchCategory = SwitchCategory.NormallyOpen;
                    (instrument as DIPressureSwitch).DeadbandMin = switchpoint.DeadBandMin;
                    (instrument as DIPressureSwitch).DeadbandMax = switchpoint.DeadBandMax;
                }
            }
            int maxDecimalLength = GetMaxDecimalLength(profile.Points);
            List<DITPoint> diPoints = new List<DITPoint>();
            foreach (var point in profile.Points)
            {
                diPoints.Add(new DITPoint(point.SetPoint, maxDecimalLength));
            }
            instrument.TestInfo = new DITTestInfo()
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITWithSupplyProcessTestSettings()
                {
                    Repeats = (ushort)profile.Cycles,
                    ReadoutFormat = ReadoutFormatType.Actual,
                    ProcessMode = profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.Single : DIStroke.Dual,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TapEnable = profile.IsTapping,
                    TestPointList = diPoints,
                    RunningSupplyType = SupplyType.Current,
                    ESourceLoopPower = false,
                    RunningSupplyValue = 0,
                },
            };
        }

        private void CreateDIPressureTransmitterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureTransmitter()
            {
                Category = InstrumentCategory.PressureTransmitter,
            };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);

            PressureTransmitterCalibrationProfile profile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureTransmitterCalibrationProfile;
            // The UUT sub-type picks the transmitter type, and unmatched sub-types stay TwoWire.
            // The HART process type defaults to Loop and follows SelectedHART only for HART
            // profiles.
            TransmitterType transType = TransmitterType.TwoWire;
            switch (calTask.UUT.UUTSubType.UUTTypeID)
            {
                case (int)TransmitterConnectType.TwoWire:
                    transType = TransmitterType.TwoWire;
                    break;
                case (int)TransmitterConnectType.HART:
                    transType = TransmitterType.HART;
                    break;
                case (int)TransmitterConnectType.PA:
                    transType = TransmitterType.Profibus;
                    break;
            }
            (instrument as DIPressureTransmitter).TransmitterType = transType;
            HARTProcessType hartProType = HARTProcessType.Loop;
            if (profile.IsHART)
            {
                var processTypeId = profile.SelectedHART.ID;
                if (processTypeId.Equals(DomainModel.HART.PV.ID)) hartProType = HARTProcessType.PV;
                else if (processTypeId.Equals(DomainModel.HART.AO.ID)) hartProType = HARTProcessType.AO;
                else if (processTypeId.Equals(DomainModel.HART.Percent.ID)) hartProType = HARTProcessType.Percent;
                else if (processTypeId.Equals(DomainModel.HART.LOOP.ID)) hartProType = HARTProcessType.Loop;
            }
            (instrument as DIPressureTransmitter).HartProcessType = hartProType;

            int maxDecimalLength = GetMaxDecimalLength(profile.Points);
            List<DITPoint> diPoints = new List<DITPoint>();
            foreach (var point in profile.Points)
            {
                diPoints.Add(new DITPoint(point.SetPoint, maxDecimalLength));
            }

            // Wiring and supply come from the power-supply type only for the two-wire sub-type:
            // without supply gives 0, with supply gives 24, three- and four-wire use
            // PowerSupplyValue or 24 when unset. Other sub-types keep two-wire with supply at 0.
            TransmitterWireType wireType = TransmitterWireType.TwoWireWithSupply;
            double suppyValue = 0;
            if (calTask.UUT.UUTSubType.UUTTypeID == (int)TransmitterConnectType.TwoWire)
            {
                if (calTask.UUT.PressureTransimitterPowerSupplyType != null)
                {
                    if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithoutPowerSupply.ID)//无电源
                    {
                        wireType = TransmitterWireType.TwoWireWithoutSupply;
                        suppyValue = 0;
                    }
                    else if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.TwoWithPowerSuppluy.ID)//内供电
                    {
                        wireType = TransmitterWireType.TwoWireWithSupply;
                        suppyValue = 24;
                    }
                    else if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.Three.ID)//三线制
                    {
                        wireType = TransmitterWireType.ThreeWireType;
                        suppyValue = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 24;
                    }
                    else if (calTask.UUT.PressureTransimitterPowerSupplyType.ID == PressureTransmitterSupplyType.Four.ID)//四线制
                    {
                        wireType = TransmitterWireType.FourWireType;
                        suppyValue = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 24;
                    }
                }
            }
            // Supply values outside 0..30 are replaced by 24, so a four-wire UUT with 36 runs at
            // 24.
            instrument.TestInfo = new DITTestInfo()
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITTransmitterProcessTestSettings()
                {
                    Repeats = (ushort)profile.Cycles,
                    ReadoutFormat = ReadoutFormatType.Actual,
                    ProcessMode = profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.Single : DIStroke.Dual,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TapEnable = profile.IsTapping,
                    TestPointList = diPoints,
                    WireType = wireType,
                    RunningSupplyValue = suppyValue < 0 || suppyValue > 30 ? 24 : suppyValue,
                },
            };
        }

        /// <summary>
        /// Pressure transducer task; output range, transfer function and supply depend on the isAPC
        /// product check below.
        /// </summary>
        private void CreateDIPressureTransducerTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIPressureSensor()
            {
                Category = InstrumentCategory.PressureTransducer
            };
            // isAPC is read from the product info and decides whether the UUT's own output and
            // supply settings are used.
            bool isAPC = ACalProductInfo.Company == CompanyName.TorverioAPC;
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);
            if (isAPC)
            {
                // With isAPC, the output range and transfer function come from the UUT;
                // GetOutputDITRange gives null when either output bound is missing.
                instrument.OutputRange = GetOutputDITRange(
                    calTask.UUT.OutputSignalLRV,
                    calTask.UUT.OutputSignalURV,
                    calTask.UUT.OutputSignalUnit
                    );
                instrument.XferFunction = GetDIXferFunction(calTask.UUT.TransferFunctionObject);
            }
            else
            {
                // Otherwise the output span is fixed by unit (mA 4..20, mV 0..100, V 1..5,
                // anything else 0..0) and these bounds are written back into calTask.UUT, changing
                // the caller's record. OutputSignalUnit must be non-null for ToUpper. The transfer
                // function is Linear.
                switch (calTask.UUT.OutputSignalUnit.ToUpper())
                {
                    case "MA":
                        calTask.UUT.OutputSignalLRV = 4;
                        calTask.UUT.OutputSignalURV = 20;
                        instrument.OutputRange = GetOutputDITRange(4, 20, calTask.UUT.OutputSignalUnit);
                        break;
                    case "MV":
                        calTask.UUT.OutputSignalLRV = 0;
                        calTask.UUT.OutputSignalURV = 100;
                        instrument.OutputRange = GetOutputDITRange(0, 100, calTask.UUT.OutputSignalUnit);
                        break;
                    case "V":
                        calTask.UUT.OutputSignalLRV = 1;
                        calTask.UUT.OutputSignalURV = 5;
                        instrument.OutputRange = GetOutputDITRange(1, 5, calTask.UUT.OutputSignalUnit);
                        break;
                    default:
                        calTask.UUT.OutputSignalLRV = 0;
                        calTask.UUT.OutputSignalURV = 0;
                        instrument.OutputRange = GetOutputDITRange(0, 0, calTask.UUT.OutputSignalUnit);
                        break;
                }
                instrument.XferFunction = GetDIXferFunction(TransferFunction.Linear);
            }
            // Ranges are attached again, since OutputRange and XferFunction were replaced after
            // CreateDIInstrumentTask linked them.
            if (instrument.XferFunction is DIStandardXferFunction)
            {
                (instrument.XferFunction as DIStandardXferFunction).InputInfo = instrument.InputRange;
                (instrument.XferFunction as DIStandardXferFunction).OutputInfo = instrument.OutputRange;
            }            

            PressureCalibrationProfile profile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
            int maxDecimalLength = GetMaxDecimalLength(profile.Points);            
            List<DITPoint> diPoints = new List<DITPoint>();
            foreach (var point in profile.Points)
            {
                diPoints.Add(new DITPoint(point.SetPoint, maxDecimalLength));
            }            

            SupplyType supplyType = SupplyType.None;
            double supplyValue = 0;
            // Supply is set only with isAPC, chosen by PowerSupplyUnit: mA accepted from 0 to 25,
            // V from 0 to 16, and mV divided by 1000 and then checked against 0..16 V, so 5000 mV
            // gives 5 V. An out-of-band value keeps the type but leaves the value 0; without isAPC
            // the type is None.
            if (isAPC)
            {
                string unit = calTask.UUT.PowerSupplyUnit.ToUpper();
                if (unit == "MA")
                {
                    supplyType = SupplyType.Current;
                    double value = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 0;
                    if (value >= 0 && value <= 25)
                        supplyValue = value;
                }
                else if (unit == "V")
                {
                    supplyType = SupplyType.Voltage;
                    double value = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value : 0;
                    if (value >= 0 && value <= 16)
                        supplyValue = value;
                }
                else if (unit == "MV")
                {
                    supplyType = SupplyType.Voltage;
                    double value = calTask.UUT.PowerSupplyValue.HasValue ? calTask.UUT.PowerSupplyValue.Value / 1000 : 0;
                    if (value >= 0 && value <= 16)
                        supplyValue = value;
                }
            }
            instrument.TestInfo = new DITTestInfo()
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITWithSupplyProcessTestSettings()
                {
                    Repeats = (ushort)profile.Cycles,
                    ReadoutFormat = ReadoutFormatType.Actual,
                    ProcessMode = profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.Single : DIStroke.Dual,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TapEnable = profile.IsTapping,
                    TestPointList = diPoints,
                    RunningSupplyType = supplyType,
                    ESourceLoopPower = false,
                    RunningSupplyValue = supplyValue,
                },
            };
        }

        /// <summary>
        /// I/P converter task: the pressure side is the output here, so roles of the input and
        /// output fields are swapped below.
        /// </summary>
        private void CreateDIIPConverterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIIPConverter()
            {
                Category = InstrumentCategory.IPConverter
            };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);
            // The output range is built as a pressure range from the output fields, and the input
            // as an electrical range from the input fields, falling back to the output range when
            // its bounds are missing.
            instrument.OutputRange = GetInputDITRange(
                calTask.UUT.OutputSignalLRV,
                calTask.UUT.OutputSignalURV,
                calTask.UUT.PressureSensorType,
                calTask.UUT.OutputSignalUnit
                );
            instrument.InputRange = GetOutputDITRange(
                calTask.UUT.InputSignalLRV,
                calTask.UUT.InputSignalURV,
                calTask.UUT.InputSignalUnit
                ) ?? instrument.OutputRange;

            // Ranges are attached again because CreateDIInstrumentTask linked the ranges it built
            // before they were replaced.
            if (instrument.XferFunction is DIStandardXferFunction)
            {
                (instrument.XferFunction as DIStandardXferFunction).InputInfo = instrument.InputRange;
                (instrument.XferFunction as DIStandardXferFunction).OutputInfo = instrument.OutputRange;
            }

            PressureCalibrationProfile profile = CalibrationProfileBase.GetUUTCalibrationProfile(calTask.UUT.CalProfileData) as PressureCalibrationProfile;
            int maxDecimalLength = GetMaxDecimalLength(profile.Points);
            List<DITPoint> diPoints = new List<DITPoint>();
            foreach (var point in profile.Points)
            {
                diPoints.Add(new DITPoint(point.SetPoint, maxDecimalLength));
            }
            instrument.TestInfo = new DITTestInfo()
            {
                IndicationEnable = true,
                ContactEnable = false,
                ProcessSetting = new DITDialGaugeProcessTestSettings()
                {
                    Repeats = (ushort)profile.Cycles,
                    ReadoutFormat = ReadoutFormatType.Actual,
                    ProcessMode = profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay ? DIStroke.Single : DIStroke.Dual,
                    ReadingTimes = 1,
                    DwellTimeSeconds = 5,
                    ReadingIntervalSeconds = 2,
                    TapEnable = profile.IsTapping,
                    TestPointList = diPoints,
                },
            };
        }

        /// <summary>
        /// Builds only the shared fields, without a pressure type or test settings.
        /// </summary>
        private void CreateDIIIConverterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIIIConverter()
            {
                Category = InstrumentCategory.VoltageConverter,
            };
            instrument = CreateDIInstrumentTask(calTask, instrument);
        }

        /// <summary>
        /// Shared fields plus pressure type; no test settings are set.
        /// </summary>
        private void CreateDIValveOpeningMeterTask(CalibratorTaskInfo calTask, out DIInstrument instrument)
        {
            instrument = new DIValveOpeningMeter()
            {
                Category = InstrumentCategory.OpeningIndicator,
            };
            instrument = CreateDIPressureInstrumentTask(calTask, instrument);
        }

        /// <inheritdoc/>
        public List<UUTType> GetSupportUUTTaskTypes()
        {
            // A type is offered only when UUTTypeHelper resolves its ID and the type has
            // SupportTaskManagement set; the list keeps TASK_TYPE_IDS order.
            List<UUTType> list = new List<UUTType>();
            lock (_lock)
            {
                foreach (int id in TASK_TYPE_IDS)
                {
                    var type = UUTTypeHelper.GetUUTType(id);
                    if (type != null && type.SupportTaskManagement)
                    {
                        list.Add(type);
                    }
                }
            }
            return list;
        }

        /// <inheritdoc/>
        public int GetTaskCount(UUTType taskType)
        {
            return -1;
        }

        /// <inheritdoc/>
        public void GetTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {

        }

        /// <inheritdoc/>
        public void RemoveTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
        }

        /// <inheritdoc/>
        public bool RemoveAllTasks()
        {
            return true;
        }

        /// <inheritdoc/>
        void ICalibratorTask.ImportRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
        }

        /// <inheritdoc/>
        void ICalibratorTask.RemoveRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
        }

        /// <inheritdoc/>
        bool ICalibratorTask.RemoveAllRecords()
        {
            return true;
        }
        #endregion

        #region IHartProcessValue
        /// <inheritdoc/>
        PhysicalQuantity IHartProcessValue.GetHARTProcessValue(string dutId, int hartProcessTypeID, Dictionary<string, string> parameters)
        {
            // Connects with reConnect true, then applies each parameter in turn, returning Empty
            // when the connection or any parameter fails.
            PhysicalQuantity result = PhysicalQuantity.Empty;
            bool hResult = (this as IFieldbusTransmitter).ConnectTransmitter((int)AvailableUUTType.PressureTransmitter_HART, true, null);
            if (!hResult)
            {
                return result;
            }
            foreach (var para in parameters)
            {
                if (!(this as IHARTTransmitter).SetHARTParameter(para.Key, para.Value))
                {
                    return result;
                }
            }
            // The process value is read while the HART link is up.
            result = (this as IHARTTransmitter).GetHARTProcessValue(hartProcessTypeID);
            bool success = false;
            int mindex = 0;
            do
            {
                success = (this as IMultimeterWithLoopPower).SetMeasureGear(MeasuringGearBase.ParseByUnit("MA"), true);
                mindex++;

            } while (success && mindex <= 5);
            (this as IFieldbusTransmitter).DisconnectTransmitter((int)AvailableUUTType.PressureTransmitter_HART);
            return result;
        }
        #endregion

        #region IProfibusProcessValue
        /// <inheritdoc/>
        PhysicalQuantity IProfibusProcessValue.GetProfibusProcessValue(string dutId, int profibusProcessTypeID)
        {
            PhysicalQuantity result = PhysicalQuantity.Empty;
            // Connects to the PA transmitter, reads one process value and disconnects; a failed
            // connection returns Empty.
            bool resPA = (this as IFieldbusTransmitter).ConnectTransmitter((int)AvailableUUTType.PressureTransmitter_PA, true, null);
            if (!resPA)
            {
                return result;
            }
            result = (this as IProfibusTransmitter).GetProfibusProcessValue(profibusProcessTypeID);
            (this as IFieldbusTransmitter).DisconnectTransmitter((int)AvailableUUTType.PressureTransmitter_PA);
            return result;
        }
        #endregion

        #region IHartTransmitterRemoteComm

        /// <inheritdoc/>
        bool IHartTransmitterRemoteComm.SupplyRemoteMode => _supplyRemoteMode;

        /// <inheritdoc/>
        Selbera.Comm.HartProtocal.PowerSupplyMode IHartTransmitterRemoteComm.GetDefaultPowerSupplyMode => Selbera.Comm.HartProtocal.PowerSupplyMode.InstrumentSupply;

        /// <inheritdoc/>
        Selbera.Comm.HartProtocal.PowerSupplyMode IHartTransmitterRemoteComm.GetPowerSupplyModeWithMultiplex => Selbera.Comm.HartProtocal.PowerSupplyMode.Power4_20mA;

        /// <inheritdoc/>
        bool IHartTransmitterRemoteComm.StartRemoteMode(Selbera.Comm.HartProtocal.PowerSupplyMode supplyMode)
        {
            lock (_lock)
            {
                bool result = _DeviceCommInstance.StartRemoteMode( supplyMode);
                if (result)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc/>
        bool IHartTransmitterRemoteComm.CloseRemoteMode()
        {
            return true;
        }

        /// <inheritdoc/>
        Selbera.Comm.HartProtocal.HartIdentifier IHartTransmitterRemoteComm.Polling()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.Polling();
            }
        }

        /// <inheritdoc/>
        HartDeviceInfo IHartTransmitterRemoteComm.GetDeviceInfo(Selbera.Comm.HartProtocal.HartIdentifier identifier)
        {
            lock (_lock)
            {
                // Builds HartDeviceInfo only when the device returned data; null otherwise.
                var result = _DeviceCommInstance.GetDeviceInfo(identifier);
                if (result != null)
                {
                    return new HartDeviceInfo(identifier, result);
                }
                return null;
            }
        }

        /// <inheritdoc/>
        PhysicalQuantity IHartTransmitterRemoteComm.GetHARTProcessValue(Selbera.Comm.HartProtocal.HartIdentifier identifier, global::Selbera.Comm.HartProtocal.HartProcessItem item)
        {
            lock (_lock)
            {
                PhysicalQuantity value = PhysicalQuantity.Empty;
                var result = _DeviceCommInstance.GetHARTProcessValue(identifier, item);
                // A reading with no value is reported as PhysicalQuantity.Empty.
                if (!result.IsEmpty())
                {
                    string unit = result.Unit.ToString();
                    value = PhysicalQuantity.CreateRightInstance(result.Value, result.Unit.ToString());
                }
                return value;
            }
        }
        #endregion

        /// <inheritdoc/>
        bool IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            // For non-HART transmitters the loop supply is switched off first, and a failure to do
            // so ends the call with false. Then 24 V is requested from the source, which
            // SetSourceValue maps to the Voltage24 function.
            if (transmitterType != (int)TransmitterConnectType.HART)
            {
                if (!((I24VPower)this).Open24V(false))
                    return false;
            }

            return ((IMultiSource)this).SetSourceValue(PhysicalQuantity.CreateRightInstance(24, Selbera.Domain.Unit.Parse("V")));
        }

        #region IDigitalBarometer

        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                // Decides where barometer data comes from and records it in IsInnerATM: an online
                // barometer module makes the other barometer members take their inner-module
                // branch, otherwise a responding device means the main pressure channel serves as
                // barometer. Call this before the other barometer members.
                var result = _DeviceCommInstance.GetPressureModelOnlineState(OnLinePressureModelType.Barometer);
                if (result.IsCorrect && result.Result == OnOFFLineState.Online)
                {
                    IsInnerATM = true;
                    return true;
                }
                else if (((ISolutionDevice)this).IsExist())
                {
                    IsInnerATM = false;
                    return true;
                }
                else
                    return false;
            }
        }

        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                return true;
            }
        }

        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                // The inner module has its own serial number command; otherwise the device serial
                // number is returned.
                if (IsInnerATM)
                {
                    var result = _DeviceCommInstance.GetAtmosSensorSN();
                    if (result.IsCorrect)
                    {
                        return result.Result;
                    }
                    return string.Empty;
                }
                else
                    return ((ISolutionDevice)this).GetDeviceCode();
            }
        }

        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {
                // No model text is read for the inner module, so empty is returned; otherwise the
                // device type is used.
                if (IsInnerATM)
                {
                    return string.Empty;
                }
                else
                    return ((ISolutionDevice)this).GetDeviceType();
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                // The inner module's unit is not changed and true is returned; otherwise the main
                // gauge unit is set and cached ranges are cleared.
                if (IsInnerATM)
                {
                    return true;
                }
                else
                    return ((IPressureGauge)this).SetPressureUnit(unit);
            }
        }

        Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                if (IsInnerATM)
                {
                    var result = _DeviceCommInstance.GetPressure(PressureModel.Main);
                    if (result.IsCorrect)
                    {
                        var pvalue = result.Result.pressure.Value;
                        var punit = result.Result.pressure.Unit;
                        return new Pressure(pvalue, punit.ToString());
                    }
                    return Pressure.Empty;
                }
                else
                    return ((IPressureGauge)this).GetPressure();
            }
        }

        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                if (IsInnerATM)
                {
                    // An inner module range that is empty or unreadable is reported as
                    // PressureRange.Empty.
                    var result = _DeviceCommInstance.GetATMRange();
                    if (result.IsCorrect && !result.Result.IsEmpty())
                    {
                        double down = result.Result.LowerValue;
                        double up = result.Result.UpperValue;
                        var unit = result.Result.Unit;
                        return new PressureRange(down, up, unit.Display);
                    }
                    return PressureRange.Empty;
                }
                else
                    return ((IPressureGauge)this).GetPressureRange();
            }
        }
        #endregion

        #region IDriveCPS
        /// <inheritdoc/>
        public bool GetIsSupportDriveCPS()
        {
            lock (_lock)
            {
                var ver = ((ISolutionDevice)this).GetDeviceVersion();
                if (!string.IsNullOrEmpty(ver))
                {
                    var versions = ver.ToUpper().Split('V');
                    if (versions.Length == 2)
                    {
                        string supplyMultipleControlModeVersion = "1.0.0.64";
                        Version minReqVersion = new Version(supplyMultipleControlModeVersion);
                        Version version = new Version(versions[1]);
                        bool _supplyMultipleControlMode = version.CompareTo(minReqVersion) >= 0;
                        if (_supplyMultipleControlMode)
                        {
                            var result = _DeviceCommInstance.GetIsSupportCPS();
                            return result.IsCorrect && result.Result;
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
