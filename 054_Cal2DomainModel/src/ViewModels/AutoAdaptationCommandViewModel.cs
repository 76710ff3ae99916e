/*
 * Finds a calibration device over USB, serial ports or a range of TCP ports, then asks the chosen
 * device to match its command set. The constructor loads or creates the saved scan configuration
 * and builds the list of candidate channels. It then starts a background scan thread, which keeps
 * refreshing that list on the UI thread and probes every channel not yet found, in parallel,
 * through a fresh instance of the device type. Confirming a found device stops the scan and starts
 * a match thread that opens the device and appends its check text to MatchInfo. Settings edits
 * reach the configuration file only through ApplySettings, while Cancel and window closing abort
 * whichever thread is still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;
using Cal2.Device.Interfaces.Base;
using System.ComponentModel.Composition;
using System.Threading;
using Cal2.Device.Base;
using Selbera.Comm.Core;
using System.IO.Ports;
using System.Net;
using Selbera.IO.USB;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Interfaces.Temperatures.SolutionDevice;
using Cal2.Device.Communications;
using Cal2.Wpf.ModuleBase;
using System.Xml;
using System.Globalization;
using System.IO;

namespace Cal2.DomainModel.ViewModels
{
    /// <summary>
    /// Change notification goes through SetPropertyValue for every bound property except
    /// CalibratorVidPids and CommandInfo, which raise none.
    /// </summary>
    public class AutoAdaptationCommandViewModel : ViewModel
    {
        #region Field
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Runs Scan, which loops forever, so this thread ends only when AbortScanThread aborts it.
        /// </summary>
        private Thread scanThread;
        /// <summary>
        /// Shared across threads: InitScanChannels adds entries on the UI thread, Scan iterates the
        /// list on the scan thread, and probe workers write results into the entries.
        /// </summary>
        private ObservableCollection<ScanedAdaptiveCommandDevice> _ScanedDeviceList = new ObservableCollection<ScanedAdaptiveCommandDevice>();
        private bool _Scanning;
        /// <summary>
        /// Type instantiated once per probe by FindUsablePort through Activator.CreateInstance, so
        /// it needs a public parameterless constructor and must implement ISolutionDevice for the
        /// probe to do anything.
        /// </summary>
        private Type AssemblyType;

        /// <summary>
        /// Adaptive command setting
        /// </summary>
        private CommunicationConfiguration commConfig = null;
        private string _ScanMessage;
        private ScanedAdaptiveCommandDevice _SelectedScanedDevice;
        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        private CommunicationMode _SelectedCommunicationMode;
        /// <summary>
        /// Fixed option lists for the serial settings; only the values chosen into SerialPortConfig
        /// are used when probing.
        /// </summary>
        private List<int> _BaudrateList = new List<int>() { 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 38400, 57600, 115200 };

        private List<int> _DataBitsList = new List<int>() { 5, 6, 7, 8 };
        private List<StopBits> _StopBitsList = new List<StopBits>() { StopBits.One, StopBits.Two, StopBits.OnePointFive };
        private List<Parity> _ParityList = new List<Parity>() { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
        /// <summary>
        /// Serial settings used when no saved configuration exists or the saved one lacks serial
        /// settings.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig { Baudrate = 9600, DataBits = 8, StopBits = StopBits.Two, Parity = Parity.None };

        private string _IPAddress;
        /// <summary>
        /// The default network range is the single port 8000, since both ends start equal.
        /// </summary>
        private int _StartPort = 8000;
        private int _EndPort = 8000;
        private List<USBVidPid> _CalibratorVidPids;
        /// <summary>
        /// Defaults copied into the configuration when the saved file lacks them; USB discovery
        /// itself uses the list from GetUSBVidAndPid, not these two strings.
        /// </summary>
        private string _VID = "2E19";
        private string _PID = "02F8";
        private string _SerialPort;
        private string _NetPort;
        /// <summary>
        /// Replaced on every StartMatch, so AbortMatchThread only reaches the most recent match
        /// thread.
        /// </summary>
        private Thread matchThread;
        private bool _IsOpenSettingsPanel = false;
        /// <summary>
        /// Starts false, so before any match Cancel and OnClosingWindow call AbortMatchThread,
        /// which handles a null matchThread.
        /// </summary>
        private bool _IsMatchCompelted;
        private string _MatchInfo;
        private bool _IsShowNetworkConfig;
        private bool _IsShowDefaultConfig;
        private bool _IsAutoMatchCommand;
        /// <summary>
        /// Set true by AbortScanThread and back to false when Scan starts, so it tells whether the
        /// scan loop may still be running.
        /// </summary>
        private bool isScanClosed = false;

        #endregion

        #region Property

        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand SettingCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand ApplySettingsCommand { get; private set; }
        public IDelegateCommand CancelSettingsCommand { get; private set; }
        public IDelegateCommand CompleteCommand { get; private set; }
        public IDelegateCommand RematchCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        public string ScanMessage
        {
            get { return _ScanMessage; }
            set
            {
                SetPropertyValue(ref _ScanMessage, value, "ScanMessage");
            }
        }

        public ObservableCollection<ScanedAdaptiveCommandDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set
            {
                SetPropertyValue(ref _ScanedDeviceList, value, "ScanedDeviceList");
            }
        }
        public ScanedAdaptiveCommandDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set
            {
                SetPropertyValue(ref _SelectedScanedDevice, value, "SelectedScanedDevice");
            }
        }
        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set
            {
                SetPropertyValue(ref _CommunicationModeList, value, "CommunicationModeList");
            }
        }
        public CommunicationMode SelectedCommunicationMode
        {
            get { return _SelectedCommunicationMode; }
            set
            {
                // The panel flags are updated only when SetPropertyValue reports a change; both
                // are cleared first, so any mode other than Default or Network leaves both panels
                // hidden.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, "SelectedCommunicationMode"))
                {
                    IsShowNetworkConfig = false;
                    IsShowDefaultConfig = false;
                    if (_SelectedCommunicationMode == CommunicationMode.Default)
                    {
                        IsShowDefaultConfig = true;
                    }
                    else if (_SelectedCommunicationMode == CommunicationMode.Network)
                    {
                        IsShowNetworkConfig = true;
                    }
                }
            }
        }
        public List<int> BaudrateList
        {
            get { return _BaudrateList; }
            set
            {
                SetPropertyValue(ref _BaudrateList, value, "BaudrateList");
            }
        }
        public List<int> DataBitsList
        {
            get { return _DataBitsList; }
            set
            {
                SetPropertyValue(ref _DataBitsList, value, "DataBitsList");
            }
        }
        public List<StopBits> StopBitsList
        {
            get { return _StopBitsList; }
            set
            {
                SetPropertyValue(ref _StopBitsList, value, "StopBitsList");
            }
        }
        public List<Parity> ParityList
        {
            get { return _ParityList; }
            set
            {
                SetPropertyValue(ref _ParityList, value, "ParityList");
            }
        }
        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set
            {
                SetPropertyValue(ref _SerialPortConfig, value, "SerialPortConfig");
            }
        }
        public string IPAddress
        {
            get { return _IPAddress; }
            set
            {
                SetPropertyValue(ref _IPAddress, value, "IPAddress");
            }
        }
        public int StartPort
        {
            get { return _StartPort; }
            set
            {
                SetPropertyValue(ref _StartPort, value, "StartPort");
                // Keeps the range at most 10 apart: with EndPort 8000, setting StartPort to 7980
                // gives 8000 - 7980 = 20 > 10, so EndPort becomes 7990.
                if (EndPort - value > 10)
                    EndPort = value + 10;
            }
        }
        public int EndPort
        {
            get { return _EndPort; }
            set
            {
                SetPropertyValue(ref _EndPort, value, "EndPort");
                // Mirror of the StartPort rule: with StartPort 8000, setting EndPort to 8030 moves
                // StartPort to 8020, leaving at most 11 ports in the inclusive range.
                if (value - StartPort > 10)
                    StartPort = value - 10;
            }
        }
        public List<USBVidPid> CalibratorVidPids
        {
            get { return _CalibratorVidPids; }
            set
            {
                // Assigned directly, with no change notification.
                _CalibratorVidPids = value;
            }
        }
        public string VID
        {
            get { return _VID; }
            set
            {
                SetPropertyValue(ref _VID, value, "VID");
            }
        }
        public string PID
        {
            get { return _PID; }
            set
            {
                SetPropertyValue(ref _PID, value, "PID");
            }
        }
        public string SerialPort
        {
            get { return _SerialPort; }
            set
            {
                SetPropertyValue(ref _SerialPort, value, () => SerialPort);
            }
        }
        public string NetPort
        {
            get { return _NetPort; }
            set
            {
                SetPropertyValue(ref _NetPort, value, () => NetPort);
            }
        }
        /// <summary>
        /// Command data returned by AutoMatchCommandInfo in Match; stays null until a match
        /// succeeds.
        /// </summary>
        public byte[] CommandInfo { get; set; }
        public bool IsMatchCompelted
        {
            get { return _IsMatchCompelted; }
            set
            {
                SetPropertyValue(ref _IsMatchCompelted, value, () => IsMatchCompelted);
            }
        }
        public string MatchInfo
        {
            get { return _MatchInfo; }
            set
            {
                SetPropertyValue(ref _MatchInfo, value, () => MatchInfo);
            }
        }
        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set
            {
                SetPropertyValue(ref _IsOpenSettingsPanel, value, "IsOpenSettingsPanel");
            }
        }
        public bool IsShowNetworkConfig
        {
            get { return _IsShowNetworkConfig; }
            set
            {
                SetPropertyValue(ref _IsShowNetworkConfig, value, "IsShowNetworkConfig");
            }
        }
        public bool IsShowDefaultConfig
        {
            get { return _IsShowDefaultConfig; }
            set
            {
                SetPropertyValue(ref _IsShowDefaultConfig, value, "IsShowDefaultConfig");
            }
        }
        public bool IsAutoMatchCommand
        {
            get { return _IsAutoMatchCommand; }
            set
            {
                SetPropertyValue(ref _IsAutoMatchCommand, value, () => IsAutoMatchCommand);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// The order matters: commConfig and CalibratorVidPids must both be set before
        /// InitScanChannels reads them, and the scan thread starts last so that it sees a filled
        /// list.
        /// </summary>
        public AutoAdaptationCommandViewModel(Type assemblyType)
        {
            this.AssemblyType = assemblyType;
            SettingCommand = new DelegateCommand(Settings);
            ConfirmCommand = new DelegateCommand(SelectDevice);
            CancelCommand = new DelegateCommand(Cancel);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            ResetCommand = new DelegateCommand(Reset);
            OnClosingWindowCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(OnClosingWindow);
            CompleteCommand = new DelegateCommand(Complete);
            RematchCommand = new DelegateCommand(Rematch);
            CommunicationModeList = new ObservableCollection<CommunicationMode>() { CommunicationMode.Default, CommunicationMode.Network };
            // A saved configuration is read as text and parsed by
            // CommunicationConfiguration.LoadConfig; if no file exists, the else branch creates
            // one.
            if (System.IO.File.Exists(Cal2FileSystem.Instance.CalibratorScanConfigFile))
            {
                using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.CalibratorScanConfigFile))
                {
                    commConfig = CommunicationConfiguration.LoadConfig(sr.ReadToEnd());
                    // Any value missing from the file falls back to the current property default,
                    // so the properties below never receive null from a partial file.
                    commConfig.CommunicationMode = commConfig.CommunicationMode ?? CommunicationMode.Default;
                    commConfig.SerialPortConfig = commConfig.SerialPortConfig ?? SerialPortConfig;
                    commConfig.Pid = commConfig.Pid ?? PID;
                    commConfig.Vid = commConfig.Vid ?? VID;
                    commConfig.IPAddress = commConfig.IPAddress ?? IPAddress;
                    // A port of 0 counts as unset and becomes the default 8000.
                    commConfig.ScanStartPort = commConfig.ScanStartPort == 0 ? StartPort : commConfig.ScanStartPort;
                    commConfig.ScanEndPort = commConfig.ScanEndPort == 0 ? EndPort : commConfig.ScanEndPort;
                    // StartPort is assigned before EndPort, so the range clamp applies: a saved
                    // range 8000 to 8050 ends up as StartPort 8040, EndPort 8050.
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
                // Without a file, ApplySettings creates commConfig from the defaults, writes the
                // file and already runs InitScanChannels once.
                SelectedCommunicationMode = CommunicationMode.Default;
                ApplySettings();
            }
            // USBDevice.Find in InitScanChannels searches only for the VID/PID pairs in this list.
            CalibratorVidPids = GetUSBVidAndPid();
            InitScanChannels(true);
            scanThread = new Thread(Scan);
            scanThread.IsBackground = true;
            // The scan thread looks up localized strings for ScanMessage, so the language helper's
            // culture is applied to it before it starts.
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }
        #endregion

        /// <summary>
        /// Builds candidate channels for the saved mode: USB devices plus every serial port name in
        /// Default mode, or one socket entry per port in Network mode; other modes add nothing.
        /// Existing entries are matched by location, port name or port number, so repeated calls
        /// append only new channels.
        /// </summary>
        private void InitScanChannels(bool rescanMode)
        {
            // A rescan drops all entries, including probe results and the current candidates; the
            // scan loop passes false to keep them.
            if (rescanMode)
                ScanedDeviceList.Clear();
            if (commConfig.CommunicationMode == CommunicationMode.Default)
            {
                Dictionary<USBVidPid, List<DeviceProperties>> vidPidDeviceDic = new Dictionary<USBVidPid, List<DeviceProperties>>();
                try
                {
                    // Any error from the USB search is swallowed, which leaves the dictionary
                    // empty and lists no USB devices.
                    USBDevice.Find(CalibratorVidPids, ref vidPidDeviceDic);
                }
                catch { }
                foreach (List<DeviceProperties> devPropertiesList in vidPidDeviceDic.Values)
                {
                    foreach (DeviceProperties dp in devPropertiesList)
                    {
                        // A USB device counts as already listed when an entry with non-empty Vid
                        // and Pid has the same location; serial and network entries have no Vid,
                        // so they never match here.
                        var dev = ScanedDeviceList.FirstOrDefault(dev1 =>
                        {
                            if (dev1.CommConfig != null && !string.IsNullOrEmpty(dev1.CommConfig.Vid) && !string.IsNullOrEmpty(dev1.CommConfig.Pid))
                                return dev1.CommConfig.Location.Equals(dp.DeviceLocation);
                            return false;
                        });
                        if (dev == null)
                        {
                                // VID and PID are stored as four-digit uppercase hex, such as
                                // 0x1A2B becoming "1A2B", which Scan later parses back with
                                // NumberStyles.HexNumber.
                                dev = new ScanedAdaptiveCommandDevice()
                                {
                                    CommConfig = new CommunicationConfiguration()
                                    {
                                        CommunicationMode = CommunicationMode.USB,
                                        Vid = dp.VID.ToString("X4"),
                                        Pid = dp.PID.ToString("X4"),
                                        Location = dp.DeviceLocation
                                    }
                                };
                                ScanedDeviceList.Add(dev);
                        }
                    }
                }
                // Serial ports appear by name alone; whether something answers on a port is
                // decided later by the probe.
                string[] ports = System.IO.Ports.SerialPort.GetPortNames();
                for (int i = 0; i < ports.Length; ++i)
                {
                    var dev = ScanedDeviceList.FirstOrDefault(dev1 =>
                    {
                        if (dev1.CommConfig != null && !string.IsNullOrEmpty(dev1.CommConfig.SerialPort))
                            return dev1.CommConfig.SerialPort.Equals(ports[i]);
                        return false;
                    });
                    if (dev == null)
                    {
                        // New serial entries take the serial settings from the saved
                        // configuration, not from SerialPortConfig as it is being edited.
                        dev = new ScanedAdaptiveCommandDevice()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.SerialPort,
                                SerialPortConfig = commConfig.SerialPortConfig,
                                SerialPort = ports[i]
                            }
                        };
                        ScanedDeviceList.Add(dev);
                    }
                }
            }
            else if (commConfig.CommunicationMode == CommunicationMode.Network)
            {
                // The range is inclusive: StartPort 8000 and EndPort 8010 give 11 entries. The
                // ports come from the properties, while the address comes from the saved
                // configuration.
                for (int i = StartPort; i <= EndPort; ++i)
                {
                    var dev = ScanedDeviceList.FirstOrDefault(dev1 =>
                    {
                        if (dev1.CommConfig != null && !string.IsNullOrEmpty(dev1.CommConfig.Port))
                            return dev1.CommConfig.Port.Equals(i.ToString());
                        return false;
                    });
                    if (dev == null)
                    {
                        dev = new ScanedAdaptiveCommandDevice()
                        {
                            CommConfig = new CommunicationConfiguration()
                            {
                                CommunicationMode = CommunicationMode.Network,
                                IPAddress = commConfig.IPAddress,
                                Port = i.ToString()
                            }
                        };
                        ScanedDeviceList.Add(dev);
                    }
                }
            }
            // Called only after all additions, so it receives the complete list.
            Cal2.Core.Services.SequencingService.SetCollectionSequence<ScanedAdaptiveCommandDevice>(ScanedDeviceList);
        }

        #region Method
        /// <summary>
        /// Commits the panel values into commConfig, saves it and rebuilds the channel list from
        /// scratch; creating commConfig here is what makes the constructor's else branch work.
        /// </summary>
        private void ApplySettings()
        {
            if (commConfig == null)
                commConfig = new CommunicationConfiguration();
            commConfig.CommunicationMode = SelectedCommunicationMode;
            commConfig.SerialPortConfig = SerialPortConfig;
            commConfig.Pid = PID;
            commConfig.Vid = VID;
            commConfig.IPAddress = IPAddress;
            commConfig.ScanStartPort = StartPort;
            commConfig.ScanEndPort = EndPort;
            // The USB pair list is reread from the devices file, so changes to that file take
            // effect on apply.
            CalibratorVidPids = GetUSBVidAndPid();
            string xml = commConfig.BuildXML();
            // FileMode.Create overwrites any existing file, so the saved configuration always
            // matches the XML just built.
            using (FileStream fs = new FileStream(Cal2FileSystem.Instance.CalibratorScanConfigFile, FileMode.Create))
            {
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(xml);
                // The writer is not disposed, so Flush is what pushes its buffered text into the
                // file stream before the using block closes it.
                sw.Flush();
            }
            IsOpenSettingsPanel = false;
            // Full rescan, because the mode or channel settings may have changed.
            InitScanChannels(true);
        }

        /// <summary>
        /// Closes the panel without touching commConfig or the file; edited property values stay as
        /// typed.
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
        /// Acts only on a device a probe has opened and confirmed to exist; in any other case the
        /// command does nothing.
        /// </summary>
        private void SelectDevice()
        {
            if (SelectedScanedDevice != null && SelectedScanedDevice.CommInstance != null && SelectedScanedDevice.IsExist)
            {
                // The scan is stopped first, so no probe opens the device while Match is using it.
                AbortScanThread();
                // Records the chosen channel for the mode; a USB device found in Default mode
                // leaves SerialPort null.
                if (SelectedCommunicationMode == CommunicationMode.Default)
                    SerialPort = SelectedScanedDevice.CommConfig.SerialPort;
                else if (SelectedCommunicationMode == CommunicationMode.Network)
                    NetPort = SelectedScanedDevice.CommConfig.Port;
                IsAutoMatchCommand = true;
                StartMatch();
            }
        }

        /// <summary>
        /// Closes with a positive result; CommandInfo then holds whatever the last match produced.
        /// </summary>
        private void Complete()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Starts a new match thread without aborting the previous one; matchThread then refers
        /// only to the new thread.
        /// </summary>
        private void Rematch()
        {
            AbortScanThread();
            StartMatch();
        }

        /// <summary>
        /// Each thread is aborted only if its flag says it may still be running, then the window is
        /// closed with a negative result.
        /// </summary>
        private void Cancel()
        {
            if (!isScanClosed)
                AbortScanThread();
            if (!IsMatchCompelted)
                AbortMatchThread();
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Interferes only while scanning or matching is still active: it aborts those threads,
        /// lets the close proceed and reports a negative result. Otherwise the close is left to run
        /// normally.
        /// </summary>
        private void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            bool isOk = true;
            if (!isScanClosed)
            {
                isOk = false;
                AbortScanThread();
            }
            if (!IsMatchCompelted)
            {
                isOk = false;
                AbortMatchThread();
            }
            if (!isOk)
            {
                e.Cancel = false;
                RaiseCloseRequest(false);
            }
        }
        #region Thread Method
        private void AbortScanThread()
        {
            // The flag is set before the abort, so Cancel and OnClosingWindow see the scan as
            // closed even if the abort throws.
            isScanClosed = true;
            if (scanThread != null)
            {
                try
                {
                    // Exceptions from Abort are swallowed, so stopping the scan never throws to
                    // the caller.
                    scanThread.Abort();
                }
                catch{ }
            }
        }

        /// <summary>
        /// Each pass refreshes the channel list, probes in parallel every channel not yet marked
        /// existing, waits for all probes, updates the message and selection, then sleeps 500 ms.
        /// </summary>
        private void Scan()
        {
            isScanClosed = false;
            while (true)
            {
                //Newly found.
                DispatcherInvoke(() =>
                {
                    // List changes are made through DispatcherInvoke rather than on this thread;
                    // with rescanMode false, existing entries and their probe results are kept.
                    InitScanChannels(false);
                });

                try
                {
                    List<IAsyncResult> ars = new List<IAsyncResult>();
                    List<CommSettings> commSettingList = new List<CommSettings>();
                    for (int i = 0; i < ScanedDeviceList.Count; ++i)
                    {
                        ScanedAdaptiveCommandDevice device = ScanedDeviceList[i];
                        // A channel confirmed by an earlier pass is not probed again, so a found
                        // device keeps its CommInstance.
                        if (device.IsExist) continue;
                        CommSettings testCommSettings = null;
                        // The settings are built from each entry's mode and parsed values; a
                        // malformed Vid, Pid, address or port throws here and ends this pass in
                        // the catch below.
                        if (device.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
                        {
                            testCommSettings = new SerialPortCommSettings(device.CommConfig.SerialPort, commConfig.SerialPortConfig.Baudrate,
                                commConfig.SerialPortConfig.DataBits, commConfig.SerialPortConfig.StopBits,
                                commConfig.SerialPortConfig.Parity);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.USB)
                        {
                            ushort vid = UInt16.Parse(device.CommConfig.Vid, System.Globalization.NumberStyles.HexNumber);
                            ushort pid = UInt16.Parse(device.CommConfig.Pid, System.Globalization.NumberStyles.HexNumber);
                            testCommSettings = new UsbCommSettings(vid, pid, device.CommConfig.Location);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.Network)
                        {
                            testCommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(device.CommConfig.IPAddress),
                                Int32.Parse(device.CommConfig.Port), true);
                        }
                        commSettingList.Add(testCommSettings);

                        // Each probe works on its own entry object, so the parallel probes write
                        // to different entries.
                        FindUsablePort findUsablePort = new FindUsablePort(ScanedDeviceList[i], AssemblyType);
                        Action findAction = new Action(findUsablePort.Find);
                        // The delegate runs on a thread pool thread; the IAsyncResult is kept only
                        // so the loop below can wait for completion.
                        IAsyncResult ar = findAction.BeginInvoke(null, null);
                        ars.Add(ar);
                    }

                    // Polls every 50 ms until all probes finish; with no probes started, All is
                    // true on the first check.
                    while (true)
                    {
                        Thread.Sleep(50);
                        if (ars.All(iar => iar.IsCompleted))
                        {
                            // True whenever the list holds any entry, so the no-device message
                            // appears only when no channel was found at all.
                            if (ScanedDeviceList.Any(device => device != null))
                            {
                                ScanMessage = String.Empty;
                                // The first probed device is auto-selected only if nothing usable
                                // is selected, so a user's choice of a working device is kept.
                                if (SelectedScanedDevice == null || SelectedScanedDevice.CommInstance == null)
                                {
                                    SelectedScanedDevice = ScanedDeviceList.FirstOrDefault(device => device.CommInstance != null);
                                }
                            }
                            else
                            {
                                ScanMessage = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE");
                            }
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and the loop continues after the pause, so one bad pass
                    // does not stop scanning.
                    Cal2Logger.Instance.Exception(ex);
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Probe for one channel: creates a device instance, tries to open it over the entry's
        /// configuration and writes version, type name and existence into the entry.
        /// </summary>
        private class FindUsablePort
        {
            internal ScanedAdaptiveCommandDevice Device;
            internal Type AssemblyType;

            internal FindUsablePort(ScanedAdaptiveCommandDevice device, Type assemblyType)
            {
                this.Device = device;
                this.AssemblyType = assemblyType;
            }
            internal void Find()
            {
                try
                {
                    // The as cast yields null for a type that is not an ISolutionDevice, and the
                    // probe then leaves the entry unchanged.
                    ISolutionDevice cdi = Activator.CreateInstance(AssemblyType) as ISolutionDevice;

                    if (cdi != null && Device != null)
                    {
                        try
                        {
                            cdi.InitializeCommunication(Device.CommConfig);
                            // A channel that fails to open leaves the entry as it was; the finally
                            // block still runs Close.
                            if (!cdi.Open())
                                return;
                            cdi.InitializeDevice(new DeviceInitializationArgument());
                            // CommInstance is set before the version, type and existence queries,
                            // so an entry can hold an instance while IsExist stays false if a
                            // query fails or reports no device.
                            Device.CommInstance = cdi;

                            Device.DeviceVersion = cdi.GetDeviceVersion();
                            Device.DeviceName = cdi.GetDeviceType();
                            Device.IsExist = cdi.IsExist();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                        finally
                        {
                            try
                            {
                                // The device is always closed after probing; later, Match opens
                                // the same instance again.
                                cdi.Close();
                            }
                            catch { }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Clears the message and rebuilds the list from scratch with the saved configuration,
        /// dropping all probe results.
        /// </summary>
        private void Reset()
        {
            ScanMessage = String.Empty;
            InitScanChannels(true);
        }

        /// <summary>
        /// Reads the USB pairs to search for from the devices file, keeping only children of the
        /// USBConfig root with IsCalibrator "1" and Mode "USB"; without the file the list is empty.
        /// </summary>
        private List<USBVidPid> GetUSBVidAndPid()
        {
            List<USBVidPid> vidPids = new List<USBVidPid>();
            if (File.Exists(Cal2FileSystem.Instance.DevicesUSBFile))
            {
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver keeps Load from fetching external DTDs or entities referenced
                // by the file.
                doc.XmlResolver = null;
                doc.Load(Cal2FileSystem.Instance.DevicesUSBFile);
                foreach (XmlNode node in doc.SelectSingleNode("USBConfig").ChildNodes)
                {
                    if (node.Attributes["IsCalibrator"].Value == "1" && node.Attributes["Mode"].Value == "USB")
                    {
                        uint vid, pid;
                        // The first two characters are dropped before hex parsing: "0x1A2B"
                        // becomes "1A2B", which is 6699. A value that fails to parse leaves 0.
                        uint.TryParse(node.Attributes["Vid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                        uint.TryParse(node.Attributes["Pid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);
                        USBVidPid vidpid = new USBVidPid((ushort)vid, (ushort)pid);
                        // Pairs are deduplicated, so entries listed twice in the file are searched
                        // for once.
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

        #region Match Thread
        /// <summary>
        /// MatchInfo is reset to the tip line, so every match or rematch starts a fresh log.
        /// </summary>
        private void StartMatch()
        {
            MatchInfo = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_AUTO_MATCH_TIP") + "\r\n";
            matchThread = new Thread(Match);
            matchThread.IsBackground = true;
            matchThread.Start();
        }

        /// <summary>
        /// Aborts only the thread stored last; a null reference means no match was ever started.
        /// </summary>
        private void AbortMatchThread()
        {
            if (matchThread != null)
            {
                matchThread.Abort();
            }
        }

        /// <summary>
        /// Opens the selected device, asks it for its command data and appends the device's check
        /// text to MatchInfo; IsMatchCompelted reports when the attempt is over, whatever the
        /// outcome.
        /// </summary>
        private void Match()
        {
            IsMatchCompelted = false;
            try
            {
                DateTime start = DateTime.Now;
                int times = 0;
                // The post-increment test allows four attempts one second apart: times ends at 0
                // to 3 after a successful open and at 4 after four failures.
                do
                {
                    if (SelectedScanedDevice != null && SelectedScanedDevice.CommInstance != null &&
                        SelectedScanedDevice.IsExist)
                    {
                        if (SelectedScanedDevice.CommInstance.Open())
                        {
                            break;
                        }
                    }
                    Thread.Sleep(1000);
                } while (times++ < 3);
                // Only the four-failure case reaches here, so the failure text is appended and the
                // attempt ends, with the finally block still closing the device.
                if (times > 3)
                {
                    MatchInfo += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_AUTO_MATCH_COMMAND_FAILED") + "\r\n";
                    return;
                }
                // The as cast gives null for a device that is not an IAdaptiveCommandDevice; the
                // resulting exception is logged in the catch.
                IAdaptiveCommandDevice adaptiveCommandDevice = SelectedScanedDevice.CommInstance as IAdaptiveCommandDevice;
                string checkInfo = null;
                CommandInfo = adaptiveCommandDevice.AutoMatchCommandInfo(out checkInfo);
                MatchInfo += checkInfo;
                MatchInfo += "\r\n";
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return;
            }
            finally
            {
                // Runs on every path, including early returns and thread abort, so the device is
                // closed and IsMatchCompelted becomes true even when matching failed.
                try
                {
                    SelectedScanedDevice.CommInstance.Close();
                }
                catch { }
                IsMatchCompelted = true;
            }
        }
        #endregion
        #endregion
    }
}
