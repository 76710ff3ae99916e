/*
 * Scans the local serial ports, USB devices of known VID/PID pairs, or a small range of network
 * ports for pressure controllers, works out which driver fits each one that answers, and collects
 * the devices the user checks. The constructor loads the persisted scan settings, or writes
 * defaults, builds the candidate channel list with InitScanChannels and starts a background thread
 * running Scan. Each pass of Scan merges new channels on the dispatcher and then starts one
 * FindUsablePort probe per channel asynchronously. A probe sends identification queries, maps the
 * reply to an assembly-qualified driver type, creates that driver and fills the channel's UUT and
 * device info. Confirm checks the checked devices and gathers them into AvailableList before
 * closing, while Cancel and window closing stop the scan thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Xml;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using System.IO;
using Cal2.Wpf.Business.Base;
using System.Threading;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using System.IO.Ports;
using Selbera.IO.USB;
using System.Data;
using Selbera.Comm.Devices;
using Selbera.Comm.Commander;
using System.ComponentModel;
using Selbera.Comm.Commander.ConST;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
    /// <summary>
    /// Dialog view model whose ScanedDeviceList is shared between UI-thread code (commands,
    /// InitScanChannels) and the scan thread with its asynchronous probes, which write results into
    /// the list's items.
    /// </summary>
    public class ScanPressureControllerViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition through the Import attribute; EditUUT uses it to show the UUT
        /// edit dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region properties

        /// <summary>
        /// When true, Confirm requires a range, accuracy and resolution on every checked device and
        /// the same range across all of them; the constructor also sets IsShowEditDUT from the same
        /// argument.
        /// </summary>
        private bool _IsSaveCompleteDUTInfo;

        private bool _IsShowEditDUT;

        private bool _IsOpenSettingsPanel = false;

        private string _ScanMessage;

        private ScanedDevice _SelectedScanedDevice;

        /// <summary>
        /// Channels being scanned, one per serial port, USB location or network port; the scan
        /// thread reads it by index while probes fill in each item's UUT and device info.
        /// </summary>
        private ObservableCollection<ScanedDevice> _ScanedDeviceList = new ObservableCollection<ScanedDevice>();

        /// <summary>
        /// Confirm replaces this with a new collection on each call and fills it with the accepted
        /// devices.
        /// </summary>
        private ObservableCollection<ScanedDevice> _AvailableList = new ObservableCollection<ScanedDevice>();

        /// <summary>
        /// VID/PID pairs read by GetUSBVidAndPid; InitScanChannels passes them to USBDevice.Find to
        /// select USB devices.
        /// </summary>
        private List<USBVidPid> _PressureControllerVidPids;

        private ObservableCollection<CommunicationMode> _CommunicationModeList;

        private CommunicationMode _SelectedCommunicationMode;

        /// <summary>
        /// Saved scan settings; InitScanChannels and Scan read the mode and serial settings from
        /// here rather than from the bound properties, so edits in the settings panel only take
        /// effect after ApplySettings copies them in.
        /// </summary>
        private CommunicationConfiguration commConfig = null;

        /// <summary>
        /// Option lists the settings panel binds to; changing them does not change the
        /// SerialPortConfig values already chosen.
        /// </summary>
        private List<int> _BaudrateList = new List<int>() { 4800, 9600, 14400, 19200, 38400, 57600, 115200 };

        private List<int> _DataBitsList = new List<int>() { 5, 6, 7, 8 };

        private List<StopBits> _StopBitsList = new List<StopBits>() { StopBits.One, StopBits.Two, StopBits.OnePointFive };

        private List<Parity> _ParityList = new List<Parity>() { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };

        /// <summary>
        /// Serial settings used until a saved configuration is loaded or ApplySettings stores new
        /// ones.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig() { Baudrate = 9600, DataBits = 8, StopBits = StopBits.Two, Parity = Parity.None };

        private bool _IsShowDefaultConfig;

        private bool _IsShowBluetoothConfig = false;

        private bool _IsShowNetworkConfig;

        private bool _IsShowUSBConfig = false;

        private bool _IsShowTDAPConfig;

        private bool _IsShowZigBeeConfig = false;

        private string _IPAddress;

        /// <summary>
        /// The network scan tries every port from StartPort to EndPort inclusive, so the defaults
        /// give a single port, 8000.
        /// </summary>
        private int _StartPort = 8000;

        private int _EndPort = 8000;

        private string _VID = "2E19";

        private string _PID = "02F8";

        /// <summary>
        /// Background thread running Scan; Confirm, Cancel and OnClosingWindow abort it, and being
        /// a background thread it does not keep the process alive.
        /// </summary>
        private Thread scanThread;

        /// <summary>
        /// Serial ports already used by real devices of the solution; InitScanChannels leaves them
        /// out of the scan.
        /// </summary>
        private ObservableCollection<string> slnSerialPorts;

        /// <summary>
        /// Profile from which FindUsablePort builds a new PressureControllerInfo for a device with
        /// no stored UUT.
        /// </summary>
        private UUTConfiguration _UUTProfile;

        #endregion 

        public IDelegateCommand ConfirmCommand { get; private set; }

        public IDelegateCommand EditUUTCommand { get; private set; }

        public IDelegateCommand SettingCommand { get; private set; }

        public IDelegateCommand ResetCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand ApplySettingsCommand { get; private set; }

        public IDelegateCommand CancelSettingsCommand { get; private set; }

        public IDelegateCommand DoubleEditScanedDeviceCommand { get; private set; }

        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        /// <summary>
        /// Gates both edit commands, because EditUUT reads SelectedScanedDevice.UUTInfo without a
        /// null check.
        /// </summary>
        public bool CanEditUUT
        {
            get
            {
                return SelectedScanedDevice != null && SelectedScanedDevice.UUTInfo != null;
            }
        }

        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set { SetPropertyValue(ref _IsOpenSettingsPanel, value, () => IsOpenSettingsPanel); }
        }

        public bool IsSaveCompleteDUTInfo
        {
            get { return _IsSaveCompleteDUTInfo; }
            set { SetPropertyValue(ref _IsSaveCompleteDUTInfo, value, () => IsSaveCompleteDUTInfo); }
        }

        public bool IsShowEditDUT
        {
            get { return _IsShowEditDUT; }
            set { SetPropertyValue(ref _IsShowEditDUT, value, () => IsShowEditDUT); }
        }

        public string ScanMessage
        {
            get { return _ScanMessage; }
            set { SetPropertyValue(ref _ScanMessage, value, () => ScanMessage); }
        }

        public ObservableCollection<ScanedDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue(ref _ScanedDeviceList, value, () => ScanedDeviceList); }
        }

        public ObservableCollection<ScanedDevice> AvailableList
        {
            get { return _AvailableList; }
        }

        /// <summary>
        /// 选中的设备
        /// </summary>
        public ScanedDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set
            {
                // The CanEditUUT notification is raised only when the selection actually changes.
                if (SetPropertyValue(ref _SelectedScanedDevice, value, () => SelectedScanedDevice))
                {
                    RaisePropertyChanged("CanEditUUT");
                }
            }
        }

        /// <summary>
        /// Set once in the constructor; the setter raises no change notification.
        /// </summary>
        public List<USBVidPid> PressureControllerVidPids
        {
            get { return _PressureControllerVidPids; }
            set
            {
                _PressureControllerVidPids = value;
            }
        }

        /// <summary>
        /// 波特率列表
        /// </summary>
        public List<int> BaudrateList
        {
            get { return _BaudrateList; }
            set { SetPropertyValue(ref _BaudrateList, value, () => BaudrateList); }
        }

        /// <summary>
        /// 数据位列表
        /// </summary>
        public List<int> DataBitsList
        {
            get { return _DataBitsList; }
            set { SetPropertyValue(ref _DataBitsList, value, () => DataBitsList); }
        }

        /// <summary>
        /// 停止位列表
        /// </summary>
        public List<StopBits> StopBitsList
        {
            get { return _StopBitsList; }
            set { SetPropertyValue(ref _StopBitsList, value, () => StopBitsList); }
        }

        /// <summary>
        /// 校验位列表
        /// </summary>
        public List<Parity> ParityList
        {
            get { return _ParityList; }
            set { SetPropertyValue(ref _ParityList, value, () => ParityList); }
        }

        /// <summary>
        /// 串口设置
        /// </summary>
        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set { SetPropertyValue(ref _SerialPortConfig, value, () => SerialPortConfig); }
        }

        /// <summary>
        /// 通信模式列表
        /// </summary>
        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set { SetPropertyValue(ref _CommunicationModeList, value, () => CommunicationModeList); }
        }

        /// <summary>
        /// 是否显示蓝牙配置
        /// </summary>
        public bool IsShowBluetoothConfig
        {
            get { return _IsShowBluetoothConfig; }
            set { SetPropertyValue(ref _IsShowBluetoothConfig, value, () => IsShowBluetoothConfig); }
        }

        /// <summary>
        /// 选中的通信模式
        /// </summary>
        public CommunicationMode SelectedCommunicationMode
        {
            get { return _SelectedCommunicationMode; }
            set
            {
                // All three panels are hidden first so that exactly one is shown for Default,
                // Network or Bluetooth; any other mode leaves all three hidden, and the USB, TDAP
                // and ZigBee flags are left untouched.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, () => SelectedCommunicationMode))
                {
                    //切换为默认配置界面前,先关闭前面两个页面
                    IsShowDefaultConfig = IsShowBluetoothConfig = IsShowNetworkConfig = false;

                    if (_SelectedCommunicationMode == CommunicationMode.Default)
                    {
                        IsShowDefaultConfig = true;
                    }
                    else if (_SelectedCommunicationMode == CommunicationMode.Network)
                    {
                        IsShowNetworkConfig = true;
                    }
                    else if (_SelectedCommunicationMode == CommunicationMode.Bluetooth)
                    {
                        IsShowBluetoothConfig = true;
                    }
                }
            }
        }

        /// <summary>
        /// 是否显示默认配置
        /// </summary>
        public bool IsShowDefaultConfig
        {
            get { return _IsShowDefaultConfig; }
            set { SetPropertyValue(ref _IsShowDefaultConfig, value, () => IsShowDefaultConfig); }
        }

        /// <summary>
        /// 是否显示USB配置
        /// </summary>
        public bool IsShowUSBConfig
        {
            get { return _IsShowUSBConfig; }
            set { SetPropertyValue(ref _IsShowUSBConfig, value, () => IsShowUSBConfig); }
        }

        /// <summary>
        /// 是否显示以太网配置
        /// </summary>
        public bool IsShowNetworkConfig
        {
            get { return _IsShowNetworkConfig; }
            set { SetPropertyValue(ref _IsShowNetworkConfig, value, () => IsShowNetworkConfig); }
        }

        /// <summary>
        /// 是否显示TDAP配置
        /// </summary>
        public bool IsShowTDAPConfig
        {
            get { return _IsShowTDAPConfig; }
            set { SetPropertyValue(ref _IsShowTDAPConfig, value, () => IsShowTDAPConfig); }
        }

        /// <summary>
        /// 是否显示ZigBee配置
        /// </summary>
        public bool IsShowZigBeeConfig
        {
            get { return _IsShowZigBeeConfig; }
            set { SetPropertyValue(ref _IsShowZigBeeConfig, value, () => IsShowZigBeeConfig); }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, () => IPAddress); }
        }

        /// <summary>
        /// 起始端口号
        /// </summary>
        public int StartPort
        {
            get { return _StartPort; }
            set
            {
                // After storing the value, EndPort is pulled down so the range spans at most 11
                // ports. Example: EndPort 8020 and StartPort set to 8005 gives 8020 - 8005 = 15 >
                // 10, so EndPort becomes 8015; EndPort's own check then sees 10 and stops.
                SetPropertyValue(ref _StartPort, value, () => StartPort);
                if (EndPort - value > 10) EndPort = value + 10;
            }
        }

        /// <summary>
        /// 结束端口号
        /// </summary>
        public int EndPort
        {
            get { return _EndPort; }
            set
            {
                // Mirrors StartPort by moving StartPort up. Example: StartPort 8000 and EndPort
                // set to 8030 gives 30 > 10, so StartPort becomes 8020. An EndPort below StartPort
                // is not corrected, and the network loop in InitScanChannels then adds no
                // channels.
                SetPropertyValue(ref _EndPort, value, () => EndPort);
                if (value - StartPort > 10) StartPort = value - 10;
            }
        }
        /// <summary>
        /// VID
        /// </summary>
        public string VID
        {
            get { return _VID; }
            set { SetPropertyValue(ref _VID, value, () => VID); }
        }

        /// <summary>
        /// PID
        /// </summary>
        public string PID
        {
            get { return _PID; }
            set { SetPropertyValue(ref _PID, value, () => PID); }
        }

        /// <summary>
        /// The order of steps matters: commConfig must exist before InitScanChannels runs, because
        /// InitScanChannels dereferences it. It is either loaded from the scan config file or
        /// created by ApplySettings. ApplySettings also writes that file and scans once, before the
        /// VID/PID list is loaded. The later InitScanChannels(true) rebuilds the list with
        /// PressureControllerVidPids in place.
        /// </summary>
        public ScanPressureControllerViewModel(ObservableCollection<ConfigurableDevice> usingSolutionDevices, UUTConfiguration uutProfile, bool isSaveCompleteDUTInfo)
        {
            _UUTProfile = uutProfile;
            IsSaveCompleteDUTInfo = isSaveCompleteDUTInfo;
            IsShowEditDUT = isSaveCompleteDUTInfo;
            

            SettingCommand = new DelegateCommand(Settings);
            ConfirmCommand = new DelegateCommand(Confirm);
            CancelCommand = new DelegateCommand(Cancel);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            EditUUTCommand = new DelegateCommand(EditUUT, () => CanEditUUT);
            DoubleEditScanedDeviceCommand = new DelegateCommand(EditUUT, () => CanEditUUT);
            ResetCommand = new DelegateCommand(Reset);
            OnClosingWindowCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(OnClosingWindow);

            slnSerialPorts = new ObservableCollection<string>();
            // Only non-virtual solution devices that have a comm config and use serial mode add
            // their port name to the exclusion list.
            foreach (var currentDevice in usingSolutionDevices)
            {
                if (currentDevice.CommInstance == null || currentDevice.CommInstance.IsVirtualed || currentDevice.CurrentCommunicationConfig == null)
                {
                    continue;
                }
                else if (currentDevice.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort)
                {
                    slnSerialPorts.Add(currentDevice.CurrentCommunicationConfig.SerialPort);
                }
            }

            // Only Default (serial plus USB) and Network are offered, so the Bluetooth panel
            // branch in SelectedCommunicationMode is reached only through a loaded config.
            CommunicationModeList = new ObservableCollection<CommunicationMode>()
            {
                CommunicationMode.Default,
                CommunicationMode.Network,
            };

            if (File.Exists(Cal2FileSystem.Instance.PressureControllerScanConfigFile))
            {
                using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.PressureControllerScanConfigFile))
                {
                    commConfig = CommunicationConfiguration.LoadConfig(sr.ReadToEnd());
                    // Setting the mode here also switches the visible settings panel through the
                    // property setter.
                    SelectedCommunicationMode = commConfig.CommunicationMode;
                    SerialPortConfig = commConfig.SerialPortConfig;
                    IPAddress = commConfig.IPAddress;
                    // The port-range clamping runs on the loaded values too. Example: saved
                    // 8000..8020 with the field EndPort at 8000; StartPort = 8000 changes nothing,
                    // then EndPort = 8020 gives 20 > 10 and moves StartPort to 8010.
                    StartPort = commConfig.ScanStartPort;
                    EndPort = commConfig.ScanEndPort;
                }
            }
            else
            {
                SelectedCommunicationMode = CommunicationMode.Default;
                ApplySettings();
            }

            PressureControllerVidPids = GetUSBVidAndPid();
            InitScanChannels(true);
            scanThread = new Thread(Scan);
            scanThread.IsBackground = true;
            // The thread's culture is set before Start, so the localized ScanMessage text produced
            // in Scan comes out in the application language.
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }

        /// <summary>
        /// Opens the UUT edit dialog for the selected device. If the scan found no stored UUT, one
        /// is built from the scanned info, which is cast to PressureControllerInfo for range, unit
        /// and resolution. Only a true dialog result replaces UUTInfo, with a new instance made
        /// from the edited UUT; cancelling keeps the old info.
        /// </summary>
        private void EditUUT()
        {
            Cal2.DomainModel.UUT uut = SelectedScanedDevice.UUTInfo.UUT;
            if (uut == null)
            {
                uut = new Cal2.DomainModel.UUT();
                uut.Name = SelectedScanedDevice.UUTInfo.UUTName;
                uut.FactoryNo = SelectedScanedDevice.UUTInfo.FactoryNo;
                uut.ManufacturerName = SelectedScanedDevice.UUTInfo.Manufacturer;
                uut.InputSignalLRV = (SelectedScanedDevice.UUTInfo as PressureControllerInfo).Range.Down.P;
                uut.InputSignalURV = (SelectedScanedDevice.UUTInfo as PressureControllerInfo).Range.Up.P;
                uut.InputSignalUnit = (SelectedScanedDevice.UUTInfo as PressureControllerInfo).Range.Down.SUnit;
                // Fixed type identifier assigned to every UUT built here.
                uut.CompareUUTTypeID = 100700;
                uut.Resolution = (SelectedScanedDevice.UUTInfo as PressureControllerInfo).Resolution;
            }
            uut.IsScanEdit = true;
            uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_CONTROLLER);
            EditUUTViewModel vm = new EditUUTViewModel(uut)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT")
            };
            bool? result = _uiVisualizer.ShowDialog("EditUUTView", vm);
            if (result.HasValue && result.Value)
            {
                SelectedScanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(uut);
            }
        }

        /// <summary>
        /// 扫描本机上所有的接口，并加入设备到列表中
        /// </summary>
        private void InitScanChannels(bool rescanMode)
        {
            // With rescanMode false, existing entries and their probe results are kept. Channels
            // are matched by serial port name, USB location or network port, so repeated calls
            // from Scan only add channels that are new.
            if (rescanMode) ScanedDeviceList.Clear();

            //串口
            if (commConfig.CommunicationMode == CommunicationMode.Default)
            {
                string[] ports = SerialPort.GetPortNames();
                for (int i = 0; i < ports.Length; i++)
                {
                    // Ports held by solution devices are skipped, so the scan never opens them.
                    if (slnSerialPorts.Contains(ports[i]))
                    {
                        continue;
                    }
                    ScanedDevice device = ScanedDeviceList.FirstOrDefault(dev => dev.CommConfig != null && !string.IsNullOrEmpty(dev.CommConfig.SerialPort) && dev.CommConfig.SerialPort.Equals(ports[i]));
                    if (device == null)
                    {
                        device = new ScanedDevice() { CommConfig = new CommunicationConfiguration { CommunicationMode = CommunicationMode.SerialPort, SerialPortConfig = commConfig.SerialPortConfig, SerialPort = ports[i] } };
                        ScanedDeviceList.Add(device);
                    }
                }
                //system device
                Dictionary<USBVidPid, List<DeviceProperties>> list = new Dictionary<USBVidPid, List<DeviceProperties>>();
                // Failures while enumerating USB devices are ignored, leaving the dictionary
                // empty, so the serial channels found above are still listed.
                try
                {
                    USBDevice.Find(PressureControllerVidPids, ref list);
                }
                catch
                {

                }

                //增加USB
                foreach (var deviceList in list.Values)
                {
                    foreach (var dp in deviceList)
                    {

                        // USB channels are matched by device location, so two controllers with the
                        // same VID/PID remain separate entries; serial and network entries have no
                        // Vid/Pid and are filtered out before Location is compared.
                        ScanedDevice device = ScanedDeviceList.FirstOrDefault(dev => dev.CommConfig != null && !string.IsNullOrEmpty(dev.CommConfig.Vid) && !string.IsNullOrEmpty(dev.CommConfig.Pid) && dev.CommConfig.Location.Equals(dp.DeviceLocation));
                        if (device == null)
                        {
                            var newDevice = new ScanedDevice();
                            // VID and PID are stored as four-digit uppercase hex, for example
                            // 0x2E19 becomes "2E19"; Scan parses them back with AllowHexSpecifier.
                            newDevice.CommConfig = new CommunicationConfiguration { CommunicationMode = CommunicationMode.USB, Vid = dp.VID.ToString("X4"), Pid = dp.PID.ToString("X4"), Location = dp.DeviceLocation };
                            device = newDevice;
                            ScanedDeviceList.Add(device);
                        }
                    }
                }
            }
            else if (commConfig.CommunicationMode == CommunicationMode.Network)
            {
                //网络通信
                for (int i = StartPort; i <= EndPort; i++)
                {
                    // Network channels are keyed only by the port string, so changing the IP
                    // address without a rescan keeps entries that still carry the old address.
                    ScanedDevice device = ScanedDeviceList.FirstOrDefault(dev => dev.CommConfig != null && !string.IsNullOrEmpty(dev.CommConfig.Port) && dev.CommConfig.Port.Equals(i.ToString()));
                    if (device == null)
                    {
                        device = new ScanedDevice() { CommConfig = new CommunicationConfiguration { CommunicationMode = commConfig.CommunicationMode, IPAddress = commConfig.IPAddress, Port = i.ToString() } };
                        ScanedDeviceList.Add(device);
                    }
                }
            }
            SequencingService.SetCollectionSequence(ScanedDeviceList);
            // Only a full rescan selects the first entry, so the periodic merges from Scan do not
            // move the user's selection.
            if (rescanMode && ScanedDeviceList.Count > 0) SelectedScanedDevice = ScanedDeviceList[0];
        }

        /// <summary>
        /// Copies the panel's values into commConfig, creating it on first use, and persists it as
        /// XML; FileMode.Create truncates any previous file. It then closes the panel and rebuilds
        /// the channel list, so the scan thread's next pass probes with the new settings.
        /// </summary>
        private void ApplySettings()
        {
            if (commConfig == null) commConfig = new CommunicationConfiguration();
            commConfig.CommunicationMode = SelectedCommunicationMode;
            commConfig.SerialPortConfig = SerialPortConfig;
            commConfig.IPAddress = IPAddress;
            commConfig.ScanStartPort = StartPort;
            commConfig.ScanEndPort = EndPort;
            string xmlContent = commConfig.BuildXML();

            using (FileStream fs = new FileStream(Cal2FileSystem.Instance.PressureControllerScanConfigFile, FileMode.Create))
            {
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(xmlContent);
                sw.Flush();
            }
            IsOpenSettingsPanel = false;
            InitScanChannels(true);
        }

        /// <summary>
        /// Closes the panel without copying anything, so the bound properties may now differ from
        /// commConfig until the next ApplySettings.
        /// </summary>
        private void CancelSettings()
        {
            IsOpenSettingsPanel = false;
        }
        private void Settings()
        {
            IsOpenSettingsPanel = !IsOpenSettingsPanel;
        }

        /// <summary>
        /// 确认并创建压力测试配置
        /// </summary>
        private void Confirm()
        {
            // A device is accepted only if the scan identified it (device info, driver instance
            // and UUT info all set) and it is checked. With IsSaveCompleteDUTInfo set, any checked
            // device with incomplete info or a different range stops the whole confirmation with a
            // message, and the dialog stays open.
            _AvailableList = new ObservableCollection<ScanedDevice>();

            //检查量程是否一致
            string hasRange = "";

            foreach (ScanedDevice scanDevice in ScanedDeviceList)
            {
                //if no device info got, continue
                if (scanDevice.DeviceInfo == null || scanDevice.DeviceInfo.CommInstance == null || scanDevice.UUTInfo == null)
                {
                    continue;
                }
                if (!scanDevice.IsChecked)
                {
                    continue;
                }

                if (IsSaveCompleteDUTInfo)
                {
                    //检查被控量程
                    PressureControllerInfo etsInfo = scanDevice.UUTInfo as PressureControllerInfo;
                    if (etsInfo.Range == null || etsInfo.Range.IsEmpty() || string.IsNullOrEmpty(etsInfo.AccuracyStr) || string.IsNullOrEmpty(etsInfo.ResolutionStr))
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FILLUUTINFORMATIONFIRST"));
                        return;
                    }

                    // The empty string marks that no range has been seen yet. Example: ranges
                    // "0-100 kPa", "0-100 kPa" pass, while a third device with "0-200 kPa" differs
                    // as a string and triggers the warning.
                    if (hasRange == "")
                    {
                        hasRange = etsInfo.Range.ToString();
                    }
                    else if (hasRange != etsInfo.Range.ToString())
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR"));
                        return;
                    }
                }
                AvailableList.Add(scanDevice);
            }

            // With nothing accepted the dialog stays open and the scan keeps running.
            if (AvailableList.Count == 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING"));
            }
            else
            {
                // The flag is set before the close request so that OnClosingWindow, raised by that
                // close, neither aborts again nor requests a second close with false.
                userCloseFlag = true;
                try
                {
                    // Any exception from aborting the thread is swallowed so the dialog still
                    // closes.
                    scanThread.Abort();
                }
                catch
                {
                }
                RaiseCloseRequest(true);
            }
        }

        private void Cancel()
        {
            userCloseFlag = true;
            Abort();
            RaiseCloseRequest(false);
        }

        private bool userCloseFlag = false;

        /// <summary>
        /// Handles a close not started by Confirm or Cancel, such as the window's close button: it
        /// lets the close proceed, stops the scan and reports false.
        /// </summary>
        private void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                Abort();
                RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// Shared by Cancel and OnClosingWindow; exceptions from Abort are ignored.
        /// </summary>
        private void Abort()
        {
            if (scanThread != null)
            {
                try
                {
                    scanThread.Abort();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// One probe per channel per scan pass, run asynchronously from Scan. It writes its
        /// findings straight into the shared ScanedDevice, leaving it unchanged if the device is
        /// already recorded or an exception occurs.
        /// </summary>
        class FindUsablePort
        {
            internal ScanedDevice Device;

            internal CommSettings Settings;

            internal string AssemblyEntry;

            private BaseDevice client;

            private UUTConfiguration _UUTProfile;

            /// <summary>
            /// Starts with a ConST client configured for a single retry, so a silent channel fails
            /// quickly; Find may later swap in SCPI clients on the same settings.
            /// </summary>
            internal FindUsablePort(ScanedDevice device, CommSettings settings, UUTConfiguration uutProfile)
            {
                _UUTProfile = uutProfile;
                Device = device;
                Settings = settings;
                AssemblyEntry = "";
                client = new ConSTBaseDevice(Settings);
                client.RetryCount = 1;
                client.RetryTimeSpan = 200;
            }

            /// <summary>
            /// Identification runs in stages on one channel: a ConST "OVER" query, a SCPI "*IDN?",
            /// a "*Ps=?" query and an "AT*TakeInfo" query. Later matches overwrite AssemblyEntry,
            /// except at the "*Ps=?" stage, which only fills it when still empty. If any stage
            /// matched, the driver named by AssemblyEntry is created, opened and used to read the
            /// device code and UUT data.
            /// </summary>
            internal void Find()
            {
                try
                {
                    try
                    {
                        //第二步, 如果串口找到了设备了,继续查找更多信息
                        //打开和连接
                        if (!client.Open())
                            return;

                        iConSTCommand cs4P = new iConSTCommand(0xFF, ConST.RWMark.Read, "OVER", new char[1], Encoding.ASCII);
                        var cs4Result = client.Execute(cs4P);
                        if (cs4Result.IsCorrect)
                        {
                            // Upper-casing makes the model checks case-insensitive; the P25 checks
                            // lower-case it again for their own substrings.
                            string cs4Version = cs4Result.GetResultString().ToUpper();
                            // The order of tests matters: "APC2" is tested before "APC" and the
                            // MPC-plus-p25 case before plain "MPC", since the shorter substring
                            // would also match the longer replies.
                            if (cs4Version.Contains("APC2"))
                            {
                                if (cs4Version.Contains("1.0."))
                                {
                                    AssemblyEntry = "Cal2.Device.P21.P21, Cal2.Device.P21";
                                }
                                else if (cs4Version.Contains("1.1."))
                                {
                                    AssemblyEntry = "Cal2.Device.P23.P23, Cal2.Device.P23";
                                }
                            }
                            else if (cs4Version.Contains("APC"))
                            {
                                AssemblyEntry = "Cal2.Device.Lorlavex.Lorlavex, Cal2.Device.Lorlavex";
                            }
                            else if (cs4Version.Contains("MPC") && cs4Version.ToLower().Contains("p25"))
                            {
                                if (cs4Version.ToLower().Contains("p25b") || cs4Version.ToLower().Contains("p25d") || cs4Version.ToLower().Contains("p25e"))
                                {
                                    AssemblyEntry = "Cal2.Device.P25.P25Gas, Cal2.Device.P25";
                                }
                                else if (cs4Version.ToLower().Contains("p25a"))
                                {
                                    AssemblyEntry = "Cal2.Device.P25.P25Liquid, Cal2.Device.P25";
                                }
                                else if (cs4Version.ToLower().Contains("p25c"))
                                {
                                    AssemblyEntry = "Cal2.Device.P25.P25Micro, Cal2.Device.P25";
                                }
                            }
                            else if (cs4Version.Contains("MPC"))
                            {
                                // CR, LF and NUL are removed, then the reply is split on commas.
                                // Field 1 holds the model and field 2 a TRUE/FALSE flag. Example:
                                // "X,MPC-SPML,FALSE" picks P02820, and "...,TRUE" picks P02822.
                                string[] firmwareInfo = cs4Version.Replace("\r", "").Replace("\n", "").Replace("\0", "").Split(',');
                                if (firmwareInfo.Length >= 3)
                                {
                                    string modeServer = firmwareInfo[1];
                                    string isUseProfessionalSoftware = firmwareInfo[2];
                                    if (modeServer.Contains("MPC-IPLD") || modeServer.Contains("MPC-IPLL") || modeServer.Contains("MPC-IPM"))
                                    {
                                        AssemblyEntry = "Cal2.Device.P02821.P02821, Cal2.Device.P02821";
                                    }
                                    else if (modeServer.Contains("MPC-SPML") || modeServer.Contains("MPC-SPMM"))
                                    {
                                        // Two separate checks, so a flag other than TRUE or FALSE
                                        // leaves AssemblyEntry empty.
                                        if (isUseProfessionalSoftware.ToUpper().Equals(("FALSE")))
                                        {
                                            AssemblyEntry = "Cal2.Device.P02820.P02820, Cal2.Device.P02820";
                                        }
                                        if (isUseProfessionalSoftware.ToUpper().Equals(("TRUE")))
                                        {
                                            AssemblyEntry = "Cal2.Device.P02822.P02822, Cal2.Device.P02822";
                                        }
                                    }
                                    else if (modeServer.Contains("MPC-SPMH"))
                                    {
                                        AssemblyEntry = "Cal2.Device.P02836.P02836, Cal2.Device.P02836";
                                    }
                                }
                                else
                                {
                                    // With fewer than three fields, the same channel is reopened
                                    // as SCPI and asked for its controller firmware version
                                    // instead.
                                    client.Close();
                                    client = new SCPIBaseDevice(Settings);
                                    if (!client.Open())
                                        return;
                                    iSCPICommand silist = new iSCPICommand(Encoding.ASCII, "SYSTEM:VERSION? \"CONTroller:FIRMware\"");
                                    cs4Result = client.Execute(silist);
                                    if (cs4Result.IsCorrect)
                                    {
                                        string result = cs4Result.GetResultString().ToUpper();
                                        if (result.Contains("MPC-IPLD") || result.Contains("MPC-IPLL") || result.Contains("MPC-IPM"))
                                        {
                                            AssemblyEntry = "Cal2.Device.P02821.P02821, Cal2.Device.P02821";
                                        }
                                        else if (result.Contains("MPC-SPML") || result.Contains("MPC-SPMM"))
                                        {
                                            // For these two models a second SCPI query decides
                                            // between the two drivers, as the flag in the comma
                                            // form does above.
                                            silist = new iSCPICommand(Encoding.ASCII, "DIAGnostic:MULTimeter:ENABle?");
                                            iResult cs4PowerAttribute = client.Execute(silist);
                                            if (cs4PowerAttribute.IsCorrect)
                                            {
                                                string cs4isUseSupplementaryElement = cs4PowerAttribute.GetResultString().ToUpper();
                                                if (cs4isUseSupplementaryElement.ToUpper().Equals(("FALSE")))
                                                {
                                                    AssemblyEntry = "Cal2.Device.P02820.P02820, Cal2.Device.P02820";
                                                }
                                                if (cs4isUseSupplementaryElement.ToUpper().Equals(("TRUE")))
                                                {
                                                    AssemblyEntry = "Cal2.Device.P02822.P02822, Cal2.Device.P02822";
                                                }
                                            }
                                        }
                                        else if (result.Contains("MPC-SPMH"))
                                        {
                                            AssemblyEntry = "Cal2.Device.P02836.P02836, Cal2.Device.P02836";
                                        }
                                    }
                                }
                            }
                            else if (cs4Version.Contains("VALSAREL"))
                            {
                                AssemblyEntry = "Cal2.Device.ValsaRel.ValsaRel, Cal2.Device.ValsaRel";
                            }
                            else if (cs4Version.Contains("CONST711"))
                            {
                                AssemblyEntry = "Cal2.Device.ConST711.ConST711, Cal2.Device.ConST711";
                            }
                            else if (cs4Version.Contains("CONST735"))
                            {
                                AssemblyEntry = "Cal2.Device.ConST735.ConST735, Cal2.Device.ConST735";
                            }
                            else if (cs4Version.Contains("HPC"))
                            {
                                // Version 2 hosts are reopened as SCPI and told apart by "*IDN?";
                                // any other reply containing "HPC" maps straight to P06810.
                                if (cs4Version.Contains("HPC-HOST 2."))
                                {
                                    client.Close();
                                    client = new SCPIBaseDevice(Settings);
                                    if (!client.Open())
                                        return;
                                    iSCPICommand versionQuery = new iSCPICommand(new char[1], Encoding.ASCII, "*IDN?");
                                    cs4Result = client.Execute(versionQuery);
                                    if (cs4Result.IsCorrect)
                                    {
                                        string result = cs4Result.GetResultString().ToUpper();
                                        if (result.Contains("P27A"))
                                        {
                                            AssemblyEntry = "Cal2.Device.P27.P27A_Device, Cal2.Device.P27";
                                        }
                                        else if (result.Contains("P27B"))
                                        {
                                            AssemblyEntry = "Cal2.Device.P27.P27B_Device, Cal2.Device.P27";
                                        }
                                    }
                                }
                                else
                                {
                                    AssemblyEntry = "Cal2.Device.P06810.P06810, Cal2.Device.P06810";
                                }
                            }
                        }

                        //SCPI
                        client.Close();
                        client = new SCPIBaseDevice(Settings);
                        if (!client.Open())
                            return;

                        // A bare CRLF is written with no reply read, before each of the following
                        // queries.
                        client.ExetuteNonQuery(new iTextCommand("\r\n"));

                        iSCPICommand versionCommand1 = new iSCPICommand(new char[] { '\r', '\n' }, Encoding.ASCII, "*IDN?");
                        var result1 = client.Execute(versionCommand1);
                        if (result1.IsCorrect)
                        {
                            string version = result1.GetResultString();
                            // This reply is not upper-cased, so these matches are case-sensitive
                            // and the first matching branch wins.
                            if (version.Contains("6270A"))
                            {
                                AssemblyEntry = "Cal2.Device.Fluke6270A.Fluke6270A, Cal2.Device.Fluke6270A";
                            }
                            else if (version.Contains("7250"))
                            {
                                AssemblyEntry = "Cal2.Device.Fluke7250LP.Fluke7250LP, Cal2.Device.Fluke7250LP";
                            }
                            else if (version.Contains("7350"))
                            {
                                AssemblyEntry = "Cal2.Device.Fluke7350.Fluke7350, Cal2.Device.Fluke7350";
                            }
                            else if (version.Contains("PPC4"))
                            {
                                AssemblyEntry = "Cal2.Device.FlukePPC4.FlukePPC4, Cal2.Device.FlukePPC4";
                            }
                            else if (version.Contains("PACE"))
                            {
                                AssemblyEntry = "Cal2.Device.Pace6000.Pace6000, Cal2.Device.Pace6000";
                            }
                            else if (version.Contains("CPC8000"))
                            {
                                AssemblyEntry = "Cal2.Device.MensorCPC8000.MensorCPC8000, Cal2.Device.MensorCPC8000";
                            }
                            else if (version.Contains("EMENSOR, 600"))
                            {
                                AssemblyEntry = "Cal2.Device.MensorCPC6000.MensorCPC6000, Cal2.Device.MensorCPC6000";
                            }
                        }

                        client.ExetuteNonQuery(new iTextCommand("\r\n"));
                        // When no driver was chosen yet, any non-empty reply to this query is
                        // taken as the TaiCo controller, whatever the text says.
                        iSCPICommand pressureQuery = new iSCPICommand(new char[] { '\r' }, Encoding.ASCII, "*Ps=?");
                        var result2 = client.Execute(pressureQuery);
                        if (result2.IsCorrect)
                        {
                            string pressureInfo = result2.GetResultString();
                            if (!string.IsNullOrEmpty(pressureInfo) && string.IsNullOrEmpty(AssemblyEntry))
                            {
                                AssemblyEntry = "Cal2.Device.TaiCoController.TaiCoYKQ20B, Cal2.Device.TaiCoController";
                            }
                        }

                        client.ExetuteNonQuery(new iTextCommand("\r\n"));
                        iSCPICommand takeInfoQuery = new iSCPICommand(new char[] { '\r', '\n' }, Encoding.ASCII, "AT*TakeInfo");
                        var result3 = client.Execute(takeInfoQuery);
                        if (result3.IsCorrect)
                        {
                            string takeInfo = result3.GetResultString();
                            // "PG6000" is tested first because "PG600" is a substring of it.
                            if (takeInfo.Contains("PG6000"))
                            {
                                AssemblyEntry = "Cal2.Devices.LorranoLabPG6000.LorranoLabPG6000, Cal2.Devices.LorranoLabPG6000";
                            }
                            else if (takeInfo.Contains("PG600"))
                            {
                                AssemblyEntry = "Cal2.Devices.LorranoLabPG600.LorranoLabPG600, Cal2.Devices.LorranoLabPG600";
                            }
                        }

                        //收尾工作
                        if (string.IsNullOrEmpty(AssemblyEntry))
                        {
                            //设置该设备的标记
                            Device.UUTInfo = null;
                            Device.IsChecked = false;
                            return;
                        }
                    }
                    finally
                    {
                        // Runs on every exit from the identification stage, including exceptions;
                        // close errors are ignored so they do not hide the original exception.
                        try
                        {
                            client.Close();
                        }
                        catch
                        {
                        }
                    }
                    //Finally, create instance and read data.
                    Type assemblyType = Type.GetType(AssemblyEntry);
                    // A type that does not implement ISolutionDevice yields null and the device is
                    // left unchanged.
                    ISolutionDevice commDevice = Activator.CreateInstance(assemblyType) as ISolutionDevice;
                    UUTBaseInfo efInfo = new UUTBaseInfo();
                    ConfigurableDevice configDevice = new ConfigurableDevice();
                    if (commDevice != null)
                    {
                        // The driver is disposed when this block ends.
                        using (commDevice)
                        {
                            commDevice.InitializeCommunication(Device.CommConfig);
                            commDevice.Open();
                            string deviceCode = commDevice.GetDeviceCode();
                            //检查该设备是否已经被加载到UUT列表中,否则表扫描出来已经被使用的设备
                            bool isUUTAlreadyExist = true;
                            foreach (var uutinfo in Device.UUTInfoList)
                            {
                                if (deviceCode.Equals(uutinfo.FactoryNo))//已经使用可以被修改，标记
                                {
                                    isUUTAlreadyExist = false;
                                }
                            }
                            if (isUUTAlreadyExist)
                            {
                                //try to get UUT information
                                var uut = UUTDAO.GetUUTByFactoryNo(deviceCode);
                                if (uut != null)
                                {
                                    efInfo = UUTBaseInfo.CreateInstance(uut);
                                }
                                else
                                {
                                    PressureRange range = PressureRange.Empty;
                                    // The range is read only from drivers implementing
                                    // IPressureGauge; any failure leaves it empty and triggers the
                                    // fallback below.
                                    try
                                    {
                                        if (commDevice is IPressureGauge)
                                        {
                                            range = (commDevice as IPressureGauge).GetPressureRange();
                                        }
                                    }
                                    catch { }
                                    var info = PressureControllerInfo.CreateInstance(_UUTProfile);

                                    info.Accuracy = null;
                                    info.FactoryNo = deviceCode;

                                    if (!range.IsEmpty())
                                    {
                                        info.Range = range;
                                        // Resolution is derived from the upper range value with 6
                                        // as the digit argument.
                                        info.Resolution = DataLengthRound.GetResolution(DataLengthRound.GetDigits(range.Up.P, 6));
                                    }
                                    else
                                    {
                                        // Fallback when no range could be read: a zero-to-zero
                                        // range in the default pressure unit and a resolution of
                                        // 4, which Confirm will treat as empty under
                                        // IsSaveCompleteDUTInfo.
                                        info.Range = new PressureRange(0,0, GlobalParam.Instance.DefaultPressureUnit);
                                        info.Resolution = 4;
                                    }
                                    efInfo = info;
                                }
                                // Set only when empty, so a later pass or a second match does not
                                // overwrite info already shown or edited through EditUUT.
                                if (Device.UUTInfo == null) Device.UUTInfo = efInfo;
                                //try to get device type
                                var type = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.AssemblyEntry.Equals(AssemblyEntry));

                                if (type != null)
                                {
                                    configDevice = type.Clone() as ConfigurableDevice;
                                    // The clone gets this channel's comm config and the driver
                                    // instance, which Confirm later requires to be non-null.
                                    configDevice.CurrentCommunicationConfig = Device.CommConfig;
                                    configDevice.CommInstance = commDevice;

                                    //将以上部分赋值到uut中
                                    efInfo.Manufacturer = type.Manufacturer;
                                    efInfo.UUTName = type.DeviceName;
                                    if (Device.DeviceInfo == null) Device.DeviceInfo = configDevice;
                                }
                                else
                                {
                                    configDevice.CurrentCommunicationConfig = Device.CommConfig;
                                    configDevice.CommInstance = commDevice;
                                    if (Device.DeviceInfo == null) Device.DeviceInfo = configDevice;
                                }

                                // Identified devices are checked by default; the lists record
                                // every identified code so the duplicate test above works on later
                                // passes.
                                Device.IsChecked = true;

                                Device.UUTInfoList.Add(efInfo);
                                Device.DeviceInfoList.Add(configDevice);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure is logged and the channel keeps whatever state it had, so one
                    // faulty channel does not stop the others.
                    Cal2Logger.Instance.Exception(e);
                }
            }
        }

        /// <summary>
        /// Runs until the thread is aborted. Each pass merges new channels on the UI thread, starts
        /// one probe per channel, waits until all have finished, updates ScanMessage and pauses 500
        /// ms before the next pass.
        /// </summary>
        private void Scan()
        {
            while (true)
            {
                DispatcherInvoke(() =>
                {
                    InitScanChannels(false);
                });
                try
                {
                    List<IAsyncResult> iarList = new List<IAsyncResult>();
                    List<CommSettings> commSettingsList = new List<CommSettings>();
                    // commSettingsList is indexed in step with ScanedDeviceList; settings are
                    // added even when null so that commSettingsList[i] matches channel i.
                    for (int i = 0; i < ScanedDeviceList.Count; i++)
                    {
                        var dev = ScanedDeviceList[i];
                        CommSettings commSettings = null;
                        if (dev.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
                        {
                            // Serial probes use the applied settings in commConfig, not the
                            // SerialPortConfig copied into each channel when it was created.
                            commSettings = new SerialPortCommSettings(dev.CommConfig.SerialPort, commConfig.SerialPortConfig.Baudrate, commConfig.SerialPortConfig.DataBits, commConfig.SerialPortConfig.StopBits, commConfig.SerialPortConfig.Parity);
                        }
                        else if (dev.CommConfig.CommunicationMode == CommunicationMode.Network)
                        {
                            // An address that fails to parse throws here. The catch below logs it
                            // and skips the rest of this pass's launches, while probes already
                            // started keep running.
                            commSettings = new SocketCommSettings(System.Net.IPAddress.Parse(dev.CommConfig.IPAddress), int.Parse(dev.CommConfig.Port), true);
                        }
                        else if (dev.CommConfig.CommunicationMode == CommunicationMode.USB)
                        {
                            ushort VID;
                            // A value that is not valid hex leaves VID or PID at 0.
                            ushort.TryParse(dev.CommConfig.Vid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out VID);
                            ushort PID;
                            ushort.TryParse(dev.CommConfig.Pid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out PID);
                            commSettings = new UsbCommSettings(VID, PID, dev.CommConfig.Location);
                        }

                        commSettingsList.Add(commSettings);
                        FindUsablePort finder = new FindUsablePort(ScanedDeviceList[i], commSettingsList[i], _UUTProfile);
                        Action act = finder.Find;
                        // The delegate's BeginInvoke runs Find on a thread-pool thread; only the
                        // returned IAsyncResult is kept, for the completion poll below.
                        IAsyncResult iar = act.BeginInvoke(null, null);
                        iarList.Add(iar);
                    }
                    // Polls every 50 ms with no timeout, so one slow probe holds back the whole
                    // pass.
                    while (true)
                    {
                        Thread.Sleep(50);
                        int count = 0;
                        foreach (var iar in iarList)
                        {
                            if (iar.IsCompleted) count++;
                        }
                        //循环结束条件
                        if (count == iarList.Count)
                        {
                            bool isHasDeviceInfo = false;
                            // The "no device" message is cleared as soon as any channel has both
                            // device info with a driver instance and UUT info.
                            foreach (var dev in ScanedDeviceList)
                            {
                                if (dev.DeviceInfo == null || dev.DeviceInfo.CommInstance == null || dev.UUTInfo == null)
                                {
                                    continue;
                                }
                                else
                                {
                                    isHasDeviceInfo = true;
                                    break;
                                }
                            }
                            if (isHasDeviceInfo)
                            {
                                ScanMessage = string.Empty;
                            }
                            else
                            {
                                ScanMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING");
                            }
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Replacing the channels with new ScanedDevice objects discards earlier results, so the
        /// next scan pass probes every channel again.
        /// </summary>
        private void Reset()
        {
            ScanMessage = string.Empty;
            InitScanChannels(true);
        }

        /// <summary>
        /// Reads the devices USB file, keeping child elements of USBConfig whose
        /// IsPressureController is "1" and Mode is "USB". Vid and Pid lose their first two
        /// characters and are parsed as hex, for example "0x2E19" becomes 0x2E19; repeated pairs
        /// are added once. A missing file gives an empty list.
        /// </summary>
        private List<USBVidPid> GetUSBVidAndPid()
        {
            List<USBVidPid> USBVIDPIDList = new List<USBVidPid>();
            if (File.Exists(Cal2FileSystem.Instance.DevicesUSBFile))
            {
                XmlDocument usbxmlDoc = new XmlDocument();
                // A null XmlResolver stops the document from resolving external resources while
                // loading.
                usbxmlDoc.XmlResolver = null;
                usbxmlDoc.Load(Cal2FileSystem.Instance.DevicesUSBFile);
                foreach (XmlNode node in usbxmlDoc.SelectSingleNode("USBConfig").ChildNodes)
                {
                    if (node.Attributes["IsPressureController"].Value == "1" && node.Attributes["Mode"].Value == "USB")
                    {
                        uint VID;
                        uint.TryParse(node.Attributes["Vid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out VID);
                        uint PID;
                        uint.TryParse(node.Attributes["Pid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out PID);
                        // The parsed values are cast to ushort, so anything above 0xFFFF keeps
                        // only its low 16 bits.
                        USBVidPid vidpid = new USBVidPid((ushort)VID, (ushort)PID);
                        if (!USBVIDPIDList.Any(vp => vp.VID == vidpid.VID && vp.PID == vidpid.PID))
                        {
                            USBVIDPIDList.Add(vidpid);
                        }
                    }
                }
            }
            return USBVIDPIDList;
        }

    }
}
