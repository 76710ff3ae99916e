/*
 * Drives a dialog that finds connected calibrators. It first builds a list of candidate channels:
 * in default mode these are the serial ports plus any USB devices whose VID/PID pairs are listed
 * in the USB device file, and in network mode they are a range of TCP ports on one IP address. A
 * background thread then repeatedly probes every candidate in parallel and writes the name, serial
 * number, version and supported task types of each device that answers into its entry. Scan
 * settings are loaded from an XML file and saved back to it, and applying new settings rebuilds
 * the candidate list from scratch. Scanning starts in the constructor and runs until Confirm,
 * Cancel or closing the window clears the _Scanning flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.Core.Services;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Extends;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm;
using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.IO.USB;
using Localization = Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.TaskManagement
{
    /// <summary>
    /// View model for the scan dialog. The constructor needs commConfig to exist before the first
    /// channel build, so it is either loaded from the saved file or created by ApplySettings.
    /// </summary>
    public class ScanCalibratorViewModel : ViewModel
    {
        #region Imports

        /// <summary>
        /// Filled by MEF composition after the object is constructed, so it cannot be used inside
        /// the constructor.
        /// </summary>
        [Import]
        private Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #endregion

        #region Fields

        private bool _IsOpenSettingsPanel = false;
        private string _ScanMessage;
        /// <summary>
        /// Candidate channels shown in the dialog. New entries are added by InitScanChannels and
        /// updated in place by the probe workers. Rescans clear the list, while periodic passes
        /// only add to it.
        /// </summary>
        private ObservableCollection<ScanedCalibrators> _ScanedDeviceList = new ObservableCollection<ScanedCalibrators>();
        private ObservableCollection<ScanedCalibrators> _AvailableList = new ObservableCollection<ScanedCalibrators>();
        private ScanedCalibrators _SelectedScanedDevice;

        /// <summary>
        /// Active scan settings. InitScanChannels and Scan read the mode, serial parameters and IP
        /// address from here rather than from the bound properties, so edits in the panel take
        /// effect only after ApplySettings. The network port range is the exception: it is read
        /// from the StartPort and EndPort properties.
        /// </summary>
        private CommunicationConfiguration commConfig = null;
        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        private CommunicationMode _SelectedCommunicationMode;
        private List<int> _BaudrateList = new List<int> { 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
        private List<int> _DataBitsList = new List<int> { 5, 6, 7, 8 };
        private List<StopBits> _StopBitsList = new List<StopBits> { StopBits.One, StopBits.Two, StopBits.OnePointFive };
        private List<Parity> _ParityList = new List<Parity> { Parity.None, Parity.Even, Parity.Mark, Parity.Odd, Parity.Space };
        /// <summary>
        /// Default serial parameters: 9600 baud, 8 data bits, two stop bits and no parity. They are
        /// used when the saved file has no serial settings.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig { Baudrate = 9600, DataBits = 8, StopBits = StopBits.Two, Parity = Parity.None };
        private bool _IsShowNetworkConfig;
        private bool _IsShowUSBConfig = false;
        private bool _IsShowDefaultConfig;
        private bool _IsShowZigBeeConfig = false;
        private string _IPAddress;
        /// <summary>
        /// Default TCP range for network mode, 10001 through 10008 inclusive, which is eight ports.
        /// </summary>
        private int _StartPort = 10001;
        private int _EndPort = 10008;

        /// <summary>
        /// Pairs read by GetUSBVidAndPid; only USB devices with one of these pairs become
        /// candidates.
        /// </summary>
        private List<USBVidPid> _CalibratorVidPids;
        private string _VID = "2E19";
        private string _PID = "02F8";

        #endregion

        /// <summary>
        /// The order of steps matters here. commConfig must exist before InitScanChannels runs, and
        /// the VID/PID list must be loaded before the USB search, so the probe thread is started
        /// last.
        /// </summary>
        public ScanCalibratorViewModel()
        {
            SettingCommand = new DelegateCommand(Settings);
            ConfirmCommand = new DelegateCommand(Confirm);
            CancelCommand = new DelegateCommand(Cancel);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            ResetCommand = new DelegateCommand(Reset);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            CommunicationModeList = new ObservableCollection<CommunicationMode>
            {
                CommunicationMode.Default,
                CommunicationMode.Network
            };

            // Values missing from the saved file fall back to the field defaults, and a port of
            // zero counts as missing. For example, a file with ScanStartPort 0 and ScanEndPort
            // 10005 yields the range 10001..10005.
            if (File.Exists(Cal2FileSystem.Instance.CalibratorScanConfigFile))
            {
                using (StreamReader sr = new StreamReader(Cal2FileSystem.Instance.CalibratorScanConfigFile))
                {
                    commConfig = CommunicationConfiguration.LoadConfig(sr.ReadToEnd());
                    commConfig.CommunicationMode = commConfig.CommunicationMode ?? CommunicationMode.Default;
                    commConfig.SerialPortConfig = commConfig.SerialPortConfig ?? SerialPortConfig;
                    commConfig.IPAddress = commConfig.IPAddress ?? IPAddress;
                    commConfig.ScanStartPort = commConfig.ScanStartPort == 0 ? StartPort : commConfig.ScanStartPort;
                    commConfig.ScanEndPort = commConfig.ScanEndPort == 0 ? EndPort : commConfig.ScanEndPort;

                    // The loaded values are copied to the bound properties to fill the settings
                    // panel, and the 10-port clamp in the setters applies here. For example, a
                    // saved range of 10001..10050 becomes 10040..10050 in StartPort/EndPort, while
                    // commConfig keeps the saved numbers.
                    SelectedCommunicationMode = commConfig.CommunicationMode;
                    SerialPortConfig = commConfig.SerialPortConfig;
                    IPAddress = commConfig.IPAddress;
                    StartPort = commConfig.ScanStartPort;
                    EndPort = commConfig.ScanEndPort;
                }
            }
            else
            {
                // Without a saved file, ApplySettings creates commConfig, writes the defaults to a
                // new file and builds the channel list. The call below then builds it once more.
                SelectedCommunicationMode = CommunicationMode.Default;
                ApplySettings();
            }

            CalibratorVidPids = GetUSBVidAndPid();

            InitScanChannels(true);

            // The thread is a background thread, so it does not keep the process alive. Its
            // culture is set through the language helper before it starts.
            scanThread = new Thread(Scan);
            _Scanning = true;
            scanThread.IsBackground = true;
            Localization.LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }

        /// <summary>
        /// Adds an entry for each channel not yet listed. Serial entries are matched by port name,
        /// USB entries by device location and network entries by port number. With rescanMode
        /// false, existing entries and their probe results are kept, so the periodic call from Scan
        /// only adds channels. Entries whose channel has gone away are removed only when rescanMode
        /// clears the list.
        /// </summary>
        private void InitScanChannels(Boolean rescanMode)
        {
            // 重新扫描时要清空设备列表
            if (rescanMode) ScanedDeviceList.Clear();

            if (commConfig.CommunicationMode == CommunicationMode.Default)
            {
                // Serial port names come from the operating system. Each name that is not yet
                // listed gets an entry that shares commConfig's SerialPortConfig object.
                string[] ports = SerialPort.GetPortNames();
                for (int i = 0; i < ports.Length; i++)
                {
                    var dev = ScanedDeviceList.FirstOrDefault(_dev =>
                    {
                        // USB and network entries have no serial port name, so they never match
                        // here.
                        if (_dev.CommConfig == null || string.IsNullOrEmpty(_dev.CommConfig.SerialPort)) return false;
                        return _dev.CommConfig.SerialPort.Equals(ports[i]);
                    });

                    if (dev == null)
                    {
                        dev = new ScanedCalibrators()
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

                // Find fills the dictionary, keyed by VID/PID, with the devices it finds. Any
                // exception is swallowed, so a failed USB search leaves only the serial
                // candidates.
                Dictionary<USBVidPid, List<DeviceProperties>> usbDevsDict = new Dictionary<USBVidPid, List<DeviceProperties>>();
                try
                {
                    USBDevice.Find(CalibratorVidPids, ref usbDevsDict);
                }
                catch { }

                foreach (var usbDevsList in usbDevsDict.Values)
                {
                    foreach (var dp in usbDevsList)
                    {
                        var dev = ScanedDeviceList.FirstOrDefault(_dev =>
                        {
                            // Only USB entries carry both Vid and Pid, so this check skips serial
                            // entries before their locations are compared.
                            if (_dev.CommConfig == null || string.IsNullOrEmpty(_dev.CommConfig.Vid) || string.IsNullOrEmpty(_dev.CommConfig.Pid)) return false;
                            return _dev.CommConfig.Location.Equals(dp.DeviceLocation);
                        });

                        if (dev == null)
                        {
                            dev = new ScanedCalibrators
                            {
                                CommConfig = new CommunicationConfiguration()
                                {
                                    CommunicationMode = CommunicationMode.USB,
                                    Vid = dp.VID.ToString("X4"),
                                    Pid = dp.PID.ToString("X4"),
                                    Location = dp.DeviceLocation,
                                }
                            };
                            ScanedDeviceList.Add(dev);
                        }
                    }
                }
            }
            else if (commConfig.CommunicationMode == CommunicationMode.Network)
            {
                // The range is inclusive; with 10001..10008 this adds up to eight entries, all on
                // the saved IP address. Port numbers are stored and compared as strings. A start
                // above the end adds nothing.
                for (int i = StartPort; i <= EndPort; i++)
                {
                    var dev = ScanedDeviceList.FirstOrDefault(_dev =>
                    {
                        if (_dev.CommConfig == null || string.IsNullOrEmpty(_dev.CommConfig.Port)) return false;
                        return _dev.CommConfig.Port.Equals(i.ToString());
                    });

                    if (dev == null)
                    {
                        dev = new ScanedCalibrators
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
            SequencingService.SetCollectionSequence(ScanedDeviceList);
        }

        /// <summary>
        /// Copies the panel's values into commConfig and overwrites the scan config file with its
        /// XML, since FileMode.Create truncates an existing file. It then closes the panel and
        /// rebuilds the candidate list from scratch, which discards earlier probe results.
        /// </summary>
        private void ApplySettings()
        {
            if (commConfig == null) commConfig = new CommunicationConfiguration();
            commConfig.CommunicationMode = SelectedCommunicationMode;
            commConfig.SerialPortConfig = SerialPortConfig;
            commConfig.IPAddress = IPAddress;
            commConfig.ScanStartPort = StartPort;
            commConfig.ScanEndPort = EndPort;
            String scanConfig = commConfig.BuildXML();

            using (System.IO.FileStream fs = new System.IO.FileStream(Cal2FileSystem.Instance.CalibratorScanConfigFile, System.IO.FileMode.Create))
            {
                // Flush moves the buffered text into the file stream before the using block
                // disposes the stream. Without it, the text could stay in the writer's buffer.
                StreamWriter sw = new System.IO.StreamWriter(fs);
                sw.Write(scanConfig);
                sw.Flush();
            }

            IsOpenSettingsPanel = false;
            InitScanChannels(true);
        }

        /// <summary>
        /// Only hides the panel. Edited values stay in the bound properties without reaching
        /// commConfig or the file, and the next ApplySettings saves them.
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
        /// Set by Confirm and Cancel before they raise the close request, so OnClosingWindow can
        /// tell a button close from a window close and does not raise a second request.
        /// </summary>
        private Boolean userCloseFlag = false;
        private void Confirm()
        {
            // Confirm requires a selected entry whose probe succeeded, which means CommInstance is
            // set. Otherwise it shows a message, and scanning continues.
            if (SelectedScanedDevice == null || SelectedScanedDevice.CommInstance == null)
            {
                ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                return;
            }
            userCloseFlag = true;
            // Abort only clears the flag. The thread finishes its current step and leaves at its
            // next check of _Scanning.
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
        /// Runs for any window close. After a button close the flag skips this block. Any other
        /// close is allowed and reported as not confirmed.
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
        /// Clears _Scanning, which both loops in Scan test. It does nothing if the thread was never
        /// created.
        /// </summary>
        private void Abort()
        {
            if (scanThread != null)
            {
                _Scanning = false;
            }
        }

        private Thread scanThread;
        /// <summary>
        /// Written from the UI side by Abort and read by the probe thread in both of its loops.
        /// </summary>
        private bool _Scanning;
        /// <summary>
        /// Each pass works in order. It adds any new channels through DispatcherInvoke and starts
        /// one FindUsablePort probe per entry on the thread pool. It then polls every 50 ms until
        /// all probes have completed or scanning stops, updates the message and auto-selects a
        /// usable entry. Finally it waits 500 ms before the next pass. Entries that already hold a
        /// device are probed again on every pass.
        /// </summary>
        private void Scan()
        {
            while (_Scanning)
            {
                // rescanMode is false here, so earlier probe results stay on their entries.
                DispatcherInvoke(() => InitScanChannels(false));

                try
                {
                    #region FindUsablePort

                    List<System.IAsyncResult> asiResultList = new List<System.IAsyncResult>();
                    List<CommSettings> settingList = new List<CommSettings>();
                    // settingList grows in step with the loop, so settingList[i] is the setting
                    // just built for entry i. An entry in any other mode gets a null setting.
                    for (int i = 0; i < ScanedDeviceList.Count; i++)
                    {
                        var device = ScanedDeviceList[i];
                        CommSettings setting = null;
                        if (device.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
                        {
                            setting = new SerialPortCommSettings(
                                device.CommConfig.SerialPort,
                                commConfig.SerialPortConfig.Baudrate,
                                commConfig.SerialPortConfig.DataBits,
                                commConfig.SerialPortConfig.StopBits,
                                commConfig.SerialPortConfig.Parity);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.USB)
                        {
                            // InitScanChannels wrote Vid and Pid as hex text, so they parse back
                            // to the same numbers.
                            ushort vid = ushort.Parse(device.CommConfig.Vid, NumberStyles.HexNumber);
                            ushort pid = ushort.Parse(device.CommConfig.Pid, NumberStyles.HexNumber);
                            setting = new UsbCommSettings(vid, pid, device.CommConfig.Location);
                        }
                        else if (device.CommConfig.CommunicationMode == CommunicationMode.Network)
                        {
                            // The saved address and port text are parsed here. A null or malformed
                            // address throws, the catch below logs it, and the rest of this pass
                            // is skipped.
                            setting = new SocketCommSettings(System.Net.IPAddress.Parse(device.CommConfig.IPAddress), int.Parse(device.CommConfig.Port), true);
                        }

                        settingList.Add(setting);

                        var findUsablePortAction = new FindUsablePort(ScanedDeviceList[i], settingList[i]);
                        Action findAction = new Action(findUsablePortAction.Find);
                        // BeginInvoke runs Find on a thread-pool thread. The IAsyncResult is kept
                        // so that completion can be polled through IsCompleted.
                        var iar = findAction.BeginInvoke(null, null);
                        asiResultList.Add(iar);
                    }

                    // The wait also checks _Scanning, so Abort ends it without waiting for slow
                    // probes. Probes that are still running carry on in the pool.
                    while (_Scanning)
                    {
                        Thread.Sleep(50);
                        if (asiResultList.All(iar => iar.IsCompleted))
                        {
                            // This holds whenever the list has any entry. The not-found message
                            // therefore appears only for an empty list, for example no serial
                            // ports and no matching USB devices in default mode.
                            if (ScanedDeviceList.Any(device => device != null))
                            {
                                ScanMessage = String.Empty;
                                // An existing selection is kept while it still has a device.
                                // Otherwise the first entry that has a device and is task-enabled
                                // is chosen, or null if there is none.
                                if (SelectedScanedDevice == null || SelectedScanedDevice.CommInstance == null)
                                {
                                    SelectedScanedDevice = ScanedDeviceList.FirstOrDefault(device => device.CommInstance != null && device.TaskEnabled);
                                }
                            }
                            else
                            {
                                ScanMessage = Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE");
                            }
                            break;
                        }
                    }

                    #endregion
                }
                catch (Exception exce)
                {
                    Cal2Logger.Instance.Exception(exce);
                }
                // Pause between passes; every pass reopens every channel.
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Clears the message and rebuilds the list, so every channel is probed from scratch on the
        /// next pass.
        /// </summary>
        private void Reset()
        {
            ScanMessage = string.Empty;
            InitScanChannels(true);
        }

        #region Publish Properties

        public Windows.Interfaces.IDelegateCommand ConfirmCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand SettingCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand ResetCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand CancelCommand { get; private set; }

        public Windows.Interfaces.IDelegateCommand ApplySettingsCommand { get; private set; }
        public Windows.Interfaces.IDelegateCommand CancelSettingsCommand { get; private set; }

        public Windows.Interfaces.IDelegateCommand OnClosingWindowCommand { get; private set; }

        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set { SetPropertyValue(ref _IsOpenSettingsPanel, value, "IsOpenSettingsPanel"); }
        }

        public string ScanMessage
        {
            get { return _ScanMessage; }
            set { SetPropertyValue(ref _ScanMessage, value, "ScanMessage"); }
        }

        public ObservableCollection<ScanedCalibrators> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue(ref _ScanedDeviceList, value, "ScanedDeviceList"); }
        }

        public ObservableCollection<ScanedCalibrators> AvailableList
        {
            get { return _AvailableList; }
        }

        public ScanedCalibrators SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set
            {
                SetPropertyValue(ref _SelectedScanedDevice, value, "SelectedScanedDevice");
            }
        }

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
                // Acts only on an actual change. Both panels are hidden, then the panel for the
                // new mode is shown. A mode other than Default or Network shows neither panel.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, "SelectedCommunicationMode"))
                {
                    IsShowNetworkConfig = IsShowDefaultConfig = false;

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

        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, "IPAddress"); }
        }

        /// <summary>
        /// Keeps the range at most 10 ports wide by pulling EndPort down. For example, with EndPort
        /// 10020, setting StartPort to 10005 gives EndPort 10015. The EndPort setter then sees a
        /// gap of exactly 10 and leaves StartPort alone.
        /// </summary>
        public int StartPort
        {
            get { return _StartPort; }
            set
            {
                SetPropertyValue(ref _StartPort, value, "StartPort");
                if (EndPort - value > 10)
                    EndPort = value + 10;
            }
        }

        /// <summary>
        /// The mirror rule of StartPort: a new end more than 10 above StartPort raises StartPort to
        /// the end minus 10. For example, with StartPort 10001, setting EndPort to 10030 gives
        /// StartPort 10020.
        /// </summary>
        public int EndPort
        {
            get { return _EndPort; }
            set
            {
                SetPropertyValue(ref _EndPort, value, "EndPort");
                if (value - StartPort > 10)
                    StartPort = value - 10;
            }
        }

        /// <summary>
        /// Plain setter that raises no change notification.
        /// </summary>
        public List<USBVidPid> CalibratorVidPids
        {
            get { return _CalibratorVidPids; }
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
        #endregion

        /// <summary>
        /// Returns the distinct VID/PID pairs of nodes whose IsCalibrator attribute is "1" and
        /// whose Mode is "USB". When the file does not exist, it returns an empty list.
        /// </summary>
        private List<USBVidPid> GetUSBVidAndPid()
        {
            List<USBVidPid> _List = new List<USBVidPid>();

            // 读取XML文件
            if (File.Exists(Cal2FileSystem.Instance.DevicesUSBFile))
            {
                uint vid, pid;
                var xml = new System.Xml.XmlDocument();
                // A null XmlResolver stops the document from loading external resources such as
                // DTDs.
                xml.XmlResolver = null;
                xml.Load(Cal2FileSystem.Instance.DevicesUSBFile);
                foreach (System.Xml.XmlNode node in xml.SelectSingleNode("USBConfig").ChildNodes)
                {
                    if (node.Attributes["IsCalibrator"].Value == "1" && node.Attributes["Mode"].Value == "USB")
                    {
                        // Substring(2) drops the first two characters before hex parsing, so
                        // "0x1A2B" parses as 0x1A2B. A failed parse leaves 0, and the cast to
                        // ushort keeps only the low 16 bits.
                        uint.TryParse(node.Attributes["Vid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vid);
                        uint.TryParse(node.Attributes["Pid"].Value.Substring(2).ToUpper(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid);
                        var vidpid = new USBVidPid((ushort)vid, (ushort)pid);
                        // Nodes repeating a pair already in the list are skipped.
                        if (!_List.Any(vp => vp.VID == vidpid.VID && vp.PID == vidpid.PID))
                        {
                            _List.Add(vidpid);
                        }
                    }
                }
            }
            return _List;
        }

        #region Internal Classes

        /// <summary>
        /// One probe of one candidate. It opens a basic connection with the given settings, asks
        /// for a device name and picks a driver type from the reply. It then opens that driver on
        /// the entry's own CommConfig to read the serial number, version and task types, and writes
        /// these results into the shared entry.
        /// </summary>
        class FindUsablePort
        {
            internal ScanedCalibrators Device;
            internal CommSettings Settings;
            /// <summary>
            /// Assembly-qualified type name chosen from the device's reply. It stays empty when the
            /// reply matches neither known family.
            /// </summary>
            internal String AssemblyEntry;
            internal FindUsablePort(ScanedCalibrators device, CommSettings settings)
            {
                Device = device;
                Settings = settings;
                AssemblyEntry = String.Empty;
            }

            internal void Find()
            {
                try
                {
                    ConSTBaseDevice testDevice = new ConSTBaseDevice(Settings);
                    try
                    {
                        // One retry with a spacing of 200 keeps a failing probe short, which
                        // matters because every pass probes every channel.
                        testDevice.RetryCount = 1;
                        testDevice.RetryTimeSpan = 200;
                        // If the channel cannot be opened, the method returns without touching the
                        // entry, so results from an earlier pass are kept.
                        if (!testDevice.Open()) return;

                        Selbera.Comm.Commander.ConST.iConSTCommand commandDeviceName = new Selbera.Comm.Commander.ConST.iConSTCommand(255, Selbera.Comm.Commander.ConST.RWMark.Read, "OVER", new char[1], Encoding.ASCII, new string[] { });
                        Selbera.Comm.Commander.iResult result = testDevice.Execute(commandDeviceName);
                        String devName = null;
                        // An incorrect reply clears every result field, so the entry no longer
                        // counts as found or selectable.
                        if (result.IsCorrect)
                        {
                            devName = result.GetResultString().ToUpper();
                        }
                        else
                        {
                            this.Device.DeviceName = null;
                            this.Device.SerialNumber = null;
                            this.Device.DeviceVersion = null;
                            this.Device.SupportedTaskTypes = null;
                            this.Device.CommInstance = null;
                            this.Device.TaskEnabled = false;
                            this.Device.IsChecked = false;
                            return;
                        }
                        // Matching looks for a substring in the uppercased reply. A reply
                        // containing "APC" selects the first driver, and one containing "HPC"
                        // selects the second; "APC" is checked first.
                        if (devName.Contains("APC"))
                            AssemblyEntry = "Cal2.Device.Lorlavex.Lorlavex, Cal2.Device.Lorlavex";
                        else if (devName.Contains("HPC"))
                            AssemblyEntry = "Cal2.Device.P06810.P06810, Cal2.Device.P06810";

                        // An unrecognised device is unchecked, but any earlier results on the
                        // entry are kept.
                        if (String.IsNullOrEmpty(AssemblyEntry))
                        {
                            this.Device.IsChecked = false;
                            return;
                        }
                    }
                    catch (Exception exce)
                    {
                        Cal2Logger.Instance.Exception(exce);
                        return;
                    }
                    finally
                    {
                        // The finally block closes the test connection even on the early returns,
                        // before the driver opens the same channel. Errors from Close are ignored.
                        try { testDevice.Close(); }
                        catch { }
                    }

                    // Type.GetType finds the driver type by name at run time. If the created
                    // object is not an ISolutionDevice, the entry is left unchanged.
                    var type = Type.GetType(AssemblyEntry);
                    ISolutionDevice scanDevice = Activator.CreateInstance(type) as ISolutionDevice;
                    if (scanDevice != null && Device != null)
                    {
                        try
                        {
                            scanDevice.InitializeCommunication(Device.CommConfig);

                            // If the driver cannot open, the entry keeps whatever results it
                            // already had.
                            if (!scanDevice.Open()) return;

                            this.Device.SerialNumber = scanDevice.GetDeviceCode();
                            this.Device.DeviceVersion = scanDevice.GetDeviceVersion();
                            // The driver is also cast to ICalibratorTask to read the task types it
                            // supports.
                            this.Device.SupportedTaskTypes = new ObservableCollection<Wpf.ModuleBase.UUTType>((scanDevice as ICalibratorTask).GetSupportUUTTaskTypes());
                            // CommInstance is what Confirm and the auto-selection treat as a found
                            // device. It is stored even though the finally block below closes the
                            // driver afterwards.
                            this.Device.CommInstance = scanDevice;
                            this.Device.TaskEnabled = true;

                            // The display name depends on the protocol class under the driver and
                            // on the product's company setting.
                            if (scanDevice.DeviceCommInstance is APCBase)
                            {
                                if (ACalProductInfo.Company == CompanyName.ZENROLOR)
                                    this.Device.DeviceName = Localization.LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO811");
                                else
                                    this.Device.DeviceName = Localization.LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT761");
                            }
                            else if (scanDevice.DeviceCommInstance is HPCBase)
                            {
                                if (ACalProductInfo.Company == CompanyName.ZENROLOR)
                                    this.Device.DeviceName = Localization.LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO810");
                                else
                                    this.Device.DeviceName = Localization.LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_ADT760");

                                // 判断是否已获得自动化服务权限
                                var _HPCDevice = scanDevice.DeviceCommInstance as HPCBase;
                                // The entry is disabled for tasks unless the first reported state
                                // of the automation function is true, and an empty state list
                                // counts as false. The entry keeps its device instance, so it can
                                // still be selected by hand but is never auto-selected.
                                Selbera.Comm.Data.HPC.FunctionType funcType = Selbera.Comm.Data.HPC.FunctionType.Automation;

                                var funcState = _HPCDevice.GetFunctionState(funcType).Result.FirstOrDefault();
                                if (!funcState)
                                {
                                    // 权限未开放
                                    this.Device.TaskEnabled = false;
                                }
                            }
                        }
                        catch (Exception exce)
                        {
                            Cal2Logger.Instance.Exception(exce);
                            return;
                        }
                        finally
                        {
                            // The driver is closed after reading, whether or not the reads
                            // succeeded.
                            try { scanDevice.Close(); }
                            catch { }
                        }
                    }
                }
                catch (Exception exce)
                {
                    // Catches failures outside the inner blocks, such as a driver type that cannot
                    // be found or created.
                    Cal2Logger.Instance.Exception(exce);
                }
            }
        }

        #endregion
    }
}
