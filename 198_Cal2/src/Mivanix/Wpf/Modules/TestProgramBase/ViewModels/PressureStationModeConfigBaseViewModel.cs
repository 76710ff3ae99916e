/*
 * Holds the settings edited on a pressure station-mode configuration screen as a WPF view model:
 * plain values, field and query settings for each DUT field, scanner and barcode options, prompt
 * sounds, shortcut-key flags and calibration parameters. Most settable properties write a backing
 * field through SetPropertyValue, which raises the change notification the bindings rely on.
 * Several flags are computed on each read from product, installer, plugin or scanner state, and
 * they raise no notification of their own. Setting TestConfiguration also refreshes
 * UUTConfiguration from it. Setting CurrentScannerDataType also announces
 * IsShowScanCodeResultSourceConfig, which depends on it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Core;
using Cal2.Core.Extensions;

using Cal2.DataAccess;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using ACalAPIService.DtoConverters;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

#pragma warning disable CA1416
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public partial class PressureStationModeConfigBaseViewModel : ViewModel
    {

        #region protected or virtual 成员变量
        /// <summary>
        /// Maps the keys "UUTCategory" and "UUTName" to display strings from CommonString. The
        /// dictionary is protected and mutable, so derived view models can read it or add entries.
        /// Reading any other key with the indexer throws KeyNotFoundException, so use TryGetValue
        /// for keys that may not be present.
        /// </summary>
        protected Dictionary<string, string> Auditors = new Dictionary<string, string>()
        {
             {"UUTCategory",CommonString.String_UUT},
             {"UUTName",CommonString.String_UUTName}
        };
        #endregion


        #region 公共属性
        /// <summary>
        /// Virtual, and the base getter returns an empty string, so a derived view model that has a
        /// station configuration file overrides this to supply its path.
        /// </summary>
        public virtual string StationConfigFilePath
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Same pattern as StationConfigFilePath: a derived class overrides this to give the
        /// calibration configuration path.
        /// </summary>
        public virtual string CalibrationConfigFilePath
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Backing field for TestConfiguration. Write it through the property so that
        /// UUTConfiguration is refreshed as well.
        /// </summary>
        private TestProgramConfiguration _TestConfiguration;
        public TestProgramConfiguration TestConfiguration
        {

            get
            {
                return _TestConfiguration;
            }
            // The notification is raised first, then UUTConfiguration is rebuilt from the new
            // value's Configuration. The bool from SetPropertyValue is ignored, so assigning the
            // same object again still runs Clone again. When the value or its Configuration is
            // null, UUTConfiguration is not cleared and keeps what it held before.
            set
            {
                SetPropertyValue(ref _TestConfiguration, value, () => TestConfiguration);
                if (null != _TestConfiguration?.Configuration)
                {
                    // Stores the result of Clone<UUTConfiguration>() rather than the Configuration
                    // reference taken from TestConfiguration.
                    UUTConfiguration = _TestConfiguration.Configuration.Clone<UUTConfiguration>();
                }
            }
        }


        /// <summary>
        /// Selected subscribed test solution. The setter only stores the value and notifies.
        /// </summary>
        private SubscribedTestSolutionDataView _CurrentCalibrationSolution;
        public SubscribedTestSolutionDataView CurrentCalibrationSolution
        {

            get
            {
                return _CurrentCalibrationSolution;
            }
            set
            {
                SetPropertyValue(ref _CurrentCalibrationSolution, value, () => CurrentCalibrationSolution);
            }
        }

        /// <summary>
        /// Passes the property name as a string literal, while most setters here pass a lambda. If
        /// the property is renamed, this literal must be changed too, or the notification will name
        /// a property that does not exist.
        /// </summary>
        public bool IsInitDUTCalibrationProfile
        {
            get
            {
                return _IsInitDUTCalibrationProfile;
            }
            set
            {
                SetPropertyValue(ref _IsInitDUTCalibrationProfile, value, "IsInitDUTCalibrationProfile");
            }
        }

        public bool IsConSTSoftware
        {
            get
            {
                // This is true only for the Mivanix company edition. It is checked separately
                // from IsTelveriaSoftware, so both can be false for any other company.
                return ACalProductInfo.Company == CompanyName.Mivanix;
            }
        }

        public bool IsTelveriaSoftware
        {
            get
            {
                // This is true only for the Telveria company edition.
                return ACalProductInfo.Company == CompanyName.Telveria;
            }
        }

        /// <summary>
        /// Flag for saving the station's UUT data. The setter stores the value and notifies, with
        /// no side effects.
        /// </summary>
        public bool IsSaveStationUUT
        {
            get
            {
                return _IsSaveStationUUT;
            }
            set
            {
                SetPropertyValue(ref _IsSaveStationUUT, value, () => IsSaveStationUUT);
            }
        }
        /// <summary>
        /// Auto-upload switch. Whether the option is visible at all is decided separately by
        /// EnabledAutoUploadCalDataVisibility.
        /// </summary>
        private bool _EnabledAutoUploadCalibrationData;
        public bool EnabledAutoUploadCalibrationData
        {
            get
            {
                return _EnabledAutoUploadCalibrationData;
            }
            set
            {
                SetPropertyValue(ref _EnabledAutoUploadCalibrationData, value, () => EnabledAutoUploadCalibrationData);
            }
        }
        /// <summary>
        /// Stored independently of EnabledAutoUploadCalibrationData. Neither setter changes the
        /// other flag.
        /// </summary>
        private bool _OnlyAutoUploadCalPassData;
        public bool OnlyAutoUploadCalPassData
        {
            get
            {
                return _OnlyAutoUploadCalPassData;
            }
            set
            {
                SetPropertyValue(ref _OnlyAutoUploadCalPassData, value, () => OnlyAutoUploadCalPassData);
            }
        }
        /// <summary>
        /// Computed on every read by comparing the installer profile's SoftVersion with
        /// WelteNixwareVersion.XCal. It raises no change notification, so a binding sees a new
        /// value only when it re-reads the property.
        /// </summary>
        public bool IsXCal
        {
            get
            {
                return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            }
        }
        /// <summary>
        /// True when IsXCal is true, or when the user plugin is enabled and its upload-record
        /// switch is on. Example: IsXCal false, Enabled true and EnabledUploadRecord false gives
        /// false. Like IsXCal, it is computed and never announced.
        /// </summary>
        public bool EnabledAutoUploadCalDataVisibility
        {
            get
            {
                return IsXCal || (UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadRecord);
            }
        }
        /// <summary>
        /// The setter does no range check, so any int, including zero or a negative value, is
        /// stored and notified.
        /// </summary>
        private int _StationNumber;
        public int StationNumber
        {

            get
            {
                return _StationNumber;
            }
            set
            {
                SetPropertyValue(ref _StationNumber, value, () => StationNumber);
            }
        }
        /// <summary>
        /// Change flag for the general station information. The setter only records it and
        /// notifies.
        /// </summary>
        private bool _IsGeneralStationInfoChanged;
        public bool IsGeneralStationInfoChanged
        {
            get
            {
                return _IsGeneralStationInfoChanged;
            }
            set
            {
                SetPropertyValue(ref _IsGeneralStationInfoChanged, value, () => IsGeneralStationInfoChanged);
            }
        }


        /// <summary>
        /// The setter notifies only when the whole collection is replaced. Items added to or
        /// removed from the ObservableCollection are reported by the collection itself.
        /// </summary>
        private ObservableCollection<PressureStationInfo> _PressureStationInfomation;
        public ObservableCollection<PressureStationInfo> PressureStationInfomation
        {
            get
            {
                return _PressureStationInfomation;
            }
            set
            {
                SetPropertyValue(ref _PressureStationInfomation, value, () => PressureStationInfomation);
            }
        }
        /// <summary>
        /// Virtual with a base result of false. A derived view model overrides it to show the DUT
        /// communication settings.
        /// </summary>
        public virtual bool IsShowDUTCommunicationConfig
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Controls whether the station number is shown. It is not linked to StationNumber itself.
        /// </summary>
        private bool _IsShowStationNumber;
        public bool IsShowStationNumber
        {

            get
            {
                return _IsShowStationNumber;
            }
            set
            {
                SetPropertyValue(ref _IsShowStationNumber, value, () => IsShowStationNumber);
            }
        }
        /// <summary>
        /// Layout choice for the stations. The setter stores and notifies with no further checks.
        /// </summary>
        public LayoutMethod StationLayoutMethod
        {
            get
            {
                return _StationLayoutMethod;
            }
            set
            {
                SetPropertyValue(ref _StationLayoutMethod, value, () => StationLayoutMethod);
            }
        }
        /// <summary>
        /// Environment range flag. The setter stores and notifies with no side effects.
        /// </summary>
        public bool IsEnviromentUsingRange
        {
            get
            {
                return _IsEnviromentUsingRange;
            }
            set
            {
                SetPropertyValue(ref _IsEnviromentUsingRange, value, () => IsEnviromentUsingRange);
            }
        }
        /// <summary>
        /// Holds a WPF Visibility value instead of a bool, so the view can bind it straight to a
        /// Visibility property without a converter.
        /// </summary>
        public Visibility IsAdjustmentEnableSettingVisibility
        {
            get
            {
                return _IsAdjustmentEnableSettingVisibility;
            }
            set
            {
                SetPropertyValue(ref _IsAdjustmentEnableSettingVisibility, value, () => IsAdjustmentEnableSettingVisibility);
            }
        }
        /// <summary>
        /// Adjustment flag. It is independent of IsAdjustmentEnableSettingVisibility, which only
        /// governs whether the setting is shown.
        /// </summary>
        private bool _IsPerformAdjustment;
        public bool IsPerformAdjustment
        {
            get
            {
                return _IsPerformAdjustment;
            }
            set
            {
                SetPropertyValue(ref _IsPerformAdjustment, value, () => IsPerformAdjustment);
            }
        }
        /// <summary>
        /// Chooses whether DUT data is queried through the DUT module. The setter only stores the
        /// value and notifies.
        /// </summary>
        private bool _QueryDUTByDUTModule;
        public bool QueryDUTByDUTModule
        {

            get
            {
                return _QueryDUTByDUTModule;
            }
            set
            {
                SetPropertyValue(ref _QueryDUTByDUTModule, value, () => QueryDUTByDUTModule);
            }
        }


        /// <summary>
        /// The private setter means only code in this class assigns the command. Until it does, the
        /// property is null and a bound control has no command to run.
        /// </summary>
        public IDelegateCommand  PressureStationInfoConfigCommand { get; private set; }
      


        /// <summary>
        /// Same rule as PressureStationInfoConfigCommand: the command is assigned only from within
        /// this class.
        /// </summary>
        public IDelegateCommand DUTCommunicationConfigCommand { get; private set; }

        /// <summary>
        /// Starts true and the property has no setter, so only an assignment to the field changes
        /// it. Such an assignment raises no notification through this getter.
        /// </summary>
        private bool _IsShowTAR = true;
        public bool IsShowTAR
        {
            get
            {
                return _IsShowTAR;
            }
        }
        /// <summary>
        /// Each StationFieldConfig property from here through OtherInformationFieldConfig follows
        /// one pattern: a private backing field, a getter, and a setter that notifies on change.
        /// Each is null until something assigns it.
        /// </summary>
        private StationFieldConfig _DUTCategoryFieldConfig;
        public StationFieldConfig DUTCategoryFieldConfig
        {
            get
            {
                return _DUTCategoryFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _DUTCategoryFieldConfig, value, () => DUTCategoryFieldConfig);
            }
        }
        private StationFieldConfig _DUTNameFieldConfig;
        public StationFieldConfig DUTNameFieldConfig
        {
            get
            {
                return _DUTNameFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _DUTNameFieldConfig, value, () => DUTNameFieldConfig);
            }
        }
        private StationFieldConfig _FactoryNoFieldConfig;
        public StationFieldConfig FactoryNoFieldConfig
        {
            get
            {
                return _FactoryNoFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _FactoryNoFieldConfig, value, () => FactoryNoFieldConfig);
            }
        }
        /// <summary>
        /// Customer field settings, with the same store-and-notify setter as the properties around
        /// it.
        /// </summary>
        private StationFieldConfig _CustomerFieldConfig;
        public StationFieldConfig CustomerFieldConfig
        {
            get
            {
                return _CustomerFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _CustomerFieldConfig, value, () => CustomerFieldConfig);
            }
        }
        private StationFieldConfig _DUTModelFieldConfig;
        public StationFieldConfig DUTModelFieldConfig
        {
            get
            {
                return _DUTModelFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _DUTModelFieldConfig, value, () => DUTModelFieldConfig);
            }
        }
        private StationFieldConfig _ManufacturerFieldConfig;
        public StationFieldConfig ManufacturerFieldConfig
        {
            get
            {
                return _ManufacturerFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _ManufacturerFieldConfig, value, () => ManufacturerFieldConfig);
            }
        }
        private StationFieldConfig _SampleNoFieldConfig;
        public StationFieldConfig SampleNoFieldConfig
        {
            get
            {
                return _SampleNoFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _SampleNoFieldConfig, value, () => SampleNoFieldConfig);
            }
        }
        /// <summary>
        /// DUT number field settings. CurrentScannerDataType can also target DUT numbers, but the
        /// two properties are not linked.
        /// </summary>
        private StationFieldConfig _DUTNoFieldConfig;
        public StationFieldConfig DUTNoFieldConfig
        {
            get
            {
                return _DUTNoFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _DUTNoFieldConfig, value, () => DUTNoFieldConfig);
            }
        }
        private StationFieldConfig _ConsignationNoFieldConfig;
        public StationFieldConfig ConsignationNoFieldConfig
        {
            get
            {
                return _ConsignationNoFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _ConsignationNoFieldConfig, value, () => ConsignationNoFieldConfig);
            }
        }
        /// <summary>
        /// First of two reserve fields. ReserveNoTwoFieldConfig below is the second, with identical
        /// handling.
        /// </summary>
        private StationFieldConfig _ReserveNoOneFieldConfig;
        public StationFieldConfig ReserveNoOneFieldConfig
        {
            get
            {
                return _ReserveNoOneFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _ReserveNoOneFieldConfig, value, () => ReserveNoOneFieldConfig);
            }
        }
        private StationFieldConfig _ReserveNoTwoFieldConfig;
        public StationFieldConfig ReserveNoTwoFieldConfig
        {
            get
            {
                return _ReserveNoTwoFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _ReserveNoTwoFieldConfig, value, () => ReserveNoTwoFieldConfig);
            }
        }
        private StationFieldConfig _ServiceConditionFieldConfig;
        public StationFieldConfig ServiceConditionFieldConfig
        {
            get
            {
                return _ServiceConditionFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _ServiceConditionFieldConfig, value, () => ServiceConditionFieldConfig);
            }
        }
        private StationFieldConfig _CalFeeFieldConfig;
        public StationFieldConfig CalFeeFieldConfig
        {
            get
            {
                return _CalFeeFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _CalFeeFieldConfig, value, () => CalFeeFieldConfig);
            }
        }
        private StationFieldConfig _DUTInstallLocationFieldConfig;
        public StationFieldConfig DUTInstallLocationFieldConfig
        {
            get
            {
                return _DUTInstallLocationFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _DUTInstallLocationFieldConfig, value, () => DUTInstallLocationFieldConfig);
            }
        }
        private StationFieldConfig _DUTInstallModeFieldConfig;
        public StationFieldConfig DUTInstallModeFieldConfig
        {
            get
            {
                return _DUTInstallModeFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _DUTInstallModeFieldConfig, value, () => DUTInstallModeFieldConfig);
            }
        }

        /// <summary>
        /// Connection type field settings, following the same pattern as the properties above.
        /// </summary>
        private StationFieldConfig _ConnectionTypeFieldConfig;
        public StationFieldConfig ConnectionTypeFieldConfig
        {
            get
            {
                return _ConnectionTypeFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _ConnectionTypeFieldConfig, value, () => ConnectionTypeFieldConfig);
            }
        }
        private StationFieldConfig _OtherInformationFieldConfig;
        public StationFieldConfig OtherInformationFieldConfig
        {
            get
            {
                return _OtherInformationFieldConfig;
            }
            set
            {
                SetPropertyValue(ref _OtherInformationFieldConfig, value, () => OtherInformationFieldConfig);
            }
        }

        /// <summary>
        /// Command for field visibility changes. It is assigned only inside this class because of
        /// its private setter.
        /// </summary>
        public IDelegateCommand FieldVisibilityChangeCommand { get; private set; }

        /// <summary>
        /// Option lists for what to do when a query returns no result or a different result. With
        /// private set, the collection instances are assigned only by this class, but their items
        /// can still change.
        /// </summary>
        public ObservableCollection<QueryNoResultActionOption> QueryNoResultActionOptions { get; private set; }
        public ObservableCollection<QueryDifferentResultActionOption> QueryDifferentResultActionOptions { get; private set; }
        /// <summary>
        /// Query settings for each field. The set differs from the StationFieldConfig properties:
        /// IndicatorInfo has a query setting but no field config, and DUTCategory has a field
        /// config but no query setting. All are assigned only by this class.
        /// </summary>
        public QueryFieldSetting IndicatorInfoQueryFieldSetting { get; private set; }
        public QueryFieldSetting ConsignationNoQueryFieldSetting { get; private set; }
        public QueryFieldSetting SampleNoQueryFieldSetting { get; private set; }
        public QueryFieldSetting DUTNoQueryFieldSetting { get; private set; }
        public QueryFieldSetting CustomerQueryFieldSetting { get; private set; }
        public QueryFieldSetting UUTNameQueryFieldSetting { get; private set; }
        public QueryFieldSetting ManufacturerQueryFieldSetting { get; private set; }
        public QueryFieldSetting FactoryNoQueryFieldSetting { get; private set; }
        public QueryFieldSetting DUTModelQueryFieldSetting { get; private set; }
        public QueryFieldSetting ReserveNoOneQueryFieldSetting { get; private set; }
        public QueryFieldSetting ReserveNoTwoQueryFieldSetting { get; private set; }
        public QueryFieldSetting ServiceConditionQueryFieldSetting { get; private set; }
        public QueryFieldSetting CalFeeQueryFieldSetting { get; private set; }
        public QueryFieldSetting DUTInstallLocationQueryFieldSetting { get; private set; }
        public QueryFieldSetting DUTInstallModeQueryFieldSetting { get; private set; }
        public QueryFieldSetting ConnectionTypeQueryFieldSetting { get; private set; }
        public QueryFieldSetting OtherInformationQueryFieldSetting { get; private set; }


        /// <summary>
        /// Read-only. The backing field defaults to false and has no setter, so the value changes
        /// only through a field assignment, and that assignment is not announced.
        /// </summary>
        private bool _IsShowTestItemConfig;
        public bool IsShowTestItemConfig
        {
            get
            {
                return _IsShowTestItemConfig;
            }
        }
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true when the scanner type is neither
        /// UnEnable nor Unknown, or when IsGen2Recognizer is true. Example: type UnEnable with
        /// IsGen2Recognizer true gives true. It is computed on read and not announced.
        /// </summary>
        public bool IsShowScannerConfig
        {

            get
            {
                return ScannerProvider.ScannerInstance.ScannerType != ScannerType.UnEnable && (ScannerProvider.ScannerInstance.ScannerType != ScannerType.Unknown) || IsGen2Recognizer;
            }
        }
        /// <summary>
        /// List of selectable scanner data types. Replacing the list notifies, but changes made
        /// inside the existing List&lt;T&gt; do not.
        /// </summary>
        private List<StationScannerDataType> _ScanDataTypeList;
        public List<StationScannerDataType> ScanDataTypeList
        {
            get
            {
                return _ScanDataTypeList;
            }
            set
            {
                SetPropertyValue(ref _ScanDataTypeList, value, () => ScanDataTypeList);
            }
        }
        private StationScannerDataType _CurrentScannerDataType;
        public StationScannerDataType CurrentScannerDataType
        {
            get
            {
                return _CurrentScannerDataType;
            }
            // Also raises IsShowScanCodeResultSourceConfig, because that computed flag reads
            // CurrentScannerDataType. Without this line, the source-module option would not appear
            // or hide when the data type changes. The extra notification is raised even when the
            // value is unchanged.
            set
            {
                SetPropertyValue(ref _CurrentScannerDataType, value, () => CurrentScannerDataType);
                RaisePropertyChanged(() => IsShowScanCodeResultSourceConfig);
            }
        }


        /// <summary>
        /// Always true, so the prompt-sound settings are always shown.
        /// </summary>
        public bool IsShowPromptSoundConfig
        {

            get
            {
                return true;
            }
        }
        /// <summary>
        /// Prompt sound after a scan. The setter stores and notifies.
        /// </summary>
        public bool EnabledScannedPromptSound
        {
            get
            {
                return _EnabledScannedPromptSound;
            }
            set
            {
                SetPropertyValue(ref _EnabledScannedPromptSound, value, () => EnabledScannedPromptSound);

            }
        }
        /// <summary>
        /// Prompt sound when a station finishes calibration with a pass. The unpass case below has
        /// its own flag.
        /// </summary>
        public bool EnableStationCalFinishPassPromptSound
        {
            get
            {
                return _EnableStationCalFinishPassPromptSound;
            }
            set
            {
                SetPropertyValue(ref _EnableStationCalFinishPassPromptSound, value, () => EnableStationCalFinishPassPromptSound);

            }
        }
        /// <summary>
        /// Prompt sound when calibration does not pass. It is set independently of the pass flag,
        /// so both, one or neither can be on.
        /// </summary>
        private bool _EnableStationCalFinishUnPassPromptSound;
        public bool EnableStationCalFinishUnPassPromptSound
        {
            get
            {
                return _EnableStationCalFinishUnPassPromptSound;
            }
            set
            {
                SetPropertyValue(ref _EnableStationCalFinishUnPassPromptSound, value, () => EnableStationCalFinishUnPassPromptSound);
            }
        }


        /// <summary>
        /// Commands for scanner data type and result module changes, assigned only within this
        /// class.
        /// </summary>
        public IDelegateCommand OnScannerDataTypeCommand { get; private set; }
        public IDelegateCommand OnScanResultModuleChangeCommand { get; private set; }

        /// <summary>
        /// True only when the data type is DUTNumber, the user plugin is disabled, and this is not
        /// the XCal version. Example: DUTNumber with the plugin enabled gives false. Only changes
        /// to CurrentScannerDataType announce it, through that property's setter.
        /// </summary>
        public bool IsShowScanCodeResultSourceConfig
        {
            get
            {
                return CurrentScannerDataType == StationScannerDataType.DUTNumber && UserPluginProfile.Enabled == false && IsXCal == false;
            }
        }


        private List<ScannerSoftModuleType> _ScanResultModules;
        public List<ScannerSoftModuleType> ScanResultModules
        {
            get
            {
                return _ScanResultModules;
            }
            // Assigns the field directly with no change notification, unlike the other setters
            // here. A binding shows a replaced list only when it re-reads the property.
            set
            {
                _ScanResultModules = value;
            }
        }
        /// <summary>
        /// Selected result module from ScanResultModules. The setter does not check that the value
        /// is in that list.
        /// </summary>
        private ScannerSoftModuleType _CurrentScanResultModule;
        public ScannerSoftModuleType CurrentScanResultModule
        {
            get
            {
                return _CurrentScanResultModule;
            }
            set
            {
                SetPropertyValue(ref _CurrentScanResultModule, value, () => CurrentScanResultModule);

            }
        }

        #endregion

        #region 存储条码设定
        /// <summary>
        /// Constant strings kept with the barcode settings: one type name and two tag names.
        /// Changing their text changes the names they supply wherever they are used.
        /// </summary>
        private const string TYPE_BARCODESETTING = "BarCodeSetting";
        private const string TAG_ISSIMPLEQRCONTENT = "IsSimpleQRContent";
        private const string TAG_DATATYPE = "DataType";

        /// <summary>
        /// Plain auto-property. Assigning a new list raises no notification.
        /// </summary>
        public List<ScannerDataSubType> UUTSubTypeList { get; set; }

        /// <summary>
        /// Selected UUT barcode subtype. It is not checked against UUTSubTypeList.
        /// </summary>
        private ScannerDataSubType _CurrectUUTSubType;
        public ScannerDataSubType CurrectUUTSubType
        {
            get
            {
                return _CurrectUUTSubType;
            }
            set
            {
                SetPropertyValue(ref _CurrectUUTSubType, value, () => CurrectUUTSubType);
            }
        }
        /// <summary>
        /// QR content option for UUT barcodes. IsSimpleQRContentCalibrationRecord holds the same
        /// option for calibration records separately.
        /// </summary>
        private bool _IsSimpleQRContent;
        public bool IsSimpleQRContent
        {
            get
            {
                return _IsSimpleQRContent;
            }
            set
            {
                SetPropertyValue(ref _IsSimpleQRContent, value, () => IsSimpleQRContent);
            }
        }

        /// <summary>
        /// Calibration record counterpart of UUTSubTypeList. It is also a plain auto-property with
        /// no notification.
        /// </summary>
        public List<ScannerDataSubType> CalibrationRecordSubTypeList { get; set; }
        private ScannerDataSubType _CurrentCalibrationRecordSubType;
        /// <summary>
        /// Selected subtype for calibration record barcodes. The setter does not validate it
        /// against the list.
        /// </summary>
        public ScannerDataSubType CurrentCalibrationRecordSubType
        {
            get
            {
                return _CurrentCalibrationRecordSubType;
            }
            set
            {
                SetPropertyValue(ref _CurrentCalibrationRecordSubType, value, () => CurrentCalibrationRecordSubType);
            }
        }
        private bool _IsSimpleQRContentCalibrationRecord;
        public bool IsSimpleQRContentCalibrationRecord
        {
            get
            {
                return _IsSimpleQRContentCalibrationRecord;
            }
            set
            {
                SetPropertyValue(ref _IsSimpleQRContentCalibrationRecord, value, () => IsSimpleQRContentCalibrationRecord);
            }
        }
        #endregion
        #region 通用界面按键设定

        private bool _BusinessTypeVisibility;
        public bool BusinessTypeVisibility
        {
            get
            {
                return _BusinessTypeVisibility;
            }
            // IsShowBusinessType is set to true only when the value actually changes and the new
            // value is true. Switching visibility off leaves IsShowBusinessType unchanged.
            set
            {
                if (SetPropertyValue(ref _BusinessTypeVisibility, value, () => BusinessTypeVisibility))
                {
                    if (_BusinessTypeVisibility)
                    {
                        IsShowBusinessType = true;
                    }
                }
            }
        }


        /// <summary>
        /// Backing fields for the business type selection, its options and customized business
        /// configurations. No properties for them are declared in this listing.
        /// </summary>
        private BusinessType _BusinessType;

        private ObservableCollection<BusinessType> _BusinessTypeList;

        private ObservableCollection<CustomizedBusinessConfiguration> _CustomizedBusinessConfigurationList;

        private Visibility _AdjustTypeVisibility;

        /// <summary>
        /// Starts false. It is a separate flag from the _CalPlaceList collection and is not updated
        /// when that collection changes.
        /// </summary>
        private bool _IsCalPlaceListChanged = false;
        private ObservableCollection<string> _CalPlaceList;

        #endregion


        #region PußÁ
        /// <summary>
        /// Selected calibration place, alongside the auditor and work medium fields that follow.
        /// </summary>
        private string _CalPlace;

        private string _Auditor;

        private bool _WorkMediumVisibility;

        private ObservableCollection<string> _WorkMediumList;


        private string _WorkMedium;

        /// <summary>
        /// Available pressure calibration methods, held as an observable collection so that item
        /// changes reach the view.
        /// </summary>
        private ObservableCollection<PressureCalibrationMethod> _CalibrationMethodList;

        /// <summary>
        /// Stability and allowed-deviation parameters. Numeric fields default to 0 until assigned.
        /// </summary>
        private double _StabilityParameter;

        private double _AllowDeviationParameter;

        /// <summary>
        /// Switch for a separate negative allowed deviation. _NegativeAllowDeviationParameter holds
        /// that value.
        /// </summary>
        private bool _IsEnableNegativeAllowDeviationParameter;

        private double _NegativeAllowDeviationParameter;

        /// <summary>
        /// Limits on data size and collection time, both ints defaulting to 0.
        /// </summary>
        private int _LimitDataSize;

        private int _LimitCollectionTime;

        /// <summary>
        /// Two parallel over-pressure settings, each with a flag, a percentage and a duration. The
        /// second set uses the 2 suffix.
        /// </summary>
        private bool _IsOverPressure;

        private bool _IsOverPressure2;

        private double _OverPercent;

        private double _OverPercent2;

        private double _OverDuration;

        private double _OverDuration2;

        /// <summary>
        /// Altitude correction switch, followed by its inputs: gravity acceleration, relative
        /// molecular mass, DeltaH and medium density.
        /// </summary>
        private bool _IsEnableAltitudeCorrection;

        private double _GravityAcceleration;

        private int _RelativeMolecularMass;

        private double _DeltaH;

        private double _MediumDensity;

        /// <summary>
        /// Gas medium flag, kept beside the work medium and density fields.
        /// </summary>
        private bool _IsGasMediume;

        private bool _IsShowWindowCommandWorkMedium;

        private bool _IsShowWindowCommandCalPlace;

        /// <summary>
        /// Marks a pressure test solution. The reference device ID and specified-reference flag
        /// follow.
        /// </summary>
        private bool _IsPressureTestSolution;

        private string _MeasurementReferenceDeviceID;

        private bool _IsUsingSpecifiedReferences;

        private bool _SettingWorkMediumBeforeCal;

        private bool _IsAddInnerModuleInfo;

        /// <summary>
        /// Child view model for the lab device group used by the test solution.
        /// </summary>
        private TesSolutionUsingRefrenceGroupViewModel _TestSolutionUsingLabDeviceGroupViewModel;


        /// <summary>
        /// Measurement standard list, with _SelectedMStandarInfo holding the current entry.
        /// </summary>
        private ObservableCollection<MeasurementStandardInfo> _TestSolutionMStandarInfoList;

        private MeasurementStandardInfo _SelectedMStandarInfo;

        /// <summary>
        /// Device reference for the auto reader. Unlike the other fields, its name has no leading
        /// underscore.
        /// </summary>
        private ConfigurableDevice autoReaderDevice;
        #endregion

        /// <summary>
        /// Backing value for the Gen2 recognizer state. IsShowScannerConfig reads IsGen2Recognizer.
        /// </summary>
        private bool _IsGen2Recognizer;

        /// <summary>
        /// Starts false as the recognizer change flag.
        /// </summary>
        private bool _IsRecognizerChanged = false;

        #region UUTCommunication

        /// <summary>
        /// Backing field for UUTConfiguration, which the TestConfiguration setter fills from Clone.
        /// </summary>
        private UUTConfiguration _UUTConfiguration;

        /// <summary>
        /// Service condition options and the current selection.
        /// </summary>
        private ObservableCollection<ServiceConditionType> _ServiceConditionList;

        private ServiceConditionType _SelectedServiceCondition;

        /// <summary>
        /// Calibration items for the UUT communication settings.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList;

        #endregion UUTCommunication

        #region QuickCalKey

        /// <summary>
        /// All seven shortcut-key flags here start true, so each shortcut is enabled until its flag
        /// is set to false.
        /// </summary>
        private bool _IsEnableStartCalibrationShortcutKey = true;

        private bool _IsEnableStopCalibrationShortcutKey = true;

        private bool _IsEnablePauseCalibrationShortcutKey = true;
        private bool _IsEnableStationMoveRightShortcutKey = true;

        private bool _IsEnableStationMoveLeftShortcutKey = true;

        private bool _IsEnableStationMoveDownShortcutKey = true;

        private bool _IsEnableStationMoveUpShortcutKey = true;

        #endregion QuickCalKey
        /// <summary>
        /// Flags for showing the multi-source and multi-channel device settings. Both default to
        /// false.
        /// </summary>
        private bool _IsShowMulitSourceSetting;
        private bool _IsShowMultiChannelDeviceSetting;

        /// <summary>
        /// Multi-select combo box view model for UUT uniqueness checks.
        /// </summary>
        private MultiSelectComboBoxViewModel _UUTUniquenessCheckComboBoxViewModel;

        #region IntelligentRecognizerConfig

        /// <summary>
        /// Child view model for the intelligent recognizer configuration.
        /// </summary>
        private IntelligentRecognizerConfigurationViewModel _INTELRConfigViewModel;

        #endregion IntelligentRecognizerConfig

        /// <summary>
        /// Whether the business type is configured globally. The setter stores the value and
        /// notifies, and has no effect on BusinessTypeVisibility.
        /// </summary>
        public bool GlobalConfigBusinessType
        {
            get
            {
                return _GlobalConfigBusinessType;
            }
            set
            {
                SetPropertyValue(ref _GlobalConfigBusinessType, value, () => GlobalConfigBusinessType);
            }
        }
    }
}
#pragma warning restore CA1416
