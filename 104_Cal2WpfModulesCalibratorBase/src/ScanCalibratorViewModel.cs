/*
 * Drives a calibrator-selection dialog. It builds a list of candidate connections from detected
 * USB devices, serial ports, a configured IP address with its port range, and network discovery
 * events. A background thread then probes the candidates to find out what is attached. Settings
 * are loaded from a scan configuration file, with defaults filling any gaps, and applying settings
 * rewrites that file and rebuilds the list. The scan loop repeatedly merges new channels on the
 * dispatcher, starts one asynchronous probe per entry, waits for the probes and chooses a default
 * selection. Confirm, Cancel and window closing all stop the loop and discovery before asking the
 * dialog to close.
 */
namespace Cal2.Wpf.Modules.CalibratorBase
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net;
    using System.Threading;
    using System.Windows;
    using System.Windows.Markup;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO.Ports;
    using System.Xml;
    using Cal2.Core.Services;
    using Cal2.DomainModel;
    using Cal2.Device.Base;
    using Cal2.Device.Communications;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.Extends;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.Business.Base;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2;
    using Selbera.IO.USB;
    using Selbera.Comm.Core;
    using Selbera.Comm.Common;
    using Selbera.Comm.Commander;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Scanister;
    using Selbera.Comm.Devices;
    using Selbera.Drivers.DriverInstaller;
    using Cal2.DomainModel.TestConfiguration.ViewModels;

    public class ScanCalibratorViewModel : ViewModel
    {
        #region Fields
        /// <summary>
        /// Filled in by MEF composition through the Import attribute. It is used to show the
        /// driver-installation dialog during a full rescan.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        private bool _IsOpenSettingsPanel = false;
        /// <summary>
        /// Every candidate channel, whether probed or not. Entries are only added by matching
        /// against what is found, and the list is emptied only by a full rescan.
        /// </summary>
        private ObservableCollection<ScanedCalibrators> _ScanedDeviceList = new ObservableCollection<ScanedCalibrators>();
        private ObservableCollection<ScanedCalibrators> _AvailableList = new ObservableCollection<ScanedCalibrators>();
        private bool _IsSingleSelect;
        /// <summary>
        /// Current communication settings, either loaded from the scan configuration file in the
        /// constructor or built by ApplySettings. InitScanChannels and Scan read its serial
        /// settings and IP address, so it must exist before either of them runs.
        /// </summary>
        private CommunicationConfiguration commConfig = null;
        /// <summary>
        /// Option lists exposed to the settings panel for the serial port combo boxes.
        /// </summary>
        private List<int> _BaudrateList = new List<int> { 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
        private List<int> _DataBitsList = new List<int> { 5, 6, 7, 8 };
        private List<StopBits> _StopBitsList = new List<StopBits> { StopBits.One, StopBits.Two, StopBits.OnePointFive };
        private List<Parity> _ParityList = new List<Parity> { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
        /// <summary>
        /// Default serial settings of 9600 baud, 8 data bits, two stop bits and no parity. They are
        /// also the fallback when a loaded configuration has no serial section.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig() { Baudrate = 9600, DataBits = 8, StopBits = StopBits.Two, Parity = Parity.None };
        private string _ScanMessage;
        private ScanedCalibrators _SelectedScanedDevice;
        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        private CommunicationMode _SelectedCommunicationMode;
        private bool _IsShowNetworkConfig = false;
        private bool _IsShowUSBConfig = false;
        private bool _IsShowTDAPConfig;
        private bool _IsShowDefaultConfig;
        private bool _IsShowZigBeeConfig = false;
        private bool _IsShowBluetoothConfig = false;
        /// <summary>
        /// Start and end port begin equal, so a valid IP address with no saved range yields exactly
        /// one network candidate, port 8000.
        /// </summary>
        private int _StartPort = 8000;
        private int _EndPort = 8000;
        private string _IPAddress;
        /// <summary>
        /// VID and PID defaults are held as four-digit hexadecimal text and saved with the
        /// configuration. The USB search itself uses the list built by GetUSBVidAndPid.
        /// </summary>
        private string _VID = "2E19";
        private string _PID = "02F8";
        private List<USBVidPid> _CalibratorVidPids;
        private bool _IsBLED;
        /// <summary>
        /// Created with an empty array. Each OnDiscoving event adds network candidates for the
        /// reported IP address across the current port range.
        /// </summary>
        private DeviceDiscovery discoveryHelper = new DeviceDiscovery(new string[0]);
        /// <summary>
        /// Set by Confirm and Cancel so that OnClosingWindow, if it runs afterwards, neither aborts
        /// again nor raises a second close request.
        /// </summary>
        private bool userCloseFlag = false;

        #endregion

        #region Properties

        /// <summary>
        /// ConfirmCommand
        /// </summary>
        public IDelegateCommand ConfirmCommand { get; private set; }

        /// <summary>
        /// SettingCommand
        /// </summary>>
        public IDelegateCommand SettingCommand { get; private set; }

        /// <summary>
        /// ResetCommand
        /// </summary>
        public IDelegateCommand ResetCommand { get; private set; }

        /// <summary>
        /// CancelCommand
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 应用配置
        /// </summary>
        public IDelegateCommand ApplySettingsCommand { get; private set; }

        /// <summary>
        /// 取消配置
        /// </summary>
        public IDelegateCommand CancelSettingsCommand { get; private set; }

        /// <summary>
        /// OnClosingWindowCommand
        /// </summary>>
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        /// <summary>
        /// 设置面板是否打开
        /// </summary>
        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set { SetPropertyValue(ref _IsOpenSettingsPanel, value, "IsOpenSettingsPanel"); }
        }

        /// <summary>
        /// 是否单选
        /// </summary>
        public bool IsSingleSelect
        {
            get { return _IsSingleSelect; }
            set { SetPropertyValue(ref _IsSingleSelect, value, () => IsSingleSelect); }
        }

        /// <summary>
        /// 扫描状态
        /// </summary>
        public string ScanMessage
        {
            get { return _ScanMessage; }
            // Written by the scan thread after each round and cleared by Reset.
            set { SetPropertyValue(ref _ScanMessage, value, "ScanMessage"); }
        }

        /// <summary>
        /// 扫描到的设备集合
        /// </summary>
        public ObservableCollection<ScanedCalibrators> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue(ref _ScanedDeviceList, value, "ScanedDeviceList"); }
        }

        public ObservableCollection<ScanedCalibrators> AvailableList
        {
            get { return _AvailableList; }
        }

        /// <summary>
        /// 选中的设备
        /// </summary>
        public ScanedCalibrators SelectedScanedDevice
        {
            get { return _SelectedScanedDevice;}
            set { SetPropertyValue(ref _SelectedScanedDevice, value, "SelectedScanedDevice"); }
        }


        #region SerialPort配置
        public List<int> BaudrateList
        {
            get { return _BaudrateList; }
            set { SetPropertyValue(ref _BaudrateList, value, "BaudrateList"); }
        }

        public List<int> DataBitsList
        {
            get { return _DataBitsList; }
            set { SetPropertyValue(ref _DataBitsList, value, "DataBitsList"); }
        }

        public List<StopBits> StopBitsList
        {
            get { return _StopBitsList; }
            set { SetPropertyValue(ref _StopBitsList, value, "StopBitsList"); }
        }
        public List<Parity> ParityList
        {
            get { return _ParityList; }
            set { SetPropertyValue(ref _ParityList, value, "ParityList"); }
        }
        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set { SetPropertyValue(ref _SerialPortConfig, value, "SerialPortConfig"); }
        }
        #endregion


        #region CommunicationMode Configuaration

        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set { SetPropertyValue(ref _CommunicationModeList, value, "CommunicationModeList"); }
        }

        public CommunicationMode SelectedCommunicationMode
        {
            get { return _SelectedCommunicationMode; }
            set
            {
                // SetPropertyValue reports whether the value changed, so the panel flags are
                // recomputed only on a real change. All three flags are cleared first, and then at
                // most one is set, for Default, Network or Bluetooth. Other modes leave all three
                // false and do not touch the USB, TDAP or ZigBee flags.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, "SelectedCommunicationMode"))
                {
                    IsShowNetworkConfig = IsShowDefaultConfig = IsShowBluetoothConfig = false;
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

        public bool IsShowNetworkConfig
        {
            get { return _IsShowNetworkConfig; }
            set { SetPropertyValue(ref _IsShowNetworkConfig, value, "IsShowNetworkConfig"); }
        }

        public bool IsShowUSBConfig
        {
            get { return _IsShowUSBConfig; }
            set { SetPropertyValue(ref _IsShowUSBConfig, value, "IsShowUSBConfig"); }
        }

        public bool IsShowTDAPConfig
        {
            get { return _IsShowTDAPConfig; }
            set { SetPropertyValue(ref _IsShowTDAPConfig, value, () => IsShowTDAPConfig); }
        }
        
        public bool IsShowDefaultConfig
        {
            get { return _IsShowDefaultConfig; }
            set { SetPropertyValue(ref _IsShowDefaultConfig, value, "IsShowDefaultConfig"); }
        }
        
        public bool IsShowZigBeeConfig
        {
            get { return _IsShowZigBeeConfig; }
            set { SetPropertyValue(ref _IsShowZigBeeConfig, value, "IsShowZigBeeConfig"); }
        }

        public bool IsShowBluetoothConfig
        {
            get { return _IsShowBluetoothConfig; }
            set { SetPropertyValue(ref _IsShowBluetoothConfig, value, "IsShowBluetoothConfig"); }
        }
        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, "IPAddress"); }
        }

        public int StartPort
        {
            get { return _StartPort; }
            set
            {
                SetPropertyValue(ref _StartPort, value, "StartPort");
                // Keeps the range at most ten ports wide by pulling EndPort down. For example,
                // StartPort 8000 with EndPort 8020 makes EndPort 8010. The EndPort setter then
                // finds 8010 - 8000 = 10, which is not above ten, so the setters stop there. A
                // StartPort above EndPort is left as is, and the port loops then add no entries.
                if (EndPort - value > 10) EndPort = value + 10;
            }
        }

        public int EndPort
        {
            get { return _EndPort; }
            set
            {
                SetPropertyValue(ref _EndPort, value, "EndPort");
                // Mirror of the StartPort rule. EndPort 9000 with StartPort 8000 moves StartPort
                // to 8990, so at most eleven ports are scanned, both ends included.
                if (value - StartPort > 10) StartPort = value - 10;
            }
        }

        public List<USBVidPid> CalibratorVidPids
        {
            get { return _CalibratorVidPids; }
            // Assigned without change notification. The list only feeds USBDevice.Find in
            // InitScanChannels.
            set { _CalibratorVidPids = value; }
        }

        public string VID
        {
            get { return _VID; }
            set { SetPropertyValue(ref _VID, value, "VID"); }
        }
        public string PID
        {
            get { return _PID; }
            set { SetPropertyValue(ref _PID, value, "PID"); }
        }
        #endregion SerialPort Configuaration

        public bool IsBLED
        {
            get { return _IsBLED; }
            set { SetPropertyValue(ref _IsBLED, value, "IsBLED"); }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Loads or creates the saved settings, builds the first candidate list with a full rescan,
        /// starts network discovery and then starts the scan thread. This order matters because
        /// InitScanChannels and Scan both read commConfig, which has to exist by then.
        /// isSingleSelect decides whether Confirm validates the selected device or the checked
        /// entries.
        /// </summary>
        public ScanCalibratorViewModel(bool isSingleSelect = true)
        {
            IsSingleSelect = isSingleSelect;

            //Commands
            SettingCommand = new DelegateCommand(Settings);
            ConfirmCommand = new DelegateCommand(Confirm);
            CancelCommand = new DelegateCommand(Cancel);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            ResetCommand = new DelegateCommand(Reset);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            //Communication
            CommunicationModeList = new ObservableCollection<CommunicationMode>() { CommunicationMode.Default, CommunicationMode.Network };

            if (File.Exists(Cal2FileSystem.Instance.CalibratorScanConfigFile))
            {
                using (StreamReader reader = new StreamReader(Cal2FileSystem.Instance.CalibratorScanConfigFile))
                {
                    commConfig = CommunicationConfiguration.LoadConfig(reader.ReadToEnd());

                    // Values missing from the loaded file fall back to the view model's current
                    // defaults. A port of zero counts as unset, so a saved 0 becomes 8000.
                    commConfig.CommunicationMode = commConfig.CommunicationMode ?? CommunicationMode.Default;
                    commConfig.SerialPortConfig = commConfig.SerialPortConfig ?? SerialPortConfig;
                    commConfig.Pid = commConfig.Pid ?? PID;
                    commConfig.Vid = commConfig.Vid ?? VID;
                    commConfig.IPAddress = commConfig.IPAddress ?? IPAddress;
                    commConfig.ScanStartPort = commConfig.ScanStartPort == 0 ? StartPort : commConfig.ScanStartPort;
                    commConfig.ScanEndPort = commConfig.ScanEndPort == 0 ? EndPort : commConfig.ScanEndPort;

                    // Copying back through the property setters raises change notifications and
                    // runs the port clamp, which can change the range. A saved range of 8000 to
                    // 8050 ends as StartPort 8040 and EndPort 8050, while commConfig keeps 8000
                    // and 8050.
                    SelectedCommunicationMode = commConfig.CommunicationMode;
                    SerialPortConfig = commConfig.SerialPortConfig;
                    PID = commConfig.Pid;
                    VID = commConfig.Vid;
                    IPAddress = commConfig.IPAddress;
                    StartPort = commConfig.ScanStartPort;
                    EndPort = commConfig.ScanEndPort;
                }
            }
            else
            {
                // With no file, ApplySettings creates commConfig from the defaults, writes the
                // file, performs a full rescan and starts discovery. The rescan and StartService
                // calls below then run once more.
                SelectedCommunicationMode = CommunicationMode.Default;
                ApplySettings();
            }

            // Reloads the calibrator USB identifiers from the devices file so the full rescan
            // below searches for them.
            CalibratorVidPids = GetUSBVidAndPid();
            InitScanChannels(true);

            discoveryHelper.OnDiscoving += new EventHandler<NetworkDeviceDiscoveryEventArgs>(DiscoveryHelper_OnDiscoving);
            discoveryHelper.StartService();

            // The thread is a background thread, so it does not keep the process alive on exit.
            // _Scanning is set before Start so the loop's first check passes, and the thread gets
            // the UI language culture so the localized strings it reads match the interface.
            scanThread = new Thread(Scan);
            _Scanning = true;
            scanThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }

        /// <summary>
        /// Runs on the dispatcher because ScanedDeviceList is an ObservableCollection exposed to
        /// the view. It adds one Network entry for each port from StartPort to EndPort that is not
        /// already listed for the reported IP address.
        /// </summary>
        private void DiscoveryHelper_OnDiscoving(object sender, NetworkDeviceDiscoveryEventArgs e)
        {
            DispatcherInvoke(() =>
            {
                // Matching compares both IP text and port text. With a range of 8000 to 8002, the
                // first event for an address adds three entries and a repeat event for the same
                // address adds none.
                for (int i = StartPort; i <= EndPort; i++)
                {
                    var device = ScanedDeviceList.FirstOrDefault(dev => dev.CommConfig != null && !string.IsNullOrEmpty(dev.CommConfig.Port) && !string.IsNullOrEmpty(dev.CommConfig.IPAddress) && dev.CommConfig.Port.Equals(i.ToString()) && dev.CommConfig.IPAddress.Equals(e.IPAddress));
                    if (device == null)
                    {
                        device = new ScanedCalibrators()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.Network,
                                IPAddress = e.IPAddress,
                                Port = i.ToString()
                            }
                        };
                        ScanedDeviceList.Add(device);
                    }
                }
                // The list is resequenced after each batch of additions, as InitScanChannels also
                // does.
                SequencingService.SetCollectionSequence(ScanedDeviceList);
            });
        }

        /// <summary>
        /// Brings ScanedDeviceList in line with what is attached. USB devices are matched by
        /// location, serial ports by name, and Network entries by the configured IP across the port
        /// range. With rescanMode true it clears the list and first offers driver installation.
        /// With false, as the scan loop calls it, it only adds missing entries, so entries for
        /// devices that have gone away stay listed.
        /// </summary>
        private void InitScanChannels(bool rescanMode)
        {
            if (rescanMode)
            {
                ScanedDeviceList.Clear();
            }

            Dictionary<USBVidPid, List<DeviceProperties>> dic = new Dictionary<USBVidPid, List<DeviceProperties>>();
            try
            {
                if (rescanMode)
                {
                    // Devices with detected drivers are turned into device-name and display-name
                    // pairs and handed to the installation dialog.
                    List<DeviceInfo> lst = USBDriverInstaller.GetDetectedDeviceDrivers(TelveriaSoftwareName.Unknown);
                    if (lst.Count > 0)
                    {
                        List<KeyValuePair<string, string>> deviceStrs = new List<KeyValuePair<string, string>>();
                        // All is used here only to visit each element. The lambda returns true so
                        // the iteration never stops early.
                        lst.All(t =>
                        {
                            deviceStrs.Add(new KeyValuePair<string, string>(t.DeviceName, t.DisplayName));
                            return true;
                        });
                        InstallDriverProgrammViewModel installDriverVM = new InstallDriverProgrammViewModel(deviceStrs);
                        bool? isSuccess = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_InstallDriverProgrammView", installDriverVM);
                        if (isSuccess.HasValue && isSuccess.Value)
                        {
                        }
                    }
                }
                // Fills dic with USB devices that match the calibrator VID/PID list. Any failure
                // here or in the driver step is logged, and the method carries on with whatever
                // dic holds, so serial and network entries are still built.
                USBDevice.Find(CalibratorVidPids, ref dic);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            foreach (var devs in dic.Values)
            {
                foreach (var dp in devs)
                {
                    // USB entries are matched by device location, among entries that carry a VID
                    // and PID. A new entry stores VID and PID as four-digit uppercase hex through
                    // "X4", the form Scan later parses back with NumberStyles.HexNumber.
                    var device = ScanedDeviceList.FirstOrDefault(dev => dev.CommConfig != null && !string.IsNullOrEmpty(dev.CommConfig.Vid) && !string.IsNullOrEmpty(dev.CommConfig.Pid) && dev.CommConfig.Location.Equals(dp.DeviceLocation));
                    if (device == null)
                    {
                        device = new ScanedCalibrators()
                        {
                            CommConfig =
                                new CommunicationConfiguration()
                                {
                                    CommunicationMode = CommunicationMode.USB,
                                    Vid = dp.VID.ToString("X4"),
                                    Pid = dp.PID.ToString("X4"),
                                    Location = dp.DeviceLocation
                                }
                        };
                        ScanedDeviceList.Add(device);
                    }
                }
            }

            // Each port name the system reports becomes a SerialPort entry if it is not already
            // listed. The entry takes commConfig's SerialPortConfig at creation time.
            string[] ports = SerialPort.GetPortNames();
            for (int i = 0; i < ports.Length; i++)
            {
                var device =
                    ScanedDeviceList.FirstOrDefault(
                        dev =>
                        dev.CommConfig != null && !string.IsNullOrEmpty(dev.CommConfig.SerialPort) &&
                        dev.CommConfig.SerialPort.Equals(ports[i]));
                if (device == null)
                {
                    device = new ScanedCalibrators()
                    {
                        CommConfig = new CommunicationConfiguration()
                        {
                            CommunicationMode = CommunicationMode.SerialPort,
                            SerialPortConfig = commConfig.SerialPortConfig,
                            SerialPort = ports[i]
                        }
                    };
                    ScanedDeviceList.Add(device);
                }
            }

            System.Net.IPAddress ip;
            // Network entries from the configuration are added only when the saved IP address
            // parses. An empty or malformed address skips the whole port range.
            if (!string.IsNullOrWhiteSpace(commConfig.IPAddress) && System.Net.IPAddress.TryParse(commConfig.IPAddress, out ip))
            {
                for (int i = StartPort; i <= EndPort; i++)
                {
                    var device = ScanedDeviceList.FirstOrDefault(dev => dev.CommConfig != null && !string.IsNullOrEmpty(dev.CommConfig.Port) && !string.IsNullOrEmpty(dev.CommConfig.IPAddress) && dev.CommConfig.Port.Equals(i.ToString()) && dev.CommConfig.IPAddress.Equals(commConfig.IPAddress));
                    if (device == null)
                    {
                        device = new ScanedCalibrators()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.Network,
                                IPAddress = commConfig.IPAddress,
                                Port = i.ToString()
                            }
                        };
                        ScanedDeviceList.Add(device);
                    }
                }
            }

            // Resequenced once, after all three sources have been merged.
            SequencingService.SetCollectionSequence(ScanedDeviceList);
        }

        #endregion

        #region Route Methods

        /// <summary>
        /// Copies every panel value into commConfig, creating it if needed, and refreshes the USB
        /// identifier list. It then writes the XML to the scan configuration file, closes the panel
        /// and performs a full rescan.
        /// </summary>
        private void ApplySettings()
        {
            if (commConfig == null) commConfig = new CommunicationConfiguration();
            commConfig.CommunicationMode = SelectedCommunicationMode;
            commConfig.SerialPortConfig = SerialPortConfig;
            commConfig.Pid = PID;
            commConfig.Vid = VID;
            commConfig.IPAddress = IPAddress;
            commConfig.ScanStartPort = StartPort;
            commConfig.ScanEndPort = EndPort;
            CalibratorVidPids = GetUSBVidAndPid();

            string commXml = commConfig.BuildXML();
            // FileMode.Create truncates any existing file, so the file ends up holding only the
            // new XML. The writer is flushed while the stream is still open, and disposing the
            // stream then closes the file.
            using (FileStream fs = new FileStream(Cal2FileSystem.Instance.CalibratorScanConfigFile, FileMode.Create))
            {
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(commXml);
                sw.Flush();
            }

            IsOpenSettingsPanel = false;
            InitScanChannels(true);

            // Discovery is stopped only when it is running, and it is then always restarted, so
            // applying settings while discovery is idle still starts it.
            if (discoveryHelper.IsRunning)
            {
                discoveryHelper.StopService();
            }
            discoveryHelper.StartService();
        }
        private void CancelSettings()
        {
            IsOpenSettingsPanel = false;
        }
        private void Settings()
        {
            // Toggles the panel, so one command both opens and closes it. Unlike ApplySettings, it
            // neither saves nor rescans anything.
            IsOpenSettingsPanel = !IsOpenSettingsPanel;
        }
        /// <summary>
        /// In single-select mode, a device counts only once a probe has succeeded and set
        /// CommInstance. In multi-select mode, at least one entry must be checked. Either failure
        /// shows an information message and returns before Abort, so the dialog stays open and
        /// scanning continues.
        /// </summary>
        private void Confirm()
        {
            if (IsSingleSelect)
            {
                if (SelectedScanedDevice == null || SelectedScanedDevice.CommInstance == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                    return;
                }
            }
            else
            {
                if (ScanedDeviceList.All(d => !d.IsChecked))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                    return;
                }
            }

            // The flag is set before the close request so that a later OnClosingWindow call skips
            // its own abort and close request.
            userCloseFlag = true;
            Abort();
            RaiseCloseRequest(true);
        }
        private void Cancel()
        {
            userCloseFlag = true;
            Abort();
            RaiseCloseRequest(false);
        }
        /// <summary>
        /// Handles a window close that Confirm or Cancel did not start. It lets the close go ahead,
        /// stops scanning and discovery, and reports a negative result.
        /// </summary>
        private void OnClosingWindow(CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                Abort();
                RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// Only clears the loop flag and does not wait for the thread. The scan thread stops after
        /// its current 50 ms poll or 500 ms pause, and probes that have already started run to
        /// completion on their own.
        /// </summary>
        private void Abort()
        {
            if (scanThread != null)
            {
                _Scanning = false;
            }
            // Discovery is stopped only while it is running, so a repeated Abort does not stop it
            // a second time.
            if (discoveryHelper != null && discoveryHelper.IsRunning)
            {
                discoveryHelper.StopService();
            }
        }
        #endregion

        #region Methods

        private Thread scanThread;
        /// <summary>
        /// Written by the UI thread and read by the scan thread. It is the only stop signal for
        /// both loops in Scan.
        /// </summary>
        private bool _Scanning;

        /// <summary>
        /// Probe for one candidate entry. Find identifies what answers on Settings and writes the
        /// model, serial number, version, supported task types and communication object into
        /// Device. Some unrecognized replies clear those values instead. Scan creates one instance
        /// per entry and runs its Find on a thread-pool thread.
        /// </summary>
        class FindUsablePort
        {
            internal ScanedCalibrators Device;
            internal CommSettings Settings;
            /// <summary>
            /// Per-instance lock around SCPI execution. Each probe has its own instance, so this
            /// only serializes calls within one probe.
            /// </summary>
            private object _lock = new object();
            
            internal FindUsablePort(ScanedCalibrators device, CommSettings settings)
            {
                Device = device;
                Settings = settings;
            }

            internal void Find()
            {
                try
                {
                    // An empty version reply means nothing recognizable answered, so the entry is
                    // cleared and unchecked.
                    iVersion vs = ConSTScanister.Scan(Settings);
                    if (vs == iVersion.Empty)
                    {
                        ClearDeviceInfo();
                        return;
                    }
                    // Matching works on the upper-cased prefix, and the order of the tests
                    // matters. APC2 is tested before APC, and DPC-HOST and DPC-EX before plain
                    // DPC, so the more specific names win. A prefix matching none of them leaves
                    // CalibratorModel as it was, and the unknown check below then decides.
                    string multip = vs.Prefix.ToUpper();
                    if (multip.Contains("APC2"))
                    {
                        // APC2-HOST 1.1 selects the liquid model, while 1.0 and any other APC2
                        // prefix select the gas model.
                        if (multip.Contains("APC2-HOST 1.0"))
                        {
                            Device.CalibratorModel = CalibratorType.APC2Gas;
                        }
                        else if (multip.Contains("APC2-HOST 1.1"))
                        {
                            Device.CalibratorModel = CalibratorType.APC2Liquid;
                        }
                        else
                        {
                            Device.CalibratorModel = CalibratorType.APC2Gas;
                        }
                        // The folder name joins a fixed asset prefix, chosen by
                        // ACalProductInfo.Company, with two localized strings.
                        string assetPrefix = ACalProductInfo.Company == CompanyName.TelveRiaorronoOEM ? "811A" : "761A";
                        Device.DeviceFolderName = string.Format("{0}{1}{2}", assetPrefix, LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICENUMBER"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_FOLDER"));
                    }
                    else if (multip.Contains("APC"))
                    {
                        Device.CalibratorModel = CalibratorType.APC;
                    }
                    else if (multip.Contains("UTC"))
                    {
                        Device.CalibratorModel = CalibratorType.UTC;
                    }
                    else if (multip.Contains("RTC"))
                    {
                        Device.CalibratorModel = CalibratorType.RTC;
                    }
                    else if (multip.Contains("ATC"))
                    {
                        Device.CalibratorModel = CalibratorType.ATC;
                    }
                    else if (multip.Contains("HPC"))
                    {
                        // HPC-HOST 2.x units are accepted only when the task feature query returns
                        // exactly "1". The IDN reply then picks the variant. Because P27B also
                        // contains P27, the second check overrides the first, so an IDN containing
                        // P27B ends as HPC_A_E. If the IDN contains neither, the model is left
                        // unchanged.
                        if (multip.Contains("HPC-HOST 2."))
                        {
                            string res = GetDataWithSCPICommand("DIAGnostic:FEATures:ENABle? TASK");
                            if (res.Equals("1"))
                            {
                                string idn = GetDataWithSCPICommand("*IDN?");
                                if (!string.IsNullOrEmpty(idn))
                                {
                                    if (idn.Contains("P27")) Device.CalibratorModel = CalibratorType.HPC_A;
                                    if (idn.Contains("P27B")) Device.CalibratorModel = CalibratorType.HPC_A_E;
                                }
                            }
                            else
                            {
                                ClearDeviceInfo();
                                return;
                            }
                        }
                        else
                        {
                            Device.CalibratorModel = CalibratorType.HPC;
                        }
                    }
                    else if (multip.Contains("DPC-HOST"))
                    {
                        // DPC-HOST needs the same task feature answer of "1". Anything else,
                        // including the empty string returned by a failed query, clears the entry.
                        string res = GetDataWithSCPICommand("DIAGnostic:FEATures:ENABle? TASK");
                        if (res.Equals("1"))
                        {
                            Device.CalibratorModel = CalibratorType.DPC2;
                        }
                        else
                        {
                            ClearDeviceInfo();
                            return;
                        }
                    }
                    else if (multip.Contains("DPC-EX"))
                    {
                        // DPC-EX prefixes are rejected when the IDN names PGC-EX or PTR-EX. An
                        // empty IDN still yields DPC2_EX.
                        string idn = GetDataWithSCPICommand("*IDN?");
                        if (!string.IsNullOrEmpty(idn) && (idn.Contains("PGC-EX") || idn.Contains("PTR-EX")))
                        {
                            ClearDeviceInfo();
                            return;
                        }
                        Device.CalibratorModel = CalibratorType.DPC2_EX;
                    }
                    else if (multip.Contains("DPC"))
                    {
                        Device.CalibratorModel = CalibratorType.DPC;
                    }
                    else if (multip.Contains("TAU"))
                    {
                        Device.CalibratorModel = CalibratorType.TAU;
                    }
                    else if (multip.Contains("PCB"))
                    {
                        Device.CalibratorModel = CalibratorType.PCB;
                    }

                    // Without a known model and an assembly entry there is nothing to instantiate,
                    // so the entry is only unchecked. Any serial number and communication object
                    // it held earlier are left in place.
                    if (Device.CalibratorModel.IsUnknown() || string.IsNullOrEmpty(Device.CalibratorModel.AssemblyEntry))
                    {
                        Device.IsChecked = false;
                        return;
                    }
                    // The model's AssemblyEntry type name is resolved by reflection and created
                    // with its parameterless constructor. A name that does not resolve makes
                    // CreateInstance throw, and the outer catch logs it.
                    Type type = Type.GetType(Device.CalibratorModel.AssemblyEntry);
                    ISolutionDevice obj = Activator.CreateInstance(type) as ISolutionDevice;
                    // A created type that does not implement ISolutionDevice gives null, and the
                    // probe ends without changing the entry.
                    if (obj != null && Device != null)
                    {
                        try
                        {
                            // The device is opened only to read its identity. If Open fails, the
                            // entry keeps its earlier values. On success, the serial number and
                            // version are stored, CommInstance keeps the object, and the entry is
                            // enabled and checked.
                            obj.InitializeCommunication(Device.CommConfig);
                            if (!obj.Open()) //更新在线状态
                            {
                                return;
                            }
                            Device.SerialNumber = obj.GetDeviceCode();
                            Device.DeviceVersion = obj.GetDeviceVersion();
                            if (obj is ICalibratorTask)
                            {
                                // Only devices implementing ICalibratorTask report supported UUT
                                // task types. Others keep whatever list the entry already had.
                                Device.SupportedTaskTypes = new ObservableCollection<UUTType>((obj as ICalibratorTask).GetSupportUUTTaskTypes());
                            }
                            Device.CommInstance = obj;
                            Device.TaskEnabled = true;
                            Device.IsChecked = true;
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            return;
                        }
                        finally
                        {
                            // Runs on every path, success included, so the object kept in
                            // CommInstance has already been closed. Close errors are logged on
                            // their own so they cannot hide the outcome above.
                            try
                            {
                                obj.Close();
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }

            /// <summary>
            /// Opens a fresh connection from Settings for a single SCPI query and strips NUL, CR
            /// and LF from the reply, so "1\r\n" compares equal to "1". Any exception closes the
            /// connection, is logged and returns an empty string.
            /// </summary>
            internal string GetDataWithSCPICommand(string command)
            {
                BaseDevice bd = new ConSTBaseDevice(Settings);
                try
                {
                    bd.Open();
                    iSCPICommand cmd = new iSCPICommand(new char[1], System.Text.Encoding.ASCII, new string[] { command });
                    iResult rs;
                    lock (_lock)
                    {
                        rs = bd.Execute(cmd);
                    }
                    string data = rs.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
                    bd.Close();
                    return data;
                }
                catch (Exception ex)
                {
                    bd.Close();
                    Cal2Logger.Instance.Exception(ex);
                    return string.Empty;
                }
            }

            /// <summary>
            /// Resets the entry to an unidentified, disabled and unchecked state, so Confirm and
            /// the default selection in Scan both pass over it.
            /// </summary>
            private void ClearDeviceInfo()
            {
                Device.CalibratorModel = CalibratorType.Unknow;
                Device.SerialNumber = null;
                Device.DeviceVersion = null;
                Device.SupportedTaskTypes = null;
                Device.CommInstance = null;
                Device.TaskEnabled = false;
                Device.IsChecked = false;
            }
        }

        /// <summary>
        /// Each round merges new channels on the dispatcher, builds one CommSettings per entry
        /// according to its mode, and starts FindUsablePort.Find for each entry through
        /// Action.BeginInvoke. It then polls every 50 ms until all probes are complete or scanning
        /// stops, chooses a default selection and pauses 500 ms before the next round.
        /// </summary>
        private void Scan()
        {
            while (_Scanning)
            {
                DispatcherInvoke(() =>
                {
                    // rescanMode false keeps existing entries along with their probe results and
                    // only adds newly found channels.
                    InitScanChannels(false);
                });
                try
                {
                    #region 设备检索
                    List<IAsyncResult> iars = new List<IAsyncResult>();
                    List<CommSettings> settings = new List<CommSettings>();
                    // Exactly one setting is added per entry, so settings[i] always belongs to
                    // ScanedDeviceList[i]. A mode other than the three handled below leaves that
                    // setting null.
                    for (int i = 0; i < ScanedDeviceList.Count; i++)
                    {
                        ScanedCalibrators device = ScanedDeviceList[i];
                        CommSettings commSetting = null;
                        if (device.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
                        {
                            // Serial entries take baud rate, data bits, stop bits and parity from
                            // commConfig, not from the entry's own SerialPortConfig.
                            commSetting = new SerialPortCommSettings(device.CommConfig.SerialPort, commConfig.SerialPortConfig.Baudrate, commConfig.SerialPortConfig.DataBits, commConfig.SerialPortConfig.StopBits, commConfig.SerialPortConfig.Parity);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.USB)
                        {
                            // VID and PID are stored as hex text, so a value such as 00FF parses
                            // to 255.
                            ushort vid = ushort.Parse(device.CommConfig.Vid, NumberStyles.HexNumber);
                            ushort pid = ushort.Parse(device.CommConfig.Pid, NumberStyles.HexNumber);
                            commSetting = new UsbCommSettings(vid, pid, device.CommConfig.Location);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.Network)
                        {
                            // Port text was produced by int.ToString when the entry was created,
                            // so int.Parse reads it back unchanged.
                            commSetting = new SocketCommSettings(System.Net.IPAddress.Parse(device.CommConfig.IPAddress), int.Parse(device.CommConfig.Port), true);
                        }
                        settings.Add(commSetting);

                        // The finder holds the list entry itself, so whatever Find writes shows up
                        // directly on the entry in ScanedDeviceList.
                        FindUsablePort finder = new FindUsablePort(ScanedDeviceList[i], settings[i]);
                        Action theDelegate = new Action(finder.Find);
                        // Find catches and logs its own exceptions, so only IsCompleted is needed
                        // from the returned result.
                        var iar = theDelegate.BeginInvoke(null, null);
                        iars.Add(iar);
                    }
                    #endregion

                    #region 等待结果
                    // This wait ends either when every probe has completed or when Abort clears
                    // _Scanning. In the second case the probes keep running and no selection is
                    // made.
                    while (_Scanning)
                    {
                        Thread.Sleep(50);
                        if (iars.All(iar => iar.IsCompleted))
                        {
                            #region 扫描AAA
                            // Any entry in the list clears the message, so the not-found text
                            // appears only when the list is empty. An existing selection is kept
                            // while it still has a communication object. Otherwise the first entry
                            // with CommInstance and TaskEnabled set is selected, or null if no
                            // entry qualifies.
                            if (ScanedDeviceList.Any(device => device != null))
                            {
                                ScanMessage = string.Empty;
                                if (SelectedScanedDevice == null || SelectedScanedDevice.CommInstance == null)
                                {
                                    SelectedScanedDevice = ScanedDeviceList.FirstOrDefault(device => device.CommInstance != null && device.TaskEnabled);
                                }
                            }
                            else
                            {
                                ScanMessage = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE");
                            }
                            break;
                            #endregion
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // A failure while building settings, such as an unparsable address or port, is
                    // logged, and the loop continues after the pause.
                    Cal2Logger.Instance.Exception(ex);
                }
                // The pause between rounds. Together with the 50 ms polling, it sets how often
                // attached devices are probed again.
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Clears the status message, rebuilds the list from scratch with a full rescan including
        /// the driver prompt, and restarts network discovery. The saved configuration is not read
        /// again.
        /// </summary>
        private void Reset()
        {
            ScanMessage = string.Empty;
            InitScanChannels(true);
            if (discoveryHelper.IsRunning)
            {
                discoveryHelper.StopService();
            }
            discoveryHelper.StartService();
        }

        /// <summary>
        /// Collects VID/PID pairs from the child nodes of USBConfig in the devices file whose
        /// IsCalibrator attribute is "1" and Mode is "USB". A missing file yields an empty list,
        /// and duplicate pairs are added only once.
        /// </summary>
        private List<USBVidPid> GetUSBVidAndPid()
        {
            List<USBVidPid> vidPids = new List<USBVidPid>();
            if (File.Exists(Cal2FileSystem.Instance.DevicesUSBFile))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, Load does not fetch external entities or DTD references named
                // in the file.
                doc.XmlResolver = null;
                doc.Load(Cal2FileSystem.Instance.DevicesUSBFile);
                foreach (XmlNode node in doc.SelectSingleNode("USBConfig").ChildNodes)
                {
                    if (node.Attributes["IsCalibrator"].Value == "1" && node.Attributes["Mode"].Value == "USB")
                    {
                        uint vid;
                        uint pid;
                        // The first two characters are dropped before hex parsing, so "0x0A1B"
                        // becomes 0A1B, which is 2587. A value that fails to parse leaves 0
                        // through TryParse.
                        uint.TryParse(node.Attributes["Vid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                        uint.TryParse(node.Attributes["Pid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);
                        // The ushort cast truncates any value above 65535.
                        USBVidPid vidpid = new USBVidPid((ushort)vid, (ushort)pid);
                        if (!vidPids.Any(vp => vp.VID == vidpid.VID && vp.PID == vidpid.PID))
                        {
                            vidPids.Add(vidpid);
                        }
                    }
                }
            }
            return vidPids;
        }
        #endregion
    }
}
