/*
 * Runs a dialog that finds pressure transmitters to calibrate. SelectedInstrumentType picks one of
 * four ways to scan: a background thread per multimeter for HART, PROFIBUS or FF; one looping
 * thread for A11 that polls serial coordinators or a network gateway; or a live-data subscription
 * for TDAP. The constructor loads saved settings from an INI file and calls Rescan, which clears
 * the results and calls StartScan. ApplySettings and TransmitterTypeChanged save settings, cancel
 * running work and rescan. Scan threads add devices to ScanedDeviceList through the dispatcher,
 * each with UUT data taken from the database by factory number or built from what the transmitter
 * reports. Confirm, Cancel and window closing abort the scan threads before raising the close
 * request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Device;
using Cal2.Device.Base;
using Cal2.Device.Base.Hart;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.BeetechBS922.Data;
using Selbera.Comm.Data.QYP100WX;
using Selbera.Comm.HartProtocal;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;


namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    /// <summary>
    /// Its state is shared between the UI thread and the scan threads. The threads write to
    /// ScanedDeviceList and ScanMessageList only through DispatcherInvoke, but they read lists and
    /// properties directly.
    /// </summary>
    public class ScanPressureTransmitterViewModel : ViewModel
    {
        #region Module-var

        /// <summary>
        /// Filled by MEF composition. EditUUT uses it to show the edit dialog. If it is still null
        /// when EditUUT runs, the call throws inside EditUUT's try block and the error is only
        /// logged.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// A11压力变送器扫描线程
        /// </summary>
        private Thread scanA11TransmitterThread;

        /// <summary>
        /// 现场总线变送器扫描线程
        /// </summary>
        private List<Thread> scanFieldbusTransmitterThread = new List<Thread>();

        /// <summary>
        /// 工程提供的设备所占用的串口
        /// </summary>
        private ObservableCollection<string> slnSerialPorts;

        /// <summary>
        /// Rescan sets this to true. ScanA11Transmitter sets it back to false at the start of each
        /// pass. InitScanChannels selects the first scanned device only while it is still true.
        /// </summary>
        private bool rescanMode;

        /// <summary>
        /// Confirm and Cancel set this before they raise their own close request. OnClosingWindow
        /// then skips a second abort and a second RaiseCloseRequest(false).
        /// </summary>
        private bool userCloseFlag = false;

        /// <summary>
        /// StartScan creates a new source for each fieldbus scan and hands it to every thread
        /// through MultimeterScanThreadParam. ApplySettings, TransmitterTypeChanged and
        /// OnClosingWindow cancel it, so scan loops that check the token return. It stays null
        /// until the first HART, PROFIBUS or FF scan.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// TDAP仪表扫描线程
        /// </summary>
        private Thread mQTTDeviceScanThread;
        #endregion

        #region Properties
        /// <summary>
        /// 是否扫描A11压力传送器
        /// </summary>
        private bool _IsScanA11 = false;
        /// <summary>
        /// Only the SelectedInstrumentType setter assigns this. It is true exactly while A11 is the
        /// selected type.
        /// </summary>
        public bool IsScanA11
        {
            get
            {
                return this._IsScanA11;
            }
            set
            {
                this.SetPropertyValue(ref this._IsScanA11, value, () => this.IsScanA11);
            }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        private string _ScanMessage = null;
        /// <summary>
        /// Single status line for the A11 and TDAP modes. ScanA11Transmitter sets it from its
        /// background thread at the end of every pass. It is cleared once a complete device is
        /// listed; otherwise it holds the no-device text.
        /// </summary>
        public string ScanMessage
        {
            get
            {
                return this._ScanMessage;
            }
            set
            {
                this.SetPropertyValue(ref this._ScanMessage, value, () => this.ScanMessage);
            }
        }

        private ObservableCollection<ScanPromptInfo> _ScanMessageList = null;
        /// <summary>
        /// Per-multimeter status lines for fieldbus scans. StartScan replaces the collection with
        /// one entry per multimeter that has a CommInstance, keyed by the multimeter ID. Scan
        /// threads then change the entries' Message through SetScanMessage.
        /// </summary>
        public ObservableCollection<ScanPromptInfo> ScanMessageList
        {
            get
            {
                return this._ScanMessageList;
            }
            set
            {
                this.SetPropertyValue(ref this._ScanMessageList, value, () => this.ScanMessageList);
            }
        }

        /// <summary>
        /// 扫描多功能表类
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _AllMultimeters = null;
        /// <summary>
        /// Every non-null entry with a CommInstance gets its own scan thread in StartScan.
        /// OnClosingWindow closes the entries that are online and not virtual. When the
        /// parameterless constructor is used this stays null, and the fieldbus branch of StartScan
        /// throws and only logs.
        /// </summary>
        public ObservableCollection<ConfigurableDevice> AllMultimeters
        {
            get
            {
                return this._AllMultimeters;
            }
            set
            {
                this.SetPropertyValue(ref this._AllMultimeters, value, () => this.AllMultimeters);
            }
        }

        /// <summary>
        /// 多路开关
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _AllPressureMultiplexSwitchs = null;
        /// <summary>
        /// The parameterized constructor never leaves this null: a null argument becomes an empty
        /// collection. The same collection instance is handed to every fieldbus scan thread.
        /// </summary>
        public ObservableCollection<ConfigurableDevice> AllPressureMultiplexSwitchs
        {
            get
            {
                return this._AllPressureMultiplexSwitchs;
            }
            set
            {
                this.SetPropertyValue(ref this._AllPressureMultiplexSwitchs, value, () => this.AllPressureMultiplexSwitchs);
            }
        }

        /// <summary>
        /// 获取已经扫描并且添加到总是里面的设备类
        /// </summary>
        private ObservableCollection<ScanedDevice> _ScanedDeviceList = new ObservableCollection<ScanedDevice>();
        /// <summary>
        /// The list the view binds to. Background threads add to it only through DispatcherInvoke
        /// but enumerate it directly; ScanA11Transmitter catches the InvalidOperationException that
        /// enumeration can raise. Rescan clears it before every new scan.
        /// </summary>
        public ObservableCollection<ScanedDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set
            {
                this.SetPropertyValue(ref this._ScanedDeviceList, value, () => this.ScanedDeviceList);
            }
        }

        /// <summary>
        /// 压力变送器协议类型列表
        /// </summary>
        ObservableCollection<PressureTransmitterCommType> _InstrumentTypeList = null;
        /// <summary>
        /// Built in the constructor from
        /// PressureTransmitterCommType.GetPressureTransmitterCommTypeItems. TDAP is appended only
        /// when TDAP scanning is supported.
        /// </summary>
        public ObservableCollection<PressureTransmitterCommType> InstrumentTypeList
        {
            get
            {
                return this._InstrumentTypeList;
            }
            set
            {
                this.SetPropertyValue(ref this._InstrumentTypeList, value, () => this.InstrumentTypeList);
            }
        }

        /// <summary>
        /// 选中的压力变送器协议类型
        /// </summary>
        private PressureTransmitterCommType _SelectedInstrumentType = null;
        /// <summary>
        /// The setter rescans nothing by itself. Saving and rescanning happen in
        /// TransmitterTypeChanged or ApplySettings, which the view calls as commands.
        /// </summary>
        public PressureTransmitterCommType SelectedInstrumentType
        {
            get
            {
                return this._SelectedInstrumentType;
            }
            set
            {
                if (this.SetPropertyValue(ref this._SelectedInstrumentType, value, () => this.SelectedInstrumentType))
                {
                    // All four flags are cleared first, so only the flags of the new type are
                    // shown. Example: switching from A11 to HART leaves IsScanA11,
                    // IsShowNetworkConfig, IsShowTDAPConfig and IsRTU all false. The constructor
                    // reads the saved IsRTU only after setting the type, so this reset does not
                    // overwrite it.
                    IsScanA11 = IsRTU = IsShowNetworkConfig = IsShowTDAPConfig = false;
                    if (this._SelectedInstrumentType == PressureTransmitterCommType.A11)
                    {
                        IsShowNetworkConfig = true;
                        IsScanA11 = true;
                    }
                    else if (value == PressureTransmitterCommType.TDAP)
                        this.IsShowTDAPConfig = true;
                }
            }
        }

        /// <summary>
        /// A11压力变送器列表
        /// </summary>
        Dictionary<ScanedDevice, ISolutionDevice> _ScanedCoordinatorList = new Dictionary<ScanedDevice, ISolutionDevice>();
        /// <summary>
        /// Maps a port descriptor to the coordinator device opened on that port. Rescan keeps only
        /// the entries whose device came from IsdList. StopMasterComm closes the others but leaves
        /// them in the dictionary. The setter raises no change notification.
        /// </summary>
        public Dictionary<ScanedDevice, ISolutionDevice> ScanedCoordinatorList
        {
            get { return _ScanedCoordinatorList; }
            set { _ScanedCoordinatorList = value; }
        }

        /// <summary>
        /// QYP100WX网络A11压力变送器列表
        /// </summary>
        List<ScanedDevice> _ScanedQYP100WXList = new List<ScanedDevice>();
        /// <summary>
        /// One list shared with every FindTransmitter worker, which add and remove entries on pool
        /// threads. FindCompleted copies its contents into ScanedDeviceList on the UI thread.
        /// </summary>
        public List<ScanedDevice> ScanedQYP100WXList
        {
            get { return _ScanedQYP100WXList; }
            set { _ScanedQYP100WXList = value; }
        }

        /// <summary>
        /// A11压力变送器列表
        /// </summary>
        ObservableCollection<ScanedDevice> _AvailableList = new ObservableCollection<ScanedDevice>();
        /// <summary>
        /// Filled only by Confirm. Confirm assigns a new collection each time and the property
        /// raises no notification, so callers should read it after the dialog closes rather than
        /// keep an earlier reference.
        /// </summary>
        public ObservableCollection<ScanedDevice> AvailableList
        {
            get { return _AvailableList; }
        }

        /// <summary>
        /// 选中的压力变坏气
        /// </summary>
        private ScanedDevice _SelectedScanedDevice = null;
        /// <summary>
        /// CanEditUUT depends on this selection, so its change is raised by name. The edit commands
        /// query CanEditUUT for can-execute.
        /// </summary>
        public ScanedDevice SelectedScanedDevice
        {
            get
            {
                return this._SelectedScanedDevice;
            }
            set
            {
                if (this.SetPropertyValue(ref this._SelectedScanedDevice, value, () => this.SelectedScanedDevice))
                    this.RaisePropertyChanged("CanEditUUT");
            }
        }

        /// <summary>
        /// 提供的SolutionDevice ISD列表
        /// </summary>
        private List<ISolutionDevice> _IsdList = new List<ISolutionDevice>();
        /// <summary>
        /// Devices the solution already provides. A coordinator found on one of their serial ports
        /// reuses that device instead of creating a new one. Rescan keeps them in
        /// ScanedCoordinatorList, and StopMasterComm never closes them.
        /// </summary>
        public List<ISolutionDevice> IsdList
        {
            get
            {
                return this._IsdList;
            }
            set
            {
                this._IsdList = value;
            }
        }

        /// <summary>
        /// Template passed to PressureTransmitterInfo.CreateInstance whenever a found transmitter
        /// has no UUT record in the database. It is also passed to every FindTransmitter worker.
        /// </summary>
        private UUTConfiguration _UUTProfile;

        /// <summary>
        /// 是否打开设置面板
        /// </summary>
        private bool _IsOpenSettingsPanel = false;
        /// <summary>
        /// Settings toggles it; ApplySettings and CancelSettings close it. A failed TDAP connection
        /// opens it. While it is open, TransmitterTypeChanged does nothing, so a type picked inside
        /// the panel takes effect only on apply.
        /// </summary>
        public bool IsOpenSettingsPanel
        {
            get
            {
                return this._IsOpenSettingsPanel;
            }
            set
            {
                this.SetPropertyValue(ref this._IsOpenSettingsPanel, value, () => this.IsOpenSettingsPanel);
            }
        }

        private bool _IsRTU = false;
        /// <summary>
        /// Used only for A11. When false, the scan probes local serial ports for coordinators. When
        /// true, it connects over the network to the gateway at IPAddress and Port.
        /// </summary>
        public bool IsRTU
        {
            get
            {
                return this._IsRTU;
            }
            set
            {
                this.SetPropertyValue(ref this._IsRTU, value, () => this.IsRTU);
            }
        }

        /// <summary>
        /// 是否显示网络配置
        /// </summary>
        private bool _IsShowNetworkConfig;
        /// <summary>
        /// Shown together with IsScanA11 when A11 is selected. The setter itself raises no other
        /// change.
        /// </summary>
        public bool IsShowNetworkConfig
        {
            get
            {
                return this._IsShowNetworkConfig;
            }
            set
            {
                this.SetPropertyValue(ref this._IsShowNetworkConfig, value, () => this.IsShowNetworkConfig);
            }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        private string _IPAddress = "192.168.1.7";
        /// <summary>
        /// Address used by the A11 network mode and by the TDAP connection. For TDAP,
        /// InitTDAPCommunicationParameter overwrites it from the ComponentSettings section each
        /// time a scan starts.
        /// </summary>
        public string IPAddress
        {
            get
            {
                return this._IPAddress;
            }
            set
            {
                this.SetPropertyValue(ref this._IPAddress, value, () => this.IPAddress);
            }
        }

        /// <summary>
        /// 端口
        /// </summary>
        private int _Port = 502;
        /// <summary>
        /// Compared as text with CommConfig.Port in the A11 network path and passed to the TDAP
        /// connection. The constructor parses it with int.Parse, so a saved value that is not
        /// numeric keeps this default.
        /// </summary>
        public int Port
        {
            get
            {
                return this._Port;
            }
            set
            {
                this.SetPropertyValue(ref this._Port, value, () => this.Port);
            }
        }
        /// <summary>
        /// 数据采集延时
        /// </summary>
        private int _DelayedDataCollectionTime = 20;
        /// <summary>
        /// Counted in seconds. It is turned into a TimeSpan with TimeSpan.FromSeconds for every A11
        /// network transmitter, so 20 gives a 20-second delay.
        /// </summary>
        public int DelayedDataCollectionTime
        {
            get
            {
                return this._DelayedDataCollectionTime;
            }
            set
            {
                this.SetPropertyValue(ref this._DelayedDataCollectionTime, value, () => this.DelayedDataCollectionTime);
            }
        }

        /// <summary>
        /// Copied into each thread parameter. A multiplex scan also needs the multimeter's
        /// interface to report support for it; without that, the normal scan runs.
        /// </summary>
        private bool _EnabledPressureMultiplexSwitch = false;

        /// <summary>
        /// 是否能够编辑UUT信息
        /// </summary>
        public bool CanEditUUT
        {
            get
            {
                // False while nothing is selected or the selection has no UUTInfo. This keeps
                // EditUUT from dereferencing a null UUTInfo when it is run through the commands.
                return SelectedScanedDevice != null && SelectedScanedDevice.UUTInfo != null;
            }
        }

        /// <summary>
        /// 是否支持扫描TDAP仪表
        /// </summary>
        private bool _IsSupportScanTDAPDevice = false;
        /// <summary>
        /// True only when a helper was given and it has valid components. When true, the type list
        /// gets TDAP, and Confirm accepts checked devices that have no comm instance.
        /// </summary>
        public bool IsSupportScanTDAPDevice
        {
            get
            {
                return this._IsSupportScanTDAPDevice;
            }
            set
            {
                this.SetPropertyValue(ref this._IsSupportScanTDAPDevice, value, () => this.IsSupportScanTDAPDevice);
            }
        }

        /// <summary>
        /// TDAP组件帮助类
        /// </summary>
        private TDAPComponentHelper _ComponentHelper;
        /// <summary>
        /// Owns the TDAP device, its connection and the component list. StartScan, ApplySettings
        /// and the live-data handler need it to be non-null whenever TDAP is selected.
        /// </summary>
        public TDAPComponentHelper ComponentHelper
        {
            get
            {
                return this._ComponentHelper;
            }
            set
            {
                this.SetPropertyValue(ref this._ComponentHelper, value, () => this.ComponentHelper);
            }
        }

        /// <summary>
        /// 是否显示TDAP配置
        /// </summary>
        private bool _IsShowTDAPConfig;
        /// <summary>
        /// Set by the SelectedInstrumentType setter only when TDAP is chosen; cleared for every
        /// other type.
        /// </summary>
        public bool IsShowTDAPConfig
        {
            get
            {
                return this._IsShowTDAPConfig;
            }
            set
            {
                this.SetPropertyValue(ref this._IsShowTDAPConfig, value, () => this.IsShowTDAPConfig);
            }
        }

        /// <summary>
        /// 不嫌能编辑的输入输出子项
        /// </summary>
        ObservableCollection<NumberSetting> _NoFields = null;
        public ObservableCollection<NumberSetting> NoFields
        {
            get
            {
                return this._NoFields;
            }
            set
            {
                this.SetPropertyValue(ref this._NoFields, value, () => this.NoFields);
            }
        }

        /// <summary>
        /// 是否启用站位模式
        /// </summary>
        private bool _IsStationMode = false;
        /// <summary>
        /// When true, Confirm skips all validation, and the check, uncheck and station-name
        /// commands manage stations unless IsSingleSelect is set.
        /// </summary>
        public bool IsStationMode
        {
            get
            {
                return this._IsStationMode;
            }
            set
            {
                this.SetPropertyValue(ref this._IsStationMode, value, "IsStationMode");
            }
        }

        /// <summary>
        /// 是否显示搜索站位名的面板
        /// </summary>
        private bool _IsShowSelectStation = false;
        public bool IsShowSelectStation
        {
            get
            {
                return this._IsShowSelectStation;
            }
            set
            {
                this.SetPropertyValue(ref this._IsShowSelectStation, value, "IsShowSelectStation");
            }
        }

        /// <summary>
        /// 站位名的集合
        /// </summary>
        private ObservableCollection<string> _Stations = null;
        /// <summary>
        /// The pool AutoAssignedStation takes names from. It must be assigned before station mode
        /// is used, because that method enumerates it without a null check.
        /// </summary>
        public ObservableCollection<string> Stations
        {
            get { return this._Stations; }
            set
            {
                this.SetPropertyValue(ref this._Stations, value, "Stations");
            }
        }

        /// <summary>
        /// 是否为单选模式
        /// </summary>
        private bool _IsSingleSelect = false;
        /// <summary>
        /// When true, the station commands leave StationName untouched, so station names are not
        /// assigned or cleared automatically.
        /// </summary>
        public bool IsSingleSelect
        {
            get { return _IsSingleSelect; }
            set
            {
                this.SetPropertyValue(ref this._IsSingleSelect, value, "IsSingleSelect");
            }
        }
        #endregion

        #region Commands

        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand EditUUTCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand SettingCommand { get; private set; }
        public IDelegateCommand TransmitterTypeChangedCommand { get; private set; }
        public IDelegateCommand ApplySettingsCommand { get; private set; }
        public IDelegateCommand CancelSettingsCommand { get; private set; }
        public IDelegateCommand DoubleEditScanedDeviceCommand { get; private set; }
        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand { get; private set; }



        public IDelegateCommand OpenModuleCommunicationConfigCommand { get; private set; }

        /// <summary>
        /// 勾选设备命令
        /// </summary>
        public IDelegateCommand CheckedScanedDeviceCommand { get; private set; }

        /// <summary>
        /// 取消勾选设备命令
        /// </summary>
        public IDelegateCommand UncheckedScanedDeviceCommand { get; private set; }

        /// <summary>
        /// 扫描设备站位名变化命令
        /// </summary>
        public IDelegateCommand ScanedDeviceStationNameChangedCommand { get; private set; }
        #endregion

        /// <summary>
        /// 构造函数(ScanedDevice)
        /// </summary>
        public ScanPressureTransmitterViewModel()
        {
            // Both edit commands call EditUUT and share the CanEditUUT condition, so a
            // double-click does nothing while there is no editable selection.
            this.ConfirmCommand = new DelegateCommand(Confirm);
            this.CancelCommand = new DelegateCommand(Cancel);
            this.EditUUTCommand = new DelegateCommand(EditUUT, () => CanEditUUT);
            this.DoubleEditScanedDeviceCommand = new DelegateCommand(EditUUT, () => CanEditUUT);
            this.ResetCommand = new DelegateCommand(Reset);
            this.SettingCommand = new DelegateCommand(Settings);
            this.TransmitterTypeChangedCommand = new DelegateCommand(TransmitterTypeChanged);
            this.ApplySettingsCommand = new DelegateCommand(ApplySettings);
            this.CancelSettingsCommand = new DelegateCommand(CancelSettings);
            // Typed with CancelEventArgs so OnClosingWindow receives the window's closing
            // arguments and can set Cancel.
            OnClosingWindowCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(OnClosingWindow);
            this.OpenModuleCommunicationConfigCommand = new DelegateCommand(OpenModuleCommunicationConfig);
            this.CheckedScanedDeviceCommand = new DelegateCommand<ScanedDevice>(CheckedScanedDevice);
            this.UncheckedScanedDeviceCommand = new DelegateCommand<ScanedDevice>(UncheckedScanedDevice);
            this.ScanedDeviceStationNameChangedCommand = new DelegateCommand<ScanedDevice>(ScanedDeviceStationNameChanged);
            this.slnSerialPorts = new ObservableCollection<string>();
        }

        /// <summary>
        /// 构造函数(UUT串口编号,UUT通迅代理,被其他测试项占用的设备名称)
        /// </summary>
        public ScanPressureTransmitterViewModel(
                                                ObservableCollection<ConfigurableDevice> usingSolutionDevices,
                                                ObservableCollection<ConfigurableDevice> allMultimeters,
                                                UUTConfiguration uutProfile,
                                                List<ISolutionDevice> isdlist,
                                                bool isSupportA11,
                                                bool enabledPressureMultiplexSwitch,
                                                List<ConfigurableDevice> allPressureMultiplexSwitchs,
                                                TDAPComponentHelper componentHelper = null
                                                )
            : this()
        {
            // This constructor also starts scanning at its end. So every field the scan uses is
            // assigned before the settings are read and Rescan runs.
            this._IsdList = isdlist;
            this._AllMultimeters = allMultimeters;
            this._UUTProfile = uutProfile;
            this._EnabledPressureMultiplexSwitch = enabledPressureMultiplexSwitch;
            // A null list of multiplex switches becomes an empty collection, so the scan threads
            // can enumerate it without a null check.
            this._AllPressureMultiplexSwitchs = new ObservableCollection<ConfigurableDevice>(allPressureMultiplexSwitchs == null ? new List<ConfigurableDevice>() : allPressureMultiplexSwitchs);
            this.ComponentHelper = componentHelper;
            this.IsSupportScanTDAPDevice = this.ComponentHelper != null && this.ComponentHelper.HasValidComponents;

            //获取工程提供的SolutionDevice
            foreach (ConfigurableDevice iSolutionDevice in usingSolutionDevices)
            {
                // Devices with no comm instance, with a virtual one, or with no configuration are
                // ignored. Real serial-port devices add their port to slnSerialPorts, which the
                // A11 serial scan then skips so it does not open ports the solution already uses.
                if (iSolutionDevice.CommInstance == null || iSolutionDevice.CommInstance.IsVirtualed || iSolutionDevice.CurrentCommunicationConfig == null)
                {
                }
                else
                {
                    if (iSolutionDevice.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort)
                        this.slnSerialPorts.Add(iSolutionDevice.CurrentCommunicationConfig.SerialPort);
                }
            }

            this.InstrumentTypeList = PressureTransmitterCommType.GetPressureTransmitterCommTypeItems(isSupportA11);
            if (this.IsSupportScanTDAPDevice)
            {
                this.InstrumentTypeList.Add(PressureTransmitterCommType.TDAP);
            }
            //获取保存的压力变送器协议类型
            string associatedInstrumentType = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                                                            "ScanSettings",
                                                            "InstrumentType");
            // The saved value is an ID written by ApplySettings or TransmitterTypeChanged. Text
            // that does not parse yields Unknow.
            PressureTransmitterCommType iType = PressureTransmitterCommType.Parse(associatedInstrumentType);

            // No saved type selects HART. A saved type that this dialog does not offer, such as
            // A11 when isSupportA11 is false, falls back to the first entry in the list.
            if (iType == PressureTransmitterCommType.Unknow)
                SelectedInstrumentType = PressureTransmitterCommType.HART;
            else
            {
                if (this.InstrumentTypeList.Contains(iType)) SelectedInstrumentType = iType;
                else SelectedInstrumentType = InstrumentTypeList[0];
            }

            // The four values are parsed in order inside one try block. If one fails, only the
            // error is logged: values assigned before it keep what was read and the rest keep
            // their defaults. Example: a non-numeric Port leaves IsRTU and IPAddress loaded but
            // Port and the delay at their initial values.
            try
            {
                string isRTU = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                                       "ScanSettings",
                                       "IsRTU");

                string IPAddress = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                                                        "ScanSettings",
                                                        "IPAddress");

                string port = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                                                        "ScanSettings",
                                                        "Port");

                string delayedDataCollectionTime = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                                           "ScanSettings",
                                           "DelayedDataCollectionTime");

                this.IsRTU = Convert.ToBoolean(isRTU);
                this.IPAddress = IPAddress;
                this.Port = int.Parse(port);
                this.DelayedDataCollectionTime = int.Parse(delayedDataCollectionTime);



            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }

            // Starts scanning right away, before the view is shown. For fieldbus types, threads
            // are already running when the constructor returns.
            this.Rescan();
        }

        /// <summary>
        /// Validates the checked devices and fills AvailableList before closing with a true result.
        /// Any early return keeps the dialog open. In station mode no device is checked.
        /// </summary>
        private void Confirm()
        {
            bool isConfirmed = false;
            try
            {
                if (!IsStationMode)
                {
                    // A new collection replaces the previous result, so pressing Confirm again
                    // after a rejected attempt starts from empty.
                    _AvailableList = new ObservableCollection<ScanedDevice>();
                    string rangeText = string.Empty;
                    //保存选择的设备
                    foreach (ScanedDevice device in ScanedDeviceList)
                    {
                        PressureTransmitterInfo info = device.UUTInfo as PressureTransmitterInfo;

                        // A device is skipped if it is unchecked or has no UUTInfo. A device
                        // without DeviceInfo or CommInstance is skipped only when TDAP scanning is
                        // not supported, because TDAP devices carry an empty ConfigurableDevice
                        // with no comm instance.
                        if (!device.IsChecked || device.UUTInfo == null || (device.DeviceInfo == null || device.DeviceInfo.CommInstance == null) && !this.IsSupportScanTDAPDevice) continue;
                        // A checked device missing a name, range, accuracy or resolution is
                        // selected and opened in the edit dialog before it can be accepted.
                        if (string.IsNullOrEmpty(info.UUTName) || info.Range == null || info.Range.IsEmpty() || string.IsNullOrEmpty(info.AccuracyStr) || string.IsNullOrEmpty(info.ResolutionStr))
                        {
                            SelectedScanedDevice = device;
                            this.EditUUT();

                            // Read again because a confirmed edit replaces the device's UUTInfo
                            // with a new instance built from the edited UUT.
                            info = device.UUTInfo as PressureTransmitterInfo;
                            // If the info is still incomplete after editing, the loop is left and
                            // the dialog stays open.
                            if (string.IsNullOrEmpty(info.UUTName) || info.Range == null || info.Range.IsEmpty() || string.IsNullOrEmpty(info.AccuracyStr) || string.IsNullOrEmpty(info.ResolutionStr)) return;
                        }

                        // The first accepted device sets the reference range text, and every later
                        // one must produce the same Range.ToString(). Example: if two checked
                        // devices have ranges whose texts differ, a warning is shown and nothing
                        // is returned, even though AvailableList is already partly filled.
                        if (string.IsNullOrEmpty(rangeText))
                            rangeText = info.Range.ToString();
                        else if (rangeText != info.Range.ToString())
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR"));
                            return;
                        }

                        _AvailableList.Add(device);

                    }

                    // If nothing is checked and complete, the user is told so and the dialog
                    // stays open.
                    if (_AvailableList.Count == 0)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING"));
                        return;
                    }
                }
                else
                {

                }
                // Set only after all checks pass. If an exception occurs, it is logged and the
                // dialog still closes as confirmed.
                isConfirmed = true;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                isConfirmed = true;
            }
            finally
            {
                // Scan threads are aborted before the close request. Unlike Cancel, Confirm does
                // not call StopMasterComm, so coordinator connections stay open; devices in
                // AvailableList hold those same instances.
                if (isConfirmed)
                {
                    userCloseFlag = true;
                    this.ThreadAbort();
                    this.RaiseCloseRequest(true);
                }
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            // The flag is set first so the closing handler that follows does not abort again.
            // Ports from StopMasterComm and the TDAP subscription are released before the false
            // close request, which the finally block raises even if aborting fails.
            try
            {
                userCloseFlag = true;
                this.ThreadAbort();
                this.StopMasterComm();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            finally
            {
                this.StopScanTDAPDevice();
                this.RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// 编辑准备校验的电流变送转换模块
        /// </summary>
        private void EditUUT()
        {
            // The TDAP fields are saved before the dialog because the accepted result replaces
            // UUTInfo with UUTBaseInfo.CreateInstance(vm.UUT). They are then copied back onto the
            // new instance.
            try
            {
                Cal2.DomainModel.UUT uut = SelectedScanedDevice.UUTInfo.UUT;
                bool isTDAPDevice = SelectedScanedDevice.UUTInfo.IsTDAPDevice;
                string deviceAddress = SelectedScanedDevice.UUTInfo.DeviceAddress;
                TdapDCInfo oldDCInfo = SelectedScanedDevice.UUTInfo.TdapDCInfo;
                // A device found by scanning may not have a UUT yet. One is then built from the
                // scanned fields, and any missing value is filled from the most recently updated
                // pressure transmitter UUT in the database.
                if (uut == null)
                {
                    uut = new Cal2.DomainModel.UUT();
                    uut.Name = SelectedScanedDevice.UUTInfo.UUTName;
                    uut.FactoryNo = SelectedScanedDevice.UUTInfo.FactoryNo;
                    uut.SampleNo = SelectedScanedDevice.UUTInfo.SampleNo;
                    uut.ManufacturerName = SelectedScanedDevice.UUTInfo.Manufacturer;

                    // May return null. The null-conditional reads below then leave the fallback
                    // values null, and the tolerance type falls back to Unknow.
                    Cal2.DomainModel.UUT lastUpdateUUT = UUTDAO.GetLastUpdateUUT(UUTTypeConstant.P_TRANSMITTER);
                    if ((SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Range != null)
                    {
                        // NaN marks a range end the transmitter did not report. Example: Down.P is
                        // NaN and Up.P is 10, so LRV comes from the last UUT and URV is 10.
                        if (!double.IsNaN((SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Range.Down.P))
                        {
                            uut.InputSignalLRV = (SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Range.Down.P;
                        }
                        else
                        {
                            uut.InputSignalLRV = lastUpdateUUT?.InputSignalLRV;
                        }

                        if (!double.IsNaN((SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Range.Up.P))
                        {
                            uut.InputSignalURV = (SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Range.Up.P;
                        }
                        else
                        {
                            uut.InputSignalURV = lastUpdateUUT?.InputSignalURV;
                        }
                        uut.InputSignalUnit = (SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Range.Down.SUnit;
                        if (string.IsNullOrEmpty(uut.InputSignalUnit))
                        {
                            uut.InputSignalUnit = lastUpdateUUT?.InputSignalUnitString;
                        }
                    }

                    // Compared with a fixed description text. When the scanned accuracy type
                    // carries that text, the tolerance type and span come from the last UUT
                    // instead.
                    if ((SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Accuracy.Type.Description != "未知")
                    {
                        uut.SelectedToleranceType = (SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Accuracy.Type;
                        uut.ToleranceSpan = (SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent;
                    }
                    else
                    {
                        uut.SelectedToleranceType = lastUpdateUUT == null ? AccuracyType.Unknow : lastUpdateUUT.SelectedToleranceType;
                        uut.ToleranceSpan = lastUpdateUUT?.ToleranceSpan ?? default(double?);
                    }

                    uut.CompareUUTTypeID = UUTTypeConstant.P_TRANSMITTER;
                    uut.TransferFunctionObject = (SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).TransferFunction;
                    uut.Resolution = (SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).Resolution;
                    uut.PressureTransimitterOutputSignalTypeObject = (SelectedScanedDevice.UUTInfo as PressureTransmitterInfo).OutputSignal.Type;
                }

                // Applied to both new and existing UUTs before the dialog, so the edit view always
                // receives the transmitter type and the scan-edit flag.
                uut.IsScanEdit = true;
                uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER);
                // Only HART, PROFIBUS and FF set a subtype here. For A11 and TDAP the subtype
                // already on the UUT is kept.
                if (this.SelectedInstrumentType == PressureTransmitterCommType.HART)
                    uut.UUTSubType = UUTTypeHelper.GetUUTSubType(SubUUTTypeConstant.P_TRANSMITTER_HART);
                else if (this.SelectedInstrumentType == PressureTransmitterCommType.PROFIBUS)
                    uut.UUTSubType = UUTTypeHelper.GetUUTSubType(SubUUTTypeConstant.P_TRANSMITTER_PROFIBUS);
                else if (this.SelectedInstrumentType == PressureTransmitterCommType.FF)
                    uut.UUTSubType = UUTTypeHelper.GetUUTSubType(SubUUTTypeConstant.P_TRANSMITTER_FF);
                EditUUTViewModel vm = new EditUUTViewModel(uut) { Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT") };
                bool? result = this._uiVisualizer.ShowDialog("EditUUTView", vm);
                // A cancelled or closed dialog returns false or null and leaves the device's
                // UUTInfo untouched.
                if (result.HasValue && result.Value)
                {
                    SelectedScanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(vm.UUT);
                    if (isTDAPDevice)
                    {
                        SelectedScanedDevice.UUTInfo.IsTDAPDevice = isTDAPDevice;
                        SelectedScanedDevice.UUTInfo.DeviceAddress = deviceAddress;
                        SelectedScanedDevice.UUTInfo.TdapDCInfo = oldDCInfo;
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        private void Reset()
        {
            // Reset does the same work as applying settings: it saves the current values, stops
            // communication and rescans.
            this.ApplySettings();
        }

        /// <summary>
        /// Only toggles the panel. Nothing is saved until ApplySettings runs.
        /// </summary>
        private void Settings()
        {
            this.IsOpenSettingsPanel = !this.IsOpenSettingsPanel;
        }

        /// <summary>
        /// Saves every scan setting to the INI file, then stops the current scan and rescans with
        /// the new values. Rescan runs in the finally block, so it happens even if stopping
        /// communication throws.
        /// </summary>
        private void ApplySettings()
        {
            // These keys are the ones the constructor reads back, so the next dialog starts with
            // the same type, mode, address, port and delay.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                "ScanSettings",
                "InstrumentType",
                this.SelectedInstrumentType.ID.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                "ScanSettings",
                "IsRTU",
                this.IsRTU.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                "ScanSettings",
                "IPAddress",
                this.IPAddress);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                "ScanSettings",
                "Port",
                this.Port.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath +
                                  "PressureTransmitterCalibrationConfig.ini",
                "ScanSettings",
                "DelayedDataCollectionTime",
                DelayedDataCollectionTime.ToString());

            // For TDAP, IPAddress and Port are also saved under ComponentSettings, because
            // InitTDAPCommunicationParameter reads them from that section rather than from
            // ScanSettings.
            if (SelectedInstrumentType == PressureTransmitterCommType.TDAP)
            {
                // Saves the IDs of unchecked components joined by commas, for example "a,b".
                // InitTDAPCommunicationParameter unchecks matching components on the next TDAP
                // scan.
                string unCheckedComponents = string.Join(",", ComponentHelper.ComponentInfoList.Where(t => !t.Checked).Select(t => t.ID).ToList());

                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath +
                                     "PressureTransmitterCalibrationConfig.ini",
                    "ComponentSettings",
                    "TDAPServerIP",
                    this.IPAddress);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath +
                                "PressureTransmitterCalibrationConfig.ini",
                    "ComponentSettings",
                    "TDAPServerPort",
                    this.Port.ToString());

                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath +
                                "PressureTransmitterCalibrationConfig.ini",
                    "ComponentSettings",
                    "UnCheckedComponents",
                    unCheckedComponents);
            }
            // Cancelling the token makes fieldbus scan loops that check it return. StopMasterComm
            // closes the coordinators this dialog opened itself.
            try
            {
                if (cts != null)
                    cts.Cancel();
                this.StopMasterComm();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            finally
            {
                this.IsOpenSettingsPanel = false;
                this.Rescan();
            }

        }

        /// <summary>
        /// Runs when the type selection changes. While the settings panel is open it does nothing,
        /// and ApplySettings applies the type instead. Otherwise only the type is saved, and the
        /// scan is stopped and restarted for it.
        /// </summary>
        private void TransmitterTypeChanged()
        {
            if (!this.IsOpenSettingsPanel)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                   "ScanSettings",
                   "InstrumentType",
                   this.SelectedInstrumentType.ID.ToString());

                try
                {
                    if (cts != null)
                        cts.Cancel();
                    this.StopMasterComm();
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                }
                finally
                {
                    this.Rescan();
                }
            }
        }

        /// <summary>
        /// Closes the panel without undoing anything. Values edited in the panel stay in the
        /// properties and are saved only by a later apply.
        /// </summary>
        private void CancelSettings()
        {
            this.IsOpenSettingsPanel = false;
        }

        /// <summary>
        /// 重新扫描
        /// </summary>
        private void Rescan()
        {
            try
            {
                // Marks the scan as freshly started. InitScanChannels reads this flag to decide
                // whether to select the first found device.
                this.rescanMode = true;
                this.ScanedDeviceList.Clear();
                this.ScanedQYP100WXList.Clear();
                // Walks backwards so a removal does not shift the entries still to be visited.
                // Example: with three entries where only the middle one is not from IsdList, index
                // 2 is kept, index 1 is removed and index 0 is checked next. Removed coordinators
                // are not closed here; callers run StopMasterComm first.
                for (int i = ScanedCoordinatorList.Count - 1; i >= 0; i--)
                {
                    if (!IsdList.Contains(ScanedCoordinatorList.Values.ElementAt(i))) ScanedCoordinatorList.Remove(ScanedCoordinatorList.Keys.ElementAt(i));
                }
                this.StartScan();
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// 初始化所有扫描所需的通道
        /// </summary>
        private void InitScanChannels()
        {
            // Does nothing for types other than A11. ScanA11Transmitter calls it at the start of
            // every pass, so coordinators and gateway devices are probed again in each loop.
            if (SelectedInstrumentType == PressureTransmitterCommType.A11)
            {
                if (!IsRTU)
                {
                    //获取计算机上所有的串行端口.
                    string[] ports = SerialPort.GetPortNames();
                    // Each serial port on the machine is probed unless the solution already uses
                    // it or a coordinator for it is already in ScanedCoordinatorList.
                    for (int i = 0; i < ports.Length; i++)
                    {
                        if (this.slnSerialPorts.Contains(ports[i]))
                        {
                            continue;
                        }
                        ScanedDevice deviceInfo = ScanedCoordinatorList.Keys.FirstOrDefault(dev =>
                        {
                            if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.SerialPort)) return false;
                            else return dev.CommConfig.SerialPort.Equals(ports[i]);
                        });

                        if (deviceInfo == null)
                        {
                            // New port descriptor with the serial settings loaded under the
                            // coordinator's configuration name. It becomes the dictionary key only
                            // if a coordinator answers on the port.
                            deviceInfo = new ScanedDevice
                            {
                                CommConfig =
                                    new CommunicationConfiguration
                                    {
                                        CommunicationMode = CommunicationMode.SerialPort,
                                        SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("QYP100WX"),
                                        SerialPort = ports[i]
                                    }
                            };

                            // A provided device on the same port is reused rather than opened a
                            // second time. If several match, the last one wins.
                            ISolutionDevice iSolutionDevice = null;
                            //查找使用串口是否存在提供的设备
                            foreach (ISolutionDevice isd in IsdList)
                            {
                                if (ports[i].Equals(((isd.CommSettings) as SerialPortCommSettings).PortName))
                                {
                                    iSolutionDevice = isd;
                                }
                            }

                            // With no provided device, the coordinator class is loaded by its
                            // assembly-qualified name through reflection, initialized with the
                            // descriptor's configuration and opened.
                            if (iSolutionDevice == null)
                            {
                                //创建通迅代理
                                string interfaceName = "Cal2.Device.QYP100WX.QYP100WX, Cal2.Device.QYP100WX";
                                Type type = Type.GetType(interfaceName);
                                iSolutionDevice = Activator.CreateInstance(type) as ISolutionDevice;
                                iSolutionDevice.InitializeCommunication(deviceInfo.CommConfig);
                                //打开端口通迅
                                iSolutionDevice.Open();
                            }

                            // Only a coordinator that answers IsExist is kept. Otherwise it is
                            // closed right away, so the port is free on the next pass.
                            if (iSolutionDevice.IsExist()) ScanedCoordinatorList.Add(deviceInfo, iSolutionDevice);
                            else iSolutionDevice.Close();

                        }
                    }
                }
                else
                {
                    // In network mode the gateway is probed only when no listed device already
                    // uses the configured port. The port is compared as text, so once devices from
                    // this port are listed, later passes skip the network probe entirely.
                    var existenceDevice = false;
                    foreach (ScanedDevice scan in ScanedDeviceList)
                    {
                        if (scan.CommConfig == null || string.IsNullOrEmpty(scan.CommConfig.Port))
                        {
                            continue;
                        }
                        if (scan.CommConfig.Port != this.Port.ToString())
                        {
                            continue;
                        }
                        existenceDevice = true;
                        break;
                    }

                    if (!existenceDevice)
                    {
                        ISolutionDevice iSolutionDevice = null;
                        try
                        {
                            string interfaceName = "Cal2.Device.BeetechBS922.BeetechBS922, Cal2.Device.BeetechBS922";
                            // The gateway class is created by name with the address and port as
                            // constructor arguments. This instance is only used to probe and is
                            // closed after the loop.
                            iSolutionDevice = Activator.CreateInstance(Type.GetType(interfaceName), new object[] { this.IPAddress, this.Port }) as ISolutionDevice;

                            iSolutionDevice.InitializeCommunication(new CommunicationConfiguration { CommunicationMode = CommunicationMode.Network, IPAddress = this.IPAddress, Port = this.Port.ToString() });

                            if (iSolutionDevice.Open() && iSolutionDevice.IsExist())
                            {
                                // Three fixed eight-byte broadcast addresses, each paired with the
                                // transmitter type used to name the device found there.
                                Dictionary<byte[], OilWellPressureTransmitterType> _BS922CE_Transmitter_AddresList = new Dictionary<byte[], OilWellPressureTransmitterType>();
                                //塔 压力变送器广播 地址
                                _BS922CE_Transmitter_AddresList.Add(new byte[] { 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }, OilWellPressureTransmitterType.OilPressureTransmitter);
                                //套 压力变送器广播 地址
                                _BS922CE_Transmitter_AddresList.Add(new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }, OilWellPressureTransmitterType.CasingPressureTransmitter);
                                //回 压力变送器广播 地址
                                _BS922CE_Transmitter_AddresList.Add(new byte[] { 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }, OilWellPressureTransmitterType.BackPressureTransmitter);

                                foreach (var address64 in _BS922CE_Transmitter_AddresList.Keys)
                                {
                                    (iSolutionDevice as IA11PressureTransmitter).CurrentAddress64 = address64;
                                    // Each address is set as the current target before the online
                                    // check and the info read, so both calls go to that
                                    // transmitter.
                                    if((iSolutionDevice as IFieldbusTransmitter).IsTransmitterOnline(0))
                                    {
                                        ScanedDevice scannedDevice = new ScanedDevice
                                        {
                                            CommConfig = new CommunicationConfiguration { CommunicationMode = CommunicationMode.Network, IPAddress = this.IPAddress, Port = this.Port.ToString(), Address64 = address64 }
                                        };
                                        TransmitterDeviceInfo info = (iSolutionDevice as IFieldbusTransmitter).GetTransmitterDeviceInfo(0);
                                        scannedDevice.DeviceInfo = new ConfigurableDevice();
                                        // Each found transmitter gets its own gateway instance set
                                        // to its address and the data collection delay, so later
                                        // communication does not depend on the probe instance.
                                        // This instance is not opened here.
                                        ISolutionDevice isd = Activator.CreateInstance(Type.GetType(interfaceName), new object[] { this.IPAddress, this.Port }) as ISolutionDevice;
                                        isd.InitializeCommunication(new CommunicationConfiguration { CommunicationMode = CommunicationMode.Network, IPAddress = this.IPAddress, Port = this.Port.ToString() });
                                        (isd as IA11PressureTransmitter).CurrentAddress64 = address64;
                                        (isd as IA11PressureTransmitter).DelayedDataCollectionTime = TimeSpan.FromSeconds(DelayedDataCollectionTime);
                                        scannedDevice.DeviceInfo.CommInstance = isd;
                                        scannedDevice.UUTInfo = new PressureTransmitterInfo();
                                        // The UUT name is the Name of the paired transmitter type.
                                        // Factory number and manufacturer come from the
                                        // transmitter's reported device info.
                                        scannedDevice.UUTInfo.UUTName = _BS922CE_Transmitter_AddresList[address64].Name;
                                        scannedDevice.UUTInfo.FactoryNo = info.SerialNumber;
                                        scannedDevice.UUTInfo.Manufacturer = info.Manufacturer;
                                        (scannedDevice.UUTInfo as PressureTransmitterInfo).OutputSignal = new Signal() { Type = SignalType.Pressure };
                                        scannedDevice.IsChecked = true;
                                        // Added through the dispatcher because this runs on the
                                        // A11 scan thread while the view owns the collection.
                                        base.DispatcherInvoke(() => { this._ScanedDeviceList.Add(scannedDevice); });
                                    }

                                }
                                iSolutionDevice.Close();
                            }
                            else iSolutionDevice.Close();
                        }
                        catch
                        {
                            // Any failure while probing the gateway closes the probe instance and
                            // is otherwise ignored. The next pass of ScanA11Transmitter tries
                            // again.
                            try { iSolutionDevice?.Close(); } catch { }
                        }
                    }

                }

                //为扫描到的设备编号
                SequencingService.SetCollectionSequence(ScanedDeviceList);
                // Renumbers the list after both paths. The first device is selected only if Rescan
                // set the flag again after this pass began.
                if (rescanMode && ScanedDeviceList.Count > 0)
                    SelectedScanedDevice = ScanedDeviceList[0];

            }
        }

        /// <summary>
        /// 关闭所有线程
        /// </summary>
        private void ThreadAbort()
        {
            // Stops every kind of scan: it aborts the A11 thread, every fieldbus thread and the
            // TDAP thread, then stops the TDAP live data. Afterwards it blocks the calling thread
            // for 500 ms. Any exception is logged and not rethrown, so callers always continue.
            try
            {
                if (scanA11TransmitterThread != null)
                    scanA11TransmitterThread.Abort();
                scanA11TransmitterThread = null;

                if (scanFieldbusTransmitterThread != null && scanFieldbusTransmitterThread.Count > 0)
                {
                    foreach (Thread thread in scanFieldbusTransmitterThread) thread.Abort();
                    scanFieldbusTransmitterThread.Clear();
                }
                // The thread list is always replaced with a fresh empty list, so StartScan adds
                // new threads to a clean list.
                scanFieldbusTransmitterThread = new List<Thread>();

                if (mQTTDeviceScanThread != null && mQTTDeviceScanThread.IsAlive)
                    mQTTDeviceScanThread.Abort();

                StopScanTDAPDevice();

                Thread.Sleep(500);
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }

        }

        /// <summary>
        /// Handles the window's closing event. The token is always cancelled and online,
        /// non-virtual multimeters are always closed. Aborting threads, stopping communication and
        /// the false close request happen only when Confirm or Cancel did not start the close.
        /// </summary>
        private void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (cts != null)
                    cts.Cancel();
                if (!userCloseFlag)
                {
                    e.Cancel = false;
                    this.ThreadAbort();
                    this.StopMasterComm();

                }
                if (AllMultimeters != null && AllMultimeters.Count > 0)
                {
                    foreach (ConfigurableDevice multimeter in AllMultimeters)
                    {
                        if (multimeter != null && multimeter.CommInstance != null &&
                            !multimeter.CommInstance.IsVirtualed && multimeter.CommInstance.Online)
                            multimeter.CommInstance.Close();
                    }
                }
            }
            catch (Exception exception)
            {
                Cal2Logger.Instance.Exception(exception);
            }
            finally
            {
                this.StopScanTDAPDevice();
                if (!this.userCloseFlag)
                {
                    RaiseCloseRequest(false);
                }
            }
        }

        /// <summary>
        /// Callback of each FindTransmitter delegate, run on a pool thread when that worker ends.
        /// It moves the shared list's state into ScanedDeviceList on the UI thread. A null result
        /// is ignored.
        /// </summary>
        private void FindCompleted(IAsyncResult iar)
        {
            if (iar == null) return;

            base.DispatcherInvoke(() =>
            {
                // First adds every entry of the shared list that the view does not show yet. Then
                // it removes view entries the shared list no longer holds, so each completed
                // worker brings the view in line with the shared list.
                for (int i = 0; i < ScanedQYP100WXList.Count; i++)
                {
                    if (!this.ScanedDeviceList.Contains(ScanedQYP100WXList[i]))
                        this.ScanedDeviceList.Add(ScanedQYP100WXList[i]);
                }

                for (int j = 0; j < ScanedDeviceList.Count; j++)
                {
                    if (!ScanedQYP100WXList.Contains(ScanedDeviceList[j])) this.ScanedDeviceList.RemoveAt(j);
                }
            });
        }

        /// <summary>
        /// 开始扫描
        /// </summary>
        private void StartScan()
        {
            // Starts the scan for the selected type after aborting earlier threads. Errors are
            // logged. Every branch is followed by a 500 ms pause on the calling thread.
            try
            {
                if (this.SelectedInstrumentType == PressureTransmitterCommType.HART || this.SelectedInstrumentType == PressureTransmitterCommType.PROFIBUS ||
                    this.SelectedInstrumentType == PressureTransmitterCommType.FF)
                {
                    // A new token source is created before the old threads are aborted. Callers
                    // cancel the previous source before calling Rescan.
                    cts = new System.Threading.CancellationTokenSource();
                    //关闭所有线程
                    ThreadAbort();

                    ScanMessageList = new ObservableCollection<ScanPromptInfo>();
                    Thread scanThread = null;
                    for (int i = 0; i < AllMultimeters.Count; i++)
                    {
                        if (AllMultimeters[i] == null || AllMultimeters[i].CommInstance == null) continue;
                        // One status entry per multimeter, keyed by its ID, so SetScanMessage can
                        // update the right line from that multimeter's thread.
                        this.ScanMessageList.Add(new ScanPromptInfo() { DeviceID = AllMultimeters[i].ID, Message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_SCANNING"), AllMultimeters[i].LabDeviceInfo?.DeviceNo) });
                        MultimeterScanThreadParam param = new MultimeterScanThreadParam()
                        {
                            Multimeter = AllMultimeters[i],
                            AllPressureMultiplexSwitchs = this._AllPressureMultiplexSwitchs,
                            EnabledPressureMultiplexSwitch = this._EnabledPressureMultiplexSwitch,
                            CancelTokenSource = cts
                        };
                        // One background thread per multimeter, named by loop index such as
                        // "multimeterScan0", so each multimeter scans on its own. Background
                        // threads do not keep the process alive. The thread's culture is set so
                        // its localized texts match the UI.
                        scanThread = new Thread(ScanFieldbusTransmitter);
                        scanThread.IsBackground = true;
                        scanThread.Name = "multimeterScan" + i.ToString();
                        LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
                        scanFieldbusTransmitterThread.Add(scanThread);
                        scanThread.Start(param);
                    }
                }
                else if (this.SelectedInstrumentType == PressureTransmitterCommType.A11)
                {
                    //关闭所有线程
                    ThreadAbort();

                    this.ScanMessage = string.Empty;
                    // A single background thread loops over all coordinators until ThreadAbort
                    // stops it.
                    scanA11TransmitterThread = new Thread(this.ScanA11Transmitter);
                    scanA11TransmitterThread.IsBackground = true;
                    LanguageHelper.Instance.SetNonUIThreadCulture(scanA11TransmitterThread);
                    scanA11TransmitterThread.Start();
                }
                else if (SelectedInstrumentType == PressureTransmitterCommType.TDAP)
                {
                    // Reads the TDAP server address and port, and applies the unchecked
                    // components, before the thread starts, because the thread connects with
                    // IPAddress and Port.
                    this.InitTDAPCommunicationParameter();
                    //关闭所有线程
                    ThreadAbort();
                    this.ScanMessage = string.Empty;
                    ScanMessageList?.Clear();
                    // The thread resets and creates the components, connects the server and
                    // device, and subscribes to live data. The handler is subscribed even if the
                    // connection fails, but live data starts only when the connection succeeds. On
                    // failure a message is shown on the UI thread and the settings panel opens.
                    mQTTDeviceScanThread = new Thread(() =>
                    {
                        this.ComponentHelper.RestComponentInfo();
                        this.ComponentHelper.CreateComponentInstance();
                        this.ComponentHelper.ConnectTDAPServer(IPAddress, Port);
                        bool isConn = this.ComponentHelper.TDAPDevice.Connect(IPAddress, Port);
                        this.ComponentHelper.TDAPDevice.LiveDatasChanged += this.TDAPDevice_LiveDatasChanged;
                        if (isConn)
                        {
                            this.ComponentHelper.TDAPDevice.StartGetLiveData();
                        }
                        else
                            base.DispatcherInvoke(() =>
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_MQTT_SERVER_CONECTTING"));
                                this.IsOpenSettingsPanel = true;
                            });
                    });

                    mQTTDeviceScanThread.IsBackground = true;
                    LanguageHelper.Instance.SetNonUIThreadCulture(mQTTDeviceScanThread);
                    mQTTDeviceScanThread.Start();
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }

            Thread.Sleep(500);
        }

        /// <summary>
        /// 扫描A11的压力变送器
        /// </summary>
        private void ScanA11Transmitter()
        {
            // Runs until ThreadAbort stops it. Each pass probes channels, starts one finder per
            // coordinator, waits for all of them and then updates ScanMessage.
            while (true)
            {
                Cal2Logger.Instance.Debug("A11 Transmitter Scanning...");

                if (this.rescanMode)
                    this.rescanMode = false;

                //查找可用的通道
                this.InitScanChannels();
                //查找可用的A11压力变送器
                List<IAsyncResult> iarList = new List<IAsyncResult>();
                // In network mode no finders are started and iarList stays empty, so the wait loop
                // below finishes on its first check.
                if (!IsRTU)
                {
                    //通过QYP100WX查找通道下面的变送器
                    for (int i = 0; i < ScanedCoordinatorList.Count; i++)
                    {
                        FindTransmitter ft = new FindTransmitter(ScanedCoordinatorList.Keys.ElementAt(i), _UUTProfile, ScanedCoordinatorList[ScanedCoordinatorList.Keys.ElementAt(i)], ScanedQYP100WXList);
                        Action action = ft.FindQYP100WX;
                        // The finder runs through delegate BeginInvoke on a pool thread. The
                        // delegate itself is passed as state, and FindCompleted runs when the
                        // finder ends.
                        IAsyncResult iar = action.BeginInvoke(this.FindCompleted, action);
                        iarList.Add(iar);
                    }
                }

                // Checks every 50 ms until all finders report IsCompleted. Example: with three
                // coordinators and two finished, the loop keeps waiting.
                while (true)
                {
                    Cal2Logger.Instance.Debug("A11 Transmitter Waitting Scan Finish...");
                    Thread.Sleep(50);


                    //等待所有的通道扫描完成
                    int completedNums = 0;
                    foreach (IAsyncResult iar in iarList)
                    {
                        if (iar.IsCompleted) completedNums++;
                    }
                    if (completedNums == iarList.Count)
                    {
                        // Despite its name, this becomes true once a listed device has a comm
                        // instance and UUTInfo. In that case the status text is cleared; otherwise
                        // the no-device text is shown.
                        bool isEmpty = false;
                        try
                        {
                            foreach (ScanedDevice device in ScanedDeviceList)
                            {
                                if (device.DeviceInfo == null || device.DeviceInfo.CommInstance == null || device.UUTInfo == null)
                                {
                                    continue;
                                }

                                isEmpty = true;
                                break;
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            // The list changed on the UI thread during the check; it is checked again.
                            continue;
                        }
                        ScanMessage = isEmpty ? string.Empty : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING");
                        // Leaves the wait loop, and the outer loop immediately starts the next
                        // pass with no pause.
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// 扫描現場總線的压力变送器
        /// </summary>
        private void ScanFieldbusTransmitter(object threadParam)
        {

            // Loops for one multimeter until an exception or a missing parameter ends the thread.
            // Each pass opens the multimeter, picks a scan mode and then waits one second.
            while (true)
            {
                MultimeterScanThreadParam param = threadParam as MultimeterScanThreadParam;

                if (param == null) return;
                if (param.Multimeter == null || param.Multimeter.CommInstance == null) return;

                ISolutionDevice isd = param.Multimeter.CommInstance;

                // The using block disposes the multimeter's comm instance at the end of each pass,
                // and the next pass opens it again.
                using (isd)
                {
                    try
                    {
                        Cal2Logger.Instance.Debug("Fieldbus Transmitter Startting Find");

                        isd.Open();
                        isd.InitializeDevice(new DeviceInitializationArgument());
                        // The subtype ID follows the selected type, with HART as the default, and
                        // is passed to every device call of the pass.
                        int transmitterTypeID = SubUUTTypeConstant.P_TRANSMITTER_HART;
                        if (this.SelectedInstrumentType == PressureTransmitterCommType.PROFIBUS)
                            transmitterTypeID = SubUUTTypeConstant.P_TRANSMITTER_PROFIBUS;
                        if (this.SelectedInstrumentType == PressureTransmitterCommType.FF)
                            transmitterTypeID = SubUUTTypeConstant.P_TRANSMITTER_FF;

                        // The multiplex fieldbus scan runs only when multiplexing is enabled and
                        // the device reports support for transmission and for the selected bus.
                        // The multiplex HART scan needs HART plus remote mode support. All other
                        // fieldbus devices use the normal scan, and other devices are skipped for
                        // this pass.
                        if (param.EnabledPressureMultiplexSwitch && isd is IFieldbusTransmitterWithTransmission && (isd as IFieldbusTransmitterWithTransmission).SupplyTransmission &&
                            ((transmitterTypeID == SubUUTTypeConstant.P_TRANSMITTER_HART && (isd as IFieldbusTransmitterWithTransmission).IsSupplyHart) || (transmitterTypeID == SubUUTTypeConstant.P_TRANSMITTER_PROFIBUS && (isd as IFieldbusTransmitterWithTransmission).IsSupplyPA) ||
                             (transmitterTypeID == SubUUTTypeConstant.P_TRANSMITTER_FF && (isd as IFieldbusTransmitterWithTransmission).IsSupplyFF)))
                        {
                            EnabledPressureMultiplexSwitchScanFieldbusTransmitter(param, transmitterTypeID);
                        }
                        else if (param.EnabledPressureMultiplexSwitch && isd is IHartTransmitterRemoteComm && (isd as IHartTransmitterRemoteComm).SupplyRemoteMode && transmitterTypeID == SubUUTTypeConstant.P_TRANSMITTER_HART)
                        {
                            EnabledPressureMultiplexSwitchScanHartTransmitter(param, transmitterTypeID);
                        }
                        else if (isd is IFieldbusTransmitter)
                        {
                            NormalModeScanTransmitter(param, transmitterTypeID);
                        }




                    }
                    //用户绳子关闭 进程
                    catch (UserException)
                    {
                        // A UserException ends the thread after a ten-second pause. Any other
                        // exception is logged and also ends the thread; no later pass retries it.
                        Thread.Sleep(10000);
                        return;
                    }
                    catch (Exception e)
                    {
                        Cal2Logger.Instance.Exception(e);
                        return;
                    }
                    finally
                    {
                        Cal2Logger.Instance.Debug("Fieldbus Transmitter End Find");
                    }
                }
                Thread.Sleep(1000);
            }
        }

        private void EnabledPressureMultiplexSwitchScanFieldbusTransmitter(MultimeterScanThreadParam param, int transmitterTypeID)
        {
            // 1.检查设备是否已经存在。 
            ScanedDevice scanTransmitter = ScanedDeviceList.FirstOrDefault(t => t.DeviceInfo.ID.Equals(param.Multimeter.ID));
            // Scans only when no listed device belongs to this multimeter, or when that device is
            // marked for rescan.
            if (scanTransmitter == null || scanTransmitter.IsRescan)
            {
                // 2.创建新的设备。 

                ConfigurableDevice currentWorkingMultimeter = param.Multimeter;

                // Uses the token source captured when the thread started, not the field, so a
                // later StartScan's new source does not affect this thread.
                CancellationTokenSource cts = param.CancelTokenSource;
                IFieldbusTransmitterWithTransmission fieldbusTransmitter = currentWorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission;

                // Leaves HART remote mode first, then disconnects every transmitter of the
                // selected bus type, so the bus starts unpowered before the switches change mode.
                if (currentWorkingMultimeter.CommInstance is IHartTransmitterRemoteComm)
                    (currentWorkingMultimeter.CommInstance as IHartTransmitterRemoteComm).CloseRemoteMode();
                //【现场总线Start】断开 附加电源
                fieldbusTransmitter.DisconnectAllTransmitter(transmitterTypeID);

                //【现场总线End】和【压力通道Start】切换

                this.SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETTING_MULTIPLEX_CHANNEL_DEVICE"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo));
                //  断开主电路
                foreach (var allPressureMultiplexSwitchInfo in param.AllPressureMultiplexSwitchs)
                {
                    //  打开设备
                    try
                    {
                        // Only switches with the fieldbus-mode interface are opened and put into
                        // fieldbus transmitter mode. A failure on one switch is logged and the
                        // rest still run, and each switch is closed again in the finally block.
                        if (allPressureMultiplexSwitchInfo.CommInstance == null
                            || !(allPressureMultiplexSwitchInfo.CommInstance is IFieldbusTransmitterModelOfBELLEMEX))
                        {
                            continue;
                        }

                        allPressureMultiplexSwitchInfo.CommInstance.Open();

                        if (!(allPressureMultiplexSwitchInfo.CommInstance as IFieldbusTransmitterModelOfBELLEMEX)
                            .SupplyFieldbusTransmitterMode)
                        {
                            continue;
                        }

                        (allPressureMultiplexSwitchInfo.CommInstance as IFieldbusTransmitterModelOfBELLEMEX)
                            .OpenFieldbusTransmitterMode();
                    }
                    catch (Exception e)
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                    finally
                    {
                        if (allPressureMultiplexSwitchInfo.CommInstance != null && !allPressureMultiplexSwitchInfo.CommInstance.IsVirtualed && allPressureMultiplexSwitchInfo.CommInstance.Online) allPressureMultiplexSwitchInfo.CommInstance.Close();
                    }
                }

                //  等待变送器上电。 
                this.SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_WAIT_TRANSMITTER_POWERON"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo));
                // Blocks this thread for 30 seconds before searching. The cancellation token is
                // not checked during the wait.
                Thread.Sleep(30000);

                //设置连接现场总线变送器
                List<string> addressList = new List<string>();

                // Searches at most three times. Example: empty results raise findTime to 2, 3 and
                // then 4, and 4 > 3 stops the loop; a non-empty result stops it at once.
                int findTime = 1;
                while (true)
                {
                    SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_SCANNING"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo));
                    if (cts.Token.IsCancellationRequested) return;

                    //搜索现场总线变送器
                    addressList = fieldbusTransmitter.SearchTransmitter(transmitterTypeID);
                    if (addressList.Count == 0)
                    {
                        ++findTime;
                    }
                    else
                    {
                        this.SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_SCANED_TRANSMITTER"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo, addressList.Count));
                        break;
                    }

                    if (findTime > 3)
                        break;
                }

                // Each address is connected only if it is not already online. Addresses that
                // cannot be connected or return no device info are skipped. The token is checked
                // before each connection and before each info read.
                for (int i = 0; i < addressList.Count; i++)
                {
                    string address = addressList[i];

                    if (cts.Token.IsCancellationRequested) return;

                    this.SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_CONNECT_TRANSMITTER"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo, i + 1, addressList.Count));

                    bool isAccessible = true;

                    if (!fieldbusTransmitter.IsTransmitterOnline(transmitterTypeID, address))
                    {
                        if (!fieldbusTransmitter.ConnectTransmitter(transmitterTypeID, address))
                            isAccessible = false;
                    }
                    if (isAccessible)//可访问
                    {
                        if (cts.Token.IsCancellationRequested) return;
                        TransmitterDeviceInfo transmitterDeviceInfo = fieldbusTransmitter.GetTransmitterDeviceInfo(transmitterTypeID, address);

                        if (transmitterDeviceInfo != null)
                        {
                            UUTBaseInfo uutInfo = new UUTBaseInfo();
                            ScanedDevice scanedDeviceInfo = new ScanedDevice();
                            // An existing database UUT with the same serial number is preferred.
                            // Otherwise new pressure transmitter info is built from the reported
                            // data.
                            var uut = Cal2.DataAccess.DataClass.UUTDAO.GetUUTByFactoryNo(transmitterDeviceInfo.SerialNumber);
                            if (uut != null)
                                uutInfo = UUTBaseInfo.CreateInstance(uut);
                            else
                            {
                                //创建新的被校设备
                                uutInfo = this.CreatePressureTransmitterInfo(transmitterDeviceInfo, transmitterTypeID);
                            }
                            if (scanedDeviceInfo.UUTInfo == null) scanedDeviceInfo.UUTInfo = uutInfo;
                            // The bus address is stored with the device, because every transmitter
                            // found here shares the same multimeter as DeviceInfo.
                            scanedDeviceInfo.UUTCommAddress = address;
                            scanedDeviceInfo.DeviceInfo = currentWorkingMultimeter;
                            scanedDeviceInfo.IsChecked = true;
                            base.DispatcherInvoke(() =>
                            {
                                ScanedDeviceList.Add(scanedDeviceInfo);
                                SequencingService.SetCollectionSequence(ScanedDeviceList);
                            });
                        }
                    }
                }

                // A non-empty result adds a second line to the completion text; an empty result
                // shows the nothing-found text.
                if (addressList.Count > 0)
                    this.SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_SCAN_COMPLETE"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo)
                                                                     + "\r\n" + LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_ADDRESS_REPEAT"));
                else
                    this.SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_SCANED_EMPTY"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo));
            }
        }

        /// <summary>
        /// HART压力变送器 开启压力通道扫描
        /// </summary>
        /// <param name="param"></param>
        /// <param name="transmitterTypeID"></param>
        private void EnabledPressureMultiplexSwitchScanHartTransmitter(MultimeterScanThreadParam param, int transmitterTypeID)
        {
            // 1.检查设备是否已经存在。 
            ScanedDevice scanTransmitter = ScanedDeviceList.FirstOrDefault(t => t.DeviceInfo.ID.Equals(param.Multimeter.ID));
            // Scans only when this multimeter has no listed device yet, or the listed one is
            // marked for rescan. It then walks every switch and every channel, polling HART on
            // each.
            if (scanTransmitter == null || scanTransmitter.IsRescan)
            {
                // 2.创建新的设备。 
                ConfigurableDevice currentWorkingMultimeter = param.Multimeter;
                ObservableCollection<ConfigurableDevice> allPressureMultiplexSwitchs = param.AllPressureMultiplexSwitchs;
                IHartTransmitterRemoteComm hartTransmitter = currentWorkingMultimeter.CommInstance as IHartTransmitterRemoteComm;

                // 1. 打开变送器远程模式
                hartTransmitter.StartRemoteMode(hartTransmitter.GetPowerSupplyModeWithMultiplex);

                // 2. 设置压力开关 上电模式
                IPressureTransmitterAdditionalPowerSupply additionalPowerSupplyDevice = currentWorkingMultimeter.CommInstance as IPressureTransmitterAdditionalPowerSupply;
                // Additional power is set only when the multimeter's comm instance implements that
                // interface.
                if (additionalPowerSupplyDevice != null)
                    additionalPowerSupplyDevice.SetAdditionalPowersupply(transmitterTypeID);

                int scanedDeviceCount = 0;
                // The switch index runs from 1 and is stored as MCSDIndex, so the first switch in
                // the collection is switch 1.
                for (int i = 1; i <= allPressureMultiplexSwitchs.Count; i++)
                {
                    ConfigurableDevice currentWorkingPressureMultiplexSwitch = allPressureMultiplexSwitchs[i - 1];
                    try
                    {
                        // Entries that are not pressure multiplex switches are skipped. Switches
                        // in fieldbus transmitter mode are taken out of it before their channels
                        // are scanned.
                        if (currentWorkingPressureMultiplexSwitch.CommInstance == null
                             || !(currentWorkingPressureMultiplexSwitch.CommInstance is IPressureMultiplexSwitch))
                        {
                            continue;
                        }
                        currentWorkingPressureMultiplexSwitch.CommInstance.Open();
                        if (currentWorkingPressureMultiplexSwitch.CommInstance is IFieldbusTransmitterModelOfBELLEMEX)
                            if ((currentWorkingPressureMultiplexSwitch.CommInstance as IFieldbusTransmitterModelOfBELLEMEX).SupplyFieldbusTransmitterMode)
                                (currentWorkingPressureMultiplexSwitch.CommInstance as IFieldbusTransmitterModelOfBELLEMEX).CloseFieldbusTransmitterMode();

                        // Waits three seconds per switch before reading its channel count and
                        // stepping through channels from 1 to that count.
                        Thread.Sleep(3000);
                        int channelCount = (currentWorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfChannelCount).ChannelCount;
                        for (int channelIndex = 1; channelIndex <= channelCount; channelIndex++)
                        {
                            this.SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_SCAN_CHANNEL"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo, i, channelIndex));
                            // Polls HART only when the channel was set. A null identifier means
                            // nothing answered on that channel.
                            if (SetPressureMultiplexSwitchChannel(currentWorkingPressureMultiplexSwitch, channelCount, channelIndex))
                            {
                                HartIdentifier hartMessage = hartTransmitter.Polling();
                                if (hartMessage != null)
                                {

                                    UUTBaseInfo uutInfo = new UUTBaseInfo();
                                    ScanedDevice scanedDeviceInfo = new ScanedDevice();
                                    // The HART device ID, as text, is the factory number used for
                                    // the database lookup and for new records.
                                    var uut = Cal2.DataAccess.DataClass.UUTDAO.GetUUTByFactoryNo(hartMessage.Device_ID.ToString());//数据库中取UUT信息。  2018.9.27  修改是否唯一存放
                                    if (uut != null)
                                        uutInfo = UUTBaseInfo.CreateInstance(uut);
                                    else
                                    {
                                        //创建新的被校设备
                                        PressureTransmitterInfo info = PressureTransmitterInfo.CreateInstance(_UUTProfile);
                                        info.FactoryNo = hartMessage.Device_ID.ToString();
                                        info.UUTName = hartMessage.DeviceTypeName;
                                        info.TransmitterType = UUTTypeHelper.GetUUTSubType(transmitterTypeID);
                                        // An empty accuracy makes Confirm open the edit dialog for
                                        // this device before it can be accepted.
                                        info.AccuracyStr = string.Empty;                                                  //扫描到的HART -压力变送器   精度默认为空，2018.9.27 修改:默认设备条码的唯一性
                                        info.OutputSignal = new Signal() { Type = SignalType.ElectricSignal };
                                        info.Manufacturer = hartMessage.ManufacturerName;
                                        info.Resolution = 0.001;

                                        HartDeviceInfo deviceInfo = hartTransmitter.GetDeviceInfo(hartMessage);        //扫描到解析 HART- 压力变送器 输出信息
                                        if (deviceInfo != null && deviceInfo.OutputInfo != null)
                                        {
                                            double lrv = deviceInfo.OutputInfo.LRV;
                                            double urv = deviceInfo.OutputInfo.URV;
                                            Unit unit = Unit.GetUnit((Selbera.Domain.Unit.Parse(deviceInfo.OutputInfo.RangeUnitId)).Display);
                                            info.Range = new PressureRange(lrv, urv, unit == null ? Unit.Empty : unit);
                                            // The HART transfer-function code is mapped as
                                            // follows: 0 is linear, 1 is square root, and any
                                            // other value is square.
                                            if (deviceInfo.OutputInfo.Transfer_Function_Code == 0)
                                                info.TransferFunction = TransferFunction.Linear;
                                            else if (deviceInfo.OutputInfo.Transfer_Function_Code == 1)
                                                info.TransferFunction = TransferFunction.SquareRoot;
                                            else info.TransferFunction = TransferFunction.Square;
                                        }
                                        uutInfo = info;
                                    }

                                    if (scanedDeviceInfo.UUTInfo == null) scanedDeviceInfo.UUTInfo = uutInfo;
                                    scanedDeviceInfo.DeviceInfo = currentWorkingMultimeter;
                                    // Records where the transmitter was found. Example: switch 2,
                                    // channel 5 gives MCSDIndex 2 and MCSDChannelIndex 5.
                                    scanedDeviceInfo.MCSDIndex = i;
                                    scanedDeviceInfo.MCSDChannelIndex = channelIndex;
                                    scanedDeviceInfo.IsChecked = true;
                                    scanedDeviceCount++;
                                    base.DispatcherInvoke(() =>
                                    {
                                        ScanedDeviceList.Add(scanedDeviceInfo);
                                        SequencingService.SetCollectionSequence(ScanedDeviceList);
                                    });
                                }
                            }
                        }

                        // Every switch except the last disconnects its main circuit after its
                        // channels are scanned, so the last one is left connected.
                        if (i != allPressureMultiplexSwitchs.Count)
                        {
                            if (currentWorkingPressureMultiplexSwitch.CommInstance is IPressureSwitchOfMainCircuit)
                            {
                                (currentWorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfMainCircuit).DisconnectedMainCircuit();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                    finally
                    {
                        // The switch is closed in every case when it is online and not virtual,
                        // even after an error in its loop.
                        if (currentWorkingPressureMultiplexSwitch.CommInstance != null && !currentWorkingPressureMultiplexSwitch.CommInstance.IsVirtualed && currentWorkingPressureMultiplexSwitch.CommInstance.Online) currentWorkingPressureMultiplexSwitch.CommInstance.Close();
                    }
                }

                if (scanedDeviceCount > 0)
                    this.SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_SCAN_COMPLETE"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo));
                else
                    this.SetScanMessage(currentWorkingMultimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_SCANED_EMPTY"), currentWorkingMultimeter.LabDeviceInfo.DeviceNo));
            }
        }

        /// <summary>
        /// 正常模式扫描;
        /// </summary>
        private void NormalModeScanTransmitter(MultimeterScanThreadParam param, int transmitterTypeID)
        {
            // Runs on each pass of the thread, but it only talks to the device while this
            // multimeter's list entry is marked for rescan.
            ConfigurableDevice multimeter = param.Multimeter;
            CancellationTokenSource cts = param.CancelTokenSource;
            IAsyncResult iar = null;

            //设置通讯类型
            IFieldbusTransmitter fieldbusTransmitter = multimeter.CommInstance as IFieldbusTransmitter;

            //查找扫描的设备, 是否已经在扫描列表中。
            ScanedDevice scanTransmitter = this.ScanedDeviceList.FirstOrDefault(t => t.DeviceInfo.ID.Equals(multimeter.ID));
            // A placeholder entry marked for rescan is added through the dispatcher. This thread
            // keeps its own reference to that entry and fills it in later.
            if (scanTransmitter == null)
            {
                scanTransmitter = new ScanedDevice
                {
                    DeviceInfo = multimeter,
                    IsRescan = true
                };

                base.DispatcherInvoke(() =>
                {
                    this.ScanedDeviceList.Add(scanTransmitter);
                    SequencingService.SetCollectionSequence(ScanedDeviceList);
                });
            }

            if (scanTransmitter.IsRescan)
            {
                try
                {
                    // Leaves remote mode and disconnects before the asynchronous connect, so the
                    // connection starts fresh.
                    if (multimeter.CommInstance is IHartTransmitterRemoteComm && (multimeter.CommInstance as IHartTransmitterRemoteComm).SupplyRemoteMode)
                        (multimeter.CommInstance as IHartTransmitterRemoteComm).CloseRemoteMode();

                    fieldbusTransmitter.DisconnectTransmitter(transmitterTypeID);

                    Thread.Sleep(500);
                    //这里打开一个异步执行。防止设备没有接入。查找设备报错，迟迟查找不到变送器。
                    Action act = () => { fieldbusTransmitter.ConnectTransmitter(transmitterTypeID, true, cts); };
                    // Connects on a pool thread with the shared token. The connect call receives
                    // the token itself; this method does not stop it.
                    iar = act.BeginInvoke(null, null);
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                }

                //循环判断是否扫描到可用的变送器。
                while (true)
                {
                    if (cts.Token.IsCancellationRequested) return;
                    // Spins without pausing until the connect finishes or the token is cancelled.
                    // If starting the connect threw, iar is null and the loop goes straight on.
                    if (iar != null && !iar.IsCompleted) continue;

                    Thread.Sleep(5000);   //此处用5000 ms 延时是为了防止电流连接到50%  导致输出偏差扫描失败。 
                    TransmitterDeviceInfo di = fieldbusTransmitter.GetTransmitterDeviceInfo(transmitterTypeID);
                    // With no device info, the entry is cleared and unchecked but stays marked for
                    // rescan, so the next pass tries again.
                    if (di == null)
                    {
                        scanTransmitter.UUTInfo = null;
                        scanTransmitter.IsChecked = false;
                        return;
                    }

                    // Clearing the flag makes later passes skip this multimeter until something
                    // marks it again.
                    scanTransmitter.IsRescan = false;
                    // Keeps UUTInfo that is already set. Otherwise the database record for the
                    // serial number is used, or new info is built.
                    if (scanTransmitter.UUTInfo == null)      //  存在数据库，已存入设备。 优先获取数据库中的信息。 2018.9.22     修改  目的： 解决数据库中重复设备的问题。XML UUTConfig 中必须含有设备大类型
                    {
                        //查看数据库中 有无备案存档
                        var uut = Cal2.DataAccess.DataClass.UUTDAO.GetUUTByFactoryNo(di.SerialNumber);    //数据库中取UUT信息。  2018.9.25 修改是否唯一存放
                        if (uut != null)
                            scanTransmitter.UUTInfo = UUTBaseInfo.CreateInstance(uut);
                        else
                            scanTransmitter.UUTInfo = this.CreatePressureTransmitterInfo(di, transmitterTypeID);
                        scanTransmitter.IsChecked = true;
                    }

                    SetScanMessage(multimeter.ID, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MULTIMETER_SCAN_COMPLETE"), multimeter.LabDeviceInfo.DeviceNo));
                    return;
                }
            }
        }

        /// <summary>
        /// 设置扫描提示信息
        /// </summary>
        private void SetScanMessage(string multimeterID, string message)
        {
            // If no status entry exists for the ID, the message is dropped. Setting Message raises
            // PropertyChanged from the scan thread.
            if (this.ScanMessageList.FirstOrDefault((i) => i.DeviceID == multimeterID) != null)
                this.ScanMessageList.FirstOrDefault((i) => i.DeviceID == multimeterID).Message = message;
        }

        /// <summary>
        /// 设置压力多路开关的通道
        /// </summary>
        /// <param name="currentWorkingPressureMultiplexSwitch"></param>
        /// <param name="pressureMultiplexSwitchChannelNums"></param>
        /// <param name="channelNum"></param>
        /// <returns></returns>
        private bool SetPressureMultiplexSwitchChannel(ConfigurableDevice currentWorkingPressureMultiplexSwitch, int pressureMultiplexSwitchChannelNums, int channelNum)
        {
            // Channels are numbered from 1. Example: with 8 channels, 0 or 9 returns false without
            // talking to the switch.
            if (1 > channelNum || channelNum > pressureMultiplexSwitchChannelNums) return false;

            //初始化IPressureMultiplexSwitch设备对象
            if (currentWorkingPressureMultiplexSwitch.CommInstance is IPressureSwitchOfMainCircuit)
            {
                // Switches that control a main circuit must connect it for the channel first; a
                // failed connect returns false.
                if (!(currentWorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfMainCircuit).ConnectedMainCircuit(channelNum))
                    return false;
            }

            // The switch is assumed to implement the set-channel interface; this cast is not
            // checked.
            bool isSetChannelSucceed = (currentWorkingPressureMultiplexSwitch.CommInstance as IPressureSwitchOfSetChannel).SetChannel(channelNum, 0);
            return isSetChannelSucceed;
        }

        /// <summary>
        /// 创建有效的T压力变送器被校设备类
        /// </summary>
        private PressureTransmitterInfo CreatePressureTransmitterInfo(TransmitterDeviceInfo info, int transmitterTypeID)
        {
            // Starts from the UUT profile and copies the reported serial number, name, tag, range,
            // transfer function, resolution and manufacturer.
            PressureTransmitterInfo pressinfo = PressureTransmitterInfo.CreateInstance(_UUTProfile);
            pressinfo.FactoryNo = info.SerialNumber;
            pressinfo.UUTName = info.Name;
            pressinfo.SampleNo = info.Tag;
            pressinfo.TransmitterType = UUTTypeHelper.GetUUTSubType(transmitterTypeID);
            pressinfo.Range = info.Range;
            pressinfo.TransferFunction = info.TransferFunction;
            // An empty accuracy makes Confirm require an edit before this device can be accepted.
            pressinfo.AccuracyStr = "";
            // The output signal depends on SelectedInstrumentType, not on transmitterTypeID: HART
            // gives an electric signal, every other type gives pressure.
            if (SelectedInstrumentType == PressureTransmitterCommType.HART)
                pressinfo.OutputSignal = new Signal() { Type = SignalType.ElectricSignal };
            else pressinfo.OutputSignal = new Signal() { Type = SignalType.Pressure };
            pressinfo.Resolution = info.Resolution;
            pressinfo.Manufacturer = info.Manufacturer;
            return pressinfo;
        }

        /// <summary>
        /// 关闭串口通讯
        /// </summary>
        private void StopMasterComm()
        {
            // Only coordinators that are online and not from IsdList are closed and disposed.
            // Entries stay in the dictionary until Rescan removes them.
            if (ScanedCoordinatorList.Count > 0)
            {
                foreach (ScanedDevice scanTransmitter in ScanedCoordinatorList.Keys)
                {
                    ISolutionDevice iSolutionDevice = ScanedCoordinatorList[scanTransmitter];
                    if (iSolutionDevice.Online)
                    {
                        if (!IsdList.Contains(iSolutionDevice))
                        {
                            iSolutionDevice.Close();
                            iSolutionDevice.Dispose();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Receives the clicked TDAP component from the view. Any other parameter is ignored.
        /// </summary>
        private void OpenModuleCommunicationConfig(object paramter)
        {
            var component = paramter as TDAPComponentInfo;
            if (component != null)
            {
                ComponentHelper.SetCommunicationConfig(component);
            }
        }

        /// <summary>
        /// TDAP流量计设备信息变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TDAPDevice_LiveDatasChanged(object sender, Cal2.Device.TDAPDevice.LiveDataChangedEventArgs e)
        {
            try
            {
                // Passes the DUT's live data on; exceptions from it are logged here.
                this.OnScanTDAPDevicesInfoChanged(e.DUT.LiveData);
            }
            catch (Exception exception)
            {
                Cal2Logger.Instance.Exception(exception);
            }
        }

        /// <summary>
        /// 搜索到TDAP流量计设备信息后添加被检表
        /// </summary>
        /// <param name="deviceLiveData"></param>
        public void OnScanTDAPDevicesInfoChanged(TdapDeviceLiveData deviceLiveData)
        {
            try
            {
                // Updates are ignored unless TDAP is selected. Only pressure transmitters with a
                // serial number are listed.
                if (deviceLiveData == null || this.SelectedInstrumentType != PressureTransmitterCommType.TDAP) return;
                TdapDUTInfo dut = deviceLiveData.DUTInfo;
                if (dut == null || string.IsNullOrEmpty(dut.SerialNumber) || dut.Type != TdapInstrumentType.PressureTransmitter) return;

                ScanedDevice scanedDevice = null;
                bool isNotExist = false;
                // Matches an existing entry by device address when one is reported, and by factory
                // number otherwise. Example: two reports with the same address but a new serial
                // number update the same entry.
                if (!string.IsNullOrEmpty(dut.DeviceAddress))
                {
                    scanedDevice = this.ScanedDeviceList.FirstOrDefault(t => t.UUTInfo.DeviceAddress == dut.DeviceAddress);
                }
                else
                {
                    scanedDevice = this.ScanedDeviceList.FirstOrDefault(t => t.UUTInfo.FactoryNo == dut.SerialNumber);
                }

                // The entry is new only if no match was found. Only new entries are added to the
                // list and counted below.
                if (scanedDevice == null)
                {
                    isNotExist = true;
                    scanedDevice = new ScanedDevice();
                }
                //创建新的设备。 
                scanedDevice.DeviceInfo = new ConfigurableDevice();
                // A database record is used only if its UUT type is pressure transmitter.
                // Otherwise, new info is built from the reported DUT data.
                Cal2.DomainModel.UUT uut = Cal2.DataAccess.DataClass.UUTDAO.GetUUTByFactoryNo(dut.SerialNumber);
                if (uut != null && uut.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                {
                    scanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(uut);
                    scanedDevice.UUTInfo.IsTDAPDevice = true;
                    scanedDevice.UUTInfo.TdapDCInfo = deviceLiveData.DCInfo;
                    scanedDevice.UUTInfo.DeviceAddress = dut.DeviceAddress;
                    scanedDevice.IsChecked = true;
                }
                else
                {
                    //创建UUT类
                    PressureTransmitterInfo info = PressureTransmitterInfo.CreateInstance(_UUTProfile);
                    info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER);
                    info.FactoryNo = dut.SerialNumber;
                    info.DeviceAddress = dut.DeviceAddress;
                    info.TdapDCInfo = deviceLiveData.DCInfo;
                    info.Manufacturer = dut.Manufacturer;
                    info.Model = dut.Model;
                    info.UUTName = dut.Name;
                    // Current output gets 4 to 20 mA, voltage output 1 to 5 V, and pressure output
                    // the unit of the reported range.
                    if (dut.OutputType == TdapDataType.Current)
                        info.OutputSignal = new Signal() { LRV = 4, URV = 20, Unit = "mA", Type = SignalType.ElectricSignal };
                    else if (dut.OutputType == TdapDataType.Voltage)
                        info.OutputSignal = new Signal() { LRV = 1, URV = 5, Unit = "V", Type = SignalType.ElectricSignal };
                    else if (dut.OutputType == TdapDataType.Pressure)
                        info.OutputSignal = new Signal() { Type = SignalType.Pressure, Unit = Selbera.Domain.Unit.Parse(dut.Range.UnitId).ToString() };

                    info.Range = new PressureRange(dut.Range.Lrv, dut.Range.Urv, Selbera.Domain.Unit.Parse(dut.Range.UnitId).ToString());
                    info.TransmitterType = UUTTypeHelper.GetUUTSubType(10030010);
                    info.Resolution = dut.Resolution;
                    // The accuracy type depends on the configured product company: one company
                    // value gets a verification level, all others get full span.
                    if (ACalProductInfo.Company == CompanyName.LORVOZO)
                        info.Accuracy = new PressureAccuracy() { FSPercent = dut.Accuracy, Type = AccuracyType.VerificationLevel };
                    else
                        info.Accuracy = new PressureAccuracy() { FSPercent = dut.Accuracy, Type = AccuracyType.FullSpan };
                    info.IsTDAPDevice = true;
                    // Stores a UUT on the info, so EditUUT finds one and skips building a UUT from
                    // the scanned fields.
                    info.UUT = info.ConvertToUUT();
                    scanedDevice.UUTInfo = info;
                    scanedDevice.IsChecked = true;
                }

                if (this.SelectedInstrumentType == PressureTransmitterCommType.TDAP)
                {
                    // Changes to existing entries are made from this thread. Only new entries are
                    // added and counted on the UI thread.
                    base.DispatcherInvoke(() =>
                    {
                        if (isNotExist)
                        {
                            this.ScanedDeviceList.Add(scanedDevice);
                            SequencingService.SetCollectionSequence(ScanedDeviceList);

                            //根据传送数据来判断设备连接状态以及被检设备数量
                            if (deviceLiveData.DCInfo != null)
                            {
                                // Finds the component by name, ignoring case and spaces. Example:
                                // "Data Node" matches "DATANODE". It marks the component connected
                                // and adds one to its DUT count for each newly listed device.
                                var component = this.ComponentHelper.ComponentInfoList.Where(t => t.Name.ToUpper().Replace(" ", "") == deviceLiveData.DCInfo.Name.ToUpper().Replace(" ", "")).FirstOrDefault();
                                if (component != null)
                                {
                                    if (!component.ServiceConnectState)
                                        component.ServiceConnectState = true;
                                    component.DUTCount++;
                                }
                            }


                        }


                    });
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// 停止扫描TDAP仪表
        /// </summary>
        private void StopScanTDAPDevice()
        {
            // Called from ThreadAbort, Cancel and OnClosingWindow, so it can run more than once.
            // It acts only when a TDAP device exists.
            if (this.ComponentHelper != null && this.ComponentHelper.TDAPDevice != null)
            {
                this.ComponentHelper.TDAPDevice.StopGetLiveData();
                this.ComponentHelper.TDAPDevice.LiveDatasChanged -= TDAPDevice_LiveDatasChanged;
            }
        }

        /// <summary>
        /// Loads the TDAP server address, port and unchecked components from ComponentSettings
        /// before each TDAP scan. Empty entries use the defaults written in the code.
        /// </summary>
        private void InitTDAPCommunicationParameter()
        {
            if (this.SelectedInstrumentType == PressureTransmitterCommType.TDAP)
            {
                string unCheckedComponent = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath +
                                     "PressureTransmitterCalibrationConfig.ini",
                    "ComponentSettings",
                    "UnCheckedComponents");

                string serverIP = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath +
                                     "PressureTransmitterCalibrationConfig.ini",
                    "ComponentSettings",
                    "TDAPServerIP");
                if (string.IsNullOrEmpty(serverIP)) serverIP = "127.0.0.1";

                string serverPort = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath +
                                     "PressureTransmitterCalibrationConfig.ini",
                    "ComponentSettings",
                    "TDAPServerPort");
                if (string.IsNullOrEmpty(serverPort)) serverPort = "1883";

                // Only unchecks components whose ID appears in the saved text. It never sets a
                // component back to checked.
                if (!string.IsNullOrEmpty(unCheckedComponent))
                    this.ComponentHelper.ComponentInfoList.ForEach(t =>
                    {
                        if (unCheckedComponent.Contains(t.ID)) t.Checked = false;
                    });

                this.IPAddress = serverIP;
                // A non-numeric saved port throws here. StartScan's catch logs the error, and no
                // TDAP thread is started.
                this.Port = int.Parse(serverPort);
            }
        }

        /// <summary>
        /// In station mode with several selections allowed, checking a device gives it the first
        /// free station.
        /// </summary>
        private void CheckedScanedDevice(ScanedDevice device)
        {
            if (this.IsStationMode && !this.IsSingleSelect)
            {
                this.AutoAssignedStation(device);
            }
        }

        /// <summary>
        /// In the same mode, unchecking frees the device's station for other devices.
        /// </summary>
        private void UncheckedScanedDevice(ScanedDevice device)
        {
            if (this.IsStationMode && !this.IsSingleSelect)
            {
                if (device != null)
                {
                    device.StationName = null;
                }
            }
        }

        private void ScanedDeviceStationNameChanged(ScanedDevice device)
        {
            if (this.IsStationMode && !this.IsSingleSelect)
            {
                if (device?.StationName != null)
                {
                    // Collects the names of other devices that have a station. If the new name is
                    // already among them, the device's name is cleared. Example: A holds "S1" and
                    // B picks "S1", so B's name becomes null.
                    var usedStations = ScanedDeviceList.Where(t => t != device && !string.IsNullOrEmpty(t.StationName))
                                    .Select(t => t.StationName);

                    if (usedStations.IndexOf(t => t == device.StationName) > -1)
                    {
                        device.StationName = null;
                    }
                }
            }
        }

        private void AutoAssignedStation(ScanedDevice scanedDevice)
        {
            if (scanedDevice != null)
            {
                // Takes the first name in Stations that no other device uses; with none free,
                // StationName becomes null. Example: Stations S1, S2, S3 with S1 taken gives S2.
                var usedStations = ScanedDeviceList.Where(t => t != scanedDevice && !string.IsNullOrEmpty(t.StationName))
                                    .Select(t => t.StationName);
                scanedDevice.StationName = this.Stations.Where(t => !usedStations.Contains(t)).FirstOrDefault();
            }
        }

        /// <summary>
        /// One status line per multimeter in ScanMessageList. It raises its own change
        /// notifications, so messages set from scan threads update the view.
        /// </summary>
        public class ScanPromptInfo : System.ComponentModel.INotifyPropertyChanged
        {
            private string _DeviceID;
            public string DeviceID
            {
                get
                {
                    return this._DeviceID;
                }
                set
                {
                    this.SetPropertyValue(ref this._DeviceID, value, "DeviceID");
                }
            }

            private string _Message;
            public string Message
            {
                get
                {
                    return this._Message;
                }
                set
                {
                    this.SetPropertyValue(ref this._Message, value, "Message");
                }
            }


            #region ICAL Module-Notify Changed

            /// <summary>
            /// Returns false and raises nothing when the value is equal. Otherwise it stores the
            /// value, raises PropertyChanged with the given name and returns true. The assert
            /// checks the name only in debug builds.
            /// </summary>
            protected bool SetPropertyValue<T>(ref T storageField, T newValue, string propertyName)
            {
                Debug.Assert(!String.IsNullOrEmpty(propertyName) && GetType().GetProperty(propertyName) != null);

                if (EqualityComparer<T>.Default.Equals(storageField, newValue))
                {
                    return false;
                }
                else
                {
                    storageField = newValue;
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
                return true;
            }

            /// <summary>
            /// The event starts with an empty handler, so it is never null. Its backing field is
            /// excluded from serialization.
            /// </summary>
            [field: NonSerialized]
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

            #endregion
        }

        /// <summary>
        /// Worker for one coordinator, run on a pool thread. It adds the coordinator's transmitters
        /// to the shared list and removes ones that are gone.
        /// </summary>
        private class FindTransmitter
        {
            internal ScanedDevice Device;

            private UUTConfiguration _UUTProfile;
            /// <summary>
            /// Same list instance as the view model's, so FindCompleted sees this worker's changes.
            /// </summary>
            private List<ScanedDevice> ScanedQYP100WXList;
            private ISolutionDevice isd;

            internal FindTransmitter(ScanedDevice device, UUTConfiguration uutProfile, ISolutionDevice iSolutionDevice, List<ScanedDevice> scanedQYP100WXList)
            {
                this.Device = device;
                this._UUTProfile = uutProfile;
                this.ScanedQYP100WXList = scanedQYP100WXList;
                this.isd = iSolutionDevice;
            }

            /// <summary>
            /// 查找QYP100WX压力变送器
            /// </summary>
            internal void FindQYP100WX()
            {
                try
                {
                    // For an offline coordinator, it removes shared entries whose Address64 equals
                    // any transmitter address the coordinator knows, then returns without reading
                    // devices.
                    if (!isd.Online)
                    {
                        Selbera.Comm.Devices.QYP100WX qyp100WX = isd.DeviceCommInstance as Selbera.Comm.Devices.QYP100WX;
                        for (int i = 0; i < qyp100WX.WLPressureTransmitterList.Keys.Count; i++)
                        {
                            for (int j = 0; j < ScanedQYP100WXList.Count; j++)
                            {
                                if (ScanedQYP100WXList[j].CommConfig.Address64.Equals(qyp100WX.WLPressureTransmitterList.Values.ElementAt(i).Address64)) ScanedQYP100WXList.RemoveAt(j);
                            }
                        }
                        return;
                    }
                    // Waits up to 30 seconds for the coordinator to list transmitters. With an
                    // empty list it spins without pausing until the time runs out, then returns.
                    DateTime beginTime = DateTime.Now;
                    TimeSpan ts1 = new TimeSpan(0, 0, 30);      //   30s. 时间为 ： 三个扫描线程用时， 每个线程 10 s 。 故30 s
                    Selbera.Comm.Devices.QYP100WX qyp100WX1 = null;
                    qyp100WX1 = isd.DeviceCommInstance as Selbera.Comm.Devices.QYP100WX;
                    while (true)
                    {
                        if (DateTime.Now - beginTime > ts1) return;
                        if (qyp100WX1.WLPressureTransmitterList.Keys.Count > 0)
                        {
                            for (int i = 0; i < qyp100WX1.WLPressureTransmitterList.Keys.Count; i++)
                            {
                                byte[] address64 = qyp100WX1.WLPressureTransmitterList.Keys.ElementAt(i);
                                // While waiting, a known transmitter that no longer exists has its
                                // entry removed, and the worker returns at once.
                                if (!qyp100WX1.IsTransmitterExist(qyp100WX1.WLPressureTransmitterList.Keys.ElementAt(i)))
                                {
                                    for (int j = 0; j < this.ScanedQYP100WXList.Count; j++)
                                    {
                                        if (this.ScanedQYP100WXList[j].CommConfig.Address64.Equals(address64))
                                        {
                                            this.ScanedQYP100WXList.RemoveAt(j);
                                            return;
                                        }
                                    }
                                }
                            }
                        }

                        if (qyp100WX1.WLPressureTransmitterList.Keys.Count > 0)
                            break;
                    }


                    // Each transmitter is read by making its address the coordinator's current
                    // target, so all transmitters on a port share one comm instance.
                    for (int i = 0; i < qyp100WX1.WLPressureTransmitterList.Keys.Count; i++)
                    {
                        (isd as IA11PressureTransmitter).CurrentAddress64 = qyp100WX1.WLPressureTransmitterList.Keys.ElementAt(i);

                        UUTBaseInfo uutInfo = new UUTBaseInfo();
                        ConfigurableDevice scannedDevice = new ConfigurableDevice();

                        TransmitterDeviceInfo info = (isd as IFieldbusTransmitter).GetTransmitterDeviceInfo(10030010);


                        // With no device info, the port descriptor is cleared and unchecked and
                        // the remaining transmitters are not read.
                        if (info == null)
                        {
                            Device.UUTInfo = null;
                            Device.DeviceInfo = null;
                            Device.IsChecked = false;

                            return;
                        }

                        string factoryNo = isd.GetDeviceCode();
                        // Despite its name, this stays true unless some listed entry already has
                        // this factory number. So only transmitters not yet listed are added.
                        bool isRepeat = true;
                        foreach (ScanedDevice scanedDeviceObject in ScanedQYP100WXList)
                        {
                            foreach (UUTBaseInfo uutBaseInfo in scanedDeviceObject.UUTInfoList)
                            {
                                if (factoryNo.Equals(uutBaseInfo.FactoryNo))
                                {
                                    isRepeat = false;
                                }
                            }
                        }

                        if (isRepeat)
                        {

                            ScanedDevice scannedDevice2 = new ScanedDevice
                            {
                                CommConfig =
                                    new CommunicationConfiguration
                                    {
                                        CommunicationMode = CommunicationMode.SerialPort,
                                        SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("QYP100WX"),
                                        SerialPort = this.Device.CommConfig.SerialPort,
                                        Address64 = qyp100WX1.WLPressureTransmitterList.Keys.ElementAt(i)
                                    }
                            };

                            // An existing database UUT is preferred. Otherwise info is built from
                            // the profile and the reported data, with pressure output and the
                            // resolution from GetResolution(-1).
                            var uut = Cal2.DataAccess.DataClass.UUTDAO.GetUUTByFactoryNo(factoryNo);    //数据库中取UUT信息。  2018.9.25 修改是否唯一存放
                            if (uut != null)
                                uutInfo = UUTBaseInfo.CreateInstance(uut);
                            else
                            {
                                PressureTransmitterInfo info1 = PressureTransmitterInfo.CreateInstance(_UUTProfile);
                                info1.FactoryNo = info.SerialNumber;
                                info1.UUTName = info.Name;
                                info1.SampleNo = info.Tag;
                                info1.TransmitterType = UUTTypeHelper.GetUUTSubType(10030010);
                                info1.Range = info.Range;
                                info1.TransferFunction = info.TransferFunction;
                                info1.Accuracy = info.Accuracy;
                                info1.OutputSignal = new Signal() { Type = SignalType.Pressure };
                                info1.Resolution = DataLengthRound.GetResolution(-1);
                                info1.Manufacturer = info.Manufacturer;
                                uutInfo = info1;
                            }

                            if (scannedDevice2.UUTInfo == null) scannedDevice2.UUTInfo = uutInfo;
                            // The new device uses the coordinator's configuration and instance, so
                            // closing that coordinator affects every transmitter listed from this
                            // port.
                            scannedDevice.CurrentCommunicationConfig = this.Device.CommConfig;
                            scannedDevice.CommInstance = isd;
                            if (scannedDevice2.DeviceInfo == null) scannedDevice2.DeviceInfo = scannedDevice;
                            scannedDevice2.IsChecked = true;
                            scannedDevice2.UUTInfoList.Add(uutInfo);
                            scannedDevice2.DeviceInfoList.Add(scannedDevice);
                            if (!this.ScanedQYP100WXList.Contains(scannedDevice2)) this.ScanedQYP100WXList.Add(scannedDevice2);
                        }

                    }
                }
                catch (Exception e)
                {
                    // Any error ends this worker and is logged. FindCompleted still runs, because
                    // it is the delegate's completion callback.
                    Cal2Logger.Instance.Exception(e);
                }
            }
        }

        /// <summary>
        /// 多机并扫  参数类
        /// </summary>
        public class MultimeterScanThreadParam
        {
            /// <summary>
            /// 扫描的目标模块
            /// </summary>
            public ConfigurableDevice Multimeter { get; set; }

            /// <summary>
            /// 是否启用了
            /// </summary>
            public bool EnabledPressureMultiplexSwitch { get; set; }

            /// <summary>
            /// 多路开关集合
            /// </summary>
            public ObservableCollection<ConfigurableDevice> AllPressureMultiplexSwitchs { get; set; }

            /// <summary>
            /// 线程取消令牌资源
            /// </summary>
            public CancellationTokenSource CancelTokenSource { get; set; }
        }
    }
}
