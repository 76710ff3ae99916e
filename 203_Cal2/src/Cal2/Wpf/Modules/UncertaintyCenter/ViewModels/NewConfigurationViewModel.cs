/*
 * View model for a dialog that creates or edits an uncertainty configuration through a chain of
 * dependent selections: classification, UUT type, UUT configuration, uncertainty model, then an
 * evaluation record or a manual record. Each selection's property setter loads the next list,
 * caching DAO results in dictionaries, and picks a default, so setting one property cascades down
 * the chain. Device, test solution and graduation choices are held in multi-select combo box view
 * models built from the cached lists. In edit mode, initialization replays the chain in order and
 * then restores the stored choices. OK checks the selection against the chosen setting type,
 * copies it into Configuration and its ConfigProfile, rejects a new duplicate, saves and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Configurations;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base;

using Cal2.DataAccess.Config;


using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewConfigurationViewModel:ViewModel
    {
        #region private field
        private string _Title;
        private bool _IsNew;
        private bool _IsEnable;
        private UncertaintyConfiguration _Configuration;
        private ObservableCollection<UUTClassification> _UUTClassTypeList;
        private UUTClassification _SelectedUUTClassType;
        private ObservableCollection<UUTType> _UUTTypeList;
        private UUTType _SelectedUUTType;
        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        private UUTConfiguration _SelectedUUTConfiguration;

        private ObservableCollection<UncertaintyCalibrationItemType> _UncertaintyCalibrationItemTypeList;
        private UncertaintyCalibrationItemType _SelectedUCalItemType;

        /// <summary>
        /// Uncertainty models keyed by UUT configuration ID, so switching back to a configuration
        /// already visited does not query the DAO again.
        /// </summary>
        private Dictionary<string, ObservableCollection<UncertaintyModel>> _CacheUncertaintyModelList = new Dictionary<string, ObservableCollection<UncertaintyModel>>();
        private ObservableCollection<UncertaintyModel> _UncertaintyModelList;
        private UncertaintyModel _SelectedUncertaintyModel;
        private ObservableCollection<UncertaintyEvaluationRecord> _UncertaintyRecordList;
        private UncertaintyEvaluationRecord _SelectedUncertaintyRecord;
        private MeasuringUncertainty _SelectedManualRecord;
        private ObservableCollection<MeasuringUncertainty> _ManualRecordList;

        /// <summary>
        /// Starts as Auto. OK branches on it: ManualPreview allows no model but needs a manual
        /// record, ModelPreview needs an evaluation record, and Auto skips the measuring range.
        /// </summary>
        private UncertaintySettingType _UncertaintySettingType = UncertaintySettingType.Auto;
        /// <summary>
        /// Keyed by UUT type ID, UUT configuration ID and uncertainty model ID, which are the
        /// arguments of the record query.
        /// </summary>
        private Dictionary<string, ObservableCollection<UncertaintyEvaluationRecord>> _CacheUncertaintyRecordList = new Dictionary<string, ObservableCollection<UncertaintyEvaluationRecord>>();
        /// <summary>
        /// Manual measuring-uncertainty records keyed by UUT configuration ID; unlike the
        /// evaluation records, they do not depend on the selected model.
        /// </summary>
        private Dictionary<string, ObservableCollection<MeasuringUncertainty>> _CacheManualRecordList = new Dictionary<string, ObservableCollection<MeasuringUncertainty>>();

        /// <summary>
        /// Subscribed test solutions keyed by UUT type ID, filled lazily by the SelectedUUTType
        /// setter.
        /// </summary>
        private Dictionary<int, ObservableCollection<SubscribedTestSolutionDataView>> _SubscribedSolutionList = new Dictionary<int,ObservableCollection<SubscribedTestSolutionDataView>>();


        private MultiSelectComboBoxViewModel _TestSolutionComboBoxViewModel;

        /// <summary>
        /// Reference devices keyed by classification ID. The dictionary stays null until the first
        /// UUT type is selected, and only class IDs 100, 200 and 600 ever get an entry.
        /// </summary>
        private Dictionary<int, ObservableCollection<LabDeviceView>> _CacheReferences;
        private MultiSelectComboBoxViewModel _LabDeviceComboBoxViewModel;

        /// <summary>
        /// Multimeter-like devices keyed by classification ID. Every class gets an entry, with the
        /// same three device types.
        /// </summary>
        private Dictionary<int, ObservableCollection<LabDeviceView>> _CacheMultimeters;
        private MultiSelectComboBoxViewModel _MultimeterComboBoxViewModel;

        private bool _IsShowGraduationType;
        private ObservableCollection<UUTType> _GraduationTypeList;
        private MultiSelectComboBoxViewModel _GraduationTypeComboBoxViewModel;

        /// <summary>
        /// True only for classification ID 100; the range fields below are read by OK only while it
        /// is true.
        /// </summary>
        private bool _IsShowMeasureRangeType;
        private string _RangeLRV;
        private string _RangeURV;
        private Unit _RangeUnit;
        /// <summary>
        /// Filled from Unit.GetPressureUnits during initialization.
        /// </summary>
        private List<Unit> _PressureUnitList;
        #endregion

        #region public property
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// Runs RangeTextChanged, which empties a range box whose text does not parse as a number.
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, () => IsNew); }
        }
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
        }

        public UncertaintyConfiguration Configuration
        {
            get { return _Configuration; }
            set { SetPropertyValue(ref _Configuration, value, () => Configuration); }
        }
        public ObservableCollection<UUTClassification> UUTClassTypeList
        {
            get
            {
                return _UUTClassTypeList;
            }
            set
            {
                SetPropertyValue(ref _UUTClassTypeList, value, () => UUTClassTypeList);
            }
        }
        public UUTClassification SelectedUUTClassType
        {
            get
            {
                return _SelectedUUTClassType;
            }
            // The UUT type list is replaced only when SetPropertyValue reports a change. It leaves
            // out types for which IsLabDeviceTemperatureUUTType is true, and its first entry
            // becomes the selected type. An empty list yields a null type, and that setter returns
            // early on null.
            set
            {
                if (SetPropertyValue(ref _SelectedUUTClassType, value, () => SelectedUUTClassType))
                {
                    UUTTypeList = new ObservableCollection<UUTType>(UUTTypeHelper.GetUUTTypes(value.ClassID).Where(t=>!t.IsLabDeviceTemperatureUUTType()));
                    SelectedUUTType = UUTTypeList.FirstOrDefault();
                }
            }
        }
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, () => UUTTypeList); }
        }
        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            // Drives most of the cascade. It loads the configurations for the type and preselects
            // the one whose ID equals the type's default industry standard from GlobalParam; if
            // none matches, the configuration stays null. It fills the solution, reference and
            // multimeter caches, decides whether the graduation and range inputs are shown,
            // rebuilds each combo box with an empty selection, and refreshes the calibration item
            // types.
            set
            {                
                if (SetPropertyValue(ref _SelectedUUTType, value, () => SelectedUUTType))
                {
                    if (value == null) return;
                     var defaultStandardID = GlobalParam.Instance.IndustryStandardSettings.FirstOrDefault(o => o.UUTTypeID == value.UUTTypeID).DefaultIndustryStandardID;
                    UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(value,IsNew));
                    SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == defaultStandardID);

                    if (!SubscribedSolutionList.ContainsKey(value.UUTTypeID))
                        SubscribedSolutionList.Add(value.UUTTypeID, TestSolutionAuthorityHelper.GetUserTestSolutionDataViewsByUUTType(TestConfigurationGlobal.ClientID, value.ClassID, value));

                    if (CacheReferences==null)CacheReferences=new Dictionary<int, ObservableCollection<LabDeviceView>>();
                    if (!CacheReferences.ContainsKey(SelectedUUTType.ClassID))
                    {
                        // Reference device types depend on the class ID. 100 loads digital
                        // pressure gauges, pressure calibrators and piston gauges. 200 loads
                        // temperature sensors and gauges, and 600 adds dewpoint meters. Other
                        // class IDs get no entry.
                        if (SelectedUUTType.ClassID == 100)
                            CacheReferences.Add(SelectedUUTType.ClassID, LabDeviceViewDAO.GetLabDeviceViews(DeviceType.DigitalPressureGauge, DeviceType.PressureCalibrator, DeviceType.PistonGauge));
                        else if (SelectedUUTType.ClassID == 200)
                            CacheReferences.Add(SelectedUUTType.ClassID, LabDeviceViewDAO.GetLabDeviceViews(DeviceType.TemperatureSensor,DeviceType.TemperatureGauge));
                        else if (SelectedUUTType.ClassID == 600)
                            CacheReferences.Add(SelectedUUTType.ClassID, LabDeviceViewDAO.GetLabDeviceViews(DeviceType.TemperatureSensor, DeviceType.TemperatureGauge, DeviceType.DewpointMeter));
                    }

                    if (CacheMultimeters==null)CacheMultimeters=new Dictionary<int, ObservableCollection<LabDeviceView>>();
                    if (!CacheMultimeters.ContainsKey(SelectedUUTType.ClassID))
                    {
                        CacheMultimeters.Add(SelectedUUTType.ClassID, LabDeviceViewDAO.GetLabDeviceViews(DeviceType.Multimeter,DeviceType.MultiChannelTemperatureCollector,DeviceType.ProcessCalibrator));
                    }

                    GraduationTypeList = SelectedUUTType.SubUUTTypeList;
                    // Graduation choices are shown only when the type has sub types and is either
                    // a thermocouple type (IsTC) or T_RTD.
                    IsShowGraduationType = GraduationTypeList != null && GraduationTypeList.Count > 0 && (SelectedUUTType.IsTC() || SelectedUUTType.UUTTypeID == UUTTypeConstant.T_RTD);
                    IsShowMeasureRangeType = SelectedUUTType.ClassID == 100;
                    // Passing an empty selection string drops any choices made under the previous
                    // UUT type.
                    CreateGraduationTypeComboBoxViewModel(GraduationTypeList, "");
                    CreateTestSolutionComboBoxViewModel(SubscribedSolutionList[value.UUTTypeID], string.Empty);
                    // Without a cache entry for this class, LabDeviceComboBoxViewModel is not
                    // rebuilt and keeps whatever it held before.
                    if (CacheReferences.ContainsKey(SelectedUUTType.ClassID))
                        CreateLabDeviceComboBoxViewModel(CacheReferences[SelectedUUTType.ClassID], "");
                    if (CacheMultimeters.ContainsKey(SelectedUUTType.ClassID))
                        CreateMultimeterComboBoxViewModel(CacheMultimeters[SelectedUUTType.ClassID], "");

                    GetUncertaintyCalibrationItemTypeList(value);
                }
            }
        }
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set { SetPropertyValue(ref _UUTConfigurationList, value, () => UUTConfigurationList); }
        }
        public UUTConfiguration SelectedUUTConfiguration
        {
            get { return _SelectedUUTConfiguration; }
            // Loads the models for the new configuration, from the cache when present, and selects
            // the first. It then does the same for the manual records, where the null-conditional
            // lets the DAO return null without an exception.
            set
            {
                if (SetPropertyValue(ref _SelectedUUTConfiguration, value, () => SelectedUUTConfiguration))
                {
                    if (value == null) return;
                    if (!CacheUncertaintyModelList.ContainsKey(value.ID))
                        CacheUncertaintyModelList.Add(value.ID, UncertaintyModelDAO.GetDataByUUTConfigurationID(value.ID));
                    UncertaintyModelList = CacheUncertaintyModelList[value.ID];
                    // Clearing first makes the next assignment count as a change even when the
                    // first model is the same object as the current one. That way the model setter
                    // reloads the record list under the new configuration's cache key.
                    SelectedUncertaintyModel = null;
                    SelectedUncertaintyModel = UncertaintyModelList.FirstOrDefault();

                    if (!CacheManualRecordList.ContainsKey(value.ID))
                        CacheManualRecordList.Add(value.ID, MeasuringUncertaintyDAO.GetMeasuringUncertaintys(value.ID));
                    ManualRecordList = CacheManualRecordList[value.ID];
                    SelectedManualRecord = ManualRecordList?.FirstOrDefault();
                }
            }
        }
        public ObservableCollection<UncertaintyCalibrationItemType> UncertaintyCalibrationItemTypeList
        {
            get { return _UncertaintyCalibrationItemTypeList; }
            set
            {
                // Whenever the list is replaced, its first item becomes selected. The list must
                // therefore be non-null.
                if (SetPropertyValue(ref _UncertaintyCalibrationItemTypeList, value, () => UncertaintyCalibrationItemTypeList))
                {
                    SelectedUCalItemType = value.FirstOrDefault();
                }
            }
        }

        public UncertaintyCalibrationItemType SelectedUCalItemType
        {
            get { return _SelectedUCalItemType; }
            set { SetPropertyValue(ref _SelectedUCalItemType, value, () => SelectedUCalItemType); }
        }

        public Dictionary<string, ObservableCollection<UncertaintyModel>> CacheUncertaintyModelList
        {
            get { return _CacheUncertaintyModelList; }
            set { SetPropertyValue(ref _CacheUncertaintyModelList, value, () => CacheUncertaintyModelList); }
        }
        public ObservableCollection<UncertaintyModel> UncertaintyModelList
        {
            get { return _UncertaintyModelList; }
            set { SetPropertyValue(ref _UncertaintyModelList, value, () => UncertaintyModelList); }
        }
        public UncertaintyModel SelectedUncertaintyModel
        {
            get { return _SelectedUncertaintyModel; }
            // For a non-null model, loads the evaluation records for the current type,
            // configuration and model, cached under GetRecordCacheKey, and selects the first. A
            // null model leaves the previous record list in place. SelectedUUTType and
            // SelectedUUTConfiguration must already be set, because the key and the query read
            // them.
            set
            {
                if (SetPropertyValue(ref _SelectedUncertaintyModel, value, () => SelectedUncertaintyModel))
                {
                    if (value != null)
                    {
                        if (!CacheUncertaintyRecordList.ContainsKey(GetRecordCacheKey(value.ID)))
                            CacheUncertaintyRecordList.Add(GetRecordCacheKey(value.ID), UncertaintyAccessDataDAO.GetDataByUUTType(SelectedUUTType.UUTTypeID, SelectedUUTConfiguration.ID,value.ID, true));
                        UncertaintyRecordList = CacheUncertaintyRecordList[GetRecordCacheKey(value.ID)];
                        SelectedUncertaintyRecord = UncertaintyRecordList.FirstOrDefault();
                    }
                }
            }
        }

        public UncertaintySettingType UncertaintySettingType
        {
            get { return _UncertaintySettingType; }
            set { SetPropertyValue(ref _UncertaintySettingType, value, () => UncertaintySettingType); }
        }

        public Dictionary<string, ObservableCollection<UncertaintyEvaluationRecord>> CacheUncertaintyRecordList
        {
            get { return _CacheUncertaintyRecordList; }
            set { SetPropertyValue(ref _CacheUncertaintyRecordList, value, () => CacheUncertaintyRecordList); }
        }
        public ObservableCollection<UncertaintyEvaluationRecord> UncertaintyRecordList
        {
            get { return _UncertaintyRecordList; }
            set { SetPropertyValue(ref _UncertaintyRecordList, value, () => UncertaintyRecordList); }
        }
        public UncertaintyEvaluationRecord SelectedUncertaintyRecord
        {
            get { return _SelectedUncertaintyRecord; }
            set { SetPropertyValue(ref _SelectedUncertaintyRecord, value, () => SelectedUncertaintyRecord); }
        }

        public Dictionary<string, ObservableCollection<MeasuringUncertainty>> CacheManualRecordList
        {
            get { return _CacheManualRecordList; }
            set { SetPropertyValue(ref _CacheManualRecordList, value, () => CacheManualRecordList); }
        }
        public MeasuringUncertainty SelectedManualRecord
        {
            get { return _SelectedManualRecord; }
            set { SetPropertyValue(ref _SelectedManualRecord, value, () => SelectedManualRecord); }
        }
        public ObservableCollection<MeasuringUncertainty> ManualRecordList
        {
            get { return _ManualRecordList; }
            set { SetPropertyValue(ref _ManualRecordList, value, () => ManualRecordList); }
        }

        public Dictionary<int, ObservableCollection<SubscribedTestSolutionDataView>> SubscribedSolutionList
        {
            get { return _SubscribedSolutionList; }
            set { SetPropertyValue(ref _SubscribedSolutionList, value, () => SubscribedSolutionList); }
        }
        public MultiSelectComboBoxViewModel TestSolutionComboBoxViewModel
        {
            get { return _TestSolutionComboBoxViewModel; }
            set { SetPropertyValue(ref _TestSolutionComboBoxViewModel, value, () => TestSolutionComboBoxViewModel); }
        }

        public Dictionary<int, ObservableCollection<LabDeviceView>> CacheReferences
        {
            get { return _CacheReferences; }
            set { SetPropertyValue(ref _CacheReferences, value, () => CacheReferences); }
        }
        public MultiSelectComboBoxViewModel LabDeviceComboBoxViewModel
        {
            get { return _LabDeviceComboBoxViewModel; }
            set { SetPropertyValue(ref _LabDeviceComboBoxViewModel, value, () => LabDeviceComboBoxViewModel); }
        }

        public Dictionary<int, ObservableCollection<LabDeviceView>> CacheMultimeters
        {
            get { return _CacheMultimeters; }
            set { SetPropertyValue(ref _CacheMultimeters, value, () => CacheMultimeters); }
        }
        public MultiSelectComboBoxViewModel MultimeterComboBoxViewModel
        {
            get { return _MultimeterComboBoxViewModel; }
            set { SetPropertyValue(ref _MultimeterComboBoxViewModel, value, () => MultimeterComboBoxViewModel); }
        }
        public bool IsShowGraduationType
        {
            get { return _IsShowGraduationType; }
            set { SetPropertyValue(ref _IsShowGraduationType, value, () => IsShowGraduationType); }
        }
        public ObservableCollection<UUTType> GraduationTypeList
        {
            get { return _GraduationTypeList; }
            set { SetPropertyValue(ref _GraduationTypeList, value, () => GraduationTypeList); }
        }
        public MultiSelectComboBoxViewModel GraduationTypeComboBoxViewModel
        {
            get { return _GraduationTypeComboBoxViewModel; }
            set { SetPropertyValue(ref _GraduationTypeComboBoxViewModel, value, () => GraduationTypeComboBoxViewModel); }
        }
        public bool IsShowMeasureRangeType
        {
            get { return _IsShowMeasureRangeType; }
            set { SetPropertyValue(ref _IsShowMeasureRangeType, value, () => IsShowMeasureRangeType); }
        }
        public string RangeLRV
        {
            get { return _RangeLRV; }
            set { SetPropertyValue(ref _RangeLRV, value, () => RangeLRV); }
        }
        public string RangeURV
        {
            get { return _RangeURV; }
            set { SetPropertyValue(ref _RangeURV, value, () => RangeURV); }
        }
        public Unit RangeUnit
        {
            get { return _RangeUnit; }
            set
            {
                SetPropertyValue(ref _RangeUnit, value, () => RangeUnit);
            }
        }
        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, () => PressureUnitList); }
        }
        #endregion

        #region ctor

        /// <summary>
        /// New mode: works on a fresh UncertaintyConfiguration, and the cascade picks the first
        /// item at every level.
        /// </summary>
        public NewConfigurationViewModel()
        {
            IsNew = true;
            IsEnable = true;
            Initialize(null);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_CONFIG_NEWCONFIG");
        }
        /// <summary>
        /// Edit mode: restores every selection from the given configuration.
        /// </summary>
        public NewConfigurationViewModel(UncertaintyConfiguration configuration)
        {
            IsNew = false;
            IsEnable = false;
            Initialize(configuration);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_CONFIG_EDITCONFIG");
        }
        #endregion

        private void Initialize(UncertaintyConfiguration configuration)
        {
            // Configuration state is built before the commands are created; the commands only read
            // that state when invoked.
            InitializeConfiguration(configuration);

            OKCommand = new  DelegateCommand(OK);
            CancelCommand = new  DelegateCommand(Cancel);
            RangeTextChangedCommand=new DelegateCommand(RangeTextChanged);
        }
        /// <summary>
        /// The new and edit branches both end by making sure the model, record and manual-record
        /// caches hold entries for the current selections. In edit mode the order matters. Each
        /// keyed lookup, such as SubscribedSolutionList or CacheReferences, relies on the setter
        /// run just before it having filled that entry.
        /// </summary>
        private void InitializeConfiguration(UncertaintyConfiguration configuration)
        {
            if (configuration == null) Configuration = new UncertaintyConfiguration();
            else Configuration = configuration;

            UUTClassTypeList = UUTTypeHelper.GetSupportUncertaintyUUTClassType();
            PressureUnitList = Unit.GetPressureUnits();
            
            if (configuration == null)
            {
                SelectedUUTClassType = UUTClassTypeList.FirstOrDefault();
                // Repeats the first-type choice already made by the SelectedUUTClassType setter,
                // which leaves the selection unchanged.
                SelectedUUTType = UUTTypeList.FirstOrDefault();
            }
            else
            {
                // The class type is set first so that UUTTypeList holds the stored type before it
                // is searched on the next line.
                SelectedUUTClassType = UUTClassTypeList.FirstOrDefault(t => t.ClassID == configuration.UUTClassID);
                SelectedUUTType = UUTTypeList.FirstOrDefault(t => t.UUTTypeID == configuration.UUTTypeID);

                // Replaces the empty-selection combo boxes built by the SelectedUUTType setter
                // with ones that preselect the stored IDs. The IDs are joined by commas, e.g.
                // ["T1","T2"] becomes "T1,T2".
                CreateTestSolutionComboBoxViewModel(SubscribedSolutionList[SelectedUUTType.UUTTypeID], string.Join(",", configuration.TestSolutionIDList));
                CreateLabDeviceComboBoxViewModel(CacheReferences[SelectedUUTType.ClassID], string.Join(",", configuration.ReferenceIDList));
                CreateMultimeterComboBoxViewModel(CacheMultimeters[SelectedUUTType.ClassID], string.Join(",", configuration.MultimeterIDList));

                // IsShowGraduationType was already decided by the SelectedUUTType setter; only the
                // list and its preselection are restored here.
                GraduationTypeList = SelectedUUTType.SubUUTTypeList;
                CreateGraduationTypeComboBoxViewModel(GraduationTypeList, string.Join(",", configuration.SubTypeIDList));

                // A missing stored bound becomes an empty string, so the text box shows nothing.
                RangeLRV = !configuration.RangeLRV.HasValue ? string.Empty : configuration.RangeLRV.ToString();
                RangeURV = !configuration.RangeURV.HasValue ? string.Empty : configuration.RangeURV.ToString();
                RangeUnit = PressureUnit.Parse(configuration.RangeUnit);

                // The configuration setter selects the first model and record. The lines below
                // override them with the stored IDs.
                SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == configuration.UUTConfigurationID);

                // Reads the cache entry that the configuration setter just filled for this ID.
                UncertaintyModelList = CacheUncertaintyModelList[SelectedUUTConfiguration.ID];
                SelectedUncertaintyModel = UncertaintyModelList?.FirstOrDefault(t => t.ID == configuration.ModelID);
                if (SelectedUncertaintyModel != null)
                {  
                    // The record cache key needs the model, so the record list is restored only
                    // when the stored model was found.
                    UncertaintyRecordList = CacheUncertaintyRecordList[GetRecordCacheKey(SelectedUncertaintyModel.ID)];
                }
               
                SelectedUncertaintyRecord= UncertaintyRecordList?.FirstOrDefault(t => t.ID == configuration.RecordID);

                ManualRecordList = CacheManualRecordList[SelectedUUTConfiguration.ID];
                // The same RecordID is matched against both record lists. OK writes RecordID from
                // whichever list the setting type uses, so only that match is meaningful.
                SelectedManualRecord = ManualRecordList?.FirstOrDefault(t => t.ID == configuration.RecordID);


                // UncertaintyCalibrationItemTypeList was built by the SelectedUUTType setter, so
                // it already fits the restored type.
                SelectedUCalItemType = UncertaintyCalibrationItemTypeList.FirstOrDefault(t => t.ID == configuration.ConfigProfile.CalibrationItemID);

                // Restored last, after all the lists it depends on are in place.
                UncertaintySettingType = configuration.UncertaintySettingType;
            }
            if (!CacheUncertaintyModelList.ContainsKey(SelectedUUTConfiguration.ID))
                CacheUncertaintyModelList.Add(SelectedUUTConfiguration.ID, UncertaintyModelDAO.GetDataByUUTConfigurationID(SelectedUUTConfiguration.ID));

            if (SelectedUncertaintyModel != null && !CacheUncertaintyRecordList.ContainsKey(GetRecordCacheKey(SelectedUncertaintyModel.ID)))
                CacheUncertaintyRecordList.Add(GetRecordCacheKey(SelectedUncertaintyModel.ID), UncertaintyAccessDataDAO.GetDataByUUTType(SelectedUUTType.UUTTypeID, SelectedUUTConfiguration.ID, SelectedUncertaintyModel.ID, true));

            if (!CacheManualRecordList.ContainsKey(SelectedUUTConfiguration.ID))
                CacheManualRecordList.Add(SelectedUUTConfiguration.ID, MeasuringUncertaintyDAO.GetMeasuringUncertaintys(SelectedUUTConfiguration.ID));
        }

        /// <summary>
        /// Builds the evaluation-record cache key from the current type, the configuration and the
        /// given model. For example, type 7, configuration "C1" and model "M2" give "7|C1|M2". Both
        /// selections must be non-null.
        /// </summary>
        private string GetRecordCacheKey(string modelID)
        {
            return string.Format("{0}|{1}|{2}", SelectedUUTType.UUTTypeID, SelectedUUTConfiguration.ID, modelID);
        }

        /// <summary>
        /// Types listed in UUTTypeHasSwitchCalibrationItem get every calibration item type from
        /// GetItems; every other type gets only IndicationError. Assigning the list selects its
        /// first item.
        /// </summary>
        public void GetUncertaintyCalibrationItemTypeList(UUTType type)
        {
            if (UUTTypeHasSwitchCalibrationItem(type))
                UncertaintyCalibrationItemTypeList = new ObservableCollection<UncertaintyCalibrationItemType>(UncertaintyCalibrationItemType.GetItems());
            else
                UncertaintyCalibrationItemTypeList = new ObservableCollection<UncertaintyCalibrationItemType> { UncertaintyCalibrationItemType.IndicationError };
        }
        /// <summary>
        /// Returns true when the type's ID is one of the eight IDs below, and false for a null
        /// type.
        /// </summary>
        public bool UUTTypeHasSwitchCalibrationItem(UUTType type)
        {
            if (type != null)
            {
                var ids = new List<int>{100105,
                                                100400,
                                                220000,
                                                220020,
                                                210010,
                                                210020,
                                                210040,
                                                210060,
                                               };
                return ids.Contains(type.UUTTypeID);
            }
            return false;
        }

        /// <summary>
        /// All with a predicate that always returns true is used only to visit every solution. Each
        /// becomes a tuple of ID, display name and source object. selectedIDString is a
        /// comma-separated list of IDs to preselect, and an empty string selects nothing.
        /// </summary>
        public void CreateTestSolutionComboBoxViewModel(ObservableCollection<SubscribedTestSolutionDataView> tsList, string selectedIDString)
        {
            var ttsList = new List<Tuple<string, string, object>>();
            tsList.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(t.SolutionID, t.Name, t));
                return true;
            });
            TestSolutionComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }

        public void CreateLabDeviceComboBoxViewModel(ObservableCollection<LabDeviceView> references, string selectedIDString)
        {
            var ttsList = new List<Tuple<string, string, object>>();
            // Each reference device is shown as "DeviceName/DeviceNo", e.g. "Gauge/0012", with
            // DeviceID as its ID.
            references.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(t.DeviceID, string.Format("{0}/{1}", t.DeviceName, t.DeviceNo), t));
                return true;
            });
            LabDeviceComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }

        public void CreateMultimeterComboBoxViewModel(ObservableCollection<LabDeviceView> multimeterList, string selectedIDString)
        {
            var ttsList = new List<Tuple<string, string, object>>();
            // Uses the same tuple layout and display format as the reference devices, so selected
            // IDs are DeviceID values.
            multimeterList.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(t.DeviceID, string.Format("{0}/{1}", t.DeviceName, t.DeviceNo), t));
                return true;
            });
            MultimeterComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }

        public void CreateGraduationTypeComboBoxViewModel(ObservableCollection<UUTType> tsList, string selectedIDString)
        {
            var ttsList = new List<Tuple<string, string, object>>();
            // The ID of each graduation choice is the sub type's numeric UUTTypeID turned into a
            // string, matching the stored SubTypeIDList format.
            tsList.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(t.UUTTypeID.ToString(), t.Name, t));
                return true;
            });
            GraduationTypeComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }

        /// <summary>
        /// Each failed check shows a message and returns, leaving the dialog open with nothing
        /// saved. Only after all checks pass are the selections copied into Configuration.
        /// </summary>
        public void OK()
        {
            if (string.IsNullOrEmpty(Configuration.Name))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_CONFIG_NAMECANNOTBEEMPTY"));
                return;
            }
            // A model is required unless the setting type is ManualPreview.
            if (SelectedUncertaintyModel == null&&UncertaintySettingType!=UncertaintySettingType.ManualPreview)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_CONFIG_PLEASESELECTATLEASTONEREFERENCEMODEL"));
                return;
            }
            
            if (SelectedUncertaintyRecord == null && UncertaintySettingType == UncertaintySettingType.ModelPreview)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_CONFIG_PLEASESELECTATLEASTONEREFERENCERECORD"));
                return;
            }
            if (SelectedManualRecord == null && UncertaintySettingType == UncertaintySettingType.ManualPreview)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_CONFIG_PLEASESELECTATLEASTONEREFERENCERECORD"));
                return;
            }

            Configuration.CurrentUUTType = SelectedUUTType;
            Configuration.CurrentUUTConfiguration=SelectedUUTConfiguration;
            Configuration.UUTClassificationType = SelectedUUTClassType;
            Configuration.TestSolutionIDList = TestSolutionComboBoxViewModel.SelectedItemIDList;
            Configuration.ReferenceIDList = LabDeviceComboBoxViewModel.SelectedItemIDList;
            Configuration.MultimeterIDList = MultimeterComboBoxViewModel.SelectedItemIDList;
            Configuration.ModelID = SelectedUncertaintyModel?.ID;
            Configuration.UncertaintySettingType = UncertaintySettingType;
            // RecordID is written only for the two preview types. In Auto it keeps its previous
            // value, which in edit mode is the stored one.
            if (UncertaintySettingType == UncertaintySettingType.ModelPreview)
            {
                Configuration.RecordID = SelectedUncertaintyRecord.ID;
            }
            if (UncertaintySettingType == UncertaintySettingType.ManualPreview)
            {
                Configuration.RecordID = SelectedManualRecord.ID;
            }


            // Reads the field directly. When graduation choices are hidden, SubTypeIDList keeps
            // its previous value.
            if (_IsShowGraduationType)
            {
                Configuration.SubTypeIDList = GraduationTypeComboBoxViewModel.SelectedItemIDList;
            }
            // Range bounds are stored only for class ID 100 in a preview mode. A bound that does
            // not parse becomes null, e.g. "12.5" gives 12.5 while "" or "abc" give null. Parsing
            // uses the current culture.
            if (IsShowMeasureRangeType && UncertaintySettingType != UncertaintySettingType.Auto)
            {
                double d;
                if (double.TryParse(RangeLRV, out d))
                {
                    Configuration.RangeLRV = double.Parse(RangeLRV);
                }
                else
                {
                    Configuration.RangeLRV = null;
                }


                if (double.TryParse(RangeURV, out d))
                {
                    Configuration.RangeURV = double.Parse(RangeURV);
                }
                else
                {
                    Configuration.RangeURV = null;
                }

                Configuration.RangeUnit = RangeUnit==null?null:RangeUnit.ToString();
            }


            // ConfigProfile mirrors the main selections. TestSolutionID splits the comma-separated
            // IDs, e.g. "a,b" becomes ["a","b"].
            Configuration.ConfigProfile.ModelID = SelectedUncertaintyModel?.ID;
            Configuration.ConfigProfile.RecordID = Configuration.RecordID;
            Configuration.ConfigProfile.CalibrationItemID = SelectedUCalItemType.ID;
            Configuration.ConfigProfile.TestSolutionID = TestSolutionComboBoxViewModel.SelectedItemIDList.Split(',').ToList();

            // Duplicates are checked only for new configurations. In Auto an existing
            // configuration with the same model blocks the save; otherwise one with the same
            // record does. The setting type is read by parsing Configuration.SettingType.
            if (IsNew)
            {
                UncertaintyConfiguration entity;
                if (UncertaintySettingType.Parse(Configuration.SettingType) == UncertaintySettingType.Auto)
                {
                    entity = UncertaintyConfigurationDAO.GetAutoDataByModelID(Configuration.ModelID);
                }
                else
                {
                    entity = UncertaintyConfigurationDAO.GetDataByRecordID(Configuration.RecordID);
                }

                if (entity != null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_TIPINFO_EXISTCONFIG"));
                    return;
                }
            }

            // The dialog closes with a true result only when Save reports success; otherwise it
            // stays open.
            if (UncertaintyConfigurationDAO.Save(Configuration))
                RaiseCloseRequest(true);
        }
        /// <summary>
        /// Closes with a false result without saving. Nothing has been written to Configuration
        /// here, because only OK copies the selections into it.
        /// </summary>
        public void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Empties any non-empty range text that does not parse as a double, e.g. "1.5x" becomes
        /// "". Empty text is left alone, so OK later stores null for that bound.
        /// </summary>
        public void RangeTextChanged()
        {
            double dValue;
            if (!string.IsNullOrEmpty(RangeLRV) && !double.TryParse(RangeLRV, out dValue))
            {
                RangeLRV = string.Empty;
            }
            if (!string.IsNullOrEmpty(RangeURV) && !double.TryParse(RangeURV, out dValue))
            {
                RangeURV = string.Empty;
            }
        }
    }
}
