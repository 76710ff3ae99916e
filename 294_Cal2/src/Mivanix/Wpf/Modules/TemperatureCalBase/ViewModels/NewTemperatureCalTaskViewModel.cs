/*
 * This view model builds a temperature calibration task by collecting the units under test (UUTs)
 * into Task.UUTList and exposing the commands and visibility flags its view binds to. UUTs arrive
 * from queue dialogs (QueryUUT, AddUUTTestQueue), the new-UUT editor (NewUUT) or a platform or
 * plugin search (ViewUserUUT). Every path ends in ProcessAddingUUTList or HandleNewUUT, which run
 * the same follow-up sequence: register the UUT with each calibration point, resequence the list,
 * select its first entry, auto-choose parameters only if the list was empty beforehand, refresh
 * compensating cables for cheap thermocouple tasks, then apply calibration settings and
 * cheap-metal thermocouple points. Selecting a UUT also seeds the auto-divide set-point range
 * shared with the indicator test item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("VM_Temperature_NewTemperatureCalTask")]
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        #region Property

        #region DUTInfo

        /// <summary>
        /// Backing field for SelectedUUT; the setter's side effects on AutoDivideSetPointRange run
        /// only through the property, not through writes to this field.
        /// </summary>
        private TemperatureUUTInfo _SelectedUUT;
        public TemperatureUUTInfo SelectedUUT
        {
            get { return _SelectedUUT; }
            set
            {
                // The range logic runs only when SetPropertyValue reports that the value actually
                // changed, so assigning the same UUT again leaves AutoDivideSetPointRange
                // untouched.
                if (SetPropertyValue(ref _SelectedUUT, value, () => SelectedUUT))
                {
                    if (value != null)
                    {
                        // The range is only seeded while it is unset or empty. For example,
                        // selecting a UUT measuring 0..100 sets the range to 0..100, and a later
                        // UUT measuring -50..50 leaves it at 0..100. The indicator test item's
                        // profile gets the same range so both stay in step, but only when that
                        // item exists.
                        if (AutoDivideSetPointRange == null || AutoDivideSetPointRange.IsEmpty())
                        {
                            AutoDivideSetPointRange = value.MeasureRange;
                            if (TestItemOfIndicator != null)
                                TestItemOfIndicator.AutoDividePointProfile.AutoDivideSetPointRange = value.MeasureRange;
                        }
                    }
                    else
                    {
                        // Clearing the selection resets the range to Empty, so the next non-null
                        // selection seeds it again from that UUT's MeasureRange.
                        AutoDivideSetPointRange = TemperatureRange.Empty;
                    }
                }
            }
        }

        private ObservableCollection<TemperatureUUTInfo> _UUTSelectedItems;
        public ObservableCollection<TemperatureUUTInfo> UUTSelectedItems
        {
            get
            {
                return _UUTSelectedItems;
            }
            set
            {
                SetPropertyValue(ref _UUTSelectedItems, value, () => UUTSelectedItems);
            }
        }

        /// <summary>
        /// Gates the edit, remove, clear-all and certificate-data commands: a task with at least
        /// one UUT and a current selection are all required.
        /// </summary>
        public bool CanEditUUT
        {
            get { return Task != null && Task.UUTList != null && Task.UUTList.Count > 0 && SelectedUUT != null; }
        }

        /// <summary>
        /// Gates lab-device edit and remove; it needs a non-empty UUT list as well as lab-device
        /// DUT info, so a lab device alone does not enable them.
        /// </summary>
        public bool CanEditLabDeviceDUT
        {
            get { return Task != null && Task.UUTList != null && Task.UUTList.Count > 0 && Task.LabDeviceDUTInfo != null; }
        }

        public IDelegateCommand QueryUUTCommand { get; private set; }
        public IDelegateCommand AddUUTTestQueueCommand { get; private set; }
        public IDelegateCommand NewUUTCommand { get; private set; }
        public IDelegateCommand BatchNewUUTCommand { get; private set; }
        public IDelegateCommand EditUUTCommand { get; private set; }
        public IDelegateCommand RemoveUUTCommand { get; private set; }
        public IDelegateCommand ClearAllUUTCommand { get; private set; }
        public IDelegateCommand ViewUserUUTCommand { get; private set; }
        public IDelegateCommand DoubleEditUUTCommand { get; private set; }

        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }
        public IDelegateCommand SetCompensatingCableMenuCommand { get; private set; }
        public IDelegateCommand SeletedCompensatingCableChangedCommand { get; private set; }
        public IDelegateCommand ConfigCompensatingCableCommand { get; private set; }
        public IDelegateCommand AppliedCableToSameSubTypeUUTCommand { get; private set; }
        public IDelegateCommand SetDefaultCableCommand { get; private set; }

        public IDelegateCommand QueryLabDeviceDUTCommand { get; private set; }
        public IDelegateCommand NewLabDeviceDUTCommand { get; private set; }
        public IDelegateCommand EditLabDeviceDUTCommand { get; private set; }
        public IDelegateCommand DoubleEditLabDeviceDUTCommand { get; private set; }
        public IDelegateCommand RemoveLabDeviceDUTCommand { get; private set; }

        public IDelegateCommand SetDUTCertificateDataCommand { get; private set; }
        public IDelegateCommand DoubleEditDUTCertificateSetPointDataCommand { get; private set; }

        public IDelegateCommand OpenWebCamScannerCommand { get; private set; }

        public IDelegateCommand ScanUUTCommand { get; private set; }

        /// <summary>
        /// Builds every DUT-related command and sets whether the user-UUT search is shown. Commands
        /// created with a lambda re-read CanEditUUT or CanEditLabDeviceDUT each time their
        /// CanExecute is queried rather than capturing a value once.
        /// </summary>
        void InitializeDUTCommand()
        {
            QueryUUTCommand = new DelegateCommand(QueryUUT);
            AddUUTTestQueueCommand = new DelegateCommand(AddUUTTestQueue);
            NewUUTCommand = new DelegateCommand(NewUUT);
            EditUUTCommand = new DelegateCommand(EditUUT, () => { return CanEditUUT; });
            BatchNewUUTCommand = new DelegateCommand(BatchNewUUT);
            DoubleEditUUTCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditUUT);
            RemoveUUTCommand = new DelegateCommand(RemoveUUT, () => { return CanEditUUT; });
            ClearAllUUTCommand = new DelegateCommand(ClearAllUUT, () => { return CanEditUUT; });
            ViewUserUUTCommand = new DelegateCommand(ViewUserUUT);
            UUTSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(UUTSelectionChanged);
            SetCompensatingCableMenuCommand = new DelegateCommand<UUTBaseInfo>(SetCompensatingCable);
            SeletedCompensatingCableChangedCommand = new DelegateCommand<UUTBaseInfo>(SeletedCompensatingCableChanged);
            ConfigCompensatingCableCommand = new DelegateCommand<UUTBaseInfo>(ConfigCompensatingCable);
            AppliedCableToSameSubTypeUUTCommand = new DelegateCommand<UUTBaseInfo>(AppliedCableToSameSubTypeUUT);
            SetDefaultCableCommand = new DelegateCommand<UUTBaseInfo>(SetDefaultCable);
            ShowComponentCommand = new DelegateCommand<UUTBaseInfo>(ShowComponent);

            ScanUUTCommand = new DelegateCommand(ScanUUT);

            QueryLabDeviceDUTCommand=new DelegateCommand(QueryLabDeviceDUT);
            NewLabDeviceDUTCommand=new DelegateCommand(NewLabDeviceDUT);
            EditLabDeviceDUTCommand=new DelegateCommand(EditLabDeviceDUT,()=>{return CanEditLabDeviceDUT;});
            RemoveLabDeviceDUTCommand = new DelegateCommand(RemoveLabDeviceDUT, () => { return CanEditLabDeviceDUT; });
            DoubleEditLabDeviceDUTCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditLabDeviceDUT);

            SetDUTCertificateDataCommand = new DelegateCommand(SetDUTCertificateData, () => { return CanEditUUT; });
            DoubleEditDUTCertificateSetPointDataCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditDUTCertificateSetPointData);

            OpenWebCamScannerCommand = new DelegateCommand(OpenWebCamScanner);

            // The plugin search is shown only when the plugin is enabled, its UUT search is
            // enabled, and its entry program file exists on disk.
            IsShowSearchUserUUT = UserPluginProfile.Enabled && UserPluginProfile.EnabledSerachUserUUT && File.Exists(UserPluginProfile.EntryProgram) ;

            // Running on XCal forces the search on regardless of the plugin checks, since
            // ViewUserUUT then uses the platform search instead of the plugin.
            IsShowSearchUserUUT = IsShowSearchUserUUT || IsXCal;
        }

        public string DiameterDescrption
        {
            get { return _DiameterDescrption; }
            set { SetPropertyValue(ref _DiameterDescrption, value, () => DiameterDescrption); }
        }

        private bool _IsShowRTDWireType;

        public bool IsShowRTDWireType
        {
            get { return _IsShowRTDWireType; }
            set { SetPropertyValue(ref _IsShowRTDWireType, value, () => IsShowRTDWireType); }
        }

        private bool _IsShowTCDiameter;

        private string _DiameterDescrption;

        public bool IsShowTCDiameter
        {
            get { return _IsShowTCDiameter; }
            set { SetPropertyValue(ref _IsShowTCDiameter, value, () => IsShowTCDiameter); }
        }

        public bool IsShowCommDUTLevel
        {
            get { return _IsShowCommDUTLevel; }
            set { SetPropertyValue(ref _IsShowCommDUTLevel, value, () => IsShowCommDUTLevel); }
        }

        public bool IsShowGlassLiquidThermometer
        {
            get { return _IsShowGlassLiquidThermometer; }
            set { SetPropertyValue(ref _IsShowGlassLiquidThermometer, value, () => IsShowGlassLiquidThermometer); }
        }

        public bool IsCalCheapTC
        {
            get { return _IsCalCheapTC; }
            set { SetPropertyValue(ref _IsCalCheapTC, value, () => IsCalCheapTC); }
        }

        public bool IsCalSPRT
        {
            get { return _IsCalSPRT; }
            set { SetPropertyValue(ref _IsCalSPRT, value, () => IsCalSPRT); }
        }

        public bool IsShowCalSettingsProfile
        {
            get { return _IsShowCalSettingsProfile; }
            set { SetPropertyValue(ref _IsShowCalSettingsProfile, value, () => IsShowCalSettingsProfile); }
        }

        private bool _IsShowLabDeviceRange;

        public bool IsShowLabDeviceRange
        {
            get { return _IsShowLabDeviceRange; }
            set { SetPropertyValue(ref _IsShowLabDeviceRange, value, () => IsShowLabDeviceRange); }
        }

        public bool IsShowCertificateData
        {
            get { return _IsShowCertificateData; }
            set { SetPropertyValue(ref _IsShowCertificateData, value, () => IsShowCertificateData); }
        }

        public bool IsShowRepeatabilityAndUncertaintyInfo
        {
            get { return __IsShowRepeatabilityAndUncertaintyInfo; }
            set { SetPropertyValue(ref __IsShowRepeatabilityAndUncertaintyInfo, value, () => IsShowRepeatabilityAndUncertaintyInfo); }
        }

        /// <summary>
        /// Computed on every read from the scanner provider's current instance; there is no backing
        /// field and no setter.
        /// </summary>
        public bool IsShowOpenWebCamScanner
        {
            get { return ScannerProvider.ScannerInstance.ScannerType == ScannerType.WebCamScanner; }
        }

        private bool _IsShowSearchUserUUT;

        public bool IsShowSearchUserUUT
        {
            get { return _IsShowSearchUserUUT; }
            set { SetPropertyValue(ref _IsShowSearchUserUUT, value, () => IsShowSearchUserUUT); }
        }

        /// <summary>
        /// Get  是否在xcal平台运行程序
        /// </summary>
        public bool IsXCal
        {
            // Evaluated from the installer profile on each access; InitializeDUTCommand and
            // ViewUserUUT both branch on it.
            get
            {
                return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            }
        }

        #endregion

        public bool IsShowWorkMedium
        {
            get { return _IsShowWorkMedium; }
            set { SetPropertyValue(ref _IsShowWorkMedium, value, () => IsShowWorkMedium); }
        }

        public bool IsShowWorkAreaDepth
        {
            get { return _IsShowWorkAreaDepth; }
            set { SetPropertyValue(ref _IsShowWorkAreaDepth, value, () => IsShowWorkAreaDepth); }
        }

        private string _BaseProfileInfo;
        private string _CalProcedureProfileInfo;

        public IDelegateCommand ShowComponentCommand { get; private set; }

        private bool _IsShowGlassLiquidThermometer;

        private bool _IsCalCheapTC;

        private bool _IsCalSPRT;

        private bool _IsShowCalSettingsProfile;












        
        


        private bool _IsShowWorkMedium;
        private bool _IsShowWorkAreaDepth;

        
        private Dictionary<NewTestSolution, TemperatureRange> tsDicts;
        
        private Dictionary<LabDevice, TemperatureRange> tSensorDicts;

        private Dictionary<LabDevice, TemperatureRange> thermometerDicts;


        





        private TemperatureCalibrationItemViewModel _TestItemOfIndicator;
        private TemperatureCalibrationItemViewModel _TestItemOfSwitch;
        private TemperatureCalibrationItemViewModel _TestItemOfThermalSimulation;
        private TemperatureCalibrationItemViewModel _TestItemOfThermostaticBath;
        private TemperatureCalibrationItemViewModel _TestItemOfCalibrationFurnace;
        private TemperatureCalibrationItemViewModel _TestItemOfParasiticPotential;
        private TemperatureCalibrationItemViewModel _TestItemOfChannelCollectDifference;
        private TemperatureCalibrationItemViewModel _TestItemOfTeletransmissionSignal;

        private int _SelectedTestIndex;

        private ObservableCollection<TemperatureCalibrationItemViewModel> _TestItemViewModels;
        
        private bool _IsShowTestItem;

        private bool _EnableConfigTestSolution;

        private NewTestSolution _SelectedTestSolution;

        private bool _IsOpenTaskCalSolutionMenu;

        private LabDevice _Reference;

        private LabDevice _Reference2;

        private bool _IsOpenTaskReferenceSensorContextMenu;

        private bool _IsOpenTaskReferenceSensorContextMenu2;

        private bool _EnableGetChannelTemperatureSensor;

        private ObservableCollection<Cal2.Wpf.ModuleBase.UUTType> _TemperatureUUTTypeList;

        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;

        private List<Unit> _TemperatureUnitList;

        private Cal2.Wpf.ModuleBase.UUTType _SelectedUUTType;

        private UUTConfiguration _SelectedUUTConfiguration;

        private ObservableCollection<BusinessType> _BusinessTypeList;

        private ObservableCollection<string> _CalPlaceList;

        private DateTime? _CalDateStartSelect;

        private TemperatureCalTask _Task;

        private bool _IsCalibrationMode;
        private bool _IsRunningTestProgram;
        private bool _IsCollectProgram;
        private bool _IsJJG141CalibrationStandard;

        private bool _SelectedStartCalibration;
        private bool _IsEnableStartCalibration;
        private bool _IsShowStartCalibration;
        private bool _CanModifyTask;
        private bool _CanModifySetPoint;

        private bool _IsShowBusinessType;
        private bool _IsTaskNoFinshed;
        private bool _IsShowCertificateData;
        private bool __IsShowRepeatabilityAndUncertaintyInfo;
        private bool _EnableControlTemperatureRate;
        #endregion

        #region Command

        private string _StepOne;
        private string _StepTwo;
        private string _StepThree;

        private bool _IsShortcut;

        #endregion

        #region aip method

        /// <summary>
        /// Opens the add-to-test-queue dialog filtered by the selected UUT type, passing the
        /// current IsShowAddUUTTestQueue setting through to it.
        /// </summary>
        private void QueryUUT()
        {
            int currentUUTTotalCount = Task.UUTList.Count;
            var vm = new AddUUTTestQueueViewModel(SelectedUUTType, true)
            {
                IsShowAddUUTTestQueue = this.IsShowAddUUTTestQueue
            };
            var dr = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_AddUUTTestQueueView", vm, "Cal2UINewTemperatureCalTaskView",MyViewWindow);
            // Only an explicit true result applies the selection; a cancelled (false) or closed
            // (null) dialog changes nothing.
            if (dr.HasValue && dr.Value)
            {
                ProcessAddingUUTList(vm.SelectedTodoUUTList);
            }
        }

        /// <summary>
        /// Same flow as QueryUUT but through the test-queue window; selected entries go through
        /// ProcessAddingUUTList.
        /// </summary>
        private void AddUUTTestQueue()
        {
            var vm = new UUTTestQueueWindowViewModel(SelectedUUTType);
            var dr = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_UUTTestQueueView", vm, "Cal2UINewTemperatureCalTaskView",MyViewWindow);
            if (dr.HasValue && dr.Value)
            {
                ProcessAddingUUTList(vm.SelectedTodoUUTList);
            }
        }

        /// <summary>
        /// Shared sink for UUTs picked from dialogs or created in batch. The order matters: the
        /// list must be complete and resequenced before the first entry is selected and before
        /// parameters, cables and calibration points are derived from it.
        /// </summary>
        void ProcessAddingUUTList(ObservableCollection<UUTBaseInfo> selectedTodoUUTList)
        {
            // Count before anything is added; it decides below whether this is the first batch for
            // the task.
            var addingUUTIndex = Task.UUTList.Count;
            // The loop casts every entry to TemperatureUUTInfo, so the incoming list is expected
            // to hold only temperature UUT infos.
            foreach (TemperatureUUTInfo uutInfo in selectedTodoUUTList)
            {
                uutInfo.IsCalibrating = true;
                // Duplicates are matched by UUTID and not appended a second time. They are still
                // marked as calibrating and passed to AddUUTForEachCalPoint, so re-adding an
                // existing UUT still updates its calibration points.
                var equipUUT = Task.UUTList.FirstOrDefault(t => t.UUTID == uutInfo.UUTID);
                if (equipUUT == null)
                {
                    Task.UUTList.Add(uutInfo);
                }
                AddUUTForEachCalPoint(uutInfo);
            }
            // Resequencing runs before selection so that index 0 is the first UUT in the new
            // sequence.
            SequencingService.SetCollectionSequence(Task.UUTList);
            if (Task.UUTList.Count > 0)
                SelectedUUT = Task.UUTList[0];
            // Parameters are auto-chosen only for the first batch. For example, with A already
            // listed, adding A and B leaves addingUUTIndex at 1 and skips this; on an empty task,
            // adding B gives 0 and it runs.
            if (addingUUTIndex == 0)
                AutoChooseCalParameter();

            // Compensating-cable info is refreshed only for cheap thermocouple calibration, after
            // the new UUTs are in the list.
            if (IsCalCheapTC)
                RefreshCompensatingCableInfo();

            // Calibration settings and then cheap-metal thermocouple points are applied on every
            // add, after selection and parameter choice, so they see the final list.
            SmartSetCalSettingParameter();

            SetCheapMetalTCCalibrationPoints();
        }

        private void NewUUT()
        {
            // The new UUT is preset to the temperature classification and the currently selected
            // UUT type. The editor disables type changes, so the UUT cannot leave the type this
            // task is filtered by.
            Cal2.DomainModel.UUT newUUT = new Cal2.DomainModel.UUT();
            newUUT.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            newUUT.CurrentUUTType = SelectedUUTType;
            EditUUTViewModel uutViewModel = new EditUUTViewModel(newUUT, HandleNewUUT,SelectedUUTConfiguration,false);
            uutViewModel.Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT");
            uutViewModel.IsEnableEditUUTType = false;

            uutViewModel.IsShowOnlyAddBtn = true;
            
            uutViewModel.IsShowEditBatchButton = true;
            var dr = _uiVisualizer.ShowDialog("EditUUTView", uutViewModel, MyViewWindow);
            if (dr.HasValue && dr.Value)
            {
                // Batch mode converts each created UUT to a UUTBaseInfo and hands the whole set to
                // ProcessAddingUUTList in one call, so the follow-up steps run once rather than
                // per UUT.
                if (uutViewModel.IsBatchMode && uutViewModel.BatchUUTList != null)
                {
                    ObservableCollection<UUTBaseInfo> currTodoUUTList = new ObservableCollection<UUTBaseInfo>();

                    foreach (Cal2.DomainModel.UUT uut in uutViewModel.BatchUUTList)
                    {
                        UUTBaseInfo uutInfo = UUTBaseInfo.CreateInstance(uut);
                        // An empty UUTID gets a fresh id, so the UUTID duplicate check in
                        // ProcessAddingUUTList does not treat new UUTs without ids as one UUT.
                        if (string.IsNullOrEmpty(uutInfo.UUTID))
                            uutInfo.UUTID = Cal2Guid.NewGuid();
                        currTodoUUTList.Add(uutInfo);
                    }
                    ProcessAddingUUTList(currTodoUUTList);
                }
                else
                {
                    // A single UUT goes through HandleNewUUT, which appends it without a UUTID
                    // duplicate check.
                    HandleNewUUT(uutViewModel.UUT);
                }
            }
        }

        /// <summary>
        /// Searches for UUTs outside this task. On XCal it uses the platform search dialog;
        /// otherwise it uses the user plugin and acts on the function code in the plugin's
        /// response.
        /// </summary>
        void ViewUserUUT()
        {
            if (IsXCal)
            {

                var vm = new PlatformUUTSearch.ViewModels.PlatformSearchUUTViewModel(SelectedUUTType, false);
                var dr = _uiVisualizer.ShowDialog("Cal2UI_UUT_PlatformSearchUUTView", vm, MyViewWindow);

                TestProgramHelper typeHelper  =new TestProgramHelper()
                {
                    ParentViewKey = "Module_UUT",
                };

                // Only a non-empty StartTaskUUTs list is passed on, together with its own count as
                // the second argument.
                if (vm.StartTaskUUTs != null && vm.StartTaskUUTs.Count > 0)
                {     
                    HandleNewUUT(vm.StartTaskUUTs, vm.StartTaskUUTs.Count);
                }
            }
            else
            {
                // The plugin search is scoped to the selected UUT type; a null response means
                // nothing is done.
                UUTResponseMsg uutResponseMessage = UserPluginHelper.SearchUUT(SelectedUUTType.UUTTypeID);
                if (uutResponseMessage != null)
                {
                    // Function codes are compared in upper case, so casing in the response does
                    // not matter. Both calibration codes add the returned UUTs to the task, with
                    // the current list count as the second argument.
                    if (uutResponseMessage.FuncCode.ToUpper().Equals("CALIBRATION") || uutResponseMessage.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
                    {
                        // The response is saved under the logged-in user before being added when
                        // auto-save is enabled, and always for SAVEUUT_CALIBRATION; the final
                        // false argument differs from the true passed for the plain SAVEUUT code
                        // below.
                        if (UserPluginProfile.EnabledAutoSaveUUT || uutResponseMessage.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
                            SearchUUTHelper.SaveUUT(uutResponseMessage, GlobalParam.Instance.LoginUser.NewUserID, false);
                        HandleNewUUT(uutResponseMessage.UUTList, Task.UUTList.Count);
                    }
                    else if (uutResponseMessage.FuncCode.ToUpper().Equals("TASK_DOWNLOAD"))
                    {
                        // A downloaded task is handled only when the first returned UUT has class
                        // id 200; a missing id counts as 0 through GetValueOrDefault, and any
                        // other value does nothing. Reading index 0 expects the response to carry
                        // at least one UUT.
                        if (uutResponseMessage.UUTList[0].UUTClassID.GetValueOrDefault() == 200)
                        {
                            // The list count is taken before the dialog opens, so the UUTs
                            // confirmed there are passed with the count the task had at that
                            // point.
                            int currentUUTTotalCount = Task.UUTList.Count;
                            var addUUTViewModel = new AddTemperatureUUTViewModel(uutResponseMessage.UUTList, uutResponseMessage.UniqueNoList, false);
                            var dr = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_UUT_AddTemperatureUUTView", addUUTViewModel, "Cal2UINewTemperatureCalTaskView");
                            if (dr.HasValue && dr.Value)
                            {
                                // Like the other dialogs, only an explicit true result adds the
                                // UUTs confirmed in the temperature UUT dialog.
                                HandleNewUUT(addUUTViewModel.UUTList, currentUUTTotalCount);
                            }
                        }
                    }
                    else
                    {
                        // ADDTOCALLIST and SAVEUUT only store the response through
                        // SearchUUTHelper; they do not change the task's UUT list. Other codes are
                        // ignored.
                        if (uutResponseMessage.FuncCode.ToUpper().Equals("ADDTOCALLIST"))
                            SearchUUTHelper.AddToCalList(uutResponseMessage, GlobalParam.Instance.LoginUser.NewUserID, true);
                        else if (uutResponseMessage.FuncCode.ToUpper().Equals("SAVEUUT"))
                            SearchUUTHelper.SaveUUT(uutResponseMessage, GlobalParam.Instance.LoginUser.NewUserID, true);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one UUT created in the editor. It runs the same follow-up sequence as
        /// ProcessAddingUUTList, but for a single item.
        /// </summary>
        private void HandleNewUUT(Cal2.DomainModel.UUT uut)
        {
            int currentUUTTotalCount = Task.UUTList.Count;
            // The domain UUT is wrapped as a TemperatureUUTInfo and flagged as calibrating before
            // it joins the task.
            TemperatureUUTInfo uutInfo = UUTBaseInfo.CreateInstance(uut) as TemperatureUUTInfo;
            uutInfo.IsCalibrating = true;
            // Unlike ProcessAddingUUTList, no UUTID lookup happens here, so the UUT is always
            // appended.
            Task.UUTList.Add(uutInfo);
            AddUUTForEachCalPoint(uutInfo);
            SequencingService.SetCollectionSequence(Task.UUTList);
            if (Task.UUTList.Count > 0)
                SelectedUUT = Task.UUTList[0];
            // Auto-choosing calibration parameters happens only when this UUT is the first in the
            // task, using the count taken before the add.
            if (currentUUTTotalCount == 0)
                AutoChooseCalParameter();
            if (IsCalCheapTC)
                RefreshCompensatingCableInfo();

            SmartSetCalSettingParameter();

            SetCheapMetalTCCalibrationPoints();
        }

        #endregion

    }
}
