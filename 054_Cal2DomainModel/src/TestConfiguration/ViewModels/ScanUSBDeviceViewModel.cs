/*
 * Holds three dialog view models for test-solution setup. ScanUSBDeviceViewModel lists USB devices
 * that match the configured device's hex Vid and Pid, keyed by USB location. Its background thread
 * refreshes the list every cycle and, for each row that has no serial number yet, opens the device
 * through its solution driver in parallel to read the serial number and model. ScanUSBDevice is
 * the row that each found port becomes. TestSolutionInstallDriverProgrammViewModel checks driver
 * status for a list of devices. It installs drivers either per device in the background or for all
 * devices in sequence with progress text, then closes itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using Cal2.Core;
using Cal2.Core.Interfaces;
using Cal2.Core.Services;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.IO.USB;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    public class ScanUSBDeviceViewModel : ViewModel
    {
        private ScanUSBDevice _SelectedScanedDevice;
        private bool _BindingPort = false;
        /// <summary>
        /// Filter values parsed from the device's hex Vid and Pid in the constructor; each is 0
        /// when parsing fails.
        /// </summary>
        private ushort _VID;
        private ushort _PID;

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand CancelBindCommand { get; private set; }
        public IDelegateCommand BindCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        private ObservableCollection<ScanUSBDevice> _ScanedDeviceList = new ObservableCollection<ScanUSBDevice>();

        private Thread scanThread;
        private ConfigurableDevice device;
        public ObservableCollection<ScanUSBDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue(ref _ScanedDeviceList, value, () => ScanedDeviceList); }
        }

        public ScanUSBDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set { SetPropertyValue(ref _SelectedScanedDevice, value, () => SelectedScanedDevice); }
        }
        private string _Title = string.Empty;
        public bool BindingPort
        {
            get { return _BindingPort; }
            set { SetPropertyValue(ref _BindingPort, value, () => BindingPort); }
        }

        public ushort VID
        {
            get { return _VID; }
            set { SetPropertyValue(ref _VID, value, () => VID); }
        }

        public ushort PID
        {
            get { return _PID; }
            set { SetPropertyValue(ref _PID, value, () => PID); }
        }

        public string Title
        {
            get { return _Title; }
            set { this.SetPropertyValue(ref _Title, value, () => this.Title); }
        }



        /// <summary>
        /// Parses the configured hex strings; for example Vid "1A2B" gives 6699, and a missing or
        /// malformed value is swallowed and leaves 0. The first full pass runs before the scan
        /// thread starts, so the list and selection exist when the dialog opens.
        /// </summary>
        public ScanUSBDeviceViewModel(ConfigurableDevice scanDevice)
        {
            BindCommand = new DelegateCommand(Bind);
            CancelBindCommand = new DelegateCommand(CancelBind);
            ResetCommand = new DelegateCommand(Reset);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            device = scanDevice;

            ushort vid = 0;
            ushort pid = 0;
            try
            {
                vid = Convert.ToUInt16(scanDevice.CurrentCommunicationConfig.Vid, 16);
            }
            catch
            {
            }

            try
            {
                pid = Convert.ToUInt16(scanDevice.CurrentCommunicationConfig.Pid, 16);
            }
            catch
            {
            }

            VID = vid;
            PID = pid;

            this.Title = LanguageHelper.Instance.GetString("LANG_MODULES_COMMUNICATION_BIND_USBLOCATION") + " - " + device.DeviceName;

            InitScanChannels(true);

            scanThread = new Thread(Scan);
            scanThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(scanThread);
            scanThread.Start();
        }

        /// <summary>
        /// Set once the user closes through a command, so OnClosingWindow does not abort or raise a
        /// close request a second time.
        /// </summary>
        private bool userCloseFlag = false;

        /// <summary>
        /// One pass: rescanMode true clears the list first; false keeps existing rows and appends
        /// only devices at new locations.
        /// </summary>
        private void InitScanChannels(bool rescanMode)
        {
            if (rescanMode)
                ScanedDeviceList.Clear();

            List<DeviceProperties> infos = new List<DeviceProperties>();
            try
            {
                // Fills infos with attached devices that match VID and PID; errors are swallowed
                // and leave the list empty.
                USBDevice.Find(VID, PID, ref infos);
            }
            catch
            {
            }

            foreach (var dp in infos)
            {
                // A row matches a found device by USB location; rows without a config, or with an
                // empty Vid or Pid, never match.
                ScanUSBDevice target = ScanedDeviceList.FirstOrDefault(dev => { if (dev.CommConfig == null || string.IsNullOrEmpty(dev.CommConfig.Vid) || string.IsNullOrEmpty(dev.CommConfig.Pid)) return false; return dev.CommConfig.Location.Equals(dp.DeviceLocation); });
                if (target == null)
                {
                    // Vid and Pid are stored as four-digit upper-case hex (for example 0x12
                    // becomes "0012"), which Scan parses back when probing.
                    target = new ScanUSBDevice()
                    {
                        DeviceInfo = device,
                        CommConfig = new CommunicationConfiguration { CommunicationMode = CommunicationMode.USB, Vid = dp.VID.ToString("X4"), Pid = dp.PID.ToString("X4"), Location = dp.DeviceLocation }
                    };

                    ScanedDeviceList.Add(target);
                }
            }

            SequencingService.SetCollectionSequence(ScanedDeviceList);

            // The selection moves to the first row only on a full rescan; periodic passes leave
            // the user's selection alone.
            if (rescanMode && ScanedDeviceList.Count > 0)
                SelectedScanedDevice = ScanedDeviceList[0];
        }
        private void Bind()
        {
            OK(true);
        }

        private void CancelBind()
        {
            OK(false);
        }

        /// <summary>
        /// Bind and CancelBind both close with true; BindingPort tells the caller which one was
        /// chosen.
        /// </summary>
        private void OK(bool binding)
        {
            this.BindingPort = binding;
            userCloseFlag = true;
            Abort();
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// Handles a close that did not come from OK: it lets the window close, stops the scan
        /// thread and raises a close request with false.
        /// </summary>
        private void OnClosingWindow(CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                Abort();
                this.RaiseCloseRequest(false);
            }
        }

        private void Cancel()
        {
            userCloseFlag = true;
            Abort();
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// Exceptions from aborting are swallowed; this dialog holds no scanner object, so only the
        /// thread is stopped.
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
        /// Loops until aborted. Each cycle first merges new devices on the UI thread, then probes
        /// in parallel every row whose DeviceSN is still blank, waits for all probes and sleeps 500
        /// ms. A row whose probe fails keeps a blank serial number and is probed again in the next
        /// cycle; rows that already have one are skipped.
        /// </summary>
        private void Scan()
        {
            while (true)
            {
                Action action = () => InitScanChannels(false);
                this.DispatcherInvoke(action);

                try
                {
                    List<IAsyncResult> immediateMethods = new List<IAsyncResult>();
                    List<CommSettings> commSettings = new List<CommSettings>();
                    for (int i = 0; i < ScanedDeviceList.Count; i++)
                    {
                        ScanUSBDevice dev = ScanedDeviceList[i];
                        if (String.IsNullOrWhiteSpace(dev.DeviceSN))
                        {
                            CommSettings commSetting = null;
                            {
                                ushort vid; ushort pid;
                                // Parses the stored hex text back into numbers; a parse failure
                                // gives 0.
                                ushort.TryParse(dev.CommConfig.Vid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid);
                                ushort.TryParse(dev.CommConfig.Pid, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid);
                                commSetting = new UsbCommSettings(vid, pid, dev.CommConfig.Location);
                            }

                            commSettings.Add(commSetting);

                            FindUsablePort findUsablePort = new FindUsablePort(ScanedDeviceList[i], commSetting);
                            Action immediateMethod = findUsablePort.Find;
                            // Runs Find on a thread-pool thread so that probes of several devices
                            // overlap.
                            IAsyncResult immediateResult = immediateMethod.BeginInvoke(null, null);
                            immediateMethods.Add(immediateResult);
                        }
                    }

                    // Polls every 50 ms until every started probe reports completion; when no
                    // probes were started, the loop exits on the first check.
                    while (true)
                    {
                        Thread.Sleep(50);
                        int completed = 0;
                        foreach (var result in immediateMethods)
                        {
                            if (result.IsCompleted) completed++;
                        }
                        if (completed == immediateMethods.Count)
                        {
                            break;
                        }
                    }
                }
                catch (Exception e)
                {

                    // Errors in one cycle are logged and the loop carries on with the next cycle.
                    Cal2Logger.Instance.Exception(e);
                }

                Thread.Sleep(500);
            }
        }

        private void Reset()
        {
            InitScanChannels(true);
        }

        /// <summary>
        /// Probe for one row: opens the device through its solution driver and copies the serial
        /// number and model into the row.
        /// </summary>
        private class FindUsablePort
        {
            internal ScanUSBDevice Device;
            internal CommSettings Settings;
            internal string AssemblyEntry = "";

            BaseDevice client;
            internal FindUsablePort(ScanUSBDevice device, CommSettings settings)
            {
                this.Device = device;
                this.Settings = settings;
                client = new ConSTBaseDevice(Settings);
                client.RetryCount = 1;
                client.RetryTimeSpan = 200;
            }

            /// <summary>
            /// Creates the driver type named by the configured device's AssemblyEntry and points it
            /// at the row's CommConfig. Only if Open succeeds does it read the serial number and
            /// model, and the using block disposes the driver. Any failure is logged and leaves the
            /// row unchanged.
            /// </summary>
            internal void Find()
            {
                try
                {
                    Type solutionDeviceType = TypeLoader.GetTypeWithCache(Device.DeviceInfo.AssemblyEntry);
                    if (Activator.CreateInstance(solutionDeviceType) is ISolutionDevice solutionDriver)
                    {
                        using (solutionDriver)
                        {
                            solutionDriver.InitializeCommunication(Device.CommConfig);
                            if (solutionDriver.Open())
                            {
                                Device.DeviceSN = solutionDriver.GetDeviceCode();
                                Device.Model = solutionDriver.GetDeviceType();
                            }
                            solutionDriver.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

            }
        }
    }

    /// <summary>
    /// Row for one USB port: DeviceInfo is the configured device shared by all rows, CommConfig
    /// identifies the port by its location, and DeviceSN and Model stay empty until a probe
    /// succeeds.
    /// </summary>
    public class ScanUSBDevice : SimpleViewModel, ISequencedObject
    {
        private string _DeviceSN;
        private string _Model;
        private ConfigurableDevice _DeviceInfo;
        private CommunicationConfiguration _CommConfig;
        private int _SequenceNumber;
        public string DeviceSN
        {
            get { return _DeviceSN; }
            set { SetPropertyValue(ref _DeviceSN, value, () => DeviceSN); }
        }

        public string Model
        {
            get { return _Model; }
            set { SetPropertyValue(ref _Model, value, () => Model); }
        }

        public ConfigurableDevice DeviceInfo
        {
            get { return _DeviceInfo; }
            set { SetPropertyValue(ref _DeviceInfo, value, () => DeviceInfo); }
        }

        public CommunicationConfiguration CommConfig
        {
            get { return _CommConfig; }
            set { SetPropertyValue(ref _CommConfig, value, () => CommConfig); }
        }
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
    }

    /// <summary>
    /// Driver installation dialog for a set of configured devices.
    /// </summary>
    public class TestSolutionInstallDriverProgrammViewModel : ViewModel
    {
        private Thread generateThread;
        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        public IDelegateCommand RedetectDriverCommand { get; private set; }
        public IDelegateCommand AutoInstallDriverCommand { get; private set; }
        public IDelegateCommand ManualInstallDriverCommand { get; private set; }

        private ObservableCollection<ConfigurableDevice> _InstallDevices;
        public ObservableCollection<ConfigurableDevice> InstallDevices
        {
            get { return _InstallDevices; }
            set { SetPropertyValue(ref _InstallDevices, value, () => InstallDevices); }
        }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        private string _PromptInfo;
        public string PromptInfo
        {
            get { return _PromptInfo; }
            set { SetPropertyValue(ref _PromptInfo, value, () => PromptInfo); }
        }

        private bool userCloseFlag = false;

        /// <summary>
        /// Copies the list into an observable collection and checks each device's driver status
        /// before the dialog is shown.
        /// </summary>
        public TestSolutionInstallDriverProgrammViewModel(List<ConfigurableDevice> devices)
        {
            Title = LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_INSTALLDRIVER");
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);
            RedetectDriverCommand = new DelegateCommand(RedetectDrivers);
            AutoInstallDriverCommand = new DelegateCommand<ConfigurableDevice>(AutoInstallDriver);
            ManualInstallDriverCommand = new DelegateCommand<ConfigurableDevice>(ManualInstallDriver);
            InstallDevices = new ObservableCollection<ConfigurableDevice>(devices);
            RedetectDrivers();
        }

        private void RedetectDrivers()
        {
            // All is used here only to visit every element; the lambda always returns true, so no
            // device is skipped.
            InstallDevices.All(device =>
            {
                device.DetectDriverStatus();
                return true;
            });
        }

        private void OnClosingWindow(CancelEventArgs e)
        {
            if (!userCloseFlag)
            {
                e.Cancel = false;
                Abort();
                this.RaiseCloseRequest(false);
            }
        }

        private void Abort()
        {
            if (generateThread != null)
            {
                try
                {
                    generateThread.Abort();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Installs on a thread-pool thread so the UI stays responsive; a null command parameter is
        /// ignored, and the result is not reported back here.
        /// </summary>
        public void AutoInstallDriver(ConfigurableDevice device)
        {
            new Action(() =>
            {
                if (device == null) return;

                device.AutoInstallDriver();
            }).BeginInvoke(null, null);            
        }

        /// <summary>
        /// Same pattern as AutoInstallDriver, but for the manual install path.
        /// </summary>
        public void ManualInstallDriver(ConfigurableDevice device)
        {
            new Action(() =>
            {
                if (device == null) return;

                device.ManualInstallDriver();
            }).BeginInvoke(null, null);            
        }

        /// <summary>
        /// Installs drivers one device at a time and appends a line to PromptInfo before each
        /// install and another with its result. It blocks the calling thread throughout, including
        /// a 3 s pause so the text can be read, and then closes with true. An exception is logged,
        /// closes the dialog with false and shows its message on the UI thread; devices after the
        /// failing one are not installed.
        /// </summary>
        public void Install()
        {
            try
            {
                foreach (var device in _InstallDevices)
                {
                    PromptInfo += ">> " + LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLING") + device.BindingDeviceName + "..." + Environment.NewLine;
                    bool result = device.AutoInstallDriver();
                    PromptInfo += ">> " + (result ? LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLATIONSUCCESSFUL") : LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLATIONFAIL")) + Environment.NewLine;
                }
                Thread.Sleep(3000);
                userCloseFlag = true;
                CloseDialog(true);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                userCloseFlag = true;
                CloseDialog(false);
                DispatcherInvoke(() => { ACalMessageBox.ShowError(ex.Message); });
            }
        }

        /// <summary>
        /// Raises the close request through the dispatcher, so Install can run on a non-UI thread.
        /// </summary>
        private void CloseDialog(bool dialogresult)
        {
            DispatcherInvoke(() => { this.RaiseCloseRequest(dialogresult); });
        }        
    }
}
