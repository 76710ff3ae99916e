/*
 * Drives the edit form for a pressure gauge calibration record that uses
 * LocomotivePressureGaugeInfo as its gauge data and JJG193_2007_TestData as its as-found and
 * as-left data. A new record goes through InitializeCalibrationRecord, which fills gauge defaults,
 * builds the profile and creates as-found data. An existing record goes through
 * CreateByCalibrationRecord, which re-points stored values to the entries of the pick lists.
 * ActivateCommand then runs FormLoad, which sets accuracy grades and builds the calibration item
 * list. Range, resolution, accuracy and sub-type handlers rebuild the test data through
 * RedoInitializeTestData, and item-list changes go through InitialTestItem. Reading images are
 * tracked through the row last selected in each grid, and they are prepared and exported per set
 * point.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Modules.PressureDataProgram.Views;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so per-record state such as the
    /// selected grid rows and the item list belongs to one form only.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG193_2007_JCBDataProgramViewModel")]
    public class JJG193_2007_JCBDataProgramViewModel : PressureDataProgramViewModel
    {
        /// <summary>
        /// 普通压力表的被校类型ID
        /// </summary>
        private const int GeneralGaugeTypeID = 100100010;

        #region

        /// <summary>
        /// Filled once in the constructor from PressureUnit.GetPressureUnitValues and offered as
        /// the choices for the range unit.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// 量程单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get
            { return _UUTRangeUnit; }
            set
            {
                SetPropertyValue(ref _UUTRangeUnit, value, () => this.UUTRangeUnit);
            }
        }

        /// <summary>
        /// Holds the objects that UUTInfo.ServiceCondition is re-pointed to in
        /// CreateByCalibrationRecord and FormLoad; matching is by ID, so after FormLoad a stored
        /// condition whose ID is not in this list becomes null.
        /// </summary>
        private System.Collections.Generic.List<ServiceConditionType> _ServiceConditionList;
        public System.Collections.Generic.List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set
            {
                SetPropertyValue(ref _ServiceConditionList, value, () => this.ServiceConditionList);
            }
        }

        /// <summary>
        /// Rebuilt by InitializeAccuracyList from the configured FS percentages;
        /// CreateByCalibrationRecord may append one extra entry for a stored percentage that the
        /// configuration does not list. Lookups against it compare FSPercent values, and the
        /// matching entry then replaces the gauge's own accuracy object.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, () => this.AccuracyList);
            }
        }

        /// <summary>
        /// Element 0 is the fallback whenever UUTInfo.WorkMeidum is empty, for both new and loaded
        /// records, so the list must not be empty at that point.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set
            {
                SetPropertyValue(ref _WorkMediumList, value, () => this.WorkMediumList);
            }
        }

        /// <summary>
        /// Element 0 becomes the sensor type of a new gauge when InitializeCalibrationRecord writes
        /// defaults.
        /// </summary>
        private System.Collections.Generic.List<PressureSensorType> _PressureSensorTypeList;
        public System.Collections.Generic.List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set
            {
                SetPropertyValue(ref _PressureSensorTypeList, value, () => this.PressureSensorTypeList);
            }
        }

        /// <summary>
        /// Items shown for editing, filtered to the gauge's current service condition.
        /// InitialTestItem replaces the whole collection each time it runs, and
        /// EditCalibrationItemsProfile hands this same collection to the editor dialog.
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set
            {
                SetPropertyValue(ref _CalibrationItemList, value, () => this.CalibrationItemList);
            }
        }

        /// <summary>
        /// Set true on load when the stored record already has no-pass text; after a successful
        /// Calculate it mirrors IsShowNoPassExpander.
        /// </summary>
        private bool _IsShowNoPassContent;
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set
            {
                SetPropertyValue(ref _IsShowNoPassContent, value, () => this.IsShowNoPassContent);
            }
        }
        /// <summary>
        /// Set after a successful Calculate when there is no-pass text or the user has edited it;
        /// reset to false by NewCalibration and by every InitilizeProfile call.
        /// </summary>
        private bool _IsShowNoPassExpander;
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set
            {
                SetPropertyValue(ref _IsShowNoPassExpander, value, () => this.IsShowNoPassExpander);
            }
        }
        /// <summary>
        /// 标识是否是普通压力表
        /// </summary>
        private bool _IsGeneralGaugeType;

        /// <summary>
        /// Derived by comparing SubUUTType.UUTTypeID with GeneralGaugeTypeID on record creation, on
        /// load and on sub-type change; UUTSubTypeSelectionChanged uses it to choose GeneralGauge
        /// or DoublePipe.
        /// </summary>
        public bool IsGeneralGaugeType
        {
            get { return _IsGeneralGaugeType; }
            set
            {
                SetPropertyValue(ref _IsGeneralGaugeType, value, () => this.IsGeneralGaugeType);
            }
        }
        #endregion

        #region Command

        /// <summary>
        /// ActivateCommand runs FormLoad, so accuracy grades, data flags and the calibration item
        /// list are set up whenever the view invokes it.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand AdjustTypeChangedCommand { get; private set; }
        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }
        /// <summary>
        /// Both take the grid's SelectionChangedEventArgs and remember the selected set-point row;
        /// that row later decides which reading images are prepared.
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand { get; set; }
        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand { get; set; }
        /// <summary>
        /// Enabled only while IsEnableEdit is true, through the can-execute delegate given in the
        /// constructor.
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The pick lists are filled here because InitializeCalibrationRecord and
        /// CreateByCalibrationRecord read them before FormLoad runs.
        /// </summary>
        public JJG193_2007_JCBDataProgramViewModel()
        {
            _CalibrationItemList = new ObservableCollection<CalibrationItem>();
            // False by default, so InitialTestItem re-initializes the items of saved data only
            // while EditCalibrationItemsProfile raises it.
            IsManualInitialTestItem = false;
            selectedAsFoundSpData = null;
            selectedAsLeftSpData = null;
            _View = "Cal2UI_PressureDataProgram_JJG193_2007_JCBDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);
            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => this.IsEnableEdit);
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            // The locomotive set of service conditions; a stored condition with an ID outside this
            // set will not match during loading.
            ServiceConditionList = ServiceConditionType.GetServiceConditionType_Locomotive();

            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Built after the other lists from the globally configured accuracy percentages;
            // InitializeCalibrationRecord rebuilds it again.
            InitializeAccuracyList();
        }
        #endregion

        #region Fileds
        private ObservableCollection<CalibrationItem> _CalibrationItemList;
        private bool IsManualInitialTestItem;
        #endregion

        #region

        /// <summary>
        /// Last row selected in each grid, null until a row is selected;
        /// PrepareAsFoundShowReadingImage and PrepareAsLeftShowReadingImage read them.
        /// </summary>
        RoundTripLocomotivePressureGaugeSetPointData selectedAsFoundSpData;
        RoundTripLocomotivePressureGaugeSetPointData selectedAsLeftSpData;
        #endregion

        #region override

        #region Initialize
        //初始化校准记录
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Base initialization runs first, since everything below reads CalRecord rather than
            // the record argument; UUTInfo is then replaced with a fresh
            // LocomotivePressureGaugeInfo.
            base.InitializeCalibrationRecord(record);
            //初始化UUTInfo信息
            this.CalRecord.UUTInfo = new LocomotivePressureGaugeInfo();
            // When GetLastTimeCalibrationData returns false, the block writes defaults: an empty
            // device list, the general gauge sub-type, an empty name and factory number, a 0 to
            // 1600 kPa range, resolution 20, the configured estimated accuracy and an empty
            // measurement standard list.
            if (GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID) == false)
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(GeneralGaugeTypeID);
                IsGeneralGaugeType = true;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                LocomotivePressureGaugeInfo pInfo = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // FirstOrDefault leaves ServiceCondition null when the configured default ID
                    // is not among the locomotive conditions.
                    pInfo.ServiceCondition = ServiceConditionList
                        .Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID)
                        .FirstOrDefault();
                }
                // Accuracy, medium and sensor type default to the first entries of their lists,
                // and only when those lists are non-empty.
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    pInfo.Accuracy = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pInfo.WorkMeidum = WorkMediumList[0];
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    pInfo.SensorType = PressureSensorTypeList[0];
                }
                // Both ends are set in kPa, and Range.Unit follows the lower end, the same rule
                // that CreateByCalibrationRecord and RangeUnitSelectionChanged apply.
                pInfo.Range.Down.P = 0;
                pInfo.Range.Down.Unit = PressureUnit.kPa;
                pInfo.Range.Up.P = 1600;
                pInfo.Range.Up.Unit = PressureUnit.kPa;
                pInfo.Range.Unit = pInfo.Range.Down.Unit;
                pInfo.Resolution = 20;
                pInfo.EstimatedAccuracy = GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy;
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }

            //初始规程信息
            LocomotivePressureGaugeInfo pInfo2 = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            // PressureRange.Empty remains only when UUTInfo is not a LocomotivePressureGaugeInfo;
            // otherwise the profile takes the gauge's range.
            PressureRange pr = PressureRange.Empty;
            if (pInfo2 != null)
            {
                pr = pInfo2.Range;
            }
            // A single-cycle symmetric profile with the configured set-point count; when the
            // as-found data is created below, InitializeData replaces this profile again through
            // InitializeProfile.
            CalRecord.TestConfiguration.Profile = new LocomotivePressureGaugeCalibrationProfile
            {
                Cycles = 1,
                SetPointNumber=GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber,
                Range=pr,
                DivisionMethod=CalibrationPointDivisionMethod.Symmetric
            };

            // The sub-type is looked up by ID even when one is present, so the record holds the
            // object that UUTTypeHelper returns; a missing sub-type falls back to the general
            // gauge type.
            if (CalRecord.UUTInfo.SubUUTType ==null) 
            {
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(GeneralGaugeTypeID);
                IsGeneralGaugeType = true;
            }
            else {
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(CalRecord.UUTInfo.SubUUTType.UUTTypeID);
                IsGeneralGaugeType = CalRecord.UUTInfo.SubUUTType.UUTTypeID == GeneralGaugeTypeID;
            }
            // Industry norms are copied from the UUT configuration into serializable wrappers, and
            // the first one supplies the code and name; with no norms, the code and name keep
            // their prior values.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm sIndustryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(sIndustryNorm);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            LocomotivePressureGaugeInfo psi = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;

            // The accuracy list is rebuilt, and the gauge's accuracy is then re-pointed to the
            // entry with the same FSPercent. For example, a stored 1.6 becomes the list's 1.6
            // entry; a percentage missing from the list gives default, which the next check
            // replaces with entry 0.
            this.InitializeAccuracyList();
            if (string.IsNullOrEmpty(psi.WorkMeidum)) psi.WorkMeidum = WorkMediumList[0];
            if (psi.Accuracy != default(PressureAccuracy))
            {
                psi.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList.Where(t => t.FSPercent == psi.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (psi.Accuracy == default(PressureAccuracy))
            {
                psi.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList[0] : psi.Accuracy;
            }

            // This overrides any service condition chosen above with the global default object;
            // FormLoad later swaps it for the list entry with the same ID.
            psi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // The record number, certificate number, interval, dates, environment and audit fields
            // are reset, so a record filled from earlier data still starts as a fresh record.
            this.SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            CalRecord.CalibrationInfo.CertificateNo = "";
            base.InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date comes from today's calibration date plus the interval value and
            // interval type, so it depends on InitializeCalibrationInterval having run two lines
            // earlier.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.LocomotivePressureGauge.WordsOfCertificate;
            // The verifier is the logged-in user's full name, and the lab is that user's default
            // laboratory; the audit and upload fields are cleared.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // A new collection over the UUT configuration's items, so the collection is separate
            // but the item objects are the same; InitialTestItem may later replace it with a deep
            // copy.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode, which NewCalibration takes from the global setting, chooses
            // Calibration over Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // DataType is set on the first instance because InitializeData reads it and copies it
            // onto the new instance that it builds when initialAllInfo is true. That instance also
            // gets decimal digits, profile set points and test items.
            CalRecord.AsFoundData = new JJG193_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.LocomotivePressureGauge.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            CalRecord.AsFoundData = this.InitializeData(CalRecord.AsFoundData, true);
            // These commands receive this CalRecord and View, so they are created only after the
            // record is complete; CreateByCalibrationRecord creates the same set for loaded
            // records.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPLOCOMOTIVEPRESSUREGAUGECALRECORD");
        }
        //根据校准记录初始化表单
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // IsNew false stops RedoInitializeTestData from rebuilding stored data and limits
            // InitialTestItem to unsaved data sets or manual requests.
            this.IsNew = false;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITSLOCOMOTIVEPRESSUREGAUGECALRECORD");
            this.CalRecord = record;
            // The stored record must carry a SubUUTType, since its ID is read here without a
            // check.
            IsGeneralGaugeType = CalRecord.UUTInfo.SubUUTType.UUTTypeID == GeneralGaugeTypeID;
            // A record saved without a test configuration gets a minimal one that points back to
            // this record and uses a base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // An unknown business type is treated as verification.
            if (CalRecord.CalibrationInfo.BusinessType == Cal2.DomainModel.TestConfiguration.BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
           
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            LocomotivePressureGaugeInfo pv = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            // A stored FS percentage that the configuration does not list is appended as an extra
            // VerificationLevel entry, so it stays selectable. For example, configured 1.0, 1.6
            // and 2.5 with a stored 4.0 gives a fourth entry 4.0, and the loop below points
            // pv.Accuracy at it.
            if (!GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList.Contains(pv.Accuracy.FSPercent))
            {
                PressureAccuracy fa = new PressureAccuracy();
                fa.FSPercent = pv.Accuracy.FSPercent;
                fa.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(fa);
            }
            // Units are rebuilt from their stored string form SUnit, and the range unit follows
            // the lower end.
            pv.Range.Down.Unit = Unit.GetUnit(pv.Range.Down.SUnit);
            pv.Range.Up.Unit = Unit.GetUnit(pv.Range.Up.SUnit);
            pv.Range.Unit = pv.Range.Down.Unit;
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pv.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pv.Accuracy = AccuracyList[i];
                    break;
                }
            }
            // The service condition is re-pointed by ID; if it is still
            // ServiceConditionType.Unknown, it falls back to the global default ID, or to null if
            // that ID is not in the list.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pv.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pv.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            if (pv.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pv.ServiceCondition = ServiceConditionList
                    .Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID)
                    .FirstOrDefault();

            if (string.IsNullOrEmpty(pv.WorkMeidum)) pv.WorkMeidum = WorkMediumList[0];

            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITSLOCOMOTIVEPRESSUREGAUGECALRECORD");
            // Loaded test data is linked to the current UUTInfo object, and the record is marked
            // as calculated when either data set exists.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            // Stored no-pass text opens its panel at once.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            #region Image
            // Each image flag is assigned only when its data set is JJG193_2007_TestData, and it
            // is true when HasImage holds for any set-point row; the feedback flag is true when
            // either flag is.
            JJG193_2007_TestData asFoundPressureData = CalRecord.AsFoundData as JJG193_2007_TestData;
            if (asFoundPressureData != null)
            {
                IsShowAsFoundExportReadingImage = asFoundPressureData != null && asFoundPressureData.PressureData.Any(t => HasImage(t));
            }
            JJG193_2007_TestData asLeftPressureData = CalRecord.AsLeftData as JJG193_2007_TestData;
            if (asLeftPressureData != null)
            {
                IsShowAsLeftExportReadingImage = asLeftPressureData != null && asLeftPressureData.PressureData.Any(t => HasImage(t));
            }
            IsShowRecordDataFeedback = (IsShowAsFoundExportReadingImage || IsShowAsLeftExportReadingImage);
            #endregion
        }
        public override void FormLoad()
        {
            //设置界面值
            LocomotivePressureGaugeInfo psi = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            // Service condition and accuracy are re-pointed to list entries by ID and FSPercent so
            // the selectors show them; an entry that is not found leaves null.
            if (psi != null)
            {
                psi.ServiceCondition = ServiceConditionList.Where(t => t.ID == psi.ServiceCondition.ID).FirstOrDefault();
                psi.Accuracy = AccuracyList.Where(t => t.FSPercent == psi.Accuracy.FSPercent).FirstOrDefault();
            }
            // Both data sets get the configured accuracy grades, and their HasValue flags record
            // whether each exists, before base.FormLoad runs.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.LocomotivePressureGauge.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
            {
                IsAsFoundDataHasValue = false;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.LocomotivePressureGauge.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
            {
                IsAsLeftDataHasValue = false;
            }
            // The item list is built after the base load; as-left runs last, so
            // CalibrationItemList ends up coming from that pass, and both passes use the same
            // service condition filter.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

        }


        /// <summary>
        /// Calculation methods are copied from the global settings onto both data sets before the
        /// base calculation, so settings changed since the data was created take effect.
        /// </summary>
        protected override void Calculate()
        {
            RefreshCalculationMethod();
            base.Calculate();
        }
        /// <summary>
        /// The no-pass flags are updated only on success; on failure both keep their previous
        /// values.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool calcResult = base.Calculate(isShowMessage);
            if (calcResult)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
            }
            return calcResult;
        }
        /// <summary>
        /// After the base saving steps, each existing data set applies its numerical symbol
        /// settings; both are cast to JJG193_2007_TestData.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
            if (CalRecord.AsFoundData != null)
            {
                JJG193_2007_TestData asFoundPressureData = CalRecord.AsFoundData as JJG193_2007_TestData;
                asFoundPressureData.ApplyNumericalSymbolSettings();
            }
            if (CalRecord.AsLeftData != null)
            {
                JJG193_2007_TestData asLeftPressureData = CalRecord.AsLeftData as JJG193_2007_TestData;
                asLeftPressureData.ApplyNumericalSymbolSettings();
            }
        }

        /// <summary>
        /// Data sets of other types are skipped by the null check after the cast.
        /// </summary>
        private void RefreshCalculationMethod()
        {
            if (CalRecord.AsLeftData != null)
            {
                JJG193_2007_TestData asLeftPressureData = CalRecord.AsLeftData as JJG193_2007_TestData;
                if (asLeftPressureData != null)
                {
                    asLeftPressureData.CalculationMethod = GlobalParam.Instance.LocomotivePressureGauge.CalculationMethod;
                    asLeftPressureData.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.LocomotivePressureGauge.CalculationMethodAboutNotTappedValue;
                }
            }
            if (CalRecord.AsFoundData != null)
            {
                JJG193_2007_TestData asFoundPressureData = CalRecord.AsFoundData as JJG193_2007_TestData;
                if (asFoundPressureData != null)
                {
                    asFoundPressureData.CalculationMethod = GlobalParam.Instance.LocomotivePressureGauge.CalculationMethod;
                    asFoundPressureData.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.LocomotivePressureGauge.CalculationMethodAboutNotTappedValue;
                }
            }
        }


        /// <summary>
        /// The calibration mode comes from the global setting and is what
        /// InitializeCalibrationRecord reads to choose Calibration or Verification.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }
        /// <summary>
        /// 重新创建校准规程
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Edits a clone of the current profile in UUTCalProfileHelper, so a cancelled dialog
            // leaves the data unchanged; on OK the edited profile goes to both data sets.
            if (this.CalRecord.TestData == null)
                return;
            //编辑规程
            CalibrationProfileBase profile = (this.CalRecord.TestData.Profile.Clone() as LocomotivePressureGaugeCalibrationProfile);
            if (CalRecord.UUTInfo == null)
                return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            bool isCalculationFlag = true;
            // The helper gets isCalculationFlag false only when the record has a Pass or UnPass
            // result and IsCalculation is true.
            if (CalRecord.CalibrationInfo != null && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) && CalRecord.CalibrationInfo.IsCalculation)
                isCalculationFlag = false;
            UUTCalProfileHelper ucpHelper = new UUTCalProfileHelper(uut, profile, true, isCalculationFlag, this.MyViewWindow);
            if (ucpHelper.IsOK == false)
                return;
            profile = ucpHelper.Profile;
            
            //此处一定要将计算设置为假，因为调用Calculator中的Calculate方法，每次调用InitializeCertificateInfo会改计算状态
            CalRecord.CalibrationInfo.IsCalculation = false;

            //初始化两个数据
            bool isTappedChanges = true;
            // The TappedChanges item in the record's configuration is set to JoinCalibration, and
            // both data sets mark tapped changes as InCalibration and checked.
            CalibrationItem tappedChangesCalItem = CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (isTappedChanges && tappedChangesCalItem != null)
                tappedChangesCalItem.SelectedStatus = CalibrationItemConfig.JoinCalibration;
            else if (tappedChangesCalItem != null)
                tappedChangesCalItem.SelectedStatus = CalibrationItemConfig.NeverCalibration;

            // Both data sets get the same profile object; InitilizeProfile then rebuilds set
            // points and grouped rows for each and hides the no-pass expander.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = profile;
                JJG193_2007_TestData asLeft = CalRecord.AsLeftData as JJG193_2007_TestData;
                asLeft.TestItemOfTappedChanges = isTappedChanges ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                asLeft.IsCheckTappedChanges = isTappedChanges;

                this.InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = profile;
                JJG193_2007_TestData asFound = CalRecord.AsFoundData as JJG193_2007_TestData;
                asFound.TestItemOfTappedChanges = isTappedChanges ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                asFound.IsCheckTappedChanges = isTappedChanges;

                this.InitilizeProfile(CalRecord.AsFoundData);
            }
        }
        /// <summary>
        /// On OK, IsManualInitialTestItem is raised around ServiceConditionSelectionChanged so
        /// InitialTestItem also re-initializes items of saved data, then lowered so later selection
        /// changes do not.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            //启动认证项目编辑窗体
            bool? dResult = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, this.MyViewWindow);

            //认证项目编辑窗体确定事件
            if (dResult.HasValue && dResult.Value)
            {
                IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }
        /// <summary>
        /// A new collection replaces the old one, with one VerificationLevel entry per configured
        /// percentage in configured order; extra entries added by CreateByCalibrationRecord are
        /// dropped.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accuracyStrArr = GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracyStrArr.Length; i++)
            {
                PressureAccuracy fa = new PressureAccuracy();
                fa.FSPercent = accuracyStrArr[i];
                fa.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(fa);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the record's profile from the gauge's current range first. With initialAllInfo
        /// true, a new JJG193_2007_TestData replaces data and gets its set points and items
        /// initialized; with false, the same object only has its digits, grades and status
        /// refreshed.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            LocomotivePressureGaugeInfo p = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            CalRecord.TestConfiguration.Profile = this.InitializeProfile(p);
            // DataType is read before any replacement so the new instance keeps it.
            TestDataType dataType = data.DataType;
            if (data != null)
            {
                if (initialAllInfo)
                {
                    data = new JJG193_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.LocomotivePressureGauge.Accuracy);
                }
                data.DataType = dataType;
                //数据四舍五入

                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(p.Resolution * GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy, 7));
                // UUT digits come from resolution times the estimated-accuracy factor, rounded to
                // seven places to drop floating-point noise; for example, resolution 20 and a
                // factor of 0.1 give 2.0 before GetDataDigits. The reference always gets one digit
                // more.
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;   //标准器的小数位比被校的小数点多一位
                data.AccuracyGrades = GlobalParam.Instance.LocomotivePressureGauge.Accuracy;
                // Both paths restart TestResult at InCalibration.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }
        #region newTestData
        /// <summary>
        /// Builds a fresh data set much as InitializeData does with initialAllInfo true, except
        /// that AccuracyGrades is passed only through the constructor and the profile is assigned
        /// explicitly before InitilizeProfile.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            //设置规程的量程
            LocomotivePressureGaugeInfo p = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            CalRecord.TestConfiguration.Profile = this.InitializeProfile(p);

            TestDataBase data = new JJG193_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.LocomotivePressureGauge.Accuracy);
            data.DataType = dataType;

            //数据四舍五入
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(p.Resolution * GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;   //标准器的小数位比被校的小数点多一位
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            data.Profile = CalRecord.TestConfiguration.Profile;
            this.InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }
        #endregion
        /// <summary>
        /// Acts only on new records, so range, resolution, accuracy or sub-type edits on a loaded
        /// record leave its stored data alone. initialAllInfo true replaces the data objects and
        /// their set points; false refreshes only digits, grades and status.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (IsNew)
            {
                if (CalRecord.AsFoundData != null)
                {

                    CalRecord.AsFoundData = this.InitializeData(CalRecord.AsFoundData, initialAllInfo);
                }
                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        /// <summary>
        /// The item source is the record's own configuration if present and non-empty after
        /// filtering, otherwise the UUT configuration's items. In the fallback,
        /// CalibrationItemConfig becomes a deep copy made by binary serialization, so it shares no
        /// item objects with the configuration, and it holds only items matching the current
        /// service condition.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            LocomotivePressureGaugeInfo lpglInfo = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList
                    .Where(t => t.ServiceCondition == lpglInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }
            else
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig
                 .Where(t => t.ServiceCondition == lpglInfo.ServiceCondition));
            if (CalibrationItemList == null || !(CalibrationItemList.Count > 0))
            {
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList
                    .Where(t => t.ServiceCondition == lpglInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }

            //判断是，则根据此校准项是否在校准项也配置表中编辑，并初始化校准项检验数据的状态
            JJG193_2007_TestData jcbTestData = testdata as JJG193_2007_TestData;
            // Items are initialized only for a new record, a data set with an empty ID, or a
            // manual request from EditCalibrationItemsProfile; saved data otherwise keeps its item
            // states.
            if (jcbTestData != null && (IsNew || string.IsNullOrEmpty(jcbTestData.ID) || IsManualInitialTestItem))
            {
                jcbTestData.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
        }
        /// <summary>
        /// Starts from the base result and appends one localized line per missing field, running
        /// every check so all problems are reported together; a UUT that is not a PressureGaugeInfo
        /// returns false at once. The range fails when either end is NaN or the unit is default,
        /// and the resolution fails when it is NaN, zero or negative.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isPass = true;
            isPass = base.ValidBaseInfo(ref errorMessage);
            PressureGaugeInfo v = CalRecord.UUTInfo as PressureGaugeInfo;
            if (v == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            if (string.IsNullOrEmpty(v.UUTName))
            {
                isPass = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (v.ServiceCondition == ServiceConditionType.Unknown)
            {
                isPass = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (!v.Accuracy.IsValidAccuracy())
            {
                isPass = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (Double.IsNaN(v.Range.Down.P) || Double.IsNaN(v.Range.Up.P) || v.Range.Unit == default(Unit))
            {
                isPass = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (Double.IsNaN(v.Resolution) || v.Resolution <= 0)
            {
                isPass = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return isPass;
        }

        /// <summary>
        /// Reuses the current test data's profile object when it is a
        /// LocomotivePressureGaugeCalibrationProfile, otherwise starts from a new tapping profile.
        /// It writes the range, the configured set-point count, three negative set points and the
        /// configuration, and LocomotivePressureCalibrationProfileViewModel then produces the
        /// returned profile.
        /// </summary>
        private Cal2.DomainModel.Calibration.Profiles.LocomotivePressureGaugeCalibrationProfile InitializeProfile(LocomotivePressureGaugeInfo pInfo)
        {
            LocomotivePressureGaugeCalibrationProfile gCalProfile = new LocomotivePressureGaugeCalibrationProfile()
            {
                IsTapping=true,
            };
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is LocomotivePressureGaugeCalibrationProfile)
                gCalProfile = CalRecord.TestData.Profile as LocomotivePressureGaugeCalibrationProfile;
            gCalProfile.Range = pInfo.Range;
            gCalProfile.SetPointNumber = GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber;
            gCalProfile.NegativeSetPointNumber = 3;
            gCalProfile.UUTConfiguration = CalRecord.UUTConfiguration;
            LocomotivePressureCalibrationProfileViewModel vm = new LocomotivePressureCalibrationProfileViewModel(gCalProfile);
            gCalProfile = vm.GetCalibrationProfile() as LocomotivePressureGaugeCalibrationProfile;
            return gCalProfile;
        }
        /// <summary>
        /// Lets the data set rebuild itself from its profile, makes that profile the record's
        /// configuration profile, then rebuilds the grouped rows and rounds set points; the data is
        /// expected to be JJG193_2007_TestData.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            JJG193_2007_TestData jcbTestData = data as JJG193_2007_TestData;
            if (jcbTestData != null)
            {
                jcbTestData.InitilizeProfile(true);
            }
            CalRecord.TestConfiguration.Profile = jcbTestData.Profile;
            this.InitialBindingPressureData(jcbTestData);
            this.IsShowNoPassExpander = false;
        }
        /// <summary>
        /// Grouped rows are rebuilt from PressureData, then the profile rounds each row's
        /// calibration point, with testData passed along.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null)
                return;
            JJG193_2007_TestData jcbTestData = testData as JJG193_2007_TestData;
            if (jcbTestData != null && jcbTestData.PressureData != null)
            {
                jcbTestData.InitilizeGroupedTestDataList();
            }
            testData.Profile.RoundSetPoint(jcbTestData.PressureData.Select(t => t.CalibrationPoint), testData);
        }
        /// <summary>
        /// Links each coded item wrapper to its status property on the data set through a lambda;
        /// these six pairs match the six unbindings in UnBindingTestItemStatus, so a new item needs
        /// an entry in both.
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            JJG193_2007_TestData testData = testDataBase as JJG193_2007_TestData;
            if (testData == null)
                return false;
            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            testData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfIsPassZeroError);
            testData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusBinding(() => testData.TestItemOfIndicatorSmothness);
            testData.TestItemOfDoublePipeConnectivityWithCode.TestItemStatusBinding(() => testData.TestItemOfDoublePipeConnectivity);
            testData.TestItemOfVibrationDurabilityWithCode.TestItemStatusBinding(() => testData.TestItemOfVibrationDurability);
            testData.TestItemOfOtherCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfOtherCheck);
            return true;
        }
        /// <summary>
        /// Data of other types is left alone without an error.
        /// </summary>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            JJG193_2007_TestData testData = testDataBase as JJG193_2007_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusUnBinding();
                testData.TestItemOfDoublePipeConnectivityWithCode.TestItemStatusUnBinding();
                testData.TestItemOfVibrationDurabilityWithCode.TestItemStatusUnBinding();
                testData.TestItemOfOtherCheckWithCode.TestItemStatusUnBinding();
            }
        }
        /// <summary>
        /// Each row's four ascending readings take AscRefValue and its four descending readings
        /// take DescRefValue; for example, a row with AscRefValue 400 gets 400 for tapped,
        /// not-tapped and both Black ascending values.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
                return;
            JJG193_2007_TestData jcbTestData = testData as JJG193_2007_TestData;
            if (jcbTestData != null && jcbTestData.PressureData != null)
            {
                //批量设置默认值
                foreach (RoundTripLocomotivePressureGaugeSetPointData item in jcbTestData.PressureData)
                {
                    item.AscNotTappedBlackValue = item.AscNotTappedValue = item.AscTappedBlackValue = item.AscTappedValue = item.AscRefValue;
                    item.DescNotTappedBlackValue = item.DescNotTappedValue = item.DescTappedBlackValue = item.DescTappedValue = item.DescRefValue;
                }
            }
        }
        #region Method
        /// <summary>
        /// The estimated-accuracy factor is reset to the configured default, then the data is
        /// refreshed without replacing objects, so decimal digits follow the new resolution.
        /// </summary>
        private void ResolutionTextChanged()
        {
            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (pInfo == null)
                return;
            pInfo.EstimatedAccuracy = GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// The as-found pass runs last, so CalibrationItemList ends up coming from it.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            //InitialTestItem是界面操作是的方法，而this.InitializeData(CalRecord.AsFoundData, true)是直接赋值，不计入考虑
            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);
        }

        /// <summary>
        /// Returns when the window has no DataContext; otherwise it applies the range floor below.
        /// </summary>
        private void RangeTextChanged()
        {
            if (MyViewWindow.DataContext == null)
                return;
            LocomotivePressureGaugeInfo pInfo = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            // Upper limits below 600 kPa, in any unit, are raised to 600 kPa after a message. Both
            // ends are rebuilt in kPa, the lower value converted to kPa. For example, 0–400 kPa
            // or 0–0.4 MPa becomes 0–600 kPa.
            if (pInfo.Range.Up.ConvertTo(PressureUnit.kPa).P < 600)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RANGEUPLESSTHANSIXHUNGRUD")));
                pInfo.Range = new PressureRange(pInfo.Range.Down.ConvertTo(PressureUnit.kPa), new Pressure(600, PressureUnit.kPa.Name));
            }
            // Full re-initialization replaces the data objects because set points depend on the
            // range; it runs whether or not the floor was applied.
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// Range.Unit is taken from the lower end's stored unit string, keeping it in step with
        /// Range.Down.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureGaugeInfo pInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            pInfo.Range.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Resolution = pInfo.Resolution;

        }

        /// <summary>
        /// Accuracy changes refresh only digits, grades and status; set points stay.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// The general gauge type ID gives GeneralGauge, and any other sub-type gives DoublePipe;
        /// the data is then refreshed without replacing objects.
        /// </summary>
        private void UUTSubTypeSelectionChanged()
        {
            //重置被校对象的信息
            LocomotivePressureGaugeInfo gaugeInfo = this.CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            IsGeneralGaugeType = gaugeInfo.SubUUTType.UUTTypeID == GeneralGaugeTypeID;
            gaugeInfo.LocomotivePressureInstrumentType = IsGeneralGaugeType
                    ? LocomotivePressureGaugeType.GeneralGauge : LocomotivePressureGaugeType.DoublePipe;

            RedoInitializeTestData(false);

        }
        /// <summary>
        /// Edits a clone of the current profile in a dialog. On OK, the six altitude fields are
        /// copied back, the clone becomes the profile of both data sets, and Calculate(false)
        /// recomputes with isShowMessage false.
        /// </summary>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            if (CalRecord.TestData == default(TestDataBase))
                return;
            //编辑规程
            PressureCalibrationProfile profile = (this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile);
            AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity, profile.RelativeMolecularMass, profile.IsGasMediume, true);
            bool? dResult = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            if (dResult.HasValue && dResult.Value)
            {
                profile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                profile.DeltaH = vm.DeltaH;
                profile.GravityAcceleration = vm.GravityAcceleration;
                profile.MediumDensity = vm.MediumDensity;
                profile.IsGasMediume = vm.IsGasMediume;
                profile.RelativeMolecularMass = vm.RelativeMolecularMass;
                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData.Profile = profile;
                }
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData.Profile = profile;
                }
                this.Calculate(false);
            }
        }

        /// <summary>
        /// Only the first added row is used; when the selection is cleared, AddedItems is empty and
        /// the previous row is kept.
        /// </summary>
        private void OnAsFoundDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            selectedAsFoundSpData = e.AddedItems[0] as RoundTripLocomotivePressureGaugeSetPointData;
            IsShowAsFoundReadingImage = HasImage(selectedAsFoundSpData);
        }

        private void OnAsLeftDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            selectedAsLeftSpData = e.AddedItems[0] as RoundTripLocomotivePressureGaugeSetPointData;
            IsShowAsLeftReadingImage = HasImage(selectedAsLeftSpData);
        }

        /// <summary>
        /// True when image display is enabled globally, the row exists, and at least one of its
        /// four image IDs is non-empty; for example, only DescTappedImageFileID set gives true, and
        /// all four empty gives false.
        /// </summary>
        private bool HasImage(RoundTripLocomotivePressureGaugeSetPointData setPointData)
        {
            return GlobalParam.Instance.IsShowRecognizeImage
                && setPointData != null
                && (
                    !(string.IsNullOrEmpty(setPointData.AscNotTappedImageFileID)
                    && string.IsNullOrEmpty(setPointData.AscTappedImageFileID)
                    && string.IsNullOrEmpty(setPointData.DescNotTappedImageFileID))
                    || !string.IsNullOrEmpty(setPointData.DescTappedImageFileID));
        }

        /// <summary>
        /// As-found and as-left image lists each use the row last selected in their own grid.
        /// </summary>
        public override List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            return PrepareShowReadingImage(CalRecord, selectedAsFoundSpData);
        }
        public override List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            return PrepareShowReadingImage(CalRecord, selectedAsLeftSpData);
        }
        /// <summary>
        /// Adds one entry per non-empty ID in the order ascending not tapped, ascending tapped,
        /// descending not tapped, descending tapped, each with its reading text, stroke and tapped
        /// flag; setPointData must not be null.
        /// </summary>
        public List<ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, RoundTripLocomotivePressureGaugeSetPointData setPointData)
        {
            List<ImageOfReading> imageList = new List<ImageOfReading>();

            if (!string.IsNullOrEmpty(setPointData.AscNotTappedImageFileID))
            {
                imageList.Add(new ImageOfDialPressureGaugeReading(record, setPointData.AscNotTappedImageFileID, setPointData.AscNotTappedValueString, TestStroke.Asc, false));
            }
            if (!string.IsNullOrEmpty(setPointData.AscTappedImageFileID))
            {
                imageList.Add(new ImageOfDialPressureGaugeReading(record, setPointData.AscTappedImageFileID, setPointData.AscTappedValueString, TestStroke.Asc, true));
            }
            if (!string.IsNullOrEmpty(setPointData.DescNotTappedImageFileID))
            {
                imageList.Add(new ImageOfDialPressureGaugeReading(record, setPointData.DescNotTappedImageFileID, setPointData.DescNotTappedValueString, TestStroke.Desc, false));
            }
            if (!string.IsNullOrEmpty(setPointData.DescTappedImageFileID))
            {
                imageList.Add(new ImageOfDialPressureGaugeReading(record, setPointData.DescTappedImageFileID, setPointData.DescTappedValueString, TestStroke.Desc, true));
            }
            return imageList;
        }

        /// <summary>
        /// Exports the four images of every row to dataSaveFolder, with names built from set point,
        /// stroke, tapped state and reading; for example, set point 400 with an ascending tapped
        /// reading of 402 gives 400_Asc_tapped_402. A data set of another type returns false.
        /// </summary>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            bool isSuccess = false;
            JJG193_2007_TestData jcbTestData = testDataBase as JJG193_2007_TestData;
            if (jcbTestData != null)
            {
                foreach (RoundTripLocomotivePressureGaugeSetPointData item in jcbTestData.PressureData)
                {
                    #region op save

                    isSuccess = ImageOfReading.Export(CalRecord,
                        item.AscNotTappedImageFileID, dataSaveFolder,
                        string.Format("{0}_Asc_nottapped_{1}",
                        item.CalibrationPoint.BindingSetPoint,
                        item.AscNotTappedValue));

                    isSuccess = ImageOfReading.Export(CalRecord,
                        item.AscTappedImageFileID, dataSaveFolder,
                        string.Format("{0}_Asc_tapped_{1}",
                        item.CalibrationPoint.BindingSetPoint,
                        item.AscTappedValue));


                    isSuccess = ImageOfReading.Export(CalRecord,
                        item.DescNotTappedImageFileID, dataSaveFolder,
                        string.Format("{0}_Desc_nottapped_{1}",
                        item.CalibrationPoint.BindingSetPoint,
                        item.DescNotTappedValue));


                    isSuccess = ImageOfReading.Export(CalRecord,
                        item.DescTappedImageFileID, dataSaveFolder,
                        string.Format("{0}_Desc_tapped_{1}",
                        item.CalibrationPoint.BindingSetPoint,
                        item.DescTappedValue));
                    #endregion
                }
            }
            return isSuccess;
        }
        #endregion
        #endregion
    }
}
