/*
 * Finds temperature transmitters on the PC's serial ports, USB devices and a range of TCP ports,
 * and lets the user pick one as a unit under test. A constructor builds the commands and the
 * initial communication settings, then starts a background thread that runs Scan forever. Each
 * scan round first adds any new channel rows through InitScanChannels on the UI thread, then
 * starts one FindTransmitter probe per row in parallel; a probe fills or clears that row's
 * UUTInfo. The settings panel writes the chosen mode, serial settings and port range to a config
 * file and rebuilds the row list. Confirm, Cancel and closing the window all abort the scan thread
 * before the close request is raised.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Selbera.IO.USB;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Commander;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Xml;
using Cal2.Device.Communications;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// Dialog view model. Its rows are ScanedDevice objects shared between the UI thread and the
    /// probe tasks, which write UUTInfo, IsChecked and IsRescan on them.
    /// </summary>
    public class Pro_ScanTemperatureTransmitterViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition; EditUUT uses it to show the edit dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand EditUUTCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand SettingCommand { get; private set; }
        public IDelegateCommand ApplySettingsCommand { get; private set; }
        public IDelegateCommand CancelSettingsCommand { get; private set; }

        public IDelegateCommand DoubleEditScanedDeviceCommand { get; private set; }
        /// <summary>
        /// Bound to the window's closing event; OnClosingWindow uses userCloseFlag to tell a
        /// title-bar close from one started by Confirm or Cancel.
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Empty while at least one row has UUTInfo, otherwise the localized no-device text; Scan
        /// sets it on the background thread after each round.
        /// </summary>
        private string _ScanMessage;

        public string ScanMessage
        {
            get { return _ScanMessage; }
            set { SetPropertyValue<string>(ref _ScanMessage, value, (() => ScanMessage)); }
        }

        /// <summary>
        /// One row per channel found: a serial port, a USB device location or a TCP port. Rows are
        /// added by InitScanChannels and removed only when it clears the list in rescan mode.
        /// </summary>
        private ObservableCollection<ScanedDevice> _ScanedDeviceList = new ObservableCollection<ScanedDevice>();

        public ObservableCollection<ScanedDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue<ObservableCollection<ScanedDevice>>(ref _ScanedDeviceList, value, (() => ScanedDeviceList)); }
        }

        /// <summary>
        /// The row that Confirm requires to carry UUTInfo and that EditUUT edits.
        /// </summary>
        private ScanedDevice _SelectedScanedDevice;

        public ScanedDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set { SetPropertyValue<ScanedDevice>(ref _SelectedScanedDevice, value, (() => SelectedScanedDevice)); }
        }

        private CommunicationMode _SelectedCommunicationMode;

        public CommunicationMode SelectedCommunicationMode
        {
            get { return _SelectedCommunicationMode; }
            set
            {
                // The visibility flags change only when SetPropertyValue reports a change, so
                // setting the same mode again leaves them as they are.
                if (SetPropertyValue<CommunicationMode>(ref _SelectedCommunicationMode, value, (() => SelectedCommunicationMode)))
                {
                    // All three flags are cleared first so that exactly one config section shows
                    // for Default, Network or Bluetooth; any other mode shows none.
                    bool isshowconfig = IsShowDefaultConfig = IsShowBluetoothConfig =  false;
                    IsShowNetworkConfig = isshowconfig;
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

        private bool _IsShowNetworkConfig;

        public bool IsShowNetworkConfig
        {
            get { return _IsShowNetworkConfig; }
            set { SetPropertyValue<bool>(ref _IsShowNetworkConfig, value, (() => IsShowNetworkConfig)); }
        }

        private bool _IsShowBluetoothConfig = false;

        public bool IsShowBluetoothConfig
        {
            get { return _IsShowBluetoothConfig; }
            set { SetPropertyValue<bool>(ref _IsShowBluetoothConfig, value, (() => IsShowBluetoothConfig)); }
        }

        private bool _IsShowTDAPConfig;

        public bool IsShowTDAPConfig
        {
            get { return _IsShowTDAPConfig; }
            set { SetPropertyValue<bool>(ref _IsShowTDAPConfig, value, (() => IsShowTDAPConfig)); }
        }

        private bool _IsShowDefaultConfig;

        public bool IsShowDefaultConfig
        {
            get { return _IsShowDefaultConfig; }
            set { SetPropertyValue<bool>(ref _IsShowDefaultConfig, value, (() => IsShowDefaultConfig)); }
        }

        private bool _IsShowZigBeeConfig = false;

        public bool IsShowZigBeeConfig
        {
            get { return _IsShowZigBeeConfig; }
            set { SetPropertyValue<bool>(ref _IsShowZigBeeConfig, value, (() => IsShowZigBeeConfig)); }
        }

        private bool _IsShowUSBConfig = false;

        public bool IsShowUSBConfig
        {
            get { return _IsShowUSBConfig; }
            set { SetPropertyValue<bool>(ref _IsShowUSBConfig, value, (() => IsShowUSBConfig)); }
        }

        /// <summary>
        /// Toggled by Settings and closed by ApplySettings or CancelSettings.
        /// </summary>
        private bool _IsOpenSettingsPanel = false;

        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set { SetPropertyValue<bool>(ref _IsOpenSettingsPanel, value, (() => IsOpenSettingsPanel)); }
        }

        /// <summary>
        /// Background thread running Scan; IsBackground lets it end with the process even if it is
        /// never aborted.
        /// </summary>
        private Thread scanThread;

        /// <summary>
        /// Vendor and product ID pairs from the devices USB file, used by InitScanChannels to find
        /// USB channels; its setter raises no change notification.
        /// </summary>
        private List<USBVidPid> _UsbVidPids;

        public List<USBVidPid> UsbVidPids
        {
            get { return _UsbVidPids; }
            set { _UsbVidPids = value; }
        }

        /// <summary>
        /// Set by Confirm and Cancel before they abort the thread and raise the close request, so
        /// OnClosingWindow does not do the same a second time.
        /// </summary>
        private bool userCloseFlag = false;

        private string _IPAddress;

        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue<string>(ref _IPAddress, value, (() => IPAddress)); }
        }

        private string _COM;

        public string COM
        {
            get { return _COM; }
            set { SetPropertyValue<string>(ref _COM, value, (() => COM)); }
        }

        /// <summary>
        /// Start of the TCP port range that InitScanChannels turns into rows, one per port,
        /// inclusive of both ends.
        /// </summary>
        private int _StartPort = 8000;

        public int StartPort
        {
            get { return _StartPort; }
            set
            {
                SetPropertyValue<int>(ref _StartPort, value, (() => StartPort));

                // Keeps the range to at most eleven ports. With EndPort at 8000, setting StartPort
                // to 7980 gives 20 > 10, so EndPort becomes 7990. A start above the end is not
                // corrected, and the network loop then adds no rows.
                if (EndPort - value > 10)
                    EndPort = value + 10;
            }
        }

        private int _EndPort = 8000;

        public int EndPort
        {
            get { return _EndPort; }
            set
            {
                SetPropertyValue<int>(ref _EndPort, value, (() => EndPort));

                // Mirror of the StartPort rule: with StartPort 8000, setting EndPort to 8015 gives
                // 15 > 10, so StartPort becomes 8005; the StartPort setter then sees 8015 - 8005 =
                // 10 and changes nothing more.
                if (value - StartPort > 10)
                    StartPort = value - 10;
            }
        }

        /// <summary>
        /// Saved scan configuration. InitScanChannels reads its mode, serial settings and IP
        /// address, so it must be set before the first call; the first constructor gets it from the
        /// file or from ApplySettings.
        /// </summary>
        private CommunicationConfiguration commConfig = null;

        /// <summary>
        /// Device whose current communication configuration seeds the second constructor.
        /// </summary>
        private ConfigurableDevice _WorkingCheckSource;

        public ConfigurableDevice WorkingCheckSource
        {
            get { return _WorkingCheckSource; }
            set { SetPropertyValue<ConfigurableDevice>(ref _WorkingCheckSource, value, (() => WorkingCheckSource)); }
        }

        /// <summary>
        /// Test program view model handed to the second constructor and kept here as given.
        /// </summary>
        private ProcessTestProgramBaseViewModel _TestProgramVM;

        public ProcessTestProgramBaseViewModel TestProgramVM
        {
            get { return _TestProgramVM; }
            set { SetPropertyValue<ProcessTestProgramBaseViewModel>(ref _TestProgramVM, value, (() => TestProgramVM)); }
        }

        /// <summary>
        /// Choices offered in the settings panel; SerialPortConfig holds the selected values.
        /// </summary>
        private List<int> _BaudrateList = new List<int>
        {
            4800,
            9600,
            14400,
            19200,
            38400,
            57600,
            115200
        };

        public List<int> BaudrateList
        {
            get { return _BaudrateList; }
            set
            {
                SetPropertyValue<List<int>>(ref _BaudrateList, value, (() => BaudrateList));
            }
        }

        private List<int> _DataBitsList = new List<int>
        {
            5,
            6,
            7,
            8
        };

        public List<int> DataBitsList
        {
            get { return _DataBitsList; }
            set
            {
                SetPropertyValue<List<int>>(ref _DataBitsList, value, (() => DataBitsList));
            }
        }

        private List<StopBits> _StopBitsList = new List<StopBits>()
        {
            StopBits.One,
            StopBits.Two,
            StopBits.OnePointFive
        };

        public List<StopBits> StopBitsList
        {
            get { return _StopBitsList; }
            set
            {
                SetPropertyValue<List<StopBits>>(ref _StopBitsList, value, (() => StopBitsList));
            }
        }

        private List<Parity> _ParityList = new List<Parity>()
            {
                Parity.None,
                Parity.Even,
                Parity.Mark,
                Parity.Odd,
                Parity.Space
            };

        public List<Parity> ParityList
        {
            get { return _ParityList; }
            set
            {
                SetPropertyValue<List<Parity>>(ref _ParityList, value, (() => ParityList));
            }
        }

        /// <summary>
        /// Serial settings used when the loaded configuration has none: 9600 baud, 8 data bits, two
        /// stop bits, no parity.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig()
        {
            Baudrate = 9600,
            DataBits = 8,
            StopBits = StopBits.Two,
            Parity = Parity.None
        };

        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set { SetPropertyValue<SerialPortConfig>(ref _SerialPortConfig, value, (() => SerialPortConfig)); }
        }

        /// <summary>
        /// The settings panel offers only Default, which stands for serial and USB scanning, and
        /// Network.
        /// </summary>
        private ObservableCollection<CommunicationMode> _CommunicationModeList;

        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set { SetPropertyValue<ObservableCollection<CommunicationMode>>(ref _CommunicationModeList, value, (() => CommunicationModeList)); }
        }

        /// <summary>
        /// Passed unchanged to every FindTransmitter, which hands it to the fieldbus connect,
        /// disconnect and device-info calls.
        /// </summary>
        public int TransmitterTypeID;

        /// <summary>
        /// Loads the saved scan configuration when the file exists, otherwise saves a default one,
        /// then builds the first row list and starts scanning. The file branch must run before
        /// InitScanChannels because that method dereferences commConfig.
        /// </summary>
        public Pro_ScanTemperatureTransmitterViewModel(int transmitterTypeID)
        {
            ConfirmCommand = new DelegateCommand(this.Confirm);
            EditUUTCommand = new DelegateCommand(this.EditUUT, () => { return CanEditUUT; });
            CancelCommand = new DelegateCommand(this.Cancel);
            ResetCommand = new DelegateCommand(this.Reset);

            SettingCommand = new DelegateCommand(Settings);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            DoubleEditScanedDeviceCommand = new DelegateCommand(this.EditUUT, () => { return CanEditUUT; });

            OnClosingWindowCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(OnClosingWindow);

            TransmitterTypeID = transmitterTypeID;

            CommunicationModeList = new ObservableCollection<CommunicationMode>()
            {
                CommunicationMode.Default,
                CommunicationMode.Network
            };

            if (File.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.Pro_TemperatureTransmitterScanConfigFile))
            {
                using (StreamReader sr = new StreamReader(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.Pro_TemperatureTransmitterScanConfigFile))
                {
                    commConfig = CommunicationConfiguration.LoadConfig(sr.ReadToEnd());
                    // A configuration saved without serial settings keeps the field's default
                    // 9600-8-Two-None values.
                    this.SerialPortConfig = commConfig.SerialPortConfig == null ? this.SerialPortConfig : commConfig.SerialPortConfig;
                    this.IPAddress = commConfig.IPAddress;
                    // StartPort is assigned before EndPort, so a loaded start may first clamp the
                    // default end of 8000, and the loaded end then clamps the start in turn.
                    this.StartPort = commConfig.ScanStartPort;
                    this.EndPort = commConfig.ScanEndPort;
                    this.SelectedCommunicationMode = commConfig.CommunicationMode;                    
                }
            }
            else
            {
                // ApplySettings creates commConfig from the current property values, writes the
                // file, and already loads the USB IDs and builds the rows; the lines after this
                // branch repeat those two steps.
                SelectedCommunicationMode = CommunicationMode.Default;

                ApplySettings();
            }

            // Must precede InitScanChannels so that USB channels are looked up with the configured
            // ID pairs.
            UsbVidPids = GetVidAndPid();


            // Rescan mode clears the list and marks each row IsRescan, so each first probe
            // disconnects and reconnects its transmitter.
            InitScanChannels(true);

            scanThread = new Thread(Scan);
            scanThread.IsBackground = true;
            // The scan thread gets the UI language so that the ScanMessage text it sets is
            // localized.
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }

        /// <summary>
        /// Builds the same commands as the other constructor except the two edit commands, takes
        /// its settings from the working check source, and starts scanning at once without loading
        /// the config file.
        /// </summary>
        public Pro_ScanTemperatureTransmitterViewModel(ConfigurableDevice workingCheckSource, ProcessTestProgramBaseViewModel testVM)
        {

            ConfirmCommand = new DelegateCommand(this.Confirm);
            CancelCommand = new DelegateCommand(this.Cancel);
            ResetCommand = new DelegateCommand(this.Reset);

            SettingCommand = new DelegateCommand(Settings);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            OnClosingWindowCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(OnClosingWindow);

            WorkingCheckSource = workingCheckSource;
            TestProgramVM = testVM;


            // Unlike the first constructor, this one also fills COM from the source configuration.
            IPAddress = WorkingCheckSource.CurrentCommunicationConfig.IPAddress;
            StartPort = WorkingCheckSource.CurrentCommunicationConfig.ScanStartPort;
            EndPort = WorkingCheckSource.CurrentCommunicationConfig.ScanEndPort;
            COM = WorkingCheckSource.CurrentCommunicationConfig.SerialPort;
            SelectedCommunicationMode = WorkingCheckSource.CurrentCommunicationConfig.CommunicationMode;



            // The thread is started last, after every field it reads has been set.
            scanThread = new Thread(Scan);
            scanThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }

        /// <param name="rescanMode">重新搜索：清空列表并重新扫描</param>
        private void InitScanChannels(bool rescanMode)
        {
            // Builds or extends the row list from the saved mode. A new row is added only when no
            // row with the same serial port name, USB location or TCP port already exists, so
            // calling this every scan round with false keeps existing rows and their UUTInfo.
            if (rescanMode)
            {
                ScanedDeviceList.Clear();
            }

            // Default mode lists every serial port the system reports and every USB device that
            // matches UsbVidPids.
            if (commConfig.CommunicationMode == CommunicationMode.Default)//串口
            {
                string[] ports = SerialPort.GetPortNames();
                for (int i = 0; i < ports.Length; i++)
                {
                    // Matches by port name; rows without a serial port, such as USB rows, are
                    // skipped.
                    ScanedDevice portChannel = ScanedDeviceList.FirstOrDefault(dev =>
                    {
                        if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.SerialPort))
                            return false;
                        return dev.CommConfig.SerialPort.Equals(ports[i]);
                    });

                    // New serial rows copy the configured serial settings, although Scan probes
                    // them with its own fixed values.
                    if (portChannel == null)
                    {
                        portChannel = new ScanedDevice()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.SerialPort,
                                SerialPortConfig = commConfig.SerialPortConfig,
                                SerialPort = ports[i]
                            }
                        };

                        ScanedDeviceList.Add(portChannel);
                    }

                    // Every row seen during a rescan is marked, so its next Find reconnects the
                    // transmitter once and then clears the mark.
                    if (rescanMode) portChannel.IsRescan = true;
                }

                // Keyed by ID pair, each entry listing the devices found with that pair; it is
                // filled through the ref argument.
                Dictionary<USBVidPid, List<DeviceProperties>> dic = new Dictionary<USBVidPid, List<DeviceProperties>>();
                try
                {
                    // Any exception from the lookup is swallowed, so serial rows are still kept
                    // and the method goes on with whatever the dictionary holds.
                    USBDevice.Find(UsbVidPids, ref dic);
                }
                catch
                {
                }

                foreach (var item in dic.Values)
                {
                    foreach (var dp in item)
                    {
                        // A row counts as USB only when both Vid and Pid are set; matching is then
                        // by device location, so two devices with the same IDs on different ports
                        // give two rows.
                        ScanedDevice usbChannel = ScanedDeviceList.FirstOrDefault(dev =>
                        {
                            if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Vid) || string.IsNullOrEmpty(dev.CommConfig.Pid))
                                return false;
                            return dev.CommConfig.Location.Equals(dp.DeviceLocation);
                        });

                        if (usbChannel == null)
                        {
                            ScanedDevice vm = new ScanedDevice();
                            // IDs are stored as four hex digits, e.g. 0x403 becomes "0403"; Scan
                            // parses them back with AllowHexSpecifier.
                            vm.CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.USB,
                                Vid = dp.VID.ToString("X4"),
                                Pid = dp.PID.ToString("X4"),
                                Location = dp.DeviceLocation
                            };

                            usbChannel = vm;

                            ScanedDeviceList.Add(usbChannel);
                        }

                        if (rescanMode) usbChannel.IsRescan = true;
                    }
                }
            }
            else if (commConfig.CommunicationMode == CommunicationMode.Network)//网口
            {
                // Network mode gives one row per port from StartPort to EndPort, all on the
                // configured IP address; the port is stored as a string and matched by its decimal
                // text.
                for (int i = StartPort; i <= EndPort; i++)
                {
                    ScanedDevice tcpChannel = ScanedDeviceList.FirstOrDefault(dev =>
                    {
                        if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Port))
                            return false;
                        return dev.CommConfig.Port.Equals(i.ToString());
                    });

                    if (tcpChannel == null)
                    {
                        tcpChannel = new ScanedDevice()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = commConfig.CommunicationMode,
                                IPAddress = commConfig.IPAddress,
                                Port = i.ToString()
                            }
                        };

                        ScanedDeviceList.Add(tcpChannel);
                    }

                    if (rescanMode) tcpChannel.IsRescan = true;
                }
            }

            SequencingService.SetCollectionSequence<ScanedDevice>(ScanedDeviceList);
            // Only a rescan moves the selection to the first row; the per-round calls from Scan
            // leave the user's selection alone.
            if (rescanMode && ScanedDeviceList.Count > 0)
                SelectedScanedDevice = ScanedDeviceList[0];
        }

        /// <summary>
        /// Endless loop on scanThread that only Abort ends. Each round picks up new channels,
        /// starts one probe per row, refreshes ScanMessage, and then sleeps 500 ms before the next
        /// round.
        /// </summary>
        private void Scan()
        {
            while (true)
            {
                // Run on the UI thread because it changes the bound ObservableCollection.
                DispatcherInvoke(() =>
                    {
                        InitScanChannels(false);
                    });

                try
                {
                    // settings stays index-aligned with ScanedDeviceList because exactly one
                    // entry, possibly null, is added per row.
                    List<IAsyncResult> asyncs = new List<IAsyncResult>();
                    List<CommSettings> settings = new List<CommSettings>();

                    for (int i = 0; i < ScanedDeviceList.Count; i++)
                    {
                        var device = ScanedDeviceList[i];

                        CommSettings setting = null;

                        // Turns the row's CommConfig into communication settings for the probe; a
                        // row with any other mode gets null settings.
                        if (device.CommConfig.CommunicationMode == CommunicationMode.Network)
                        {
                            // The IP and port are parsed from the stored strings, so an address
                            // that does not parse throws and ends this round in the catch below.
                            setting = new SocketCommSettings(System.Net.IPAddress.Parse(device.CommConfig.IPAddress), int.Parse(device.CommConfig.Port), true);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.USB)
                        {
                            ushort vid, pid;
                            // A failed parse leaves the ID at 0 rather than throwing.
                            ushort.TryParse(device.CommConfig.Vid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                            ushort.TryParse(device.CommConfig.Pid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);

                            setting = new UsbCommSettings(vid, pid, device.CommConfig.Location);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
                        {
                            // Serial rows are probed at fixed settings: 9600 baud, 8 data bits,
                            // two stop bits, no parity.
                            setting = new SerialPortCommSettings(device.CommConfig.SerialPort, 9600, 8, StopBits.Two, Parity.None);
                        }

                        settings.Add(setting);

                        // One FindTransmitter per row per round; it writes its results straight
                        // onto that row.
                        FindTransmitter ft = new FindTransmitter(ScanedDeviceList[i], settings[i],TransmitterTypeID);
                        Action action = new Action(ft.Find);
                        // Delegate BeginInvoke runs Find on a thread-pool thread, so all rows are
                        // probed in parallel; no callback is passed and EndInvoke is not called.
                        IAsyncResult async = action.BeginInvoke(null, null);

                        asyncs.Add(async);
                    }

                    // After a 50 ms pause it counts the finished probes, then sets ScanMessage
                    // from whether any row has UUTInfo and leaves the loop.
                    while (true)
                    {
                        Thread.Sleep(50);
                        int i = 0;
                        foreach (var item in asyncs)
                        {
                            if (item.IsCompleted)
                                i++;
                        }

                        {
                            bool hasScanedDevice = false;
                            foreach (ScanedDevice dev in ScanedDeviceList)
                            {
                                if (dev.UUTInfo == null)
                                {
                                }
                                else
                                {
                                    hasScanedDevice = true;
                                    break;
                                }
                            }
                            if (hasScanedDevice)
                            {
                                ScanMessage = string.Empty;
                            }
                            else
                            {
                                // Same text Confirm shows when no row with UUTInfo is selected.
                                ScanMessage = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING");
                            }

                            break;
                        }
                    }
                }
                catch (Exception dae)
                {
                    // A failure is logged and the loop goes on. On .NET Framework a
                    // ThreadAbortException caught here is raised again at the end of the catch, so
                    // Abort still ends the thread.
                    Cal2Logger.Instance.Exception(dae);
                }

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Probes one channel: it identifies the instrument with a raw command, loads the matching
        /// driver by type name, and reads the transmitter's identity into the row.
        /// </summary>
        class FindTransmitter
        {
            internal ScanedDevice Device;
            internal CommSettings Settings;

            private BaseDevice client;

            internal string AssemblyEntry;

            /// <summary>
            /// Default that the constructor always overwrites with the caller's value.
            /// </summary>
            private int TransmitterTypeID = 40002020;
            internal FindTransmitter(ScanedDevice device, CommSettings settings, int transmitterTypeID)
            {
                Device = device;
                Settings = settings;

                AssemblyEntry = string.Empty;
                TransmitterTypeID = transmitterTypeID;

                // A raw protocol client on the row's settings, used only to identify the
                // instrument before the driver takes over the same channel.
                client = new ConSTBaseDevice(Settings);
                client.RetryCount = 1;
                client.RetryTimeSpan = 200;
            }

            /// <summary>
            /// Leaves the row unchanged when the channel cannot be opened or the instrument is not
            /// recognised. It clears UUTInfo and IsChecked when the driver reports no transmitter,
            /// and fills them only when UUTInfo is still empty, so edits made in EditUUT survive
            /// later rounds.
            /// </summary>
            internal void Find()
            {
                try
                {
                    // A channel that does not open ends the probe here; the finally block still
                    // closes the client.
                    bool isOpen = client.Open();
                    if (!isOpen)
                    {
                        return;
                    }

                    //根据步长型和PPU型，A22和PPU需要判断OVER命令的响应
                    string data = GetDataWithConSTCommand("OVER");
                    // An "ERROR" reply to the ConST query makes the probe fall back to the SCPI
                    // identity query on the same client.
                    if (data.Contains("ERROR"))
                    {
                        data = GetDataWithSCPICommand("*IDN?");//获取变送器信息
                    }

                    // "DPC-HOST" is tested before "DPC" because any reply containing "DPC-HOST"
                    // also contains "DPC" and would otherwise map to the second driver.
                    if (data.Contains("DPC-HOST"))
                    {
                        AssemblyEntry = "Cal2.Device.P15.DPC2Device, Cal2.Device.P15";
                    }
                    else if (data.Contains("DPC"))
                    {
                        AssemblyEntry = "Cal2.Device.FenvaRex.FenvaRex, Cal2.Device.FenvaRex";
                    }

                    // No known reply text means no driver, so the row is left as it was.
                    if (string.IsNullOrEmpty(AssemblyEntry))
                    {
                        return;
                    }
                    // 处理Device
                    try
                    {
                        // The probe client is closed before the driver opens the same port or
                        // socket; errors are ignored because only the driver's connection matters
                        // from here.
                        client.Close();
                    }
                    catch
                    {
                    }

                    // An assembly-qualified name, so Type.GetType can load the driver assembly;
                    // the instance is used through ISolutionDevice and disposed by the using
                    // block.
                    Type aType = Type.GetType(AssemblyEntry);

                    ISolutionDevice device = Activator.CreateInstance(aType) as ISolutionDevice;
                    using (device)
                    {
                        try
                        {
                            // The driver connects with the row's own CommConfig, not with the
                            // probe settings, so serial rows use the configured serial settings
                            // here.
                            device.InitializeCommunication(Device.CommConfig);
                            device.Open();

                            Cal2Logger.Instance.Debug("Transmitter Startting Find");

                            int uutTypeID = 400020;

                            // Only the first probe after a rescan reconnects the transmitter, with
                            // a 500 ms pause between disconnect and connect; a failure there is
                            // logged and the read below is still attempted.
                            if (Device.IsRescan)
                            {
                                IFieldbusTransmitter fieldbus = device as IFieldbusTransmitter;
                                if (fieldbus != null)
                                {
                                    try
                                    {
                                        fieldbus.DisconnectTransmitter(TransmitterTypeID);

                                        Thread.Sleep(500);

                                        fieldbus.ConnectTransmitter(TransmitterTypeID, true, null);
                                    }
                                    catch (Exception dae)
                                    {
                                        Cal2Logger.Instance.Exception(dae);
                                    }
                                }

                                // Cleared even when the driver is not a fieldbus transmitter or
                                // the reconnect failed, so the reconnect is tried once per rescan.
                                Device.IsRescan = false;
                            }

                            var transmitterDeviceInfo = (device as IFieldbusTransmitter).GetTransmitterDeviceInfo(TransmitterTypeID);

                            // A transmitter that no longer answers removes the row from the
                            // results by clearing UUTInfo and unchecking it.
                            if (transmitterDeviceInfo == null)
                            {
                                Device.UUTInfo = null;
                                Device.IsChecked = false;
                                return;
                            }

                            if (Device.UUTInfo == null)
                            {
                                // The serial number is looked up in the database; a record of the
                                // PRO_TC_TRANSMITTER type is used as is, and any other outcome
                                // builds the info from what the transmitter reports.
                                var uut = UUTDAO.GetUUTByFactoryNo(transmitterDeviceInfo.SerialNumber);
                                if (uut != null && uut.UUTTypeID == UUTTypeConstant.PRO_TC_TRANSMITTER)
                                {
                                    Device.UUTInfo = UUTBaseInfo.CreateInstance(uut);
                                }
                                else
                                {
                                    //Use communication info and device info get information
                                    Pro_TemperatureTransmitterGaugeInfo uuut = new Pro_TemperatureTransmitterGaugeInfo();
                                    uuut.FactoryNo = transmitterDeviceInfo.SerialNumber;
                                    uuut.UUTName = transmitterDeviceInfo.Name;
                                    uuut.SubUUTType = UUTTypeHelper.GetUUTSubType(uutTypeID);
                                    // Without a reported range, the input limits keep the gauge
                                    // info's own defaults; EditUUT later treats NaN limits as
                                    // missing.
                                    if (transmitterDeviceInfo.DUTRange != null)
                                    {
                                        uuut.InputSignalLRV = transmitterDeviceInfo.DUTRange.Lower.Value;
                                        uuut.InputSignalURV = transmitterDeviceInfo.DUTRange.Upper.Value;
                                        uuut.InputSignalUnit = transmitterDeviceInfo.DUTRange.Unit;
                                    }
                                    uuut.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(20020000);
                                    uuut.TransferFunction = transmitterDeviceInfo.TransferFunction;
                                    uuut.AccuracyStr = string.Empty;

                                    // The output side is always set to 4 to 20 mA and the accuracy
                                    // text left empty.
                                    uuut.OutputSignalUnit = ElectricSignalUnit.mA;
                                    uuut.OutputSignalLRV = 4;
                                    uuut.OutputSignalURV = 20;

                                    uuut.Resolution = transmitterDeviceInfo.Resolution;
                                    uuut.Manufacturer = transmitterDeviceInfo.Manufacturer;
                                    Device.UUTInfo = uuut;
                                }

                                // Only rows that gain UUTInfo in this probe are checked; rows that
                                // already had it keep their current check state.
                                Device.IsChecked = true;
                            }
                        }
                        catch (Exception dae)
                        {
                            Cal2Logger.Instance.Exception(dae);
                            return;
                        }
                        finally
                        {
                            // The driver is closed before disposal, with errors ignored, and the
                            // end of the find is logged on every path, including the early return.
                            try
                            {
                                device.Close();
                            }
                            catch
                            {
                            }

                            Cal2Logger.Instance.Debug("Transmitter End Find");
                        }
                    }
                }
                catch (Exception dae)
                {
                    Cal2Logger.Instance.Exception(dae);
                    return;
                }
                finally
                {
                    // Closes the probe client on every path, including after the close before the
                    // driver loads; errors are ignored.
                    try
                    {
                        client.Close();
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Sends a ConST write of the given command text with a NUL terminator in ASCII and
            /// returns the reply in upper case, so the Contains checks in Find ignore case.
            /// </summary>
            internal string GetDataWithConSTCommand(string command)
            {
                Selbera.Comm.Commander.ConST.iConSTCommand cmd = new Selbera.Comm.Commander.ConST.iConSTCommand(0xFF, Selbera.Comm.Commander.ConST.RWMark.DataWrite, command, new char[] { '\0' }, Encoding.ASCII);
                iResult res = client.Execute(cmd);
                string data = res.GetResultString().ToUpper();

                return data;
            }

            /// <summary>
            /// Sends a SCPI query with a NUL terminator in ASCII and returns the reply in upper
            /// case.
            /// </summary>
            internal string GetDataWithSCPICommand(string command)
            {
                iSCPICommand cmd = new iSCPICommand(new char[] { '\0' }, Encoding.ASCII, command);
                iResult res = client.Execute(cmd);
                string data = res.GetResultString().ToUpper();

                return data;
            }
        }

        /// <summary>
        /// Opens the edit dialog for the selected row and, on OK, replaces its UUTInfo with one
        /// built from the edited UUT. Any exception, including one from having no selected row, is
        /// logged and the row is left unchanged.
        /// </summary>
        private void EditUUT()
        {
            try
            {
                // UUT is null when the info was built from the transmitter rather than loaded from
                // the database; a UUT is then assembled from the scanned values.
                var uut = SelectedScanedDevice.UUTInfo.UUT;

                // The TDAP values are saved before the dialog because the new UUTInfo built from
                // the edited UUT would otherwise lose them.
                var tempis = SelectedScanedDevice.UUTInfo.IsTDAPDevice;
                var tempads = SelectedScanedDevice.UUTInfo.DeviceAddress;
                var tempdc = SelectedScanedDevice.UUTInfo.TdapDCInfo;
                
                if (uut == null)
                {
                    uut = new Cal2.DomainModel.UUT();
                    uut.Name = SelectedScanedDevice.UUTInfo.UUTName;
                    uut.FactoryNo = SelectedScanedDevice.UUTInfo.FactoryNo;
                    uut.SampleNo = SelectedScanedDevice.UUTInfo.SampleNo;
                    uut.ManufacturerName = SelectedScanedDevice.UUTInfo.Manufacturer;
                    // The most recently updated UUT for this type number supplies the range and
                    // unit when the scan did not report them; the null-conditional gives null when
                    // there is none.
                    Cal2.DomainModel.UUT uut_ =  UUTDAO.GetLastUpdateUUT(400020);
                    Pro_TemperatureTransmitterGaugeInfo info = SelectedScanedDevice.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
                    if (info != null)
                    {
                        // NaN marks a range limit the transmitter did not report, e.g. a
                        // transmitter with no DUTRange leaves both limits NaN and both come from
                        // uut_.
                        if (!double.IsNaN(info.InputSignalLRV))
                        {
                            uut.InputSignalLRV = info.InputSignalLRV;
                        }
                        else
                        {
                            uut.InputSignalLRV = uut_?.InputSignalLRV;
                        }

                        if (!double.IsNaN(info.InputSignalURV))
                        {
                            uut.InputSignalURV = info.InputSignalURV;
                        }
                        else
                        {
                            uut.InputSignalURV = uut_?.InputSignalURV;
                        }

                        if (!string.IsNullOrEmpty(info.InputSignalUnit.ToString()))
                        {
                            uut.InputSignalUnit = info.InputSignalUnit.ToString();
                        }
                        else
                        {
                            uut.InputSignalUnit = uut_?.InputSignalUnitString;
                        }

                        uut.CompareUUTTypeID = 400020;

                        uut.TransferFunctionObject = info.TransferFunction;
                    }
                }
                if (uut != null)
                {
                    // The type and subtype are set whether the UUT came from the database or from
                    // the scan.
                    uut.IsScanEdit = true;

                    uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER);
                    uut.UUTSubType = UUTTypeHelper.GetUUTSubType(40002020);
                    var vm = new EditUUTViewModel(uut);
                    vm.Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT");
                    // Only an explicit true result applies the edit; false or null leaves the row
                    // as it was.
                    bool? uutresult = _uiVisualizer.ShowDialog("EditUUTView", vm);
                    if (uutresult.HasValue && uutresult.Value)
                    {
                        SelectedScanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(vm.UUT);
                        // The saved TDAP values are put back only when the row was a TDAP device.
                        if (tempis)
                        {
                            SelectedScanedDevice.UUTInfo.IsTDAPDevice  =   tempis;
                            SelectedScanedDevice.UUTInfo.DeviceAddress = tempads;
                            SelectedScanedDevice.UUTInfo.TdapDCInfo = tempdc;
                        }
                    }
                }
            }
            catch (Exception dae)
            {
                Cal2Logger.Instance.Exception(dae);
            }
        }

        /// <summary>
        /// CanExecute for both edit commands: a row is selected and has UUTInfo.
        /// </summary>
        public bool CanEditUUT
        {
            get
            {
                return SelectedScanedDevice != null && SelectedScanedDevice.UUTInfo != null;
            }
        }

        /// <summary>
        /// Clears the row list and marks every row for reconnection without touching the saved
        /// configuration.
        /// </summary>
        private void Reset()
        {
            ScanMessage = string.Empty;
            InitScanChannels(true);
        }

        /// <summary>
        /// Closes the dialog with a positive result when the selected row carries UUTInfo;
        /// otherwise it shows the no-device message and keeps scanning.
        /// </summary>
        private void Confirm()
        {
            {
                if (SelectedScanedDevice == null || SelectedScanedDevice.UUTInfo == null)
                {
                    ACalMessageBox.ShowInfo(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING"));

                    return;
                }
            }

            // Set before the close request so OnClosingWindow does not abort the thread again or
            // raise a second, negative close request.
            userCloseFlag = true;

            try
            {
                scanThread.Abort();
            }
            catch
            {
                
            }
            // The scan thread has been told to stop before the dialog closes, so probes from later
            // rounds do not start against the closing view.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Saves the panel's values to the scan config file and rebuilds the row list from them,
        /// reloading the USB ID pairs first so USB rows follow the current device file.
        /// </summary>
        private void ApplySettings()
        {
            // Created on first use, which happens when the first constructor finds no config file.
            if (commConfig == null)
                commConfig = new CommunicationConfiguration();

            commConfig.CommunicationMode = SelectedCommunicationMode;
            commConfig.SerialPortConfig = this.SerialPortConfig;
            commConfig.IPAddress = IPAddress;
            commConfig.ScanStartPort = StartPort;
            commConfig.ScanEndPort = EndPort;            
            commConfig.SerialPort = COM;

            // FileMode.Create replaces any earlier file, so the file always holds only the latest
            // settings.
            string content = commConfig.BuildXML();
            using (FileStream fs =
                new FileStream(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.Pro_TemperatureTransmitterScanConfigFile,
                    FileMode.Create))
            {
                // Flush is needed because the writer itself is not disposed; disposing only the
                // stream would leave buffered text unwritten.
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(content);
                sw.Flush();
            }

            // The rescan clears every row, so rows from the previous mode or port range do not
            // remain.
            UsbVidPids = GetVidAndPid();
            IsOpenSettingsPanel = false;
            InitScanChannels(true);
        }

        /// <summary>
        /// Closes the panel without saving; edited values stay in the bound properties and reach
        /// commConfig only through ApplySettings.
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
        /// Reads the devices USB file and returns each distinct ID pair whose entry supports the
        /// temperature fieldbus protocol and has mode USB. A missing file gives an empty list, so
        /// USB channels are then not looked up.
        /// </summary>
        private List<USBVidPid> GetVidAndPid()
        {
            List<USBVidPid> usbVidPids = new List<USBVidPid>();
            if (File.Exists(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.DevicesUSBFile))
            {
                uint vid, pid;
                XmlDocument xml = new XmlDocument();
                // With no resolver, external references in the file are not fetched.
                xml.XmlResolver = null;
                xml.Load(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.DevicesUSBFile);
                foreach (XmlNode item in xml.SelectSingleNode("USBConfig").ChildNodes)
                {
                    // The support attribute may be missing and is checked for null; Mode, Vid and
                    // Pid are read without such a check.
                    if (item.Attributes["SupportTemperatureFieldbusProtocal"] != null
                        && item.Attributes["SupportTemperatureFieldbusProtocal"].Value == "1"
                        && item.Attributes["Mode"].Value == "USB")
                    {
                        // The first two characters, a hex prefix, are dropped before parsing, e.g.
                        // "0x0403" gives 0x403; text that does not parse yields 0.
                        uint.TryParse(item.Attributes["Vid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                        uint.TryParse(item.Attributes["Pid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);

                        // Values above 0xFFFF are truncated by the cast to ushort.
                        USBVidPid vidpid = new USBVidPid((ushort)vid, (ushort)pid);
                        // Entries repeated in the file give one pair.
                        if (!usbVidPids.Any(vp => vp.VID == vidpid.VID && vp.PID == vidpid.PID))
                        {
                            usbVidPids.Add(vidpid);
                        }
                    }
                }
            }

            return usbVidPids;
        }

        /// <summary>
        /// Closes the dialog with a negative result after stopping the scan thread; the flag keeps
        /// OnClosingWindow from repeating the close request.
        /// </summary>
        private void Cancel()
        {
            this.userCloseFlag = true;

            Abort();

            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Stops the scan thread and ignores any exception from Thread.Abort.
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
        /// Handles a close the view model did not start: it lets the window close, stops the scan
        /// thread and raises a negative close request. When the flag is set, Confirm or Cancel has
        /// already done both, so it returns at once.
        /// </summary>
        private void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            if (!this.userCloseFlag)
            {
                e.Cancel = false;
                this.Abort();
                RaiseCloseRequest(false);
            }
            else
            {
                return;
            }
        }
    }
}
