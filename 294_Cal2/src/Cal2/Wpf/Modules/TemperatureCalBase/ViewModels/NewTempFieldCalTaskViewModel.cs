/*
 * Backs the dialog that creates or edits a temperature-field calibration task. The constructor
 * loads the lookup lists, then either seeds defaults for a new task or restores selections from a
 * saved one. Selection setters cascade: choosing a UUT type reloads its configurations and picks
 * one, and choosing a configuration derives the task's business type. The shared Task object is
 * changed in place throughout, and SaveData copies the current selections onto it before
 * persisting. OK and StartCalibration both save and close, and they differ only in the
 * SelectedStartCalibration flag they leave behind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.SpaceModel;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("VM_Cal2UI_SpaceTemperatureField_NewCaltask")]
    public partial class NewTempFieldCalTaskViewModel : ViewModel
    {

        #region Command

        /// <summary>
        /// Computed in the constructor as: the user holds the test-queue authority, calibration
        /// functions are shown, and the product is not limited to task management. QueryUUT passes
        /// it on to the dialog it opens.
        /// </summary>
        private bool _IsShowAddUUTTestQueue = true;
        public bool IsShowAddUUTTestQueue
        {
            get
            {
                return _IsShowAddUUTTestQueue;
            }

            set
            {
                SetPropertyValue(ref _IsShowAddUUTTestQueue, value, "IsShowAddUUTTestQueue");
            }
        }

        /// <summary>
        /// Set once in the constructor from IsNew after the task is assigned, so a task that
        /// already has a TaskID gets the edit title.
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand StartCalibrationCommand { get; private set; }
        public IDelegateCommand UUTTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        /// <summary>
        /// Gates both OKCommand and StartCalibrationCommand. Saving needs a DUT, a field model, a
        /// test solution, at least one probe solution and at least one point, and every point must
        /// collect temperature, humidity or both. For example, two points where one collects
        /// neither block saving. While CanModifyTask is false this is always false.
        /// </summary>
        public bool IsCanSave
        {
            get
            {
                if (Task == null || Task.DUTInfo == null) return false;
                else if (SelectedFieldModel == null || SelectedTestSolution == null || SelectedTempFieldProbeSolutions == null || SelectedTempFieldProbeSolutions.Count == 0) return false;
                else if (Task.CalProfile == null || Task.CalProfile.Points == null || Task.CalProfile.Points.Count == 0 || !Task.CalProfile.Points.All(t => (t as TempFieldCalibrationPointInfo).IsCollectHumidityData || (t as TempFieldCalibrationPointInfo).IsCollectTemperatureData)) return false;
                else if (!CanModifyTask) return false;
                else return true;
            }
        }

        /// <summary>
        /// Taken from the global profile display settings at the end of the constructor.
        /// </summary>
        private bool _IsShowCalPlace = true;
        public bool IsShowCalPlace
        {
            get { return _IsShowCalPlace; }
            set { SetPropertyValue(ref _IsShowCalPlace, value, () => IsShowCalPlace); }
        }
        #endregion

        #region Property
        private ObservableCollection<UUTType> _TemperatureUUTTypeList;
        public ObservableCollection<UUTType> TemperatureUUTTypeList
        {
            get
            {
                return _TemperatureUUTTypeList;
            }

            set
            {
                SetPropertyValue(ref _TemperatureUUTTypeList, value, "TemperatureUUTTypeList");
            }
        }

        // Starts as the empty unit, as the constructor's IsEmpty() check expects before a unit is
        // chosen (Selbera.Domain.Unit is a class here).
        private Unit _SelectedSetPointUnit = new Unit();
        public Unit SelectedSetPointUnit
        {
            get
            {
                return _SelectedSetPointUnit;
            }

            set
            {
                SetPropertyValue(ref _SelectedSetPointUnit, value, "SelectedSetPointUnit");
            }
        }

        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get
            {
                return _UUTConfigurationList;
            }

            set
            {
                SetPropertyValue(ref _UUTConfigurationList, value, "UUTConfigurationList");
            }
        }

        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList
        {
            get
            {
                return _TemperatureUnitList;
            }

            set
            {
                SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        /// <summary>
        /// Fixed display unit for humidity; unlike temperature, there is no list to choose it from.
        /// </summary>
        public string HumidityUnit
        {
            get
            {
                return "%RH";
            }
        }

        private UUTType _SelectedUUTType;
        public UUTType SelectedUUTType
        {
            get
            {
                return _SelectedUUTType;
            }

            set
            {
                // The cascade below runs only when SetPropertyValue reports a change, so
                // re-assigning the current type does nothing.
                if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"))
                {
                    UUTConfiguration selectedConfiguration = null;
                    // Reloads the configurations for the new type. The DAO also returns the
                    // configuration it prefers, which is used when present; otherwise the first
                    // configuration in the list is used.
                    UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(value, IsNew, out selectedConfiguration));

                    if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
                    {
                        this.SelectedUUTConfiguration = selectedConfiguration;
                        if (SelectedUUTConfiguration == null)
                        {
                            this.SelectedUUTConfiguration = UUTConfigurationList[0];
                        }
                        // Start calibration is offered only when the caller enabled it, the
                        // product is not limited to task management, and the chosen type supports
                        // calibration. If the type has no configurations, this flag keeps its
                        // earlier value.
                        IsShowStartCalibration = IsEnableStartCalibration && !ACalProductInfo.OnlyAccessTaskManagement && value.SupportCalibration;
                    }

                    // Cycle and interval defaults apply only to new tasks, so a saved task keeps
                    // its own values. Environmental test equipment gets 15 cycles at 120, heating
                    // furnaces get 10 at 30, and any other type keeps what the profile held.
                    if (Task != null && IsNew)
                    {
                        if (value.UUTTypeID == UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT)
                        {
                            Task.CalProfile.Cycles = 15;
                            Task.CalProfile.Interval = 120;
                        }
                        else if (value.UUTTypeID == UUTTypeConstant.TF_HEATING_TREATMENT_FUNACE)
                        {
                            Task.CalProfile.Cycles = 10;
                            Task.CalProfile.Interval = 30;
                        }
                    }
                    // Humidity and centre-point needs follow the type for new and saved tasks
                    // alike. Types other than these two leave both flags as they were.
                    if (value.UUTTypeID == UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT)
                    {
                        IsNeedHumidity = true;
                        this.IsNeedCenterPoint = true;
                    }
                    else if (value.UUTTypeID == UUTTypeConstant.TF_HEATING_TREATMENT_FUNACE)
                    {
                        IsNeedHumidity = false;
                        this.IsNeedCenterPoint = false;
                    }
                }
            }
        }

        private UUTConfiguration _SelectedUUTConfiguration;
        public UUTConfiguration SelectedUUTConfiguration
        {
            get
            {
                return _SelectedUUTConfiguration;
            }

            set
            {
                // Runs only on a real change. An ISO17025 configuration forces Calibration and
                // hides the business-type chooser. Otherwise the chooser is shown, and for a new
                // task, or a saved task with no business type, the type is derived in this order:
                // the configuration's BusinessTypeID if set, then Verification for names starting
                // with JJG in any letter case, then Calibration. A saved task that already has a
                // business type keeps it.
                if (SetPropertyValue(ref _SelectedUUTConfiguration, value, "SelectedUUTConfiguration"))
                {
                    if (value.StandardType == IndustryStandardType.ISO17025)
                    {
                        Task.BusinessType = BusinessType.Calibration;
                        IsShowBusinessType = false;
                    }
                    else
                    {
                        IsShowBusinessType = true;
                        int item = 0;
                        if (!IsNew) { item = (Task.BusinessType == null) ? 1 : 0; }
                        else item = 1;
                        if (item != 0)
                        {
                            if (value.BusinessTypeID.HasValue)
                            {
                                Task.BusinessType = BusinessType.Parse(value.BusinessTypeID.Value);
                            }
                            else if (value.Name.ToUpper().StartsWith("JJG"))
                            {
                                Task.BusinessType = BusinessType.Verification;
                            }
                            else
                            {
                                Task.BusinessType = BusinessType.Calibration;
                            }
                        }
                    }
                    // For a new task, a derived type that is absent from BusinessTypeList falls
                    // back to the first entry, or to null when the list is empty.
                    if (IsNew && BusinessTypeList != null && !BusinessTypeList.Contains(Task.BusinessType))
                    {
                        Task.BusinessType = BusinessTypeList.FirstOrDefault();
                    }
                }
            }
        }

        private ObservableCollection<BusinessType> _BusinessTypeList;
        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get
            {
                return _BusinessTypeList;
            }

            set
            {
                SetPropertyValue(ref _BusinessTypeList, value, "BusinessTypeList");
            }
        }

        private bool _IsShowBusinessType;
        public bool IsShowBusinessType
        {
            get { return _IsShowBusinessType; }
            set { SetPropertyValue(ref _IsShowBusinessType, value, "IsShowBusinessType"); }
        }

        private ObservableCollection<string> _CalPlaceList;
        public ObservableCollection<string> CalPlaceList
        {
            get
            {
                return _CalPlaceList;
            }

            set
            {
                SetPropertyValue(ref _CalPlaceList, value, () => CalPlaceList);
            }
        }

        public Visibility UUTConfigurationComboxVisibility
        {
            get
            {
                // Visible only for the single company edition compared here; in every other
                // edition the configuration combo is collapsed.
                return ACalProductInfo.Company == CompanyName.lorbenix ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private bool _IsNeedCenterPoint;
        /// <summary>
        /// Passed to the acquisition-strategy dialog; SelectedUUTType sets it from the chosen type.
        /// </summary>
        public bool IsNeedCenterPoint
        {
            get
            {
                return _IsNeedCenterPoint;
            }

            set
            {
                SetPropertyValue(ref _IsNeedCenterPoint, value, "IsNeedCenterPoint");
            }
        }

        private bool _IsNeedHumidity;
        /// <summary>
        /// Decides whether the first point created by AddSetPoint collects humidity;
        /// SelectedUUTType sets it from the chosen type.
        /// </summary>
        public bool IsNeedHumidity
        {
            get
            {
                return _IsNeedHumidity;
            }

            set
            {
                SetPropertyValue(ref _IsNeedHumidity, value, "IsNeedHumidity");
            }
        }
        #endregion

        #region Functional variables

        private DomainModel.Calibration.TempFieldCalTask _Task;
        /// <summary>
        /// The task being created or edited. The constructor substitutes a fresh instance when none
        /// is passed. Setters and commands modify it in place, and SaveData persists it.
        /// </summary>
        public DomainModel.Calibration.TempFieldCalTask Task
        {
            get
            {
                return _Task;
            }

            set
            {
                SetPropertyValue(ref _Task, value, "Task");
            }
        }

        public bool IsNew
        {
            // A task counts as new until it carries a TaskID, and a missing task also counts as
            // new. Setters read this during construction, so the answer depends on the task
            // assigned at that moment.
            get { return (_Task == null || string.IsNullOrEmpty(_Task.TaskID)); }
        }

        private bool _IsRunningTestProgram;
        public bool IsRunningTestProgram
        {
            get
            {
                return _IsRunningTestProgram;
            }
            private set
            {
                SetPropertyValue(ref _IsRunningTestProgram, value, "IsRunningTestProgram");
            }
        }

        public bool IsEnableSave
        {
            get
            {
                return true;
            }
        }

        private bool _SelectedStartCalibration;
        /// <summary>
        /// StartCalibration leaves this true and OK leaves it false. It raises no change
        /// notification, so it only has meaning once the dialog has closed.
        /// </summary>
        public bool SelectedStartCalibration
        {
            get
            {
                return _SelectedStartCalibration;
            }

            private set
            {
                _SelectedStartCalibration = value;
            }
        }

        private bool _IsEnableStartCalibration;
        public bool IsEnableStartCalibration
        {
            get
            {
                return _IsEnableStartCalibration;
            }
            set
            {
                SetPropertyValue(ref _IsEnableStartCalibration, value, "IsEnableStartCalibration");
            }
        }

        private bool _IsShowStartCalibration;
        public bool IsShowStartCalibration
        {
            get
            {
                return _IsShowStartCalibration;
            }
            set
            {
                SetPropertyValue(ref _IsShowStartCalibration, value, "IsShowStartCalibration");
            }
        }

        private bool _CanModifyTask = false;
        /// <summary>
        /// Starts false. The constructor opens it for new, pending or copied tasks, and the
        /// three-argument constructor closes it again while a test program runs.
        /// </summary>
        public bool CanModifyTask
        {
            get
            {
                return _CanModifyTask;
            }
            
            set
            {
                SetPropertyValue(ref _CanModifyTask, value, "CanModifyTask");
            }
        }

        #endregion

        #region Constuction and initializations

        /// <summary>
        /// Field imports are filled by MEF after the constructor returns, so this is used only by
        /// commands invoked later, not during construction.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        public NewTempFieldCalTaskViewModel(DomainModel.Calibration.TempFieldCalTask task, bool isEnableStartCalibration)
        {
            if (IsNew && !SubscribedTestSolutionDataViewDAO.IsSubscribeTestSolution(TestConfigurationGlobal.ClientID, UUTClassificationConstant.TEMP_FEILD_TEST))
            {
                // Queued on the dispatcher, so the prompt to configure a temperature-field test
                // solution, and the library dialog after it, run after construction has finished.
                base.DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ENTERSOLUTIONCENTER"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIGSOLUTIONPROMPT"));
                    new QuickModuleNavigator().ShowTemperatureFieldTestSolutionLibraryDialog();
                });
            }
            Task = task;
            if (Task == null) Task = new DomainModel.Calibration.TempFieldCalTask();

            InitializationCommand();

            IsShowBusinessType = true;
            Title = IsNew ? LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_NEWTEMPFIELDCALTASK") : LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_EDITTEMPFIELDCALTASK");
            IsEnableStartCalibration = isEnableStartCalibration;

            IsShowAddUUTTestQueue = (Application.Current as IApp).HasAuthority("Auth_Module_Class_TestCenter_UUTTestQueue") && ACalProductInfo.IsShowCalibrationFunction && (!ACalProductInfo.OnlyAccessTaskManagement);

            FieldModelList = FieldModelDAO.GetData();
            TemperatureUUTTypeList = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMP_FEILD_TEST).UUTTypeList;
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            BusinessTypeList = BusinessType.GetAllTypes();
            // Each line of the configured place string becomes one entry. Carriage returns are
            // removed first, so CRLF and LF both split cleanly: "Lab A\r\nSite B" gives Lab A and
            // Site B. A trailing newline adds an empty entry.
            CalPlaceList = new ObservableCollection<string>(GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
            AvailableTestSolutionList = NewTestSolutionDAO.GetTempFieldTestSolution();
            TempFieldProbeSolutionList = TempFieldProbeSolutionDAO.GetALLTempFieldProbeSolutions();
            // New tasks pick up the stored environment info into their profile; SaveData writes it
            // back after a successful save.
            if (this.IsNew) GlobalDAO.GetEnvironmentInfo(Task.CalProfile);
            if (string.IsNullOrEmpty(this.Task.Verifier)) this.Task.Verifier = GlobalParam.Instance.LoginUser.FullName;
            // Editing is allowed for new and pending tasks and for copies; a saved task with any
            // other status opens read-only.
            if (IsNew || Task.Status == TemperatureCalTaskStatus.Pending)
            {
                CanModifyTask = true;
            }
            else if (task.IsCopy)
            {
                CanModifyTask = true;
            }
            else
            {
                CanModifyTask = false;
            }

            // New tasks and copies take the next task name from the serial-number source. The
            // number is recorded through SerialNumberDAO.Update only when SaveData runs.
            if (IsNew || task.IsCopy)
            {
                Task.TaskNameSerialNumber = SerialNumberDAO.GetCalTaskName(task.UUTType.UUTTypeID);
                if (Task.TaskNameSerialNumber != null) Task.TaskName = Task.TaskNameSerialNumber.CurrentSerialNumberString;
            }

            if (IsNew)
            {
                Task.CalDate = DateTime.Now;
                Task.BusinessType = BusinessTypeList.FirstOrDefault();
                // Assigning SelectedUUTType runs its cascade, which picks a configuration and
                // through it may replace the business type set just above.
                if (TemperatureUUTTypeList != null && TemperatureUUTTypeList.Count > 0)
                {
                    if (Task.UUTType != null) SelectedUUTType = Task.UUTType;
                    else SelectedUUTType = TemperatureUUTTypeList[0];
                }
                // SelectedSetPointUnit starts as an empty Unit, so a fresh view model receives the
                // global default here.
                if (SelectedSetPointUnit.IsEmpty()) SelectedSetPointUnit = GlobalParam.Instance.DefaultTemperatureUnit;
                // Falls back to the first subscribed solution; when none exists this stays null,
                // which keeps IsCanSave false.
                if (SelectedTestSolution == null) SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault();
                // Assigning an empty collection through the setter also sets the prompt text for
                // choosing probe solutions.
                SelectedTempFieldProbeSolutions = new ObservableCollection<TempFieldProbeSolution>();
            }
            else
            {
                // Restores the selections from the saved task by ID. Order matters:
                // SelectedUUTType fills UUTConfigurationList, which the next line searches, and
                // the saved configuration then replaces the default the cascade picked. Any ID
                // without a match yields a null selection.
                SelectedUUTType = TemperatureUUTTypeList.FirstOrDefault(t => t.UUTTypeID == Task.UUTType.UUTTypeID);
                this.SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == Task.CalConfigurationID);
                SelectedFieldModel = FieldModelList.FirstOrDefault(t => t.ID == Task.CalProfile.TempFieldModelID);
                SelectedTestSolution = AvailableTestSolutionList.FirstOrDefault(t => t.ID == Task.CalProfile.TestSolutionID);
                SelectedSetPointUnit = Task.CalProfile.Unit;
                // Replaces the task's business type with the instance in BusinessTypeList that has
                // the same TypeID, so the bound list holds the object the task refers to. The
                // result is null if that TypeID is not listed.
                Task.BusinessType = BusinessTypeList.FirstOrDefault(t => t.TypeID == Task.BusinessType.TypeID);
                ObservableCollection<TempFieldProbeSolution> probeSolutionList = new ObservableCollection<TempFieldProbeSolution>();
                // Maps the saved probe-solution IDs onto the loaded instances in saved order. IDs
                // no longer present are dropped without notice.
                if (this.TempFieldProbeSolutionList != null && Task.CalProfile.ProbeSolutionList != null)
                {
                    foreach (string solutionID in Task.CalProfile.ProbeSolutionList.Select(t => t.ID))
                    {
                        TempFieldProbeSolution solution = this.TempFieldProbeSolutionList.FirstOrDefault(t => t.ID == solutionID);
                        if (solution != null) probeSolutionList.Add(solution);
                    }
                }
                SelectedTempFieldProbeSolutions = new ObservableCollection<TempFieldProbeSolution>(probeSolutionList);
                if (this.Task.DUTInfo != null)
                {
                    // For a saved environmental-equipment DUT, the flag is set only in the single
                    // company edition compared here.
                    IsAddedEnvironmentalEquipment = this.Task.DUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TF_ENVIRONMENTAL_TEST_EQUIPMENT && ACalProductInfo.Company == CompanyName.lorbenix;
                }
            }

            IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;
        }

        public NewTempFieldCalTaskViewModel(DomainModel.Calibration.TempFieldCalTask task, bool isEnableStartCalibration, bool isRunningTestProgram)
            : this(task, isEnableStartCalibration)
        {
            // Runs after the two-argument constructor has applied its rules, so a running test
            // program overrides them and makes the task read-only.
            if (isRunningTestProgram)
                CanModifyTask = false;
        }
        #endregion

        #region Logical method

        public void InitializationCommand()
        {
            this.InitializeDUTCommand();
            this.InitializeParameterCommand();

            // Both commands share IsCanSave as their enable rule.
            OKCommand = new DelegateCommand(OK, () => IsCanSave);
            StartCalibrationCommand = new DelegateCommand(StartCalibration, () => IsCanSave);
        }

        public void StartCalibration()
        {
            // A failed save returns early and the dialog stays open. The only difference from OK
            // is that SelectedStartCalibration is left true.
            if (!SaveData()) return;
            SelectedStartCalibration = true;
            RaiseCloseRequest(true);
        }

        public void OK()
        {
            // The same save-and-close path as StartCalibration, with SelectedStartCalibration left
            // false.
            if (!SaveData()) return;
            SelectedStartCalibration = false;
            RaiseCloseRequest(true);
        }

        private bool SaveData()
        {
            // Copies the current selections onto Task, stamps every point, then persists. It
            // returns false, keeping the dialog open, when the task save fails.
            Task.UUTType = SelectedUUTType;
            Task.CalConfiguration = SelectedUUTConfiguration;
            Task.CalConfigurationID = SelectedUUTConfiguration.ID;

            Task.CalProfile.Unit = SelectedSetPointUnit;
            Task.CalProfile.TestSolutionID = SelectedTestSolution.ID;
            Task.CalProfile.ProbeSolutionList = new ObservableCollection<TempFieldProbeSolution>(SelectedTempFieldProbeSolutions);
            Task.CalProfile.TempFieldModelID = SelectedFieldModel.ID;
            Task.CalProfile.TempFieldModel = SelectedFieldModel;
            // Each point has its set point recomputed by UpdateSetPoint and receives the current
            // test solution and probe IDs, so saved points carry the selection current at save
            // time.
            if (Task.CalProfile != null && Task.CalProfile.Points != null)
            {
                foreach (TempFieldCalibrationPointInfo point in Task.CalProfile.Points)
                {
                    point.UpdateSetPoint();
                    point.TestSolutionID = SelectedTestSolution.ID;
                    point.ProbeSolutionIDList = new ObservableCollection<string>(SelectedTempFieldProbeSolutions.Select(t => t.ID));
                }
            }
            if (!ValidInput())
            {
                return false;
            }
            else
            {
                // On the first save of a new task or a copy, a status of None becomes Pending. The
                // serial number used for the task name is recorded before the task itself is
                // written.
                if (IsNew || Task.IsCopy)
                {
                    if (Task.Status == TemperatureCalTaskStatus.None) Task.Status = TemperatureCalTaskStatus.Pending;
                    if (Task.TaskNameSerialNumber != null) SerialNumberDAO.Update(Task.TaskNameSerialNumber);
                }

                if (!CalibrationTaskDataDAO.SaveTempFieldTask(Task))
                {
                    return false;
                }
                else
                {
                    // Environment info is written to the ini file only after the task save has
                    // succeeded.
                    GlobalDAO.SaveEnvironmentInfoToIniFile(Task.CalProfile);
                    return true;
                }
            }
        }

        private bool ValidInput()
        {
            return true;
        }
        #endregion
    }
}
