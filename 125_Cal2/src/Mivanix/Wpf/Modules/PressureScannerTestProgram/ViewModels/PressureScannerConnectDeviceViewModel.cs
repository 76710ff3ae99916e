/*
 * Guides the user through connecting a pressure scanner and turns what the scanner reports into a
 * UUT record for the test panel. The work runs in three steps held in CurrentConnectDeviceStatus.
 * First, the device is found by UDP broadcast on each IPv4 address of active wired and wireless
 * adapters, or the user types the connection settings by hand. Second, the PC's Ethernet adapter
 * is made able to reach the device, by ping and, if needed, an elevated helper program that
 * rewrites the adapter settings. Third, a communication library loaded by type name reads the
 * channels and ranges. Each long job runs on its own Task with its own CancellationTokenSource,
 * and results reach bound properties through DispatcherInvoke. After connection, the group and
 * channel commands edit DeviceInfo.UUT until Confirm validates it and closes with true, or Cancel
 * closes with false.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureScannerTestProgram.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.IO.Pipes;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels
{
    /// <summary>
    /// Dialog view model whose close result comes from RaiseCloseRequest: true from Confirm after a
    /// valid connection, false from Cancel.
    /// </summary>
    public class PressureScannerConnectDeviceViewModel : ViewModel
    {
        #region 常量

        /// <summary>
        /// Owning test panel. The constructor reads its device models and saved DUT configuration.
        /// ConnectDevice reads its connection state and may stop its live data reading.
        /// </summary>
        private PressureScannerTestPanelViewModel _uutPanel;
        /// <summary>
        /// Path relative to the folder of the executing assembly. AutoConfigNetwork combines it
        /// into a full path and hands it to StartAdminProgramAndGetOutput as the program the
        /// elevated launcher runs.
        /// </summary>
        private const string _networkConfigExePath = @"EmbedTools/IPv4Helper/IPv4Helper.exe";
        /// <summary>
        /// Launcher started with the runas verb. StartAdminProgramAndGetOutput returns false with a
        /// NotFoundExe message when this file is absent from the assembly folder.
        /// </summary>
        private const string _adminPrivilegeExePath = @"EmbedTools/IPv4Helper/IPAddressSettings.exe";
        //尝试发现设备线程变量
        private Task _discoveryTask;
        /// <summary>
        /// Recreated by each StartDiscover. NetBroadcast polls its token, StopDiscover and Cancel
        /// cancel it, and Discover cancels it itself once every broadcast has ended.
        /// </summary>
        private CancellationTokenSource _discoveryTaskCancel;
        //配置网络线程变量
        private Task _configNetworkTask;
        /// <summary>
        /// Token source for the TestingDefaultSettings task that InitSecondStep starts. Cancel is
        /// the only method that cancels it.
        /// </summary>
        private CancellationTokenSource _configNetworkTaskCancel;
        //设备连接线程变量
        private Task _connectDeviceTask;
        /// <summary>
        /// Token source for the ConnectDevice task started by InitThirdStep, which NextStep,
        /// TestingDefaultSettings, AutoConfigNetwork and ReConnect can all reach.
        /// </summary>
        private CancellationTokenSource _connectDeviceTaskCancel;
        //自动配置网络一条龙线程变量
        private Task<bool> _autoConfigNetworkTask;
        /// <summary>
        /// Token source for the AutoConfigNetwork task that NextStep starts from the SetComputerIP
        /// step.
        /// </summary>
        private CancellationTokenSource _autoConfigNetworkTaskCancel;
        /// <summary>
        /// Set by MEF composition and left null otherwise. ChannelManagement needs it to show the
        /// channel setting dialog.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        //广播时长
        private int _broadcastRecivedTimeout = 3000;
        #endregion

        #region 命令实体声明

        /// <summary>
        /// 自动扫描命令实体
        /// </summary>
        public IDelegateCommand AutoScanCommand { get; private set; }

        /// <summary>
        /// 设置手动配置命令实体
        /// </summary>
        public IDelegateCommand ManualConfigCommand { get; private set; }

        /// <summary>
        /// 开始或者停止设备扫描命令实体
        /// </summary>
        public IDelegateCommand ScanCommand { get; private set; }

        /// <summary>
        /// 上一步命令实体
        /// </summary>
        public IDelegateCommand BeforeStepCommand { get; private set; }

        /// <summary>
        /// 下一步命令实体
        /// </summary>
        public IDelegateCommand NextStepCommand { get; private set; }

        /// <summary>
        /// 确认命令实体
        /// </summary>
        public IDelegateCommand ConfirmCommand { get; private set; }

        /// <summary>
        /// 重新连接
        /// </summary>
        public IDelegateCommand ReConnectCommand { get; private set; }

        /// <summary>
        /// 机型改变
        /// </summary>
        public IDelegateCommand ModelChangedCommand { get; private set; }

        /// <summary>
        /// 取消
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 量程起止点变更事件
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 子量程起止点变更事件
        /// </summary>
        public IDelegateCommand SubRangeTestChangedCommand { get; private set; }

        /// <summary>
        /// 新建量程组
        /// </summary>
        public IDelegateCommand NewGroupCommand { get; private set; }

        /// <summary>
        /// 删除量程组
        /// </summary>
        public IDelegateCommand DeleteGroupCommand { get; private set; }

        /// <summary>
        /// 通道数变化处理
        /// </summary>
        public IDelegateCommand ChannelCountChangedCommand { get; private set; }

        /// <summary>
        /// 通道管理
        /// </summary>
        public IDelegateCommand ChannelManagementCommand { get; private set; }

        /// <summary>
        /// 通道范围变化
        /// </summary>
        public IDelegateCommand ChannelRangeChangedCommand { get; private set; }

        #endregion

        #region 属性

        /// <summary>
        /// 当前连接步骤
        /// </summary>
        public ConnectDeviceStep CurrentConnectDeviceStatus
        {
            get { return _CurrentConnectDeviceStatus; }
            // BeforeStep and NextStep compare steps by their ID, not by reference, so any step
            // object with the same ID counts as that step.
            set { SetPropertyValue<ConnectDeviceStep>(ref _CurrentConnectDeviceStatus, value, () => CurrentConnectDeviceStatus); }
        }

        /// <summary>
        /// 是否为手动配置模式
        /// </summary>
        public bool IsManualConfig
        {
            get { return _IsManualConfig; }
            // True means the connection uses the typed IPAddress, Port, SelectedCommunicationMode
            // and SelectedSerialPort. False means it uses SelectDevice found by broadcast. Almost
            // every step branches on this flag.
            set { SetPropertyValue<bool>(ref _IsManualConfig, value, () => IsManualConfig); }
        }

        /// <summary>
        /// 扫描设备集合
        /// </summary>
        public ObservableCollection<PressureScannerScanInfo> ScanDeviceList
        {
            get { return _ScanDeviceList; }
            // Cleared at the start of each Discover and filled by AddScanDeviceInfo. Both changes
            // run on the dispatcher under the shared list lock.
            set { SetPropertyValue<ObservableCollection<PressureScannerScanInfo>>(ref _ScanDeviceList, value, () => ScanDeviceList); }
        }

        /// <summary>
        /// 选中的设备
        /// </summary>
        public PressureScannerScanInfo SelectDevice
        {
            get { return _SelectDevice; }
            // Discover sets this to the first found device when a scan ends, or to null when none
            // replied. In automatic mode CheckFirstStep requires it, and later steps read its
            // Address, Port, Subnet and SN.
            set { SetPropertyValue<PressureScannerScanInfo>(ref _SelectDevice, value, () => SelectDevice); }
        }

        /// <summary>
        /// 可用设备型号集合
        /// </summary>
        public ObservableCollection<CommunicatibleDeviceInfo> CommunicatibleDeviceModels
        {
            get { return _CommunicatibleDeviceModels; }
            // A copy of the panel's models with UnknownDevice removed, made once in the
            // constructor.
            set { SetPropertyValue<ObservableCollection<CommunicatibleDeviceInfo>>(ref _CommunicatibleDeviceModels, value, () => CommunicatibleDeviceModels); }
        }

        /// <summary>
        /// 选中的设备型号
        /// </summary>
        public CommunicatibleDeviceInfo SelectedCommunicatibleDeviceModel
        {
            get { return _SelectedCommunicatibleDeviceModel; }
            // Supplies LocalPort, BoardcastPort and BoardcastCommand for discovery, and
            // CommunicationLibrary for ConnectDevice. It also supplies Manufacturer, Model and
            // Logo for the built UUT and device info.
            set { SetPropertyValue<CommunicatibleDeviceInfo>(ref _SelectedCommunicatibleDeviceModel, value, () => SelectedCommunicatibleDeviceModel); }
        }

        /// <summary>
        /// 设备扫描状态
        /// </summary>
        public bool IsDiscovering
        {
            get { return _IsDiscovering; }
            // True while a Discover run is in progress. Scan uses it to choose between stopping
            // and starting a scan.
            set { SetPropertyValue<bool>(ref _IsDiscovering, value, () => IsDiscovering); }
        }

        /// <summary>
        /// 扫描状态提示
        /// </summary>
        public string ScanStatus
        {
            get { return _ScanStatus; }
            set { SetPropertyValue<string>(ref _ScanStatus, value, () => ScanStatus); }
        }

        /// <summary>
        /// 本机以太网适配器集合
        /// </summary>
        public ObservableCollection<EthernetNetwork> EthernetNetworkList
        {
            get { return _EthernetNetworkList; }
            set { SetPropertyValue<ObservableCollection<EthernetNetwork>>(ref _EthernetNetworkList, value, () => EthernetNetworkList); }
        }

        /// <summary>
        /// 选中的以太网适配器集合
        /// </summary>
        public EthernetNetwork SelectEthernet
        {
            get { return _SelectEthernet; }
            // Adapter that AutoConfigNetwork rewrites. Its SettingID is the first value passed to
            // the helper program, and its ConfigStatusPrompt shows the progress of that
            // configuration.
            set { SetPropertyValue<EthernetNetwork>(ref _SelectEthernet, value, () => SelectEthernet); }
        }

        /// <summary>
        /// 是否启用自动配置网络参数功能
        /// </summary>
        public bool IsEnbaleAutoConfigNetwork
        {
            get { return _IsEnbaleAutoConfigNetwork; }
            // Set to whether an adapter was found, each time the adapter list is refreshed.
            set { SetPropertyValue<bool>(ref _IsEnbaleAutoConfigNetwork, value, () => IsEnbaleAutoConfigNetwork); }
        }

        /// <summary>
        /// 是否正在测试连接仪器
        /// </summary>
        public bool IsTestingDefaultSettings
        {
            get { return _IsTestingDefaultSettings; }
            set { SetPropertyValue<bool>(ref _IsTestingDefaultSettings, value, () => IsTestingDefaultSettings); }
        }

        /// <summary>
        /// 测试连接仪器状态提示
        /// </summary>
        public string TestingStatusPrompt
        {
            get { return _TestingStatusPrompt; }
            set { SetPropertyValue<string>(ref _TestingStatusPrompt, value, () => TestingStatusPrompt); }
        }

        /// <summary>
        /// 使用默认配置参数能否连接上仪器
        /// </summary>
        public bool IsCanConnectDeviceByDefaultSettings
        {
            get { return _IsCanConnectDeviceByDefaultSettings; }
            // Result of the first ping in TestingDefaultSettings. When it is true,
            // AutoConfigNetwork pings again before touching the adapter and clears the flag if
            // that second ping fails.
            set { SetPropertyValue<bool>(ref _IsCanConnectDeviceByDefaultSettings, value, () => IsCanConnectDeviceByDefaultSettings); }
        }

        /// <summary>
        /// 配置的本机使用的IP地址
        /// </summary>
        public IpAddressInfo OrderIPAddress
        {
            get { return _OrderIPAddress; }
            // Suggested PC address computed by GetNetworkAdaperConfig and later sent to the helper
            // program.
            set { SetPropertyValue<IpAddressInfo>(ref _OrderIPAddress, value, () => OrderIPAddress); }
        }

        /// <summary>
        /// 配置的本机使用的子网掩码
        /// </summary>
        public string OrderSubnet
        {
            get { return _OrderSubnet; }
            // Suggested mask. AutoConfigNetwork fills it from the device or the adapter when
            // GetNetworkAdaperConfig left it empty.
            set { SetPropertyValue<string>(ref _OrderSubnet, value, () => OrderSubnet); }
        }

        /// <summary>
        /// 配置的本机使用的默认网关
        /// </summary>
        public string OrderDefaultGateway
        {
            get { return _OrderDefaultGateway; }
            // Suggested gateway: the device's first three address parts with host number 1.
            set { SetPropertyValue<string>(ref _OrderDefaultGateway, value, () => OrderDefaultGateway); }
        }

        public bool SecondStepIsEnable
        {
            get { return _SecondStepIsEnable; }
            // Set to false while AutoConfigNetwork runs the helper and pings. It is set back to
            // true on every path that reaches the helper call. It starts true.
            set { SetPropertyValue<bool>(ref _SecondStepIsEnable, value, () => SecondStepIsEnable); }
        }

        /// <summary>
        /// 是否正在连接设备
        /// </summary>
        public bool IsConnecting
        {
            get { return _IsConnecting; }
            // Set to true when ConnectDevice begins and to false on each success or failure path
            // that it reports.
            set { SetPropertyValue<bool>(ref _IsConnecting, value, () => IsConnecting); }
        }

        /// <summary>
        /// 是否连接设备成功
        /// </summary>
        public bool IsConnectSucc
        {
            get { return _IsConnectSucc; }
            set { SetPropertyValue<bool>(ref _IsConnectSucc, value, () => IsConnectSucc); }
        }

        /// <summary>
        /// 当前选中量程组
        /// </summary>
        public PressureScannerChannelGroup SelectedChannelGroup
        {
            get { return _SelectedChannelGroup; }
            // DeleteGroup removes this group. NewGroup and ChannelCountChanged assign it only when
            // it is still null.
            set { SetPropertyValue<PressureScannerChannelGroup>(ref _SelectedChannelGroup, value, () => SelectedChannelGroup); }
        }

        /// <summary>
        /// 可删除量程组
        /// </summary>
        public bool CanEditGroup { get { return SelectedChannelGroup != null; } }

        /// <summary>
        /// 可进入通道管理
        /// </summary>
        public bool CanManageChannel { get { return DeviceInfo != null && DeviceInfo.UUT != null && DeviceInfo.UUT.ChannelCount != null && DeviceInfo.UUT.ChannelCount > 0; } }

        /// <summary>
        /// 记录连接成功后的设备基本信息
        /// </summary>
        public PressureScannerDeviceInfo DeviceInfo
        {
            get { return _DeviceInfo; }
            // Replaced on the dispatcher after a successful connection. The group, channel and
            // range commands then edit DeviceInfo.UUT in place.
            set { SetPropertyValue<PressureScannerDeviceInfo>(ref _DeviceInfo, value, () => DeviceInfo); }
        }

        /// <summary>
        /// 当前连接状态
        /// </summary>
        public CommunicatibleDeviceConnectStatus ConnectStatus
        {
            get { return _ConnectStatus; }
            // Confirm only proceeds when this is Connected. ConnectDevice sets it to OnConnection
            // at the start and to Connected or ConnectionFailed at the end.
            set { SetPropertyValue<CommunicatibleDeviceConnectStatus>(ref _ConnectStatus, value, () => ConnectStatus); }
        }

        /// <summary>
        /// 精确度集合
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            get { return _AccuracyGradeCN; }
            // Taken from the shared GlobalParam pressure-scanner accuracy list, not copied into a
            // new collection here.
            set { SetPropertyValue(ref _AccuracyGradeCN, value, () => AccuracyGradeCN); }
        }

        /// <summary>
        /// 压力单位集合
        /// </summary>
        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, () => PressureUnitList); }
        }

        /// <summary>
        /// 压力类型
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList); }
        }

        /// <summary>
        /// 分辨力列表
        /// </summary>
        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            // Resolution choices from 1 down to 0.00001, each ten times smaller than the one
            // before.
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }

        /// <summary>
        /// 是否显示以太网通讯配置
        /// </summary>
        public bool IsShowNetworkConfig
        {
            get { return _IsShowNetworkConfig; }
            set { SetPropertyValue<bool>(ref _IsShowNetworkConfig, value, () => IsShowNetworkConfig); }
        }

        /// <summary>
        /// 是否显示串口通讯配置
        /// </summary>
        public bool IsShowSerialPortConfig
        {
            get { return _IsShowSerialPortConfig; }
            set { SetPropertyValue<bool>(ref _IsShowSerialPortConfig, value, () => IsShowSerialPortConfig); }
        }

        /// <summary>
        /// 通讯方式Model
        /// </summary>
        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set { SetPropertyValue(ref _CommunicationModeList, value, () => CommunicationModeList); }
        }

        /// <summary>
        /// 选择的通讯方式
        /// </summary>
        public CommunicationMode SelectedCommunicationMode
        {
            get { return _SelectedCommunicationMode; }
            set
            {
                // The panels change only when SetPropertyValue returns true. Both panels are
                // hidden first, then the one for the new mode is shown. A mode other than
                // SerialPort or Network leaves both hidden.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, "SelectedCommunicationMode"))
                {
                    IsShowNetworkConfig = IsShowSerialPortConfig = false;
                    if (_SelectedCommunicationMode == CommunicationMode.SerialPort)
                    {
                        IsShowSerialPortConfig = true;
                    }
                    else if (_SelectedCommunicationMode == CommunicationMode.Network)
                    {
                        IsShowNetworkConfig = true;
                    }
                }
            }
        }

        /// <summary>
        /// Manually entered device address in four parts. In manual mode its ToString is the target
        /// for ping and connection, and CheckFirstStep requires IsFormatCorrect for network mode.
        /// </summary>
        public IpAddressInfo IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue<IpAddressInfo>(ref _IPAddress, value, () => IPAddress); }
        }

        /// <summary>
        /// 端口号
        /// </summary>
        public string Port
        {
            get { return _Port; }
            // Port text sent unchanged in the CommunicationConfiguration for manual connections.
            // Automatic mode uses the port from the scan reply instead.
            set { SetPropertyValue<string>(ref _Port, value, () => Port); }
        }

        /// <summary>
        /// 串口列表
        /// </summary>
        public List<string> SerialPortList
        {
            get { return _SerialPortList; }
            set { SetPropertyValue(ref _SerialPortList, value, () => SerialPortList); }
        }

        /// <summary>
        /// 当前选中的串口
        /// </summary>
        public string SelectedSerialPort
        {
            get { return _SelectedSerialPort; }
            // Serial port name used only when the mode is SerialPort. ConnectDevice also passes it
            // in network mode, alongside the network settings.
            set { SetPropertyValue(ref _SelectedSerialPort, value, () => SelectedSerialPort); }
        }

        /// <summary>
        /// 波特率
        /// </summary>
        public List<int> BaudrateList
        {
            get { return _BaudrateList; }
            set { SetPropertyValue(ref _BaudrateList, value, () => BaudrateList); }
        }

        /// <summary>
        /// 数据位
        /// </summary>
        public List<int> DataBitsList
        {
            get { return _DataBitsList; }
            set { SetPropertyValue(ref _DataBitsList, value, () => DataBitsList); }
        }

        /// <summary>
        /// 停止位
        /// </summary>
        public List<StopBits> StopBitsList
        {
            get { return _StopBitsList; }
            set { SetPropertyValue(ref _StopBitsList, value, () => StopBitsList); }
        }

        /// <summary>
        /// 奇偶校验
        /// </summary>
        public List<Parity> ParityList
        {
            get { return _ParityList; }
            set { SetPropertyValue(ref _ParityList, value, () => ParityList); }
        }

        /// <summary>
        /// 串口通讯参数
        /// </summary>
        public SerialPortConfig SerialPortParam
        {
            get { return _SerialPortParam; }
            // Passed as SerialPortConfig in ConnectDevice. The defaults are 9600 baud, 8 data
            // bits, one stop bit and no parity.
            set { SetPropertyValue<SerialPortConfig>(ref _SerialPortParam, value, () => SerialPortParam); }
        }
        #endregion

        #region 字段
        private ConnectDeviceStep _CurrentConnectDeviceStatus;
        private bool _IsManualConfig;
        private ObservableCollection<PressureScannerScanInfo> _ScanDeviceList;
        private PressureScannerScanInfo _SelectDevice;
        /// <summary>
        /// Static, so every instance of this view model shares one lock object around changes to
        /// ScanDeviceList.
        /// </summary>
        private static object _scanDeviceListOperationLock = new object();
        private ObservableCollection<CommunicatibleDeviceInfo> _CommunicatibleDeviceModels;
        private CommunicatibleDeviceInfo _SelectedCommunicatibleDeviceModel;
        private bool _IsDiscovering;
        private string _ScanStatus;
        private ObservableCollection<EthernetNetwork> _EthernetNetworkList;
        private EthernetNetwork _SelectEthernet;
        private bool _IsEnbaleAutoConfigNetwork;
        private bool _IsTestingDefaultSettings;
        private string _TestingStatusPrompt;
        private bool _IsCanConnectDeviceByDefaultSettings;
        private IpAddressInfo _OrderIPAddress;
        private string _OrderSubnet;
        private string _OrderDefaultGateway;
        /// <summary>
        /// Starts true so the second-step controls can be used before any automatic configuration
        /// runs.
        /// </summary>
        private bool _SecondStepIsEnable = true;
        private bool _IsConnecting;
        private bool _IsConnectSucc;
        private PressureScannerChannelGroup _SelectedChannelGroup;
        private PressureScannerDeviceInfo _DeviceInfo;
        private CommunicatibleDeviceConnectStatus _ConnectStatus;
        private ObservableCollection<double> _AccuracyGradeCN;
        private List<Unit> _PressureUnitList;
        private List<PressureSensorType> _PressureSensorTypeList;
        private List<double> _ResolutionList;
        private bool _IsShowNetworkConfig = true;
        private bool _IsShowSerialPortConfig;
        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        /// <summary>
        /// Network is the default mode, which matches _IsShowNetworkConfig starting true. The field
        /// is set directly, so the property setter's panel logic does not run for this default.
        /// </summary>
        private CommunicationMode _SelectedCommunicationMode = CommunicationMode.Network;
        private IpAddressInfo _IPAddress;
        /// <summary>
        /// Fallback only. The constructor always overwrites Port, from the saved configuration or
        /// the model's default.
        /// </summary>
        private string _Port = "9000";
        private List<string> _SerialPortList;
        private string _SelectedSerialPort;
        /// <summary>
        /// Baud rate choices, from 4800 to 115200.
        /// </summary>
        private List<int> _BaudrateList = new List<int>() { 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
        private List<int> _DataBitsList = new List<int>() { 5, 6, 7, 8 };
        private List<StopBits> _StopBitsList = new List<StopBits>() { System.IO.Ports.StopBits.One, System.IO.Ports.StopBits.Two, System.IO.Ports.StopBits.OnePointFive };
        private List<Parity> _ParityList = new List<Parity>() { System.IO.Ports.Parity.None, System.IO.Ports.Parity.Even, System.IO.Ports.Parity.Mark, System.IO.Ports.Parity.Odd, System.IO.Ports.Parity.Space };
        /// <summary>
        /// Default serial settings object. The user edits this same instance through
        /// SerialPortParam.
        /// </summary>
        private SerialPortConfig _SerialPortParam = new SerialPortConfig() { Baudrate = 9600, DataBits = 8, StopBits = System.IO.Ports.StopBits.One, Parity = System.IO.Ports.Parity.None };

        #endregion

        #region 方法

        /// <summary>
        /// Wires every command, then copies the panel's models and saved configuration into this
        /// dialog. A saved DUTCommunicationConfig takes priority over the model's default address
        /// and port. Automatic discovery starts at once unless the saved configuration was manual.
        /// </summary>
        public PressureScannerConnectDeviceViewModel(PressureScannerTestPanelViewModel uutPanel)
        {
            _uutPanel = uutPanel;
            ScanCommand = new DelegateCommand(Scan);
            BeforeStepCommand = new DelegateCommand(BeforeStep);
            NextStepCommand = new DelegateCommand(NextStep);
            ConfirmCommand = new DelegateCommand(Confirm);
            ReConnectCommand = new DelegateCommand(ReConnect);
            AutoScanCommand = new DelegateCommand(AutoScan);
            ManualConfigCommand = new DelegateCommand(ManualConfig);
            ModelChangedCommand = new DelegateCommand<object>(ModelChanged);
            CancelCommand = new DelegateCommand(Cancel);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            SubRangeTestChangedCommand = new DelegateCommand<PressureScannerChannelGroup>(SubRangeTestChanged);
            NewGroupCommand = new DelegateCommand(NewGroup);
            ChannelCountChangedCommand = new DelegateCommand(ChannelCountChanged);
            // DeleteGroup and ChannelManagement have CanExecute checks on CanEditGroup and
            // CanManageChannel. The other commands are built without a CanExecute check.
            DeleteGroupCommand = new DelegateCommand(DeleteGroup, () => CanEditGroup);
            ChannelManagementCommand = new DelegateCommand(ChannelManagement, () => CanManageChannel);
            ChannelRangeChangedCommand = new DelegateCommand<PressureScannerChannelGroup>(OnChannelRangeChanged);

            var tmpDevice = new ObservableCollection<CommunicatibleDeviceInfo>(uutPanel.CommunicatibleDeviceModels);
            // Removes UnknownDevice from the copy only, so the panel's own collection keeps it.
            tmpDevice.Remove(CommunicatibleDeviceHelper.UnknownDevice);
            CommunicatibleDeviceModels = tmpDevice;

            // When the panel has UnknownDevice selected, the first real model is chosen instead.
            // That gives null if the list is empty.
            SelectedCommunicatibleDeviceModel = uutPanel.SelectedCommunicatibleDeviceModel == CommunicatibleDeviceHelper.UnknownDevice ? CommunicatibleDeviceModels.FirstOrDefault() : uutPanel.SelectedCommunicatibleDeviceModel;

            IsManualConfig = _uutPanel.DUTCommunicationConfig != null && _uutPanel.DUTCommunicationConfig.IsManualConfig;

            // Uses the model's default address, or a fixed fallback when no model is selected or
            // its default is empty. The port below follows the same pattern.
            string tmpadd = SelectedCommunicatibleDeviceModel != null && !string.IsNullOrEmpty(SelectedCommunicatibleDeviceModel.DefaultIPAddress) ? SelectedCommunicatibleDeviceModel.DefaultIPAddress : "192.168.1.1";
            string tmpPort = SelectedCommunicatibleDeviceModel != null && !string.IsNullOrEmpty(SelectedCommunicatibleDeviceModel.DefaultPort) ? SelectedCommunicatibleDeviceModel.DefaultPort : "9000";
            string tmpIpAddresss = _uutPanel.DUTCommunicationConfig == null ? tmpadd : _uutPanel.DUTCommunicationConfig.IPAddress;
            // The address must split into at least four dot-separated parts. A shorter string
            // makes the indexing below throw out of the constructor.
            var tmpAddressArray = tmpIpAddresss.Split('.');
            IPAddress = new IpAddressInfo()
            {
                Part1 = tmpAddressArray[0],
                Part2 = tmpAddressArray[1],
                Part3 = tmpAddressArray[2],
                Part4 = tmpAddressArray[3],
                IsPart1Focused = true
            };
            Port = _uutPanel.DUTCommunicationConfig == null ? tmpPort : _uutPanel.DUTCommunicationConfig.Port;

            ScanDeviceList = new ObservableCollection<PressureScannerScanInfo>();
            EthernetNetworkList = new ObservableCollection<EthernetNetwork>();
            CurrentConnectDeviceStatus = ConnectDeviceStep.ConnectDevice_DiscoverDevice;
            CommunicationModeList = new ObservableCollection<CommunicationMode>() { CommunicationMode.Network, CommunicationMode.SerialPort };
            // Snapshot of the serial port names taken at construction. Ports that appear later are
            // not added to the list.
            SerialPortList = new List<string>(SerialPort.GetPortNames());
            SelectedSerialPort = SerialPortList.FirstOrDefault();


            // Discovery starts only in automatic mode. It runs on a background task while the
            // dialog finishes loading.
            if (!IsManualConfig)
            {
                StartDiscover();
            }

            // Lookup lists for the UUT editor. They are filled after discovery has started, so
            // they do not delay the scan.
            PressureUnitList = Unit.GetPressureUnits();
            AccuracyGradeCN = GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList;
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

        }

        /// <summary>
        /// Moves one step back. From SetComputerIP it returns to discovery and rescans in automatic
        /// mode. From Connect, manual serial connections go straight back to discovery because they
        /// never use the IP step. Other connections return to SetComputerIP with a fresh adapter
        /// list and freshly computed suggested settings.
        /// </summary>
        private void BeforeStep()
        {
            if (CurrentConnectDeviceStatus.ID == ConnectDeviceStep.ConnectDevice_SetComputerIP.ID)
            {
                CurrentConnectDeviceStatus = ConnectDeviceStep.ConnectDevice_DiscoverDevice;
                if (!IsManualConfig) StartDiscover();
            }
            else if (CurrentConnectDeviceStatus.ID == ConnectDeviceStep.ConnectDevice_Connect.ID)
            {
                if (IsManualConfig && SelectedCommunicationMode == CommunicationMode.SerialPort)
                {
                    CurrentConnectDeviceStatus = ConnectDeviceStep.ConnectDevice_DiscoverDevice;
                }
                else
                {
                    CurrentConnectDeviceStatus = ConnectDeviceStep.ConnectDevice_SetComputerIP;
                    // The old collection is cleared before a new list object replaces it, so any
                    // binding holding the old object sees it empty.
                    EthernetNetworkList.Clear();
                    EthernetNetworkList = EthernetNetwork.GetEthernetAdapterInfoList();
                    SelectEthernet = EthernetNetworkList.FirstOrDefault();
                    IsEnbaleAutoConfigNetwork = SelectEthernet != null;
                    // Pings candidate addresses on the calling thread, so this command returns
                    // only after a free host number has been found.
                    GetNetworkAdaperConfig();
                }
            }
        }

        /// <summary>
        /// Moves one step forward. From discovery, CheckFirstStep validates the choice and
        /// InitSecondStep starts the reachability test; a failed check shows its message instead.
        /// From SetComputerIP it starts AutoConfigNetwork as a task unless one is still running, so
        /// repeated clicks do not start a second configuration.
        /// </summary>
        private void NextStep()
        {
            if (CurrentConnectDeviceStatus.ID == ConnectDeviceStep.ConnectDevice_DiscoverDevice.ID)
            {
                string errorMessage;
                if (CheckFirstStep(out errorMessage))
                {
                    CurrentConnectDeviceStatus = ConnectDeviceStep.ConnectDevice_SetComputerIP;
                    InitSecondStep();
                }
                else
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), errorMessage);
            }
            else if (CurrentConnectDeviceStatus.ID == ConnectDeviceStep.ConnectDevice_SetComputerIP.ID)
            {
                if (_autoConfigNetworkTask != null && !_autoConfigNetworkTask.IsCompleted) return;
                _autoConfigNetworkTaskCancel = new CancellationTokenSource();
                _autoConfigNetworkTask = Task.Factory.StartNew(AutoConfigNetwork, _autoConfigNetworkTaskCancel.Token);
            }
        }

        /// <summary>
        /// 结束线程
        /// </summary>
        /// <param name="obj"></param>
        private void Cancel(object obj)
        {
            // Cancels each token source that exists and is not cancelled yet, then closes the
            // dialog with false. A token passed to StartNew only keeps a task from starting. Of
            // the work already running, only NetBroadcast's receive loop polls a token, the
            // discovery one.
            if (_discoveryTaskCancel != null && !_discoveryTaskCancel.Token.IsCancellationRequested)
            {
                _discoveryTaskCancel.Cancel();
            }
            if (_configNetworkTaskCancel != null && !_configNetworkTaskCancel.Token.IsCancellationRequested)
            {
                _configNetworkTaskCancel.Cancel();
            }
            if (_connectDeviceTaskCancel != null && !_connectDeviceTaskCancel.Token.IsCancellationRequested)
            {
                _connectDeviceTaskCancel.Cancel();
            }
            if (_autoConfigNetworkTaskCancel != null && !_autoConfigNetworkTaskCancel.Token.IsCancellationRequested)
            {
                _autoConfigNetworkTaskCancel.Cancel();
            }
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 启动设备扫描
        /// </summary>
        public void StartDiscover()
        {
            // Does nothing while a previous discovery task has not completed, so only one Discover
            // runs at a time. Otherwise a new token source replaces the old one before the task
            // starts.
            if (_discoveryTask != null && !_discoveryTask.IsCompleted) return;
            _discoveryTaskCancel = new CancellationTokenSource();
            _discoveryTask = Task.Factory.StartNew(Discover, _discoveryTaskCancel.Token);
        }

        /// <summary>
        /// 终止设备扫描
        /// </summary>
        public void StopDiscover()
        {
            // The token source's own IsCancellationRequested is checked here rather than its
            // Token's. Both report the same state.
            if (_discoveryTaskCancel != null && !_discoveryTaskCancel.IsCancellationRequested)
            {
                _discoveryTaskCancel.Cancel();
            }


        }

        /// <summary>
        /// 添加扫描到的信息
        /// </summary>
        /// <param name="scanInfo"></param>
        private void AddScanDeviceInfo(PressureScannerScanInfo scanInfo)
        {
            // The lock is taken around the DispatcherInvoke call, so broadcast tasks add entries
            // one at a time. SerialNumber is set before the duplicate test and equals the current
            // count plus one. An entry whose ToString text matches a listed one is dropped.
            lock (_scanDeviceListOperationLock)
            {
                DispatcherInvoke(() =>
                {
                    scanInfo.SerialNumber = ScanDeviceList.Count + 1;
                    if (!ScanDeviceList.Any(p => p.ToString() == scanInfo.ToString()))
                        ScanDeviceList.Add(scanInfo);
                });
            }
        }

        /// <summary>
        /// 设备扫描
        /// </summary>
        private void Discover()
        {
            // Runs on the discovery task. It first clears the list under the shared lock and shows
            // the scanning prompt, all on the dispatcher.
            DispatcherInvoke(() =>
            {
                lock (_scanDeviceListOperationLock)
                {
                    ScanDeviceList.Clear();
                }
                IsDiscovering = true;
                ScanStatus = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_AUTORECOGNIZERSTOPSCAN");
            });
            // Visits every network interface and uses only those that support IPv4, report a speed
            // above zero and are Ethernet or Wi-Fi. Each IPv4 unicast address on them gets its own
            // NetBroadcast task. An interface whose properties throw is skipped by the empty
            // catch.
            NetworkInterface[] netWorkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            List<Task> allTask = new List<Task>();
            foreach (NetworkInterface item in netWorkInterfaces)
            {
                if (item.Supports(NetworkInterfaceComponent.IPv4) && item.Speed > 0 && (item.NetworkInterfaceType == NetworkInterfaceType.Ethernet || item.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                {
                    try
                    {
                        IPInterfaceProperties tmpProperties = item.GetIPProperties();
                        foreach (var ip in tmpProperties.UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                // Binds to the model's local port on this address and sends to the
                                // limited broadcast address on the model's broadcast port. A null
                                // selected model throws here, and the empty catch then skips this
                                // interface.
                                System.Net.IPEndPoint localEP = new System.Net.IPEndPoint(ip.Address, SelectedCommunicatibleDeviceModel.LocalPort);
                                System.Net.IPEndPoint broadcastEndpoint = new System.Net.IPEndPoint(System.Net.IPAddress.Broadcast, SelectedCommunicatibleDeviceModel.BoardcastPort);
                                allTask.Add(Task.Factory.StartNew(() => NetBroadcast(localEP, broadcastEndpoint)));
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Blocks the discovery task until every broadcast task has ended. Each one ends after
            // its receive window, its first accepted reply, cancellation or a socket error.
            Task.WaitAll(allTask.ToArray());
            // Cancelling after the wait marks the run as over. A later StopDiscover then finds the
            // token already cancelled and does nothing.
            if (!_discoveryTaskCancel.IsCancellationRequested)
            {
                _discoveryTaskCancel.Cancel();
            }

            // Restores the idle prompt and preselects the first found device, or null when none
            // replied.
            DispatcherInvoke(() =>
            {
                IsDiscovering = false;
                ScanStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_AUTOSCAN");
                SelectDevice = ScanDeviceList.FirstOrDefault();
            });
        }

        /// <summary>
        /// 网络广播
        /// </summary>
        /// <param name="localEP">本机端口</param>
        /// <param name="boardcastEndpoint">广播端口</param>
        private void NetBroadcast(System.Net.IPEndPoint localEP, System.Net.IPEndPoint boardcastEndpoint)
        {
            // Binds a UDP client to one local address and starts a receive loop. It waits 100 ms
            // so the loop is running, sends the model's broadcast command once, then waits for the
            // loop to end. Any exception, for example when the local port is already bound, is
            // swallowed so one address failing does not stop the others.
            try
            {
                using (UdpClient client = new UdpClient(localEP))
                {
                    // The command text is encoded with Encoding.Default, while replies below are
                    // decoded as UTF-8.
                    byte[] sendBytes = System.Text.Encoding.Default.GetBytes(SelectedCommunicatibleDeviceModel.BoardcastCommand);
                    Task receiveTask = Task.Factory.StartNew(() =>
                    {
                        Stopwatch timer = Stopwatch.StartNew();
                        timer.Start();
                        System.Net.IPEndPoint remote = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
                        // Loops while the discovery task is neither cancelled nor finished and the
                        // 3000 ms window from _broadcastRecivedTimeout has not passed. It also
                        // leaves on a cancellation request or a closed socket.
                        while (!_discoveryTask.IsCanceled && _discoveryTask.Status != TaskStatus.RanToCompletion && timer.ElapsedMilliseconds < _broadcastRecivedTimeout)
                        {
                            if (_discoveryTaskCancel.Token.IsCancellationRequested || client.Client == null)
                            {
                                break;
                            }
                            // Polls Available instead of calling a blocking Receive, so the loop
                            // can notice the timeout and cancellation. With nothing pending it
                            // sleeps 100 ms, which gives about 30 checks in the 3000 ms window.
                            if (client.Available > 0)
                            {
                                byte[] receivedBytes = client.Receive(ref remote);
                                string response = System.Text.Encoding.UTF8.GetString(receivedBytes);
                                var tmpScanIp = remote.Address.ToString();
                                // Ignores replies from a sender whose address text already matches
                                // a listed device's ToString.
                                if (!ScanDeviceList.Any(p => p.ToString() == tmpScanIp))
                                {
                                    // Replies that contain both marker texts use the PSV16S
                                    // parser, and all others use the plain comma-separated parser.
                                    // The loop stops after the first reply that parses, so each
                                    // local address adds at most one device per scan.
                                    if (response.Contains("CIMM") && response.Contains("PSV16S"))
                                    {
                                        PressureScannerScanInfo scaninfo;
                                        if (ParsePSV16SDSARsp2ScanInfo(response, out scaninfo))
                                        {
                                            AddScanDeviceInfo(scaninfo);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        PressureScannerScanInfo scaninfo;
                                        if (ParseRsp2ScanInfo(response, out scaninfo))
                                        {
                                            AddScanDeviceInfo(scaninfo);
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }
                        timer.Stop();
                    });

                    // This delay gives the receive task time to start polling before the broadcast
                    // goes out, so an early reply is not missed.
                    System.Threading.Thread.Sleep(100);
                    client.Send(sendBytes, sendBytes.Length, boardcastEndpoint);

                    receiveTask.Wait();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Parses a comma-separated reply by position: 0 address, 1 MAC, 2 serial number, 3 model,
        /// 4 version, 5 TCP-connected flag, 6 address-allocated flag, 7 port, 8 subnet, 9 DHCP
        /// flag. Fields that fail to parse, and fields past position 9, keep their defaults. It
        /// returns true for any reply with at least one comma. Example: a ten-field reply with
        /// "9000" at position 7 gives Port 9000.
        /// </summary>
        private bool ParseRsp2ScanInfo(string scanRsp, out PressureScannerScanInfo deviceScanInfo)
        {
            deviceScanInfo = new PressureScannerScanInfo();
            if (string.IsNullOrEmpty(scanRsp) || !scanRsp.Contains(','))
            {
                return false;
            }
            string[] arrayResult = scanRsp.Split(',');
            for (int i = 0; i < arrayResult.Length; i++)
            {
                System.Net.IPAddress ipAddr;
                if (i == 0 && System.Net.IPAddress.TryParse(arrayResult[i], out ipAddr))
                {
                    deviceScanInfo.Address = ipAddr;
                }
                else if (i == 1)
                {
                    deviceScanInfo.MACAddress = arrayResult[i];
                }
                else if (i == 2)
                {
                    deviceScanInfo.SN = arrayResult[i];
                }
                else if (i == 3)
                {
                    deviceScanInfo.Model = arrayResult[i];
                }
                else if (i == 4)
                {
                    deviceScanInfo.Version = arrayResult[i];
                }
                else
                {
                    bool tmpConnectResult;
                    if (i == 5 && bool.TryParse(arrayResult[i], out tmpConnectResult))
                    {
                        deviceScanInfo.TCPIsConnected = tmpConnectResult;
                    }
                    else
                    {
                        bool tmpIPResult;
                        if (i == 6 && bool.TryParse(arrayResult[i], out tmpIPResult))
                        {
                            deviceScanInfo.IPIsAllocate = tmpIPResult;
                        }
                        else
                        {
                            int tmpPort;
                            if (i == 7 && int.TryParse(arrayResult[i], out tmpPort))
                            {
                                deviceScanInfo.Port = tmpPort;
                            }
                            else
                            {
                                System.Net.IPAddress ignoreIp;
                                if (i == 8 && System.Net.IPAddress.TryParse(arrayResult[i], out ignoreIp))
                                {
                                    deviceScanInfo.Subnet = arrayResult[i];
                                }
                                else
                                {
                                    bool tmpDHCP;
                                    if (i == 9 && bool.TryParse(arrayResult[i], out tmpDHCP))
                                    {
                                        deviceScanInfo.IsDHCP = tmpDHCP;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Parses the PSV16S reply by position. Part 0 is skipped and part 1 is the model. Parts 2
        /// and 3 give serial number and version when splitting on a colon yields exactly two
        /// pieces. Part 4 must be IP:address:port and part 5 must be MD:flag. Malformed parts are
        /// skipped, and it returns true whenever the reply has a comma.
        /// </summary>
        private bool ParsePSV16SDSARsp2ScanInfo(string scanRsp, out PressureScannerScanInfo deviceScanInfo)
        {
            deviceScanInfo = new PressureScannerScanInfo();
            if (string.IsNullOrEmpty(scanRsp) || !scanRsp.Contains(','))
            {
                return false;
            }
            string[] arrayResult = scanRsp.Split(',');
            for (int i = 0; i < arrayResult.Length; i++)
            {
                if (i == 0)
                { }
                else if (i == 1)
                {
                    deviceScanInfo.Model = arrayResult[1];
                }
                else if (i == 2)
                {
                    var snInfo = arrayResult[2].Split(':');
                    if (snInfo.Length == 2)
                    {
                        deviceScanInfo.SN = snInfo[1];
                    }
                }
                else if (i == 3)
                {
                    var version = arrayResult[3].Split(':');
                    if (version.Length == 2)
                        deviceScanInfo.Version = version[1];
                }
                else if (i == 4)
                {
                    var ipinfo = arrayResult[4].Split(':');
                    int tmpPort;
                    System.Net.IPAddress ipAddr;
                    // Example: a part 4 of IP:<address>:9000 sets Address and Port 9000. A part
                    // without the IP key, or with a non-numeric port, leaves both unset.
                    if (ipinfo.Length == 3 && ipinfo[0] == "IP" && int.TryParse(ipinfo[2], out tmpPort) && System.Net.IPAddress.TryParse(ipinfo[1], out ipAddr))
                    {
                        deviceScanInfo.Address = ipAddr;
                        deviceScanInfo.Port = tmpPort;
                    }
                }
                else if (i == 5)
                {
                    var mdInfo = arrayResult[5].Split(':');
                    if (mdInfo.Length == 2 && mdInfo[0] == "MD")
                    {
                        // Only the exact flag text T counts as connected; anything else is stored
                        // as false.
                        deviceScanInfo.TCPIsConnected = mdInfo[1] == "T";
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Toggles the scan, using IsDiscovering as the current state.
        /// </summary>
        private void Scan(object obj)
        {
            if (IsDiscovering)
            {
                StopDiscover();
            }
            else
            {
                StartDiscover();
            }
        }

        /// <summary>
        /// Switches to manual entry and stops any running scan. The found list and SelectDevice
        /// stay as they are.
        /// </summary>
        private void ManualConfig(object obj)
        {
            IsManualConfig = true;
            StopDiscover();
        }

        /// <summary>
        /// Switches back to automatic mode and starts a scan, unless one is already running.
        /// </summary>
        private void AutoScan()
        {
            IsManualConfig = false;
            StartDiscover();
        }

        /// <summary>
        /// A model that does not support broadcast, or an argument that is not a model, forces
        /// manual mode. Otherwise automatic mode rescans with the new model. Once in manual mode,
        /// changing the model never rescans.
        /// </summary>
        private void ModelChanged(object obj)
        {
            bool isSupportBoardcast = false;
            var model = obj as CommunicatibleDeviceInfo;
            if (model != null)
            {
                isSupportBoardcast = model.IsSupportBoardcast;
            }
            if (!IsManualConfig && !isSupportBoardcast)
            {
                IsManualConfig = true;
            }
            if (!IsManualConfig)
            {
                AutoScan();
            }
        }

        /// <summary>
        /// Checks three rules in order: manual network needs a well-formed IPAddress, manual serial
        /// needs a port name, and automatic mode needs a selected device. The first failing rule
        /// supplies the localized message. Otherwise the message is empty and the result is true.
        /// </summary>
        private bool CheckFirstStep(out string errorMessage)
        {
            if (IsManualConfig && SelectedCommunicationMode == CommunicationMode.Network && !IPAddress.IsFormatCorrect())
            {
                errorMessage = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_IPADDRESSFORMATINCORRECT");
                return false;
            }
            else if (IsManualConfig && SelectedCommunicationMode == CommunicationMode.SerialPort && string.IsNullOrEmpty(SelectedSerialPort))
            {
                errorMessage = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SERIALPORTCANNOTBEEMPTY");
                return false;
            }
            else if (!IsManualConfig && SelectDevice == null)
            {
                errorMessage = LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_SELECT_DUT");
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        private void InitSecondStep()
        {
            // Ignored while the previous test task is still running. The busy flag and prompt are
            // set on the calling thread before the task starts, so the UI shows the test at once.
            if (_configNetworkTask != null && !_configNetworkTask.IsCompleted) return;
            IsTestingDefaultSettings = true;
            TestingStatusPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONNECTSCANER_TESTCONNECT");
            _configNetworkTaskCancel = new CancellationTokenSource();
            _configNetworkTask = Task.Factory.StartNew(TestingDefaultSettings, _configNetworkTaskCancel.Token);
        }

        private void TestingDefaultSettings()
        {
            // Runs on the configuration task. Manual serial connections skip the network test and
            // go straight to connecting.
            if (IsManualConfig && SelectedCommunicationMode == CommunicationMode.SerialPort)
            {
                CurrentConnectDeviceStatus = ConnectDeviceStep.ConnectDevice_Connect;
                InitThirdStep();
            }
            else
            {
                // Refreshes the adapter list on the dispatcher and preselects the first adapter.
                DispatcherInvoke(() =>
                {
                    EthernetNetworkList.Clear();
                    EthernetNetworkList = EthernetNetwork.GetEthernetAdapterInfoList();
                    SelectEthernet = EthernetNetworkList.FirstOrDefault();
                    IsEnbaleAutoConfigNetwork = SelectEthernet != null;
                });
                string ip = IsManualConfig ? IPAddress.ToString() : SelectDevice.Address.ToString();
                // Pings the target with the PingHelper settings used throughout this class. In
                // automatic mode the address comes from the selected scan result.
                bool isConnectDevice = PingHelper.PingDevice(ip, 3, 200, 500, 5000);
                if (isConnectDevice)
                {
                    CurrentConnectDeviceStatus = ConnectDeviceStep.ConnectDevice_Connect;
                    InitThirdStep();
                }
                else
                {
                    // When the device does not answer, computes the suggested PC address, mask and
                    // gateway. With exactly one adapter in the list, the configuration then runs
                    // at once without waiting for the user.
                    GetNetworkAdaperConfig();
                    //只有一条网络接口
                    if (!isConnectDevice && EthernetNetworkList.Count == 1) AutoConfigNetwork();
                }
                // The test result is published last. IsCanConnectDeviceByDefaultSettings decides
                // whether a later AutoConfigNetwork pings before configuring.
                DispatcherInvoke(() =>
                {
                    IsTestingDefaultSettings = false;
                    IsCanConnectDeviceByDefaultSettings = isConnectDevice;
                });
            }
        }

        /// <summary>
        /// 获取本机网络适配器配置
        /// </summary>
        private void GetNetworkAdaperConfig()
        {
            // Builds suggested PC settings in the device's subnet. Manual mode uses a fixed 16-bit
            // mask. Automatic mode uses the mask the device reported, which may be empty.
            string targetIp = IsManualConfig ? IPAddress.ToString() : SelectDevice.Address.ToString();
            string subnetMask = IsManualConfig ? "255.255.0.0" : SelectDevice.Subnet;
            string[] ipArray = targetIp.Split('.');
            // int.Parse throws when the last address part is not a number.
            int endPart4 = int.Parse(ipArray[3]);
            // Walks host numbers down from 254 to one above the device's own, keeping the first
            // that does not answer a ping. Example: device host 10 with hosts 254 and 253 in use
            // gives host 252. If every candidate answers, the last one tried (device host plus
            // one) is kept. For a device host of 254 or more, the loop never runs.
            for (int i = 254; i > endPart4; i--)
            {
                ipArray[3] = i.ToString();
                if (!PingHelper.PingDevice(string.Join(".", ipArray), 1, 200, 500, 5000))
                {
                    break;
                }
            }
            OrderIPAddress = new IpAddressInfo()
            {
                Part1 = ipArray[0],
                Part2 = ipArray[1],
                Part3 = ipArray[2],
                Part4 = ipArray[3],
                IsPart1Focused = true
            };
            // The gateway reuses the first three parts with host number 1. ipArray is changed only
            // after OrderIPAddress has copied its parts.
            ipArray[3] = "1";
            string defaultGateway = string.Join(".", ipArray);

            OrderSubnet = subnetMask;
            OrderDefaultGateway = defaultGateway;
        }

        /// <summary>
        /// 自动配置网络一条龙
        /// </summary>
        /// <returns>是否配置成功并且连接上设备</returns>
        private bool AutoConfigNetwork()
        {
            // Returns false at once when no adapter is selected. Every other path ends with true
            // only when the device answers a ping.
            if (SelectEthernet != null)
            {
                // When the earlier test reached the device, a second ping decides. If the device
                // still answers, the connection step starts without touching the adapter.
                // Otherwise the flag is cleared and configuration proceeds.
                if (IsCanConnectDeviceByDefaultSettings)
                {
                    DispatcherInvoke(() =>
                    {
                        IsTestingDefaultSettings = true;
                        TestingStatusPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONNECTSCANER_TESTCONNECT");
                    });
                    string ip = IsManualConfig ? IPAddress.ToString() : SelectDevice.Address.ToString();
                    bool isConnectDevice = PingHelper.PingDevice(ip, 3, 200, 500, 5000);
                    DispatcherInvoke(() =>
                    {
                        IsTestingDefaultSettings = false;
                    });
                    if (isConnectDevice)
                    {
                        CurrentConnectDeviceStatus = ConnectDeviceStep.ConnectDevice_Connect;
                        InitThirdStep();
                        return true;
                    }
                    else
                    {
                        IsCanConnectDeviceByDefaultSettings = false;
                    }
                }
                // Disables the second-step controls and marks the adapter as busy while the helper
                // runs.
                DispatcherInvoke(() =>
                {
                    SecondStepIsEnable = false;
                    SelectEthernet.IsBeingConfigParameters = true;
                    SelectEthernet.ConfigStatusPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONNECTSCANER_CONFIGADAPTER");
                });
                // An empty suggested mask is filled from the device's reported mask, or else from
                // the adapter's current mask.
                if (string.IsNullOrEmpty(OrderSubnet))
                {
                    OrderSubnet = string.IsNullOrEmpty(SelectDevice.Subnet) ? SelectEthernet.SubnetMask : SelectDevice.Subnet;
                }
                // The helper arguments are the adapter's setting ID, new address, mask and gateway
                // joined by commas with no spaces. The whitespace filter in
                // StartAdminProgramAndGetOutput therefore leaves them as one argument.
                string configParams = string.Join(",", new[] { SelectEthernet.SettingID, OrderIPAddress.ToString(), OrderSubnet, OrderDefaultGateway });
                string currentDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string exePath = Path.Combine(currentDirectory, _networkConfigExePath);

                string errMessage;
                // errMessage is filled by the launcher but not shown. Success or failure reaches
                // the user only through the adapter's ConfigStatusPrompt.
                if (StartAdminProgramAndGetOutput(exePath, configParams, out errMessage))
                {

                    // Waits a second for the new address to take effect. It then copies the
                    // current address of each adapter into the matching list entry by SettingID.
                    System.Threading.Thread.Sleep(1000);
                    DispatcherInvoke(() =>
                    {
                        foreach (EthernetNetwork item in EthernetNetwork.GetEthernetAdapterInfoList())
                        {
                            var ethernet = EthernetNetworkList.FirstOrDefault(p => p.SettingID == item.SettingID);
                            if (ethernet != null)
                            {
                                ethernet.IPAddress = item.IPAddress;
                            }
                        }

                        SelectEthernet.ConfigStatusPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONNECTSCANER_TESTCONNECTSHORT");
                    });
                    // Runs up to five rounds of the three-try ping, one second apart after each
                    // failed round, so the adapter has time to come up.
                    int pingCount = 5;
                    bool isConnectDevice = false;
                    while (pingCount > 0)
                    {
                        // Pings the device address, reached through the address just given to this PC.
                        if (PingHelper.PingDevice(IsManualConfig ? IPAddress.ToString() : SelectDevice.Address.ToString(), 3, 200, 500, 5000))
                        {
                            isConnectDevice = true;
                            break;
                        }
                        Thread.Sleep(1000);
                        pingCount--;
                    }
                    // Re-enables the controls whether or not the device answered.
                    DispatcherInvoke(() =>
                    {
                        SecondStepIsEnable = true;
                    });
                    if (isConnectDevice)
                    {
                        CurrentConnectDeviceStatus = ConnectDeviceStep.ConnectDevice_Connect;
                        InitThirdStep();
                        return true;
                    }
                    else
                    {
                        DispatcherInvoke(() =>
                        {
                            SelectEthernet.ConfigStatusPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONNECTSCANER_ADAPTERCONFIGSUCCANDDUTCONNECTFAILED");
                        });
                        return false;
                    }

                }
                else
                {
                    // The helper reported failure or could not be started. The adapter settings
                    // are taken as unchanged and the controls are re-enabled.
                    DispatcherInvoke(() =>
                    {
                        SecondStepIsEnable = true;
                        SelectEthernet.ConfigStatusPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONNECTSCANER_ADAPTERCONFIGFAILED");
                    });
                    return false;
                }
            }
            else return false;
        }

        /// <summary>
        /// Runs targetPath elevated through the launcher and reads its result over a named pipe.
        /// The result is true only when all collected output lines, joined without line breaks,
        /// equal the text 1.
        /// </summary>
        private bool StartAdminProgramAndGetOutput(string targetPath, string targetArgs, out string errorMessage)
        {
            errorMessage = string.Empty;
            // The name is unique per call, built from a GUID without dashes, so concurrent calls
            // use separate pipes.
            string pipeName = "AdminOutput_" + Guid.NewGuid().ToString("N");
            var outputBuilder = new StringBuilder();
            bool isCompleted = false;
            // The reader thread opens the server end, waits for the launcher to connect and
            // records lines until EXIT| or end of stream. OUT| and ERROR| lines add the text after
            // the first bar, and ERR| lines add it with an ERROR: prefix. Other lines are ignored.
            // Split('|')[1] keeps only the segment before any second bar.
            Thread outputThread = new Thread(() =>
            {
                using (var pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.In))
                {
                    pipeServer.WaitForConnection();
                    using (var reader = new StreamReader(pipeServer, Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.StartsWith("EXIT|")) break;
                            if (line.StartsWith("OUT|"))
                                outputBuilder.AppendLine(line.Split('|')[1]);
                            else if (line.StartsWith("ERR|"))
                                outputBuilder.AppendLine("ERROR: " + line.Split('|')[1]);
                            else if (line.StartsWith("ERROR|"))
                                outputBuilder.AppendLine(line.Split('|')[1]);
                        }
                    }
                }
                isCompleted = true;
            });
            // A background thread does not keep the process alive if WaitForConnection is still
            // blocking because the launcher never connected.
            outputThread.IsBackground = true;
            outputThread.Start();
            try
            {
                string curDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string adminExePath = Path.Combine(curDir, _adminPrivilegeExePath);
                if (!File.Exists(adminExePath))
                {
                    errorMessage = "NotFoundExe: " + adminExePath;
                    return false;
                }

                // 参数中不允许出现引号和空白，避免拼接出额外的命令行参数
                string safeArgs = new string((targetArgs ?? string.Empty).Where(ch => ch != '"' && !char.IsWhiteSpace(ch)).ToArray());

                // 构造完整命令行
                string fullArgs = "\"" + targetPath + "\" \"" + pipeName + "\" " + safeArgs;

                // runas with UseShellExecute asks Windows to start the launcher elevated, which
                // can show a consent prompt. The launcher receives the target path and pipe name
                // quoted, followed by the filtered arguments.
                var psi = new ProcessStartInfo
                {
                    FileName = adminExePath,
                    Arguments = fullArgs,
                    Verb = "runas",
                    UseShellExecute = true,
                    CreateNoWindow = true
                };
                using (var proc = Process.Start(psi))
                {
                    // Blocks this thread until the launcher exits.
                    proc.WaitForExit();
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                if (ex.NativeErrorCode == 1223)
                {
                    errorMessage = "User Rejected";
                }
                errorMessage = "StartUpFailed: " + ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = "ERROR: " + ex.Message;
                return false;
            }
            // After the launcher exits, waits up to 30 × 100 ms, three seconds, for the reader
            // thread to finish. If it has not finished by then, the output read so far is judged.
            int waitCount = 0;
            while (!isCompleted && waitCount < 30)
            {
                Thread.Sleep(100);
                waitCount++;
            }
            // Example: OUT|1 followed by EXIT| yields 1 plus a line break, which becomes 1 and
            // returns true. Any ERR| line changes the text and the result is false.
            var result = outputBuilder.ToString().Replace("\r\n", string.Empty);
            return result == "1";
        }

        /// <summary>
        /// 启动连接设备线程
        /// </summary>
        private void InitThirdStep()
        {
            // Starts ConnectDevice on its own task unless one is still running. ReConnect relies
            // on the same guard.
            if (_connectDeviceTask != null && !_connectDeviceTask.IsCompleted) return;
            _connectDeviceTaskCancel = new CancellationTokenSource();
            _connectDeviceTask = Task.Factory.StartNew(ConnectDevice, _connectDeviceTaskCancel.Token);
        }

        private void ReConnect(object obj)
        {
            InitThirdStep();
        }

        /// <summary>
        /// 线程方法：连接设备
        /// </summary>
        private void ConnectDevice()
        {
            //close device
            CommunicationMode tmpCommunicationMode = IsManualConfig ? SelectedCommunicationMode : CommunicationMode.Network;
            // The target comes from the manual fields or from the selected scan result. Automatic
            // mode always uses the network.
            string tmpIpAddress = IsManualConfig ? IPAddress.ToString() : SelectDevice.Address.ToString();
            string tmpPort = IsManualConfig ? Port : SelectDevice.Port.ToString();
            // When the panel is already connected to this same address or serial port, its live
            // reading is closed before a second connection to that target is opened.
            if (_uutPanel.DUTConnectStatus == CommunicatibleDeviceConnectStatus.Connected
                && _uutPanel.DUTCommunicationConfig.CommunicationMode == tmpCommunicationMode
                && ((tmpCommunicationMode == CommunicationMode.Network && tmpIpAddress == _uutPanel.DUTCommunicationConfig.IPAddress) ||
                (tmpCommunicationMode == CommunicationMode.SerialPort && SelectedSerialPort == _uutPanel.DUTCommunicationConfig.SerialPort)))
            {
                _uutPanel.CloseReadUUTLiveData(true);
            }

            DispatcherInvoke(() =>
            {
                IsConnecting = true;
                IsConnectSucc = false;
                ConnectStatus = CommunicatibleDeviceConnectStatus.OnConnection;
            });
            // The model names its communication library by type name. When Type.GetType cannot
            // resolve it and returns null, the connection attempt ends here.
            Type commtype = Type.GetType(SelectedCommunicatibleDeviceModel.CommunicationLibrary);//connect method
            if (commtype != null)
            {
                // The instance must implement ISolutionDevice. It is closed in the finally below
                // and disposed by the using block.
                ISolutionDevice tmpCommInstance = Activator.CreateInstance(commtype) as ISolutionDevice;
                ConfigurableDevice tmpConfigurableDevice = new ConfigurableDevice() { CommInstance = tmpCommInstance };
                if (tmpCommInstance != null)
                {
                    using (tmpCommInstance)
                    {
                        CommunicationConfiguration para = new CommunicationConfiguration()
                        {
                            CommunicationMode = IsManualConfig ? SelectedCommunicationMode : CommunicationMode.Network,
                            IPAddress = IsManualConfig ? IPAddress.ToString() : SelectDevice.Address.ToString(),
                            Port = IsManualConfig ? Port : SelectDevice.Port.ToString(),
                            SerialPort = SelectedSerialPort,
                            SerialPortConfig = SerialPortParam
                        };
                        if (para != null)
                        {
                            tmpCommInstance.InitializeCommunication(para);
                            try
                            {
                                bool open = false;
                                // Tries to open up to 10 times, one second apart, which is about
                                // ten seconds before giving up.
                                int try_times = 10;
                                while (try_times > 0)
                                {
                                    open = tmpCommInstance.Open();
                                    if (open)
                                    {
                                        break;
                                    }
                                    try_times--;
                                    Thread.Sleep(1000);
                                }
                                if (open)
                                {
                                    var scanner = tmpCommInstance as IPressureScanner;

                                    // If the port opens but the device is not a pressure scanner
                                    // or does not answer IsExist, the connection is reported as
                                    // failed.
                                    if (scanner != null && tmpCommInstance.IsExist())
                                    {
                                        // Manual connections ask the device for its code.
                                        // Automatic ones use the serial number from the scan
                                        // reply.
                                        string sn = IsManualConfig ? tmpCommInstance.GetDeviceCode() : SelectDevice?.SN;

                                        // The device's channel count, pressure type and ranges
                                        // shape the UUT that InitUUT builds.
                                        Cal2.DomainModel.UUT tmpUUT = InitUUT(sn, scanner.GetChannelCount(), scanner.GetPressureType(), scanner.GetPressureRange());
                                        var device = new PressureScannerDeviceInfo()
                                        {
                                            Logo = SelectedCommunicatibleDeviceModel.Logo,
                                            UUT = tmpUUT,
                                        };

                                        // Publishes the new DeviceInfo and the Connected status
                                        // together on the dispatcher. Confirm acts only once
                                        // ConnectStatus is Connected.
                                        DispatcherInvoke(() =>
                                        {
                                            ConnectStatus = CommunicatibleDeviceConnectStatus.Connected;
                                            DeviceInfo = device;
                                            IsConnecting = false;
                                            IsConnectSucc = true;
                                        });
                                    }
                                    else
                                    {
                                        DispatcherInvoke(() =>
                                        {
                                            IsConnecting = false;
                                            IsConnectSucc = false;
                                            ConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                                        });
                                    }
                                }
                                else
                                {
                                    DispatcherInvoke(() =>
                                    {
                                        IsConnecting = false;
                                        IsConnectSucc = false;
                                        ConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception while opening or reading is logged and reported as
                                // ConnectionFailed. The connection is closed in the finally either
                                // way, so DeviceInfo holds only data read while it was open.
                                Cal2Logger.Instance.Exception(ex);
                                DispatcherInvoke(() =>
                                {
                                    IsConnecting = false;
                                    IsConnectSucc = false;
                                    ConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                                });
                            }
                            finally
                            {
                                tmpCommInstance.Close();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a pressure-scanner UUT from the device's answers, with fixed starting values:
        /// resolution 0.001, tolerance level 0.05, unit psi and the verification-level accuracy
        /// type. An unknown sensor type becomes G.
        /// </summary>
        private Cal2.DomainModel.UUT InitUUT(string sn, int channelCount, PressureSensorType pressureType, List<PressureRange> ranges)
        {
            Cal2.DomainModel.UUT tmpUUT = new Cal2.DomainModel.UUT();
            var tmpUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_PRESSURE_SCANNER);
            if (tmpUUTType != null)
            {
                tmpUUT.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(tmpUUTType.ClassID);
                tmpUUT.CurrentUUTType = tmpUUTType;
            }
            tmpUUT.FactoryNo = sn;
            tmpUUT.ManufacturerName = SelectedCommunicatibleDeviceModel?.Manufacturer;
            tmpUUT.Model = SelectedCommunicatibleDeviceModel?.Model;
            tmpUUT.PressureSensorType = pressureType == PressureSensorType.Unknow ? PressureSensorType.G : pressureType;
            tmpUUT.Resolution = 0.001;
            tmpUUT.SelectedToleranceType = AccuracyType.VerificationLevel;
            tmpUUT.ToleranceLevelSelectedItem = 0.05;
            tmpUUT.InputSignalUnitObject = PressureUnit.psi;

            // A channel count of zero or less is stored as null, which gives an empty channel list
            // below.
            tmpUUT.ChannelCount = channelCount <= 0 ? null : channelCount;
            if (tmpUUT.PressureScannerExtendInfo == null) tmpUUT.PressureScannerExtendInfo = new PressureScannerExtendInfo();
            PressureScannerExtendInfo info = tmpUUT.PressureScannerExtendInfo;
            info.Channels = GenerateChannel(tmpUUT.ChannelCount) ?? new ObservableCollection<PressureScannerChannelInfo>();
            info.IsMultiGroup = false;
            // A single valid range sets the UUT's own range, unit and resolution and keeps
            // single-group mode. A null or empty single range leaves the defaults. With no ranges
            // at all, nothing below runs.
            if (ranges != null && ranges.Count > 0)
            {
                if (ranges.Count == 1)
                {
                    var range = ranges[0];
                    if (range != null && !range.IsEmpty())
                    {
                        tmpUUT.InputSignalLRV = range.Down.P;
                        tmpUUT.InputSignalURV = range.Up.P;
                        tmpUUT.InputSignalUnitObject = range.Unit;
                        double resolution;
                        if (GetResolution(tmpUUT.InputSignalLRV, tmpUUT.InputSignalURV, out resolution))
                        {
                            tmpUUT.Resolution = resolution;
                        }
                    }
                }
                else
                {
                    // With several ranges, null and empty ones are dropped and each remaining
                    // range becomes a channel group. IsMultiGroup becomes true only if at least
                    // one group was made.
                    List<PressureRange> validRanges = ranges.Where(r => r != null && !r.IsEmpty()).ToList();
                    if (validRanges != null && validRanges.Count > 0)
                    {
                        int[,] channels = null;
                        if (tmpUUT.ChannelCount != null)
                        {
                            // Channel blocks are sized from the full ranges count, and group i
                            // takes block i. Example: 16 channels and 2 ranges give channels 1–8
                            // and 9–16. Without a channel count, every group spans 1 to null and
                            // gets no channels.
                            channels = AllocateChannelsArray(tmpUUT.ChannelCount.Value, ranges.Count);
                        }
                        ObservableCollection<PressureScannerChannelGroup> groups = new ObservableCollection<PressureScannerChannelGroup>();
                        for (int i = 0; i < validRanges.Count; i++)
                        {
                            var range = validRanges[i];
                            int startNumber = 1;
                            var endNumber = tmpUUT.ChannelCount;
                            if (channels != null)
                            {
                                startNumber = channels[i, 0];
                                endNumber = channels[i, 1];
                            }
                            PressureScannerChannelGroup group = InitGroup(tmpUUT.PressureSensorType, range.Down.P, range.Up.P, range.Unit, endNumber, startNumber);
                            double resolution;
                            // Each group's resolution is derived from its own range, the same way
                            // as for a single range.
                            if (GetResolution(group.InputSignalLRV, group.InputSignalURV, out resolution))
                            {
                                group.UUTResolution = resolution;
                            }
                            groups.Add(group);
                        }
                        if (groups.Count > 0)
                        {
                            info.IsMultiGroup = true;
                            info.ChannelGroups = groups;
                        }
                    }
                }
            }

            return tmpUUT;
        }
        /// <summary>
        /// 添加一个量程组
        /// </summary>
        private void NewGroup()
        {
            // Creates any missing extension info and group collection. It then adds an empty-range
            // psi group that spans every channel and uses the first sensor type in the list. The
            // new group is selected only when nothing was selected.
            if (DeviceInfo?.UUT == null) return;
            var uut = DeviceInfo.UUT;
            if (uut.PressureScannerExtendInfo == null) uut.PressureScannerExtendInfo = new PressureScannerExtendInfo();
            if (uut.PressureScannerExtendInfo.ChannelGroups == null) uut.PressureScannerExtendInfo.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();

            PressureScannerChannelGroup newGroup = InitGroup(PressureSensorTypeList?.FirstOrDefault() ?? default(PressureSensorType), null, null, PressureUnit.psi, uut.ChannelCount);
            uut.PressureScannerExtendInfo.ChannelGroups.Add(newGroup);
            //选中新增的group
            if (SelectedChannelGroup == null) SelectedChannelGroup = newGroup;
        }

        /// <summary>
        /// Makes channels numbered from startNumber to endNumber inclusive. A null end, or an end
        /// below the start, gives an empty collection. Example: end 4 and start 2 give channels 2,
        /// 3 and 4.
        /// </summary>
        private ObservableCollection<PressureScannerChannelInfo> GenerateChannel(int? endNumber, int startNumber = 1)
        {
            ObservableCollection<PressureScannerChannelInfo> channels = new ObservableCollection<PressureScannerChannelInfo>();
            if (endNumber != null)
            {
                for (int i = startNumber; i <= endNumber; i++)
                {
                    channels.Add(new PressureScannerChannelInfo() { ChannelNumber = i });
                }
            }
            return channels;
        }

        /// <summary>
        /// Rebuilds a group's channel list after its start or end number changes. A valid range
        /// gives exactly those channels. An invalid one falls back to all of the device's channels,
        /// and with no channel count the list is left unchanged. DeviceInfo.UUT must be set.
        /// </summary>
        private void OnChannelRangeChanged(PressureScannerChannelGroup group)
        {
            if (group == null) return;
            if (ValidChannelRange(group.ChannelStartNumber, group.ChannelEndNumber, DeviceInfo.UUT.ChannelCount))
            {
                group.Channels = GenerateChannel(group.ChannelEndNumber.Value, group.ChannelStartNumber.Value).Clone();
            }
            else if (DeviceInfo.UUT.ChannelCount != null)
            {
                group.Channels = GenerateChannel(DeviceInfo.UUT.ChannelCount.Value).Clone();
            }
        }

        /// <summary>
        /// True when all three values exist, both ends lie in 1..channelCount and the end is not
        /// below the start. Example: count 16, start 5, end 12 passes; start 0 or end 17 fails.
        /// </summary>
        private bool ValidChannelRange(int? channelStartNumber, int? channelEndNumber, int? channelCount)
        {
            return channelCount != null && channelStartNumber != null && channelEndNumber != null && channelStartNumber > 0 && channelStartNumber <= channelCount && channelEndNumber > 0 && channelEndNumber <= channelCount && channelEndNumber >= channelStartNumber;

        }

        /// <summary>
        /// Each group gets a new ID, the same defaults of 0.05 and 0.001, and channels from
        /// GenerateChannel for its range. The start defaults to channel 1.
        /// </summary>
        private PressureScannerChannelGroup InitGroup(PressureSensorType sensorType, double? lrv, double? urv, Unit unit, int? channelNumberEnd, int channelNumberStart = 1)
        {
            return new PressureScannerChannelGroup
            {
                GroupID = Cal2Guid.NewGuid(),
                PressureSensorType = sensorType,
                InputSignalLRV = lrv,
                InputSignalURV = urv,
                InputSignalUnitObject = unit,
                ToleranceLevelSelectedItem = 0.05,
                UUTResolution = 0.001,
                Channels = GenerateChannel(channelNumberEnd, channelNumberStart),
                ChannelStartNumber = channelNumberStart,
                ChannelEndNumber = channelNumberEnd,
            };
        }

        /// <summary>
        /// 删除当前量程组
        /// </summary>
        private void DeleteGroup()
        {
            // Removes the selected group, or the first group when none is selected. It then
            // selects the group now at the same index, or the new last one. Example: deleting
            // index 2 of three groups selects index 1. Deleting the only group leaves nothing
            // selected, and a selected group not in the list changes nothing.
            var extInfo = DeviceInfo?.UUT?.PressureScannerExtendInfo;
            var groups = extInfo?.ChannelGroups;
            if (groups == null || groups.Count == 0) return;

            var current = SelectedChannelGroup ?? groups.FirstOrDefault();
            if (current == null) return;

            int currentIndex = groups.IndexOf(current);
            if (currentIndex < 0) return;
            groups.RemoveAt(currentIndex);
            PressureScannerChannelGroup newSelected = null;
            if (groups.Count > 0)
            {
                int newIndex = Math.Min(currentIndex, groups.Count - 1);
                newSelected = groups[newIndex];
            }
            SelectedChannelGroup = newSelected;
        }

        private void ChannelManagement()
        {
            // Opens the channel setting dialog on the current extension info and channel count.
            // Only a true dialog result stores the dialog's extension info back and calls
            // SetPressureScannerExtendInfo. The command's CanExecute requires a positive channel
            // count.
            var vm = new PressureScannerChannelSettingViewModel(DeviceInfo.UUT.PressureScannerExtendInfo, DeviceInfo.UUT.ChannelCount);
            bool? uiResult = _uiVisualizer.ShowDialog("Cal2UI_PressureScannerChannelSettingView", vm);
            if (uiResult.HasValue && uiResult.Value)
            {
                DeviceInfo.UUT.PressureScannerExtendInfo = vm.PressureScannerExtendInfo;
                DeviceInfo.UUT.SetPressureScannerExtendInfo();
            }
        }
        /// <summary>
        /// 通道数量变更
        /// 全量重新生成压力通道
        /// </summary>
        private void ChannelCountChanged()
        {
            // Rebuilds all channel lists after the channel count changes. Groups whose range still
            // fits the new count keep it; the others are widened to 1..count. Example: lowering
            // the count from 16 to 8 turns a 9–16 group into 1–8, while a 1–4 group stays.
            var tmpPressureScannerExtendInfo = DeviceInfo?.UUT?.PressureScannerExtendInfo;
            if (tmpPressureScannerExtendInfo == null) return;
            int? number = DeviceInfo?.UUT?.ChannelCount;
            if (number != null)
            {
                var generatedChannels = GenerateChannel(number);
                tmpPressureScannerExtendInfo.Channels = generatedChannels.Clone();
                if (tmpPressureScannerExtendInfo.ChannelGroups != null && tmpPressureScannerExtendInfo.ChannelGroups.Count > 0)
                {
                    foreach (var group in tmpPressureScannerExtendInfo.ChannelGroups)
                    {
                        if (ValidChannelRange(group.ChannelStartNumber, group.ChannelEndNumber, number))
                        {
                            group.Channels = GenerateChannel(group.ChannelEndNumber.Value, group.ChannelStartNumber.Value).Clone();
                        }
                        else
                        {
                            group.ChannelStartNumber = 1;
                            group.ChannelEndNumber = number;
                            group.Channels = generatedChannels.Clone();
                        }
                    }
                }
            }
            else
            {

                // A null count empties every channel list but leaves the groups' start and end
                // numbers as they were.
                tmpPressureScannerExtendInfo.Channels = new ObservableCollection<PressureScannerChannelInfo>();
                if (tmpPressureScannerExtendInfo.ChannelGroups != null && tmpPressureScannerExtendInfo.ChannelGroups.Count > 0)
                {
                    foreach (var group in tmpPressureScannerExtendInfo.ChannelGroups)
                    {
                        group.Channels = new ObservableCollection<PressureScannerChannelInfo>();
                    }
                }
            }

            // Selects the first group only when nothing is selected, so an existing selection
            // survives a count change.
            if (SelectedChannelGroup == null)
            {
                if (tmpPressureScannerExtendInfo.ChannelGroups != null && tmpPressureScannerExtendInfo.ChannelGroups.Count > 0)
                {
                    SelectedChannelGroup = tmpPressureScannerExtendInfo.ChannelGroups.FirstOrDefault();
                }
            }

        }

        /// <summary>
        /// 连接成功并点确定
        /// </summary>
        /// <param name="obj"></param>
        private void Confirm(object obj)
        {
            // Does nothing until a connection has succeeded. An invalid UUT shows a tip and keeps
            // the dialog open for more edits.
            if (ConnectStatus == CommunicatibleDeviceConnectStatus.Connected)
            {
                if (!IsValidUUT(DeviceInfo.UUT))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PRESSURESCANNER_CHECKDUTINFO"));
                    return;
                }
                else
                {
                    //不支持多量程则清空量程组
                    if (!DeviceInfo.UUT.PressureScannerExtendInfo.IsMultiGroup)
                    {
                        // Single-group UUTs leave with an empty group list, so groups made while
                        // editing are not carried forward.
                        DeviceInfo.UUT.PressureScannerExtendInfo.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();
                    }
                }
                RaiseCloseRequest(true);
            }
        }

        public bool IsValidUUT(Cal2.DomainModel.UUT uut)
        {
            // In both modes a UUT needs extension info and a non-zero channel count.
            if (uut.PressureScannerExtendInfo == null || uut.ChannelCount == null || uut.ChannelCount == 0)
                return false;

            // In multi-group mode each group needs a positive tolerance level and resolution, a
            // known sensor type, a channel range valid for the count and at least one channel. The
            // UUT-level IsValialRange check also runs here.
            if (uut.PressureScannerExtendInfo.IsMultiGroup)
            {
                var groups = uut.PressureScannerExtendInfo.ChannelGroups;
                if (groups == null || groups.Count == 0)
                    return false;

                var inputStrings = new List<string>();

                if (!uut.IsValialRange())
                    return false;

                foreach (var group in groups)
                {
                    // 校验精度参数
                    if (!(group.ToleranceLevelSelectedItem > 0))
                        return false;
                    if (!group.UUTResolution.HasValue || !(group.UUTResolution.Value > 0))
                        return false;

                    if (group.PressureSensorType.IsUnknown())
                        return false;

                    // 校验通道范围
                    if (!ValidChannelRange(group.ChannelStartNumber, group.ChannelEndNumber, uut.ChannelCount))
                        return false;

                    if (group.Channels == null || group.Channels.Count == 0)
                        return false;

                    // Each group adds text made of (LRV~URV) followed by its unit's Name, for
                    // example (0~100) plus the unit name. The joined text becomes
                    // InputSignalString only when every group passed.
                    inputStrings.Add($"({group.InputSignalLRV.Value}~{group.InputSignalURV.Value}){group.InputSignalUnitObject.Name}");
                }

                uut.InputSignalString = string.Join(",", inputStrings);
                return true;
            }
            else
            {
                // Single-group mode checks the channel list, then range and accuracy.
                // InputSignalString is written before the resolution and sensor type checks, so it
                // can change even when the result is false.
                if (uut.PressureScannerExtendInfo.Channels == null || uut.PressureScannerExtendInfo.Channels.Count == 0)
                    return false;

                if (!uut.IsValialRange() || !uut.IsValialAccuracy())
                    return false;

                uut.InputSignalString = $"({uut.InputSignalLRV.Value}~{uut.InputSignalURV.Value}){uut.InputSignalUnit}";

                if (!uut.Resolution.HasValue || uut.Resolution.Value == 0)
                    return false;

                if (uut.PressureSensorType.IsUnknown())
                    return false;

                return true;
            }
        }

        // 按通道数量、量程数量均分生成(startChannel, endChannel)数组
        public static int[,] AllocateChannelsArray(int channelCount, int groupCount)
        {
            // Splits channels 1..channelCount into groupCount consecutive blocks of channelCount /
            // groupCount channels, with the last block also taking the remainder. Example: 10
            // channels and 3 groups give 1–3, 4–6 and 7–10. With 2 channels and 3 groups the
            // result is (1,0), (1,0), (1,2). groupCount must not be zero, and InitUUT always
            // passes at least two.
            var result = new int[groupCount, 2];
            int baseCount = channelCount / groupCount;
            int extra = channelCount % groupCount;

            int current = 1;
            for (int i = 0; i < groupCount; i++)
            {
                int count = baseCount;
                if (i == groupCount - 1)
                {
                    count += extra;
                }
                result[i, 0] = current;
                result[i, 1] = current + count - 1;
                current += count;
            }
            return result;
        }

        /// <summary>
        /// Recomputes the UUT resolution from its edited range. Exceptions, such as a null
        /// DeviceInfo, are swallowed so editing the range text raises nothing.
        /// </summary>
        private void RangeTextChanged()
        {
            try
            {
                double resolution;
                if (DeviceInfo.UUT != null && GetResolution(DeviceInfo.UUT.InputSignalLRV, DeviceInfo.UUT.InputSignalURV, out resolution))
                {
                    DeviceInfo.UUT.Resolution = resolution;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 子量程起止点变更
        /// </summary>
        /// <param name="group"></param>
        private void SubRangeTestChanged(PressureScannerChannelGroup group)
        {
            // Recomputes a group's resolution from its edited range. A null group returns early,
            // and exceptions are swallowed.
            try
            {
                if (group == null) return;
                double resolution;
                if (group != null && GetResolution(group.InputSignalLRV, group.InputSignalURV, out resolution))
                {
                    group.UUTResolution = resolution;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Resolution is one over ten to the power of the digit count that
        /// Util.DataLengthRound.GetDigits returns for the larger absolute range end, with 6 as its
        /// second argument. Example: if GetDigits returns 3, the resolution is 0.001. A null or NaN
        /// end gives false with NaN.
        /// </summary>
        private bool GetResolution(double? down, double? up, out double resolution)
        {
            resolution = double.NaN;
            if (down == null || double.IsNaN(down.Value) || up == null || double.IsNaN(up.Value)) return false;
            var digits = Util.DataLengthRound.GetDigits(Math.Abs(down.Value) < Math.Abs(up.Value) ? Math.Abs(up.Value) : Math.Abs(down.Value), 6);
            resolution = 1.0 / Math.Pow(10, digits);
            return true;
        }
        #endregion
    }
}
