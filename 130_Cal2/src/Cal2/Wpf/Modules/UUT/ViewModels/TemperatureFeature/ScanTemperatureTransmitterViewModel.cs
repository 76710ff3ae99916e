/*
 * Scans serial ports, USB devices or a range of network ports for fieldbus temperature
 * transmitters, shows each endpoint as a ScanedDevice row, and lets the user edit the identified
 * UUT before confirming it. The constructor loads the saved scan settings or writes defaults,
 * reads the USB VID/PID filters, fills the row list and starts a background thread. That thread
 * repeats passes: it refreshes the rows on the UI dispatcher, runs one FindTransmitter per row on
 * the thread pool, waits until all finish, sets ScanMessage and pauses. ScanedDeviceList,
 * commConfig and cts are shared between the UI thread, the scan thread and the probes; Abort stops
 * the thread and cancels the current pass.
 */
#region Using Directives

using Cal2.Core.Services;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.Views.TemperatureFeature;
using Cal2.Wpf.Modules.UUT.Views;

using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.IO.USB;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Threading;
using System.IO.Ports;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Xml;
using System.IO;
using System.Text;
using System;
using Cal2.Device.Interfaces.Base;

#endregion

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    /// <summary>
    /// Holds the scan settings, the row list and the window commands; the scan thread and its
    /// probes write into the same list the UI binds to.
    /// </summary>
    public class ScanTemperatureTransmitterViewModel : ViewModel
    {
        /// <summary>
        /// Set by the constructor and passed to every FindTransmitter; EditUUT also uses it to pick
        /// the UUT subtype.
        /// </summary>
        public int TransmitterTypeID;

        #region Windows Properties

        public IDelegateCommand ConfirmCommand
        {
            get;
            private set;
        }

        public IDelegateCommand EditUUTCommand
        {
            get;
            private set;
        }
        public IDelegateCommand ResetCommand
        {
            get;
            private set;
        }
        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SettingCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ApplySettingsCommand
        {
            get;
            private set;
        }
        public IDelegateCommand CancelSettingsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs the same handler with the same guard as EditUUTCommand, so a double click on a row
        /// acts like the edit button.
        /// </summary>
        public IDelegateCommand DoubleEditScanedDeviceCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Receives the window's closing event arguments; see OnClosingWindow for when it closes
        /// the view model.
        /// </summary>
        public IDelegateCommand OnClosingWindowCommand
        {
            get;
            private set;
        }

        #endregion
        /// <summary>
        /// Filled by MEF composition; EditUUT shows the edit dialog through it, so it is null until
        /// the imports are satisfied.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Written by the scan thread after each pass: empty when any row has UUTInfo, otherwise
        /// the localized no-device text.
        /// </summary>
        private string _ScanMessage;
        public string ScanMessage
        {
            get { return _ScanMessage; }
            set
            {
                SetPropertyValue(ref _ScanMessage, value, () => ScanMessage);
            }
        }
        /// <summary>
        /// One row per endpoint to probe: serial port name, USB device location or network port.
        /// InitScanChannels adds rows on the UI thread while FindTransmitter tasks set UUTInfo and
        /// IsChecked on them.
        /// </summary>
        ObservableCollection<ScanedDevice> _ScanedDeviceList = new ObservableCollection<ScanedDevice>();
        public ObservableCollection<ScanedDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set
            {
                SetPropertyValue(ref _ScanedDeviceList, value, () => ScanedDeviceList);
            }
        }
        /// <summary>
        /// The row that EditUUT and Confirm act on; a full rescan moves it to the first row.
        /// </summary>
        private ScanedDevice _SelectedScanedDevice;

        public ScanedDevice SelectedScanedDevice
        {
            get
            {
                return _SelectedScanedDevice;
            }
            set
            {
                SetPropertyValue(ref _SelectedScanedDevice, value, () => SelectedScanedDevice);
            }
        }

        private CommunicationMode _SelectedCommunicationMode;
        public CommunicationMode SelectedCommunicationMode
        {
            get
            {
                return _SelectedCommunicationMode;
            }
            set
            {
                // The panel flags are touched only when the mode really changes; all three are
                // cleared, then the matching one is set, and any other mode leaves all three off.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, () => SelectedCommunicationMode))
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
        private bool _IsShowNetworkConfig;
        public bool IsShowNetworkConfig
        {
            get
            {
                return _IsShowNetworkConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowNetworkConfig, value, () => IsShowNetworkConfig);
            }
        }
        private bool _IsShowDefaultConfig;
        public bool IsShowDefaultConfig
        {
            get
            {
                return _IsShowDefaultConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowDefaultConfig, value, () => IsShowDefaultConfig);
            }
        }
        private bool _IsShowZigBeeConfig = false;
        public bool IsShowZigBeeConfig
        {
            get
            {
                return _IsShowZigBeeConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowZigBeeConfig, value, () => IsShowZigBeeConfig);
            }
        }
        private bool _IsShowBluetoothConfig = false;
        public bool IsShowBluetoothConfig
        {
            get
            {
                return _IsShowBluetoothConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowBluetoothConfig, value, () => IsShowBluetoothConfig);
            }
        }
        private bool _IsShowTDAPConfig;
        public bool IsShowTDAPConfig
        {
            get
            {
                return _IsShowTDAPConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowTDAPConfig, value, () => IsShowTDAPConfig);
            }
        }
        private bool _IsShowUSBConfig = false;
        public bool IsShowUSBConfig
        {
            get
            {
                return _IsShowUSBConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowUSBConfig, value, () => IsShowUSBConfig);
            }
        }
        private bool _IsOpenSettingsPanel = false;
        public bool IsOpenSettingsPanel
        {
            get
            {
                return _IsOpenSettingsPanel;
            }
            set
            {
                SetPropertyValue(ref _IsOpenSettingsPanel, value, () => IsOpenSettingsPanel);
            }
        }
        /// <summary>
        /// Filter list for USBDevice.Find, rebuilt by GetVidAndPid in the constructor and in
        /// ApplySettings; assigned without change notification.
        /// </summary>
        List<USBVidPid> _UsbVidPids;
        public List<USBVidPid> UsbVidPids
        {
            get
            {
                return _UsbVidPids;
            }
            set
            {
                _UsbVidPids = value;
            }
        }
        private string _IPAddress;
        public string IPAddress
        {
            get
            {
                return _IPAddress;
            }
            set
            {
                SetPropertyValue(ref _IPAddress, value, () => IPAddress);
            }
        }

        /// <summary>
        /// Copied into commConfig.SerialPort by ApplySettings; the serial rows themselves take
        /// their names from SerialPort.GetPortNames.
        /// </summary>
        private string _COM;
        public string COM
        {
            get
            {
                return _COM;
            }
            set
            {
                SetPropertyValue(ref _COM, value, () => COM);
            }
        }
        private int _StartPort = 8000;
        public int StartPort
        {
            get { return _StartPort; }
            // Keeps the range to at most eleven ports: with EndPort 8020, setting StartPort 8005
            // gives 8020 - 8005 = 15 > 10, so EndPort becomes 8015, and the nested EndPort setter
            // sees 10 and changes nothing more.
            set
            {
                SetPropertyValue(ref _StartPort, value, () => StartPort);
                if (EndPort - value > 10) EndPort = value + 10;
            }
        }

        private int _EndPort = 8000;
        public int EndPort
        {
            get { return _EndPort; }
            // Mirror of the StartPort rule: with StartPort 8000, setting EndPort 8030 gives 30 >
            // 10, so StartPort moves to 8020. If the start ends up above the end, neither setter
            // reacts and the network loop in InitScanChannels adds no rows.
            set
            {
                SetPropertyValue(ref _EndPort, value, () => EndPort);
                if (value - StartPort > 10) StartPort = value - 10;
            }
        }

        /// <summary>
        /// Set by Confirm and Cancel before they raise the close request, so OnClosingWindow does
        /// not abort and close a second time.
        /// </summary>
        private bool userCloseFlag = false;
        /// <summary>
        /// The applied settings. InitScanChannels reads its mode, serial config and IP address, so
        /// the constructor must create it, from the file or through ApplySettings, before the first
        /// channel init.
        /// </summary>
        CommunicationConfiguration commConfig=null;

        /// <summary>
        /// Choice lists for the serial settings panel; they only feed the selection controls.
        /// </summary>
        private List<int> _BaudrateList = new List<int>() { 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
        public List<int> BaudrateList
        {
            get
            {
                return _BaudrateList;
            }
            set
            {
                SetPropertyValue(ref _BaudrateList, value, () => BaudrateList);
            }
        }
        private List<int> _DataBitsList = new List<int>() { 5, 6, 7, 8 };
        public List<int> DataBitsList
        {
            get
            {
                return _DataBitsList;
            }
            set
            {
                SetPropertyValue(ref _DataBitsList, value, () => DataBitsList);
            }
        }
        private List<StopBits> _StopBitsList = new List<StopBits>() { StopBits.One, StopBits.Two, StopBits.OnePointFive };
        public List<StopBits> StopBitsList
        {
            get
            {
                return _StopBitsList;
            }
            set
            {
                SetPropertyValue(ref _StopBitsList, value, () => StopBitsList);
            }
        }
        private List<Parity> _ParityList = new List<Parity>() { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
        public List<Parity> ParityList
        {
            get
            {
                return _ParityList;
            }
            set
            {
                SetPropertyValue(ref _ParityList, value, () => ParityList);
            }
        }
        /// <summary>
        /// Default serial settings, kept when the saved config has no serial section.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig() { Baudrate = 9600, DataBits = 8, StopBits = StopBits.Two, Parity = Parity.None };
        public SerialPortConfig SerialPortConfig
        {
            get
            {
                return _SerialPortConfig;
            }
            set
            {
                SetPropertyValue(ref _SerialPortConfig, value, () => SerialPortConfig);
            }
        }

        /// <summary>
        /// Modes offered in the settings panel: Default and Network.
        /// </summary>
        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get
            {
                return _CommunicationModeList;
            }
            set
            {
                SetPropertyValue(ref _CommunicationModeList, value, () => CommunicationModeList);
            }
        }

        #region Construct
        /// <summary>
        /// Order matters: commands first, then the saved or default settings so commConfig exists,
        /// then the USB filters, then a full channel init, and only then the scan thread, which
        /// reads all of these.
        /// </summary>
        public ScanTemperatureTransmitterViewModel(int transmitterTypeID)
            : base()
        {
            ConfirmCommand = new DelegateCommand(Confirm);
            EditUUTCommand = new DelegateCommand(EditUUT, () => CanEditUUT);
            CancelCommand = new DelegateCommand(Cancel);
            ResetCommand = new DelegateCommand(Reset);
            SettingCommand = new DelegateCommand(Settings);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            DoubleEditScanedDeviceCommand = new DelegateCommand(EditUUT, () => CanEditUUT);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow); 
            TransmitterTypeID = transmitterTypeID;
            CommunicationModeList = new ObservableCollection<CommunicationMode>
            {
                CommunicationMode.Default,CommunicationMode.Network
            };
            // StartPort is set before EndPort, so the clamps act on loaded values: a saved range
            // 8000..8020 sets StartPort 8000, then EndPort 8020 gives 20 > 10 and StartPort
            // becomes 8010, so the loaded range is 8010..8020.
            if (File.Exists(Cal2FileSystem.Instance.TemperatureTransmitterScanConfigFile))
            {
                using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.TemperatureTransmitterScanConfigFile))
                {
                    commConfig = CommunicationConfiguration.LoadConfig(sr.ReadToEnd());
                    // A config with no serial section keeps the default SerialPortConfig from the
                    // field initializer.
                    SerialPortConfig = commConfig.SerialPortConfig == null ? SerialPortConfig : commConfig.SerialPortConfig;
                    IPAddress = commConfig.IPAddress;
                    StartPort = commConfig.ScanStartPort;
                    EndPort = commConfig.ScanEndPort;
                    SelectedCommunicationMode = commConfig.CommunicationMode;
                }
            }
            else
            {
                // Without a config file, ApplySettings creates commConfig from the defaults and
                // writes it, so the file exists on the next start.
                SelectedCommunicationMode = CommunicationMode.Default;
                ApplySettings();
            }
            // Needed before InitScanChannels, which passes this list to USBDevice.Find.
            UsbVidPids = GetVidAndPid();
            InitScanChannels(true);
            // As a background thread it does not keep the process alive after the window goes
            // away; LanguageHelper is given the thread before it starts because Scan reads
            // localized strings.
            scanThread = new Thread(Scan);
            scanThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }
        #endregion
        /// <summary>
        /// Builds or tops up the rows for the mode in commConfig. With rescanMode true the list is
        /// emptied first, and every row then added is flagged IsRescan, which makes FindTransmitter
        /// disconnect and reconnect the transmitter. With false, rows already listed are kept with
        /// their UUTInfo, only endpoints not yet listed are added, no flags change, and rows whose
        /// endpoint has gone remain in the list.
        /// </summary>
        private void InitScanChannels(bool rescanMode)
        {
            if (rescanMode)
            {
                ScanedDeviceList.Clear();
            }
            // Default mode probes serial ports and USB devices together; Network probes only the
            // port range; any other mode adds no rows.
            if (commConfig.CommunicationMode == CommunicationMode.Default)
            {
                string[] ports = SerialPort.GetPortNames();
                for (int i = 0; i < ports.Length; i++)
                {
                    // Looking up by port name keeps a periodic pass from adding a second row for a
                    // port that is already listed.
                    ScanedDevice dev = ScanedDeviceList.FirstOrDefault((dev1) =>
                    {
                        if (dev1.CommConfig == null || string.IsNullOrEmpty(dev1.CommConfig.SerialPort))
                            return false;
                        return dev1.CommConfig.SerialPort.Equals(ports[i]);
                    });
                    if (dev == null)
                    {
                        // New serial rows carry the mode SerialPort rather than Default, which is
                        // the value Scan tests to build a serial probe.
                        dev = new ScanedDevice { CommConfig = new CommunicationConfiguration { CommunicationMode = CommunicationMode.SerialPort,
                            SerialPortConfig=commConfig.SerialPortConfig,
                            SerialPort=ports[i] } };
                        ScanedDeviceList.Add(dev);
                    }
                    if (rescanMode) dev.IsRescan = true;
                }
                // USBDevice.Find receives the dictionary by ref and the loop below reads its
                // values; any exception is swallowed, so a failed search simply adds no USB rows
                // in this pass.
                Dictionary<USBVidPid, List<DeviceProperties>> usbDevices = new Dictionary<USBVidPid, List<DeviceProperties>>();
                try
                {
                    USBDevice.Find(UsbVidPids, ref usbDevices);
                }
                catch{ }
                foreach (var usbVidPid in usbDevices.Values)
                {
                    foreach (var deviceProperty in usbVidPid)
                    {

                        // USB rows are matched on device location; rows without VID or PID, such
                        // as serial and network rows, are rejected before Location is compared.
                        ScanedDevice dev = ScanedDeviceList.FirstOrDefault((dev1) =>
                        {
                            if (dev1.CommConfig == null || string.IsNullOrEmpty(dev1.CommConfig.Vid) || string.IsNullOrEmpty(dev1.CommConfig.Pid))
                                return false;
                            return dev1.CommConfig.Location.Equals(deviceProperty.DeviceLocation);
                        });
                        if (dev == null)
                        {
                            // X4 formats four upper-case hex digits, so VID 1155 is stored as
                            // "0483"; Scan parses it back with AllowHexSpecifier.
                            ScanedDevice deviceForAdd = new ScanedDevice
                            {
                                CommConfig = new CommunicationConfiguration
                                {
                                    CommunicationMode = CommunicationMode.USB,
                                    Vid=deviceProperty.VID.ToString("X4"),
                                    Pid=deviceProperty.PID.ToString("X4"),
                                    Location = deviceProperty.DeviceLocation
                                }
                            };
                            dev = deviceForAdd;
                            ScanedDeviceList.Add(dev);
                        }
                        if (rescanMode) dev.IsRescan = true;
                    }
                }
            }
            else if (commConfig.CommunicationMode == CommunicationMode.Network)
            {
                // Inclusive range: StartPort 8000 and EndPort 8010 give eleven rows, each with the
                // configured IP address and its port as text; matching compares the port text
                // only.
                for (int i = StartPort; i <= EndPort; i++)
                {
                    ScanedDevice dev = ScanedDeviceList.FirstOrDefault((dev1) =>
                    {
                        if (dev1.CommConfig == null || string.IsNullOrEmpty(dev1.CommConfig.Port))
                            return false;
                        return dev1.CommConfig.Port.Equals(i.ToString());
                    });
                    if (dev == null)
                    {
                        dev = new ScanedDevice { CommConfig = new CommunicationConfiguration
                            { CommunicationMode = commConfig.CommunicationMode ,
                            IPAddress=commConfig.IPAddress,
                            Port=i.ToString() } };
                        ScanedDeviceList.Add(dev);
                    }
                    if (rescanMode) dev.IsRescan = true;
                }
            }
            ScanedDeviceList.SetCollectionSequence();
            // Only a full rescan moves the selection to the first row; periodic passes leave the
            // user's selection as it is.
            if (rescanMode && ScanedDeviceList.Count > 0) SelectedScanedDevice = ScanedDeviceList[0];
        }
        /// <summary>
        /// Runs Scan for the life of the window; Abort stops it.
        /// </summary>
        Thread scanThread;
        /// <summary>
        /// Replaced at the start of each pass and shared by all probes of that pass; Abort cancels
        /// the current one, which FindTransmitter polls in its wait loop.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Endless loop of passes: refresh the rows, start one probe per row with delegate
        /// BeginInvoke on the thread pool, check every 50 ms until all report completion, set
        /// ScanMessage, then wait 500 ms. An exception in a pass is logged and the next pass
        /// starts; only aborting the thread ends the loop.
        /// </summary>
        private void Scan()
        {
            while (true)
            {
                // Row changes go through the dispatcher because the list is bound to the UI; false
                // keeps existing rows and the UUTInfo already found.
                DispatcherInvoke(new Action(() =>
                {
                    InitScanChannels(false);
                }));
                try
                {
                    List<IAsyncResult> taskList = new List<IAsyncResult>();
                    // Grows in step with the rows, so settingsList[i] below is the settings just
                    // built for row i.
                    List<CommSettings> settingsList = new List<CommSettings>();
                    cts = new CancellationTokenSource();
                    for (int i = 0; i < ScanedDeviceList.Count; i++)
                    {
                        var dev = ScanedDeviceList[i];
                        CommSettings settings = null;
                        if (dev.CommConfig.CommunicationMode == CommunicationMode.Network)
                        {
                            // IP address and port come from the row; Parse throws on bad text,
                            // which ends the whole pass in the catch below, and the next pass
                            // tries again after 500 ms.
                            settings = new SocketCommSettings(System.Net.IPAddress.Parse(dev.CommConfig.IPAddress), int.Parse(dev.CommConfig.Port), true);
                        }
                        else if (dev.CommConfig.CommunicationMode == CommunicationMode.USB)
                        {
                            ushort vid;
                            // TryParse leaves 0 when the stored text is not valid hex.
                            ushort.TryParse(dev.CommConfig.Vid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                            ushort pid;
                            ushort.TryParse(dev.CommConfig.Pid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);
                            settings = new UsbCommSettings(vid, pid, dev.CommConfig.Location);
                        }
                        else if (dev.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
                        {
                            // The ConST probe client uses fixed values of 9600 baud, 8 data bits,
                            // two stop bits and no parity; the row's CommConfig with the chosen
                            // SerialPortConfig goes to the device driver inside FindTransmitter.
                            settings = new SerialPortCommSettings(dev.CommConfig.SerialPort, 9600, 8, StopBits.Two, Parity.None);
                        }
                        settingsList.Add(settings);
                        // Each probe gets its own FindTransmitter and client; all probes of the
                        // pass share this pass's cts.
                        FindTransmitter finder = new FindTransmitter(ScanedDeviceList[i], settingsList[i],TransmitterTypeID);
                        Action findAction = new Action(()=>
                        {
                            finder.Find(cts);
                        });
                        IAsyncResult task= findAction.BeginInvoke(null, null);
                        taskList.Add(task);
                    }
                    // The pass ends only when every started probe reports IsCompleted, checked
                    // every 50 ms.
                    while (true)
                    {
                        Thread.Sleep(50);
                        int count = 0;
                        foreach (IAsyncResult task in taskList)
                        {
                            if (task.IsCompleted) count++;
                        }
                        if (count == taskList.Count)
                        {
                            // Any one row with UUTInfo clears the message; with no rows at all the
                            // no-device text is shown.
                            bool result = false;
                            foreach (var dev in ScanedDeviceList)
                            {
                                if (dev.UUTInfo == null) { }
                                else
                                {
                                    result = true;
                                    break;
                                }
                            }
                            if (result)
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
                // Pause between passes; meanwhile the UI can change the selection, rescan or edit
                // rows.
                Thread.Sleep(500);
            }
        }
        /// <summary>
        /// Opens the UUT edit dialog for the selected row. A stored UUT is edited directly;
        /// otherwise a new UUT is built from the scanned info, with gaps filled from the last
        /// updated UUT of type 220010. On OK the row's UUTInfo is rebuilt from the edited UUT. Any
        /// exception, including one from an empty selection, is logged and nothing changes.
        /// </summary>
        private void EditUUT()
        {
            try
            {
                // Read before the dialog because the row's UUTInfo object is replaced on OK and
                // the TDAP details are copied onto the new one.
                var uut = SelectedScanedDevice.UUTInfo.UUT;
                bool isTDAPDevice = SelectedScanedDevice.UUTInfo.IsTDAPDevice;
                string deviceAddress = SelectedScanedDevice.UUTInfo.DeviceAddress;
                TdapDCInfo tdapDCInfo = SelectedScanedDevice.UUTInfo.TdapDCInfo;
                if (uut == null)
                {
                    uut = new Cal2.DomainModel.UUT();
                    uut.Name = SelectedScanedDevice.UUTInfo.UUTName;
                    uut.FactoryNo = SelectedScanedDevice.UUTInfo.FactoryNo;
                    uut.SampleNo = SelectedScanedDevice.UUTInfo.SampleNo;
                    uut.ManufacturerName = SelectedScanedDevice.UUTInfo.Manufacturer;
                    var lastUUT = DataAccess.DataClass.UUTDAO.GetLastUpdateUUT(220010);

                    // Null when the info is not a TemperatureTransmitterInfo or carries no range;
                    // the input signal fields are then left untouched.
                    var range = (SelectedScanedDevice.UUTInfo as TemperatureTransmitterInfo)?.MeasureRange;
                    if (range != null)
                    {
                        // A NaN bound from the device falls back to the last UUT's value, or to
                        // null when there is no earlier UUT.
                        if (!double.IsNaN(range.Lower.Value))
                        {
                            uut.InputSignalLRV = range.Lower.Value;
                        }
                        else
                        {
                            uut.InputSignalLRV = lastUUT?.InputSignalLRV;
                        }
                        if (!double.IsNaN(range.Upper.Value))
                        {
                            uut.InputSignalURV = range.Upper.Value;
                        }
                        else
                        {
                            uut.InputSignalURV = lastUUT?.InputSignalURV;
                        }
                        if (!string.IsNullOrEmpty(range?.Unit.ToString()))
                        {
                            uut.InputSignalUnit = range.Unit.ToString();
                        }
                        else
                        {
                            uut.InputSignalUnit = lastUUT?.InputSignalUnitString;
                        }
                    }
                    // With no earlier UUT the tolerance type is Unknow and the span null; with
                    // one, its tolerance type is copied and a null span becomes 0.
                    uut.SelectedToleranceType = lastUUT == null ? MetrologyBase.AccuracyType.Unknow : lastUUT.SelectedToleranceType;
                    uut.ToleranceSpan = lastUUT == null ? null : lastUUT.ToleranceSpan ?? 0;
                    uut.CompareUUTTypeID = 220010;
                    uut.TransferFunctionObject = (SelectedScanedDevice.UUTInfo as TemperatureTransmitterInfo).TransferFunction;
                }
                // Applied to stored and new UUTs alike, together with the transmitter type and the
                // subtype taken from TransmitterTypeID.
                uut.IsScanEdit = true;
                uut.CurrentUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_TRANSMITTER);
                uut.UUTSubType = UUTTypeHelper.GetUUTSubType(TransmitterTypeID);
                var editUUT = new EditUUTViewModel(uut)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT")
                };
                // ShowDialog gives null, false or true; only true applies the edit.
                bool? res = _uiVisualizer.ShowDialog("EditUUTView", editUUT);
                if (res.HasValue && res.Value)
                {
                    SelectedScanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(editUUT.UUT);
                    // TDAP details are restored only for rows that were TDAP before the edit.
                    if (isTDAPDevice)
                    {
                        SelectedScanedDevice.UUTInfo.IsTDAPDevice = isTDAPDevice;
                        SelectedScanedDevice.UUTInfo.DeviceAddress = deviceAddress;
                        SelectedScanedDevice.UUTInfo.TdapDCInfo = tdapDCInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        /// <summary>
        /// Clears the message and rebuilds the list from scratch, so every row is reconnected on
        /// the next pass; the scan thread keeps running.
        /// </summary>
        private void Reset()
        {
            this.ScanMessage = string.Empty;
            InitScanChannels(true);
        }
        /// <summary>
        /// Closes with true only when the selected row has UUTInfo; otherwise it shows the
        /// no-device message and the window stays open.
        /// </summary>
        private void Confirm()
        {
            if (SelectedScanedDevice == null || SelectedScanedDevice.UUTInfo == null)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING"));
            }
            else
            {
                userCloseFlag = true;
                try
                {
                    Abort();
                }
                catch
                {
                }
                RaiseCloseRequest(true);
            }
        }
        /// <summary>
        /// Guard for both edit commands: a row must be selected and already identified.
        /// </summary>
        public bool CanEditUUT
        {
            get
            {
                return SelectedScanedDevice != null && SelectedScanedDevice.UUTInfo != null;
            }
        }
        /// <summary>
        /// Copies the panel values into commConfig, creating it on first use, writes it as XML to
        /// the scan config file, reloads the USB filters, closes the panel and starts a full
        /// rescan. The constructor relies on it to create commConfig when no file exists.
        /// </summary>
        private void ApplySettings()
        {
            if (commConfig == null) commConfig = new CommunicationConfiguration();
            commConfig.CommunicationMode = SelectedCommunicationMode;
            commConfig.SerialPortConfig = SerialPortConfig;
            commConfig.IPAddress = IPAddress;
            commConfig.ScanStartPort = StartPort;
            commConfig.ScanEndPort = EndPort;
            commConfig.SerialPort = COM;
            string xml = commConfig.BuildXML();
            // FileMode.Create replaces an existing file; the writer is flushed before the stream
            // is disposed so the XML reaches the file.
            using (FileStream fs = new FileStream(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.TemperatureTransmitterScanConfigFile, System.IO.FileMode.Create))
            {
                StreamWriter wr = new StreamWriter(fs);
                wr.Write(xml);
                wr.Flush();
            }
            UsbVidPids = GetVidAndPid();
            IsOpenSettingsPanel = false;
            InitScanChannels(true);
        }
        /// <summary>
        /// Closes the panel without applying; edited values stay on the properties and are saved by
        /// the next ApplySettings.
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
        /// Returns the distinct VID/PID pairs of DevicesUSBFile entries whose
        /// SupportTemperatureFieldbusProtocal attribute is "1" and whose Mode is USB. With no file
        /// the list is empty and USBDevice.Find gets an empty filter.
        /// </summary>
        private List<USBVidPid> GetVidAndPid()
        {
            List<USBVidPid> vidNPidSerial = new List<USBVidPid>();

            if (File.Exists(Cal2FileSystem.Instance.DevicesUSBFile))
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(Cal2FileSystem.Instance.DevicesUSBFile);
                 foreach (XmlNode node in xmldoc.SelectSingleNode("USBConfig").ChildNodes)
                    {
                        if (node.Attributes["SupportTemperatureFieldbusProtocal"] != null && node.Attributes["SupportTemperatureFieldbusProtocal"].Value == "1")
                        {
                            if (node.Attributes["Mode"].Value == "USB")                         //支持USB通讯模式
                            {
                                uint i, j;
                                // Substring(2) drops the first two characters, such as a 0x
                                // prefix, so "0x0483" parses as hex 0x483; text that fails to
                                // parse yields 0, and the ushort cast below keeps only the low 16
                                // bits.
                                uint.TryParse(node.Attributes["Vid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out i);
                                uint.TryParse(node.Attributes["Pid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out j);
                                USBVidPid vidpid = new USBVidPid((ushort)i, (ushort)j);
                                // Pairs already listed are skipped, so each VID/PID is searched
                                // once.
                                if (!vidNPidSerial.Any((vp) => { return vp.VID == vidpid.VID && vp.PID == vidpid.PID; }))
                                {
                                    vidNPidSerial.Add(vidpid);
                                }
                            }
                        }
                    }
            }
            return vidNPidSerial;
        }
        /// <summary>
        /// Stops scanning and closes with false; the flag keeps OnClosingWindow from repeating
        /// this.
        /// </summary>
        private void Cancel()
        {
            userCloseFlag = true;
            Abort();
            RaiseCloseRequest(false);
        }
        /// <summary>
        /// Aborts the scan thread, then cancels the current pass's token so running probes leave
        /// their wait loop; probes already running on pool threads are not stopped by the thread
        /// abort. Exceptions are swallowed.
        /// </summary>
        private void Abort()
        {
            try
            {
                if (scanThread != null)
                {
                    scanThread.Abort();
                }
                if (cts != null) cts.Cancel();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Handles a close started by the window itself: lets it close, stops scanning and raises
        /// the close request with false. After Confirm or Cancel, userCloseFlag makes this do
        /// nothing.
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
        /// Probes one row: opens a ConST client on the row's CommSettings, reads the identification
        /// reply, maps it to a driver type name, creates that driver by reflection, opens it on the
        /// row's CommConfig and stores the transmitter info in the row. Built on the scan thread
        /// and run on a pool thread.
        /// </summary>
        private class FindTransmitter
        {
            internal Cal2.Wpf.Modules.TestProgramBase.ViewModels.ScanedDevice Device;
            /// <summary>
            /// Replaced by the constructor argument before any use.
            /// </summary>
            private int TransmitterTypeID = 22001020;
            internal FindTransmitter(Cal2.Wpf.Modules.TestProgramBase.ViewModels.ScanedDevice device, CommSettings settings,int transmitterTypeID)
            {
                this.Device = device;
                Settings = settings;
                AssemblyEntry = "";
                TransmitterTypeID = transmitterTypeID;
                // A single retry with RetryTimeSpan 200 keeps the probe short for endpoints that
                // do not answer.
                client = new ConSTBaseDevice(Settings);
                client.RetryCount = 1;
                client.RetryTimeSpan =200;
            }
            BaseDevice client;
            internal CommSettings Settings;
            internal string AssemblyEntry;
            /// <summary>
            /// Returns early when the client cannot open, the reply matches no known host, or the
            /// pass is cancelled. Finally blocks close the driver and the client on every exit and
            /// swallow close errors; other exceptions are logged and leave the row as it was.
            /// </summary>
            internal void Find(CancellationTokenSource cts)
            {
                try
                {
                    if (!client.Open()) return;
                    string name = GetDataWithConSTCommand("OVER");
                    // GetDataWithConSTCommand upper-cases the reply, so the checks use upper-case
                    // text and run in this order; a reply matching none leaves AssemblyEntry empty
                    // and the row untouched.
                    if (name.Contains("UTC-HOST"))
                    {
                        AssemblyEntry = "Cal2.Device.T01_U.ATCU, Cal2.Device.T01_U";
                    }
                    else if (name.Contains("ATC"))
                    {
                        AssemblyEntry = "Cal2.Device.T01.ConST660, Cal2.Device.T01";
                    }
                    else  if (name.Contains("DPC-HOST"))
                    {
                        AssemblyEntry = "Cal2.Device.P15.DPC2Device, Cal2.Device.P15";
                    }
                    if (string.IsNullOrEmpty(AssemblyEntry))
                        return;
                    try
                    {
                        // The probe client is closed first so the endpoint is free for the driver
                        // that opens it next.
                        client.Close();
                    }
                    catch
                    {
                    }
                    // The name is assembly-qualified so Type.GetType can load it; when it cannot,
                    // GetType gives null, CreateInstance throws, and the outer catch logs it.
                    Type uutType = System.Type.GetType(AssemblyEntry);
                    var deviceEntry = System.Activator.CreateInstance(uutType) as ISolutionDevice;
                    using (deviceEntry)
                    {
                        try
                        {
                            IAsyncResult connectAction = null;
                            deviceEntry.InitializeCommunication(Device.CommConfig);
                            deviceEntry.Open();
                            Cal2Logger.Instance.Debug("Transmitter Startting Find");
                            int transmitterTypeID = TransmitterTypeID;
                            // Only on a rescan: disconnect, wait 500 ms, then run
                            // ConnectTransmitter on another pool thread with the pass's cts, so
                            // the loop below can still see cancellation while it connects.
                            if (Device.IsRescan)
                            {
                                var transmitter = deviceEntry as IFieldbusTransmitter;
                                if (transmitter != null)
                                {
                                    try
                                    {
                                        transmitter.DisconnectTransmitter(transmitterTypeID);
                                        Thread.Sleep(500);
                                        Action connectTaskAction = new Action(() =>
                                          {
                                              transmitter.ConnectTransmitter(transmitterTypeID, true, cts);
                                          });
                                        connectAction = connectTaskAction.BeginInvoke(null, null);
                                    }
                                    catch (Exception ex)
                                    {
                                        Cal2Logger.Instance.Exception(ex);
                                    }
                                }
                            }
                            // Spins without sleeping until the connect task completes or the pass
                            // is cancelled; with no connect task it goes straight through once.
                            while (true)
                            {
                                if (cts.Token.IsCancellationRequested)
                                {
                                    return;
                                }
                                if (connectAction != null && !connectAction.IsCompleted)
                                {
                                    continue;
                                }
                                // Cleared before reading, so later passes read the info without
                                // reconnecting.
                                Device.IsRescan = false;
                                var deviceInfo = (deviceEntry as IFieldbusTransmitter).GetTransmitterDeviceInfo(transmitterTypeID);
                                // No info means no transmitter on this endpoint: the row is
                                // cleared and unchecked.
                                if (deviceInfo == null)
                                {
                                    Device.UUTInfo = null;
                                    Device.IsChecked = false;
                                    return;
                                }
                                // Rows that already have UUTInfo, found earlier or edited by the
                                // user, keep it; only new finds look up the database by serial
                                // number.
                                if (Device.UUTInfo == null)
                                {
                                    Cal2.DomainModel.UUT uut = DataAccess.DataClass.UUTDAO.GetUUTByFactoryNo(deviceInfo.SerialNumber);
                                    // A stored UUT is used only when its type is the temperature
                                    // transmitter type; otherwise the info is built from what the
                                    // device reports.
                                    if (uut != null && uut.UUTTypeID == UUTTypeConstant.T_TRANSMITTER)
                                    {
                                        Device.UUTInfo = UUTBaseInfo.CreateInstance(uut);
                                    }
                                    else
                                    {
                                        TemperatureTransmitterInfo tempTransmitterInfo = new TemperatureTransmitterInfo();
                                        tempTransmitterInfo.FactoryNo = deviceInfo.SerialNumber;
                                        tempTransmitterInfo.UUTName = deviceInfo.Name;
                                        tempTransmitterInfo.SampleNo = deviceInfo.Tag;
                                        tempTransmitterInfo.TransmitterSensorType = UUTTypeHelper.GetUUTSubType(transmitterTypeID);
                                        tempTransmitterInfo.MeasureRange = deviceInfo.DUTRange as TemperatureRange;
                                        tempTransmitterInfo.TransferFunction = deviceInfo.TransferFunction;
                                        tempTransmitterInfo.AccuracyStr = "";
                                        // Subtype 22001020 gets a 4 to 20 mA electric output;
                                        // every other subtype gets a temperature output.
                                        if (tempTransmitterInfo.TransmitterSensorType.UUTTypeID == 22001020)
                                            tempTransmitterInfo.OutputSignal = new Cal2.DomainModel.Signal { Type = Cal2.DomainModel.SignalType.ElectricSignal, LRV = 4, URV = 20, Unit = "mA" };
                                        else tempTransmitterInfo.OutputSignal=new Cal2.DomainModel.Signal{Type=Cal2.DomainModel.SignalType.Temperature};
                                        tempTransmitterInfo.Resolution = 0.0001;
                                        tempTransmitterInfo.Manufacturer = deviceInfo.Manufacturer;
                                        Device.UUTInfo = tempTransmitterInfo;
                                    }
                                    Device.IsChecked = true;
                                }
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            return;
                        }
                        finally
                        {
                            try
                            {
                                deviceEntry.Close();
                            }
                            catch
                            {
                            }
                            Cal2Logger.Instance.Debug("Transmitter End Find");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return;
                }
                finally
                {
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
            /// Sends the text as an ASCII ConST command with the fixed first argument 255 and
            /// returns the reply upper-cased, which is why Find compares against upper-case text.
            /// </summary>
            internal string GetDataWithConSTCommand(string command)
            {
                iConSTCommand cmd = new iConSTCommand(255, RWMark.UnSet, command, new char[1], Encoding.ASCII);
                iResult res = client.Execute(cmd);
                string result = res.GetResultString().ToUpper();
                return result;
            }
            /// <summary>
            /// Sends the text as an ASCII SCPI command on the same client and returns the reply
            /// upper-cased.
            /// </summary>
            internal string GetDataWithSCPICommand(string command)
            {
                iSCPICommand cmd = new iSCPICommand(new char[1], Encoding.ASCII, command);
                iResult res = client.Execute(cmd);
                string result = res.GetResultString().ToUpper();
                return result;
            }
        }
    }
}
