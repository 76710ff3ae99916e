/*
 * Manages the list of calibrators saved on this workstation and sets up the import view for
 * whichever calibrator the user picks. The constructor builds the calibrator-type list from the
 * installed instrument classifications and loads the saved calibrators. Scanning, deleting and
 * editing a connection each change that list and write it back through CalibratorConfigSaveHelper
 * straight away. Selecting a calibrator first passes a communication check dialog;
 * SetCurrentCalibrator then resets the panel flags and creates the model-specific import view
 * models. The public Edit* methods open edit dialogs and return true only when the dialog is
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows;
using Cal2.Wpf.ModuleBase.Installer;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels
{
    /// <summary>
    /// Exported under a string key so the module framework can find this view model by that key.
    /// </summary>
    [ExportViewModel("Cal2ModuleCalibratorTaskManagementViewModel")]
    public class CalibratorTaskManagementViewModel : ModuleViewModel
    {

        #region Init

        /// <summary>
        /// Wires each command to its private handler. It then fills the lists the view shows before
        /// any module initialization runs.
        /// </summary>
        public CalibratorTaskManagementViewModel()
        {
            ScanCalibratorCommand = new DelegateCommand(ScanCalibrator);
            HelperCommand = new DelegateCommand(Helper);
            SelectCalibrationCommand = new DelegateCommand<ScanedCalibrators>(SelectCalibration);
            BackCalibratorListCommand = new DelegateCommand(BackCalibratorList);
            DeleteCalibratorCommand = new DelegateCommand<ScanedCalibrators>(DeleteCalibrator);
            EditCalibratorCommunicationCommand = new DelegateCommand<ScanedCalibrators>(EditCalibratorCommunication);
            OpenProductDetailCommand = new DelegateCommand<string>(OpenProductDetail);


            // Only calibrator families whose instrument classification is installed are offered.
            // IsShowProcess is also true when pressure or temperature is present, so a
            // pressure-only install lists both pressure and process types.
            List<CalibratorType> calTypes = new List<CalibratorType>();
            if (IsShowPressure)
                calTypes.AddRange(CalibratorType.GetPressureCalibratorTypes());
            if (IsShowTemperature)
                calTypes.AddRange(CalibratorType.GetTemperatureCalibratorTypes());
            if (IsShowProcess)
                calTypes.AddRange(CalibratorType.GetProcessCalibratorTypes());

            CalibratorModels = new ObservableCollection<CalibratorType>(calTypes);
            // Restores the calibrators saved by earlier scans, deletes and edits. The scan handler
            // copes with this being null by creating an empty collection.
            Calibrators = CalibratorConfigSaveHelper.LoadCalibratorList();
            // Gives the import area an empty base view model until a calibrator is selected and
            // SetCurrentCalibrator replaces it.
            MyselectView = new TaskImportBaseViewModel();

            var tempClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            // Both temperature download panels are shown only when the temperature classification
            // exists and lists at least one UUT type. This overrides the field defaults, so the
            // sensor panel's default of true does not decide its state. SetCurrentCalibrator later
            // sets both flags to false.
            this.IsShowDownloadTemperatureSensorPanel = this.IsShowDownloadTemperatureTaskPanel = tempClassification != null && tempClassification.UUTTypeList != null && tempClassification.UUTTypeList.Count > 0;
        }



        public override void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            // The base initialization runs first so module state is ready before installer profile
            // settings are applied.
            base.Initialize(app, moduleInfo);

            IsHideInstrumentTypes = ACalInstallerProfile.Current.IsHideCalibratorTaskInstrumentTypes;
        }
        #endregion

        #region UI


        /// <summary>
        /// Filled by MEF import after construction. Every dialog this class opens goes through it,
        /// so it must not be used from the constructor.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Backing list of known calibrators. Entries are matched by SerialNumber, not by
        /// reference, when they are scanned, deleted or edited.
        /// </summary>
        private ObservableCollection<ScanedCalibrators> _Calibrators;
        public ObservableCollection<ScanedCalibrators> Calibrators
        {
            get
            {
                return _Calibrators;
            }
            set
            {
                SetPropertyValue(ref _Calibrators, value, () => Calibrators);
            }
        }

        private string _SoftwarePicture = GlobalParam.ACalLogoPath;
        public string SoftwarePicture
        {
            get
            {
                return _SoftwarePicture;
            }
            set
            {
                SetPropertyValue(ref _SoftwarePicture, value, "SoftwarePicture");
            }
        }

        /// <summary>
        /// The three IsShow flags are computed on every read and raise no change notification. The
        /// constructor reads them only once to build CalibratorModels.
        /// </summary>
        public bool IsShowPressure
        {
            get
            {
                return UUTTypeHelper.IsContainClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            }
        }
        public bool IsShowTemperature
        {
            get
            {
                return UUTTypeHelper.IsContainClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            }
        }
        /// <summary>
        /// True when pressure, temperature or a process classification is installed. For example, a
        /// temperature-only install still shows process calibrator types.
        /// </summary>
        public bool IsShowProcess
        {
            get
            {
                return UUTTypeHelper.IsContainClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS) || UUTTypeHelper.IsContainClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS) || UUTTypeHelper.IsContainProcessClassification();
            }
        }

        private bool _IsOpenHelpPanel = false;
        public bool IsOpenHelpPanel
        {
            get
            {
                return _IsOpenHelpPanel;
            }
            set
            {
                SetPropertyValue(ref _IsOpenHelpPanel, value, () => IsOpenHelpPanel);
            }
        }

        private ObservableCollection<CalibratorType> _CalibratorModels;
        public ObservableCollection<CalibratorType> CalibratorModels
        {
            get
            {
                return _CalibratorModels;
            }
            set
            {
                SetPropertyValue(ref _CalibratorModels, value, () => CalibratorModels);
            }
        }

        public IDelegateCommand ScanCalibratorCommand { private set; get; }
        public IDelegateCommand HelperCommand { private set; get; }
        public IDelegateCommand SelectCalibrationCommand { private set; get; }
        public IDelegateCommand BackCalibratorListCommand { private set; get; }
        public IDelegateCommand DeleteCalibratorCommand { private set; get; }
        public IDelegateCommand EditCalibratorCommunicationCommand { private set; get; }
        public IDelegateCommand OpenProductDetailCommand { private set; get; }

        /// <summary>
        /// Opens the scan dialog. If the dialog is confirmed, every checked device is merged into
        /// the list by serial number and the result is saved.
        /// </summary>
        private void ScanCalibrator()
        {
            ScanCalibratorViewModel vm = new ScanCalibratorViewModel(false);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_TaskManagement_ScanCalibratorView", vm);
            // The dialog can return null. This call, like the other dialog calls in this class,
            // checks HasValue before reading Value.
            if (result.HasValue && result.Value)
            {
                if (Calibrators == null)
                    Calibrators = new ObservableCollection<ScanedCalibrators>();

                foreach (ScanedCalibrators device in vm.ScanedDeviceList)
                {
                    if (!device.IsChecked)
                        continue;

                    // Matches on serial number, so a rescanned device replaces its old entry in
                    // place and keeps its position. Example: the list holds serial numbers A and
                    // B, and the scan returns a checked B and a checked C. The result is A, the
                    // new B, C.
                    int index = Calibrators.ToList().FindIndex(d => d.SerialNumber == device.SerialNumber);
                    if (index == -1)
                    {
                        Calibrators.Add(device);
                    }
                    else
                    {
                        Calibrators[index] = device;
                    }
                }
                // An explicit notification is raised because adding items or replacing them by
                // index does not replace the collection reference.
                RaisePropertyChanged(() => Calibrators);
                // The list is saved after every confirmed scan, even when nothing was checked.
                CalibratorConfigSaveHelper.SaveCalibratorList(Calibrators);
            }
        }

        private void Helper()
        {
            IsOpenHelpPanel = !IsOpenHelpPanel;
        }

        /// <summary>
        /// Opens a product page in the shell's default handler. Empty or null input does nothing.
        /// </summary>
        private void OpenProductDetail(string detailUrl)
        {
            try
            {
                if (string.IsNullOrEmpty(detailUrl))
                    return;

                // UseShellExecute is set explicitly so the shell resolves the string, for example
                // to a browser. Otherwise the string would be started as an executable.
                Process.Start(new ProcessStartInfo(detailUrl)
                {
                    UseShellExecute = true
                });
            }
            catch
            {
                try
                {
                    // If the first attempt throws, the plain string overload is tried. Any error
                    // it raises is only written to debug output, so the user sees nothing on
                    // failure.
                    Process.Start(detailUrl);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// 选择校准器，设置连接
        /// </summary>
        /// <param name="calibrator"></param>
        private void SelectCalibration(ScanedCalibrators calibrator)
        {
            // A calibrator is skipped if its model is unknown or it has no communication
            // configuration. Neither the verify dialog nor the import view models could work
            // without both.
            if (calibrator == null || calibrator.CalibratorModel.IsUnknown() || calibrator.CommConfig == null)
                return;

            var vm = new VerifyCalibratorCommunicationViewModel(calibrator);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Settings_TaskManagement_VerifyCalibratorCommunicationView", vm);
            // A cancelled or closed verify dialog leaves the current selection and panels
            // unchanged.
            if (!result.HasValue || !result.Value)
            {
                return;
            }

            SetCurrentCalibrator(calibrator);
        }

        /// <summary>
        /// 返回列表
        /// </summary>
        private void BackCalibratorList()
        {
            // Only the selection is cleared. MyselectView, ReceiveReferenceVM and the panel flags
            // keep the values from the last selection until the next SetCurrentCalibrator.
            CalibratorDevice = null;
        }

        /// <summary>
        /// 删除校准器
        /// </summary>
        /// <param name="calibrator"></param>
        private void DeleteCalibrator(ScanedCalibrators calibrator)
        {
            // A null calibrator, or a list that was never loaded, is ignored without asking the
            // user.
            if (calibrator != null && Calibrators != null)
            {
                // The question box defaults to No, so only an explicit Yes deletes.
                MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                    LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE"), MessageBoxResult.No);
                if (result == MessageBoxResult.Yes)
                {
                    // The item is looked up by serial number, so a copy of the entry with the same
                    // serial number still removes the stored one. The removal is saved right away.
                    ScanedCalibrators remove = Calibrators.FirstOrDefault(c => c.SerialNumber == calibrator.SerialNumber);
                    if (remove != null)
                    {
                        Calibrators.Remove(remove);
                        RaisePropertyChanged(() => Calibrators);
                        CalibratorConfigSaveHelper.SaveCalibratorList(Calibrators);
                    }
                }
            }
        }

        /// <summary>
        /// 编辑校准器连接配置
        /// </summary>
        /// <param name="calibrator"></param>
        private void EditCalibratorCommunication(ScanedCalibrators calibrator)
        {
            // The dialog edits the passed calibrator. On success the saved list is reloaded, the
            // entry with the same serial number is replaced by a clone of the edited object, and
            // the result is saved.
            var vm = new ConfigCalibratorCommunicationViewModel(calibrator);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Settings_TaskManagement_ConfigCalibratorCommunicationView", vm);
            if (result.HasValue && result.Value)
            {
                // The list is reloaded from storage rather than edited in memory. The stored entry
                // is swapped for a clone, so the saved list does not share the instance the view
                // is bound to.
                var calibrators = CalibratorConfigSaveHelper.LoadCalibratorList();
                if (calibrators != null)
                {
                    ScanedCalibrators item = calibrators.FirstOrDefault(c => c.SerialNumber == calibrator.SerialNumber);
                    // If no saved entry has this serial number, nothing is written and the
                    // in-memory list stays as it was.
                    if (item != null)
                    {
                        var index = calibrators.IndexOf(item);
                        if (index >= 0)
                        {
                            calibrators[index] = calibrator.Clone<ScanedCalibrators>();
                        }
                        CalibratorConfigSaveHelper.SaveCalibratorList(calibrators);
                        // The whole collection is replaced with the reloaded one, so any item
                        // references held by the view from the old list are dropped.
                        Calibrators = calibrators;
                        RaisePropertyChanged(() => Calibrators);
                    }
                }
            }
        }

        /// <summary>
        /// The selected calibrator, or null while the list is shown. SetCurrentCalibrator sets it
        /// and BackCalibratorList clears it.
        /// </summary>
        private ScanedCalibrators _CalibratorDevice;
        public ScanedCalibrators CalibratorDevice
        {
            set
            {
                SetPropertyValue(ref _CalibratorDevice, value, "CalibratorDevice");
            }
            get
            {
                return _CalibratorDevice;
            }
        }


        /// <summary>
        /// The import view model for record queries, chosen by calibrator model in
        /// SetCurrentCalibrator.
        /// </summary>
        private TaskImportBaseViewModel _myselectView;
        public TaskImportBaseViewModel MyselectView
        {
            set
            {
                SetPropertyValue(ref _myselectView, value, "MyselectView");
            }
            get
            {
                return _myselectView;
            }
        }

        private TaskImportBaseViewModel _ReceiveDUTVM;
        public TaskImportBaseViewModel ReceiveDUTVM
        {
            set
            {
                SetPropertyValue(ref _ReceiveDUTVM, value, () => ReceiveDUTVM);
            }
            get
            {
                return _ReceiveDUTVM;
            }
        }

        /// <summary>
        /// Created only for ATC, PCB, RTC and UTC models that support SetUUTError, using the
        /// Reference query type.
        /// </summary>
        private TaskImportBaseViewModel _ReceiveReferenceVM;
        public TaskImportBaseViewModel ReceiveReferenceVM
        {
            set
            {
                SetPropertyValue(ref _ReceiveReferenceVM, value, () => ReceiveReferenceVM);
            }
            get
            {
                return _ReceiveReferenceVM;
            }
        }

        /// <summary>
        /// Set only when an ATC is selected, from the device's firmware version string. Other
        /// models leave the previous value in place.
        /// </summary>
        private bool _IsDeviceVersionTooLow = false;
        public bool IsDeviceVersionTooLow
        {
            set
            {
                SetPropertyValue(ref _IsDeviceVersionTooLow, value, () => IsDeviceVersionTooLow);
            }
            get
            {
                return _IsDeviceVersionTooLow;
            }
        }

        private bool _IsShowDownloadTemperatureTaskPanel = false;
        public bool IsShowDownloadTemperatureTaskPanel
        {
            get
            {
                return _IsShowDownloadTemperatureTaskPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowDownloadTemperatureTaskPanel, value, () => IsShowDownloadTemperatureTaskPanel);
            }
        }

        private bool _IsShowDownloadTemperatureSensorPanel = true;
        public bool IsShowDownloadTemperatureSensorPanel
        {
            get
            {
                return _IsShowDownloadTemperatureSensorPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowDownloadTemperatureSensorPanel, value, () => IsShowDownloadTemperatureSensorPanel);
            }
        }

        private bool _IsShowDownloadDUTPanel = true;
        public bool IsShowDownloadDUTPanel
        {
            get
            {
                return _IsShowDownloadDUTPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowDownloadDUTPanel, value, () => IsShowDownloadDUTPanel);
            }
        }

        private bool _IsShowDownloadCalRecordPanel = true;
        /// <summary>
        /// The global IsShowCalDataCalibratorButton switch takes priority. When it is off the
        /// getter returns false whatever was stored, so setting true has no visible effect.
        /// </summary>
        public bool IsShowDownloadCalRecordPanel
        {
            get
            {
                // 是否可以显示
                if (!GlobalParam.Instance.IsShowCalDataCalibratorButton)
                    return false;

                return _IsShowDownloadCalRecordPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowDownloadCalRecordPanel, value, () => IsShowDownloadCalRecordPanel);
            }
        }

        private bool _IsShowReceiveDUTPanel = false;
        public bool IsShowReceiveDUTPanel
        {
            get
            {
                return _IsShowReceiveDUTPanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowReceiveDUTPanel, value, () => IsShowReceiveDUTPanel);
            }
        }

        private bool _IsShowReceiveReferencePanel = false;
        public bool IsShowReceiveReferencePanel
        {
            get
            {
                return _IsShowReceiveReferencePanel;
            }
            set
            {
                SetPropertyValue(ref _IsShowReceiveReferencePanel, value, () => IsShowReceiveReferencePanel);
            }
        }

        /// <summary>
        /// Opens the UUT edit dialog for the given UUT. Returns true only if the dialog returned
        /// true; false or null gives false.
        /// </summary>
        public bool EditUUT(Cal2.DomainModel.UUT uut)
        {
            Wpf.Modules.UUT.ViewModels.EditUUTViewModel vm = new Modules.UUT.ViewModels.EditUUTViewModel(uut);
            vm.Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT");

            bool? isSuccess = _uiVisualizer.ShowDialog("EditUUTView", vm);
            return isSuccess.HasValue && isSuccess.Value;
        }

        /// <summary>
        /// tmp must be a DataProgramViewModelBase. The record is loaded into it and shown through
        /// ModuleManager, and the view model is disposed once the dialog closes.
        /// </summary>
        public bool EditRecord(CalibrationRecord record, object tmp)
        {
            Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase vm = tmp as Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase;
            // A record whose result is already Pass or UnPass has its select-item editing turned
            // off before the record is loaded into the view model.
            if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                vm.IsEnableEditSelectItem = false;

            vm.CreateByCalibrationRecord(record);

            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, vm.View, vm);

            // Dispose runs after ShowView returns, so the view model is not used after the dialog
            // closes. Callers must not reuse the object passed as tmp.
            vm.Dispose();
            vm = null;
            return result.HasValue && result.Value;
        }

        /// <summary>
        /// Opens the temperature task editor in edit mode for an existing task and reports whether
        /// the user confirmed.
        /// </summary>
        public bool EditTestTask(TemperatureCalTask task)
        {
            TemperatureCalBase.ViewModels.NewTemperatureCalTaskViewModel vm = new TemperatureCalBase.ViewModels.NewTemperatureCalTaskViewModel(task, isEdit: true);
            bool? isSuccess = ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UINewTemperatureCalTaskView", vm);
            return isSuccess.HasValue && isSuccess.Value;
        }

        /// <summary>
        /// Opens the lab device dialog on the given device and returns true only if it was
        /// confirmed.
        /// </summary>
        public bool EditLabDevice(LabDevice labDevice)
        {
            LabDevices.ViewModels.NewLabDeviceViewModelV2 vm = new LabDevices.ViewModels.NewLabDeviceViewModelV2(labDevice);
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", vm);
            return result.HasValue && result.Value;
        }

        /// <summary>
        /// Called only after the verify dialog succeeds. It resets the tab, stores the device, and
        /// builds the import view models for its model ID.
        /// </summary>
        private void SetCurrentCalibrator(ScanedCalibrators device)
        {
            // The tab is reset to the first one so a new calibrator never opens on a tab from the
            // previous one.
            this.SelectedTabItem = 0;

            CalibratorDevice = device;

            // The reference panel depends on the SetUUTError capability. The branches below read
            // this flag to decide whether to create ReceiveReferenceVM.
            IsShowReceiveReferencePanel = CalibratorDevice.CalibratorModel.HasCapabilities(CalibratorCapabilities.SetUUTError);

            // All download and receive-DUT panels are hidden for every selected calibrator. This
            // includes the temperature panels enabled in the constructor and the stored
            // calibration record flag.
            IsShowReceiveDUTPanel = IsShowDownloadDUTPanel = IsShowDownloadCalRecordPanel = IsShowDownloadTemperatureTaskPanel = IsShowDownloadTemperatureSensorPanel = false;
            int modelID = CalibratorDevice.CalibratorModelID;
            // The ID is compared with the known CalibratorType IDs in order; the first match picks
            // the import view model. Several models share one branch, such as APC2 gas and liquid,
            // or the three HPC variants.
            if (modelID == CalibratorType.APC.ID)
            {
                MyselectView = new Calibrator.ViewModels.TaskImportAssistant.APCTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings);
            }
            else if (modelID == CalibratorType.APC2Gas.ID || modelID == CalibratorType.APC2Liquid.ID)
            {
                // The APC2, DPC2 and HPC types also take the device folder name or device ID, plus
                // a false flag, along with the communication settings.
                MyselectView = new Calibrator.ViewModels.APC2TaskImportAssistant.APC2TaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, CalibratorDevice.DeviceFolderName, false);
            }
            else if (modelID == CalibratorType.HPC.ID || modelID == CalibratorType.HPC_A.ID || modelID == CalibratorType.HPC_A_E.ID)
            {
                MyselectView = new Calibrator.ViewModels.HPCTaskImportAssistant.HPCTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, CalibratorDevice.CommInstance.DeviceID, false);
            }
            else if (modelID == CalibratorType.DPC.ID)
            {
                MyselectView = new Calibrator.ViewModels.DPCTaskImportAssistant.DPCTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings);
            }
            else if (modelID == CalibratorType.DPC2.ID)
            {
                MyselectView = new Calibrator.ViewModels.DPC2TaskImportAssistant.DPC2TaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, CalibratorDevice.DeviceFolderName, false);
            }
            else if (modelID == CalibratorType.DPC2_EX.ID)
            {
                MyselectView = new Calibrator.ViewModels.DPCEXTaskImportAssistant.DPCEXTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, false);
            }
            else if (modelID == CalibratorType.ATC.ID)
            {
                // The version check runs before the ATC import view model is built, so the view
                // can show the too-low state for this device.
                IsDeviceVersionTooLow = Calibrator.ViewModels.ATCTaskImportAssistant.ATCTaskImportViewModel.IsVersionTooLow(CalibratorDevice.DeviceVersion);

                // ATC and PCB use the Record query type for the main import view and the Reference
                // type for the second one.
                this.MyselectView = new Calibrator.ViewModels.ATCTaskImportAssistant.ATCTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, Calibrator.ViewModels.ATCTaskImportAssistant.ATCQueryType.Record);
                if (IsShowReceiveReferencePanel)
                    this.ReceiveReferenceVM = new Calibrator.ViewModels.ATCTaskImportAssistant.ATCTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, Calibrator.ViewModels.ATCTaskImportAssistant.ATCQueryType.Reference);
            }
            else if (modelID == CalibratorType.TAU.ID)
            {
                this.MyselectView = new Calibrator.ViewModels.TAUTaskImportAssistant.TAUTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings);
            }
            else if (modelID == CalibratorType.PCB.ID)
            {
                MyselectView = new Calibrator.ViewModels.PCBTaskImportAssistant.PCBTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, Calibrator.ViewModels.PCBTaskImportAssistant.PCBQueryType.Record);
                if (IsShowReceiveReferencePanel)
                    this.ReceiveReferenceVM = new Calibrator.ViewModels.PCBTaskImportAssistant.PCBTaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, Calibrator.ViewModels.PCBTaskImportAssistant.PCBQueryType.Reference);
            }
            else if (modelID == CalibratorType.RTC.ID)
            {
                // RTC and UTC use the same ATC2 import view model. They differ only in the boolean
                // argument: false for RTC and true for UTC.
                MyselectView = new Calibrator.ViewModels.ATC2TaskImportAssistant.ATC2TaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, false, Calibrator.ViewModels.ATC2TaskImportAssistant.ATC2QueryType.Record);
                if (IsShowReceiveReferencePanel)
                    this.ReceiveReferenceVM = new Calibrator.ViewModels.ATC2TaskImportAssistant.ATC2TaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, false, Calibrator.ViewModels.ATC2TaskImportAssistant.ATC2QueryType.Reference);
            }
            else if (modelID == CalibratorType.UTC.ID)
            {
                MyselectView = new Calibrator.ViewModels.ATC2TaskImportAssistant.ATC2TaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, true, Calibrator.ViewModels.ATC2TaskImportAssistant.ATC2QueryType.Record);
                if (IsShowReceiveReferencePanel)
                    this.ReceiveReferenceVM = new Calibrator.ViewModels.ATC2TaskImportAssistant.ATC2TaskImportViewModel(CalibratorDevice.CommInstance.CommSettings, true, Calibrator.ViewModels.ATC2TaskImportAssistant.ATC2QueryType.Reference);
            }
            else
            {
                // Any model ID not handled above gets an empty base import view model, so
                // MyselectView is never left pointing at the previous calibrator.
                this.MyselectView = new TaskImportBaseViewModel();
            }
        }

        /// <summary>
        /// The Send*VM properties are not assigned anywhere in this class; they only raise change
        /// notifications when set.
        /// </summary>
        private CalibratorBase.SendDUTToCalibratorViewModel _SendDUTVM;
        public CalibratorBase.SendDUTToCalibratorViewModel SendDUTVM
        {
            get
            {
                return _SendDUTVM;
            }
            set
            {
                SetPropertyValue(ref _SendDUTVM, value, () => SendDUTVM);
            }
        }

        private CalibratorBase.SendTestTaskToCalibratorViewModel _SendTestTaskVM;
        public CalibratorBase.SendTestTaskToCalibratorViewModel SendTestTaskVM
        {
            get
            {
                return _SendTestTaskVM;
            }
            set
            {
                SetPropertyValue(ref _SendTestTaskVM, value, () => SendTestTaskVM);
            }
        }

        private CalibratorBase.SendLabDeviceToCalibratorViewModel _SendLabDeviceVM;
        public CalibratorBase.SendLabDeviceToCalibratorViewModel SendLabDeviceVM
        {
            get
            {
                return _SendLabDeviceVM;
            }
            set
            {
                SetPropertyValue(ref _SendLabDeviceVM, value, () => SendLabDeviceVM);
            }
        }

        private CalibratorBase.SendRecordToCalibratorViewModel _SendRecordVM;
        public CalibratorBase.SendRecordToCalibratorViewModel SendRecordVM
        {
            get
            {
                return _SendRecordVM;
            }
            set
            {
                SetPropertyValue(ref _SendRecordVM, value, () => SendRecordVM);
            }
        }

        /// <summary>
        /// Index of the selected tab, bound to the view. SetCurrentCalibrator resets it to 0 each
        /// time a calibrator is selected.
        /// </summary>
        private int _SelectedTabItem = 0;
        public int SelectedTabItem
        {
            get
            {
                return _SelectedTabItem;
            }
            set
            {
                SetPropertyValue(ref _SelectedTabItem, value, () => SelectedTabItem);
            }
        }
        #endregion
    }
}
