/*
 * Holds the editing state of the new or edit temperature calibration task dialog and builds that
 * state in its constructors. The main constructor wires the commands, loads the lookup lists and
 * creates an empty TemperatureCalTask when none is passed. It then classifies the task as new,
 * pending, copied or locked, and selects a UUT type and configuration. Selecting a configuration
 * runs the SelectedUUTConfiguration setter, which recomputes the visibility flags and the task's
 * business type. IsNew is derived from the task's ID instead of being stored, and IsEnableSave is
 * a computed check that gates both the OK and start-calibration commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.ComponentModel;
using Cal2.Windows.Interfaces;
using System.Windows.Controls;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Services;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Metro;
using Cal2.Device.Base;
using Selbera.Domain;
using Cal2.Enums;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// 新建温度计量任务
    /// </summary>
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        /// <summary>
        /// Selected calibration configuration. Setting it recomputes which test items and fields
        /// are shown and, for new tasks or tasks without one, picks the business type. The edit
        /// path of the constructor assigns it after SelectedUUTType, because the setter reads
        /// SelectedUUTType.
        /// </summary>
        public UUTConfiguration SelectedUUTConfiguration
        {
            get
            {
                return _SelectedUUTConfiguration;
            }

            set
            {
                // The follow-up work runs only when SetPropertyValue reports a change, so
                // reassigning the same configuration leaves flags and business type untouched.
                if (base.SetPropertyValue(ref _SelectedUUTConfiguration, value, "SelectedUUTConfiguration"))
                {
                    // Runs before the flags are reset, so the calibration parameters follow the
                    // new configuration even when it is null.
                    AutoChooseCalParameter();

                    // All optional sections are switched off first and only re-enabled below for a
                    // non-null configuration that qualifies. Selecting null therefore leaves every
                    // one of these flags false.
                    IsShowBusinessType = false;
                    IsJJG141CalibrationStandard = false;
                    IsShowCertificateData = false;
                    IsShowRepeatabilityAndUncertaintyInfo = false;
                    IsShowWorkMedium = IsShowWorkAreaDepth = EnableControlTemperatureRate = false;

                    // For this UUT type the lab device test solutions and multiplex items are
                    // rebuilt on every configuration change, including a change to null, because
                    // they depend on the configuration.
                    if (SelectedUUTType.UUTTypeID == UUTTypeEnum.巡回检测仪)
                    {
                        InitializeLabDeviceTestSolutions();
                        InitializeMultiplexItemsByConfiguration();
                    }

                    if (value != null)
                    {
                        // Certificate data is shown for any uncertainty configuration. For a
                        // repeatability configuration it is shown only when the UUT type is 标准温度计;
                        // a repeatability configuration of another type does not show it.
                        if (UUTConfigurationIDManager.IsUncertaintyConfiguration(value.ID) ||
                            (SelectedUUTType != null && SelectedUUTType.UUTTypeID == UUTTypeEnum.标准温度计 &&
                            UUTConfigurationIDManager.IsRepeatabilityConfiguration(value.ID)))
                        {
                            IsShowCertificateData = true;
                        }

                        // Unlike the certificate flag, this one ignores the UUT type: either an
                        // uncertainty or a repeatability configuration turns it on.
                        IsShowRepeatabilityAndUncertaintyInfo = UUTConfigurationIDManager.IsUncertaintyConfiguration(value.ID) || UUTConfigurationIDManager.IsRepeatabilityConfiguration(value.ID);

                        // When IndustryNorms is null the JJG141 flag is not evaluated and stays
                        // false from the reset above.
                        if (value.IndustryNorms != null)
                            IsJJG141CalibrationStandard = value.ID == "5554B50797FE4463A0720D2B8DD7E648";

                        // The thermal simulation item exists only for some UUT types, hence the
                        // null check. Its visibility is re-decided on every configuration change.
                        if (TestItemOfThermalSimulation != null)
                        {
                            if (value.ID == "D591592EDDD24CDF8DDB12A861FC48E2" || value.ID == "3A0EB93174C045AD86D7A2CE34A87A99")//闭环检定器具,热电阻自动检定闭环线路 
                            {
                                TestItemOfThermalSimulation.IsVisible = true;
                            }
                            else
                            {
                                // Besides hiding the item, editing a task whose saved
                                // configuration is this one also disables it, so IsEnableSave
                                // skips it instead of demanding set points for a hidden item.
                                TestItemOfThermalSimulation.IsVisible = false;
                                //编辑
                                if (Task != null && Task.CalConfigurationID == value.ID)
                                    TestItemOfThermalSimulation.TestItem.IsEnable = false;
                            }
                        }

                        // Same rule as the thermal simulation item, with its own set of
                        // configuration IDs that show the teletransmission signal item.
                        if (TestItemOfTeletransmissionSignal != null)
                        {
                            if (value.ID == "3A0EB93174C045AD86D7A2CE34A87A99" || value.ID == "A613E339B43643D38331920390454680")//热电阻自动检定闭环线路,铠装电偶/热电偶自动检定装置
                            {
                                TestItemOfTeletransmissionSignal.IsVisible = true;
                            }
                            else
                            {
                                TestItemOfTeletransmissionSignal.IsVisible = false;
                                //编辑
                                if (Task != null && Task.CalConfigurationID == value.ID)
                                    TestItemOfTeletransmissionSignal.TestItem.IsEnable = false;
                            }
                        }

                        //到校
                        if (value.StandardType == IndustryStandardType.ISO17025 && (!IsNew && Task.BusinessType == null || IsNew))
                        {
                            // ISO17025 configurations force Calibration for a new task, or for an
                            // existing task with no business type yet. The business type selector
                            // then stays hidden from the reset above. An existing ISO17025 task
                            // that already has a type falls to the else branch, where
                            // IsShowBusinessType is still false.
                            Task.BusinessType = BusinessType.Calibration;
                            IsCalibrationMode = true;
                        }
                        else
                        {
                            // Outside the forced case, the mode comes from the global setting. The
                            // business type selector is shown only for non-ISO17025 standards.
                            IsCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
                            IsShowBusinessType = !(value.StandardType == IndustryStandardType.ISO17025);

                            // An edited task that already has a business type keeps it. Only new
                            // tasks, or tasks whose type is null, get one derived from the
                            // configuration.
                            if (IsNew || !IsNew && Task.BusinessType == null)
                            {
                                if (value.BusinessTypeID.HasValue && value.BusinessTypeID.HasValue)
                                {
                                    // Priority is an explicit BusinessTypeID on the configuration,
                                    // then a name starting with JJG in any case (so "jjg 160"
                                    // gives Verification), then Calibration as the fallback.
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

                        // For new tasks the chosen type must be one of the offered options. For
                        // example, a derived Verification missing from BusinessTypeList is
                        // replaced by the list's first entry, or by null for an empty list. A null
                        // list counts as containing it, so nothing is replaced.
                        if (IsNew && !(BusinessTypeList?.Contains(Task.BusinessType) ?? true))
                        {
                            Task.BusinessType = BusinessTypeList.FirstOrDefault();
                        }

                        if (value.ID == "E49A4E6A5EA44A3D95EDEB2540C6605E")//干体温度计
                        {
                            // This one configuration ID turns on the work area depth, work medium
                            // and temperature-rate control; every other configuration leaves them
                            // off.
                            IsShowWorkAreaDepth = IsShowWorkMedium = EnableControlTemperatureRate = true;
                        }

                        // The switch test item is shown for the temperature switch UUT type,
                        // except for the two listed configuration IDs, which hide it again.
                        if (value.UUTTypeID == UUTTypeEnum.温度开关校验仪器 && TestItemOfSwitch != null)//温度开关校验装置
                        {
                            TestItemOfSwitch.IsVisible = true;
                            if (value.ID == "F037A49FC65547BAB964216B74653652" || value.ID == "558AF893663D4F2DBABBA45BC3478648") //复格开关检测仪
                            {
                                TestItemOfSwitch.IsVisible = false;
                            }
                        }

                        // Runs last, after all flags for the new configuration are set, and only
                        // for a non-null value.
                        SetDiameterDescrption();
                    }
                }
            }
        }

        /// <summary>
        /// Options for the task's business type; the configuration setter replaces a new task's
        /// type with the first entry when the type is not in this list.
        /// </summary>
        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set { base.SetPropertyValue(ref _BusinessTypeList, value, "BusinessTypeList"); }
        }

        /// <summary>
        /// 检定地点
        /// </summary>
        public ObservableCollection<string> CalPlaceList
        {
            get
            {
                return _CalPlaceList;
            }

            set
            {
                // Filled in the constructor by splitting the global place setting into one entry
                // per line.
                base.SetPropertyValue(ref _CalPlaceList, value, () => CalPlaceList);
            }
        }

        public Visibility UUTConfigurationComboxVisibility
        {
            get
            {
                // The configuration combo box is shown only for the GARVANOR product build. The
                // value is computed on each read and raises no change notification.
                if (ACalProductInfo.Company == CompanyName.GARVANOR)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        #region 检定日期

        /// <summary>
        /// Set by the constructor only when the global setting limits calibration dates to today or
        /// later. Otherwise it keeps its default.
        /// </summary>
        public DateTime? CalDateStartSelect
        {
            get
            {
                return _CalDateStartSelect;
            }

            set
            {
                base.SetPropertyValue(ref _CalDateStartSelect, value, () => CalDateStartSelect);
            }
        }

        #endregion

        private bool _IsShowCommDUTLevel = true;

        private bool _IsShowScanUUTButton = false;

        /// <summary>
        /// Default counts for indicator set points; positive and negative counts are held
        /// separately from the total.
        /// </summary>
        private int _NumbersOfIndicatorSetPoint = 3;

        private int _PostiveNumbersOfIndicatorSetPoint = 3;

        private int _NegativeNumbersOfIndicatorSetPoint = 2;

        private int _TabItemHeight = 0;

        /// <summary>
        /// Filled by MEF composition through the Import attribute, which happens after
        /// construction, so it is still null while the constructors run.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// 任务
        /// </summary>
        public TemperatureCalTask Task
        {
            get
            {
                return _Task;
            }
            set
            {
                base.SetPropertyValue(ref _Task, value, "Task");
            }
        }

        /// <summary>
        /// 是否是到校
        /// </summary>
        public bool IsCalibrationMode
        {
            get
            {
                return _IsCalibrationMode;
            }
            set
            {
                base.SetPropertyValue(ref _IsCalibrationMode, value, "IsCalibrationMode");
            }
        }

        /// <summary>
        /// 是否新建
        /// </summary>
        public bool IsNew
        {
            get
            {
                // A task counts as new until it has a non-empty TaskID. The flag therefore flips
                // to false once the task gets an ID, without any notification from this property.
                return _Task == null || string.IsNullOrEmpty(_Task.TaskID);
            }
        }

        /// <summary>
        /// 当前是否正在运行检定程序
        /// </summary>
        public bool IsRunningTestProgram
        {
            get
            {
                return _IsRunningTestProgram;
            }
            // Only the four-argument constructor sets this, after the main constructor has
            // finished.
            private set { base.SetPropertyValue(ref _IsRunningTestProgram, value, "IsRunningTestProgram"); }
        }

        /// <summary>
        /// 是否为收集程序
        /// </summary>
        public bool IsCollectProgram
        {
            get
            {
                return _IsCollectProgram;
            }
            private set { base.SetPropertyValue(ref _IsCollectProgram, value, "IsCollectProgram"); }
        }

        public bool IsJJG141CalibrationStandard
        {
            get
            {
                return _IsJJG141CalibrationStandard;
            }
            private set
            {
                base.SetPropertyValue(ref _IsJJG141CalibrationStandard, value, "IsJJG141CalibrationStandard");
            }
        }

        /// <summary>
        /// Computed on every read and used as the CanExecute of both OKCommand and
        /// StartCalibrationCommand. It needs a task, UUT type, configuration, task name, profile
        /// and, unless IsShortcut, at least one UUT.
        /// </summary>
        public bool IsEnableSave
        {
            get
            {
                if (Task == null || SelectedUUTType == null || SelectedUUTConfiguration == null || string.IsNullOrEmpty(Task.TaskName) || !(IsShortcut || (Task.UUTList != null && Task.UUTList.Count > 0)))
                    return false;

                if (Task.CalProfile == null)
                    return false;

                // Only enabled items are validated, and furnace uniformity items are skipped. If
                // no item remains to check, the loop ends and the method returns true.
                foreach (var item in TestItemViewModels)
                {
                    if (!item.TestItem.IsEnable)
                        continue;

                    //炉温均匀性校验暂不考虑
                    if (item.TestItem.Type == TemperatureCalibrationItemType.CalibrationFurnace)
                        continue;

                    // For this UUT type the check ends at the first enabled non-furnace item, and
                    // only a selected test solution is required. Points and remaining items are
                    // not inspected.
                    if (SelectedUUTType.UUTTypeID == UUTTypeEnum.巡回检测仪)
                    {
                        if (SelectedTestSolution == null) return false;
                        return true;
                    }

                    //增加校验
                    if (item.TestItem.Points.Count == 0)
                        return false;

                    foreach (var point in item.TestItem.Points)
                    {
                        double p;
                        // Each set point must parse as a double: "25.5" passes, while an empty or
                        // "abc" entry disables saving.
                        if (!double.TryParse(point.BindingSetPoint, out p))
                        {
                            return false;
                        }

                        if (item.TestItem.Type == TemperatureCalibrationItemType.Switch)
                        {
                            // Switch items additionally require each point's action recognition
                            // range to be valid.
                            if (!(point as TemperatureSwitchCalPointInfo).IsValidActionRecognizationRange)
                            {
                                return false;
                            }
                        }

                        // In advanced configuration mode every point needs its own test solution.
                        // Points using a simple reference, or a comparison with a standalone
                        // gauge, also need a reference device.
                        if (IsAdvancedConfigMode)
                        {
                            if (point.SelectedTestSolution == null)
                                return false;

                            if (point.ReferenceFeature == TemperatureReferenceFeature.Simple ||
                                (point.ReferenceFeature == TemperatureReferenceFeature.Comparison && point.IsStandaloneTemperatureGauge))
                            {
                                if (point.Reference == null)
                                    return false;
                            }
                        }

                        // For these two UUT types a task-level test solution is required. Unless
                        // channel sensors are read automatically, both Reference and Reference2
                        // must be chosen.
                        if (SelectedUUTType.UUTTypeID == UUTTypeEnum.标准温度计普通 ||
                            SelectedUUTType.UUTTypeID == UUTTypeEnum.指针温度计)
                        {
                            if (SelectedTestSolution == null)
                                return false;

                            if (!EnableGetChannelTemperatureSensor)
                            {
                                if (Reference == null || Reference2 == null)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Its setter is private and raises no change notification, so bindings do not see updates
        /// to it.
        /// </summary>
        public bool SelectedStartCalibration
        {
            get
            {
                return _SelectedStartCalibration;
            }

            private set { _SelectedStartCalibration = value; }
        }

        public bool IsEnableStartCalibration
        {
            get { return _IsEnableStartCalibration; }
            set { base.SetPropertyValue(ref _IsEnableStartCalibration, value, "IsEnableStartCalibration"); }
        }

        public bool IsShowStartCalibration
        {
            get { return _IsShowStartCalibration; }
            set { base.SetPropertyValue(ref _IsShowStartCalibration, value, "IsShowStartCalibration"); }
        }

        public bool CanModifyTask
        {
            get { return _CanModifyTask; }
            set { base.SetPropertyValue(ref _CanModifyTask, value, "CanModifyTask"); }
        }

        public bool CanModifySetPoint
        {
            get { return _CanModifySetPoint; }
            set { base.SetPropertyValue(ref _CanModifySetPoint, value, () => CanModifySetPoint); }
        }

        public bool IsShowBusinessType
        {
            get
            {
                return _IsShowBusinessType;
            }

            set
            {
                base.SetPropertyValue(ref _IsShowBusinessType, value, "IsShowBusinessType");
            }
        }

        public bool IsTaskNoFinshed
        {
            get
            {
                return _IsTaskNoFinshed;
            }

            set
            {
                base.SetPropertyValue(ref _IsTaskNoFinshed, value, () => IsTaskNoFinshed);
            }
        }

        private bool _IsShowCalPlace = true;
        public bool IsShowCalPlace
        {
            get
            {
                return _IsShowCalPlace;
            }

            set
            {
                base.SetPropertyValue(ref _IsShowCalPlace, value, () => IsShowCalPlace);
            }
        }

        public bool EnableControlTemperatureRate
        {
            get
            {
                return _EnableControlTemperatureRate;
            }

            set
            {
                base.SetPropertyValue(ref _EnableControlTemperatureRate, value, () => EnableControlTemperatureRate);
            }
        }


        private bool _IsShowAddUUTTestQueue = true;
        public bool IsShowAddUUTTestQueue
        {
            get
            {
                return _IsShowAddUUTTestQueue;
            }

            set
            {
                base.SetPropertyValue(ref _IsShowAddUUTTestQueue, value, "IsShowAddUUTTestQueue");
            }
        }

        public string StepOne
        {
            get
            {
                return _StepOne;
            }

            set
            {
                base.SetPropertyValue(ref _StepOne, value, () => StepOne);
            }
        }

        public string StepTwo
        {
            get
            {
                return _StepTwo;
            }

            set
            {
                base.SetPropertyValue(ref _StepTwo, value, () => StepTwo);
            }
        }

        public string StepThree
        {
            get
            {
                return _StepThree;
            }

            set
            {
                base.SetPropertyValue(ref _StepThree, value, () => StepThree);
            }
        }

        /// <summary>
        /// Order matters in this constructor. Commands and lists are created first, then Task is
        /// set, then modify permissions are decided. After that UUT type and configuration are
        /// selected, which triggers their setters, and only then are the calibration settings and
        /// profile infos derived from that selection.
        /// </summary>
        public NewTemperatureCalTaskViewModel(TemperatureCalTask task, bool isEnableStartCalibration)
        {
            if (IsNew)
            {
                if (!SubscribedTestSolutionDataViewDAO.IsSubscribeTestSolution(TestConfigurationGlobal.ClientID, UUTClassificationConstant.TEMPERATURE_INSTRUMENTS))
                {
                    // The prompt and the test solution library dialog are posted to the
                    // dispatcher, so they open after the constructor returns instead of blocking
                    // it.
                    base.DispatcherBeginInvoke(new Action(() =>
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ENTERSOLUTIONCENTER"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIGSOLUTIONPROMPT"));
                        QuickModuleNavigator quickModuleNavigator = new QuickModuleNavigator();
                        quickModuleNavigator.ShowTemperatureTestSolutionLibraryDialog();
                    }));
                }
            }

            InitializeDUTCommand();
            InitializeProfileCommand();

            ManageCalParameterCommand = new DelegateCommand(ManageCalParameter);
            EditCalParameterCommand = new DelegateCommand(EditCalParameter);
            // Start and OK share the same IsEnableSave predicate, so both buttons enable and
            // disable together.
            StartCalibrationCommand = new DelegateCommand(StartCalibration, () => IsEnableSave);
            UUTTypeSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTTypeSelectionChanged);
            OKCommand = new DelegateCommand(Save, () => IsEnableSave);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            IApp app = Application.Current as IApp;
            // Authority checks decide the settings profile access. The test queue button also
            // needs the product to show calibration functions and not be limited to task
            // management.
            IsShowCalSettingsProfile = app.HasAuthority("Auth_Module_Settings_Calibration");
            IsShowAddUUTTestQueue = app.HasAuthority("Auth_Module_Class_TestCenter_UUTTestQueue") && ACalProductInfo.IsShowCalibrationFunction
                && !ACalProductInfo.OnlyAccessTaskManagement;

            StepOne = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STEPONEFILLINBASICINFORMATION");
            StepTwo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STEPTWOADDUUT");
            StepThree = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STEP3CONFIGURECALIBRATIONPROCESS");

            IsEnableStartCalibration = isEnableStartCalibration;
            Task = task;
            if (Task == null)
                Task = new TemperatureCalTask();

            this.Title = IsNew ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NEWTEMPERATURECALTASK") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EDITTEMPERATURECALTASK");
            TemperatureUUTTypeList = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS).UUTTypeList;

            TemperatureUnitList = new List<Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);

            BusinessTypeList = BusinessType.GetAllTypes();
            // Carriage returns are removed before splitting on newlines. For example,
            // "Lab\r\nSite" gives "Lab" and "Site", and a trailing newline adds an empty entry.
            CalPlaceList = new ObservableCollection<string>(GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
            PointDivisionMethodList = CalibrationPointDivisionMethod.GetDataNew();
            SwitchControlTypeList = TemperatureSwitchControlType.GetData();

            InitializeTestItemProfile();

            SetSwitchControlType();

            // Environment info is read into the profile only for new tasks; existing tasks keep
            // their recorded values.
            if (IsNew)
                GlobalDAO.GetEnvironmentInfo(Task.CalProfile);

            if (string.IsNullOrEmpty(Task.Verifier))
                Task.Verifier = GlobalParam.Instance.LoginUser.FullName;

            // New and pending tasks are editable. A copied task is editable too, and it is reset
            // to Pending with every point's start and finish test dates cleared so it runs as a
            // fresh task. All other tasks are read-only.
            if (IsNew || Task.Status == TemperatureCalTaskStatus.Pending)
            {
                CanModifyTask = true;
            }
            else if (Task.IsCopy)
            {
                CanModifyTask = true;

                Task.Status = TemperatureCalTaskStatus.Pending;

                if (Task.CalProfile != null && Task.CalProfile.TestItems != null)
                {
                    Task.CalProfile.TestItems.ForEach(t => t.Points.ForEach(p =>
                    {
                        p.StartTestDate = null;
                        p.FinishTestDate = null;
                    }));
                }
            }
            else
            {
                CanModifyTask = false;
            }

            IsTaskNoFinshed = Task.Status != TemperatureCalTaskStatus.Finished;

            // Set points stay editable unless the task is calibrating or finished. The property is
            // only ever set to true here.
            if (Task.Status != TemperatureCalTaskStatus.Calibrating && Task.Status != TemperatureCalTaskStatus.Finished)
            {
                CanModifySetPoint = true;
            }

            // New or copied tasks get a generated name from the serial number for their UUT type,
            // or from the configuration's UUT type when no UUT type is set.
            if (IsNew || task.IsCopy)
            {
                if (task?.UUTType != null)
                    Task.TaskNameSerialNumber = SerialNumberDAO.GetCalTaskName(task.UUTType.UUTTypeID);
                else if (task?.CalConfiguration != null)
                    task.TaskNameSerialNumber = SerialNumberDAO.GetCalTaskName(task.CalConfiguration.UUTTypeID);
                if (Task.TaskNameSerialNumber != null)
                    Task.TaskName = Task.TaskNameSerialNumber.CurrentSerialNumberString;
            }

            if (IsNew)
            {
                // A new task starts dated now and uses its own UUT type if it has one, otherwise
                // the first type in the list. If no set point unit has been chosen yet, the global
                // default temperature unit is used.
                Task.CalDate = DateTime.Now;

                if (TemperatureUUTTypeList != null && TemperatureUUTTypeList.Count > 0)
                {
                    if (Task.UUTType != null)
                        SelectedUUTType = Task.UUTType;
                    else
                        SelectedUUTType = TemperatureUUTTypeList[0];
                }
                if (SelectedSetPointUnit.IsEmpty())
                    SelectedSetPointUnit = GlobalParam.Instance.DefaultTemperatureUnit;
            }
            else
            {
                // For an existing task the type and configuration are looked up by ID among the
                // loaded lists. The configuration is assigned after the type because its setter
                // reads SelectedUUTType. The first UUT becomes the selection.
                SelectedUUTType = TemperatureUUTTypeList.FirstOrDefault(t => t.UUTTypeID == Task.UUTType.UUTTypeID);
                SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == Task.CalConfigurationID);
                if (Task.UUTList != null && Task.UUTList.Count > 0)
                {
                    SelectedUUT = Task.UUTList[0];
                    UUTSelectedItems = new ObservableCollection<TemperatureUUTInfo>();
                    UUTSelectedItems.Add(SelectedUUT);
                }
                if (Task.CalSetting != null)
                    SelectedSetPointUnit = Task.CalSetting.SetPointUnit;
            }

            if (IsCalCheapTC)
                RefreshCompensatingCableInfo();

            // A missing settings object is created and, when a unit is selected, converted to that
            // unit. This happens before the profile infos below, which read from Task.CalSetting.
            if (Task.CalSetting == null)
            {
                Task.CalSetting = new TemperatureCalibrationSettings();
                if (!SelectedSetPointUnit.IsEmpty())
                    Task.CalSetting.SetUnitAndAutoConvert(SelectedSetPointUnit);
            }
            BaseProfileInfo = Task.CalSetting.GetBaseProfileInfo(SelectedUUTType, SelectedUUTConfiguration);
            CalProcedureProfileInfo = Task.CalSetting.GetProcedureProfileInfo(SelectedUUTType, SelectedUUTConfiguration);

            InitializeTaskProfile();

            // For a copied task the date is reset to now, as-left saving and the second-group flag
            // are turned off, and every UUT is marked for calibration again. All test item
            // calibration states are then reset.
            if (task != null && task.IsCopy)
            {
                task.CalDate = DateTime.Now;
                task.CalProfile.IsAsLeftSaveOption = false;
                // 不继承二分组信息
                task.IsSecondGroupCalibration = false;

                foreach (var uut in task.UUTList)
                {
                    uut.IsCalibrating = true;
                }

                ResetAllTestItemCalibrationState();
            }

            IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;

            // When dates may only be today or later, the reference date is now for new tasks and
            // the task's existing date for edits; an edit without a date leaves it unset.
            if (GlobalParam.Instance.CalDateOnlyToadyOrLater)
            {
                if (IsNew)
                    CalDateStartSelect = DateTime.Now;
                else if (Task.CalDate.HasValue)
                    CalDateStartSelect = Task.CalDate.Value;
            }

            //预装载操作受控设备库
            LoadTDAPComponent(Task.UUTType.UUTTypeID);

        }

        /// <summary>
        /// Runs the main constructor first. The isShowStartCalibration argument is passed into the
        /// main constructor's isEnableStartCalibration parameter, so it sets
        /// IsEnableStartCalibration. The running and collect flags are set afterwards.
        /// </summary>
        public NewTemperatureCalTaskViewModel(TemperatureCalTask task, bool isShowStartCalibration, bool isRunningTestProgram, bool isCollectProgram)
            : this(task, isShowStartCalibration)
        {
            IsRunningTestProgram = isRunningTestProgram;
            IsCollectProgram = isCollectProgram;
        }

        /// <summary>
        /// 快捷检定
        /// </summary>
        /// <param name="uutList"></param>
        public void InitializeDUTList(ObservableCollection<TemperatureUUTInfo> uutList)
        {
            if (IsNew && uutList != null && uutList.Count > 0)
            {
                Task.UUTList = uutList;

                SequencingService.SetCollectionSequence<TemperatureUUTInfo>(Task.UUTList);
                // The first UUT becomes the selection, matching what the constructor does for an
                // existing task.
                SelectedUUT = Task.UUTList[0];
                UUTSelectedItems = new ObservableCollection<TemperatureUUTInfo>();
                UUTSelectedItems.Add(SelectedUUT);

                // Each UUT is marked for calibration and added to every calibration point, so the
                // points list all UUTs in the queue.
                foreach (var uut in Task.UUTList)
                {
                    uut.IsCalibrating = true;
                    AddUUTForEachCalPoint(uut);
                }

                // Compensating cable info is refreshed again because the UUT list has changed
                // since the constructor last refreshed it.
                if (IsCalCheapTC)
                    RefreshCompensatingCableInfo();
            }
        }
    }
}
