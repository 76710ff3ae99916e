/*
 * Backs a dialog that edits how a scanned calibrator is reached: by USB, serial port or network,
 * with serial port, IP address and port, VID, PID and USB location held as bindable properties.
 * The constructor fills these from the device's saved communication configuration or, when there
 * is none, from the comm instance's defaults. The visibility properties are re-announced through
 * CommunicationModeSelectChanged. SaveMethod copies the fields back into the device's
 * configuration, and the OK command saves and then asks to close. AutoScan saves, tries the
 * entered settings, then probes serial ports or matching USB devices in parallel and writes any
 * found connection back through SaveDeviceConfig.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Globalization;
using Cal2.Device.Communications;
using Cal2.Wpf.Business.Base;
using Cal2.Windows.Interfaces;
using System.IO.Ports;
using Cal2.Util;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using System.Threading.Tasks;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Common;
using Cal2.Core.Extensions;
using Cal2.Device.Interfaces.Extends;
using Cal2.Core.Interfaces;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    public class ConfigCalibratorCommunicationViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// The calibrator being configured; SaveMethod and SaveDeviceConfig write its CommConfig,
        /// and AutoScan uses its CommInstance and SerialNumber.
        /// </summary>
        private ScanedCalibrators _Device;

        private bool _IsWaittingStatus = false;

        private ObservableCollection<CommunicationMode> _CommunicationModeList;

        private CommunicationMode _SelectedCommunicationMode;

        private List<string> _SerialPortList;

        private string _SelectedSerialPort;

        private string _IPAddress;

        /// <summary>
        /// Default network port; it is put back whenever a loaded or found configuration has a
        /// blank port.
        /// </summary>
        private string _Port = "8000";

        private string _Vid;

        private string _Pid;

        private string _UsbLocation;

        private Visibility _VerifyVisibility = Visibility.Visible;

        public IDelegateCommand CommunicationModeSelectChangedCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand AutoScanCommand { get; private set; }

        /// <summary>
        /// True while AutoScan's background task runs; the task sets it at its start and clears it
        /// in its finally block.
        /// </summary>
        public bool IsWaittingStatus
        {
            get
            {
                return _IsWaittingStatus;
            }
            set
            {
                SetPropertyValue(ref _IsWaittingStatus, value, "IsWaittingStatus");
            }
        }

        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get
            {
                return _CommunicationModeList;
            }
            set
            {
                SetPropertyValue(ref _CommunicationModeList, value, "CommunicationModeList");
            }
        }

        public CommunicationMode SelectedCommunicationMode
        {
            get
            {
                return _SelectedCommunicationMode;
            }
            set
            {
                SetPropertyValue(ref _SelectedCommunicationMode, value, "SelectedCommunicationMode");
            }
        }

        public List<string> SerialPortList
        {
            get
            {
                return _SerialPortList;
            }
            set
            {
                SetPropertyValue(ref _SerialPortList, value, "SerialPortList");
            }
        }

        public string SelectedSerialPort
        {
            get
            {
                return _SelectedSerialPort;
            }
            set
            {
                SetPropertyValue(ref _SelectedSerialPort, value, "SelectedSerialPort");
            }
        }

        public string IPAddress
        {
            get
            {
                return _IPAddress;
            }
            set
            {
                SetPropertyValue(ref _IPAddress, value, "IPAddress");
            }
        }

        public string Port
        {
            get
            {
                return _Port;
            }
            set
            {
                SetPropertyValue(ref _Port, value, "Port");
            }
        }

        public string Vid
        {
            get
            {
                return _Vid;
            }
            set
            {
                SetPropertyValue(ref _Vid, value, "Vid");
            }
        }

        public string Pid
        {
            get
            {
                return _Pid;
            }
            set
            {
                SetPropertyValue(ref _Pid, value, "Pid");
            }
        }

        public string UsbLocation
        {
            get
            {
                return _UsbLocation;
            }
            set
            {
                SetPropertyValue(ref _UsbLocation, value, () => UsbLocation);
            }
        }

        public Visibility VerifyVisibility
        {
            get
            {
                return _VerifyVisibility;
            }
            set
            {
                SetPropertyValue(ref _VerifyVisibility, value, () => VerifyVisibility);
            }
        }

        /// <summary>
        /// The four computed visibility properties have no setters; CommunicationModeSelectChanged
        /// raises PropertyChanged for each so that a view picks up the panels for a newly chosen
        /// mode.
        /// </summary>
        public Visibility RS232ConfigVisibility
        {
            get
            {
                if (SelectedCommunicationMode != null && SelectedCommunicationMode.ID == CommunicationMode.SerialPort.ID)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public Visibility SocketConfigVisibility
        {
            get
            {
                if (SelectedCommunicationMode != null && SelectedCommunicationMode.ID == CommunicationMode.Network.ID)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Visible only in USB mode when the device and its comm instance exist and the instance
        /// reports SupportConfigUsbLocation; a null device or comm instance gives Collapsed.
        /// </summary>
        public Visibility UsbLocationVisibility
        {
            get
            {
                if (SelectedCommunicationMode != null && SelectedCommunicationMode.ID == CommunicationMode.USB.ID && _Device != null && _Device.CommInstance != null && _Device.CommInstance.SupportConfigUsbLocation)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible for ZIGBEE and also for USB, so USB mode shows these fields together with the
        /// USB location.
        /// </summary>
        public Visibility ZigbeeConfigVisibility
        {
            get
            {
                if (SelectedCommunicationMode != null && (SelectedCommunicationMode.ID == CommunicationMode.ZIGBEE.ID || SelectedCommunicationMode.ID == CommunicationMode.USB.ID))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public ConfigCalibratorCommunicationViewModel(ScanedCalibrators calibrator)
        {
            _Device = calibrator;

            CommunicationModeSelectChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(CommunicationModeSelectChanged);
            OKCommand = new Cal2.Windows.Mvvm.DelegateCommand(Save);
            AutoScanCommand = new Cal2.Windows.Mvvm.DelegateCommand(AutoScan);
            // A comm instance is created on demand; if it is still null afterwards, the fixed
            // three-mode list below is used and the USB and network defaults are skipped.
            if (calibrator.CommInstance == null)
                calibrator.CreateCommInstance();
            if (calibrator.CommInstance != null)
            {
                // Only these three modes are offered, even when the instance supports more; e.g.
                // an instance supporting ZIGBEE, USB and Network yields USB and Network, in the
                // instance's order.
                var allowedModes = new int[] { CommunicationMode.USB.ID, CommunicationMode.SerialPort.ID, CommunicationMode.Network.ID };
                CommunicationModeList = new ObservableCollection<CommunicationMode>(calibrator.CommInstance.SupportCommModes.Where(m => allowedModes.Contains(m.ID)));
                // Preselects the instance's default mode; a saved configuration below may replace
                // this choice.
                SelectedCommunicationMode = SetSelectedCommunicationMode(calibrator.CommInstance.DefaultCommMode);
            }
            else
            {
                CommunicationModeList = new ObservableCollection<CommunicationMode>
                {
                    CommunicationMode.USB,
                    CommunicationMode.SerialPort,
                    CommunicationMode.Network
                };
            }
            // A snapshot of the port names present right now; SaveDeviceConfig refreshes it after
            // a scan.
            SerialPortList = new List<string>(SerialPort.GetPortNames());
            if (calibrator.CommConfig != null)
            {
                // Matches by ID, so the saved mode is selected even when it is a different object
                // from the list entry; if no entry matches, the earlier selection stays.
                for (int i = 0; i < CommunicationModeList.Count; i++)
                {
                    if (CommunicationModeList[i].ID.Equals(calibrator.CommConfig.CommunicationModeID))
                    {
                        SelectedCommunicationMode = CommunicationModeList[i];
                        break;
                    }
                }
                SetSelectedCommunicationMode(SelectedCommunicationMode);
                SelectedSerialPort = calibrator.CommConfig.SerialPort;
                IPAddress = calibrator.CommConfig.IPAddress;
                Port = calibrator.CommConfig.Port;
                // A blank saved port falls back to 8000.
                if (string.IsNullOrWhiteSpace(Port))
                {
                    Port = "8000";
                }
                Vid = calibrator.CommConfig.Vid;
                Pid = calibrator.CommConfig.Pid;
                UsbLocation = calibrator.CommConfig.Location;
                // The USB defaults are loaded only when the comm instance was created, since its
                // device ID is needed.
                if (calibrator.CommInstance != null && (string.IsNullOrEmpty(Vid) || string.IsNullOrEmpty(Pid)))
                {
                    var deviceID = calibrator.CommInstance.DeviceID;
                    var usbConfig = USBConfig.LoadUSBConfig(deviceID);
                    Vid = usbConfig.Vid;
                    Pid = usbConfig.Pid;
                }
            }

            else
            {
                // Without a saved configuration, the comm instance's default mode is preferred,
                // and otherwise the first list entry.
                if (calibrator.CommInstance != null)
                {
                    SelectedCommunicationMode = SetSelectedCommunicationMode(calibrator.CommInstance.DefaultCommMode);
                }
                else
                {
                    SelectedCommunicationMode = SetSelectedCommunicationMode(CommunicationModeList[0]);
                }

                if(calibrator.CommInstance != null)
                {
                    // Stored network settings for this device ID may replace the 8000 default
                    // port; a null result keeps it.
                    var config = NetworkConfig.LoadNetworkConfig(calibrator.CommInstance.DeviceID);
                    if (config != null)
                    {
                        Port = config.Port;
                    }
                    // In this branch Vid and Pid have not been set yet, so the USB defaults for
                    // the device ID are always loaded here.
                    if (string.IsNullOrEmpty(Vid) || string.IsNullOrEmpty(Pid))
                    {
                        var deviceID = calibrator.CommInstance.DeviceID;
                        var usbConfig = USBConfig.LoadUSBConfig(deviceID);
                        Vid = usbConfig.Vid;
                        Pid = usbConfig.Pid;
                    }
                }

                // Defaults to the first present port; with no ports the selection stays null.
                if (SerialPortList.Count > 0)
                {
                    SelectedSerialPort = SerialPortList[0];
                }
            }
            // Announces the visibility properties for the initial mode and sets VerifyVisibility.
            CommunicationModeSelectChanged(false);
        }

        /// <summary>
        /// Maps a mode to the list entry with the same ID, falling back to the first entry, and
        /// then to the given mode itself if the list is null or empty. Example: a default of ZIGBEE
        /// with the list USB, SerialPort, Network returns USB; a null mode with a non-empty list
        /// also returns the first entry.
        /// </summary>
        private CommunicationMode SetSelectedCommunicationMode(CommunicationMode mode)
        {
            var communitMode = CommunicationModeList?.FirstOrDefault(x => x.ID == mode?.ID);
            if (communitMode == null)
                communitMode = CommunicationModeList?.FirstOrDefault();
            if (communitMode == null)
                communitMode = mode;
            return communitMode;
        }


        /// <summary>
        /// Parameterless overload bound to CommunicationModeSelectChangedCommand.
        /// </summary>
        private void CommunicationModeSelectChanged()
        {
            CommunicationModeSelectChanged(true);
        }
        /// <summary>
        /// Has to run after each change of SelectedCommunicationMode, because the four visibility
        /// properties and VerifyVisibility are derived from it here.
        /// </summary>
        private void CommunicationModeSelectChanged(bool detectDriver = true)
        {
            RaisePropertyChanged(() => RS232ConfigVisibility);
            RaisePropertyChanged(() => SocketConfigVisibility);
            RaisePropertyChanged(() => ZigbeeConfigVisibility);
            RaisePropertyChanged(() => UsbLocationVisibility);

            if (SelectedCommunicationMode != null)
            {
                // The verify control is hidden for Cascade and Custom and shown for every other
                // mode; a null mode leaves VerifyVisibility unchanged.
                VerifyVisibility = SelectedCommunicationMode.ID == CommunicationMode.Cascade.ID
                    || SelectedCommunicationMode.ID == CommunicationMode.Custom.ID ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Copies the fields into the device configuration first, then asks the view to close with
        /// a true result.
        /// </summary>
        private void Save()
        {
            SaveMethod();
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Creates a configuration if the device has none. It copies every field, including those
        /// of modes not selected, so values entered for other modes are kept too.
        /// </summary>
        public void SaveMethod()
        {
            if (_Device.CommConfig == null)
                _Device.CommConfig = new CommunicationConfiguration();
            _Device.CommConfig.CommunicationMode = SelectedCommunicationMode;
            _Device.CommConfig.SerialPort = SelectedSerialPort;
            _Device.CommConfig.IPAddress = IPAddress;
            _Device.CommConfig.Port = Port;
            _Device.CommConfig.Vid = Vid;
            _Device.CommConfig.Pid = Pid;
            _Device.CommConfig.Location = UsbLocation;
        }

        /// <summary>
        /// The scan runs on a thread-pool task, so the dialog stays responsive; the result message
        /// box is shown on the UI thread through DispatcherInvoke.
        /// </summary>
        private void AutoScan()
        {
            Task.Factory.StartNew(() =>
            {
                // Set once a device answering for this calibrator is found; every return below
                // passes through the outer finally block, which chooses the message from this
                // flag.
                bool hasFacted = false;
                StringBuilder message = new StringBuilder();
                try
                {
                    IsWaittingStatus = true;
                    // Serial ports already confirmed; a port confirmed here is excluded from the
                    // later port scan.
                    List<string> passSerialPortList = new List<string>();
                    // Saves first, so the scan starts from the values currently entered.
                    SaveMethod();
                    // True means the entered settings are complete enough to try directly; serial
                    // mode always clears it, so it skips the direct try and goes straight to
                    // scanning ports.
                    bool hasConfigail = true;

                    var config = _Device.CommConfig;
                    if (config.CommunicationMode == CommunicationMode.SerialPort)
                    {
                        hasConfigail = false;
                    }
                    else if (config.CommunicationMode == CommunicationMode.ZIGBEE || config.CommunicationMode == CommunicationMode.USB)
                    {
                        if (string.IsNullOrEmpty(config.Vid) || string.IsNullOrEmpty(config.Pid))
                        {
                            hasConfigail = false;
                        }
                        else if (config.CommunicationMode == CommunicationMode.USB && string.IsNullOrEmpty(config.Location))
                        {
                            hasConfigail = false;
                        }
                        else
                        {
                            ushort temp;
                            // VID and PID must parse as hexadecimal 16-bit values; e.g. 0403
                            // passes, while 10000 overflows and fails.
                            if (!ushort.TryParse(config.Vid, NumberStyles.HexNumber, null, out temp) ||
                                !ushort.TryParse(config.Pid, NumberStyles.HexNumber, null, out temp))
                            {
                                hasConfigail = false;
                            }
                        }
                    }
                    else if (config.CommunicationMode == CommunicationMode.Network)
                    {
                        System.Net.IPAddress tmpIP;
                        int tmpPort;
                        // Network mode needs a parseable IP address and an integer port.
                        if (string.IsNullOrEmpty(config.IPAddress) ||
                            string.IsNullOrEmpty(config.Port) ||
                            !System.Net.IPAddress.TryParse(config.IPAddress, out tmpIP) ||
                            !int.TryParse(config.Port, out tmpPort))
                        {
                            hasConfigail = false;
                        }
                    }
                    if (hasConfigail)
                    {
                        try
                        {
                            // Direct try: initialise with the saved config, open, read the device
                            // code, and accept only when it equals the calibrator's serial number.
                            _Device.CommInstance.InitializeCommunication(config);
                            bool hasOpened = _Device.CommInstance.Open();
                            // Retries are turned off for this one probe and set to 2 again after
                            // closing.
                            if (_Device.CommInstance.DeviceCommInstance != null) _Device.CommInstance.DeviceCommInstance.RetryCount = 0;
                            if (hasOpened)
                            {
                                string sn = _Device.CommInstance.GetDeviceCode();
                                if (!string.IsNullOrEmpty(sn) && _Device.SerialNumber.Equals(sn))
                                {
                                    hasFacted = true;
                                    if (config.CommunicationMode == CommunicationMode.SerialPort)
                                    {
                                        passSerialPortList.Add(config.SerialPort);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {
                                // The instance is closed whether or not the probe succeeded;
                                // errors while opening, probing or closing are swallowed and only
                                // leave hasFacted false.
                                _Device.CommInstance.Close();
                                if (_Device.CommInstance.DeviceCommInstance != null) _Device.CommInstance.DeviceCommInstance.RetryCount = 2;
                            }
                            catch
                            {
                            }
                        }
                    }

                    // A successful direct try ends the scan; the finally block still shows the
                    // connected message.
                    if (hasFacted)
                        return;
                    // 自动搜索RS232
                    if (config.CommunicationMode == CommunicationMode.SerialPort)
                    {
                        // Every present port not yet confirmed is scanned; in serial mode the
                        // direct try never ran, so this is all present ports, e.g. COM1 and COM3.
                        List<string> unPassSerialPortList = SerialPort.GetPortNames().Except(passSerialPortList).ToList();
                        if (unPassSerialPortList.Count > 0)
                        {
                            // The port scan needs serial parameters, which are loaded by device ID
                            // when the config has none.
                            if (config.SerialPortConfig == null)
                            {
                                config.SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(_Device.CommInstance.DeviceID);
                            }
                            hasFacted = DeviceScanUnpassSerialPort(_Device, unPassSerialPortList, passSerialPortList);
                        }
                    }

                    if (hasFacted)
                        return;
                    //自动搜索USB
                    if (config.CommunicationMode == CommunicationMode.USB)
                    {
                        try
                        {
                            List<Selbera.IO.USB.DeviceProperties> devices = new List<Selbera.IO.USB.DeviceProperties>();
                            // Lists the USB devices with the entered VID and PID, parsed in base
                            // 16 with an optional 0x prefix; each result becomes a candidate with
                            // four-digit uppercase hex IDs, e.g. 1027 becomes 0403, and the
                            // device's location.
                            Selbera.IO.USB.USBDevice.Find(Convert.ToInt32(config.Vid, 16), Convert.ToInt32(config.Pid, 16), ref devices);
                            List<FindUSBDevice> findDeviceList = devices.Select(s => new FindUSBDevice() { DeviceInfo = _Device, CommConfig = new CommunicationConfiguration() { CommunicationMode = CommunicationMode.USB, Vid = s.VID.ToString("X4"), Pid = s.PID.ToString("X4"), Location = s.DeviceLocation } }).ToList();
                            List<Task> taskList = new List<Task>();
                            foreach (var findDevice in findDeviceList)
                            {
                                if (!string.IsNullOrWhiteSpace(findDevice.DeviceSN)) continue;
                                ushort Vid, Pid;
                                // Candidates whose IDs do not parse as 16-bit hex are skipped.
                                if (!ushort.TryParse(findDevice.CommConfig.Vid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out Vid) ||
                                    !ushort.TryParse(findDevice.CommConfig.Pid, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out Pid))
                                    continue;
                                var usbSetting = new UsbCommSettings(Vid, Pid, findDevice.CommConfig.Location);
                                FindUsablePort finder = new FindUsablePort(findDevice, usbSetting);
                                // Each candidate is probed on its own task by FindUsablePort,
                                // which fills DeviceSN and Model; WaitAll blocks until every probe
                                // ends.
                                taskList.Add(Task.Factory.StartNew(() => finder.Find()));
                            }
                            Task.WaitAll(taskList.ToArray());
                            // Prefers the candidate reporting this calibrator's serial number, and
                            // otherwise takes any candidate that reported a model, so a device
                            // with a different serial can be adopted.
                            var validDevice = findDeviceList.FirstOrDefault(r => r.DeviceSN == _Device.SerialNumber);
                            if (validDevice == null)
                            {
                                validDevice = findDeviceList.FirstOrDefault(r => !string.IsNullOrEmpty(r.Model));
                            }
                            var available = validDevice;
                            if (available != null)
                            {
                                SaveDeviceConfig(_Device, passSerialPortList, available.CommConfig);
                                hasFacted = true;
                            }

                        }
                        catch
                        {

                        }
                    }
                } finally
                {
                    // Always clears the waiting flag, then shows the connected text if hasFacted
                    // is set and a check-the-configuration text otherwise.
                    IsWaittingStatus = false;
                    string messageDisplay = hasFacted ? LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICECONNECTED"):LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CHECKCOMMCONFIG");
                    message.AppendLine(messageDisplay);
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(message.ToString());
                    });
                }
            });
        }

        /// <summary>
        /// Adopts a configuration found by a scan. USB IDs get an 0x prefix (0403 becomes 0x0403),
        /// the device's config is replaced, the bound fields are refreshed on the UI thread, and a
        /// serial port is recorded as confirmed without duplicates.
        /// </summary>
        private void SaveDeviceConfig(ScanedCalibrators device, List<string> passSerialPortList, CommunicationConfiguration config)
        {
            // Tested on the device's previous configuration, before it is replaced below.
            if (device.CommConfig.CommunicationMode == CommunicationMode.USB)
            {
                config.Vid = "0x" + config.Vid;
                config.Pid = "0x" + config.Pid;
            }
            device.CommConfig = config;
            DispatcherInvoke(() =>
            {
                SerialPortList = new List<string>(SerialPort.GetPortNames());
                SelectedSerialPort = config.SerialPort;
                IPAddress = config.IPAddress;
                Port = string.IsNullOrWhiteSpace(config.Port) ? "8000" : config.Port;
                Vid = config.Vid;
                Pid = config.Pid;
                UsbLocation = config.Location;
            });

            if (device.CommConfig.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (!passSerialPortList.Contains(device.CommConfig.SerialPort))
                {
                    passSerialPortList.Add(device.CommConfig.SerialPort);
                }
            }
        }

        private bool DeviceScanUnpassSerialPort(ScanedCalibrators device, List<string> unPassSerialPortList, List<string> passSerialPortList)
        {
            // Probes every port in parallel, each on a clone of the device with its own newly
            // created comm instance; a probe counts as a hit when it reads any non-empty device
            // code.
            Task<ScanedCalibrators>[] taskArray = new Task<ScanedCalibrators>[unPassSerialPortList.Count];
            for (int i = 0; i < unPassSerialPortList.Count; i++)
            {
                string port = unPassSerialPortList[i];
                ScanedCalibrators tempDevice = device.Clone();
                var commInstanceType = TypeLoader.GetTypeWithCache(tempDevice.CalibratorModel.AssemblyEntry);
                // If the loaded type is not an ISolutionDevice, CommInstance is null; the task's
                // first call then throws, is caught, and the task yields null.
                tempDevice.CommInstance = Activator.CreateInstance(commInstanceType) as ISolutionDevice;
                tempDevice.CommConfig.SerialPort = port;
                taskArray[i] = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        tempDevice.CommInstance.InitializeCommunication(tempDevice.CommConfig);
                        tempDevice.CommInstance.Open();

                        string sn = tempDevice.CommInstance.GetDeviceCode();
                        if (!string.IsNullOrEmpty(sn))
                        {
                            tempDevice.SerialNumber = sn;
                            return tempDevice;
                        }
                    }
                    catch { }
                    finally
                    {
                        try
                        {
                            tempDevice.CommInstance.Close();
                        }
                        catch { }
                    }
                    return null;
                });
            }

            Task.WaitAll(taskArray);
            // Keeps only the clones whose probe returned a device code.
            List<ScanedCalibrators> availableDevices = taskArray.Select(t => t.Result).Where(r => r != null).ToList();
            if (availableDevices.Count == 0)
                return false;
            else if (availableDevices.Count > 1)
            {
                // With several responders, only the one whose code equals the calibrator's serial
                // number is accepted; e.g. COM3 and COM5 both answer and COM5 matches, so COM5 is
                // saved; if none match, the scan fails.
                var itemForMatchedSN = availableDevices.FirstOrDefault(r => r.SerialNumber == device.SerialNumber);
                if (itemForMatchedSN != null)
                {
                    SaveDeviceConfig(device, passSerialPortList, itemForMatchedSN.CommConfig);
                    return true;
                }
                else
                    return false;
            }
            else
            {
                // A single responder is accepted even when its code differs from the stored serial
                // number.
                var available = availableDevices.First();
                SaveDeviceConfig(device, passSerialPortList, available.CommConfig);
                return true;
            }
        }
    }
}
