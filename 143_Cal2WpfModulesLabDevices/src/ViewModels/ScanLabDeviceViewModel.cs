/*
 * Scans for instances of one configurable lab device over serial and USB, network ports, Bluetooth
 * or GPIB, and lets the user pick one. The constructor loads or creates the saved scan settings,
 * fills ScanedDeviceList through InitScanChannels and starts a background thread. That thread's
 * Scan loop adds newly seen channels on the UI thread, then probes every listed channel in
 * parallel with FindUsablePort, which opens the device, checks its identity and records its serial
 * number and ranges. Settings edited in the panel reach the scan only through ApplySettings, which
 * saves them and rebuilds the list. Confirm, Cancel and window closing stop the thread and raise a
 * close request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml;
using Cal2.Core.Services;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Core.CommClient.GPIB;
using Selbera.Comm.Core.Data;
using Selbera.Comm.Devices;
using Selbera.Drivers.DriverInstaller;
using Selbera.IO.USB;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    /// <summary>
    /// ScanLabDeviceViewモデル
    /// </summary>
    public class ScanLabDeviceViewModel : ViewModel
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="scanLabDevice">對應計量院設備</param>
        public ScanLabDeviceViewModel(ConfigurableDevice scanLabDevice)
        {
            // Each command wraps one of the private handlers below; ApplySettings is also called
            // directly from this constructor and from InitScanChannels.
            SettingCommand = new DelegateCommand(Settings);
            ConfirmCommand = new DelegateCommand(Confirm);
            CancelCommand = new DelegateCommand(Cancel);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            ResetCommand = new DelegateCommand(Reset);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            _ScanLabDevice = scanLabDevice;
            // _ScanLabDevice is dereferenced here, so the constructor requires a non-null device
            // even though InitScanChannels checks it for null later.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_LABDEVICE_SCANWINDOWTITLE") + " - " + _ScanLabDevice.DeviceName;
            // GPIB is offered here but has no panel flag in the SelectedCommunicationMode setter;
            // it is tracked by IsGPIB instead. ZIGBEE, which GetVidAndPid handles, is not offered.
            CommunicationModeList = new ObservableCollection<CommunicationMode>()
            { 
                CommunicationMode.Default, 
                CommunicationMode.Network, 
                CommunicationMode.Bluetooth, 
                CommunicationMode.GPIB
            };
            // When a saved configuration exists it is used as loaded and not written back;
            // otherwise the backing-field defaults are saved through ApplySettings.
            if (File.Exists(Cal2FileSystem.Instance.LabDeviceScanConfigFile))
            {
                using (var reader = new StreamReader(Cal2FileSystem.Instance.LabDeviceScanConfigFile))
                {
                    commConfig = CommunicationConfiguration.LoadConfig(reader.ReadToEnd());
                    SelectedCommunicationMode = commConfig.CommunicationMode;
                    IsBLED = commConfig.IsBLEDevice;
                    SerialPortConfig = commConfig.SerialPortConfig;
                    IPAddress = commConfig.IPAddress;
                    // StartPort is assigned before EndPort, and each setter pulls the other end so
                    // that the range spans at most 10 ports. Example: with the field defaults
                    // 8000/8000 and a saved range 8000–8020, StartPort stays 8000, then EndPort
                    // 8020 pushes StartPort to 8010, so the loaded range becomes 8010–8020.
                    StartPort = commConfig.ScanStartPort;
                    EndPort = commConfig.ScanEndPort;
                }
            }
            else
            {
                // Setting the mode through the property also sets IsShowDefaultConfig.
                // ApplySettings then creates commConfig, writes the file and performs a first
                // rescan.
                SelectedCommunicationMode = CommunicationMode.Default;
                ApplySettings();
            }
            // The USB search in InitScanChannels reads this list, so it must be ready before the
            // rescan below; on the no-file path ApplySettings has already computed it once.
            LabDeviceVidPids = GetVidAndPid(SelectedCommunicationMode);

            // A full rescan with the loaded settings. On the no-file path ApplySettings has
            // already done one, so the list is cleared and rebuilt again.
            InitScanChannels(true);
            IsGPIB = _SelectedCommunicationMode == CommunicationMode.GPIB;

            // A background thread does not keep the process alive. Its culture is applied before
            // Start, so strings localized on that thread follow the UI language.
            scanThread = new Thread(Scan) { IsBackground = true };
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }

        #region Fields & Properties

        /// <summary>
        /// コマンド：設置パネルを開く/閉じる
        /// </summary>
        public IDelegateCommand SettingCommand { get; private set; }

        /// <summary>
        /// コマンド：確定
        /// </summary>
        public IDelegateCommand ConfirmCommand { get; private set; }

        /// <summary>
        /// コマンド：もう一度スキャン
        /// </summary>
        public IDelegateCommand ResetCommand { get; private set; }

        /// <summary>
        /// コマンド：キャンセル
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// コマンド：一部分を設置
        /// </summary>
        public IDelegateCommand ApplySettingsCommand { get; private set; }

        /// <summary>
        /// コマンド：一部分をキャンセル
        /// </summary>
        public IDelegateCommand CancelSettingsCommand { get; private set; }

        /// <summary>
        ///コマンド：WindowClosingイベント
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        /// <summary>
        /// Filled by MEF composition through the Import attribute and null until composition runs.
        /// InitScanChannels uses it to show the driver installation dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private bool _IsOpenSettingsPanel = false;

        /// <summary>
        /// Getter/Settings 一部分を設置するか
        /// </summary>
        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set { SetPropertyValue(ref _IsOpenSettingsPanel, value, nameof(IsOpenSettingsPanel)); }
        }

        /// <summary>
        /// Bound list of candidate channels. InitScanChannels adds entries and only a rescan clears
        /// them, while probe threads in Scan write results into the items themselves.
        /// </summary>
        private ObservableCollection<ScanLabDevice> _ScanedDeviceList = new ObservableCollection<ScanLabDevice>();

        /// <summary>
        /// Getter/Settings ScanするジョイントCHリスト
        /// </summary>
        public ObservableCollection<ScanLabDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue(ref _ScanedDeviceList, value, nameof(ScanedDeviceList)); }
        }

        private ScanLabDevice _SelectedScanedDevice;

        /// <summary>
        /// Getter/Settings それぞれ使えるジョイントCH
        /// </summary>
        public ScanLabDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set { SetPropertyValue(ref _SelectedScanedDevice, value, nameof(SelectedScanedDevice)); }
        }

        /// <summary>
        /// Has no change notification and is consumed only by the USB search in InitScanChannels.
        /// When the device file exists, it is null for every mode other than Default and ZIGBEE.
        /// </summary>
        private List<USBVidPid> _LabDeviceVidPids;

        /// <summary>
        /// Getter/Settings 計量院設備のVid & Pidリスト
        /// </summary>
        public List<USBVidPid> LabDeviceVidPids
        {
            get { return _LabDeviceVidPids; }
            set { _LabDeviceVidPids = value; }
        }

        /// <summary>
        /// Option lists for the serial settings in the panel; nothing here checks SerialPortConfig
        /// against them.
        /// </summary>
        private List<int> _BaudrateList = new List<int>() { 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
        /// <summary>
        /// シリアルポートの通信速度リスト。
        /// </summary>
        public List<int> BaudrateList
        {
            get { return _BaudrateList; }
            set { SetPropertyValue(ref _BaudrateList, value, nameof(BaudrateList)); }
        }

        private List<int> _DataBitsList = new List<int>() { 5, 6, 7, 8 };
        /// <summary>
        /// シリアルポートデータビットリスト。
        /// </summary>
        public List<int> DataBitsList
        {
            get { return _DataBitsList; }
            set { SetPropertyValue(ref _DataBitsList, value, nameof(DataBitsList)); }
        }

        private List<StopBits> _StopBitsList = new List<StopBits>() { StopBits.One, StopBits.Two, StopBits.OnePointFive };
        /// <summary>
        /// シリアルポートストップビットリスト。
        /// </summary>
        public List<StopBits> StopBitsList
        {
            get { return _StopBitsList; }
            set { SetPropertyValue(ref _StopBitsList, value, nameof(StopBitsList)); }
        }

        private List<Parity> _ParityList = new List<Parity>() { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
        /// <summary>
        /// パリティリスト。
        /// </summary>
        public List<Parity> ParityList
        {
            get { return _ParityList; }
            set { SetPropertyValue(ref _ParityList, value, nameof(ParityList)); }
        }

        /// <summary>
        /// Defaults used when no saved configuration exists; the constructor replaces the whole
        /// object with the saved one.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig()
        {
            Baudrate = 9600,
            DataBits = 8,
            StopBits = StopBits.Two,
            Parity = Parity.None
        };

        /// <summary>
        /// シリアルポート通信設置オブジェクト。
        /// </summary>
        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set { SetPropertyValue(ref _SerialPortConfig, value, nameof(SerialPortConfig)); }
        }

        /// <summary>
        /// The last applied scan configuration. InitScanChannels and Scan read the mode, serial
        /// parameters and IP address from it, so panel edits to those take effect only after
        /// ApplySettings. It stays null until the constructor loads it or ApplySettings creates it.
        /// </summary>
        private CommunicationConfiguration commConfig = null;

        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        /// <summary>
        /// Scan通信方式のリスト。
        /// </summary>
        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set { SetPropertyValue(ref _CommunicationModeList, value, nameof(CommunicationModeList)); }
        }

        private CommunicationMode _SelectedCommunicationMode;
        /// <summary>
        /// Getter/Settings Scanの通信モード。
        /// </summary>
        public CommunicationMode SelectedCommunicationMode
        {
            get { return _SelectedCommunicationMode; }
            set
            {
                // The panel flags are recomputed only when SetPropertyValue reports a change. For
                // GPIB all three flags stay false.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, nameof(SelectedCommunicationMode)))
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

        private bool _IsShowSerialPortConfig;
        /// <summary>
        /// シリアルポート設置を表示するかを取得/設置します。
        /// </summary>
        public bool IsShowSerialPortConfig
        {
            get { return _IsShowSerialPortConfig; }
            set { SetPropertyValue(ref _IsShowSerialPortConfig, value, nameof(IsShowSerialPortConfig)); }
        }

        private bool _IsShowNetworkConfig;
        /// <summary>
        /// ネットワーク設置を表示するかを取得/設置します。
        /// </summary>
        public bool IsShowNetworkConfig
        {
            get { return _IsShowNetworkConfig; }
            set { SetPropertyValue(ref _IsShowNetworkConfig, value, nameof(IsShowNetworkConfig)); }
        }

        private bool _IsShowUSBConfig = false;
        /// <summary>
        /// USB設置を表示するかを取得/設置します。
        /// </summary>
        public bool IsShowUSBConfig
        {
            get { return _IsShowUSBConfig; }
            set { SetPropertyValue(ref _IsShowUSBConfig, value, nameof(IsShowUSBConfig)); }
        }

        private bool _IsGPIB;
        /// <summary>
        /// GPIB通信モードかを取得/設置します。
        /// </summary>
        public bool IsGPIB
        {
            get { return _IsGPIB; }
            set { SetPropertyValue(ref _IsGPIB, value, nameof(IsGPIB)); }
        }

        private bool _IsShowDefaultConfig;
        /// <summary>
        /// Defaultモード設定を表示するかを取得/設置します。
        /// </summary>
        public bool IsShowDefaultConfig
        {
            get { return _IsShowDefaultConfig; }
            set { SetPropertyValue(ref _IsShowDefaultConfig, value, nameof(IsShowDefaultConfig)); }
        }

        private string _IPAddress;
        /// <summary>
        /// Getter/Settings IPAddress
        /// </summary>
        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, nameof(IPAddress)); }
        }

        private int _StartPort = 8000;
        /// <summary>
        /// スキャン開始ポート番号。
        /// </summary>
        public int StartPort
        {
            get { return _StartPort; }
            set
            {
                SetPropertyValue(ref _StartPort, value, nameof(StartPort));
                // Example: with EndPort 8020, setting StartPort to 8005 gives 8020 − 8005 = 15 >
                // 10, so EndPort becomes 8015. A StartPort above EndPort is left as is, and the
                // Network loop in InitScanChannels then adds no ports.
                if (EndPort - value > 10) EndPort = value + 10;
            }
        }

        private int _EndPort = 8000;
        /// <summary>
        /// スキャン終了ポート番号。
        /// </summary>
        public int EndPort
        {
            get { return _EndPort; }
            set
            {
                SetPropertyValue(ref _EndPort, value, nameof(EndPort));
                // Mirrors StartPort: setting EndPort to 8030 with StartPort 8000 moves StartPort
                // to 8020. The nested setter does not bounce back, because after the adjustment
                // the difference is exactly 10.
                if (value - StartPort > 10) StartPort = value - 10;
            }
        }

        private string _VID;
        /// <summary>
        /// Getter/Settings VID
        /// </summary>
        public string VID
        {
            get { return _VID; }
            set { SetPropertyValue(ref _VID, value, nameof(VID)); }
        }

        private string _PID;
        /// <summary>
        /// Getter/Settings PID
        /// </summary>
        public string PID
        {
            get { return _PID; }
            set { SetPropertyValue(ref _PID, value, nameof(PID)); }
        }

        private string _Title = string.Empty;
        /// <summary>
        /// Getter/Settings ウィンドウタイトル
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, nameof(Title)); }
        }

        /// <summary>
        /// Created and started once in the constructor. Reset and ApplySettings do not restart it,
        /// and here it is stopped only through Abort.
        /// </summary>
        private Thread scanThread;

        /// <summary>
        /// The device definition being scanned for. Every ScanLabDevice created here points its
        /// DeviceInfo at this object, and FindUsablePort uses its AssemblyEntry to instantiate the
        /// driver.
        /// </summary>
        private ConfigurableDevice _ScanLabDevice;

        /// <summary>
        /// Filled from the adapter's friendly name during a Bluetooth scan, and read by Scan for
        /// every adapter-based probe; it has no change notification.
        /// </summary>
        private string _SelectedBLEDSerialPort;
        /// <summary>
        /// Bluetoothアダプターのシリアルポートを取得/設置する。
        /// </summary>
        public string SelectedBLEDSerialPort
        {
            get { return _SelectedBLEDSerialPort; }
            set { _SelectedBLEDSerialPort = value; }
        }

        /// <summary>
        /// CreateClient and the Bluetooth branch read this value live. It therefore selects the
        /// scanner and the adapter path even before ApplySettings stores it in commConfig.
        /// </summary>
        private bool _IsBLED;
        /// <summary>
        /// Bluetoothアダプターに接続するかどうかを取得/設置します。
        /// </summary>
        public bool IsBLED
        {
            get { return _IsBLED; }
            set { SetPropertyValue(ref _IsBLED, value, nameof(IsBLED)); }
        }

        private bool _IsShowBluetoothConfig = false;
        /// <summary>
        /// Bluetoothを表示するかを取得/設置します
        /// </summary>
        public bool IsShowBluetoothConfig
        {
            get { return _IsShowBluetoothConfig; }
            set { SetPropertyValue(ref _IsShowBluetoothConfig, value, nameof(IsShowBluetoothConfig)); }
        }

        /// <summary>
        /// The Bluetooth scanner created through reflection, and its type. Both are set by
        /// CreateClient, and the scanner is invoked through its ScanStation method.
        /// </summary>
        private object _Instance;
        private Type _TypeObj;

        /// <summary>
        /// Becomes true once Confirm or Cancel has started closing, so OnClosingWindow does not
        /// abort again or raise a second close request.
        /// </summary>
        private bool userCloseFlag = false;

        #endregion

        /// <summary>
        /// Builds or extends ScanedDeviceList for the mode stored in commConfig. With rescanMode
        /// true, the list is cleared, a new Bluetooth client is created, driver and GPIB dialogs
        /// may appear, and the first entry is selected. With false, as Scan calls it on each pass,
        /// it only appends channels not yet listed. Each mode deduplicates on its own key: serial
        /// port name, USB location, network port text, Bluetooth MAC address or GPIB address.
        /// </summary>
        private void InitScanChannels(bool rescanMode)
        {
            if (rescanMode)
            {
                ScanedDeviceList.Clear();
                // The scanner is reloaded on each Bluetooth rescan, so a changed IsBLED loads the
                // matching assembly.
                if (commConfig.CommunicationMode == CommunicationMode.Bluetooth) CreateClient();
            }

            // Default mode lists every serial port the system reports, plus every attached USB
            // device whose VID/PID pair is in LabDeviceVidPids.
            if (commConfig.CommunicationMode == CommunicationMode.Default)
            {
                string[] ports = SerialPort.GetPortNames();
                for (int i = 0; i < ports.Length; i++)
                {
                    // Matches by port name only, so entries without a serial port, such as USB
                    // ones, never match.
                    ScanLabDevice dev1 = ScanedDeviceList.FirstOrDefault((ScanLabDevice dev) => {
                        if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.SerialPort)) return false;
                        return dev.CommConfig.SerialPort.Equals(ports[i]);
                    });

                    if (dev1 == null)
                    {
                        dev1 = new ScanLabDevice()
                        {
                            DeviceInfo = _ScanLabDevice,
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.SerialPort,
                                SerialPortConfig = commConfig.SerialPortConfig,
                                SerialPort = ports[i]
                            }
                        };
                        ScanedDeviceList.Add(dev1);
                    }
                }

                // USBDevice.Find fills this, keyed by VID/PID pair. If anything in the try throws,
                // the empty catch keeps whatever was gathered and listing continues.
                Dictionary<USBVidPid, List<DeviceProperties>> properties = new Dictionary<USBVidPid, List<DeviceProperties>>();
                try
                {
                    if (rescanMode)
                    {
                        if (_ScanLabDevice != null)
                        {
                            List<ConfigurableDevice> drivers = new List<ConfigurableDevice>();

                            // The scanned device is offered for driver installation only when it
                            // is online with its driver installed and auto-install is enabled.
                            // Detected FTDI devices in the same state are added once per device
                            // name.
                            USBDeviceStatus status = _ScanLabDevice.GetDeviceStatus();
                            if (status == USBDeviceStatus.OnlineAndInstalledDriver && _ScanLabDevice.EnableAutoInstallDriver)
                            {
                                drivers.Add(_ScanLabDevice);
                            }

                            USBDriverInstaller.GetDetectedDeviceDrivers(TelveriaSoftwareName.Unknown).ForEach((DeviceInfo t) =>
                            {
                                if (t.IsFTDI && t.Status == USBDeviceStatus.OnlineAndInstalledDriver
                                && !drivers.Any((ConfigurableDevice t1) => t1.DeviceName == t.DeviceName))
                                {
                                    drivers.Add(new ConfigurableDevice()
                                    {
                                        DeviceName = t.DeviceName,
                                        DriverInstallStatus = t.GetDeviceStatusString(),
                                        DeviceResxName = t.ResxName
                                    });
                                }
                            });

                            // The dialog opens only when at least one candidate was collected.
                            // This code runs only in rescan mode, so the background loop never
                            // shows it.
                            if (drivers.Count > 0)
                            {
                                InstallDriverProgrammViewModel viewModel
                                    = new InstallDriverProgrammViewModel(drivers);
                                _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_InstallDriverProgrammView", viewModel);
                            }
                        }
                    }
                    // Runs in both modes, so newly attached USB devices appear without a rescan.
                    USBDevice.Find(LabDeviceVidPids, ref properties);
                }
                catch { }
                foreach (List<DeviceProperties> propertyList in properties.Values)
                {
                    foreach (DeviceProperties dp in propertyList)
                    {
                        ScanLabDevice dev2 = ScanedDeviceList.FirstOrDefault((ScanLabDevice dev) =>
                        {
                            if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Vid) || string.IsNullOrEmpty(dev.CommConfig.Pid)) return false;
                            // USB entries are identified by physical location, so two units with
                            // the same VID/PID on different ports become separate entries.
                            return dev.CommConfig.Location.Equals(dp.DeviceLocation);
                        });
                        if (dev2 == null)
                        {
                            // VID and PID are stored as four-digit uppercase hex text (for
                            // example, 255 becomes "00FF"). Scan parses them back with
                            // AllowHexSpecifier.
                            dev2 = new ScanLabDevice()
                            {
                                DeviceInfo = _ScanLabDevice,
                                CommConfig = new CommunicationConfiguration()
                                {
                                    CommunicationMode = CommunicationMode.USB,
                                    Vid = dp.VID.ToString("X4"),
                                    Pid = dp.PID.ToString("X4"),
                                    Location = dp.DeviceLocation
                                }
                            };
                            ScanedDeviceList.Add(dev2);
                        }
                    }
                }
            }
            else if (commConfig.CommunicationMode == CommunicationMode.Network)
            {
                // Adds one entry per port in the inclusive range, all with the IP address from
                // commConfig; for example, 8000–8010 gives eleven entries. The range comes from
                // the live StartPort and EndPort properties, not from commConfig.
                for (int i = StartPort; i <= EndPort; i++)
                {
                    ScanLabDevice dev3 = ScanedDeviceList.FirstOrDefault((ScanLabDevice dev) =>
                    {
                        if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Port)) return false;
                        // Deduplicated by port text alone, so an entry added earlier for the same
                        // port keeps its old IP address until a rescan clears the list.
                        return dev.CommConfig.Port.Equals(i.ToString());
                    });
                    if (dev3 == null)
                    {
                        dev3 = new ScanLabDevice()
                        {
                            DeviceInfo = _ScanLabDevice,
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = commConfig.CommunicationMode,
                                IPAddress = commConfig.IPAddress,
                                Port = i.ToString()
                            }
                        };
                        ScanedDeviceList.Add(dev3);
                    }
                }
            }
            else if (commConfig.CommunicationMode == CommunicationMode.Bluetooth)
            {
                // _TypeObj comes from CreateClient, which runs only in rescan mode, so background
                // passes reuse the scanner from the last rescan.
                MethodInfo scanAction = _TypeObj.GetMethod("ScanStation");
                List<BLEStation> stations = new List<BLEStation>();
                try
                {
                    // The PID to search for is looked up from the DeviceID of a fresh instance of
                    // the scanned device's type.
                    string pid = BLEConfigHelper.Instance.GetPidByDeviceID((Activator.CreateInstance(TypeLoader.GetTypeWithCache(_ScanLabDevice.AssemblyEntry)) as ISolutionDevice).DeviceID);

                    if (IsBLED)
                    {
                        List<DeviceProperties> tempDp = new List<DeviceProperties>();
                        // Looks for the Bluetooth adapter by a fixed USB VID/PID. The first
                        // match's friendly name carries its COM port in parentheses; for example,
                        // "Adapter (COM5)" yields "COM5".
                        USBDevice.Find(0x2458, 0x0001, ref tempDp);
                        if (tempDp.Count > 0)
                        {
                            string[] sp = tempDp[0].FriendlyName.Split('(');
                            SelectedBLEDSerialPort = sp[1].Replace(")", "");
                        }
                        else
                        {
                            // Without the adapter, the code falls back to direct scanning. It
                            // clears IsBLED and calls ApplySettings, which saves that change and
                            // rescans with the other scanner, then returns so this call adds
                            // nothing more. The nested rescan cannot reach this branch again
                            // because IsBLED is now false.
                            ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                            SelectedBLEDSerialPort = "COM1";
                            IsBLED = false;
                            ApplySettings();
                            return;
                        }
                        // The adapter-based scanner takes the COM port as an extra first argument.
                        // Any exception from the invoke is swallowed, and stations then stays the
                        // empty list.
                        stations = scanAction.Invoke(_Instance, new object[] { SelectedBLEDSerialPort, pid, "2E19" }) as List<BLEStation>;
                    }
                    else
                        stations = scanAction.Invoke(_Instance, new object[] { pid, "2E19" }) as List<BLEStation>;
                }
                catch (Exception)
                {
                }
                // Only stations whose PID is flagged as a lab device are added, once per MAC
                // address. Each entry records whether the adapter path was used and which COM port
                // it used.
                foreach (BLEStation station in stations)
                {
                    bool islabdevice = BLEConfigHelper.Instance.GetIsLabDeviceByPid(station.Pid);
                    if (!ScanedDeviceList.Any(t => t.CommConfig.BLEMacAddress.Equals(station.Mac)) && islabdevice)
                    {
                        ScanedDeviceList.Add(new ScanLabDevice()
                        {
                            DeviceInfo = _ScanLabDevice,
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.Bluetooth,
                                BLEMacAddress = station.Mac,
                                IsBLEDevice = IsBLED,
                                BLEDSerialPort = SelectedBLEDSerialPort,
                                Vid = station.Vid,
                                Pid = station.Pid,
                                AdvVersion = station.AdvVersion
                            }
                        });
                    }
                }
                // The Bluetooth branch sequences and selects here, and the common tail at the end
                // of the method does the same again on the same list.
                SequencingService.SetCollectionSequence(ScanedDeviceList);
                if (rescanMode && ScanedDeviceList.Count > 0) SelectedScanedDevice = ScanedDeviceList[0];
            }
            else if (commConfig.CommunicationMode == CommunicationMode.GPIB)
            {
                try
                {
                    // Each GPIB resource address becomes one entry. Scan later identifies these
                    // entries with an inline query rather than a FindUsablePort probe.
                    var resources = GPIBResourceManager.GetResources();
                    for (int i = 0; i < resources.Length; i++)
                    {
                        var resource = resources[i];
                        ScanLabDevice dev3 = ScanedDeviceList.FirstOrDefault((ScanLabDevice dev) =>
                        {
                            return dev.CommConfig.GPIBAddress == resource;
                        });
                        if (dev3 == null)
                        {
                            dev3 = new ScanLabDevice()
                            {
                                DeviceInfo = _ScanLabDevice,
                                CommConfig = new CommunicationConfiguration()
                                {
                                    CommunicationMode = CommunicationMode.GPIB,
                                    GPIBAddress = resource,
                                }
                            };
                            ScanedDeviceList.Add(dev3);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are reported only during a rescan and only for GPIBException, matched
                    // by comparing its message with the enum member names. Background passes fail
                    // silently and try again on the next pass.
                    if (rescanMode && ex is GPIBException gpibException)
                    {
                        if (gpibException.Message == GPIBExceptionMessage.Unknown.ToString())
                        {
                            ACalMessageBox.ShowResxError("LANG_DRIVERPROGRAM_GPIB_UNKNOWN");
                        }
                        // Library errors offer a button that opens a localized download location
                        // through the shell; choosing OK just closes the message.
                        if (gpibException.Message == GPIBExceptionMessage.BadLibrary.ToString())
                        {
                            ACalMessageBoxButton yes = new ACalMessageBoxButton()
                            {
                                Content = LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_DOWNDRIVER"),
                                ClickResult = MessageBoxResult.Yes,
                                IsDefault = true
                            };
                            ACalMessageBoxButton ok = new ACalMessageBoxButton()
                            {
                                Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK"),
                                ClickResult = MessageBoxResult.OK,
                                IsDefault = true
                            };
                            var btns = new List<ACalMessageBoxButton>() { yes, ok };
                            var result = ACalMessageBox.Show(
                                LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"),
                                LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_ERROR"),
                                MessageBoxImage.Error, btns);
                            if (result == MessageBoxResult.Yes)
                            {
                                Process.Start(LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_DOWNDRIVERLINK"));
                            }
                        }
                        if (gpibException.Message == GPIBExceptionMessage.NoLibrary.ToString())
                        {
                            ACalMessageBoxButton yes = new ACalMessageBoxButton()
                            {
                                Content = LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_DOWNDRIVER"),
                                ClickResult = MessageBoxResult.Yes,
                                IsDefault = true
                            };
                            ACalMessageBoxButton ok = new ACalMessageBoxButton()
                            {
                                Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK"),
                                ClickResult = MessageBoxResult.OK,
                                IsDefault = true
                            };
                            var btns = new List<ACalMessageBoxButton>() { yes, ok };
                            var result = ACalMessageBox.Show(
                                LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"),
                                LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_NODRIVER"),
                                MessageBoxImage.Error, btns);
                            if (result == MessageBoxResult.Yes)
                            {
                                Process.Start(LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_GPIB_DOWNDRIVERLINK"));
                            }
                        }
                        if (gpibException.Message == GPIBExceptionMessage.NoBoard.ToString())
                        {
                            ACalMessageBox.ShowResxError("LANG_DRIVERPROGRAM_GPIB_NOTFOUND");
                        }
                    }
                }
            }
            // After every pass, rescan or not, the list is handed to SequencingService. Only a
            // rescan that found entries moves the selection to the first one.
            SequencingService.SetCollectionSequence(ScanedDeviceList);
            if (rescanMode && ScanedDeviceList.Count > 0) SelectedScanedDevice = ScanedDeviceList[0];
        }

        /// <summary>
        /// Loads the Bluetooth scanner from an assembly in the same folder as this one: the direct
        /// scanner when IsBLED is false, the adapter client when it is true. The previous instance
        /// is disposed first. If creating the new one fails, _Instance stays null while _TypeObj
        /// remains set.
        /// </summary>
        private void CreateClient()
        {
            DisposeClient();
            string dllPath = null;
            string typeName = null;

            if (!IsBLED)
            {
                dllPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Selbera.IO.Win10BLE.dll";
                typeName = "Selbera.IO.Win10BLE.WindowsBLEScanner";
            }
            else
            {
                dllPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Selbera.IO.BLE11x.dll";
                typeName = "Selbera.IO.BLE11x.BLE11xCommClient";
            }

            var assembly = Assembly.LoadFrom(dllPath);
            _TypeObj = assembly.GetType(typeName);
            if (assembly != null && _TypeObj != null)
            {
                try
                {
                    // The created object is later driven only by reflection through its
                    // ScanStation method, so no interface is required of it here.
                    _Instance = Activator.CreateInstance(_TypeObj);
                }
                catch { }
            }
        }
        private void DisposeClient()
        {
            if (_Instance != null && _Instance is ICommClient client)
                client.Dispose();
            _Instance = null;
            // Forces a collection after releasing the old scanner, before a new one is loaded.
            GC.Collect();
        }
        /// <summary>
        /// Copies the panel values into commConfig and overwrites the settings file with their XML.
        /// It then refreshes the VID/PID list before rescanning, because the USB search reads that
        /// list.
        /// </summary>
        private void ApplySettings()
        {
            // On the no-file constructor path, this is where commConfig is first created.
            if (commConfig == null) commConfig = new CommunicationConfiguration();
            commConfig.CommunicationMode = SelectedCommunicationMode;
            commConfig.SerialPortConfig = SerialPortConfig;
            commConfig.IPAddress = IPAddress;
            commConfig.ScanStartPort = StartPort;
            commConfig.ScanEndPort = EndPort;
            commConfig.IsBLEDevice = IsBLED;
            string xml = commConfig.BuildXML();
            // FileMode.Create truncates an existing file. The writer itself is never disposed, so
            // it is flushed before the stream is closed.
            using (var stream = new FileStream(Cal2FileSystem.Instance.LabDeviceScanConfigFile, FileMode.Create))
            {
                StreamWriter writer = new StreamWriter(stream);
                writer.Write(xml);
                writer.Flush();
            }
            LabDeviceVidPids = GetVidAndPid(SelectedCommunicationMode);
            IsOpenSettingsPanel = false;
            InitScanChannels(true);
            IsGPIB = _SelectedCommunicationMode == CommunicationMode.GPIB;
        }

        /// <summary>
        /// Only hides the panel; the edited property values are kept, and the next ApplySettings
        /// saves them.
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
        /// The flag is set before stopping the scan thread, so a closing event that follows the
        /// close request does no repeated work. Confirm passes true where Cancel passes false.
        /// </summary>
        private void Confirm()
        {
            userCloseFlag = true;
            Abort();
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Handles a close that did not start from Confirm or Cancel, such as the window's close
        /// button. The close is allowed, the scan thread is stopped and a close request with false
        /// is raised.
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

        private void Cancel()
        {
            userCloseFlag = true;
            Abort();
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Aborts the scan thread and swallows any exception from the abort so closing continues.
        /// Probes already running on pool threads are not stopped by this.
        /// </summary>
        private void Abort()
        {
            if (scanThread != null)
            {
                try { scanThread.Abort(); }
                catch { }
            }
        }

        /// <summary>
        /// Probes one candidate channel on a thread-pool thread. It instantiates the scanned device
        /// type and opens it with the candidate's CommConfig. If the device answers as expected, it
        /// writes the serial number and ranges onto the ScanLabDevice item, which is the same
        /// object held in ScanedDeviceList because Scan's snapshot copies references.
        /// </summary>
        class FindUsablePort
        {
            internal ScanLabDevice Device;
            internal CommSettings Settings;
            internal string AssemblyEntry;
            private ConSTBaseDevice client;
            internal FindUsablePort(ScanLabDevice device, CommSettings settings)
            {
                this.Device = device; Settings = settings;
                AssemblyEntry = "";
                client = new ConSTBaseDevice(Settings);
                client.RetryCount = 1;
                client.RetryTimeSpan = 200;
            }
            /// <summary>
            /// Any failure, including a device that does not answer, is logged and leaves the item
            /// unchanged.
            /// </summary>
            internal void Find()
            {
                try
                {
                    // The driver type comes from the definition's AssemblyEntry through
                    // TypeLoader's cache. A type that does not implement ISolutionDevice is
                    // skipped silently.
                    var deviceType = TypeLoader.GetTypeWithCache(Device.DeviceInfo.AssemblyEntry);
                    var solutionDevice = Activator.CreateInstance(deviceType) as ISolutionDevice;
                    if (solutionDevice != null)
                    {
                        using (solutionDevice)
                        {
                            // Script-based devices need their script contract loaded from
                            // DeviceConfig first; if loading fails, the probe ends without opening
                            // the device.
                            if (solutionDevice is ICustomDevice customDevice)
                            {
                                if (!customDevice.LoadScriptContract(Device.DeviceInfo.DeviceConfig)) return;
                            }
                            // Communication is initialised from the item's
                            // CommunicationConfiguration, not from the Settings field.
                            solutionDevice.InitializeCommunication(Device.CommConfig);
                            solutionDevice.Open();
                            if (VerifyCorrectDevice(solutionDevice))
                            {
                                // Identity details are read only when the definition has no
                                // LabDeviceInfo. A multi-range gauge takes precedence over a
                                // single-range gauge, which takes precedence over a temperature
                                // controller; a single range is stored only when it is present and
                                // non-empty.
                                if (Device.DeviceInfo.LabDeviceInfo == null)
                                {
                                    Device.DeviceSN = solutionDevice.GetDeviceCode();
                                    if (solutionDevice is IMultiPressureRange multi)
                                        Device.PressureGauge_Ranges = multi.GetMultiPressureRange().Ranges;
                                    else if (solutionDevice is IPressureGauge gauge)
                                    {
                                        PressureRange range = gauge.GetPressureRange();
                                        if (range != null && !range.IsEmpty())
                                        {
                                            Device.PressureGauge_Ranges = new List<PressureRange>() { range };
                                        }
                                    }
                                    else if (solutionDevice is ITemperatureController controller)
                                        Device.TemperatureController_Range = controller.RatedControlRange;
                                }
                                if (Device.DeviceInfo == null)
                                {
                                    var myDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault((ConfigurableDevice t) => t.AssemblyEntry.Equals(AssemblyEntry));
                                    if (myDevice != null)
                                    {
                                        Device.DeviceInfo = myDevice.Clone() as ConfigurableDevice;
                                        Device.DeviceInfo.CurrentCommunicationConfig = Device.CommConfig;
                                        Device.DeviceInfo.CommInstance = solutionDevice;
                                        Device.IsChecked = true;
                                    }
                                }
                            }
                        }
                        // After a Bluetooth probe, with the device already disposed, the pool
                        // thread waits 3 s, which delays the end of the scan pass.
                        if (Device.CommConfig.CommunicationMode == CommunicationMode.Bluetooth) Thread.Sleep(3000);
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }

            /// <summary>
            /// 驗證設備。
            /// </summary>
            /// <param name="isd">驗證設備。</param>
            /// <returns>真返回，假表示驗證不通過。</returns>
            internal bool VerifyCorrectDevice(ISolutionDevice isd)
            {
                // Ordered chain: the first branch whose substring matches the configured device
                // name or assembly entry decides, so a name matching several branches is checked
                // only against the earliest. Name-based branches compare a GetDeviceVersion or
                // GetDeviceType reply with an expected marker, while assembly-entry branches rely
                // on IsExist. A device that matches no branch is accepted.
                if (Device.DeviceInfo.DeviceName.Contains("ConST2005"))
                {
                    if (isd.GetDeviceVersion().Contains("SELVENO2005")) return true;
                    else return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("CDP"))
                {
                    string result = isd.GetDeviceVersion();
                    if (result != null &&
                        (result.Contains("CDP") || result.Contains("PMK2005") || result.Contains("DPS") || result.Contains("DS")))
                        return true;
                    else return false;
                }
                else if (!string.IsNullOrEmpty(Device.DeviceInfo.AssemblyEntry)
                    && Device.DeviceInfo.AssemblyEntry.Contains("Cal2.Device.P26"))
                {
                    if (isd.IsExist()) return true;
                    else return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("ConST211"))
                {
                    if (isd.GetDeviceType().Contains("ConST211")) return true;
                    else return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("ConST218"))
                {
                    if (isd.GetDeviceType().Contains("ConST218")) return true;
                    else return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("ConST273"))
                {
                    if (isd.GetDeviceType().Contains("ConST273")) return true;
                    else return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("ConST31X"))
                {
                    if (isd.GetDeviceType().Contains("ConST31") && isd.IsExist()) return true;
                    else return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("ConST2003"))
                {
                    if (isd.GetDeviceVersion().Contains("SELVENO2003")) return true;
                    else return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("ConST685")
                    || Device.DeviceInfo.DeviceName.Contains("Telveria286"))
                {
                    if (isd.GetDeviceVersion().Contains("TAU")) return true;
                    else return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("ConST660")
                    || Device.DeviceInfo.DeviceName.Contains("Telveria875"))
                {
                    if (isd.GetDeviceVersion().Contains("ATC")) return true;
                    else return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("ConST670")
                    || Device.DeviceInfo.DeviceName.Contains("Telveria878"))
                {
                    // Within this family, a further name substring chooses which of two version
                    // markers is required.
                    if (Device.DeviceInfo.DeviceName.Contains("1210"))
                    {
                        if (isd.GetDeviceVersion().Contains("UTC")) return true;
                    }
                    else
                    {
                        if (isd.GetDeviceVersion().Contains("RTC")) return true;
                    }
                    return false;
                }
                else if (Device.DeviceInfo.DeviceName.Contains("ConST380"))
                {
                    if (isd.GetDeviceVersion().Contains("DMM")) return true;
                    else return false;
                }
                else if (!string.IsNullOrEmpty(Device.DeviceInfo.AssemblyEntry)
                    && Device.DeviceInfo.AssemblyEntry.Contains("Cal2.Device.P25"))
                {
                    if (isd.IsExist()) return true;
                    else return false;
                }
                else if (!string.IsNullOrEmpty(Device.DeviceInfo.AssemblyEntry)
                    && Device.DeviceInfo.AssemblyEntry.Contains("Cal2.Device.P15"))
                {
                    if (isd.IsExist()) return true;
                    else return false;
                }
                else if (!string.IsNullOrEmpty(Device.DeviceInfo.AssemblyEntry)
                    && Device.DeviceInfo.AssemblyEntry.Contains("Cal2.Device.P27"))
                {
                    if (isd.IsExist()) return true;
                    else return false;
                }
                //new device
                else
                    return true;
            }

        }

        /// <summary>
        /// Runs until the thread is aborted. Each pass extends the list on the UI thread and builds
        /// communication settings per entry. It then starts one FindUsablePort per non-GPIB entry,
        /// waits for all of them and pauses 500 ms before the next pass; GPIB entries are queried
        /// inline instead.
        /// </summary>
        private void Scan()
        {
            while (true)
            {
                List<ScanLabDevice> devices = new List<ScanLabDevice>();
                // The list is extended and copied in the same UI-thread delegate, so the snapshot
                // includes this pass's additions.
                DispatcherInvoke(() =>
                {
                    InitScanChannels(false);
                    devices = ScanedDeviceList.ToList();
                });

                try
                {
                    List<IAsyncResult> result = new List<IAsyncResult>();
                    List<CommSettings> settings = new List<CommSettings>();

                    // Reads a copy of ScanedDeviceList taken on the UI thread, so Reset or
                    // ApplySettings changing the list cannot shift the items during this loop.
                    for (int i = 0; i < devices.Count; i++)
                    {
                        ScanLabDevice device = devices[i];
                        CommSettings setting = null;
                        // Serial probes use the serial parameters from commConfig for every port,
                        // not parameters stored per entry.
                        if (device.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
                        {
                            setting = new SerialPortCommSettings(device.CommConfig.SerialPort
                                , commConfig.SerialPortConfig.Baudrate
                                , commConfig.SerialPortConfig.DataBits
                                , commConfig.SerialPortConfig.StopBits
                                , commConfig.SerialPortConfig.Parity);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.Network)
                        {
                            // Invalid IP or port text throws here. The outer catch logs it, and
                            // the pass ends without waiting for probes already started.
                            setting = new SocketCommSettings(System.Net.IPAddress.Parse(device.CommConfig.IPAddress), int.Parse(device.CommConfig.Port), true);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.USB)
                        {
                            ushort vid;
                            // A failed hex parse leaves the value at 0.
                            ushort.TryParse(device.CommConfig.Vid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                            ushort pid;
                            ushort.TryParse(device.CommConfig.Pid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);
                            setting = new UsbCommSettings(vid, pid, device.CommConfig.Location);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.HostToRelay) { }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.Bluetooth)
                        {
                            string ble_Service_UUID = "";
                            string ble_UUID = "";
                            string ble_Write_UUID = "";

                            ble_Service_UUID = BLEConfigHelper.Instance.GetAttributesStrByPid(device.CommConfig.Pid, "ServiceUuid");
                            ble_UUID = BLEConfigHelper.Instance.GetAttributesStrByPid(device.CommConfig.Pid, "CharacteristicUuid");
                            ble_Write_UUID = BLEConfigHelper.Instance.GetAttributesStrByPid(device.CommConfig.Pid, "WriteCharacteristicUuid");

                            // UUIDs come from BLEConfigHelper by the entry's PID. The MAC text has
                            // its colons removed and is parsed as hex; for example,
                            // "00:11:22:33:44:55" becomes 0x001122334455. Adapter-based entries
                            // use the current SelectedBLEDSerialPort rather than the port stored
                            // on the entry.
                            if (device.CommConfig.IsBLEDevice)
                            {
                                setting = new BLEDCommSettings(SelectedBLEDSerialPort, ulong.Parse(device.CommConfig.BLEMacAddress.Replace(":", ""), NumberStyles.HexNumber), ble_Service_UUID, ble_UUID, ble_Write_UUID, device.CommConfig.AdvVersion);
                            }
                            else
                                setting = new BLECommSettings(ulong.Parse(device.CommConfig.BLEMacAddress.Replace(":", ""), NumberStyles.HexNumber), ble_Service_UUID, ble_UUID, ble_Write_UUID, device.CommConfig.AdvVersion);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.GPIB)
                        {
                            // GPIB entries are identified synchronously with the standard SCPI
                            // "*IDN?" query. The reply has CR/LF removed and is split on commas.
                            // With more than three fields, the first three become manufacturer,
                            // model and serial number; for example, "Maker,Model,SN1,1.0". The
                            // continue then skips the probe for this entry.
                            using (var gpibClient = new GPIBClient(new GPIBCommSettings(device.CommConfig.GPIBAddress)))
                            {
                                var scpi = new iSCPICommand(new[] { '\n' }, Encoding.UTF8, "*IDN?");
                                var res = gpibClient.Execute(scpi, new iPolicy(1000, 500, 1));
                                if (res.IsCorrect)
                                {
                                    string def = Encoding.UTF8.GetString(res.Data).Replace("\r", "").Replace("\n", "");
                                    string[] defList = def.Split(',');
                                    if (defList.Count() > 3)
                                    {
                                        device.Manufacturer = defList[0];
                                        device.Model = defList[1];
                                        device.DeviceSN = defList[2];
                                    }
                                }
                            }
                            continue;
                        }

                        settings.Add(setting);

                        FindUsablePort FUP = new FindUsablePort(device, settings[i]);
                        // Action.BeginInvoke runs Find on a thread-pool thread; the returned
                        // IAsyncResult is kept only to poll for completion.
                        Action A = new Action(FUP.Find);
                        var r = A.BeginInvoke(null, null);//异步调用
                        result.Add(r);
                    }
                    // Polls every 50 ms until each started probe reports completion. With no
                    // probes, for example only GPIB entries, it exits after the first sleep.
                    while (true)
                    {
                        Thread.Sleep(50);
                        int finished = 0;
                        foreach (var item in result)
                        {
                            if (item.IsCompleted) finished++;
                        }
                        if (finished == result.Count) { break; }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                // The pause also keeps a pass with an empty list from spinning.
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// The same full rescan that ApplySettings triggers, but using the stored commConfig,
        /// without saving and without recomputing the VID/PID list.
        /// </summary>
        private void Reset()
        {
            InitScanChannels(true);
        }

        /// <summary>
        /// 獲得Vid及Pid。
        /// </summary>
        /// <param name="cm">現在通信方式。</param>
        /// <returns>Vid及Pidリスト。</returns>
        private List<USBVidPid> GetVidAndPid(CommunicationMode cm)
        {
            // Reads the USBConfig children of the device XML file. Entries flagged IsLabDevice "1"
            // with Mode "USB" serve Default mode, and those with Mode "ZigBee" serve ZIGBEE. Other
            // modes return null when the file exists, while a missing file gives an empty list for
            // any mode.
            List<USBVidPid> vidPids = new List<USBVidPid>();
            if (File.Exists(Cal2FileSystem.Instance.DevicesUSBFile))
            {
                uint vid;
                uint pid;

                XmlDocument xd = new XmlDocument();
                xd.Load(Cal2FileSystem.Instance.DevicesUSBFile);
                if (cm == CommunicationMode.Default)
                {
                    foreach (XmlNode node in xd.SelectSingleNode("USBConfig").ChildNodes)
                    {
                        if (node.Attributes["IsLabDevice"].Value == "1"
                            && node.Attributes["Mode"].Value == "USB")
                        {
                            // The first two characters of each attribute are dropped before hex
                            // parsing; for example, "0x00FF" gives 255. A failed parse yields 0,
                            // and the value is cut to 16 bits by the ushort cast.
                            uint.TryParse(node.Attributes["Vid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                            uint.TryParse(node.Attributes["Pid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);
                            USBVidPid vidpid = new USBVidPid((ushort)vid, (ushort)pid);
                            // Duplicate VID/PID pairs are added only once, so several XML entries
                            // for the same pair produce one search key.
                            if (!vidPids.Any(vp => vp.VID == vidpid.VID && vp.PID == vidpid.PID))
                            {
                                vidPids.Add(vidpid);
                            }
                        }
                    }
                }
                else if (cm == CommunicationMode.ZIGBEE)
                {
                    foreach (XmlNode node in xd.SelectSingleNode("USBConfig").ChildNodes)
                    {
                        if (node.Attributes["IsLabDevice"].Value == "1"
                            && node.Attributes["Mode"].Value == "ZigBee")
                        {
                            uint.TryParse(node.Attributes["Vid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                            uint.TryParse(node.Attributes["Pid"].Value.Substring(2).ToUpper(), System.Globalization.NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);
                            USBVidPid vidpid = new USBVidPid((ushort)vid, (ushort)pid);
                            if (!vidPids.Any(vp => vp.VID == vidpid.VID && vp.PID == vidpid.PID))
                            {
                                vidPids.Add(vidpid);
                            }
                        }
                    }
                }
                else return null;
            }
            return vidPids;
        }
    }
}
