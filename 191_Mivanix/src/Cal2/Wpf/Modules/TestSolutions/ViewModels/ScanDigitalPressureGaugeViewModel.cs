/*
 * Lets the user find digital pressure gauges on serial ports, USB, a TCP port range, ZigBee
 * masters or Bluetooth LE, and choose which ones a test uses. The constructor restores or writes
 * the saved scan settings, seeds candidate channels with InitScanChannels and starts the
 * background Scan loop. Each pass re-seeds candidates on the UI thread and starts one
 * FindUsablePort probe per candidate, or per ZigBee master, as an asynchronous delegate. A probe
 * identifies the device from its version reply, creates the matching driver type by reflection and
 * stores UUT and device info on the candidate. Confirm validates the checked candidates, stops the
 * loop and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Commander;
using Selbera.IO.USB;
using Selbera.Comm.Core;
using Selbera.Comm.Core.Data;
using Selbera.Comm.Devices;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Base;
using Cal2.Core.Services;
using Selbera.Comm.Commander.ConST;

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    public class ScanDigitalPressureGaugeViewModel : ViewModel
    {
        #region private variables
        /// <summary>
        /// Weakest Bluetooth signal accepted during discovery, because the test is RSSI &lt; this
        /// value: a station at -85 is skipped and one at -80 is kept.
        /// </summary>
        private const int BLERSSIMIN = -82;
        /// <summary>
        /// Scanner object created by CreateClient; InitScanChannels calls its ScanStation method by
        /// reflection, and DisposeClient releases it.
        /// </summary>
        private object _Instance;
        /// <summary>
        /// Scanner type loaded from the BLE assembly; ScanStation is looked up on it on every
        /// Bluetooth pass, so CreateClient must have run before.
        /// </summary>
        private Type _TypeObj;
        private string _ScanMessage;
        private DigitalPressureGaugeScanedDevice _SelectedScanedDevice;
        /// <summary>
        /// USB vendor/product pairs searched in Default and ZigBee modes; GetVidAndPid rebuilds the
        /// list whenever settings are applied.
        /// </summary>
        private List<USBVidPid> _DigitalPressureGuageVidPids;
        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        private CommunicationMode _SelectedCommunicationMode;
        private bool _IsShowNetworkConfig;
        private bool _IsShowDefaultConfig;
        private bool _IsShowZigBeeConfig;
        private bool _IsShowBluetoothConfig;
        private bool _IsOpenSettingsPanel = false;
        private string _IPAddress;
        private string _VID;
        private string _PID;
        /// <summary>
        /// COM port of the BLE dongle, cut from the dongle's friendly name on each dongle discovery
        /// and copied into every dongle-based BLE setting.
        /// </summary>
        private string _SelectedBLEDSerialPort;
        private bool _IsShowTDAPConfig;
        /// <summary>
        /// Chooses between a USB dongle and the system radio for Bluetooth; it selects the scanner
        /// assembly, the ScanStation argument list and BLED versus BLE settings.
        /// </summary>
        private bool _IsBLED;
        /// <summary>
        /// Background thread running the endless Scan loop; only Thread.Abort in Confirm, Cancel or
        /// window closing ends it.
        /// </summary>
        private Thread scanThread;
        /// <summary>
        /// Serial ports held by live, non-virtual solution devices; Default-mode seeding skips them
        /// so a port already in use is never probed.
        /// </summary>
        private ObservableCollection<String> slnSerialPorts;
        /// <summary>
        /// MAC addresses that are never probed: those of Bluetooth solution devices, plus found
        /// devices that reported modules, which Scan adds at the end of a pass.
        /// </summary>
        private ObservableCollection<string> _BlackBLEMacs;
        /// <summary>
        /// Calibration profile handed to every probe; new UUT info for a gauge that is not in the
        /// database is created from it.
        /// </summary>
        private UUTConfiguration _UUTProfile;
        /// <summary>
        /// Dialog service filled by composition import; EditUUT needs it to show the UUT editor.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion

        #region constructor
        /// <summary>
        /// Builds the commands, blocks resources of the current solution, restores or creates scan
        /// settings, seeds the first candidates and starts the scan thread; InitScanChannels reads
        /// commConfig and the VID/PID list, so both must be ready before it runs.
        /// </summary>
        public ScanDigitalPressureGaugeViewModel(
            ObservableCollection<ConfigurableDevice> usingSolutionDevices,
            UUTConfiguration uutProfile,
            bool isSupportScanAtmModule = false)
        {
            _UUTProfile = uutProfile;
            IsSupportScanAtmModule = isSupportScanAtmModule;
            this.SettingCommand = new DelegateCommand(this.Settings);
            this.ConfirmCommand = new DelegateCommand(this.Confirm);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            this.ApplySettingsCommand = new DelegateCommand(this.ApplySettings);
            this.CancelSettingsCommand = new DelegateCommand(this.CancelSettings);
            // Both edit commands are enabled only while the selected candidate has UUT info; the
            // SelectedScanedDevice setter raises CanEditUUT whenever the selection changes.
            this.EditUUTCommand = new DelegateCommand(this.EditUUT, () => { return this.CanEditUUT; });
            this.DoubleEditScanedDeviceCommand = new DelegateCommand(this.EditUUT, () => { return this.CanEditUUT; });
            this.ResetCommand = new DelegateCommand(this.Reset);

            this.OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            this.CheckedScanedDeviceCommand = new DelegateCommand<DigitalPressureGaugeScanedDevice>(CheckedScanedDevice);
            this.UncheckedScanedDeviceCommand = new DelegateCommand<DigitalPressureGaugeScanedDevice>(UncheckedScanedDevice);
            this.ScanedDeviceStationNameChangedCommand = new DelegateCommand<DigitalPressureGaugeScanedDevice>(ScanedDeviceStationNameChanged);
            slnSerialPorts = new ObservableCollection<String>();
            _BlackBLEMacs = new ObservableCollection<string>();
            _UsingSolutionDevices = usingSolutionDevices;
            // Devices without a live, non-virtual connection or without a configuration are
            // skipped, so only channels actually held by the solution end up blacklisted.
            foreach (var device in _UsingSolutionDevices)
            {
                if (device.CommInstance == null || device.CommInstance.IsVirtualed || device.CurrentCommunicationConfig == null) continue;
                if (device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort)
                {
                    slnSerialPorts.Add(device.CurrentCommunicationConfig.SerialPort);
                }
                if (device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Bluetooth)
                {
                    _BlackBLEMacs.Add(device.CurrentCommunicationConfig.BLEMacAddress);
                }
            }
            // Serial and USB probing both happen under Default; SerialPort and USB are modes of
            // individual candidates, not choices offered in this list.
            this.CommunicationModeList = new ObservableCollection<CommunicationMode>() { 
                CommunicationMode.Default, 
                CommunicationMode.Network,
                CommunicationMode.ZIGBEE,
                CommunicationMode.Bluetooth};

            // Saved settings restore every panel field and set commConfig directly, so no rewrite
            // of the file is needed on this path.
            if (File.Exists(Cal2FileSystem.Instance.DigitalPressureGuageScanConfigFile))
            {
                using (StreamReader reader = new StreamReader(Cal2FileSystem.Instance.DigitalPressureGuageScanConfigFile))
                {
                    this.commConfig = CommunicationConfiguration.LoadConfig(reader.ReadToEnd());
                    this.SerialPortConfig = commConfig.SerialPortConfig;
                    this.IPAddress = this.commConfig.IPAddress;
                    this.StartPort = this.commConfig.ScanStartPort;
                    this.EndPort = this.commConfig.ScanEndPort;
                    this.ChannelNumber = this.commConfig.ChannelNumber;
                    this.SelectedCommunicationMode = commConfig.CommunicationMode;
                    this.IsBLED = this.commConfig.IsBLEDevice;
                }
            }
            else
            {
                // Without a saved file the defaults are applied, which creates commConfig, writes
                // the file, loads the VID/PID list and performs a first rescan.
                this.SelectedCommunicationMode = CommunicationMode.Default;
                ApplySettings();
            }
            // The VID/PID list must exist before InitScanChannels, which hands it to
            // USBDevice.Find in Default and ZigBee modes.
            this.DigitalPressureGuageVidPids = this.GetVidAndPid(this.SelectedCommunicationMode);
            // Rescan mode clears candidates and, in Bluetooth mode, loads the scanner and rebuilds
            // the MAC blacklist before the thread starts reading these lists.
            this.InitScanChannels(true);
            ZigBeeScanedDeviceList.Clear();
            ZigBeeMasterList.Clear();
            // IsBackground lets the process exit even though the Scan loop never returns on its
            // own.
            this.scanThread = new Thread(Scan);
            this.scanThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            this.scanThread.Start();
        }
        #endregion

        #region commands
        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand EditUUTCommand { get; private set; }
        public IDelegateCommand SettingCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand ApplySettingsCommand { get; private set; }
        public IDelegateCommand CancelSettingsCommand { get; private set; }
        public IDelegateCommand DoubleEditScanedDeviceCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        public IDelegateCommand CheckedScanedDeviceCommand { get; private set; }
        public IDelegateCommand UncheckedScanedDeviceCommand { get; private set; }
        public IDelegateCommand ScanedDeviceStationNameChangedCommand { get; private set; }

        #endregion

        #region public properties
        /// <summary>
        /// True only when a candidate is selected and a probe has stored UUT info on it; EditUUT
        /// dereferences both without further checks.
        /// </summary>
        public bool CanEditUUT
        {
            get
            {
                return SelectedScanedDevice != null && SelectedScanedDevice.UUTInfo != null;
            }
        }
        /// <summary>
        /// Toggled by Settings and closed by ApplySettings and CancelSettings.
        /// </summary>
        public bool IsOpenSettingsPanel
        {
            get { return this._IsOpenSettingsPanel; }
            set { base.SetPropertyValue(ref this._IsOpenSettingsPanel, value, "IsOpenSettingsPanel"); }
        }
        /// <summary>
        /// 当前扫描的状态信息
        /// </summary>
        public string ScanMessage
        {
            get
            {
                return this._ScanMessage;
            }
            set
            {
                SetPropertyValue(ref this._ScanMessage, value, "ScanMessage");
            }
        }
        /// <summary>
        /// Candidates shown in the grid: InitScanChannels adds entries, probes fill them in place,
        /// and in ZigBee mode FindCompleted copies slave devices into it.
        /// </summary>
        private ObservableCollection<DigitalPressureGaugeScanedDevice> _ScanedDeviceList = new ObservableCollection<DigitalPressureGaugeScanedDevice>();
        /// <summary>
        /// 扫描到的设备列表
        /// </summary>
        public ObservableCollection<DigitalPressureGaugeScanedDevice> ScanedDeviceList
        {
            get
            {
                return this._ScanedDeviceList;
            }
            set
            {
                SetPropertyValue(ref this._ScanedDeviceList, value, "ScanedDeviceList");
            }
        }
        /// <summary>
        /// Slaves found by ZigBee masters; every master's probe adds to and prunes this one list,
        /// and FindCompleted copies matching entries into ScanedDeviceList.
        /// </summary>
        private List<DigitalPressureGaugeScanedDevice> _ZigBeeScanedDeviceList = new List<DigitalPressureGaugeScanedDevice>();
        /// <summary>
        /// 扫描到的子设备列表
        /// </summary>
        public List<DigitalPressureGaugeScanedDevice> ZigBeeScanedDeviceList
        {
            get { return this._ZigBeeScanedDeviceList; }
            set { this._ZigBeeScanedDeviceList = value; }
        }
        /// <summary>
        /// USB-attached ZigBee masters, matched by device location; Scan starts one FindDPGW probe
        /// per master on every pass.
        /// </summary>
        private List<DigitalPressureGaugeScanedDevice> _ZigBeeMasterList = new List<DigitalPressureGaugeScanedDevice>();
        /// <summary>
        /// 扫描到的master设备列表
        /// </summary>
        public List<DigitalPressureGaugeScanedDevice> ZigBeeMasterList
        {
            get { return this._ZigBeeMasterList; }
            set { this._ZigBeeMasterList = value; }
        }
        /// <summary>
        /// Filled by Confirm with checked, fully specified devices that share one range; it is
        /// replaced by a new collection on each Confirm rather than cleared.
        /// </summary>
        private ObservableCollection<DigitalPressureGaugeScanedDevice> _AvailableList = new ObservableCollection<DigitalPressureGaugeScanedDevice>();
        /// <summary>
        /// 可用的设备列表
        /// </summary>
        public ObservableCollection<DigitalPressureGaugeScanedDevice> AvailableList
        {
            get
            {
                return this._AvailableList;
            }
        }
        /// <summary>
        /// 选中的设备
        /// </summary>
        public DigitalPressureGaugeScanedDevice SelectedScanedDevice
        {
            get
            {
                return this._SelectedScanedDevice;
            }
            set
            {
                // CanEditUUT is computed, so its change must be raised by hand whenever the
                // selection actually changes.
                if (SetPropertyValue(ref this._SelectedScanedDevice, value, "SelectedScanedDevice"))
                {
                    this.RaisePropertyChanged("CanEditUUT");
                }
            }
        }

        public List<USBVidPid> DigitalPressureGuageVidPids
        {
            get
            {
                return _DigitalPressureGuageVidPids;
            }
            set
            {
                _DigitalPressureGuageVidPids = value;
            }
        }

        /// <summary>
        /// Choices offered by the serial settings panel; the chosen values live in
        /// SerialPortConfig.
        /// </summary>
        private List<int> _BaudrateList = new List<int>()
        {
            4800, 9600, 14400, 19200, 38400, 57600, 115200
        };
        /// <summary>
        /// 可用的波特率列表
        /// </summary>
        public List<int> BaudrateList
        {
            get { return this._BaudrateList; }
            set { SetPropertyValue(ref this._BaudrateList, value, "BaudrateList"); }
        }

        private List<int> _DataBitsList = new List<int>()
        {
            5, 6, 7, 8
        };
        /// <summary>
        /// 可用的数据位长度列表
        /// </summary>
        public List<int> DataBitsList
        {
            get { return this._DataBitsList; }
            set { SetPropertyValue(ref this._DataBitsList, value, "DataBitsList"); }
        }

        private List<StopBits> _StopBitsList = new List<StopBits>()
        {
            StopBits.One,
            StopBits.Two,
            StopBits.OnePointFive,
        };
        /// <summary>
        /// 可用的停止位类型列表
        /// </summary>
        public List<StopBits> StopBitsList
        {
            get { return this._StopBitsList; }
            set { SetPropertyValue(ref this._StopBitsList, value, "StopBitsList"); }
        }

        private List<Parity> _ParityList = new List<Parity>()
        {
            Parity.None,
            Parity.Even,
            Parity.Mark,
            Parity.Odd,
            Parity.Space,
        };
        /// <summary>
        /// 可用的校验位列表
        /// </summary>
        public List<Parity> ParityList
        {
            get { return this._ParityList; }
            set { SetPropertyValue(ref this._ParityList, value, "ParityList"); }
        }

        /// <summary>
        /// Serial defaults used until a saved file overrides them: 9600 baud, 8 data bits, two stop
        /// bits, no parity.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig()
        {
            Baudrate = 9600,
            DataBits = 8,
            StopBits = StopBits.Two,
            Parity = Parity.None,
        };
        /// <summary>
        /// 串口配置属性
        /// </summary>
        public SerialPortConfig SerialPortConfig
        {
            get { return this._SerialPortConfig; }
            set { SetPropertyValue(ref this._SerialPortConfig, value, "SerialPortConfig"); }
        }

        /// <summary>
        /// 可用的扫描模式列表
        /// </summary>
        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return this._CommunicationModeList; }
            set { SetPropertyValue(ref this._CommunicationModeList, value, "CommunicationModeList"); }
        }

        /// <summary>
        /// 选中的扫描模式
        /// </summary>
        public CommunicationMode SelectedCommunicationMode
        {
            get { return this._SelectedCommunicationMode; }
            set
            {
                // Only a real change resets the panels: all flags go false, then the one for the
                // new mode is set, so one of the four mode panels shows; IsShowTDAPConfig is
                // cleared but never set here and IsShowUSBConfig is not touched.
                if (SetPropertyValue(ref this._SelectedCommunicationMode, value, "SelectedCommunicationMode"))
                {
                    IsShowBluetoothConfig = IsShowTDAPConfig = IsShowZigBeeConfig = IsShowDefaultConfig = IsShowNetworkConfig = false;
                    if (this._SelectedCommunicationMode == CommunicationMode.Default)
                    {
                        IsShowDefaultConfig = true;
                    }
                    else if (this._SelectedCommunicationMode == CommunicationMode.Network)
                    {
                        IsShowNetworkConfig = true;
                    }
                    else if (this._SelectedCommunicationMode == CommunicationMode.ZIGBEE)
                    {
                        IsShowZigBeeConfig = true;
                    }
                    else if (this._SelectedCommunicationMode == CommunicationMode.Bluetooth)
                    {
                        IsShowBluetoothConfig = true;
                    }
                }
            }
        }

        /// <summary>
        /// Applied scan settings; unlike the panel properties they change only on load and in
        /// ApplySettings, and InitScanChannels, Scan and FindCompleted read the mode from here.
        /// </summary>
        private CommunicationConfiguration commConfig = null;
        /// <summary>
        /// 是否显示网口配置面板
        /// </summary>
        public bool IsShowNetworkConfig
        {
            get { return this._IsShowNetworkConfig; }
            set { SetPropertyValue(ref this._IsShowNetworkConfig, value, "IsShowNetworkConfig"); }
        }
        private bool _IsShowUSBConfig = false;
        /// <summary>
        /// 是否显示USB配置面板
        /// </summary>
        public bool IsShowUSBConfig
        {
            get { return this._IsShowUSBConfig; }
            set { SetPropertyValue(ref this._IsShowUSBConfig, value, "IsShowUSBConfig"); }
        }
        /// <summary>
        /// 是否显示no default配置面板
        /// </summary>
        public bool IsShowDefaultConfig
        {
            get { return this._IsShowDefaultConfig; }
            set { SetPropertyValue(ref this._IsShowDefaultConfig, value, "IsShowDefaultConfig"); }
        }
        /// <summary>
        /// 是否显示ZigBee配置面板
        /// </summary>
        public bool IsShowZigBeeConfig
        {
            get { return this._IsShowZigBeeConfig; }
            set { SetPropertyValue(ref this._IsShowZigBeeConfig, value, "IsShowZigBeeConfig"); }
        }
        /// <summary>
        /// 是否显示BlueTooth配置面板
        /// </summary>
        public bool IsShowBluetoothConfig
        {
            get { return this._IsShowBluetoothConfig; }
            set { SetPropertyValue(ref this._IsShowBluetoothConfig, value, "IsShowBluetoothConfig"); }
        }
        /// <summary>
        /// IP地址配置属性
        /// </summary>
        public string IPAddress
        {
            get { return this._IPAddress; }
            set { SetPropertyValue(ref this._IPAddress, value, "IPAddress"); }
        }

        private int _StartPort = 8000;
        /// <summary>
        /// 扫描网口起始值
        /// </summary>
        public int StartPort
        {
            get { return this._StartPort; }
            // Keeps the port window at most ten wide by pulling EndPort down: with EndPort 8020,
            // setting StartPort to 8000 makes EndPort 8010.
            set
            {
                SetPropertyValue(ref this._StartPort, value, "StartPort");
                if (EndPort - value > 10) EndPort = value + 10;
            }
        }

        private int _EndPort = 8000;
        public int EndPort
        {
            get { return this._EndPort; }
            // Pulls StartPort up when the window would exceed ten: with StartPort 8000, EndPort
            // 8030 sets StartPort to 8020, whose setter sees 8030 - 8020 = 10 and stops, so the
            // two setters do not recurse further.
            set
            {
                SetPropertyValue(ref this._EndPort, value, "EndPort");
                if (value - StartPort > 10) StartPort = value - 10;

            }
        }

        public string VID
        {
            get { return _VID; }
            set { base.SetPropertyValue(ref _VID, value, "VID"); }
        }

        public string PID
        {
            get { return _PID; }
            set { base.SetPropertyValue(ref _PID, value, "PID"); }
        }

        /// <summary>
        /// Written by Bluetooth discovery and read by Scan when it builds dongle settings;
        /// assignments raise no change notification.
        /// </summary>
        public string SelectedBLEDSerialPort
        {
            get { return _SelectedBLEDSerialPort; }
            set { _SelectedBLEDSerialPort = value; }
        }



        private int _ChannelNumber = 1;
        /// <summary>
        /// zigbee模块的信道
        /// </summary>
        public int ChannelNumber
        {
            get { return this._ChannelNumber; }
            // Records whether this assignment changed the value; Settings and CancelSettings reset
            // the flag, and a rescan with it set drops the ZigBee master and slave lists so new
            // master entries join the network on the new channel.
            set
            {
                _IsChannelNumberChanged = SetPropertyValue(ref this._ChannelNumber, value, "ChannelNumber");
            }
        }

        public bool IsShowTDAPConfig
        {
            get { return this._IsShowTDAPConfig; }
            set { base.SetPropertyValue(ref this._IsShowTDAPConfig, value, () => IsShowTDAPConfig); }
        }
        public bool IsBLED
        {
            get { return this._IsBLED; }
            set { base.SetPropertyValue(ref this._IsBLED, value, "IsBLED"); }
        }

        /// <summary>
        /// In station mode Confirm skips all validation, and checking a device assigns it a free
        /// station from Stations.
        /// </summary>
        private bool _IsStationMode = false;
        /// <summary>
        /// 是否启用测试站点扫描模式
        /// </summary>
        public bool IsStationMode
        {
            get { return this._IsStationMode; }
            set { SetPropertyValue(ref this._IsStationMode, value, "IsStationMode"); }
        }
        private bool _IsShowSelectStation = false;
        /// <summary>
        /// 是否显示测试站点选择UI
        /// </summary>
        public bool IsShowSelectStation
        {
            get { return this._IsShowSelectStation; }
            set { SetPropertyValue(ref this._IsShowSelectStation, value, "IsShowSelectStation"); }
        }
        private ObservableCollection<string> _Stations = null;
        /// <summary>
        /// 获取本工位已选择的的测试站点
        /// </summary>
        public ObservableCollection<string> Stations
        {
            get { return this._Stations; }
            set { SetPropertyValue(ref this._Stations, value, "Stations"); }
        }

        /// <summary>
        /// In single-select mode station names are neither assigned nor cleared automatically.
        /// </summary>
        private bool _IsSingleSelect = false;
        /// <summary>
        /// 是否为单台设备监控模式
        /// </summary>
        public bool IsSingleSelect
        {
            get { return this._IsSingleSelect; }
            set { SetPropertyValue(ref this._IsSingleSelect, value, "IsSingleSelect"); }
        }
        /// <summary>
        ///  频道号是否改变
        /// </summary>
        bool _IsChannelNumberChanged = false;

        /// <summary>
        /// Devices of the current solution, used to blacklist their serial ports and Bluetooth MACs
        /// at construction and on Bluetooth rescans.
        /// </summary>
        ObservableCollection<ConfigurableDevice> _UsingSolutionDevices = new ObservableCollection<ConfigurableDevice>();
        /// <summary>
        /// Device type whose user script devices Scan loads once and hands to the probes.
        /// </summary>
        XDeviceType deviceType = XDeviceType.DigitalPressureGauge;
        private bool _IsSupportScanAtmModule = false;
        /// <summary>
        /// Passed to every probe; when set, a device implementing the barometer interface also has
        /// its atmospheric module read.
        /// </summary>
        public bool IsSupportScanAtmModule
        {
            get { return _IsSupportScanAtmModule; }
            set { base.SetPropertyValue(ref _IsSupportScanAtmModule, value, () => IsSupportScanAtmModule); }
        }

        #endregion

        #region Command Handles

        #region EditUUT
        /// <summary>
        /// 编辑UUT信息
        /// </summary>
        private void EditUUT()
        {
            // Starts from the stored UUT of the selected candidate, or builds a new one from the
            // scanned name, factory number and manufacturer when none is stored.
            Cal2.DomainModel.UUT uut = this.SelectedScanedDevice.UUTInfo.UUT;
            if (uut == null)
            {
                uut = new Cal2.DomainModel.UUT();
                uut.Name = this.SelectedScanedDevice.UUTInfo.UUTName;
                uut.FactoryNo = this.SelectedScanedDevice.UUTInfo.FactoryNo;
                uut.ManufacturerName = this.SelectedScanedDevice.UUTInfo.Manufacturer;
                uut.CompareUUTTypeID = 100200;
            }
            // Resolution, range and accuracy reported by the gauge overwrite the UUT's values so
            // the editor opens with them; a missing or empty range leaves the input signal fields
            // unchanged.
            DigitalPressureGaugeInfo scannedUUTInfo = this.SelectedScanedDevice.UUTInfo as DigitalPressureGaugeInfo;
            if (scannedUUTInfo != null)
            {
                uut.Resolution = scannedUUTInfo.Resolution;
                if (scannedUUTInfo.Range != null && !scannedUUTInfo.Range.IsEmpty())
                {
                    uut.InputSignalLRV = scannedUUTInfo.Range.Down.P;
                    uut.InputSignalURV = scannedUUTInfo.Range.Up.P;
                    uut.InputSignalUnit = scannedUUTInfo.Range.Down.SUnit;
                }
                if (scannedUUTInfo.Accuracy != null)
                {
                    uut.SelectedToleranceType = scannedUUTInfo.Accuracy.Type;
                    uut.ToleranceFullSpan = scannedUUTInfo.Accuracy.FSPercent;
                }
            }

            // Marks the UUT as edited from the scan dialog and fixes its type to digital pressure
            // gauge before the editor opens.
            uut.IsScanEdit = true;
            uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE);
            var viewModel = new EditUUTViewModel(uut) { Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT") };
            // Only an OK result replaces the candidate's UUT info; a null or false result leaves
            // the candidate as it was.
            bool? dialogResult = _uiVisualizer.ShowDialog("EditUUTView", viewModel);
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // New info is built from the edited UUT, and the list of ranges read from the
                // device is carried over from the old info so a multi-range gauge keeps all of
                // them.
                DigitalPressureGaugeInfo info = new DigitalPressureGaugeInfo(uut);
                if (this.SelectedScanedDevice.UUTInfo is DigitalPressureGaugeInfo)
                {
                    info.Ranges = (this.SelectedScanedDevice.UUTInfo as DigitalPressureGaugeInfo).Ranges;
                }
                this.SelectedScanedDevice.UUTInfo = info;
            }
        }
        #endregion

        #region ClearTemporaryDataCommandHandle
        /// <summary>
        /// Seeds candidate lists for the applied mode without probing. With rescanMode true
        /// (constructor, ApplySettings, Reset) it first clears candidates and, for Bluetooth,
        /// reloads the scanner and rebuilds the MAC blacklist; with false (each Scan pass) it only
        /// adds channels not yet listed, so results already stored on candidates survive. Scan
        /// calls it through the dispatcher because it changes bound collections.
        /// </summary>
        private void InitScanChannels(bool rescanMode)
        {
            if (rescanMode)
            {
                // ZigBee lists are dropped only after a channel change, so a plain rescan keeps
                // joined masters and their slaves.
                if (_IsChannelNumberChanged)
                {
                    ZigBeeMasterList.Clear();
                    ZigBeeScanedDeviceList.Clear();
                }
                ScanedDeviceList.Clear();
                // Bluetooth rescans replace the scanner instance and rebuild the blacklist from
                // solution devices alone, forgetting MACs added by earlier scan passes.
                if (commConfig.CommunicationMode == CommunicationMode.Bluetooth)
                {
                    CreateClient();
                    _BlackBLEMacs.Clear();
                    foreach (var device in _UsingSolutionDevices)
                    {
                        if (device.CurrentCommunicationConfig != null && device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Bluetooth)
                        {
                            _BlackBLEMacs.Add(device.CurrentCommunicationConfig.BLEMacAddress);
                        }
                    }
                }
            }

            // Default mode lists every free serial port plus every USB device whose VID/PID is
            // listed for gauges.
            if (commConfig.CommunicationMode == CommunicationMode.Default)
            {
                string[] ports = SerialPort.GetPortNames();
                for (int i = 0; i < ports.Length; i++)
                {
                    // Ports held by solution devices are skipped; a port already listed keeps its
                    // existing candidate and the probe results stored on it.
                    if (slnSerialPorts.Contains(ports[i]) == true) continue;
                    var scaned = ScanedDeviceList.FirstOrDefault(dev =>
                    {
                        if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.SerialPort)) return false;
                        return dev.CommConfig.SerialPort.Equals(ports[i]);
                    }
);
                    if (scaned == null)
                    {
                        // New serial candidates reference commConfig's SerialPortConfig; Scan
                        // itself builds serial settings from commConfig's values.
                        scaned = new DigitalPressureGaugeScanedDevice()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.SerialPort,
                                SerialPortConfig = commConfig.SerialPortConfig,
                                SerialPort = ports[i]
                            }
                        };
                        ScanedDeviceList.Add(scaned);
                    }
                }
                // An enumeration failure is swallowed, so such a pass just yields fewer or no USB
                // candidates instead of stopping the scan.
                Dictionary<USBVidPid, List<DeviceProperties>> keyValues = new Dictionary<USBVidPid, List<DeviceProperties>>();
                try
                {
                    USBDevice.Find(DigitalPressureGuageVidPids, ref keyValues);
                }
                catch
                {
                }
                foreach (var values in keyValues.Values)
                {
                    foreach (var dp in values)
                    {
                        var scaned = ScanedDeviceList.FirstOrDefault(dev =>
                        {
                            if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Vid) || string.IsNullOrEmpty(dev.CommConfig.Pid)) return false;
                            // USB candidates are matched by physical location, so two identical
                            // gauges with the same VID/PID get separate entries.
                            return dev.CommConfig.Location.Equals(dp.DeviceLocation);
                        }
                        );
                        if (scaned == null)
                        {
                            scaned = new DigitalPressureGaugeScanedDevice()
                            {
                                CommConfig = new CommunicationConfiguration()
                                {
                                    CommunicationMode = CommunicationMode.USB,
                                    Vid = dp.VID.ToString("X4"),
                                    Pid = dp.PID.ToString("X4"),
                                    Location = dp.DeviceLocation,
                                }
                            };
                            ScanedDeviceList.Add(scaned);
                        }
                    }
                }
            }

            else if (commConfig.CommunicationMode == CommunicationMode.Network)
            {
                // One candidate per port of the inclusive window on the applied IP address, e.g.
                // 8000..8003 gives four; existing entries are recognised by port number alone, and
                // an EndPort below StartPort yields none.
                for (int i = StartPort; i <= EndPort; i++)
                {
                    var scaned = ScanedDeviceList.FirstOrDefault(dev =>
                    {
                        if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Port)) return false;
                        return dev.CommConfig.Port.Equals(i.ToString());
                    }
                        );
                    if (scaned == null)
                    {
                        scaned = new DigitalPressureGaugeScanedDevice()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = this.commConfig.CommunicationMode,
                                IPAddress = this.commConfig.IPAddress,
                                Port = i.ToString(),
                            }
                        };
                        ScanedDeviceList.Add(scaned);
                    }
                }
            }
            else if (commConfig.CommunicationMode == CommunicationMode.ZIGBEE)
            {
                // ZigBee mode lists USB-attached masters, not gauges; the gauges themselves come
                // from FindDPGW through each master.
                Dictionary<USBVidPid, List<DeviceProperties>> outlist = new Dictionary<USBVidPid, List<DeviceProperties>>();
                try
                {
                    USBDevice.Find(DigitalPressureGuageVidPids, ref outlist);
                }
                catch
                {
                }
                foreach (var values in outlist.Values)
                {
                    foreach (var dp in values)
                    {
                        var scaned = ZigBeeMasterList.FirstOrDefault(dev =>
                        {
                            if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Vid) || string.IsNullOrEmpty(dev.CommConfig.Pid)) return false;
                            return dev.CommConfig.Location.Equals(dp.DeviceLocation);
                        }
                        );
                        if (scaned == null)
                        {
                            scaned = new DigitalPressureGaugeScanedDevice()
                            {
                                CommConfig = new CommunicationConfiguration()
                                {
                                    CommunicationMode = this.commConfig.CommunicationMode,
                                    Vid = dp.VID.ToString("X4"),
                                    Pid = dp.PID.ToString("X4"),
                                    Location = dp.DeviceLocation,
                                }
                            };
                            ZigBeeMasterList.Add(scaned);
                        }
                    }
                }
                try
                {
                    // Walks backwards so RemoveAt does not shift unvisited masters. A master
                    // counts as closed when no enumerated device has its VID and PID (location is
                    // not compared); its slaves leave the grid and the slave list becomes a copy
                    // of what remains.
                    for (int i = ZigBeeMasterList.Count - 1; i >= 0; i--)//检查已关闭的master
                    {
                        bool closed = true;
                        foreach (var values in outlist.Values)
                        {
                            foreach (var dp in values)
                            {
                                if (dp.VID.ToString("X4").Equals(ZigBeeMasterList[i].CommConfig.Vid) && dp.PID.ToString("X4").Equals(ZigBeeMasterList[i].CommConfig.Pid))
                                {
                                    closed = false;
                                }
                            }
                        }
                        if (closed)
                        {
                            for (int j = ScanedDeviceList.Count - 1; j >= 0; j--)
                            {
                                if (ScanedDeviceList[j].CommConfig.Vid.Equals(ZigBeeMasterList[i].CommConfig.Vid) && ScanedDeviceList[j].CommConfig.Pid.Equals(ZigBeeMasterList[i].CommConfig.Pid)) ScanedDeviceList.RemoveAt(j);
                            }
                            ZigBeeScanedDeviceList = ScanedDeviceList.ToList();
                            ZigBeeMasterList.RemoveAt(i);
                        }
                    }
                }
                catch
                {

                }
            }
            else if (commConfig.CommunicationMode == CommunicationMode.Bluetooth)
            {
                // Bluetooth discovery calls ScanStation by reflection on the scanner from
                // CreateClient; the dongle variant takes its COM port as an extra first argument.
                MethodInfo mScan = _TypeObj.GetMethod("ScanStation");
                List<BLEStation> scanStations = new List<BLEStation>();
                try
                {
                    // The dongle is found as a USB device and its COM port is cut from the
                    // friendly name, e.g. "Adapter (COM5)" splits at '(' into "COM5)", and
                    // removing ')' leaves "COM5".
                    if (IsBLED)
                    {
                        List<DeviceProperties> dps = new List<DeviceProperties>();
                        USBDevice.Find(0x2458, 1, ref dps);
                        if (dps.Count > 0)
                        {
                            var fi = dps[0].FriendlyName.Split('(');
                            SelectedBLEDSerialPort = fi[1].Replace(")", "");
                        }
                        else
                        {
                            // Without a dongle the port falls back to COM1; the message appears
                            // only on rescans, not on every background pass.
                            if (rescanMode) ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                            SelectedBLEDSerialPort = "COM1";
                        }
                        scanStations = (mScan.Invoke(_Instance, new object[] { SelectedBLEDSerialPort, string.Empty, "2E19" }) as List<Selbera.Comm.Core.Data.BLEStation>);
                    }
                    else
                        scanStations = (mScan.Invoke(_Instance, new object[] { string.Empty, "2E19" }) as List<Selbera.Comm.Core.Data.BLEStation>);
                }
                catch (Exception)
                {
                }
                // A station is kept only when its MAC is not blacklisted, its signal is strong
                // enough, its PID is registered as a gauge and no candidate already has its MAC.
                foreach (var station in scanStations)
                {
                    if (_BlackBLEMacs.Contains(station.Mac) || station.RSSI < BLERSSIMIN)
                    {
                        continue;
                    }
                    bool compare = BLEConfigHelper.Instance.GetIsDigitalPressureGaugeByPid(station.Pid);
                    if (!ScanedDeviceList.Any(t => { return t.CommConfig.BLEMacAddress.Equals(station.Mac); }) && compare)
                    {
                        // For advertisement version 2 an extra identifier is read from the
                        // advertisement data; Scan combines it with the PID to recognise an
                        // adapter.
                        this.ScanedDeviceList.Add(new DigitalPressureGaugeScanedDevice()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = this.commConfig.CommunicationMode,
                                BLEMacAddress = station.Mac,
                                IsBLEDevice = IsBLED,
                                BLEDSerialPort = SelectedBLEDSerialPort,
                                Vid = station.Vid,
                                Pid = station.Pid,
                                Mid = station.AdvVersion.Equals(2) ? station.Advertisement[255][4].ToString() : string.Empty,
                                AdvVersion = station.AdvVersion
                            }
                        });
                    }
                }
                SequencingService.SetCollectionSequence(ScanedDeviceList);
                if (rescanMode && ScanedDeviceList.Count > 0) SelectedScanedDevice = ScanedDeviceList[0];
            }
            // Numbers candidates for display and, on rescan, selects the first so the edit
            // commands have a target.
            SequencingService.SetCollectionSequence(ScanedDeviceList);
            if (rescanMode && ScanedDeviceList.Count > 0) SelectedScanedDevice = ScanedDeviceList[0];
        }
        #endregion

        /// <summary>
        /// Loads one of two BLE scanner assemblies from the application folder, chosen by IsBLED,
        /// and creates its entry type. The previous scanner is disposed first; a failing
        /// constructor is swallowed and leaves _Instance null.
        /// </summary>
        private void CreateClient()
        {
            DisposeClient();
            string assemblyPath = null;
            string assemblyEntry = null;
            if (!IsBLED)
            {
                assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Selbera.IO.Win10BLE.dll";
                assemblyEntry = "Selbera.IO.Win10BLE.WindowsBLEScanner";
            }
            else
            {
                assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Selbera.IO.BLE11x.dll";
                assemblyEntry = "Selbera.IO.BLE11x.BLE11xCommClient";
            }
            // Assembly.LoadFrom throws when the file is missing, so the check below only guards
            // against GetType returning null.
            Assembly entryAssembly = Assembly.LoadFrom(assemblyPath);
            _TypeObj = entryAssembly.GetType(assemblyEntry);
            if (entryAssembly != null && _TypeObj != null)
            {
                try
                {
                    _Instance = Activator.CreateInstance(_TypeObj);
                }
                catch { }
            }
        }

        /// <summary>
        /// Disposes the scanner only when it implements ICommClient, then drops the reference and
        /// forces a garbage collection.
        /// </summary>
        private void DisposeClient()
        {
            if (_Instance != null && _Instance is ICommClient)
            {
                ICommClient clt = _Instance as ICommClient;
                clt.Dispose();
            }
            _Instance = null;
            GC.Collect();
        }

        #region ApplySettingsCommandHandle
        /// <summary>
        /// Copies panel values into commConfig, overwrites the settings file with its XML, reloads
        /// the VID/PID list for the new mode, closes the panel and rescans; it also creates
        /// commConfig on first use, which the constructor relies on.
        /// </summary>
        private void ApplySettings()
        {
            if (commConfig == null) commConfig = new CommunicationConfiguration();
            commConfig.CommunicationMode = this.SelectedCommunicationMode;
            commConfig.SerialPortConfig = this.SerialPortConfig;
            commConfig.IPAddress = this.IPAddress;
            commConfig.ScanStartPort = this.StartPort;
            commConfig.ScanEndPort = this.EndPort;
            commConfig.ChannelNumber = this.ChannelNumber;
            commConfig.IsBLEDevice = this.IsBLED;
            string channelConfigInfo = commConfig.BuildXML();

            // FileMode.Create truncates an existing file, so it holds only the latest settings.
            using (FileStream fstream = new FileStream(Cal2FileSystem.Instance.DigitalPressureGuageScanConfigFile, FileMode.Create))
            {
                StreamWriter writer = new StreamWriter(fstream);
                writer.Write(channelConfigInfo);
                // The writer is not disposed, so Flush is what moves its buffered text into the
                // stream before the using block closes it.
                writer.Flush();
            }

            this.DigitalPressureGuageVidPids = this.GetVidAndPid(this.SelectedCommunicationMode);
            this.IsOpenSettingsPanel = false;
            // The rescan removes candidates of the previous mode from the grid and seeds those of
            // the new one.
            InitScanChannels(true);
        }
        #endregion

        #region CancelSettingsCommandHandle
        /// <summary>
        /// Closes the panel and forgets a channel change; edited panel values stay visible but
        /// commConfig and the file are untouched.
        /// </summary>
        private void CancelSettings()
        {
            this.IsOpenSettingsPanel = false;
            this._IsChannelNumberChanged = false;
        }
        #endregion

        #region SettingCommandHandle
        /// <summary>
        /// Resetting the flag on every toggle means only a channel change made while the panel is
        /// open counts at the next ApplySettings.
        /// </summary>
        private void Settings()
        {
            this.IsOpenSettingsPanel = !this.IsOpenSettingsPanel;
            if (_IsChannelNumberChanged) _IsChannelNumberChanged = false;
        }
        #endregion

        #region ConfirmCommandHandle
        /// <summary>
        /// Outside station mode, collects every checked, successfully probed candidate into
        /// AvailableList. Missing UUT, range, accuracy or resolution, or a profile range that
        /// differs, stops with an offer to edit; differing ranges between devices stop with a
        /// warning; none at all shows an info message. Station mode skips every check.
        /// </summary>
        private void Confirm()
        {
            if (!IsStationMode)
            {
                _AvailableList = new ObservableCollection<DigitalPressureGaugeScanedDevice>();
                string currPressure = "";
                foreach (DigitalPressureGaugeScanedDevice device in this.ScanedDeviceList)
                {
                    // Unprobed or unchecked candidates are ignored rather than rejected.
                    if (device.DeviceInfo != null && device.DeviceInfo.CommInstance != null && device.UUTInfo != null && device.IsChecked)
                    {
                        var ds = device.UUTInfo as DigitalPressureGaugeInfo;
                        // The profile range is compared only when the info carries a pressure
                        // profile; otherwise that test is skipped.
                        var pressureProfile = ds.DUTProfile as PressureCalibrationProfile;
                        //规格不完整，或量程与使用中的不一致
                        if (ds.UUT == null || ds.Range == null || ds.Range.IsEmpty() || string.IsNullOrEmpty(ds.AccuracyStr) || string.IsNullOrEmpty(ds.ResolutionStr) || (pressureProfile != null && pressureProfile.Range != ds.Range))
                        {
                            string msg = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                            string msgbox = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_FILLUUTINFORMATIONFIRST");
                            ACalMessageBoxButton btnYes = new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_EDIT"), ClickResult = System.Windows.MessageBoxResult.Yes };
                            ACalMessageBoxButton btnCancel = new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_CANCEL"), ClickResult = System.Windows.MessageBoxResult.No };
                            List<ACalMessageBoxButton> btns = new List<ACalMessageBoxButton>() { btnYes, btnCancel };

                            // Either answer ends Confirm; choosing edit selects the candidate and
                            // opens the editor, and the user must confirm again afterwards.
                            System.Windows.MessageBoxResult result = ACalMessageBox.ShowQuestion(msg, msgbox, btns, System.Windows.MessageBoxResult.Cancel, 0);
                            if (result == System.Windows.MessageBoxResult.Yes)
                            {
                                SelectedScanedDevice = device;
                                EditUUT();
                                return;
                            }
                            return;
                        }

                        // Ranges are compared by their string form against the first accepted
                        // device: with three checked gauges, the first sets the reference, and a
                        // third that differs aborts even though the second was accepted.
                        if (currPressure == "")
                        {
                            currPressure = ds.Range.ToString();
                        }
                        else if (currPressure != ds.Range.ToString())
                        {
                            ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR"));
                            return;
                        }
                        _AvailableList.Add(device);
                    }
                }
                if (_AvailableList.Count == 0)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING"));
                    return;
                }
            }
            // Set before closing so OnClosingWindow, triggered by the close request, does not
            // abort again and raise a second close.
            userCloseFlag = true;
            try
            {
                // Thread.Abort throws ThreadAbortException inside Scan; probe delegates already
                // running on pool threads are not stopped by it.
                scanThread.Abort();
            }
            catch { }
            // true marks a confirmed selection; Cancel and window closing raise false.
            this.RaiseCloseRequest(true);
        }
        #endregion

        #region CancelCommandHandle
        private bool userCloseFlag = false;
        /// <summary>
        /// Marks the close as user-initiated, stops the scan thread and closes without a result.
        /// </summary>
        private void Cancel()
        {
            userCloseFlag = true;
            Abort();
            this.RaiseCloseRequest(false);
        }
        /// <summary>
        /// Handles closing through the window itself; after Confirm or Cancel the flag is set and
        /// nothing happens. Otherwise the close is allowed, the scan stopped and a negative result
        /// raised.
        /// </summary>
        private void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                Abort();
                this.RaiseCloseRequest(false);
            }
        }
        /// <summary>
        /// 治具勾选设备
        /// </summary>
        /// <param name="device"></param>
        private void CheckedScanedDevice(DigitalPressureGaugeScanedDevice device)
        {
            // Only multi-device station mode assigns a free station to a newly checked device.
            if (IsStationMode && !IsSingleSelect)
            {
                //自动指定工位名
                AutoAssignedStation(device);
            }
        }
        /// <summary>
        /// 治具取消设备选择
        /// </summary>
        /// <param name="device"></param>
        private void UncheckedScanedDevice(DigitalPressureGaugeScanedDevice device)
        {
            // Unchecking frees the station so AutoAssignedStation can give it to another device.
            if (IsStationMode && !IsSingleSelect && device != null)
            {
                //清理工位名
                device.StationName = null;
            }
        }
        /// <summary>
        /// 当设备工位名称变更
        /// </summary>
        /// <param name="device"></param>
        private void ScanedDeviceStationNameChanged(DigitalPressureGaugeScanedDevice device)
        {
            // Keeps station names unique: the other device holding the newly chosen name loses it,
            // e.g. choosing "S2" here clears "S2" on whichever device had it.
            if (IsStationMode && !IsSingleSelect && device?.StationName != null)
            {
                //如果工位已指定，则清除其它设备的同名工位记录
                var originalDevice = ScanedDeviceList.Where(t => t != device && !string.IsNullOrEmpty(t.StationName)).FirstOrDefault(s => s.StationName == device.StationName);
                if (originalDevice != null)
                {
                    originalDevice.StationName = null;
                }
            }
        }

        /// <summary>
        /// Gives a device without a station the first entry of Stations not held by another
        /// candidate, e.g. Stations A, B, C with A and C taken gives B; with all taken it stays
        /// null, and a device that already has a name keeps it.
        /// </summary>
        private void AutoAssignedStation(DigitalPressureGaugeScanedDevice scanedDevice)
        {
            if (scanedDevice != null && string.IsNullOrEmpty(scanedDevice.StationName))
            {
                var usedStations = ScanedDeviceList.Where(t => t != scanedDevice && !string.IsNullOrEmpty(t.StationName)).Select(t => t.StationName);
                scanedDevice.StationName = Stations.Where(t => !usedStations.Contains(t))
                                                 .FirstOrDefault();
            }
        }

        /// <summary>
        /// Aborts the scan thread when one exists; any failure from aborting is ignored.
        /// </summary>
        private void Abort()
        {
            if (scanThread != null)
            {
                try
                {
                    scanThread.Abort();
                }
                catch { }
            }

        }
        #endregion

        #endregion

        #region private methods
        /// <summary>
        /// Callback of each ZigBee master probe, marshalled to the UI thread. The async state is
        /// the Func&lt;int&gt; itself, so EndInvoke returns FindDPGW's result: the channel on
        /// success, 0 on failure; 0 leaves all lists untouched.
        /// </summary>
        private void FindCompleted(System.IAsyncResult iar)
        {
            if (iar == null) return;
            base.DispatcherInvoke(() =>
            {
                // If the applied mode is no longer ZigBee when a master probe ends, every list is
                // cleared instead of merging stale slaves.
                if (commConfig.CommunicationMode != CommunicationMode.ZIGBEE)
                {
                    //退出扫描
                    ScanedDeviceList.Clear();
                    ZigBeeScanedDeviceList.Clear();
                    ZigBeeMasterList.Clear();
                }
                else
                {
                    // FindDPGW catches its own exceptions and returns 0, so EndInvoke yields a
                    // value here.
                    int channel = (iar.AsyncState as Func<int>).EndInvoke(iar);
                    if (channel != 0)
                    {
                        // When the master reports the configured channel, slaves on that channel
                        // are merged into the grid; a slave on any other channel clears all lists
                        // so later passes rebuild them.
                        if (channel == ChannelNumber)
                        {
                            for (int i = 0; i < ZigBeeScanedDeviceList.Count; i++)
                            {
                                if (ZigBeeScanedDeviceList[i].CommConfig.ChannelNumber == ChannelNumber)
                                {
                                    if (!ScanedDeviceList.Contains(ZigBeeScanedDeviceList[i]))
                                    {
                                        ScanedDeviceList.Add(ZigBeeScanedDeviceList[i]);
                                    }
                                }
                                else
                                {
                                    ScanedDeviceList.Clear();
                                    ZigBeeScanedDeviceList.Clear();
                                    ZigBeeMasterList.Clear();
                                    return;
                                }
                            }
                            // Grid entries no longer in the slave list are removed, dropping
                            // slaves that FindDPGW pruned.
                            for (int i = 0; i < ScanedDeviceList.Count; i++)
                            {
                                if (!ZigBeeScanedDeviceList.Contains(ScanedDeviceList[i])) ScanedDeviceList.RemoveAt(i);
                            }
                        }
                        else
                        {
                            // A channel other than the configured one discards all ZigBee results.
                            ScanedDeviceList.Clear();
                            ZigBeeScanedDeviceList.Clear();
                            ZigBeeMasterList.Clear();
                        }
                        //分配测试站点
                        if (IsStationMode && !IsSingleSelect && ScanedDeviceList?.Count > 0)
                        {
                            // Merged slaves receive free station names in multi-device station
                            // mode.
                            foreach (var deviceVM in ScanedDeviceList)
                            {
                                AutoAssignedStation(deviceVM);
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// 扫描设备
        /// </summary>
        private void Scan()
        {
            // Runs forever on the background thread: loads user script devices once, then each
            // pass re-seeds candidates, starts one probe per candidate or ZigBee master, polls
            // every 50 ms until all finish, updates ScanMessage and sleeps 500 ms; errors are
            // logged and only Thread.Abort ends it.
            var userDevices = DeviceDAO.GetUserDevices(deviceType);
            if (userDevices != null && userDevices.Count > 0)
            {
                // Script files are loaded once per dialog, before the loop, rather than on every
                // pass.
                ScriptHelper.PreloadUserDeviceScriptFile(userDevices);
            }
            while (true)
            {
                // InitScanChannels changes bound collections, so it runs on the UI thread;
                // non-rescan mode keeps results stored on existing candidates.
                DispatcherInvoke(() =>
                {
                    InitScanChannels(false);
                });
                try
                {
                    List<IAsyncResult> tasks = new List<IAsyncResult>();
                    List<CommSettings> cfgs = new List<CommSettings>();
                    if (commConfig.CommunicationMode == CommunicationMode.ZIGBEE)
                    {
                        // Each master gets a HID probe; the slave list is passed by reference so
                        // all masters fill one shared list, and FindCompleted merges the results.
                        for (int i = 0; i < ZigBeeMasterList.Count; i++)
                        {
                            CommSettings setting = null;
                            ushort vid;
                            // TryParse failure leaves 0, so an unparsable hex string becomes VID
                            // or PID 0.
                            ushort.TryParse(ZigBeeMasterList[i].CommConfig.Vid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid);
                            ushort pid;
                            ushort.TryParse(ZigBeeMasterList[i].CommConfig.Pid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid);
                            setting = new HidCommSettings(vid, pid);
                            cfgs.Add(setting);
                            FindUsablePort fp = new FindUsablePort(ZigBeeMasterList[i], setting, _UUTProfile, ZigBeeScanedDeviceList, ChannelNumber, IsSupportScanAtmModule);
                            fp.ScanningUserDevices = ScriptHelper.FilterUserDevices(userDevices, CommunicationMode.ZIGBEE);
                            //无线模式下，每一个master只需要扫描一组协议就可以找到所有网内的slave设备
                            var fn = new Func<int>(fp.FindDPGW);
                            // The delegate itself is passed as async state so FindCompleted can
                            // call EndInvoke on it; BeginInvoke runs FindDPGW on a pool thread.
                            var task = fn.BeginInvoke(FindCompleted, fn);
                            tasks.Add(task);
                        }
                    }
                    else
                    {
                        // run asynchronously 
                        for (int i = 0; i < ScanedDeviceList.Count; i++)
                        {
                            // Transport settings come from each candidate's own mode: serial uses
                            // the applied serial parameters, network the candidate's IP and port,
                            // USB its VID/PID and location, Bluetooth its MAC and GATT UUIDs.
                            DigitalPressureGaugeScanedDevice scanedDevice = ScanedDeviceList[i];

                            //筛选出当前匹配通讯方式的Script设备
                            IEnumerable<ConfigurableDevice> scanningUserDevices = null;
                            CommSettings setting = null;
                            if (scanedDevice.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
                            {
                                setting = new SerialPortCommSettings(scanedDevice.CommConfig.SerialPort, commConfig.SerialPortConfig.Baudrate, commConfig.SerialPortConfig.DataBits,
                                    commConfig.SerialPortConfig.StopBits, commConfig.SerialPortConfig.Parity);

                                scanningUserDevices = GetUserDevices(userDevices, CommunicationMode.SerialPort);
                            }
                            else if (scanedDevice.CommConfig.CommunicationMode == CommunicationMode.Network)
                            {
                                // IPAddress.Parse and int.Parse throw on a bad address or port,
                                // which ends the pass through the outer catch.
                                setting = new SocketCommSettings(System.Net.IPAddress.Parse(scanedDevice.CommConfig.IPAddress), int.Parse(scanedDevice.CommConfig.Port), true);

                                scanningUserDevices = ScriptHelper.FilterUserDevices(userDevices, CommunicationMode.Network);
                            }
                            else if (scanedDevice.CommConfig.CommunicationMode == CommunicationMode.USB)
                            {
                                ushort vid;
                                ushort.TryParse(scanedDevice.CommConfig.Vid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid);
                                ushort pid;
                                ushort.TryParse(scanedDevice.CommConfig.Pid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid);
                                setting = new UsbCommSettings(vid, pid, scanedDevice.CommConfig.Location);
                                scanningUserDevices = ScriptHelper.FilterUserDevices(userDevices, CommunicationMode.USB);
                            }
                            else if (scanedDevice.CommConfig.CommunicationMode == CommunicationMode.Bluetooth)
                            {
                                // An adapter is recognised by one fixed PID together with Mid "0"
                                // and uses fixed UUIDs; every other device looks its UUIDs up by
                                // PID.
                                bool IsAdapter = scanedDevice.CommConfig.Pid.Equals("02F9") && !string.IsNullOrEmpty(scanedDevice.CommConfig.Mid) && scanedDevice.CommConfig.Mid.Equals("0");
                                string serviceUUID = "";
                                string characterUUID = "";
                                string writeCharacterUUID = "";
                                serviceUUID = IsAdapter ? "0000A002-0000-1000-8000-00805F9B34FB" : BLEConfigHelper.Instance.GetAttributesStrByPid(scanedDevice.CommConfig.Pid, "ServiceUuid");
                                characterUUID = IsAdapter ? "0000C305-0000-1000-8000-00805F9B34FB" : BLEConfigHelper.Instance.GetAttributesStrByPid(scanedDevice.CommConfig.Pid, "CharacteristicUuid");
                                writeCharacterUUID = IsAdapter ? "0000C304-0000-1000-8000-00805F9B34FB" : BLEConfigHelper.Instance.GetAttributesStrByPid(scanedDevice.CommConfig.Pid, "WriteCharacteristicUuid");
                                if (scanedDevice.CommConfig.IsBLEDevice)
                                {
                                    // The MAC text loses its colons and is read as hex, e.g.
                                    // "AA:BB:CC:DD:EE:FF" gives 0xAABBCCDDEEFF.
                                    setting = new BLEDCommSettings(
                                        this.SelectedBLEDSerialPort,
                                        UInt64.Parse(scanedDevice.CommConfig.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                                        serviceUUID,
                                        characterUUID, writeCharacterUUID, scanedDevice.CommConfig.AdvVersion);
                                }
                                else
                                {
                                    setting = new BLECommSettings(
                                        UInt64.Parse(scanedDevice.CommConfig.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                                        serviceUUID,
                                        characterUUID, writeCharacterUUID, scanedDevice.CommConfig.AdvVersion);
                                }
                                scanningUserDevices = ScriptHelper.FilterUserDevices(userDevices, CommunicationMode.Bluetooth);
                            }
                            // The setting is added before the blacklist skip so cfgs[i] stays
                            // aligned with ScanedDeviceList[i], which the probe below indexes.
                            cfgs.Add(setting);
                            // Blacklisted MACs keep their candidate entry and its results but are
                            // not probed again.
                            if (scanedDevice.CommConfig.CommunicationMode == CommunicationMode.Bluetooth && _BlackBLEMacs.Any(t => { return t.Equals(scanedDevice.CommConfig.BLEMacAddress); }))
                            {
                                continue;
                            }

                            FindUsablePort fp = new FindUsablePort(scanedDevice, cfgs[i], _UUTProfile, IsSupportScanAtmModule);
                            fp.ScanningUserDevices = scanningUserDevices;
                            Action fn = new Action(fp.Find);
                            // No callback: the probe writes results into the candidate object, and
                            // the loop below only polls for completion.
                            var task = fn.BeginInvoke(null, null);
                            tasks.Add(task);
                        }
                    }
                    while (true)
                    {
                        // Polls every 50 ms; an empty task list counts as done on the first check.
                        Thread.Sleep(50);
                        int doneCount = 0;
                        foreach (var item in tasks)
                        {
                            if (item.IsCompleted) doneCount++;
                        }
                        // A candidate counts as found once it has a driver instance and UUT info;
                        // a Bluetooth device that reported modules is blacklisted so later passes
                        // do not reconnect to it.
                        if (doneCount == tasks.Count)
                        {
                            bool foundDevices = false;
                            foreach (var item in ScanedDeviceList)
                            {
                                if (item.DeviceInfo != null && item.DeviceInfo.CommInstance != null && item.UUTInfo != null)//找到设备
                                {
                                    if (item.ModuleIDList != null && item.ModuleIDList.Count > 0 && item.CommConfig.CommunicationMode == CommunicationMode.Bluetooth) //过滤蓝牙适配器
                                    {
                                        if (!_BlackBLEMacs.Any(t => { return t.Equals(item.CommConfig.BLEMacAddress); }))
                                            _BlackBLEMacs.Add(item.CommConfig.BLEMacAddress);
                                    }
                                    foundDevices = true;
                                }
                            }
                            if (foundDevices)
                            {
                                ScanMessage = string.Empty;
                            }
                            else
                            {
                                ScanMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING");
                            }
                            break;
                        }
                        else
                        {
                            if (commConfig.CommunicationMode == CommunicationMode.ZIGBEE)
                            {
                                for (int i = 0; i < ZigBeeMasterList.Count; i++)
                                {
                                    // While any master has not finished joining its network, a
                                    // progress message replaces the result message.
                                    if (!ZigBeeMasterList[i].IsSetWirelessMaster) ScanMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CREATEZIGBEENETWORK");
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any error in a pass, such as a bad network address, is logged and the loop
                    // continues after the pause.
                    Cal2Logger.Instance.Exception(ex);
                }
                // Pause between passes; together with the 50 ms polling it sets how often channels
                // are probed again.
                System.Threading.Thread.Sleep(500);
            }
        }
        /// <summary>
        /// 返回用户设备列表
        /// </summary>
        /// <param name="userDevices"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private IEnumerable<ConfigurableDevice> GetUserDevices(ObservableCollection<ConfigurableDevice> userDevices, CommunicationMode mode)
        {
            // Serial candidates get the whole user-device list, while the other modes go through
            // ScriptHelper.FilterUserDevices.
            return userDevices;
        }
        /// <summary>
        /// 重置已扫描设备，重新扫描
        /// </summary>
        private void Reset()
        {
            // Clears the message and rescans with the current settings; old candidates and their
            // probe results are dropped.
            ScanMessage = string.Empty;
            InitScanChannels(true);
        }
        /// <summary>
        /// 通过USB方式扫描设备
        /// </summary>
        /// <param name="cm"></param>
        /// <returns></returns>
        private List<USBVidPid> GetVidAndPid(CommunicationMode cm)
        {
            // Reads the USB device table and returns distinct VID/PID pairs of gauge entries whose
            // Mode matches: "USB" for Default, "ZigBee" for ZIGBEE. Other modes get null when the
            // file exists; a missing file yields an empty list.
            List<USBVidPid> vidpids = new List<USBVidPid>();
            if (File.Exists(Cal2FileSystem.Instance.DevicesUSBFile))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver the document loader does not fetch external DTDs or entities
                // referenced by the file.
                doc.XmlResolver = null;
                doc.Load(Cal2FileSystem.Instance.DevicesUSBFile);
                if (cm == CommunicationMode.Default)
                {
                    foreach (XmlNode node in doc.SelectSingleNode("USBConfig").ChildNodes)
                    {
                        // Every child node must carry IsDigitalPressureGauge and Mode attributes;
                        // a missing one makes .Value throw.
                        if (node.Attributes["IsDigitalPressureGauge"].Value == "1" && node.Attributes["Mode"].Value == "USB")
                        {
                            uint vid;
                            // The first two characters are dropped as a prefix, e.g. "0x1A2B"
                            // becomes "1A2B" and parses to 0x1A2B; a parse failure leaves 0.
                            uint.TryParse(node.Attributes["Vid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid);
                            uint pid;
                            uint.TryParse(node.Attributes["Pid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid);

                            // The cast to ushort keeps the low 16 bits; a pair listed in several
                            // entries is added once.
                            var vidpid = new Selbera.IO.USB.USBVidPid((ushort)vid, (ushort)pid);
                            if (!vidpids.Any(vp => vp.VID == vidpid.VID && vp.PID == vidpid.PID))
                            {
                                vidpids.Add(vidpid);
                            }
                        }
                    }
                }
                else if (cm == CommunicationMode.ZIGBEE)
                {
                    foreach (XmlNode node in doc.SelectSingleNode("USBConfig").ChildNodes)
                    {
                        if (node.Attributes["IsDigitalPressureGauge"].Value == "1" && node.Attributes["Mode"].Value == "ZigBee")
                        {
                            uint vid;
                            uint.TryParse(node.Attributes["Vid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid);
                            uint pid;
                            uint.TryParse(node.Attributes["Pid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid);

                            var vidpid = new Selbera.IO.USB.USBVidPid((ushort)vid, (ushort)pid);
                            if (!vidpids.Any(vp => vp.VID == vidpid.VID && vp.PID == vidpid.PID))
                            {
                                vidpids.Add(vidpid);
                            }
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            return vidpids;
        }
        #endregion


        /// <summary>
        /// 扫描匹配设备与模块的类
        /// <para>包含了CST2005,SELVENO2008,P26,P25,DPG,CDP,PPI,MPC等设备的扫描校验</para>
        /// </summary>
        class FindUsablePort
        {
            /// <summary>
            /// Candidate this probe fills in; results are written directly onto it.
            /// </summary>
            internal DigitalPressureGaugeScanedDevice Device;
            internal CommSettings Settings;
            /// <summary>
            /// Probe connection used only for identification; it is closed before a real driver
            /// opens the same channel.
            /// </summary>
            private BaseDevice client;
            private UUTConfiguration _UUTProfile;
            /// <summary>
            /// Script devices tried first by ScanUserDevices; null or empty skips that step.
            /// </summary>
            public IEnumerable<ConfigurableDevice> ScanningUserDevices;
            /// <summary>
            /// Driver type name in "Type, Assembly" form, set from the reply and loaded with
            /// Type.GetType; empty or null means no match yet.
            /// </summary>
            internal string AssemblyEntry;
            internal List<DigitalPressureGaugeScanedDevice> DPGWScanedDeviceList;
            /// <summary>
            /// Factory numbers seen in the current FindDPGW pass; slaves of this master missing
            /// from it are pruned.
            /// </summary>
            internal List<string> deviceNoList;
            internal int ChannelNumber;
            internal bool IsSupportScanAtmModule;
            /// <summary>
            /// Serialises Execute calls on the probe client.
            /// </summary>
            private object _lock = new object();

            /// <summary>
            /// One retry 200 ms apart, so a silent channel fails quickly.
            /// </summary>
            internal FindUsablePort(DigitalPressureGaugeScanedDevice device, CommSettings settings, bool isSupportScanAtmModule)
            {
                this.Device = device;
                this.Settings = settings;
                AssemblyEntry = "";
                IsSupportScanAtmModule = isSupportScanAtmModule;
                this.client = new ConSTBaseDevice(this.Settings);
                client.RetryCount = 1;
                client.RetryTimeSpan = 200;
            }
            internal FindUsablePort(DigitalPressureGaugeScanedDevice device, CommSettings settings, UUTConfiguration uutProfile, bool isSupportScanAtmModule)
            {
                this._UUTProfile = uutProfile;
                this.Device = device;
                this.Settings = settings;
                AssemblyEntry = "";
                IsSupportScanAtmModule = isSupportScanAtmModule;
                this.client = new ConSTBaseDevice(this.Settings);
                client.RetryCount = 1;
                client.RetryTimeSpan = 200;
                // Text-based TDAP links get tight timeouts, a single try and newline as the frame
                // end.
                if (settings.WorkMode == CommMode.TDAP || settings.WorkMode == CommMode.TDAPD)
                {
                    client.Policy.ReceiveIdleTimeOut = 500;
                    client.Policy.RequestTimeOut = 1000;
                    client.Policy.TryCount = 1;
                    client.Policy.Eof = new char[] { '\n' };
                }
            }

            #region 扫描设备
            /// <summary>
            /// 通过版本信息匹配设备型号并读取设备信息
            /// </summary>
            internal void Find()
            {
                // Order: user script devices, the ConST OVER query, SCPI *IDN? as fallback,
                // substring checks on the upper-case reply, further ConST queries, then two legacy
                // probes. The first step that finds a driver reads the device and returns; if none
                // does, the candidate is cleared.
                try
                {
                    // A channel that cannot be opened is skipped and stays unidentified until a
                    // later pass.
                    if (!client.Open()) return;
                    // Some hosts need a pause after opening; the wait is stored on the candidate
                    // when such a host is recognised, so it applies from the next pass.
                    if (Device?.IsWaitOpen ?? false)
                    {
                        System.Threading.Thread.Sleep(Device.WaitTime);
                    }
                    // User script devices get the first try; a match has already stored its info,
                    // so nothing else is probed.
                    if (string.IsNullOrEmpty(AssemblyEntry))
                    {
                        ScanUserDevices();
                        if (!string.IsNullOrEmpty(AssemblyEntry)) return;
                    }
                    // An error or empty ConST reply falls back to SCPI identification.
                    string overInfo = GetDataWithConSTCommand("OVER");
                    if (overInfo.Contains("ERROR") || string.IsNullOrEmpty(overInfo))
                    {
                        overInfo = GetDataWithSCPICommand("*IDN?");
                    }
                    // This match reads the host at once and returns.
                    if (overInfo.Contains("CUS01A"))
                    {
                        AssemblyEntry = "Cal2.Device.CUS01A.CUS01ADevice, Cal2.Device.CUS01A";
                        RefectionDevice(255, null);
                        return;
                    }
                    // The next checks are independent ifs, so when a reply contains tokens of
                    // several, the last matching assignment wins, and the else-if chain after them
                    // can override it again.
                    if (overInfo.Contains("CONST211"))
                    {
                        AssemblyEntry = "Cal2.Device.Telveria681.Telveria681, Cal2.Device.Telveria681";
                    }
                    if (overInfo.Contains("DPG V") || overInfo.Contains("CONST221"))
                    {
                        AssemblyEntry = "Cal2.Device.Solroro.Solroro, Cal2.Device.Solroro";
                    }
                    if (overInfo.Contains("DPG V3") || overInfo.Contains("DPGA V3"))
                    {
                        AssemblyEntry = "Cal2.Device.P26.ConST211A, Cal2.Device.P26";
                    }
                    else if (overInfo.Contains("DPG V4"))
                    {
                        AssemblyEntry = "Cal2.Device.P26.ConST218A, Cal2.Device.P26";
                        // A second SCPI query refines the model within this family; its tokens
                        // replace the entry chosen just before.
                        overInfo = GetDataWithSCPICommand("*IDN?");
                        if (overInfo.Contains("P26B")) AssemblyEntry = "Cal2.Device.P26.ConST210, Cal2.Device.P26";
                        if (overInfo.Contains("P26D")) AssemblyEntry = "Cal2.Device.P26.ConST218P, Cal2.Device.P26";
                    }
                    else if (overInfo.Contains("PGC-HOST"))
                    {
                        // A feature flag read over SCPI picks between two drivers; any '1' in the
                        // reply counts as enabled.
                        string feature = GetDataWithSCPICommand("DIAGnostic:FEATures:ENABle? 3");
                        bool isEnabled = feature.Contains("1");
                        if (isEnabled)
                        {
                            AssemblyEntry = "Cal2.Device.PGC2.PGC2Device, Cal2.Device.PGC2";
                        }
                        else
                        {
                            AssemblyEntry = "Cal2.Device.PGC2.PGC2Device_S, Cal2.Device.PGC2";
                        }
                        // The wait settings take effect on this candidate's next Find, since the
                        // channel is already open now.
                        this.Device.IsWaitOpen = true;
                        this.Device.WaitTime = 5000;
                    }
                    else if (overInfo.Contains("CONST273"))
                    {
                        AssemblyEntry = "Cal2.Device.Syredex.Syredex, Cal2.Device.Syredex";
                    }
                    else if (overInfo.Contains("DPG1"))
                    {
                        AssemblyEntry = "Cal2.Device.Telveria680.Telveria680, Cal2.Device.Telveria680";
                    }
                    else if (overInfo.Contains("DPGM"))
                    {
                        AssemblyEntry = "Cal2.Device.Telveria681.Telveria681, Cal2.Device.Telveria681";
                    }
                    else if (overInfo.Contains("DPS-EX") || overInfo.Contains("DS"))
                    {
                        AssemblyEntry = "Cal2.Device.Solvivia.DPSEXDevice, Cal2.Device.Solvivia";
                    }
                    else if (overInfo.Contains("PMK2005") || overInfo.Contains("CDP"))
                    {
                        AssemblyEntry = "Cal2.Device.Solvivia.CDPDevice, Cal2.Device.Solvivia";
                    }
                    else if (overInfo.Contains("SELVENO2003"))
                    {
                        AssemblyEntry = "Cal2.Device.SELVENO2003.SELVENO2003, Cal2.Device.SELVENO2003";
                    }
                    // Single-device matches read the host itself at address 255.
                    if (!string.IsNullOrEmpty(AssemblyEntry))
                    {
                        RefectionDevice(255, null);
                        return;
                    }
                    // Hosts with pluggable modules are read module by module through the
                    // Scan*Module methods, each querying fixed addresses.
                    if (overInfo.Contains("DPC-HOST"))
                    {
                        ScanDPCModule();
                        return;
                    }
                    if (overInfo.Contains("DPC-EX") || overInfo.Contains("PTR-EX") || overInfo.Contains("PGC-EX"))
                    {
                        ScanDPCModule();
                        return;
                    }
                    if (overInfo.Contains("DPC"))
                    {
                        ScanDPCModule();
                        return;
                    }
                    if (overInfo.Contains("APC2"))
                    {
                        ScanAPC2Module();
                        return;
                    }
                    if (overInfo.Contains("APC"))
                    {
                        ScanAPCModule();
                        return;
                    }
                    // Within this family a token selects the module layout, and otherwise the
                    // controller firmware version decides which addresses are read.
                    if (overInfo.Contains("MPC"))
                    {
                        if (overInfo.Contains("P25"))
                        {
                            ScanP25Module(overInfo);
                            return;
                        }
                        // The host factory number is read only once per candidate and kept for all
                        // its modules.
                        if (string.IsNullOrEmpty(this.Device.HostDeviceFactoryNo)) this.Device.HostDeviceFactoryNo = GetDataWithSCPICommand("DIAGnostic:IDN?");
                        string firmwareVer = GetDataWithSCPICommand("SYSTem:VERSion? \"CONTroller:FIRMware\"");
                        SetModulePolicy();
                        if (firmwareVer.Contains("IPLD"))
                        {
                            FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_HIGHPRESSUREMODULE"));
                            FindHostRelayDevice(130, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_LOWPRESSUREMODULE"));
                        }
                        else if (firmwareVer.Contains("MPC-SBMH"))
                        {
                            FindHostRelayDevice(130, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE"));
                        }
                        else
                        {
                            FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_INTERNALMODULE"));
                            FindHostRelayDevice(130, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE"));
                        }
                        FindHostRelayDevice(133, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_ATMOSPHEREMODULE"));
                        return;
                    }
                    if (overInfo.Contains("HPC"))
                    {
                        if (string.IsNullOrEmpty(this.Device.HostDeviceFactoryNo)) this.Device.HostDeviceFactoryNo = GetDataWithSCPICommand("DIAGnostic:IDN?").Split(',')[0].Replace("'", "").Trim();
                        SetModulePolicy();
                        FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_INTERNALMODULE"));
                        FindHostRelayDevice(130, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE") + "A");
                        FindHostRelayDevice(131, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE") + "B");
                        return;
                    }
                    if (overInfo.Contains("PPI"))
                    {
                        ScanPPIModule();
                        return;
                    }
                    // Further ConST queries catch hosts whose first reply held no known token.
                    if (string.IsNullOrEmpty(AssemblyEntry))
                    {
                        if (GetDataWithConSTCommand("OVERSION").Contains("DPC"))
                        {
                            ScanDPCModule();
                            return;
                        }
                    }
                    if (string.IsNullOrEmpty(AssemblyEntry))
                    {
                        if (GetDataWithConSTCommand("OSOFTVER").Contains("APC"))
                        {
                            ScanAPCModule();
                            return;
                        }
                    }
                    // Last resort: two legacy protocols, each setting AssemblyEntry only on a
                    // match.
                    if (string.IsNullOrEmpty(AssemblyEntry))
                    {
                        ScanSELVENO2008();
                        if (!string.IsNullOrEmpty(AssemblyEntry))
                        {
                            RefectionDevice(255, null);
                            return;
                        }
                    }
                    if (string.IsNullOrEmpty(AssemblyEntry))
                    {
                        ScanSELVENO2005();
                        if (!string.IsNullOrEmpty(AssemblyEntry))
                        {
                            RefectionDevice(255, null);
                            return;
                        }
                    }
                    // Nothing matched: results of earlier passes are cleared so a removed or
                    // replaced device loses its stale info.
                    if (string.IsNullOrEmpty(AssemblyEntry))
                    {
                        //未匹配到设备，清除设备信息
                        this.Device.UUTInfo = null;
                        this.Device.IsChecked = false;
                        this.Device.UUTInfoList.Clear();
                        this.Device.HostDeviceFactoryNo = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Closing is attempted in every case; RefectionDevice or ScanUserDevices may
                    // already have closed it, so errors are ignored.
                    try
                    {
                        client.Close();
                    }
                    catch { }
                }
            }
            #endregion

            #region 扫描无线领航者
            /// <summary>
            /// ZigBee master probe: shares the caller's slave list and starts with an empty set of
            /// seen factory numbers.
            /// </summary>
            internal FindUsablePort(DigitalPressureGaugeScanedDevice device, CommSettings settings, UUTConfiguration uutProfile, List<DigitalPressureGaugeScanedDevice> scanedDeviceList, int channelNum, bool isSupportScanAtmModule)
                : this(device, settings, uutProfile, isSupportScanAtmModule)
            {
                this.deviceNoList = new List<string>();
                this.DPGWScanedDeviceList = scanedDeviceList;
                this.ChannelNumber = channelNum;
            }
            /// <summary>
            /// Probes one ZigBee master. The first call sets the channel, waits for the network to
            /// join, enables MAC and polls the device list; later calls only refresh the list. Each
            /// slave becomes an entry in the shared list unless its factory number is already
            /// there, then stale slaves are pruned. Returns ChannelNumber on success and 0 on any
            /// failure.
            /// </summary>
            internal int FindDPGW()
            {
                try
                {
                    AssemblyEntry = "Cal2.Device.GalneTor.GalneTor, Cal2.Device.GalneTor";

                    // Masters always use this one driver type, so no identification step is
                    // needed.
                    Type type = Type.GetType(AssemblyEntry);
                    ISolutionDevice isd = Activator.CreateInstance(type) as ISolutionDevice;
                    if (isd != null)
                    {
                        using (isd)
                        {
                            isd.InitializeCommunication(Device.CommConfig);
                            isd.Open();
                            Selbera.Comm.Devices.DPGW_Wireless commInstance = isd.DeviceCommInstance as Selbera.Comm.Devices.DPGW_Wireless;
                            //入网
                            Selbera.Comm.Devices.iResponse<int> res = new Selbera.Comm.Devices.iResponse<int>();
                            if (!Device.IsSetWirelessMaster)
                            {
                                var rt = commInstance.SetChannel(ChannelNumber);
                                if (!rt.IsCorrect)
                                {
                                    Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetChannel()\r\n" + rt.GetContent(true, true)));
                                    return 0;
                                }
                                //判断是否入网
                                bool hasJoined = false;
                                // Transitional states are polled every 50 ms with no time limit;
                                // any state other than these and JOINED aborts with 0.
                                while (!hasJoined)
                                {
                                    Selbera.Comm.Data.DPGW.NetworkState nstate = commInstance.GetNetworkState().Result;
                                    switch (nstate)
                                    {
                                        case Selbera.Comm.Data.DPGW.NetworkState.JOINING:
                                        case Selbera.Comm.Data.DPGW.NetworkState.START_NET:
                                        case Selbera.Comm.Data.DPGW.NetworkState.INIT:
                                        case Selbera.Comm.Data.DPGW.NetworkState.CLEAR_OPT:
                                            System.Threading.Thread.Sleep(50);
                                            break;
                                        case Selbera.Comm.Data.DPGW.NetworkState.JOINED:
                                            hasJoined = true;
                                            break;
                                        default:
                                            Cal2Logger.Instance.Info("入网失败");
                                            return 0;
                                    }
                                }
                                var r1 = commInstance.SetMACEnable(true);
                                if (!r1.IsCorrect)
                                {
                                    Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "SetMACEnable()\r\n" + r1.GetContent(true, true)));
                                    return 0;
                                }
                                //扫描设备 SetMACEnable(TRUE)之后至少5秒再开始查询
                                var pre = DateTime.Now;
                                // The device list is polled each second; once 11 s have passed, a
                                // positive result with at least one address marks the master as
                                // set up, and after 60 s without that the probe gives up with 0.
                                var interval = new TimeSpan(0, 0, 11);
                                var timeOut = new TimeSpan(0, 0, 60);
                                while (true)
                                {
                                    if (DateTime.Now - pre > interval)
                                    {
                                        if (res.Result > 0 && commInstance.DeviceAddressList.Count > 0)
                                        {
                                            Device.IsSetWirelessMaster = true;
                                            break;
                                        }
                                    }
                                    if (DateTime.Now - pre > timeOut)
                                    {
                                        Cal2Logger.Instance.Info("扫描设备超时");
                                        return 0;
                                    }
                                    res = commInstance.GetDeviceList();
                                    if (!res.IsCorrect)
                                    {
                                        Cal2Logger.Instance.Info(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"), "GetDeviceList()\r\n" + res.GetContent(true, true)));
                                        return 0;
                                    }
                                    System.Threading.Thread.Sleep(1000);
                                }
                            }
                            else
                            {
                                res = commInstance.GetDeviceList();
                            }
                            // Each slave is addressed by setting its MAC on the master's instance
                            // before its factory number is read.
                            for (int i = 0; i < commInstance.DeviceAddressList.Keys.Count; i++)
                            {
                                UUTBaseInfo uutinfo = new UUTBaseInfo();
                                ConfigurableDevice deviceInfo = new ConfigurableDevice();
                                commInstance.MAC = commInstance.DeviceAddressList.Keys.ElementAt(i);
                                var factoryNo = isd.GetDeviceCode();
                                if (!deviceNoList.Contains(factoryNo)) deviceNoList.Add(factoryNo);
                                bool da = true;
                                // A factory number already held by any entry in the shared list,
                                // from any master, is not added again.
                                foreach (var scaned in DPGWScanedDeviceList)
                                {
                                    foreach (var dp in scaned.UUTInfoList)
                                    {
                                        if (factoryNo.Equals(dp.FactoryNo))
                                        {
                                            da = false;
                                        }
                                    }
                                }
                                if (da)
                                {
                                    DigitalPressureGaugeScanedDevice sca = new DigitalPressureGaugeScanedDevice()
                                    {
                                        CommConfig = new CommunicationConfiguration()
                                        {
                                            CommunicationMode = CommunicationMode.ZIGBEE,
                                            Vid = this.Device.CommConfig.Vid,
                                            Pid = this.Device.CommConfig.Pid,
                                        }
                                    };
                                    // The stored UUT with this factory number is preferred;
                                    // otherwise info comes from the profile, with the device's
                                    // ranges and a resolution derived from the first range's upper
                                    // bound.
                                    var dupGaugeUUT = UUTDAO.GetUUTByFactoryNo(factoryNo);
                                    List<PressureRange> pressurerange = new List<PressureRange>();
                                    if (isd is Cal2.Device.Interfaces.Pressure.IMultiPressureRange)
                                    {
                                        pressurerange = (isd as Cal2.Device.Interfaces.Pressure.IMultiPressureRange).GetMultiPressureRange().Ranges;
                                    }
                                    else if (isd is Cal2.Device.Interfaces.Pressure.IPressureGauge)
                                    {
                                        PressureRange gaugerange = (isd as Cal2.Device.Interfaces.Pressure.IPressureGauge).GetPressureRange();
                                        if (gaugerange != null && !gaugerange.IsEmpty())
                                        {
                                            pressurerange = new List<PressureRange> { gaugerange };
                                        }
                                    }
                                    var pressureUserCalibration = isd as IPressureModuleUserCalibration;
                                    if (pressureUserCalibration != null && (isd as IPressureModuleUserCalibration).UserCalibraionInitialize())
                                    {
                                        Device.IsSupportUserCalibration = true;
                                        Device.IsSupportDirectWriteCalibrationData = pressureUserCalibration.IsSupportWriteDirect;
                                    }
                                    if (dupGaugeUUT != null)
                                    {
                                        uutinfo = new DigitalPressureGaugeInfo(dupGaugeUUT);
                                        if (uutinfo == null)
                                        {
                                            uutinfo = UUTBaseInfo.CreateInstance(dupGaugeUUT);
                                        }
                                        else
                                        {
                                            if (pressurerange != null && pressurerange.Count > 0)
                                            {
                                                (uutinfo as DigitalPressureGaugeInfo).Ranges = new ObservableCollection<PressureRange>(pressurerange);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        DigitalPressureGaugeInfo info = DigitalPressureGaugeInfo.CreateInstance(this._UUTProfile);
                                        if (pressurerange != null && pressurerange.Count > 0)
                                        {
                                            info.Range = pressurerange[0];
                                            info.Ranges = new ObservableCollection<PressureRange>(pressurerange);
                                            info.Resolution = DataLengthRound.GetResolution(DataLengthRound.GetDigits(pressurerange[0].Up.P, 5));
                                        }
                                        info.Accuracy = null;
                                        info.FactoryNo = factoryNo;
                                        uutinfo = info;
                                    }
                                    if (sca.UUTInfo == null) sca.UUTInfo = uutinfo;
                                    // The configured device entry for this driver is cloned and
                                    // bound to the master's configuration and the live instance.
                                    var configDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.AssemblyEntry.Equals(AssemblyEntry));
                                    if (configDevice != null)
                                    {
                                        deviceInfo = configDevice.Clone() as ConfigurableDevice;
                                        deviceInfo.CurrentCommunicationConfig = this.Device.CommConfig;
                                        deviceInfo.CommInstance = isd;
                                        uutinfo.Manufacturer = configDevice.Manufacturer;
                                        uutinfo.UUTName = configDevice.DeviceName;
                                        if (sca.DeviceInfo == null) sca.DeviceInfo = deviceInfo;
                                    }
                                    sca.ZigbeeMacAddress = commInstance.DeviceAddressList.Keys.ElementAt(i);
                                    sca.IsChecked = true;
                                    sca.UUTInfoList.Add(uutinfo);
                                    sca.DeviceInfoList.Add(deviceInfo);
                                    if (!DPGWScanedDeviceList.Contains(sca)) DPGWScanedDeviceList.Add(sca);
                                }
                            }
                            // Entries of this master, matched by VID/PID, whose factory number was
                            // not seen this pass are removed; every remaining entry is stamped
                            // with the master's current channel for FindCompleted to check.
                            for (int j = 0; j < DPGWScanedDeviceList.Count; j++)
                            {
                                foreach (UUTBaseInfo uut in DPGWScanedDeviceList[j].UUTInfoList)
                                {
                                    if (!deviceNoList.Contains(uut.FactoryNo) && DPGWScanedDeviceList[j].CommConfig.Vid.Equals(this.Device.CommConfig.Vid) && DPGWScanedDeviceList[j].CommConfig.Pid.Equals(this.Device.CommConfig.Pid)) DPGWScanedDeviceList.RemoveAt(j);
                                }
                                DPGWScanedDeviceList[j].CommConfig.ChannelNumber = commInstance.GetChannel().Result;
                            }
                            deviceNoList.Clear();
                            // Success returns the configured channel, which FindCompleted compares
                            // with the current setting.
                            return ChannelNumber;
                        }
                    }
                    return 0;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return 0;
                }
            }
            #endregion

            #region 扫描模块
            /// <summary>
            /// Identifies the module at one bus address and, when a driver matched, reads it into
            /// the candidate under the given module label.
            /// </summary>
            internal void FindHostRelayDevice(int address, string moduleID)
            {
                FindModule(address);
                RefectionDevice(address, moduleID);
            }

            /// <summary>
            /// Creates the driver named by AssemblyEntry, opens it on the candidate's channel at
            /// the given address and records its UUT info unless the factory number is already
            /// known; any address but 255 turns on the module column and grid.
            /// </summary>
            internal void RefectionDevice(int address, string moduleID)
            {
                if (string.IsNullOrEmpty(AssemblyEntry)) return;

                try
                {
                    // The probe connection is released first so the driver can open the same port;
                    // after a BLE link the code waits 3 s before reopening.
                    client.Close();
                    if (client.CommInstance.Settings is BLECommSettings || client.CommInstance.Settings is BLEDCommSettings)
                        System.Threading.Thread.Sleep(3000);
                }
                catch {
                
                }
                
                if (address != 255)
                {
                    if (Device.ShowModuleColumn == System.Windows.Visibility.Collapsed) Device.ShowModuleColumn = System.Windows.Visibility.Visible;
                    this.Device.ShowModuleGrid = System.Windows.Visibility.Visible;
                }
                Type type = Type.GetType(AssemblyEntry);
                ISolutionDevice isd = Activator.CreateInstance(type) as ISolutionDevice;
                if (isd != null)
                {
                    using (isd)
                    {
                        var config = this.Device.CommConfig;
                        isd.InitializeCommunication(config);
                        // BLE settings are rebuilt from the candidate's stored data with a text
                        // work mode: TDAP for the system radio, TDAPD for the dongle.
                        if (isd.CommSettings is BLECommSettings || isd.CommSettings is BLEDCommSettings)
                        {
                            bool isadp = config.Pid.Equals("02F9") && !string.IsNullOrEmpty(config.Mid) && config.Mid.Equals("0");
                            var blesetting = new Selbera.Comm.Core.BLECommSettings(
                                UInt64.Parse(config.BLEMacAddress.Replace(":", ""), System.Globalization.NumberStyles.HexNumber),
                                isadp ? "0000A002-0000-1000-8000-00805F9B34FB" : BLEConfigHelper.Instance.GetAttributesStrByPid(config.Pid, "ServiceUuid"),
                                isadp ? "0000C305-0000-1000-8000-00805F9B34FB" : BLEConfigHelper.Instance.GetAttributesStrByPid(config.Pid, "CharacteristicUuid"),
                                isadp ? "0000C304-0000-1000-8000-00805F9B34FB" : BLEConfigHelper.Instance.GetAttributesStrByPid(config.Pid, "WriteCharacteristicUuid"),
                                config.AdvVersion);

                            if (!config.IsBLEDevice)
                            {
                                Selbera.Comm.Core.BLECommSettings newblesetting = blesetting;
                                newblesetting.WorkMode = Selbera.Comm.Core.CommMode.TDAP;
                                isd.CommSettings = newblesetting;
                            }
                            else
                            {
                                Selbera.Comm.Core.BLEDCommSettings bledsetting = new Selbera.Comm.Core.BLEDCommSettings(config.BLEDSerialPort,
                                    blesetting.MacAddress, blesetting.ServiceUuid, blesetting.CharacteristicUuid, blesetting.WriteCharacteristicUuid, blesetting.AdvVersion);
                                bledsetting.WorkMode = Selbera.Comm.Core.CommMode.TDAPD;
                                isd.CommSettings = bledsetting;
                            }
                        }
                        isd.Open();
                        isd.SetDeviceAddress(address);
                        string factoryNo = isd.GetDeviceCode();
                        // A host-level read supplies the host number only if none was set by an
                        // earlier query.
                        if (string.IsNullOrEmpty(moduleID) && string.IsNullOrEmpty(this.Device.HostDeviceFactoryNo))
                            this.Device.HostDeviceFactoryNo = factoryNo;

                        if (!IsScannedUUT(factoryNo))
                        {
                            ConfigurableDevice configDevice = new ConfigurableDevice();
                            var deviceFirst = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.AssemblyEntry.Equals(AssemblyEntry));
                            if (deviceFirst != null)
                            {
                                configDevice = deviceFirst.Clone() as ConfigurableDevice;
                            }
                            InitializeDicoveredUUTInfo(factoryNo, isd, configDevice);
                            // Each recorded UUT info gets one module label, so ModuleIDList
                            // indexes match UUTInfoList and the selected label follows the current
                            // UUTInfo; the labels are added on the UI thread.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Device.ModuleIDList.Add(moduleID);
                                Device.SelectedModuleID = Device.ModuleIDList[Device.UUTInfoList.IndexOf(Device.UUTInfo)];
                            }));
                        }

                    }
                }
            }

            /// <summary>
            /// Sends OVER to one address and picks the module driver from the upper-case reply;
            /// AssemblyEntry is reset first, so an unmatched address leaves it null and
            /// RefectionDevice returns immediately.
            /// </summary>
            internal void FindModule(int address)
            {
                AssemblyEntry = null;
                iCommand cmd = new iConSTCommand(address, ConST.RWMark.Invalid, "OVER", new char[] { '\0' }, Encoding.ASCII);
                iResult result;
                lock (_lock)
                {
                    result = client.Execute(cmd);
                }

                string s = result.GetResultString().ToUpper();

                if (s.Contains("DPS-EX") || s.Contains("DS"))
                    AssemblyEntry = "Cal2.Device.Solvivia.DPSEXDevice, Cal2.Device.Solvivia";
                else if (s.Contains("PMK2005") || s.Contains("CDP") || s.Contains("DPS"))
                    AssemblyEntry = "Cal2.Device.Solvivia.CDPDevice, Cal2.Device.Solvivia";
                else
                {
                    string[] rs = s.Split(':');
                    // Colon-separated replies are checked field by field, e.g. "1:F:OVER:A05"
                    // splits into four fields and matches.
                    if (rs.Length >= 4 && rs[0] == "1" && rs[1] == "F" && rs[2] == "OVER" && rs[3].Contains("05"))
                    {
                        AssemblyEntry = "Cal2.Device.Solvivia.CDPDevice, Cal2.Device.Solvivia";
                    }
                }
            }

            /// <summary>
            /// Module reads get no retries and 500 ms spacing; text links also get the tight TDAP
            /// timeouts.
            /// </summary>
            internal void SetModulePolicy()
            {
                client.RetryCount = 0;
                client.RetryTimeSpan = 500;
                if (client.CommInstance.Settings.WorkMode == Selbera.Comm.Core.CommMode.TDAP || client.CommInstance.Settings.WorkMode == Selbera.Comm.Core.CommMode.TDAPD)
                {
                    client.Policy.ReceiveIdleTimeOut = 500;
                    client.Policy.RequestTimeOut = 1000;
                    client.Policy.TryCount = 1;
                    client.Policy.Eof = new char[] { '\n' };
                }
            }

            /// <summary>
            /// ConST commands go to address 255; the reply is upper-cased so callers match
            /// upper-case tokens.
            /// </summary>
            internal string GetDataWithConSTCommand(string command)
            {
                iCommand cmd = new iConSTCommand(255, ConST.RWMark.Invalid, command, new char[] { '\0' }, Encoding.ASCII);
                iResult result;
                lock (_lock)
                {
                    result = client.Execute(cmd);
                }
                string s = result.GetResultString().ToUpper();
                return s;
            }

            /// <summary>
            /// SCPI query with a NUL terminator, upper-cased like the ConST helper.
            /// </summary>
            internal string GetDataWithSCPICommand(string command)
            {
                iCommand cmd = new iSCPICommand(new char[] { '\0' }, Encoding.ASCII, new string[] { command });
                iResult result;
                lock (_lock)
                {
                    result = client.Execute(cmd);
                }
                string s = result.GetResultString().ToUpper();
                return s;
            }

            /// <summary>
            /// Tries OVER with NUL and then CR as terminator and stops at the first reply carrying
            /// one of the two accepted version fields.
            /// </summary>
            internal void ScanSELVENO2008()
            {
                char[] ends = new char[] { '\0', '\r' };

                foreach (var ed in ends)
                {
                    iCommand cmd = new iConSTCommand(255, Selbera.Comm.Commander.ConST.RWMark.Invalid, "OVER", new char[] { ed }, Encoding.ASCII);
                    iResult result;
                    lock (_lock)
                    {
                        result = client.Execute(cmd);
                    }
                    string overVersion = result.GetResultString().ToUpper();
                    if (overVersion.Contains("OVER:06") || overVersion.Contains("OVER:08"))
                    {
                        this.AssemblyEntry = "Cal2.Device.SELVENO2008.SELVENO2008, Cal2.Device.SELVENO2008";
                        break;
                    }
                }

            }

            internal void ScanSELVENO2005()
            {
                Byte[] Data = Encoding.GetEncoding(28591).GetBytes("\u00FF:R:OVER:\0");
                Selbera.Comm.Commander.iCommand Command = new iBinaryCommand(Data);
                iResult result;
                lock (_lock)
                {
                    result = client.Execute(Command);
                }

                string overVersion = result.GetResultString().ToUpper();
                if (overVersion.Contains("SELVENO2005")) this.AssemblyEntry = "Cal2.Device.SELVENO2005.SELVENO2005, Cal2.Device.SELVENO2005";
            }

            /// <summary>
            /// Takes the host number from the last colon field of the serial-number reply, e.g.
            /// "ODEVSN:123" gives "123", then reads the module addresses chosen by the hardware
            /// version.
            /// </summary>
            internal void ScanAPC2Module()
            {
                if (string.IsNullOrEmpty(this.Device.HostDeviceFactoryNo))
                {
                    this.Device.HostDeviceFactoryNo = GetDataWithConSTCommand("ODEVSN").Split(':').Last();
                }

                string apchardVer = GetDataWithSCPICommand("SYSTem:VERSion? \"CONTroller:HARDware\"");
                SetModulePolicy();

                if (apchardVer.Contains("APC-HPL"))
                {
                    FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_HIGHPRESSUREMODULE"));
                    FindHostRelayDevice(131, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE") + "A");
                    FindHostRelayDevice(132, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE") + "B");
                }
                else
                {
                    FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_HIGHPRESSUREMODULE"));
                    FindHostRelayDevice(130, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_LOWPRESSUREMODULE"));
                    FindHostRelayDevice(131, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE") + "A");
                    FindHostRelayDevice(132, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE") + "B");
                }
            }


            /// <summary>
            /// The reply passed in decides whether the low-pressure address is read; the atmosphere
            /// address is read in either case.
            /// </summary>
            internal void ScanP25Module(string overInfo)
            {
                if (string.IsNullOrEmpty(this.Device.HostDeviceFactoryNo)) this.Device.HostDeviceFactoryNo = GetDataWithSCPICommand("DIAGnostic:IDN?");
                SetModulePolicy();

                if (overInfo.ToUpper().Contains("P25A"))
                {
                    FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_HIGHPRESSUREMODULE"));
                    FindHostRelayDevice(131, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE"));
                }
                else
                {
                    FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_HIGHPRESSUREMODULE"));
                    FindHostRelayDevice(130, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_LOWPRESSUREMODULE"));
                    FindHostRelayDevice(131, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE"));
                }
                FindHostRelayDevice(133, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_ATMOSPHEREMODULE"));
            }

            /// <summary>
            /// Host number from the serial-number reply, then a hardware version query chooses
            /// between a two-address and a three-address module layout.
            /// </summary>
            internal void ScanAPCModule()
            {
                if (string.IsNullOrEmpty(this.Device.HostDeviceFactoryNo))
                {
                    this.Device.HostDeviceFactoryNo = GetDataWithConSTCommand("ODEVSN").Split(':').Last();
                }

                string apchardVer = GetDataWithConSTCommand("OHARDVER");
                SetModulePolicy();

                if (apchardVer.Contains("APC-BP"))
                {
                    FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_ATMOSPHEREMODULE"));
                    FindHostRelayDevice(131, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE"));
                }
                else
                {
                    FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_HIGHPRESSUREMODULE"));
                    FindHostRelayDevice(130, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_LOWPRESSUREMODULE"));
                    FindHostRelayDevice(131, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE"));
                }
            }

            /// <summary>
            /// Fixed layout of three addresses; the host number is the last colon field with CR and
            /// LF removed.
            /// </summary>
            internal void ScanDPCModule()
            {
                if (string.IsNullOrEmpty(this.Device.HostDeviceFactoryNo))
                    this.Device.HostDeviceFactoryNo = GetDataWithSCPICommand("DIAGnostic:IDN?").Split(':').Last().Replace("\r", "").Replace("\n", "");
                SetModulePolicy();
                FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_INTERNALMODULE"));
                FindHostRelayDevice(131, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE") + "A");
                FindHostRelayDevice(132, LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_EXTERNALMODULE") + "B");
            }

            /// <summary>
            /// Five channels at consecutive addresses, labelled with the channel word followed by 1
            /// to 5.
            /// </summary>
            internal void ScanPPIModule()
            {
                if (string.IsNullOrEmpty(this.Device.HostDeviceFactoryNo)) this.Device.HostDeviceFactoryNo = GetDataWithSCPICommand("DIAGnostic:IDN?").Split(':').Last().Replace("\r", "").Replace("\n", "");
                SetModulePolicy();
                FindHostRelayDevice(129, LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL") + 1);
                FindHostRelayDevice(130, LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL") + 2);
                FindHostRelayDevice(131, LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL") + 3);
                FindHostRelayDevice(132, LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL") + 4);
                FindHostRelayDevice(133, LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL") + 5);
            }

            /// <summary>
            /// Tries each user script device against the open probe connection. On the first match
            /// it closes the probe, opens the script driver on the candidate's channel, records its
            /// info if new and sets the generic script driver entry so Find stops. Devices whose
            /// instance or script fails to load are skipped.
            /// </summary>
            internal void ScanUserDevices()
            {
                if (ScanningUserDevices == null || ScanningUserDevices.Count() == 0) return;

                foreach (var dvc in ScanningUserDevices)
                {
                    var configDevice = dvc.Clone() as ConfigurableDevice;
                    if (!configDevice.CreateCommInstance()) { continue; }
                    ICustomDevice cd = configDevice.CommInstance as ICustomDevice;

                    if (!cd.LoadScriptContract(configDevice.DeviceConfig)) { continue; }
                    if (cd.ScriptContract.isExist(client))
                    {
                        try
                        {
                            client.Close();
                        }
                        catch { }
                        ISolutionDevice isd = cd as ISolutionDevice;
                        if (isd != null)
                        {
                            using (isd)
                            {
                                isd.InitializeCommunication(Device.CommConfig);
                                isd.Open();
                                var factoryNo = isd.GetDeviceCode();
                                if (!IsScannedUUT(factoryNo))
                                {                                 //更新UUT信息
                                    InitializeDicoveredUUTInfo(factoryNo, isd, configDevice);
                                }
                                AssemblyEntry = "Cal2.Device.XPressureGauge.XPressureGauge, Cal2.Device.XPressureGauge";
                                break;
                            }
                        }
                    }
                }
            }

            #endregion

            #region private methods

            /// <summary>
            /// 匹配出来的设备是否已经添加到扫描成功设备列表
            /// </summary>
            /// <param name="factoryNo"></param>
            /// <returns></returns>
            private bool IsScannedUUT(string factoryNo)
            {
                // Linear search by factory number over the candidate's recorded infos; it keeps
                // repeated passes from adding the same device twice.
                bool result = false;
                foreach (var item in Device.UUTInfoList)
                {
                    if (factoryNo.Equals(item.FactoryNo))
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }

            /// <summary>
            /// 匹配成功，初始化设备信息
            /// </summary>
            /// <param name="deviceNo"></param>
            /// <param name="isd"></param>
            /// <param name="configDevice"></param>
            private void InitializeDicoveredUUTInfo(string deviceNo, ISolutionDevice isd, ConfigurableDevice configDevice)
            {
                // Builds info for a newly identified device: ranges from the multi-range or
                // single-range interface, accuracy from the gauge interface, atmospheric data when
                // enabled, user-calibration support, then either the stored UUT with this factory
                // number or a new profile-based one, finally appended to the candidate.
                var dupGaugeUUT = UUTDAO.GetUUTByFactoryNo(deviceNo);
                UUTBaseInfo uutinfo = new UUTBaseInfo();
                PressureAccuracy upperAccuracy = null;
                List<PressureRange> pressurerange = new List<PressureRange>();
                if (isd is Cal2.Device.Interfaces.Pressure.IMultiPressureRange)
                {
                    pressurerange = (isd as Cal2.Device.Interfaces.Pressure.IMultiPressureRange).GetMultiPressureRange().Ranges;
                }
                else if (isd is Cal2.Device.Interfaces.Pressure.IPressureGauge)
                {
                    PressureRange gaugerange = (isd as Cal2.Device.Interfaces.Pressure.IPressureGauge).GetPressureRange();
                    if (gaugerange != null && !gaugerange.IsEmpty())
                    {
                        pressurerange = new List<PressureRange> { gaugerange };
                    }
                    upperAccuracy = (isd as Cal2.Device.Interfaces.Pressure.IPressureGauge).GetPressureAccuracy();
                }
                IDigitalBarometer atmGauge;
                if (IsSupportScanAtmModule && (atmGauge = isd as IDigitalBarometer) != null)
                {
                    Device.IsAtmExist = atmGauge.IsExist();
                    if (Device.IsAtmExist)
                    {
                        Device.AtmPressureRange = atmGauge.GetBarometerRange();
                        // Atmospheric accuracy is fixed at 0.05 of full span, with the accuracy
                        // type chosen by the product's company code.
                        AccuracyType atmAccuracyType = (int)ACalProductInfo.Company == 200 ? AccuracyType.FullSpan : AccuracyType.VerificationLevel;
                        Device.AtmPressureAccuracy = new PressureAccuracy { Type = atmAccuracyType, FSPercent = 0.05 };
                        if (Device.AtmPressureRange != null && !Device.AtmPressureRange.IsEmpty())
                        {
                            Device.AtmResolution = DataLengthRound.GetResolution(DataLengthRound.GetDigits(Device.AtmPressureRange.Up.P, 5));
                            // Tolerance is 55 Pa converted into the barometer range's unit and
                            // rounded to 7 decimals, e.g. 0.055 when the unit is kPa.
                            Device.AtmTolerance = Math.Round(MetrologyBase.UnitConverter.TransferUnit(55d, PressureUnit.Pa, Device.AtmPressureRange.Unit), 7);
                        }
                        else
                        {
                            // Without a usable range the resolution defaults to 0.001 and the
                            // tolerance is left unset.
                            Device.AtmResolution = 0.001;
                        }
                    }
                }
                var pressureUserCalibration = isd as IPressureModuleUserCalibration;
                if (pressureUserCalibration != null && (isd as IPressureModuleUserCalibration).UserCalibraionInitialize())
                {
                    Device.IsSupportUserCalibration = true;
                    Device.IsSupportDirectWriteCalibrationData = pressureUserCalibration.IsSupportWriteDirect;
                }
                if (dupGaugeUUT != null)
                {
                    uutinfo = new DigitalPressureGaugeInfo(dupGaugeUUT);
                    if (uutinfo == null)
                    {
                        uutinfo = UUTBaseInfo.CreateInstance(dupGaugeUUT);
                    }
                    else
                    {
                        if (pressurerange != null && pressurerange.Count > 0)
                        {
                            (uutinfo as DigitalPressureGaugeInfo).Ranges = new ObservableCollection<PressureRange>(pressurerange);
                        }
                        if (upperAccuracy != null)
                        {
                            (uutinfo as DigitalPressureGaugeInfo).Accuracy = upperAccuracy;
                        }
                    }
                }
                else
                {
                    DigitalPressureGaugeInfo info = DigitalPressureGaugeInfo.CreateInstance(this._UUTProfile);
                    if (pressurerange != null && pressurerange.Count > 0)
                    {
                        info.Range = pressurerange[0];
                        info.Ranges = new ObservableCollection<PressureRange>(pressurerange);
                        // Resolution is derived from the upper bound of the first range with 5
                        // digits.
                        info.Resolution = DataLengthRound.GetResolution(DataLengthRound.GetDigits(pressurerange[0].Up.P, 5));
                    }
                    if (upperAccuracy != null)
                    {
                        info.Accuracy = upperAccuracy;
                    }
                    else
                    {
                        info.Accuracy = null;
                    }
                    info.FactoryNo = deviceNo;
                    uutinfo = info;
                }
                // Only the first identified device sets UUTInfo and DeviceInfo; later ones on the
                // same channel, such as further modules, are only appended to the lists.
                if (Device.UUTInfo == null) Device.UUTInfo = uutinfo;
                if (configDevice != null)
                {
                    configDevice.CurrentCommunicationConfig = this.Device.CommConfig;
                    configDevice.CommInstance = isd;
                    uutinfo.Manufacturer = configDevice.Manufacturer;
                    uutinfo.UUTName = configDevice.DeviceName;
                    if (Device.DeviceInfo == null) Device.DeviceInfo = configDevice;
                }
                // Identification checks the candidate, so Confirm includes it unless the user
                // unchecks it.
                Device.IsChecked = true;
                Device.UUTInfoList.Add(uutinfo);
                Device.DeviceInfoList.Add(configDevice);
            }
            #endregion
        }
    }
}
