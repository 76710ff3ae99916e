/*
 * Builds the pressure-station configuration view model. The constructor takes display flags from
 * the given TestProgramConfiguration and from the GlobalParam singleton, creates its commands,
 * then runs the loaders in a fixed order. LoadCommomSettings reads user-settings INI keys into
 * GlobalParam first and then copies them into bound properties. SaveCommomSettings writes them
 * back to the INI file and GlobalParam and stores barcode SystemSet records for the chosen scan
 * result module. ScanDataTypeList and ScanResultModules must be filled before LoadCommomSettings
 * runs, because it takes element 0 of each as the default.
 */
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.DomainModel.TestConfiguration.ViewModels;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Scanner;
    using Cal2.Util;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.Business.Base;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Controls;
    using Cal2.Wpf.Modules.BaseData.Views;
    using Cal2.Wpf.Modules.LabDevices.ViewModels;
    using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;

    public partial class PressureStationModeConfigBaseViewModel : ViewModel
    {
        /// <summary>
        /// MEF fills this field when the instance is composed; it stays null for an instance that
        /// is never composed.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// The initializer runs once per instance, so this holds the Cal2FileSystem path as it was
        /// at construction.
        /// </summary>
        protected readonly string DUT_FILED_SETTINGS_CONFIG_FILE_PATH = Cal2FileSystem.Instance.DUTFiledSettingsConfigFile;
        /// <summary>
        /// These section names are protected and readonly, so derived view models read the same
        /// names and cannot reassign them.
        /// </summary>
        protected readonly string DUT_FILED_SETTING_SECTION = "Settings";
        protected readonly string DUT_FILED_STATION_SETTING_SECTION = "PressureStationSetting";
        protected readonly string DUT_FILED_QUERY_SETTING_SECTION = "QueryFieldSetting";
        protected readonly string STATION_CAL_DATA_COLUMN_CONFIG_SECTION = "CalDataColumnVisibility";
        protected readonly string STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION = "TestItemVisibility";

        private bool _IsInitDUTCalibrationProfile = false;
        private bool _IsSaveStationUUT = false;
        private LayoutMethod _StationLayoutMethod = LayoutMethod.Horizontal;
        private bool _IsEnviromentUsingRange = false;
        private Visibility _IsAdjustmentEnableSettingVisibility = Visibility.Collapsed;
        private bool _EnabledScannedPromptSound = true;
        private bool _EnableStationCalFinishPassPromptSound = false;

        /// <summary>
        /// Identifies one barcode settings record by Type, SubType and Tag. LoadCommomSettings
        /// passes it by ref to GetBarCodeSetting_Content. SaveCommomSettings sets its Value before
        /// handing it to SystemSetDAO.
        /// </summary>
        private SystemSet _UUTSubTypeSet = new SystemSet()
        { Type = "BarCodeSetting", SubType = "UUTDataSetting", Tag = "UUTDataType" };

        private SystemSet _CalibrationRecordSubTypeSet = new SystemSet()
        { Type = "BarCodeSetting", SubType = Cal2.MetrologyBase.Scanner.ScannerDataType.CalibrationRecord.TypeName, Tag = "DataType" };

        /// <summary>
        /// Shares Type and SubType with _CalibrationRecordSubTypeSet and differs only in Tag, so
        /// the two fields address separate records.
        /// </summary>
        private SystemSet _IsSimpleQRContentCalibrationRecordSet = new SystemSet()
        { Type = "BarCodeSetting", SubType = Cal2.MetrologyBase.Scanner.ScannerDataType.CalibrationRecord.TypeName, Tag = "IsSimpleQRContent" };

        private bool _GlobalConfigBusinessType = true;
        private Visibility _BizTypeVisibility = Visibility.Collapsed;
        private bool _EnableSettingAdjustTypeAtStation = false;
        private bool _IsCalPlaceDisplayOnToolbar = false;
        private bool _IsShowCalPlace = true;
        private bool _IsShowCalibration = false;
        private PressureCalibrationMethod _CalibrationMethod = PressureCalibrationMethod.StandardTargeting;
        private bool _IsConverselyCalibration = false;
        private bool _IsJudgeIntelligentReaderExist = false;
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;//压力源是否具备判稳功能
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;
        private bool _IsReferenceJudgeStable = false;
        private bool _IsShowExercise = true;
        private bool _EnableExercise = false;
        private int _ExerciseCount = 1;
        private bool _IsDefaultDescEqualAsc = false;
        private bool _IsSwitchMeasureMode = false;
        private bool _IsShowCalDate = false;
        private bool _IsShowVerifier = false;
        private bool _IsShowAuditor = false;
        private bool _IsShowBusinessType = false;
        private bool _IsShowBizType = false;
        private bool _IsShowWindowCommandEnvironmentInfo = false;
        private bool _IsShowEnviromentDeviceOverRangeAlarmConfig = false;
        private bool _IsEnableEnvironmentInfoOverRangeAlarm = false;
        /// <summary>
        /// Starting over-range alarm bounds, in lower/upper pairs: humidity 0 to 85, atmosphere 50
        /// to 110, temperature 19 to 21.
        /// </summary>
        private double _HumidityAlarmLower = 0;
        private double _HumidityAlarmUpper = 85;
        private double _AtmosphereAlarmLower = 50;
        private double _AtmosphereAlarmUpper = 110;
        private double _TemperatureAlarmLower = 19;
        private double _TemperatureAlarmUpper = 21;
        /// <summary>
        /// Both reference collections are created empty here, so code that reads them never sees
        /// null unless it is replaced.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _UsingReferences = new ObservableCollection<ConfigurableDevice>();
        private ObservableCollection<UsingPressureReferenceGroup> _UsingReferenceGroups = new ObservableCollection<UsingPressureReferenceGroup>();
        private P24ImageRecognizerCommConfigViewModel customConfigViewModel = null;

        /// <summary>
        /// 设置是否显示 快捷键
        /// </summary>
        private bool _IsShowShortcutKeyTabItem = true;

        private bool _IsShowLayoutMethod = true;
        private bool _IsShowTestItemConfigTab = true;
        private bool _IsUsingRefrenceGroup = true;

        /// <summary>
        /// Passes a lambda instead of a string, so the notified property name comes from the
        /// expression. The string overloads below must match the property name by hand.
        /// </summary>
        public bool IsEnableStationMoveUpShortcutKey
        {
            get { return _IsEnableStationMoveUpShortcutKey; }
            set
            {
                SetPropertyValue(ref _IsEnableStationMoveUpShortcutKey, value, () => IsEnableStationMoveUpShortcutKey);
            }
        }

        /// <summary>
        /// The constructor sets this to false for pressure scanners and blood pressure simulators.
        /// </summary>
        public bool IsShowLayoutMethod
        {
            get { return _IsShowLayoutMethod; }
            set
            {
                // The literal must equal the property name exactly, or change notification names a
                // property the view does not bind.
                SetPropertyValue(ref _IsShowLayoutMethod, value, "IsShowLayoutMethod");
            }
        }

        public bool IsShowTestItemConfigTab
        {
            get { return _IsShowTestItemConfigTab; }
            set
            {
                SetPropertyValue(ref _IsShowTestItemConfigTab, value, "IsShowTestItemConfigTab");
            }
        }

        /// <summary>
        /// 试验方案参考标准器是否支持工程中添加标准器组配置
        /// </summary>
        public bool IsUsingRefrenceGroup
        {
            get { return _IsUsingRefrenceGroup; }
            set
            {
                SetPropertyValue(ref _IsUsingRefrenceGroup, value, "IsUsingRefrenceGroup");
            }
        }

        /// <summary>
        /// 是否显示多标准器设置
        /// </summary>
        public bool IsShowMulitSourceSetting
        {
            get { return _IsShowMulitSourceSetting; }
            set
            {
                SetPropertyValue(ref _IsShowMulitSourceSetting, value, () => IsShowMulitSourceSetting);
            }
        }

        /// <summary>
        ///  是否显示多通道配置项
        /// </summary>
        public bool IsShowMultiChannelDeviceSetting
        {
            get { return _IsShowMultiChannelDeviceSetting; }
            set
            {
                SetPropertyValue(ref _IsShowMultiChannelDeviceSetting, value, () => IsShowMultiChannelDeviceSetting);
            }
        }

        public MultiSelectComboBoxViewModel UUTUniquenessCheckComboBoxViewModel
        {
            get { return _UUTUniquenessCheckComboBoxViewModel; }
            set
            {
                SetPropertyValue(ref _UUTUniquenessCheckComboBoxViewModel, value, () => UUTUniquenessCheckComboBoxViewModel);
            }
        }

        /// <summary>
        /// Text of the selected uniqueness-check items. SaveCommomSettings copies it from the combo
        /// box view model and writes it to the Common section.
        /// </summary>
        private string _UUTUniquenessCheckSelectNO = string.Empty;

        public string UUTUniquenessCheckSelectNO
        {
            get
            {
                return _UUTUniquenessCheckSelectNO;
            }

            set
            {
                SetPropertyValue(ref _UUTUniquenessCheckSelectNO, value, () => UUTUniquenessCheckSelectNO);
            }
        }

        /// <summary>
        /// Filled once, when the instance is created, from
        /// DictionaryCategory.GetDictionaryCategories.
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

        public List<DictionaryCategory> DictionaryCategories
        {
            get { return _DictionaryCategories; }
            set
            {
                SetPropertyValue(ref _DictionaryCategories, value, "DictionaryCategories");
            }
        }

        /// <summary>
        /// Nullable, so it can hold a dialog result that is true, false or unset; it starts as
        /// false.
        /// </summary>
        private bool? _INTELRConfigWindowResult = false;

        /// <summary>
        /// Assigned only by the parameterized constructor; the setter is private, so other classes
        /// cannot replace it.
        /// </summary>
        public IDelegateCommand SaveCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Leaves every command null and loads no settings; only the other constructor wires the
        /// view model up.
        /// </summary>
        public PressureStationModeConfigBaseViewModel()
        { }

        /// <summary>
        /// Order matters here: configuration values first, then the lookup lists, then the
        /// commands, then the settings loaders, and finally the test-solution data when a
        /// configuration was given.
        /// </summary>
        public PressureStationModeConfigBaseViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
        {
            TestConfiguration = configuration;
            IsGen2Recognizer = isGen2Recognizer;

            // A Gen2 recognizer hides the station number. The pressure scanner and blood pressure
            // simulator check further down can also hide it.
            IsShowStationNumber = isGen2Recognizer ? false : true;
            if (configuration != null)
            {
                // Station number, station info and layout method are copied only when a
                // configuration is supplied. Otherwise they keep their defaults.
                StationNumber = configuration.StationNumber;

                PressureStationInfomation = configuration.PressureStationInfomation;
                StationLayoutMethod = configuration.StationLayoutMethod;

                if (configuration.Configuration != null)
                {
                    // A JJG standard shows the test item configuration and hides TAR; any other
                    // standard does the reverse. These write the backing fields directly, so no
                    // change notification is raised here.
                    _IsShowTestItemConfig = configuration.Configuration.StandardType == IndustryStandardType.JJG;
                    _IsShowTAR = configuration.Configuration.StandardType == IndustryStandardType.JJG ? false : true;
                }
            }

            IsShowEnviromentDeviceOverRangeAlarmConfig = GlobalParam.Instance.EnableEnvironmentDevice;

            // Visible whenever global calibration mode is on. Otherwise it is visible only for an
            // ISO17025 standard. For example, calibration mode off with a null configuration gives
            // Collapsed.
            AdjustTypeVisibility = GlobalParam.Instance.IsCalibrationMode ? Visibility.Visible : (configuration != null && configuration.Configuration != null && configuration.Configuration.StandardType == IndustryStandardType.ISO17025) ? Visibility.Visible : Visibility.Collapsed;

            // LoadCommomSettings indexes these lists at 0, so they must be assigned before it is
            // called.
            ScanDataTypeList = StationScannerDataType.GetStationScannerDataTypeList();
            // UUTManagement is listed first, so it is the default scan result source when no valid
            // INI value exists.
            ScanResultModules = new List<ScannerSoftModuleType>()
            {
                ScannerSoftModuleType.UUTManagement,
                ScannerSoftModuleType.DataCenter
            };

            CalibrationRecordSubTypeList = ScannerDataSubType.GetCertificateScannerDataSubTypeList();
            UUTSubTypeList = ScannerDataSubType.GetDUTScannerDataSubTypeList();

            // The adjustment setting appears only for a non-Gen2 recognizer whose UUT type is a
            // digital pressure gauge or a digital barometer. A null UUTConfiguration collapses it.
            if (UUTConfiguration != null && IsGen2Recognizer == false && (UUTConfiguration.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE || UUTConfiguration.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER))
            {
                IsAdjustmentEnableSettingVisibility = Visibility.Visible;
            }
            else
            {
                IsAdjustmentEnableSettingVisibility = Visibility.Collapsed;
            }

            // The locomotive gauge type gets its own service-condition list; every other case,
            // including a null UUTConfiguration, gets the general list.
            if (UUTConfiguration != null && UUTConfiguration.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE) //机车
            {
                ServiceConditionList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType_Locomotive());
            }
            else
            {
                ServiceConditionList = new ObservableCollection<ServiceConditionType>(ServiceConditionType.GetServiceConditionType());
            }

            // For these UUT types both the station number and the layout method are hidden,
            // overriding the value set from isGen2Recognizer above.
            if (UUTConfiguration != null && (UUTConfiguration.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER || UUTConfiguration.UUTTypeID == UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR))
            {
                IsShowStationNumber = false;
                IsShowLayoutMethod = false;
            }
            // Selects the first service condition; an empty list leaves the selection null.
            SelectedServiceCondition = ServiceConditionList.FirstOrDefault();

            // The commands are created before the loaders run, so they exist even if a loader
            // changes state that a command depends on.
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            RecognizerCommConfigCommand = new DelegateCommand(RecognizerCommConfig);
            OpenINTELRConfigWindowCommand = new DelegateCommand(OpenINTELRConfigWindow);

            OnScannerDataTypeCommand = new DelegateCommand(OnScannerDataType);
            OnScanResultModuleChangeCommand = new DelegateCommand(OnScanResultModuleChange);
            ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
            PressureStationInfoConfigCommand = new DelegateCommand(PressureStationInfoConfig);
            DUTCommunicationConfigCommand = new DelegateCommand(DUTCommunicationConfig);

            EnvironmentDeviceAlarmSettingCommand = new DelegateCommand(EnvironmentDeviceAlarmSetting);

            FieldVisibilityChangeCommand = new DelegateCommand<StationFieldConfig>(FieldVisibilityChange);

            // Query field options are initialized before the query field settings, and both run
            // before the settings files are loaded.
            InitializeQueryFieldSettingOptions();
            InitializeQueryFieldSettings();

            // Fixed load order: common INI settings, DUT field settings, station settings,
            // shortcut keys, then the uniqueness-check type.
            LoadCommomSettings();
            LoadDUTFiledSettings();
            LoadStationSettings();
            LoadShortcutKeySettings();
            LoadUUTUniquenessCheckType();

            // Without a TestConfiguration, the measurement-standard, altitude, reference-stability
            // and business-type commands stay null, and no solution data is loaded.
            if (TestConfiguration != null)
            {
                AddMeasurementStandarCommand = new DelegateCommand(AddMeasurementStandar);
                // Edit and Delete can run only while CanOperateMeasurementStandar is true. Add and
                // the double-click edit have no such guard.
                EditMeasurementStandarCommand = new DelegateCommand(EditMeasurementStandar, () => CanOperateMeasurementStandar);
                DeleteMeasurementStandarCommand = new DelegateCommand(DeleteMeasurementStandar, () => CanOperateMeasurementStandar);
                DoubleEditMeasurementStandarCommand = new DelegateCommand(DoubleEditMeasurementStandar);
                AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);

                ReferenceStableConfigCommand = new DelegateCommand(ReferenceStableConfig);
                OnBusinessTypeCheckedCommand = new DelegateCommand(OnBusinessTypeChecked);

                // Looks up the subscribed solution by the global client ID and the configuration's
                // TestSolution.ID, so TestSolution must be non-null at this point.
                CurrentCalibrationSolution = SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(TestConfigurationGlobal.ClientID, TestConfiguration.TestSolution.ID);

                // The reference config and measurement standards are loaded only when a solution
                // was found. InitCalProfile runs in either case.
                if (CurrentCalibrationSolution != null)
                {
                    CurrentCalibrationSolution.LoadReferenceConfig();
                    InitTestSolutionMeasureStandar();
                    InitTestSolutionUsingReference();
                }

                InitCalProfile();
            }
        }

        #region 公共配置加载

        /// <summary>
        /// 加载通用参数配置文件
        /// </summary>
        private void LoadCommomSettings()
        {
            // Each flag follows the same pattern: reset the GlobalParam value to its default, read
            // the key, and override only on an exact match. Flags that default to off become on
            // only for "1"; any other value, such as "true" or a blank, keeps the default.
            GlobalParam.Instance.AutoUploadCalData = false;
            string autoUploadCalData = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "AutoUploadCalData");

            if (autoUploadCalData.Equals("1")) GlobalParam.Instance.AutoUploadCalData = true;

            GlobalParam.Instance.OnlyAutoUploadCalPassData = false;
            string onlyAutoUploadCalPassData = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "OnlyAutoUploadCalPassData");

            if (onlyAutoUploadCalPassData.Equals("1")) GlobalParam.Instance.OnlyAutoUploadCalPassData = true;

            GlobalParam.Instance.IsSaveStationUUT = false;
            string isSaveStationUUT = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "IsSaveStationUUT");
            if (isSaveStationUUT.Equals("1")) GlobalParam.Instance.IsSaveStationUUT = true;

            // Starts at the first list entry. It is replaced only when the INI value parses as an
            // int that matches an entry's TypeID. For example, "7" with no TypeID 7 keeps the
            // first entry.
            CurrentScannerDataType = ScanDataTypeList[0];
            string scannerDataType = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerDataType");
            if (!string.IsNullOrEmpty(scannerDataType))
            {
                int dataType;
                if (int.TryParse(scannerDataType, out dataType))
                {
                    StationScannerDataType infotype = ScanDataTypeList.FirstOrDefault(m => m.TypeID == dataType);
                    if (infotype != null)
                    {
                        CurrentScannerDataType = infotype;
                    }
                }
            }

            // GlobalParam gets the resolved value, so a missing or invalid INI entry still leaves
            // a valid scanner data type there.
            GlobalParam.Instance.StationScannerDataType = CurrentScannerDataType;

            // Resolved the same way as the data type. Because of the list order, an invalid or
            // missing value yields UUTManagement.
            CurrentScanResultModule = ScanResultModules[0];
            string scannerResultSource = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerResultSource");
            if (!string.IsNullOrEmpty(scannerResultSource))
            {
                int resultSource;
                if (int.TryParse(scannerResultSource, out resultSource))
                {
                    ScannerSoftModuleType infotype = ScanResultModules.FirstOrDefault(m => m.TypeID == resultSource);
                    if (infotype != null)
                    {
                        CurrentScanResultModule = infotype;
                    }
                }
            }

            GlobalParam.Instance.StationScannerResultSource = CurrentScanResultModule;

            // The DAO loads the setting into GlobalParam, and the view model then copies it from
            // there.
            GlobalParamDAO.LoadSimpleQRContentSetting();
            IsSimpleQRContent = GlobalParam.Instance.IsSimpleQRContent;

            // The SystemSet fields go by ref, so the helpers can update the stored record. Guid
            // and CalibrationRecordNo are the fallback subtypes passed in.
            CurrectUUTSubType = GetBarCodeSetting_Content(ref _UUTSubTypeSet, ScannerDataSubType.Guid);
            IsSimpleQRContentCalibrationRecord = GetBarCodeSetting_IsSimpleQRContent(ref _IsSimpleQRContentCalibrationRecordSet);
            CurrentCalibrationRecordSubType = GetBarCodeSetting_Content(ref _CalibrationRecordSubTypeSet, ScannerDataSubType.CalibrationRecordNo);

            // This flag and the camera flags below default to on, so only an exact "0" turns them
            // off.
            GlobalParam.Instance.EnabledScannedPromptSound = true;
            string enabledScannedPromptSound = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "EnabledScannedPromptSound");
            if (enabledScannedPromptSound.Equals("0")) GlobalParam.Instance.EnabledScannedPromptSound = false;

            GlobalParam.Instance.EnableStationCalFinishPassPromptSound = false;
            string enableStationCalFinishPassPromptSound = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishPassPromptSound");
            if (enableStationCalFinishPassPromptSound.Equals("1")) GlobalParam.Instance.EnableStationCalFinishPassPromptSound = true;

            GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound = false;
            string enableStationCalFinishUnPassPromptSound = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishUnPassPromptSound");
            if (enableStationCalFinishUnPassPromptSound.Equals("1")) GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound = true;

            GlobalParam.Instance.AutomaticSynchronizationEnabled = true;
            string automaticSynchronizationEnabled = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutomaticSynchronizationEnabled");
            if (automaticSynchronizationEnabled.Equals("0")) GlobalParam.Instance.AutomaticSynchronizationEnabled = false;

            GlobalParam.Instance.IsShowManualSynchronization = false;
            string isShowManualSynchronization = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsShowManualSynchronization");
            if (isShowManualSynchronization.Equals("1")) GlobalParam.Instance.IsShowManualSynchronization = true;

            //（自定义模块）自动开始预覆盖模式
            GlobalParam.Instance.IsAutoGenerateModel = true;
            string isAutoGenerateModel = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "IsAutoGenerateModel");
            if (isAutoGenerateModel.Equals("0")) GlobalParam.Instance.IsAutoGenerateModel = false;

            //（自定义模块）自动开启待机功能
            GlobalParam.Instance.AutoStandbyEnabled = true;
            string autoStandbyEnabled = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutoStandbyEnabled");
            if (autoStandbyEnabled.Equals("0")) GlobalParam.Instance.AutoStandbyEnabled = false;

            //（自定义模块）设置自动待机功能的触发时间
            GlobalParam.Instance.AutoStandbyWaitingTime = 15;
            string autoStandbyWaitingTime = INIFile.ReadINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "AutoStandbyWaitingTime");
            int waitingTime;
            if (int.TryParse(autoStandbyWaitingTime, out waitingTime)) GlobalParam.Instance.AutoStandbyWaitingTime = waitingTime;

            // Copies only the upload, station UUT and prompt sound flags into bound properties.
            // The camera and standby values stay in GlobalParam only.
            EnabledAutoUploadCalibrationData = GlobalParam.Instance.AutoUploadCalData;
            OnlyAutoUploadCalPassData = GlobalParam.Instance.OnlyAutoUploadCalPassData;
            IsSaveStationUUT = GlobalParam.Instance.IsSaveStationUUT;
            EnabledScannedPromptSound = GlobalParam.Instance.EnabledScannedPromptSound;
            EnableStationCalFinishPassPromptSound = GlobalParam.Instance.EnableStationCalFinishPassPromptSound;
            EnableStationCalFinishUnPassPromptSound = GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound;
        }

        /// <summary>
        /// Returns false if an exception is caught or if SystemSetDAO rejects the scanner records.
        /// The INI writes and GlobalParam updates happen before that write, so a false result can
        /// follow partly applied changes.
        /// </summary>
        protected virtual bool SaveCommomSettings()
        {
            try
            {
                // Runs first, so the INI write below stores the text currently selected in the
                // combo box. A null combo view model throws here, and the catch turns that into a
                // false result.
                UUTUniquenessCheckSelectNO = UUTUniquenessCheckComboBoxViewModel.SelectedItemText;

                INIFile.WriteINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "AutoUploadCalData", EnabledAutoUploadCalibrationData ? "1" : "0");
                INIFile.WriteINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "OnlyAutoUploadCalPassData", OnlyAutoUploadCalPassData ? "1" : "0");
                INIFile.WriteINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "UserPlugin", "IsSaveStationUUT", IsSaveStationUUT ? "1" : "0");
                // Stores the TypeID as text, which LoadCommomSettings parses back with
                // int.TryParse.
                INIFile.WriteINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerDataType", CurrentScannerDataType.TypeID.ToString());
                INIFile.WriteINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "EnabledScannedPromptSound", EnabledScannedPromptSound ? "1" : "0");
                INIFile.WriteINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishPassPromptSound", EnableStationCalFinishPassPromptSound ? "1" : "0");
                INIFile.WriteINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "EnableStationCalFinishUnPassPromptSound", EnableStationCalFinishUnPassPromptSound ? "1" : "0");
                INIFile.WriteINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "UUTUniquenessCheckSelectNO", UUTUniquenessCheckSelectNO);

                GlobalParam.Instance.AutoUploadCalData = EnabledAutoUploadCalibrationData;
                GlobalParam.Instance.IsSaveStationUUT = IsSaveStationUUT;
                GlobalParam.Instance.StationScannerDataType = CurrentScannerDataType;
                GlobalParam.Instance.OnlyAutoUploadCalPassData = OnlyAutoUploadCalPassData;
                GlobalParam.Instance.EnabledScannedPromptSound = EnabledScannedPromptSound;
                GlobalParam.Instance.EnableStationCalFinishPassPromptSound = EnableStationCalFinishPassPromptSound;
                GlobalParam.Instance.EnableStationCalFinishUnPassPromptSound = EnableStationCalFinishUnPassPromptSound;

                // The result source and barcode subtypes are saved only when that configuration is
                // shown or IsXCal is set; otherwise the stored values are left as they were.
                if (IsShowScanCodeResultSourceConfig || IsXCal)
                {
                    INIFile.WriteINIValue(Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.MySettingsFile, "Common", "StationScannerResultSource", CurrentScanResultModule.TypeID.ToString());
                    GlobalParam.Instance.StationScannerResultSource = CurrentScanResultModule;
                    List<SystemSet> systemSets = new List<SystemSet>();
                    // Compares against the same static members used to fill ScanResultModules in
                    // the constructor.
                    if (CurrentScanResultModule == ScannerSoftModuleType.UUTManagement) //数据源为UUT管理
                    {
                        GlobalParam.Instance.IsSimpleQRContent = IsSimpleQRContent;
                        GlobalParamDAO.SaveSimpleQRContentSetting();
                        MakerProvider.MakerInstance.SubDataType = CurrectUUTSubType;
                        // SubTypeName becomes the record's Value before the record is added for
                        // persistence.
                        _UUTSubTypeSet.Value = CurrectUUTSubType.SubTypeName;
                        systemSets.Add(_UUTSubTypeSet);
                    }
                    else if (CurrentScanResultModule == ScannerSoftModuleType.DataCenter) //数据源为证书管理
                    {
                        // The DataCenter branch saves two records: the simple-QR flag and the
                        // calibration record subtype. It also pushes both values to
                        // MakerProvider.MakerInstance.
                        _IsSimpleQRContentCalibrationRecordSet.SetBoolValue(IsSimpleQRContentCalibrationRecord);
                        systemSets.Add(_IsSimpleQRContentCalibrationRecordSet);
                        MakerProvider.MakerInstance.IsSimpleQRContentCalibrationRecord = IsSimpleQRContentCalibrationRecord;
                        _CalibrationRecordSubTypeSet.Value = CurrentCalibrationRecordSubType.SubTypeName;
                        systemSets.Add(_CalibrationRecordSubTypeSet);
                        MakerProvider.MakerInstance.CalibrationRecordDataType = CurrentCalibrationRecordSubType;
                    }
                    // The list is empty when the module matches neither branch, and then no
                    // SystemSet write is attempted.
                    if (systemSets.Count > 0)
                    {
                        if (SystemSetDAO.SetScannerSetting(systemSets) == false)
                            return false;
                    }
                }

                // Runs only when the scanner records were saved or none were needed, because an
                // earlier rejection has already returned false.
                if (IsGen2Recognizer)
                {
                    SaveINTELRConfig();
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// Accepts only a StationScannerDataType parameter; null or any other type leaves
        /// CurrentScannerDataType unchanged.
        /// </summary>
        private void OnScannerDataType(object param)
        {
            if (param is StationScannerDataType index)
            {
                CurrentScannerDataType = index;
            }
        }

        #endregion
    }
}
