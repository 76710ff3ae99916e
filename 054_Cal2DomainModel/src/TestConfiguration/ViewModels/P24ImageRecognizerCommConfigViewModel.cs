/*
 * Edits the list of networked image-recognizer devices that belong to one configurable device,
 * kept as a cascade communication configuration. The constructor loads any saved cascade XML into
 * DeviceList. The user can then edit rows by hand (add, insert, delete, move up or down, drag and
 * drop), or replace the whole list with a network discovery. Discovery fills a scratch list,
 * copies it to the grid on completion and probes each entry in the background. Every connection
 * test borrows the parent device's one communication instance under a lock, opening it and closing
 * it for each probe. SaveConfig writes DeviceList back as XML, and OK and Confirm fold
 * DeviceListChanged into IsConfigChanged before closing.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Communications;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel.ViewModels;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    public class P24ImageRecognizerCommConfigViewModel : ViewModel
    {
        /// <summary>
        /// Token source for the background probe loop started when a discovery completes. A new one
        /// is made for each scan, and it is cancelled when another scan starts or on dispose, so an
        /// old loop stops before its next row.
        /// </summary>
        private CancellationTokenSource _connectionTestCts;
        // Serialises use of the device's single shared communication instance.
        private readonly object _commLock = new object();
        /// <summary>
        /// Scratch list filled by discovery events while a scan runs. Only on completion are its
        /// matching entries copied into DeviceList, so the grid does not change during discovery.
        /// Each scan start replaces it with a fresh collection.
        /// </summary>
        private ObservableCollection<CascadeDeviceCommConfig> _scanedDeviceList = new ObservableCollection<CascadeDeviceCommConfig>();
        private ObservableCollection<CascadeDeviceCommConfig> _DeviceList;
        /// <summary>
        /// Rows shown in the grid and written by SaveConfig. The reorder methods keep each row's
        /// DeviceIndex equal to its one-based position. When the collection is replaced, the
        /// CollectionChanged handler must be moved to the new instance, or later edits stop setting
        /// DeviceListChanged.
        /// </summary>
        public ObservableCollection<CascadeDeviceCommConfig> DeviceList
        {
            get
            {
                return _DeviceList;
            }
            set
            {
                SetPropertyValue(ref _DeviceList, value, () => DeviceList);
            }
        }

        private CascadeDeviceCommConfig _SelectedDevice;

        /// <summary>
        /// Current grid row. InsertDevice and DeleteDevice act on it, and it decides
        /// IsEnabledInsert and IsEnabledDelete in DeviceSelectionChanged and SetStartScanStatus.
        /// </summary>
        public CascadeDeviceCommConfig SelectedDevice
        {
            get
            {
                return _SelectedDevice;
            }
            set
            {
                SetPropertyValue(ref _SelectedDevice, value, () => SelectedDevice);
            }
        }

        /// <summary>
        /// Button enable flags. SetStopScanStatus turns Add, Insert and Delete off while a scan
        /// runs, and SetStartScanStatus turns them back on.
        /// </summary>
        private bool _IsEnabledAdd;
        public bool IsEnabledAdd
        {
            get
            {
                return this._IsEnabledAdd;
            }
            set
            {
                base.SetPropertyValue(ref _IsEnabledAdd, value, () => IsEnabledAdd);
            }
        }

        private bool _IsEnabledInsert;
        public bool IsEnabledInsert
        {
            get
            {
                return this._IsEnabledInsert;
            }
            set
            {
                base.SetPropertyValue(ref _IsEnabledInsert, value, () => IsEnabledInsert);
            }
        }

        private bool _IsEnabledDelete;
        public bool IsEnabledDelete
        {
            get
            {
                return this._IsEnabledDelete;
            }
            set
            {
                base.SetPropertyValue(ref _IsEnabledDelete, value, () => IsEnabledDelete);
            }
        }

        /// <summary>
        /// Scan disables the conditional-scan button and ConditionalScan disables this one. Only
        /// the button that started the run stays usable, and pressing it again stops the run,
        /// because Discovery toggles. SetStartScanStatus re-enables both.
        /// </summary>
        private bool _IsEnableAutoScan;
        public bool IsEnableAutoScan
        {
            get
            {
                return this._IsEnableAutoScan;
            }
            set
            {
                base.SetPropertyValue(ref _IsEnableAutoScan, value, () => IsEnableAutoScan);
            }
        }

        private bool _IsEnableConditionalScan;
        public bool IsEnableConditionalScan
        {
            get
            {
                return this._IsEnableConditionalScan;
            }
            set
            {
                base.SetPropertyValue(ref _IsEnableConditionalScan, value, () => IsEnableConditionalScan);
            }
        }

        /// <summary>
        /// The constructor hides the scan controls and shows port entry instead for one kind of
        /// parent device.
        /// </summary>
        private bool _ScanVisibility = true;
        public bool IsScanVisibility
        {
            get
            {
                return _ScanVisibility;
            }
            set { SetPropertyValue(ref _ScanVisibility, value, () => this.IsScanVisibility); }
        }
        private bool _IsPortVisibility = false;
        public bool IsPortVisibility
        {
            get
            {
                return _IsPortVisibility;
            }
            set { SetPropertyValue(ref _IsPortVisibility, value, () => this.IsPortVisibility); }
        }
        /// <summary>
        /// Parent device. Its CurrentCommunicationConfig receives the saved cascade XML, and its
        /// CommInstance is reused for every connection test.
        /// </summary>
        private ConfigurableDevice device;
        /// <summary>
        /// Cascade config parsed from the parent's saved XML at construction, or null when no XML
        /// was saved. InitDeviceList seeds rows from it.
        /// </summary>
        CascadeCommConfig customCommConfig;
        public CascadeCommConfig CommConfig
        {
            get { return customCommConfig; }
        }
        private int _DeviceStartIndex = 1;
        public int DeviceStartIndex
        {
            get { return _DeviceStartIndex; }
            set { SetPropertyValue(ref _DeviceStartIndex, value, () => DeviceStartIndex); }
        }
        /// <summary>
        /// Number of rows expected in DeviceList. The add, insert and delete methods and the
        /// discovery handlers keep it in step with DeviceList.Count, and InitDeviceList builds
        /// exactly this many rows.
        /// </summary>
        private int _DeviceCount = 0;
        public int DeviceCount
        {
            get { return _DeviceCount; }
            set { SetPropertyValue(ref _DeviceCount, value, () => DeviceCount); }
        }

        /// <summary>
        /// True when the current or last scan was started by ConditionalScan. The completion
        /// handler reads it to apply the IP filter before probing and the serial and name filters
        /// after each probe.
        /// </summary>
        private bool _isConditionalScan = false;


        /// <summary>
        /// True from scan start until SetStartScanStatus runs on completion.
        /// </summary>
        private bool _IsWaittingStatus = false;
        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set { SetPropertyValue(ref _IsWaittingStatus, value, () => IsWaittingStatus); }
        }

        private string _ScanStatus;
        public string ScanStatus
        {
            get
            {
                return _ScanStatus;
            }
            set { SetPropertyValue(ref _ScanStatus, value, () => ScanStatus); }
        }

        private string _ConditionalScanStatus;
        public string ConditionalScanStatus
        {
            get
            {
                return _ConditionalScanStatus;
            }
            set { SetPropertyValue(ref _ConditionalScanStatus, value, () => ConditionalScanStatus); }
        }

        /// <summary>
        /// Filled by MEF composition and used to show the barcode preview dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Set by any change to the DeviceList collection, by a checkbox change and by an IP edit,
        /// including rows added by discovery. OK and Confirm fold it into IsConfigChanged.
        /// </summary>
        private bool _DeviceListChanged = false;
        public bool DeviceListChanged
        {
            get { return _DeviceListChanged; }
            set { SetPropertyValue(ref _DeviceListChanged, value, () => DeviceListChanged); }
        }

        /// <summary>
        /// ConnectionTest also sets this when a probe changes a row's serial or tag. Once it is
        /// true, later probes leave it alone.
        /// </summary>
        private bool _IsConfigChanged = false;
        public bool IsConfigChanged
        {
            get { return _IsConfigChanged; }
            set { SetPropertyValue(ref _IsConfigChanged, value, () => IsConfigChanged); }
        }


        private bool _IsShowSaveButton = true;
        public bool IsShowSaveButton
        {
            get { return _IsShowSaveButton; }
            set { SetPropertyValue(ref _IsShowSaveButton, value, () => IsShowSaveButton); }
        }

        private bool _IsShowAutoScanConditions;
        public bool IsShowAutoScanConditions
        {
            get { return _IsShowAutoScanConditions; }
            set { SetPropertyValue(ref _IsShowAutoScanConditions, value, () => IsShowAutoScanConditions); }
        }

        /// <summary>
        /// Substring conditions for a conditional scan; a null or empty value does not filter on
        /// that field. The IP condition is applied before probing, and the serial and name
        /// conditions after it.
        /// </summary>
        private string _AutoScanConditionIPAddress;
        public string AutoScanConditionIPAddress
        {
            get { return _AutoScanConditionIPAddress; }
            set { SetPropertyValue(ref _AutoScanConditionIPAddress, value, () => AutoScanConditionIPAddress); }
        }

        private string _AutoScanConditionDeviceSN;
        public string AutoScanConditionDeviceSN
        {
            get { return _AutoScanConditionDeviceSN; }
            set { SetPropertyValue(ref _AutoScanConditionDeviceSN, value, () => AutoScanConditionDeviceSN); }
        }

        private string _AutoScanConditionDeviceName;
        public string AutoScanConditionDeviceName
        {
            get { return _AutoScanConditionDeviceName; }
            set { SetPropertyValue(ref _AutoScanConditionDeviceName, value, () => AutoScanConditionDeviceName); }
        }

        public IDelegateCommand BarcodePreviewCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand TestCommand { get; private set; }
        public IDelegateCommand MoveUpCommand { get; private set; }
        public IDelegateCommand MoveDownCommand { get; private set; }
        public IDelegateCommand ScanCommand { get; private set; }
        public IDelegateCommand ShowAutoScanConditionsCommand { get; private set; }
        public IDelegateCommand ConditionalScanCommand { get; private set; }
        public IDelegateCommand ResetAutoScanConditionsCommand { get; private set; }
        public IDelegateCommand AddDeviceCommand { get; private set; }
        public IDelegateCommand InsertDeviceCommand { get; private set; }
        public IDelegateCommand DeleteDeviceCommand { get; private set; }
        public IDelegateCommand DeviceCountChangedCommand { get; private set; }
        public IDelegateCommand FirewallCommand { get; private set; }
        public IDelegateCommand DeviceSelectionChangedCommand { get; private set; }
        public IDelegateCommand DeviceCheckedChangedCommand { get; private set; }
        public IDelegateCommand DeviceIPChangedCommand { get; private set; }

        /// <summary>
        /// Network discovery service. The constructor subscribes to its progress, completed and
        /// canceled events, and Discovery starts and stops it.
        /// </summary>
        private DeviceDiscovery discoveryHelper = new DeviceDiscovery(new string[] { "AIR" });

        /// <summary>
        /// Builds the commands, keeps the parent device, chooses scan or port controls, takes
        /// DeviceCount from the saved config, hooks the discovery events and builds DeviceList.
        /// cascadeDevice must be non-null, because its CurrentCommunicationConfig is read without a
        /// check.
        /// </summary>
        public P24ImageRecognizerCommConfigViewModel(ConfigurableDevice cascadeDevice)
        {
            // OK and Confirm can run only while ValidInput passes for every row.
            this.OKCommand = new DelegateCommand(OK, () => ValidInput());
            this.ConfirmCommand = new DelegateCommand(Confirm, () => ValidInput());
            this.CancelCommand = new DelegateCommand(Cancel);
            BarcodePreviewCommand = new DelegateCommand<CascadeDeviceCommConfig>(BarcodePreview);
            TestCommand = new DelegateCommand<CascadeDeviceCommConfig>(Test);
            MoveUpCommand = new DelegateCommand<CascadeDeviceCommConfig>(MoveUp);
            MoveDownCommand = new DelegateCommand<CascadeDeviceCommConfig>(MoveDown);
            ScanCommand = new DelegateCommand(Scan);
            ShowAutoScanConditionsCommand = new DelegateCommand(ShowAutoScanConditions);
            ConditionalScanCommand = new DelegateCommand(ConditionalScan);
            ResetAutoScanConditionsCommand = new DelegateCommand(ResetAutoScanConditions);
            AddDeviceCommand = new DelegateCommand(AddDevice);
            InsertDeviceCommand = new DelegateCommand(InsertDevice);
            DeleteDeviceCommand = new DelegateCommand(DeleteDevice);
            DeviceSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(DeviceSelectionChanged);
            DeviceCheckedChangedCommand = new DelegateCommand(DeviceCheckedChanged);
            DeviceIPChangedCommand = new DelegateCommand(DeviceIPChanged);
            this.PreviewMouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(PreviewMouseLeftButtonDown);
            this.MouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonUp);
            this.MouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMove);
            this.MouseLeaveCommand = new DelegateCommand<MouseEventArgs>(MouseLeave);

            device = cascadeDevice;
            IsEnabledAdd = true;
            IsShowSaveButton = true;
            // Only a solution device with this one device ID gets port entry in place of scanning.
            if (device != null && device.CommInstance != null && device.CommInstance is ISolutionDevice &&
                  device.CommInstance.DeviceID.Equals("CUS02A"))
            {
                IsScanVisibility = false;
                IsPortVisibility = true;
            }

            customCommConfig = null;
            // DeviceCount comes from the saved config, so InitDeviceList rebuilds one row per
            // saved device. With no saved XML, DeviceCount stays 0 and the list starts empty.
            if (device.CurrentCommunicationConfig != null && !string.IsNullOrWhiteSpace(device.CurrentCommunicationConfig.CascadeConfig))
            {
                customCommConfig = CascadeCommConfig.LoadConfig(device.CurrentCommunicationConfig.CascadeConfig);
                if (customCommConfig != null && customCommConfig.DeviceConfigs != null)
                {
                    DeviceCount = customCommConfig.DeviceConfigs.Count;
                }
            }

            // The handlers are attached once, here, and stay attached for every later scan.
            discoveryHelper.OnDiscoving += DiscoveryHelper_OnDiscoving;
            discoveryHelper.OnDiscovingCompleted += DiscoveryHelper_OnDiscovingCompleted;
            discoveryHelper.OnDiscovingCanceled += DiscoveryHelper_OnDiscovingCanceled;
            SetStartScanStatus();

            // InitDeviceList runs before the handler is attached, so the loaded rows do not count
            // as user edits.
            InitDeviceList();
            DeviceList.CollectionChanged += DeviceList_CollectionChanged;
        }

        /// <summary>
        /// Returns false if any row has no parseable IP address or has a port of zero or less. For
        /// example, a row with a valid address but port 0 disables OK and Confirm. An empty list
        /// passes.
        /// </summary>
        bool ValidInput()
        {
            if (DeviceList.Any(t =>
            {
                IPAddress ipAddress;
                if (IPAddress.TryParse(t.IPAddress, out ipAddress) && t.Port > 0)
                    return false;
                else return true;
            }))
                return false;

            return true;
        }

        private void DeviceList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            DeviceListChanged = true;
        }

        private void DeviceCheckedChanged()
        {
            DeviceListChanged = true;
        }

        private void DeviceIPChanged()
        {
            DeviceListChanged = true;
        }

        /// <summary>
        /// Writes the current rows into the parent's CurrentCommunicationConfig as a network-mode
        /// cascade config, creating that object when it is absent. The saved DeviceCount is
        /// DeviceList.Count, not the DeviceCount property.
        /// </summary>
        public void SaveConfig()
        {
            CascadeCommConfig saveCommConfig = new CascadeCommConfig()
            {
                CommMode = CommunicationMode.Network,
                DeviceCount = DeviceList.Count,
                DeviceConfigs = DeviceList
            };
            if (device.CurrentCommunicationConfig == null) device.CurrentCommunicationConfig = new CommunicationConfiguration();
            device.CurrentCommunicationConfig.CascadeConfig = saveCommConfig.BuildXML();
        }

        #region ICloseable Command

        /// <summary>
        /// Saves and closes with a positive result. IsConfigChanged is replaced by
        /// DeviceListChanged, while Confirm keeps an earlier true value.
        /// </summary>
        private void OK()
        {
            SaveConfig();
            IsConfigChanged = DeviceListChanged;
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes with a positive result without calling SaveConfig. IsConfigChanged ends up true
        /// if either a probe or a list edit recorded a change.
        /// </summary>
        private void Confirm()
        {
            IsConfigChanged = IsConfigChanged || DeviceListChanged;
            this.RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// Here device is the row parameter, which hides the parent-device field. When the row has
        /// no barcode yet, it first probes the row. It stops silently if the address or port failed
        /// validation, because that error was already shown, and it stops with a message if the
        /// probe read no serial.
        /// </summary>
        private void BarcodePreview(CascadeDeviceCommConfig device)
        {
            if (string.IsNullOrEmpty(device.Barcode))
            {
                string msg;
                bool isCommunicationConfigVerified;
                ConnectionTest(device, out msg, out isCommunicationConfigVerified);
                if (!isCommunicationConfigVerified)
                    return;

                if (string.IsNullOrEmpty(device.DeviceSN))
                {
                    string strMsg = string.Concat(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_IMAGE_RECOGNIZER_BARCODE_ERROR1"),
                                                       System.Environment.NewLine,
                                      LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION_IMAGE_RECOGNIZER_BARCODE_ERROR2"));
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"),
                       strMsg);
                    return;
                }
            }
            PressureStationBarcodePreviewViewModel viewmodel = new PressureStationBarcodePreviewViewModel(device.Barcode);
            var result = _uiVisualizer.ShowDialog("Cal2UI_PressureStationBarcodePreview", viewmodel, this.MyViewWindow);
            if (result.HasValue && result.Value)
            {

            }
        }

        /// <summary>
        /// Starts an unfiltered scan, or stops the running one, since Discovery toggles.
        /// </summary>
        private void Scan()
        {
            _isConditionalScan = false;
            IsShowAutoScanConditions = false;
            IsEnableConditionalScan = false;
            Discovery();
        }

        /// <summary>
        /// While a scan runs, this button stops it. Otherwise it shows the condition fields so a
        /// conditional scan can be started.
        /// </summary>
        private void ShowAutoScanConditions()
        {
            if (discoveryHelper.IsRunning)
            {
                SetOnStopScanStatus();
                discoveryHelper.StopService();
            }
            else
                IsShowAutoScanConditions = true;
        }

        /// <summary>
        /// The flag must be set before Discovery, because the completion handler reads it to filter
        /// the results.
        /// </summary>
        private void ConditionalScan()
        {
            _isConditionalScan = true;
            IsEnableAutoScan = false;
            IsShowAutoScanConditions = false;
            Discovery();
        }

        /// <summary>
        /// Null conditions match every device.
        /// </summary>
        private void ResetAutoScanConditions()
        {
            AutoScanConditionIPAddress = null;
            AutoScanConditionDeviceName = null;
            AutoScanConditionDeviceSN = null;
        }

        /// <summary>
        /// Toggles discovery. It first cancels any earlier probe loop. If discovery is running, it
        /// asks for a stop. Otherwise it clears the grid and the scratch list, resets DeviceCount
        /// and starts the service, so the loaded rows are gone as soon as a scan starts.
        /// </summary>
        private void Discovery()
        {
            if (_connectionTestCts != null)
            {
                _connectionTestCts.Cancel();
            }
            if (discoveryHelper.IsRunning)
            {
                SetOnStopScanStatus();
                discoveryHelper.StopService();
            }
            else
            {
                _connectionTestCts = new CancellationTokenSource();
                SetStopScanStatus();
                DeviceCount = 0;
                // The handler is detached from the old collection and attached to the new one.
                // Replacing the DeviceList property itself does not set DeviceListChanged.
                DeviceList.CollectionChanged -= DeviceList_CollectionChanged;
                _scanedDeviceList = new ObservableCollection<CascadeDeviceCommConfig>();
                DeviceList = new ObservableCollection<CascadeDeviceCommConfig>();
                DeviceList.CollectionChanged += DeviceList_CollectionChanged;
                discoveryHelper.StartService();
            }
        }

        /// <summary>
        /// Appends a blank row numbered one past the count and selects it. With 3 rows, the new row
        /// gets DeviceIndex 4 and DeviceCount becomes 4.
        /// </summary>
        private void AddDevice()
        {
            var addDevice = new CascadeDeviceCommConfig()
            {
                DeviceIndex = DeviceCount + 1
            };
            DispatcherInvoke(() =>
                {
                    DeviceList.Insert(DeviceList.Count, addDevice);
                });
            SelectedDevice = addDevice;
            DeviceCount++;
        }

        /// <summary>
        /// Inserts a blank row above the selected one and renumbers from there down. With four rows
        /// and the second selected (position 1), the new row goes to position 1 and the loop sets
        /// DeviceIndex 2, 3, 4, 5 on positions 1 to 4, replacing the new row's starting value.
        /// Nothing happens when no row is selected, since IndexOf returns -1.
        /// </summary>
        private void InsertDevice()
        {
            int insertIndex = DeviceList.IndexOf(SelectedDevice);
            if (insertIndex >= 0)
            {
                var insertDevice = new CascadeDeviceCommConfig()
                {
                    DeviceIndex = insertIndex
                };
                DispatcherInvoke(() =>
                {
                    DeviceList.Insert(insertIndex, insertDevice);
                });
                SelectedDevice = insertDevice;
                DeviceCount++;
                for (int i = insertIndex; i < DeviceList.Count; i++)
                {
                    DeviceList[i].DeviceIndex = i + 1;
                }
            }
        }

        /// <summary>
        /// Removes the selected row, renumbers the rows after it, and selects the row that took its
        /// place, or the new last row. With 4 rows and position 3 deleted, DeviceCount drops to 3,
        /// which equals deleteIndex, so position 2 is selected.
        /// </summary>
        private void DeleteDevice()
        {
            int deleteIndex = DeviceList.IndexOf(SelectedDevice);
            if (deleteIndex >= 0)
            {
                DispatcherInvoke(() =>
                {
                    DeviceList.RemoveAt(deleteIndex);
                });
                DeviceCount--;

                for (int i = deleteIndex; i < DeviceList.Count; i++)
                {
                    DeviceList[i].DeviceIndex = i + 1;
                }

                if (DeviceList.Count == 0)
                    SelectedDevice = null;
                else
                {
                    // This test relies on DeviceCount matching DeviceList.Count after the
                    // decrement.
                    if (deleteIndex == DeviceCount)
                        deleteIndex--;
                    SelectedDevice = DeviceList[deleteIndex];
                }
            }
        }

        /// <summary>
        /// Probes one row and shows the result text. When the address or port failed validation,
        /// ValidCommunicationConfig has already shown the error, so nothing more is shown.
        /// </summary>
        private void Test(CascadeDeviceCommConfig cdConfig)
        {
            string msg;
            bool isCommunicationConfigVerified;
            ConnectionTest(cdConfig, out msg, out isCommunicationConfigVerified);
            if (!isCommunicationConfigVerified)
                return;

            if (!string.IsNullOrEmpty(msg))
                DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), msg);
                });
        }

        /// <summary>
        /// Moves the row up one place and renumbers every row; the top row stays where it is.
        /// </summary>
        private void MoveUp(CascadeDeviceCommConfig cdConfig)
        {
            var currentIndex = DeviceList.IndexOf(cdConfig);
            if (currentIndex != 0)
            {
                DeviceList.Move(currentIndex, currentIndex - 1);
                for (int i = 0; i < DeviceList.Count; i++)
                {
                    DeviceList[i].DeviceIndex = i + 1;
                }
            }
        }

        /// <summary>
        /// Moves the row down one place and renumbers every row; the last row stays where it is.
        /// </summary>
        private void MoveDown(CascadeDeviceCommConfig cdConfig)
        {
            var currentIndex = DeviceList.IndexOf(cdConfig);
            if (currentIndex != DeviceList.Count - 1)
            {
                DeviceList.Move(currentIndex, currentIndex + 1);
                for (int i = 0; i < DeviceList.Count; i++)
                {
                    DeviceList[i].DeviceIndex = i + 1;
                }
            }
        }
        #endregion

        #region ConnectionTest
        /// <summary>
        /// Probes one row. It points the parent's shared communication instance at the row's
        /// address and port, opens it, checks that a device answers, and reads the serial and, when
        /// the instance supports it, the tag into the row. The whole probe, including the close in
        /// finally, holds _commLock, because the UI buttons and the background loop share the
        /// instance. isCommunicationConfigVerified is false only when validation fails.
        /// </summary>
        private void ConnectionTest(CascadeDeviceCommConfig cdConfig, out string msg, out bool isCommunicationConfigVerified)
        {
            msg = string.Empty;
            isCommunicationConfigVerified = true;

            lock (_commLock)
            try
            {
                #region Communication
                // The mode is fixed to network. The serial settings are copied from the parent's
                // current config when it has one.
                CommunicationConfiguration comConfig = new CommunicationConfiguration()
                {
                    CommunicationMode = CommunicationMode.Network,
                    SerialPort = cdConfig.SerialPort,
                    IPAddress = cdConfig.IPAddress,
                    Port = cdConfig.Port.ToString(),
                    SerialPortConfig = device.CurrentCommunicationConfig != null ? device.CurrentCommunicationConfig.SerialPortConfig : null
                };

                // The serial is cleared before probing, so a row that does not answer ends with an
                // empty serial. The old-serial value compared below is that empty string.
                cdConfig.DeviceSN = string.Empty;
                string oldDeviceSN = cdConfig.DeviceSN;
                string oldDeviceTag = cdConfig.DeviceTag;

                if (ValidCommunicationConfig(comConfig))
                {
                    // A failed create or open returns early with the unconnected text. finally
                    // still closes any existing instance, and the change check below is skipped.
                    if (!device.CreateCommInstance())
                    {
                        msg = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                        return;
                    }

                    device.CommInstance.InitializeCommunication(comConfig);

                    if (!device.CommInstance.Open())
                    {
                        msg = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                        return;
                    }

                    // Only when a device answers are the serial and tag read and OnLine set.
                    if (device.CommInstance.IsExist())
                    {
                        cdConfig.DeviceSN = device.CommInstance.GetDeviceCode();
                        if (device.CommInstance is IDeviceTag)
                        {
                            cdConfig.DeviceTag = (device.CommInstance as IDeviceTag).GetDeviceTag();
                        }
                        cdConfig.OnLine = true;
                        msg = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                    }
                    else
                    {
                        msg = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                        return;
                    }
                }
                else
                {
                    isCommunicationConfigVerified = false;
                }

                // This only turns IsConfigChanged from false to true. A serial read after the
                // clear above counts as a change. A null old tag also counts, because
                // !(null?.Equals(..) ?? false) is true. The check runs on the failed-validation
                // path too, but not after the early returns.
                if (!IsConfigChanged)
                {
                    IsConfigChanged = !oldDeviceSN.Equals(cdConfig.DeviceSN) || !(oldDeviceTag?.Equals(cdConfig.DeviceTag) ?? false);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception during the probe is logged and reported with the failure text.
                // isCommunicationConfigVerified stays true, so callers still show msg.
                Cal2Logger.Instance.Exception(ex);
                msg = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFYFAILED");
            }
            finally
            {
                // Errors from Close are swallowed, so a failing close does not throw out of
                // ConnectionTest after msg is set.
                try
                {
                    if (device.CommInstance != null)
                        device.CommInstance.Close();
                }
                catch
                {
                }

            }
        }



        /// <summary>
        /// Checks that the address and port are present and parse, adding one line for each format
        /// error. Any errors are shown in an error box through DispatcherBeginInvoke. An empty
        /// address or port gives only the cannot-be-empty message. The port is only checked to be
        /// an integer, so 0 passes here; ValidInput rejects it for OK and Confirm.
        /// </summary>
        public bool ValidCommunicationConfig(CommunicationConfiguration config)
        {
            string errorMsg = "";
            if (string.IsNullOrEmpty(config.IPAddress) || string.IsNullOrEmpty(config.Port))
                errorMsg = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_IPORSERIALPORTCANNOTBEEMPTY");
            else
            {
                IPAddress ipAddress;
                if (!IPAddress.TryParse(config.IPAddress, out ipAddress))
                    errorMsg += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_IPADDRESSFORMATINCORRECT") + "\r\n";
                int portNum = 0;
                if (!int.TryParse(config.Port, out portNum))
                    errorMsg += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_PORTNUMBERFORMATINCORRECT") + "\r\n";
            }
            if (!string.IsNullOrEmpty(errorMsg))
            {
                DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), errorMsg);
                });
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Rebuilds DeviceList with exactly DeviceCount rows. The existing rows are copied out
        /// before Clear so they can be reused. Without a saved config, every row is blank and
        /// numbered 1 to DeviceCount. With one, row i reuses the i-th old row, else the i-th saved
        /// device, else a new blank row. With DeviceCount 3, no old rows and 2 saved devices, the
        /// result is both saved devices and then a blank row with DeviceIndex 3.
        /// </summary>
        private void InitDeviceList()
        {
            ObservableCollection<CascadeDeviceCommConfig> oldDeviceList = new ObservableCollection<CascadeDeviceCommConfig>();
            if (DeviceList != null)
                DeviceList.ToList().ForEach(device =>
                {
                    oldDeviceList.Add(device);
                });
            else
                DeviceList = new ObservableCollection<CascadeDeviceCommConfig>();

            DeviceList.Clear();
            int index = 0;
            if (customCommConfig == null)
            {
                for (int i = 1; i <= DeviceCount; i++)
                {
                    index++;
                    DeviceList.Add(new CascadeDeviceCommConfig() { DeviceIndex = index });
                }
            }
            else
            {
                for (int i = 1; i <= DeviceCount; i++)
                {
                    index++;
                    if (i <= oldDeviceList.Count)
                        DeviceList.Add(oldDeviceList[i - 1]);
                    else if (i <= customCommConfig.DeviceConfigs.Count)
                        DeviceList.Add(customCommConfig.DeviceConfigs[i - 1]);
                    else
                        DeviceList.Add(new CascadeDeviceCommConfig() { DeviceIndex = index});
                }
            }
        }

        /// <summary>
        /// Records each found address as a scratch row numbered in discovery order. Nothing reaches
        /// the grid until completion.
        /// </summary>
        private void DiscoveryHelper_OnDiscoving(object sender, NetworkDeviceDiscoveryEventArgs e)
        {
            int count = _scanedDeviceList == null ? 0 : _scanedDeviceList.Count;
            CascadeDeviceCommConfig newDevice = new CascadeDeviceCommConfig() { DeviceIndex = count + 1, IPAddress = e.IPAddress };
            _scanedDeviceList.Add(newDevice);
        }

        /// <summary>
        /// Restores the idle buttons, copies the matching scratch rows into the grid numbered from
        /// 1, and then probes each in a background task. The token source is captured first, so a
        /// later scan that replaces _connectionTestCts still cancels this loop through the captured
        /// source, which stops it before its next row. A plain scan keeps every row, answered or
        /// not.
        /// </summary>
        private void DiscoveryHelper_OnDiscovingCompleted(object sender, NetworkDeviceDiscoveryEventArgs e)
        {
            SetStartScanStatus();
            var connectionTestCts = _connectionTestCts;

            // The IP condition is a plain substring test, so a partial address keeps every address
            // that contains that text anywhere.
            var candidates = _scanedDeviceList.Where(p => !_isConditionalScan || string.IsNullOrEmpty(AutoScanConditionIPAddress) || p.IPAddress.Contains(AutoScanConditionIPAddress)).ToList();
            int index = 0;
            DispatcherInvoke(() =>
            {
                foreach (var item in candidates)
                {
                    index++;
                    item.DeviceIndex = index;
                    DeviceList.Add(item);
                }
                DeviceCount = DeviceList.Count;
            });

            // Probes run one after another, and each takes _commLock. Values read by a probe reach
            // the grid through the row objects already added.
            Task.Factory.StartNew(() =>
            {
                foreach (var item in candidates)
                {
                    if (connectionTestCts != null && connectionTestCts.IsCancellationRequested)
                    {
                        break;
                    }
                    try
                    {
                        string msg;
                        bool isCommunicationConfigVerified;
                        ConnectionTest(item, out msg, out isCommunicationConfigVerified);
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    // After a probe that read no serial, DeviceSN is empty, so a non-empty serial
                    // condition removes that row. A null tag fails a non-empty name condition in
                    // the same way.
                    if (!_isConditionalScan) continue;
                    bool matchesSN = string.IsNullOrEmpty(AutoScanConditionDeviceSN) || (item.DeviceSN != null && item.DeviceSN.Contains(AutoScanConditionDeviceSN));
                    bool matchesDeviceName = string.IsNullOrEmpty(AutoScanConditionDeviceName) || (item.DeviceTag != null && item.DeviceTag.Contains(AutoScanConditionDeviceName));
                    if (!matchesSN || !matchesDeviceName)
                        DispatcherInvoke(() =>
                        {
                            DeviceList.Remove(item);
                            DeviceCount = DeviceList.Count;
                        });
                }
            });
        }

        /// <summary>
        /// Only the status text changes here. The buttons come back through SetStartScanStatus in
        /// the completed handler.
        /// </summary>
        private void DiscoveryHelper_OnDiscovingCanceled(object sender, NetworkDeviceDiscoveryEventArgs e)
        {
            SetOnStopScanStatus();
        }

        /// <summary>
        /// Insert and Delete can be used only while a row is selected.
        /// </summary>
        private void DeviceSelectionChanged(SelectionChangedEventArgs e)
        {
            if (this.SelectedDevice != null)
            {
                this.IsEnabledInsert = true;
                this.IsEnabledDelete = true;
            }
            else
            {
                this.IsEnabledInsert = false;
                this.IsEnabledDelete = false;
            }
        }

        /// <summary>
        /// Idle state: both scan buttons show their start text and are enabled, Add is enabled, and
        /// Insert and Delete follow the selection.
        /// </summary>
        private void SetStartScanStatus()
        {
            this.ScanStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_AUTOSCAN");
            ConditionalScanStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONDITIONALSCAN");
            IsWaittingStatus = false;
            this.IsEnabledAdd = true;
            IsEnableAutoScan = true;
            IsEnableConditionalScan = true;
            this.IsEnabledDelete = this.IsEnabledInsert = (this.SelectedDevice != null);
        }

        /// <summary>
        /// Running state: both scan buttons show their stop text, and Add, Insert and Delete are
        /// disabled.
        /// </summary>
        private void SetStopScanStatus()
        {
            this.ScanStatus = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_AUTORECOGNIZERSTOPSCAN");
            ConditionalScanStatus = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_AUTORECOGNIZERSTOPSCAN");
            IsWaittingStatus = true;
            IsEnabledAdd = false;
            IsEnabledDelete = false;
            IsEnabledInsert = false;
        }

        /// <summary>
        /// Shown after a stop is requested, until discovery reports completion or cancellation.
        /// </summary>
        private void SetOnStopScanStatus()
        {
            this.ScanStatus = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_AUTORECOGNIZERONSTOPSCAN");
            ConditionalScanStatus = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_AUTORECOGNIZERONSTOPSCAN");
        }

        /// <summary>
        /// Cancels any running probe loop and unsubscribes from the discovery progress event before
        /// the base class disposes.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (_connectionTestCts != null)
                _connectionTestCts.Cancel();
            discoveryHelper.OnDiscoving -= DiscoveryHelper_OnDiscoving;
            base.Dispose(isDisposing);
        }

        #region 長條量具排序設計
        /// <summary>
        /// Row picked up by the left-button press. It is cleared on release, when the mouse leaves,
        /// or when a move finds the button released.
        /// </summary>
        private CascadeDeviceCommConfig _DraggedDevice;//拖曳元件
        public CascadeDeviceCommConfig DraggedDevice
        {
            get
            {
                return _DraggedDevice;
            }
            set
            {
                SetPropertyValue(ref _DraggedDevice, value, () => DraggedDevice);
            }
        }
        /// <summary>
        /// True only while a row is picked up and the left button is still down.
        /// </summary>
        private bool _IsDragging;//是否啟動拖曳操作
        public bool IsDragging
        {
            get
            {
                return _IsDragging;
            }
            set
            {
                SetPropertyValue(ref _IsDragging, value, () => IsDragging);
            }
        }
        /// <summary>
        /// Together, the four mouse commands give drag-to-reorder: the press picks a row, a move
        /// sets IsDragging, and the release over another row moves the picked row to that row's
        /// position.
        /// </summary>
        public IDelegateCommand PreviewMouseLeftButtonDownCommand { get; private set; }
        public IDelegateCommand MouseLeftButtonUpCommand { get; private set; }
        public IDelegateCommand MouseMoveCommand { get; private set; }
        public IDelegateCommand MouseLeaveCommand { get; private set; }
        /// <summary>
        /// 拉取元件時一開始滑鼠按下的event
        /// </summary>
        /// <param name="e"></param>
        private void PreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Hit-tests at the press point and walks up to the DataGridRow that contains it. Rows
            // being edited are skipped.
            var row = TryFindFromPoint<DataGridRow>(e.Source as UIElement, e.GetPosition((IInputElement)e.Source));
            //如果是EditingRow就跳掉
            if (row == null || row.IsEditing) { return; }

            //如果是TextBox就跳掉
            var CL_Bar_Gag_IDTextBox = TryFindFromPoint<TextBox>(row, e.GetPosition(row));
            // A press on a text box is left for editing and starts no drag.
            if (CL_Bar_Gag_IDTextBox != null)
            {
                return;
            }
            if (row.DataContext is CascadeDeviceCommConfig _item)
            {
                //取得拖曳元素
                DraggedDevice = _item;
            }
        }
        /// <summary>
        ///  拉取元件時一結束滑鼠按下的event
        /// </summary>
        /// <param name="e"></param>
        private void MouseLeftButtonUp(MouseButtonEventArgs e)
        {
            //判斷如果拖曳元素不為空值
            if (DraggedDevice != null)
            {
                //取得滑鼠按下直所屬的DataGridRow
                var currentRow = TryFindFromPoint<DataGridRow>(e.Source as UIElement, e.GetPosition((IInputElement)e.Source));

                //取得DataGridRow的DataContext
                var currentItem = currentRow?.DataContext as CascadeDeviceCommConfig;

                //轉為目標元素
                if (currentItem != null)
                {
                    //判斷如果拉取的元素本身與放置的元素不相等
                    if (DraggedDevice != currentItem)
                    {
                        //取得需要exchange的目標位置
                        int currentIndex = DeviceList.IndexOf(currentItem);
                        //要讓ObservableCollection<T>Collection本身也要做Sort的動作,就要改為先Remove在Insert
                        DispatcherInvoke(() =>
                        {
                            // Remove, then Insert at the target's old index. Dragging position 1
                            // onto position 3 removes it (the target shifts to 2) and inserts it
                            // at 3, so it lands just below the target; dragging upward lands just
                            // above.
                            if (currentIndex > -1) { if (DeviceList.Remove(DraggedDevice)) { DeviceList.Insert(currentIndex, DraggedDevice); } }
                        });
                        // Renumbers every row after the move.
                        for (int i = 0; i < DeviceList.Count; i++)
                        {
                            DeviceList[i].DeviceIndex = i + 1;
                        }
                        //最後設定拉取的元素為被選取的元素
                        SelectedDevice = DraggedDevice;
                    }
                }
                //最後把拉取元素設為NULL並關閉啟動拖曳操作的開關
                DraggedDevice = null;
            }
            // Reset even when no row was picked up.
            IsDragging = false;
        }
        /// <summary>
        /// A move with the button up cancels the drag. A move with it down sets IsDragging only if
        /// the press picked up a row.
        /// </summary>
        private void MouseMove(MouseEventArgs e)
        {
            //判斷如果滑鼠左鍵為放開的
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                DraggedDevice = null;
                IsDragging = false;
            }
            else
            {
                //符合移動條件，啟用啟動拖曳操作的開關
                IsDragging = DraggedDevice != null;
            }
        }
        /// <summary>
        /// Leaving the grid cancels any drag.
        /// </summary>
        private void MouseLeave(MouseEventArgs e)
        {
            DraggedDevice = null;
            IsDragging = false;
        }
        /// <summary>
        /// 透過滑鼠按下位置去找到放出去的元件類型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="reference"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        private T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            // Hit-tests the reference element at the point and returns the hit element if it is a
            // T, else its nearest T ancestor, or null. reference must be non-null.
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;

            if (element == null) return null;
            else if (element is T) return (T)element;
            else return TryFindParent<T>(element);
        }
        /// <summary>
        /// 透過目標找的出他是否有Dependency Object物件,如果有則做轉型的動作
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="child"></param>
        /// <returns></returns>
        public T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            //得到父物件
            DependencyObject parentObject = GetParentObject(child);

            //確認是否為null
            if (parentObject == null) return null;

            //進行轉換
            T parent = parentObject as T;
            // Walks up one parent at a time, recursively, until a T is found or the tree ends.
            if (parent != null)
                return parent;
            else
                return TryFindParent<T>(parentObject);
        }
        /// <summary>
        /// 尋找 Object 型態的 Dependency Object物件 (有時會是Dependency Object或是ContentElement,端看是甚麼元件而定)
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public DependencyObject GetParentObject(DependencyObject child)
        {
            //如果Dependency Object物件為Null值,則回傳Null值
            if (child == null) return null;

            // Content elements are not visuals, so their parent comes from the content tree and
            // then from the logical parent. All other elements use the visual parent.
            ContentElement contentElement = child as ContentElement;


            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);

                if (parent != null) return parent;
                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }
            return VisualTreeHelper.GetParent(child);
        }
        #endregion

    }
}
