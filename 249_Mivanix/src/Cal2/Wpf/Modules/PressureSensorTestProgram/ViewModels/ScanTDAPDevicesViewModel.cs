/*
 * Discovers TDAP pressure-sensor devices through a server connection, lets the user complete each
 * device's calibration data, and returns the checked devices when the dialog is confirmed. The
 * configuration constructor reads the server address, port and disabled component names from an
 * INI file named after the UUT type. It then calls StartScan, which opens a background thread that
 * builds components through ComponentHelper, connects, and subscribes to live-data events. Each
 * event becomes a ScanedDevice, either taken from the database by serial number or built from the
 * reported data, and is added on the dispatcher thread unless it is already listed. Confirm
 * collects the valid checked devices into AvailableList, while settings, reset and cancel go
 * through ThreadAbort or Rescan to stop the current scan first.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Device;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Logger = Cal2Logger;

namespace Cal2.Wpf.Modules.PressureSensorTestProgram.ViewModels
{
    public class ScanTDAPDevicesViewModel : ViewModel
    {
        #region Properties

        /// <summary>
        /// Filled by MEF composition; EditUUT uses it to show the edit dialog, so it must be
        /// composed before any edit command runs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand EditUUTCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand ClosingCommand { get; private set; }
        public IDelegateCommand SettingCommand { get; private set; }
        public IDelegateCommand ApplySettingsCommand { get; private set; }
        public IDelegateCommand CancelSettingsCommand { get; private set; }
        public IDelegateCommand DoubleEditScanedDeviceCommand { get; private set; }
        public IDelegateCommand OpenModuleCommunicationConfigCommand { get; private set; }

        /// <summary>
        /// Set only by the configuration constructor: its Name selects the INI file and its
        /// UUTTypeID decides whether a database UUT found by serial number is reused.
        /// </summary>
        private UUTType uutType = null;

        public static string View
        {
            get { return "Cal2UI_TestProgram_ScanPressureSensorView"; }
        }

        private ObservableCollection<ScanedDevice> _ScanedDeviceList = new ObservableCollection<ScanedDevice>();

        public ObservableCollection<ScanedDevice> ScanedDeviceList
        {
            get { return _ScanedDeviceList; }
            set { SetPropertyValue(ref _ScanedDeviceList, value, () => ScanedDeviceList); }
        }

        /// <summary>
        /// Filled by Confirm, which replaces the backing field directly, so no change notification
        /// is raised; it is meant to be read after the dialog closes with a true result.
        /// </summary>
        private ObservableCollection<ScanedDevice> _AvailableList = new ObservableCollection<ScanedDevice>();

        public ObservableCollection<ScanedDevice> AvailableList
        {
            get { return _AvailableList; }
        }

        private ScanedDevice _SelectedScanedDevice;

        public ScanedDevice SelectedScanedDevice
        {
            get { return _SelectedScanedDevice; }
            set
            {
                // EnableEditUUT is re-notified only when the selection really changes, so both
                // edit buttons refresh with it.
                if (SetPropertyValue(ref _SelectedScanedDevice, value, () => SelectedScanedDevice))
                {
                    RaisePropertyChanged(() => EnableEditUUT);
                }
            }
        }

        private bool _IsOpenSettingsPanel = false;

        public bool IsOpenSettingsPanel
        {
            get { return _IsOpenSettingsPanel; }
            set { SetPropertyValue(ref _IsOpenSettingsPanel, value, () => IsOpenSettingsPanel); }
        }

        /// <summary>
        /// Guards both edit commands, because EditUUT dereferences SelectedScanedDevice.UUTInfo.
        /// </summary>
        public bool EnableEditUUT
        {
            get { return SelectedScanedDevice != null && SelectedScanedDevice.UUTInfo != null; }
        }

        public bool EnableOpenModuleConfig
        {
            get { return true; }
        }

        /// <summary>
        /// Default used until the configuration constructor finds a non-empty IPAddress entry in
        /// the INI file.
        /// </summary>
        string _IPAddress = "127.0.0.1";

        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, () => IPAddress); }
        }

        int _Port = 1883;

        public int Port
        {
            get { return _Port; }
            set { SetPropertyValue(ref _Port, value, () => Port); }
        }

        bool _IsScanning;

        public bool IsScanning
        {
            get { return _IsScanning; }
            set { SetPropertyValue(ref _IsScanning, value, () => IsScanning); }
        }

        /// <summary>
        /// Replaced by "&lt;UUT type name&gt;.ini" in the configuration constructor; reads and
        /// ApplySettings writes both prefix it with CalibrationConfigPath.
        /// </summary>
        string INIFileName = "TDAPDeviceCalibrationConfig.ini";

        /// <summary>
        /// Runs the connection setup of StartScan; ThreadAbort aborts it if still alive before a
        /// new one is created.
        /// </summary>
        Thread mQTTDeviceScanThread;

        TDAPComponentHelper _ComponentHelper;

        public TDAPComponentHelper ComponentHelper
        {
            get { return _ComponentHelper; }
            set { SetPropertyValue(ref _ComponentHelper, value, () => ComponentHelper); }
        }

        bool? _IsServerConnected;

        /// <summary>
        /// Tri-state: null while connecting (set at the start of StartScan), then true or false
        /// from the scan thread. The setter rewrites ConnectState on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public bool? IsServerConnected
        {
            get { return _IsServerConnected; }
            set
            {
                SetPropertyValue(ref _IsServerConnected, value, () => IsServerConnected);
                if (value.HasValue)
                {
                    if (value.Value)
                        ConnectState = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_COMMUNICATIONCONNECTED");
                    else
                        ConnectState = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_COMMUNICATIONDISCONNECTED");
                }
                else
                {
                    ConnectState = LanguageHelper.Instance.GetString("LANG_COMMON_CONNECTING");
                }
            }
        }

        string _ConnectState = "---";

        public string ConnectState
        {
            get { return _ConnectState; }
            set { SetPropertyValue(ref _ConnectState, value, () => ConnectState); }
        }

        int _OnlineDeviceCount = 0;

        /// <summary>
        /// Mirrors ScanedDeviceList.Count after each addition and is reset to 0 by Rescan; the
        /// string copy is updated only when the number actually changes.
        /// </summary>
        public int OnlineDeviceCount
        {
            get { return _OnlineDeviceCount; }
            set { if (SetPropertyValue(ref _OnlineDeviceCount, value, () => OnlineDeviceCount)) OnlineDeviceCountBing = value.ToString(); }
        }

        string _OnlineDeviceCountBing;

        public string OnlineDeviceCountBing
        {
            get { return _OnlineDeviceCountBing; }
            set { SetPropertyValue(ref _OnlineDeviceCountBing, value, () => OnlineDeviceCountBing); }
        }

        string _ManufacturerInfo;

        public string ManufacturerInfo
        {
            get { return _ManufacturerInfo; }
            set { SetPropertyValue(ref _ManufacturerInfo, value, () => ManufacturerInfo); }
        }

        UUTConfiguration _UUTConfiguration;

        #endregion

        #region Constructors

        /// <summary>
        /// Both edit commands share EditUUT and its EnableEditUUT guard;
        /// OpenModuleCommunicationConfig receives the command parameter.
        /// </summary>
        public ScanTDAPDevicesViewModel()
        {
            ConfirmCommand = new DelegateCommand(Confirm);
            CancelCommand = new DelegateCommand(Cancel);
            ClosingCommand = new DelegateCommand(Closing);
            EditUUTCommand = new DelegateCommand(EditUUT, () => EnableEditUUT);
            DoubleEditScanedDeviceCommand = new DelegateCommand(EditUUT, () => EnableEditUUT);
            ResetCommand = new DelegateCommand(Reset);
            SettingCommand = new DelegateCommand(Settings);
            ApplySettingsCommand = new DelegateCommand(ApplySettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            OpenModuleCommunicationConfigCommand = new DelegateCommand(new Action<object>(OpenModuleCommunicationConfig));
        }

        /// <summary>
        /// The configuration must carry a CurrentUUTType, since its Name is used immediately. The
        /// scan starts at the end, so the dialog opens already scanning.
        /// </summary>
        public ScanTDAPDevicesViewModel(UUTConfiguration configuration, TDAPComponentHelper componentHelper)
            : this()
        {
            this.uutType = configuration.CurrentUUTType;
            _UUTConfiguration = configuration;

            INIFileName = string.Format("{0}.ini", uutType.Name);
            // A failed read or a non-numeric port is logged and the helper is still assigned, so
            // scanning starts with whatever values were set before the failure.
            try
            {
                string ipAddress = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "IPAddress");
                string port = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "Port");
                string components = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "Component");
                string disableComponent = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "DisableComponents");
                string associationField = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "AssociationField");

                if (!string.IsNullOrEmpty(ipAddress))
                    IPAddress = ipAddress;
                if (!string.IsNullOrEmpty(port))
                    Port = int.Parse(port);
                if (componentHelper.ComponentInfoList != null)
                {
                    // A component is unchecked when its name occurs in the comma-separated
                    // DisableComponents text written by ApplySettings.
                    componentHelper.ComponentInfoList.ForEach((t) =>
                    {
                        if (disableComponent.Contains(t.Name))
                            t.Checked = false;
                    });

                }
                ComponentHelper = componentHelper;
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex);
                ComponentHelper = componentHelper;
            }
            StartScan();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Every checked device with UUTInfo must have complete data; an incomplete one opens the
        /// editor for it, and if the name, range, accuracy or resolution are still missing
        /// afterwards, Confirm returns and the dialog stays open.
        /// </summary>
        private void Confirm()
        {
            bool confirmed = false;
            try
            {
                _AvailableList = new ObservableCollection<ScanedDevice>();
                string range = string.Empty;
                foreach (ScanedDevice sd in ScanedDeviceList)
                {
                    if (!sd.IsChecked || sd.UUTInfo == null)
                    {
                        continue;
                    }

                    PressureSensorInfo uutBaseInfo = sd.UUTInfo as PressureSensorInfo;
                    if(string.IsNullOrEmpty(uutBaseInfo.UUTName)
                        || uutBaseInfo.Range == null
                        || uutBaseInfo.Range.IsEmpty()
                        || string.IsNullOrEmpty(uutBaseInfo.AccuracyStr)
                        || string.IsNullOrEmpty(uutBaseInfo.ResolutionStr)
                        || uutBaseInfo.PowerSupplyValue==null
                        || string.IsNullOrEmpty(uutBaseInfo.PowerSupplyUnit))
                    {
                        SelectedScanedDevice = sd;
                        EditUUT();
                        // Read again because an accepted edit replaces sd.UUTInfo with a new
                        // instance.
                        uutBaseInfo = sd.UUTInfo as PressureSensorInfo;
                        if (string.IsNullOrEmpty(uutBaseInfo.UUTName)
                            || uutBaseInfo.Range == null
                            || uutBaseInfo.Range.IsEmpty()
                            || string.IsNullOrEmpty(uutBaseInfo.AccuracyStr)
                            || string.IsNullOrEmpty(uutBaseInfo.ResolutionStr))
                            return;
                    }

                    // All accepted devices must share one range: the first sets the text, and a
                    // later device whose Range text differs, for example a different upper limit,
                    // shows the warning and leaves the dialog open.
                    if (string.IsNullOrEmpty(range))
                        range = uutBaseInfo.Range.ToString();
                    else if (range != uutBaseInfo.Range.ToString())
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR"));
                        return;
                    }

                    _AvailableList.Add(sd);
                }

                // Reached when nothing is checked or every checked device lacks UUTInfo; the
                // dialog stays open.
                if (_AvailableList.Count == 0)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NODEVICESCANING"));
                    return;
                }
                confirmed = true;
            }
            catch (Exception exp)
            {
                Logger.Instance.Exception(exp);
            }
            finally
            {
                // The scan is stopped and the dialog closes with a true result only when every
                // check above passed; otherwise the dialog stays open.
                if (confirmed)
                {
                    ThreadAbort();
                    RaiseCloseRequest(true);
                }
            }
        }

        /// <summary>
        /// The close request is in finally, so the dialog closes with false even when stopping the
        /// scan throws.
        /// </summary>
        private void Cancel()
        {
            try
            {
                ThreadAbort();
            }
            catch (Exception exp)
            {
                Logger.Instance.Exception(exp);
            }
            finally
            {
                RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// Bound to the closing command but performs no work.
        /// </summary>
        private void Closing()
        {

        }

        /// <summary>
        /// Opens EditUUTView on the selected device's UUT, converting from UUTInfo when no UUT
        /// exists yet, and flags it as a scan edit. Confirm also calls it after setting
        /// SelectedScanedDevice; a null selection or UUTInfo ends in a logged exception with
        /// nothing changed.
        /// </summary>
        private void EditUUT()
        {
            try
            {
                Cal2.DomainModel.UUT uut = SelectedScanedDevice.UUTInfo.UUT;
                bool isTdapDevice = SelectedScanedDevice.UUTInfo.IsTDAPDevice;
                string deviceAddress = SelectedScanedDevice.UUTInfo.DeviceAddress;
                TdapDCInfo tdapDcInfo = SelectedScanedDevice.UUTInfo.TdapDCInfo;
                if (uut == null)
                {
                    uut = SelectedScanedDevice.UUTInfo.ConvertToUUT();
                }
                uut.IsScanEdit = true;
                EditUUTViewModel model = new EditUUTViewModel(uut)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT")
                };

                bool? ret = _uiVisualizer.ShowDialog("EditUUTView", model);
                if (ret != null && ret.Value)
                {
                    // Rebuilding from the edited UUT drops the TDAP-specific fields, so the values
                    // captured before the dialog are restored for TDAP devices.
                    SelectedScanedDevice.UUTInfo = UUTBaseInfo.CreateInstance(model.UUT);
                    if (isTdapDevice)
                    {
                        SelectedScanedDevice.UUTInfo.IsTDAPDevice = isTdapDevice;
                        SelectedScanedDevice.UUTInfo.DeviceAddress = deviceAddress;
                        SelectedScanedDevice.UUTInfo.TdapDCInfo = tdapDcInfo;
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.Instance.Exception(exp);
            }
        }

        private void Reset()
        {
            Rescan();
        }

        /// <summary>
        /// Toggles the panel and clears IsScanning; the running scan and its event subscription are
        /// left as they are.
        /// </summary>
        private void Settings()
        {
            IsScanning = false;
            IsOpenSettingsPanel = !IsOpenSettingsPanel;
        }

        /// <summary>
        /// Persists the address, port and the names of unchecked components joined by commas, then
        /// rescans with the new settings. For example, components A, B and C with B and C unchecked
        /// store "B,C".
        /// </summary>
        private void ApplySettings()
        {
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "IPAddress", IPAddress);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "Port", Port.ToString());
            string disableStr = string.Join(",", ComponentHelper.ComponentInfoList.Where((t) => !t.Checked).Select((t) => t.Name).ToList());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + INIFileName, "ComponentSettings", "DisableComponents", disableStr);
            IsOpenSettingsPanel = false;
            Rescan();
        }

        private void CancelSettings()
        {
            IsOpenSettingsPanel = false;
        }

        /// <summary>
        /// Live data is stopped and the handler removed before the components are disposed and the
        /// list cleared; StartScan then rebuilds the components on a new thread. Failures are only
        /// logged.
        /// </summary>
        private void Rescan()
        {
            try
            {
                StopScanTDAPDevice();
                ComponentHelper.DisposeComponent();

                ScanedDeviceList.Clear();
                OnlineDeviceCount = 0;

                StartScan();
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Any parameter that is not a TDAPComponentInfo is ignored.
        /// </summary>
        private void OpenModuleCommunicationConfig(object paramter)
        {
            TDAPComponentInfo selectedComponemt = paramter as TDAPComponentInfo;
            if (selectedComponemt != null)
            {
                ComponentHelper.SetCommunicationConfig(selectedComponemt);
            }
        }

        /// <summary>
        /// Aborts the setup thread if it is still alive, stops live data and unsubscribes, then
        /// sleeps 500 ms on the calling thread, which is the UI thread for command handlers. Errors
        /// are only logged.
        /// </summary>
        private void ThreadAbort()
        {
            try
            {
                if (mQTTDeviceScanThread != null && mQTTDeviceScanThread.IsAlive)
                {
                    mQTTDeviceScanThread.Abort();
                }

                StopScanTDAPDevice();

                Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Marks the view as scanning and connecting and stops any earlier scan before starting the
        /// new thread. That thread resets and recreates the components, connects the helper to the
        /// server, waits 200 ms, connects TDAPDevice and subscribes the handler. On success live
        /// data starts; on failure a tip is shown and the settings panel opened through the
        /// dispatcher. The caller then waits 500 ms.
        /// </summary>
        private void StartScan()
        {
            try
            {
                IsScanning = true;
                IsServerConnected = null;

                ThreadAbort();

                DateTime dt = DateTime.Now;
                mQTTDeviceScanThread = new Thread(() =>
                {
                    ComponentHelper.RestComponentInfo();
                    ComponentHelper.CreateComponentInstance();
                    ComponentHelper.ConnectTDAPServer(IPAddress, Port);
                    Thread.Sleep(200);
                    this.IsServerConnected = ComponentHelper.TDAPDevice.Connect(IPAddress, Port);

                    // Subscribed whatever the connection result; StopScanTDAPDevice removes it
                    // again.
                    ComponentHelper.TDAPDevice.LiveDatasChanged += TDAPDevice_LiveDatasChanged;
                    if (this.IsServerConnected.Value)
                    {
                        ComponentHelper.TDAPDevice.StartGetLiveData();
                    }
                    else
                    {
                        IsScanning = false;
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP")
                                , LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TDAP_MQTT_SERVER_CONECTTING"));
                            IsOpenSettingsPanel = true;
                        });
                    }
                });
                // As a background thread it does not keep the process running on exit.
                mQTTDeviceScanThread.IsBackground = true;
                mQTTDeviceScanThread.Start();
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex);
            }
            Thread.Sleep(500);
        }

        /// <summary>
        /// Exceptions from processing are logged and not passed back to the event raiser.
        /// </summary>
        void TDAPDevice_LiveDatasChanged(object sender, Cal2.Device.TDAPDevice.LiveDataChangedEventArgs e)
        {
            try
            {
                OnScanTDAPDevicesInfoChanged(e.DUT.LiveData);
            }
            catch (Exception ex)
            {
                Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Ignores reports without data or serial number, and the first valid report ends the
        /// scanning state. A serial found in the database with the same UUT type reuses the stored
        /// UUT, marked as a TDAP device; otherwise a PressureSensorInfo is built from the reported
        /// fields. New devices are checked by default, and the list is only changed on the
        /// dispatcher thread.
        /// </summary>
        public void OnScanTDAPDevicesInfoChanged(TdapDeviceLiveData deviceLiveData)
        {
            if (deviceLiveData == null) return;
            TdapDUTInfo dutInfo = deviceLiveData.DUTInfo;
            if (dutInfo == null || string.IsNullOrEmpty(dutInfo.SerialNumber)) return;

            IsScanning = false;
            ScanedDevice sd = new ScanedDevice();

            Cal2.DomainModel.UUT uut = UUTDAO.GetUUTByFactoryNo(dutInfo.SerialNumber);
            // A database record of another UUT type is treated as unknown and rebuilt from the
            // scanned data.
            if (uut != null && uut.UUTTypeID.Value == uutType.UUTTypeID)
            {
                sd.UUTInfo = UUTBaseInfo.CreateInstance(uut);
                sd.UUTInfo.IsTDAPDevice = true;
                sd.UUTInfo.UUT.IsTDAPUUT = true;
                sd.UUTInfo.TdapDCInfo = deviceLiveData.DCInfo;
                sd.UUTInfo.DeviceAddress = dutInfo.DeviceAddress;
                sd.IsChecked = true;
            }
            else
            {
                PressureSensorInfo uutInfo = PressureSensorInfo.CreateInstance(_UUTConfiguration);
                uutInfo.FactoryNo = dutInfo.SerialNumber;
                uutInfo.DeviceAddress = dutInfo.DeviceAddress;
                uutInfo.TdapDCInfo = deviceLiveData.DCInfo;
                uutInfo.Manufacturer = dutInfo.Manufacturer;
                uutInfo.Model = dutInfo.Model;
                uutInfo.UUTName = dutInfo.Name;
                // The reported UnitId is parsed to a unit and stored as its text form together
                // with the lower and upper range values.
                uutInfo.Range = new PressureRange(dutInfo.Range.Lrv, dutInfo.Range.Urv, Selbera.Domain.Unit.Parse(dutInfo.Range.UnitId).ToString());
                uutInfo.Resolution = dutInfo.Resolution;
                // The reported accuracy goes into FSPercent either way; only the accuracy type
                // depends on the product's company setting.
                if (ACalProductInfo.Company == CompanyName.tortafen)
                    uutInfo.Accuracy = new PressureAccuracy { FSPercent = dutInfo.Accuracy, Type = AccuracyType.VerificationLevel };
                else
                    uutInfo.Accuracy = new PressureAccuracy { FSPercent = dutInfo.Accuracy, Type = AccuracyType.FullSpan };
                uutInfo.IsTDAPDevice = true;
                uutInfo.UUT = uutInfo.ConvertToUUT();
                sd.UUTInfo = uutInfo;
                sd.IsChecked = true;
            }

            DispatcherInvoke(() =>
            {
                // Duplicates are found by serial number, but when the report carries a device
                // address, the address test replaces the serial test; a report without an address
                // is checked by serial only.
                bool IsAdd = true;
                IsAdd = !ScanedDeviceList.Any((t) => t.UUTInfo.FactoryNo == dutInfo.SerialNumber);
                if (!string.IsNullOrEmpty(dutInfo.DeviceAddress))
                    IsAdd = !ScanedDeviceList.Any((t) => t.UUTInfo.DeviceAddress == dutInfo.DeviceAddress);
                if (IsAdd)
                {
                    ScanedDeviceList.Add(sd);
                    // Sequence numbers are reassigned over the whole list after each addition, and
                    // the count follows the list size.
                    SequencingService.SetCollectionSequence(ScanedDeviceList);
                    OnlineDeviceCount = ScanedDeviceList.Count;

                    // The reporting component is matched by name ignoring case and spaces, so "Dc
                    // 1" matches "DC1"; it is marked connected and its DUT count increases only
                    // for newly added devices.
                    if (deviceLiveData.DCInfo != null)
                    {
                        TDAPComponentInfo dcInfo = ComponentHelper.ComponentInfoList.Where((t) => t.Name.ToUpper().Replace(" ", "") == deviceLiveData.DCInfo.Name.ToUpper().Replace(" ", "")).FirstOrDefault();
                        if (dcInfo != null)
                        {
                            if (!dcInfo.ServiceConnectState) dcInfo.ServiceConnectState = true;
                            dcInfo.DUTCount++;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Does nothing when the helper or its device is missing, so it can be called when no scan
        /// is running.
        /// </summary>
        private void StopScanTDAPDevice()
        {
            if (ComponentHelper != null && ComponentHelper.TDAPDevice != null)
            {
                ComponentHelper.TDAPDevice.StopGetLiveData();
                ComponentHelper.TDAPDevice.LiveDatasChanged -= TDAPDevice_LiveDatasChanged;
            }
        }

        #endregion
    }
}
