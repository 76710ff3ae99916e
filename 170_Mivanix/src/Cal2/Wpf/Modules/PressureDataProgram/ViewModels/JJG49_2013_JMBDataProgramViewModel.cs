/*
 * Drives the editing of a precision pressure gauge calibration record whose as-found and as-left
 * readings are held in JJG49_2013_TestData. The constructor loads the lookup lists and commands.
 * Then either InitializeCalibrationRecord fills a new record with defaults or
 * CreateByCalibrationRecord adopts a stored one. FormLoad rebinds the UUT info's selections to
 * instances from those lists before building the test items. The gauge type decides which global
 * grade set (Accuracy or Accuracy_300) feeds AccuracyList and each data set's AccuracyGrades.
 * Range, accuracy and resolution edits rebuild test data only while IsNew holds, and Degrade walks
 * AccuracyList downward, recalculating until the data passes.
 */
#region using and namespace
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using System.Text;
#endregion

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// The NonShared policy makes MEF create a new instance for each import, and the view model is
    /// exported under the key given in ExportViewModel.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG49_2013_JMBDataProgramViewModel")]
    public class JJG49_2013_JMBDataProgramViewModel : PressureDataProgramViewModel
    {
        #region member
        /// <summary>
        /// The lists below, except _AccuracyList and _CalibrationItemList, are filled once in the
        /// constructor. _AccuracyList is replaced as a whole by InitializeAccuracyList, and
        /// _CalibrationItemList by InitialTestItem.
        /// </summary>
        string[] _UUTRangeUnit;
        List<ServiceConditionType> _ServiceConditionList;
        ObservableCollection<PressureAccuracy> _AccuracyList;
        List<PressureSensorType> _PressureSensorTypeList;
        ObservableCollection<string> _WorkMediumList;
        List<PrecisionPressureGaugeType> _PrecisionPressureGaugeTypeList;
        /// <summary>
        /// Holds the test items for the UUT's current service condition. InitialTestItem replaces
        /// this collection, and the item settings dialog receives it directly.
        /// </summary>
        ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        /// <summary>
        /// Set to true only for the duration of the ServiceConditionSelectionChanged call in
        /// EditCalibrationItemsProfile. This lets InitialTestItem re-apply items to data that
        /// already has an ID on an existing record.
        /// </summary>
        bool IsManualInitialTestItem;
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit); }
        }

        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList); }
        }

        /// <summary>
        /// The code keeps the UUT info's Accuracy pointing at an element of this list, matched by
        /// FSPercent. Degrade relies on the list's order to step from one grade to the next.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, () => AccuracyList); }
        }
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList); }
        }

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList); }
        }

        public List<PrecisionPressureGaugeType> PrecisionPressureGaugeTypeList
        {
            get { return _PrecisionPressureGaugeTypeList; }
            set { SetPropertyValue(ref _PrecisionPressureGaugeTypeList, value, () => PrecisionPressureGaugeTypeList); }
        }
        /// <summary>
        /// Replaced in InitialTestItem by a collection filtered on the UUT's service condition, so
        /// it never mixes items of different conditions.
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, () => CalibrationItemList); }
        }

        /// <summary>
        /// Turned on when a stored record carries no-pass text. After a successful calculation it
        /// mirrors IsShowNoPassExpander.
        /// </summary>
        bool _IsShowNoPassContent = false;
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent); }
        }

        /// <summary>
        /// Set after a successful Calculate when no-pass text exists or the user edited it. Cleared
        /// by NewCalibration and by InitilizeProfile.
        /// </summary>
        bool _IsShowNoPassExpander = false;
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander); }
        }

        /// <summary>
        /// True when the UUT's gauge type is PrecisionGauge300Box. Set by
        /// PrecisionGaugeTypeSelectionChanged and CreateByCalibrationRecord, and forced to false
        /// when defaults are filled for a new record.
        /// </summary>
        bool _IsBox300PrecisionGauge = false;
        public bool IsBox300PrecisionGauge
        {
            get { return _IsBox300PrecisionGauge; }
            set { SetPropertyValue(ref _IsBox300PrecisionGauge, value, () => IsBox300PrecisionGauge); }
        }

        /// <summary>
        /// Holds either the localized box label for 300-box gauges or the unit string of the
        /// range's lower bound. It is set only in PrecisionGaugeTypeSelectionChanged.
        /// </summary>
        string _OutputSignalUnit = null;
        public string OutputSignalUnit
        {
            get { return _OutputSignalUnit; }
            set { SetPropertyValue(ref _OutputSignalUnit, value, () => OutputSignalUnit); }
        }
        /// <summary>
        /// These commands are bound from the view. ActivateCommand runs FormLoad, and the selection
        /// or text change commands call the handlers in the invoke region.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand PrecisionGaugeTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }
        /// <summary>
        /// The grid selection commands take the SelectionChangedEventArgs so the handler can read
        /// the newly selected set-point row.
        /// </summary>
        public IDelegateCommand OnAsFoundDataGridSelectionChangedCommand { get; set; }
        public IDelegateCommand OnAsLeftDataGridSelectionChangedCommand { get; set; }
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        #endregion

        public JJG49_2013_JMBDataProgramViewModel()
            : base()
        {
            // Both selected rows start empty, so until a grid row is chosen the
            // Prepare...ShowReadingImage methods receive null.
            IsManualInitialTestItem = false;
            this.selectedAsFoundSpData = null;
            this.selectedAsLeftSpData = null;
            _View = "Cal2UI_PressureDataProgram_JJG49_2013_JMBDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            PrecisionGaugeTypeSelectionChangedCommand = new DelegateCommand(PrecisionGaugeTypeSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
            OnAsFoundDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsFoundDataGridSelectionChanged);
            OnAsLeftDataGridSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnAsLeftDataGridSelectionChanged);
            // Editing the calibration items is enabled only while IsEnableEdit is true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => this.IsEnableEdit);
            // The lookup lists are loaded here because InitializeCalibrationRecord,
            // CreateByCalibrationRecord and FormLoad index into them and search them.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDialPressurePressureGaugeData();
            PrecisionPressureGaugeTypeList = PrecisionPressureGaugeType.GetPrecisionPressureGaugeTypeItems();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
        }

        #region Override method

        /// <summary>
        /// Prepares a new record. Right after the base call, the UUT info and profile are replaced
        /// with fresh pressure-gauge objects. GetLastTimeCalibrationData then decides whether the
        /// default block runs.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            CalRecord.UUTInfo = new PrecisionPressureGaugeInfo();
            CalRecord.TestConfiguration.Profile = new PressureCalibrationProfile();
            // When GetLastTimeCalibrationData returns false, this block fills defaults by hand:
            // first gauge type, the default service condition, first accuracy, first work medium,
            // a 0 to 100 kPa range and the first sensor type. When it returns true, only the steps
            // after the block run.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                PrecisionPressureGaugeInfo pInfo = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
                if (PrecisionPressureGaugeTypeList != null && PrecisionPressureGaugeTypeList.Count > 0)
                {
                    pInfo.PrecisionGaugeType = PrecisionPressureGaugeTypeList[0];
                    // A sub-type entry carrying the gauge type's UUTTypeID is added, then the
                    // first sub-type with that ID is selected. That is the new entry unless an
                    // earlier one already has the same ID.
                    pInfo.UUTType.SubUUTTypeList.Add(new Cal2.Wpf.ModuleBase.UUTType() { UUTTypeID = pInfo.PrecisionGaugeType.UUTTypeID });
                    pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == pInfo.PrecisionGaugeType.UUTTypeID).FirstOrDefault();
                }
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                // InitializeAccuracyList needs the gauge type chosen just above, because it picks
                // the grade set from that type.
                this.InitializeAccuracyList();
                if (AccuracyList != null && AccuracyList.Count > 0)
                    pInfo.Accuracy = AccuracyList[0];
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                    pInfo.WorkMeidum = WorkMediumList[0];
                pInfo.Range.Down.P = 0;
                pInfo.Range.Down.Unit = Cal2.MetrologyBase.PressureUnit.kPa;
                pInfo.Range.Up.P = 100;
                pInfo.Range.Up.Unit = Cal2.MetrologyBase.PressureUnit.kPa;

                // Range.Unit follows the lower bound's unit, so the bounds are set first.
                pInfo.Range.Unit = pInfo.Range.Down.Unit;
                pInfo.SensorType = PressureSensorTypeList.FirstOrDefault();
                pInfo.EstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;
                IsBox300PrecisionGauge = false;
                this.CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }
            PrecisionPressureGaugeInfo uutInfo = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            uutInfo.OriginalAccuracy = null;
            // Industry norms are copied from the UUT configuration into serializable entries, and
            // the first one's code and name become the record's norm. With no norms, the code and
            // name are left unchanged.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm snip = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(snip);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null
                && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            PrecisionPressureGaugeInfo ppgi = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            // The accuracy list is rebuilt again because the UUT info may now hold last-time data.
            // InitializeAccuracyList reselects Accuracy by FSPercent, and the checks below fall
            // back to the first grade when that match gives null.
            InitializeAccuracyList();
            if (string.IsNullOrEmpty(ppgi.WorkMeidum))
                ppgi.WorkMeidum = WorkMediumList[0];
            if (ppgi.Accuracy != null)
            {
                ppgi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList.Where(t => t.FSPercent == ppgi.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (ppgi.Accuracy == null)
            {
                ppgi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : ppgi.Accuracy;
            }
            ppgi.GetResolution();
            // The service condition is overwritten with the global default even when one was
            // chosen from ServiceConditionList above. FormLoad later swaps it for the list entry
            // with the same ID.
            ppgi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // The sensor type is replaced by the list entry with the same TypeID, which is null if
            // none matches. With no sensor type, the first list entry is used.
            PressureSensorType sensorType = ppgi.SensorType;
            if (sensorType != null)
                ppgi.SensorType = PressureSensorTypeList.Where(t => t.TypeID == ppgi.SensorType.TypeID).FirstOrDefault();
            else
                ppgi.SensorType = PressureSensorTypeList.FirstOrDefault();
            SetRecordNo(this.CalRecord.CalibrationInfo, this.CalRecord.UUTInfo);
            // A new record starts with an empty certificate number, the current date, and a due
            // date computed from that date plus the interval value and type set by
            // InitializeCalibrationInterval.
            this.CalRecord.CalibrationInfo.CertificateNo = "";
            this.InitializeCalibrationInterval();
            this.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            this.CalRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
            this.CalRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(this.CalRecord.CalibrationInfo.CalibrationDate,
                this.CalRecord.CalibrationInfo.CalIntervalValue.Value,
                this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Verification, audit and upload fields are cleared so they start empty. The logged-in
            // user becomes the verifier, and that user's default laboratory is looked up.
            this.CalRecord.CalibrationInfo.VerificationDate = null;
            this.CalRecord.CalibrationInfo.ReceivedDate = this.CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            this.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PrecisionPressureGauge.WordsOfCertificate;
            this.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            this.CalRecord.CalibrationInfo.Auditor = null;
            this.CalRecord.CalibrationInfo.AuditStatus = null;
            this.CalRecord.CalibrationInfo.UploadStatus = null;
            this.CalRecord.CalibrationInfo.UploadDate = null;
            this.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The record's item configuration starts from all of the UUT configuration's items.
            // InitialTestItem later reads it filtered by service condition.
            this.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode selects Calibration; otherwise the business type is Verification.
            this.CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            // The object built here mainly carries DataType. InitializeData with initialAllInfo
            // true reads that type, builds a fresh JJG49_2013_TestData with the grade set for the
            // gauge type, and puts AsFound back on it.
            this.CalRecord.AsFoundData = new JJG49_2013_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            this.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, true);
            // The manage commands are given CalRecord when constructed, so they are created after
            // the record's contents are in place.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRECISEGAUGECALRECORD");
        }

        /// <summary>
        /// Adopts a stored record for editing. Selections on the UUT info are rebound to instances
        /// from this view model's lists by ID or FSPercent, stored unit strings become unit objects
        /// again, and stored test data is transformed before display.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRECISEGAUGECALRECORD");
            CalRecord = record;
            // A stored record without a test configuration gets a minimal one. It points back at
            // this record and its UUT configuration and holds a base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // An unknown business type is treated as verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            PrecisionPressureGaugeInfo pinfo = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            // The gauge type is swapped for the list instance with the same ID. If none matches,
            // the stored instance is kept.
            for (int i = 0; i < PrecisionPressureGaugeTypeList.Count; i++)
            {
                if (pinfo.PrecisionGaugeType.ID == PrecisionPressureGaugeTypeList[i].ID)
                {
                    pinfo.PrecisionGaugeType = PrecisionPressureGaugeTypeList[i];
                    break;
                }
            }
            // The stored accuracy is kept first because InitializeAccuracyList sets Accuracy to
            // null when its FSPercent is not among the configured grades. For example, with
            // configured grades 0.1 and 0.25 and a stored 0.4, the list gains a third entry of 0.4
            // and that entry is selected.
            PressureAccuracy savedAccuracy = pinfo.Accuracy;
            InitializeAccuracyList();
            if (savedAccuracy != null && AccuracyList.Where(t => t.FSPercent == savedAccuracy.FSPercent).FirstOrDefault() == null)
            {
                //如果与DB中数据不相符合，则重新初始化列表
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = savedAccuracy.FSPercent;
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
                pinfo.Accuracy = accuracy;
            }
            // Units are stored as strings in SUnit and restored through Unit.GetUnit, and the
            // range unit follows the lower bound.
            pinfo.Range.Down.Unit = Cal2.MetrologyBase.Unit.GetUnit(pinfo.Range.Down.SUnit);
            pinfo.Range.Up.Unit = Cal2.MetrologyBase.Unit.GetUnit(pinfo.Range.Up.SUnit);

            pinfo.Range.Unit = pinfo.Range.Down.Unit;

            // This repeats the FSPercent match so Accuracy refers to an element of AccuracyList.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pinfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pinfo.Accuracy = AccuracyList[i];
                    break;
                }
            }
            // ServiceCondition is replaced with the list entry of the same ID. An Unknown value
            // then falls back to the default condition from GlobalParam.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pinfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pinfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            if (pinfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pinfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            // An empty work medium falls back to the first entry of WorkMediumList.
            if (string.IsNullOrEmpty(pinfo.WorkMeidum))
                pinfo.WorkMeidum = WorkMediumList[0];
            IsBox300PrecisionGauge = pinfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box;
            // A non-null OriginalAccuracy means a degrade was applied and saved, so the cancel
            // option is offered again.
            if (pinfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }
            // Each stored data set receives the current UUT info and is converted by
            // TransformTestDataProvider, and the description output is not used. Setting
            // IsCalculation makes NewCalibrationProfile open read-only while a Pass or UnPass
            // result is stored.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                string desc = null;
                this.CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG49_2013_TransformTestData(this.CalRecord.AsFoundData, CalRecord.UUTConfiguration, out desc);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                string desc = null;
                this.CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG49_2013_TransformTestData(this.CalRecord.AsLeftData, CalRecord.UUTConfiguration, out desc);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // No-pass text saved with the record is shown without recalculating.
            if (!string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            // The export-image options are shown when any set point of that data has an image
            // according to HasImage. Feedback is offered if either side has one.
            JJG49_2013_TestData testData = this.CalRecord.AsFoundData as JJG49_2013_TestData;
            if (testData != null)
            {
                IsShowAsFoundExportReadingImage = testData != null ? testData.PressureData.Any(t => HasImage(t)) : false;

            }
            JJG49_2013_TestData testDataLeft = this.CalRecord.AsLeftData as JJG49_2013_TestData;
            if (testDataLeft != null)
            {
                IsShowAsLeftExportReadingImage = testDataLeft != null ? testDataLeft.PressureData.Any(t => HasImage(t)) : false;
            }
            IsShowRecordDataFeedback = IsShowAsFoundExportReadingImage || IsShowAsLeftExportReadingImage;
        }

        /// <summary>
        /// Runs when the view activates. The UUT info's service condition, accuracy and sensor type
        /// are replaced by list entries with the same key, and each lookup yields null when no
        /// entry matches.
        /// </summary>
        public override void FormLoad()
        {

            PrecisionPressureGaugeInfo pti = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            if (pti != null)
            {
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                PressureSensorType sensorType = pti.SensorType;
                if (sensorType != null)
                    pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                else
                    pti.SensorType = PressureSensorTypeList.FirstOrDefault();
            }
            // The data-present flags are set here, and each data set's AccuracyGrades follows the
            // gauge type: 300-box gauges use Accuracy_300 and all others use Accuracy.
            if (this.CalRecord.AsFoundData != null)
            {
                IsAsFoundDataHasValue = true;
                this.CalRecord.AsFoundData.AccuracyGrades = (this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box ?
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300 : GlobalParam.Instance.PrecisionPressureGauge.Accuracy;
            }
            else
                IsAsFoundDataHasValue = false;
            if (this.CalRecord.AsLeftData != null)
            {
                IsAsLeftDataHasValue = true;
                this.CalRecord.AsLeftData.AccuracyGrades = (this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box ?
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300 : GlobalParam.Instance.PrecisionPressureGauge.Accuracy;
            }
            else
                IsAsLeftDataHasValue = false;
            // The base load runs before PrecisionGaugeTypeSelectionChanged rebuilds AccuracyList
            // and OutputSignalUnit, and before the test items of both data sets are built.
            base.FormLoad();
            PrecisionGaugeTypeSelectionChanged();
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// Global calculation settings are copied into the data sets before each calculation, so a
        /// change to them applies on the next run.
        /// </summary>
        protected override void Calculate()
        {
            this.RefreshCalculationMethod();
            base.Calculate();
        }

        /// <summary>
        /// After a successful calculation, the no-pass area is shown when text exists or the user
        /// edited it. The degrade option is decided by the as-left data when it exists, otherwise
        /// by the as-found data.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)
                    || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
                JJG49_2013_TestData temp;
                if (this.CalRecord.AsLeftData != null)
                {
                    temp = this.CalRecord.AsLeftData as JJG49_2013_TestData;
                }
                else
                {
                    temp = this.CalRecord.AsFoundData as JJG49_2013_TestData;
                }
                IsShowDegrade = !temp.GetIsDataCalcPass();
            }
            return result;
        }

        /// <summary>
        /// Numerical symbol settings are applied to each existing data set after the base save
        /// step.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
            if (this.CalRecord.AsFoundData != null)
            {
                JJG49_2013_TestData testData = this.CalRecord.AsFoundData as JJG49_2013_TestData;
                testData.ApplyNumericalSymbolSettings();
            }
            if (this.CalRecord.AsLeftData != null)
            {
                JJG49_2013_TestData testData = this.CalRecord.AsLeftData as JJG49_2013_TestData;
                testData.ApplyNumericalSymbolSettings();
            }
        }

        /// <summary>
        /// Each JJG49_2013_TestData set gets both CalculationMethod and
        /// CalculationMethodAboutNotTappedValue from GlobalParam, and data of another type is left
        /// alone.
        /// </summary>
        private void RefreshCalculationMethod()
        {
            if (this.CalRecord.AsLeftData != null)
            {
                JJG49_2013_TestData testData = this.CalRecord.AsLeftData as JJG49_2013_TestData;
                if (testData != null)
                {
                    testData.CalculationMethod = GlobalParam.Instance.PrecisionPressureGauge.CalculationMethod;
                    testData.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.PrecisionPressureGauge.CalculationMethodAboutNotTappedValue;
                }
            }
            if (this.CalRecord.AsFoundData != null)
            {
                JJG49_2013_TestData testData = this.CalRecord.AsFoundData as JJG49_2013_TestData;
                if (testData != null)
                {
                    testData.CalculationMethod = GlobalParam.Instance.PrecisionPressureGauge.CalculationMethod;
                    testData.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.PrecisionPressureGauge.CalculationMethodAboutNotTappedValue;
                }
            }
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // OriginalAccuracy keeps the grade before degrading for CancelDegrade. Each loop pass
            // moves Accuracy one step down when it equals element i, then recalculates silently.
            // For example, with grades a, b, c and Accuracy a, i = 0 moves to b; if that fails, i
            // = 1 moves to c; if c fails too, the loop ends. If Accuracy equals no element, it
            // never moves but Calculate still runs on each pass.
            PrecisionPressureGaugeInfo pinfo = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            pinfo.OriginalAccuracy = pinfo.Accuracy;
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pinfo.Accuracy == AccuracyList[i])
                {
                    pinfo.Accuracy = AccuracyList[i + 1];
                }
                this.Calculate(false);
                // IsShowDegrade turning false means the current grade passed, so the user is asked
                // whether to keep it.
                if (!IsShowDegrade)
                {
                    this.IsShowCancelDegrade = true;
                    // Any answer other than Yes restores the original grade and recalculates,
                    // while Yes keeps the lower grade and hides the degrade option. Either way the
                    // method returns after the first passing grade.
                    if (
                                            ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pinfo.Accuracy)) != System.Windows.MessageBoxResult.Yes
                                                )
                    {
                        this.IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        //确认降级
                        IsShowDegrade = false;
                    }
                    return;
                }
            }
            // Reached only when no grade further down the list produced a pass, so the original
            // accuracy is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // The accuracy is restored and recalculated before the base cancel runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }
        /// <summary>
        /// Restores the grade saved by Degrade, clears the saved value and recalculates without
        /// messages. If nothing was saved, Accuracy becomes null.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PrecisionPressureGaugeInfo pinfo = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            pinfo.Accuracy = pinfo.OriginalAccuracy;
            pinfo.OriginalAccuracy = null;
            this.IsShowCancelDegrade = false;
            this.Calculate(false);
        }

        /// <summary>
        /// After the base reset, the calibration mode is taken from GlobalParam and the no-pass
        /// area is hidden.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// Lets the user edit a clone of the current profile. On OK, it assigns the edited profile
        /// to both data sets and rebuilds their set points. Nothing changes without test data or
        /// UUT info, or when the dialog is cancelled.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (this.CalRecord.TestData == null)
                return;
            CalibrationProfileBase profileClone = this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            Cal2.DomainModel.UUT newUUT = CalRecord.UUTInfo.ConvertToUUT();
            //检定结果已由计算得出时，锁定点的增减，以免覆盖结果
            bool isLock = CalRecord.CalibrationInfo != null
                && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                && (CalRecord.CalibrationInfo.IsCalculation);
            // With a stored Pass or UnPass result that came from calculation, the profile dialog
            // opens with editing turned off.
            bool isEditable = true;
            if (isLock)
                isEditable = false;
            UUTCalProfileHelper helper = new UUTCalProfileHelper(newUUT, profileClone, true, isEditable, MyViewWindow, "");
            if (!helper.IsOK)
                return;
            profileClone = helper.Profile;
            // isCheckTapped is fixed to true, so the TappedChanges item is set to join calibration
            // and both data sets have the tapped-change check turned on.
            bool isCheckTapped = true;
            CalibrationItem calibrationItem = this.CalRecord.CalibrationInfo.CalibrationItemConfig.FirstOrDefault(t => t.Code == ("TappedChanges"));
            if (calibrationItem != null)
                calibrationItem.SelectedStatus = isCheckTapped ? CalibrationItemConfig.JoinCalibration : CalibrationItemConfig.NeverCalibration;
            // IsCalculation is cleared because the set points are about to change, which lifts the
            // lock on the next profile edit.
            this.CalRecord.CalibrationInfo.IsCalculation = false;

            if (this.CalRecord.AsLeftData != null)
            {
                // Both data sets receive the same profile instance.
                this.CalRecord.AsLeftData.Profile = profileClone;

                JJG49_2013_TestData data = this.CalRecord.AsLeftData as JJG49_2013_TestData;
                data.TestItemOfTappedChanges = isCheckTapped ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                data.IsCheckTappedError = isCheckTapped;
                InitilizeProfile(this.CalRecord.AsLeftData);
            }

            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profileClone;
                JJG49_2013_TestData data = this.CalRecord.AsFoundData as JJG49_2013_TestData;
                data.TestItemOfTappedChanges = isCheckTapped ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                data.IsCheckTappedError = isCheckTapped;
                InitilizeProfile(this.CalRecord.AsFoundData);
            }

        }


        /// <summary>
        /// Opens the item settings dialog on CalibrationItemList. On OK, the items are re-applied
        /// to both data sets with the manual flag raised, which lets InitialTestItem update data
        /// that already has an ID.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {

            EditCalibrationItemListViewModel viewModel = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? bValue = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", viewModel, this.MyViewWindow);
            if (bValue != null && (bool)bValue)
            {
                IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }
        /// <summary>
        /// 初始化表压配置
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // A profile built from the UUT info is stored in the test configuration first, so any
            // data constructed below uses the current range and set-point settings.
            PrecisionPressureGaugeInfo pInfo = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            // The data type is read before any rebuild so it can be put back on the replacement
            // object.
            TestDataType dataType = data.DataType;
            if (data != null)
            {
                // With initialAllInfo, the passed object is discarded and a new one is built with
                // the grade set matching the gauge type. Without it, only the digits and result
                // below are refreshed on the same object.
                if (initialAllInfo)
                {
                    if (pInfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                        data = new JJG49_2013_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300);
                    else
                        data = new JJG49_2013_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                }
                data.DataType = dataType;
                // The decimal digits come from resolution times the default estimated accuracy,
                // rounded to seven places before GetDataDigits. Reference readings get one digit
                // more, so 3 UUT digits give 4 reference digits.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution * GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy, 7));
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                // Each initialization puts the test result back to in-calibration.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                // Set points and test items are rebuilt only for a newly built object; a light
                // refresh keeps the current ones.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// 当表压类型、标准量程、标准量程单位、测量范围单位修改后，重新初始化测量数据，除测试项目结果和数据
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Unlike InitializeData, this always creates a new data object and sets its Profile
            // explicitly to the configuration profile.
            PrecisionPressureGaugeInfo pInfo = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            TestDataBase data;
            if (pInfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                data = new JJG49_2013_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300);
            }
            else
            {
                data = new JJG49_2013_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            }
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution * GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = this.CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }


        /// <summary>
        /// 获取用户信息后 初始化标准压力
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(PrecisionPressureGaugeInfo pInfo)
        {
            // The current test data's profile is reused and modified in place when it is a
            // PressureCalibrationProfile, so the settings below also change the profile of the
            // data being replaced. Otherwise a new profile is used.
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null && (this.CalRecord.TestData.Profile as PressureCalibrationProfile) != null)
            {
                profile = this.CalRecord.TestData.Profile as PressureCalibrationProfile;
            }
            // The profile shares the UUT info's Range object. Three negative set points are always
            // requested, and the positive count comes from GlobalParam.
            profile.Range = pInfo.Range;
            profile.NegativeSetPointNumber = 3;
            profile.SetPointNumber = GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber;
            profile.UUTConfiguration = CalRecord.UUTConfiguration;

            // The profile is passed through PressureCalibrationProfileViewModel, and its
            // GetCalibrationProfile result, cast back to PressureCalibrationProfile, is what
            // callers receive.
            PressureCalibrationProfileViewModel viewModel = new PressureCalibrationProfileViewModel(profile);
            profile = viewModel.GetCalibrationProfile() as PressureCalibrationProfile;
            return profile;
        }

        /// <summary>
        /// Rebuilds the set points of JJG49 data from its profile, regroups them for binding, and
        /// hides the no-pass area.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            JJG49_2013_TestData pData = data as JJG49_2013_TestData;
            if (pData != null)
            {
                pData.InitilizeProfile(true);
            }
            InitialBindingPressureData(pData);
            this.IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Builds CalibrationItemList for the UUT's service condition and, when the rule below
        /// allows it, applies that list to the given data.
        /// </summary>
        public void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            PrecisionPressureGaugeInfo preDialInfo = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;

            // Without a stored item configuration, the list comes from the UUT configuration, and
            // the record stores the result of a binary serialize-deserialize round trip of it.
            // With a stored configuration, that configuration is filtered instead.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == preDialInfo.ServiceCondition).ToList());
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == preDialInfo.ServiceCondition));
            // If the stored configuration has no items for this service condition, it is replaced
            // by the UUT configuration's items for that condition, so items stored for other
            // conditions are dropped.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == preDialInfo.ServiceCondition).ToList());
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            JJG49_2013_TestData pdData = testdata as JJG49_2013_TestData;

            // Items are applied only on new records, to data with an empty ID, or while
            // EditCalibrationItemsProfile raises the manual flag. Saved data of an existing record
            // otherwise keeps its items.
            if (pdData != null && ((IsNew || string.IsNullOrEmpty(pdData.ID)) || IsManualInitialTestItem))
            {
                pdData.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
        }

        /// <summary>
        /// Only new records are reinitialized; on stored records, range, accuracy or resolution
        /// edits leave the test data as it is. initialAllInfo true rebuilds each existing data set,
        /// while false refreshes digits and result only.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (IsNew)
            {
                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, initialAllInfo);
                }
                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData = this.InitializeData(this.CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        #endregion

        #region Method
        private void InitializeAccuracyList()
        {
            // temp remembers the current grade's FSPercent, or 0 when there is none, so the
            // selection can be restored on the new list.
            double temp = 0;
            PrecisionPressureGaugeInfo info = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            if (info != null
                && info.Accuracy != null)
            {
                temp = info.Accuracy.FSPercent;
            }
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            List<double> temps = new List<double>();
            // 300-box gauges use the Accuracy_300 grade set and all others use Accuracy. Each
            // existing data set's AccuracyGrades is switched to the same set.
            if (this.CalRecord.UUTInfo != null && (this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                temps = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList.ToList();
                if (this.CalRecord.AsFoundData != null)
                    this.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300;
                if (this.CalRecord.AsLeftData != null)
                    this.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300;
            }
            else
            {
                temps = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.ToList();
                if (this.CalRecord.AsFoundData != null)
                    this.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PrecisionPressureGauge.Accuracy;
                if (this.CalRecord.AsLeftData != null)
                    this.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PrecisionPressureGauge.Accuracy;
            }
            // Each configured value becomes a verification-level PressureAccuracy, in
            // configuration order.
            for (int i = 0; i < temps.Count; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = temps[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
            // With no previous grade, or an FSPercent of 0, the first grade is chosen; otherwise
            // the entry with equal FSPercent, or null. For example, a gauge at 0.25 switched to a
            // type whose set lacks 0.25 ends with Accuracy null.
            if (temp == 0)
                info.Accuracy = AccuracyList[0];
            else
                info.Accuracy = AccuracyList.Where(t => t.FSPercent == temp).FirstOrDefault();
        }

        #region Base info

        /// <summary>
        /// Appends one message line per missing field, each ending in CRLF. Returns false if the
        /// base check or any check here fails, and stops at once when the UUT info is not a
        /// precision gauge.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);
            PrecisionPressureGaugeInfo info = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            if (info == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            if (string.IsNullOrEmpty(info.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (info.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (!info.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The range is rejected when either bound is NaN or its unit is missing, and the
            // resolution must be a positive number.
            if (double.IsNaN(info.Range.Down.P) || double.IsNaN(info.Range.Up.P) || info.Range.Unit == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (double.IsNaN(info.Resolution) || info.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;

        }

        /// <summary>
        /// Derives a default resolution from the range span and the accuracy percentage; for
        /// example, a 0 to 100 range gives span 100. It does nothing while IsShowDegrade is true,
        /// for an empty range, an upper bound of 0 or less, or a missing, NaN or 0 accuracy. A NaN
        /// result keeps the old resolution.
        /// </summary>
        public void RangeHighChange()
        {
            if (!IsShowDegrade)
            {
                PrecisionPressureGaugeInfo info = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
                if (info.Range == null || info.Range.IsEmpty() || info.Range.Up.P <= 0)
                    return;
                if (info.Accuracy != null && !double.IsNaN(info.Accuracy.FSPercent) && info.Accuracy.FSPercent != 0)
                {
                    double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(System.Math.Abs(info.Range.Up.P - info.Range.Down.P), info.Accuracy.FSPercent);
                    if (!double.IsNaN(resolution))
                        info.Resolution = resolution;
                }
            }
        }

        #endregion


        /// <summary>
        /// Groups the pressure data for binding, then rounds every set point's calibration point
        /// through the profile.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null)
                return;
            Cal2.DomainModel.Calibration.TestData.JJG49_2013_TestData pData = testData as Cal2.DomainModel.Calibration.TestData.JJG49_2013_TestData;

            if (pData != null && pData.PressureData != null)
            {
                pData.InitilizeGroupedTestDataList();
            }
            testData.Profile.RoundSetPoint(pData.PressureData.Select(t => t.CalibrationPoint).ToList(), testData);
        }

        /// <summary>
        /// Prefills every reading from its reference value, with the same value for tapped and
        /// not-tapped readings. For 300-box gauges the references are converted with
        /// PressureToScaleValue; other gauges copy them unchanged.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
                return;
            JJG49_2013_TestData pData = testData as JJG49_2013_TestData;
            if (pData != null && pData.PressureData != null)
            {
                PrecisionPressureGaugeInfo info = pData.UUTInfo as PrecisionPressureGaugeInfo;
                double temp;
                if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
                {
                    foreach (Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData item in pData.PressureData)
                    {
                        item.AscTappedValue = temp = info.PressureToScaleValue(item.AscRefValue);
                        item.AscNotTappedValue = temp;
                        item.DescTappedValue = temp = info.PressureToScaleValue(item.DescRefValue);
                        item.DescNotTappedValue = temp;
                    }
                }
                else
                {
                    foreach (Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData item in pData.PressureData)
                    {
                        item.AscTappedValue = temp = item.AscRefValue;
                        item.AscNotTappedValue = temp;
                        item.DescTappedValue = temp = item.DescRefValue;
                        item.DescNotTappedValue = temp;
                    }
                }
            }

        }

        /// <summary>
        /// Links each of the seven coded test items to the matching status property of the data,
        /// and returns false for data of another type.
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            JJG49_2013_TestData testData = testDataBase as JJG49_2013_TestData;
            if (testData == null)
            {
                return false;
            }
            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            testData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfIsPassZeroError);
            testData.TestItemOfReadingErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfReadingError);
            testData.TestItemOfTappedChangesWithCode.TestItemStatusBinding(() => testData.TestItemOfTappedChanges);
            testData.TestItemOfHysteresisErrorWithCode.TestItemStatusBinding(() => testData.TestItemOfHysteresisError);
            testData.TestItemOfNonLinearWithCode.TestItemStatusBinding(() => testData.TestItemOfNonLinear);
            testData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusBinding(() => testData.TestItemOfIndicatorSmothness);
            return true;
        }

        /// <summary>
        /// Releases the same seven bindings made in BindingTestItemWithCode; data of another type
        /// is ignored.
        /// </summary>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            JJG49_2013_TestData testData = testDataBase as JJG49_2013_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();

                testData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusUnBinding();

                testData.TestItemOfReadingErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfTappedChangesWithCode.TestItemStatusUnBinding();

                testData.TestItemOfHysteresisErrorWithCode.TestItemStatusUnBinding();
                testData.TestItemOfNonLinearWithCode.TestItemStatusUnBinding();
                testData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusUnBinding();
            }
        }

        #region invoke

        /// <summary>
        /// A resolution change resets EstimatedAccuracy to the global default and refreshes the
        /// decimal digits of new records without rebuilding their data.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            PrecisionPressureGaugeInfo info = (this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo);
            if (info == null)
                return;
            info.EstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;

            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Rebuilds the item list for the current service condition and applies it to both data
        /// sets under InitialTestItem's rules.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// InitializeAccuracyList runs after the flag update, because it picks the grade set from
        /// the new gauge type.
        /// </summary>
        private void PrecisionGaugeTypeSelectionChanged()
        {
            PrecisionPressureGaugeInfo info = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            IsBox300PrecisionGauge = info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box;
            OutputSignalUnit = IsBox300PrecisionGauge ? Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX") : info.Range.Down.SUnit;
            InitializeAccuracyList();
        }

        /// <summary>
        /// The test data is rebuilt before RangeHighChange updates the resolution, so the rebuilt
        /// data's decimal digits use the previous resolution.
        /// </summary>
        private void RangeTextChanged()
        {
            RedoInitializeTestData(true);
            RangeHighChange();
        }

        /// <summary>
        /// The range unit is taken from the lower bound's unit string, and reassigning Resolution
        /// to itself runs its property setter again.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PrecisionPressureGaugeInfo info = this.CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            info.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(info.Range.Down.SUnit);
            info.Resolution = info.Resolution;
        }

        /// <summary>
        /// An accuracy change refreshes digits first and then derives a new resolution from the new
        /// grade, so the digits use the resolution from before the change.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
            RangeHighChange();
        }

        /// <summary>
        /// Edits altitude-difference correction values on a clone of the current profile. On OK,
        /// the clone takes the dialog values, replaces the profile of both data sets, and a silent
        /// recalculation follows. Cancelling leaves the profiles untouched.
        /// </summary>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            if (this.CalRecord.TestData == null)
                return;
            PressureCalibrationProfile profile = this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel viewModel = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection,
                profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity, profile.RelativeMolecularMass, profile.IsGasMediume, true);
            bool? b = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel);
            if (b != null && (bool)b)
            {
                profile.IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                profile.DeltaH = viewModel.DeltaH;
                profile.GravityAcceleration = viewModel.GravityAcceleration;
                profile.MediumDensity = viewModel.MediumDensity;
                profile.IsGasMediume = viewModel.IsGasMediume;
                profile.RelativeMolecularMass = viewModel.RelativeMolecularMass;
                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData.Profile = profile;
                }
                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData.Profile = profile;
                }
                Calculate(false);
            }
        }

        /// <summary>
        /// These are the last selected set-point rows of each grid, and the
        /// Prepare...ShowReadingImage methods show images for them.
        /// </summary>
        RoundTripDialPressureGaugeSetPointData selectedAsFoundSpData;
        RoundTripDialPressureGaugeSetPointData selectedAsLeftSpData;
        /// <summary>
        /// A selection change that adds nothing keeps the previous row. A row that is not a set
        /// point stores null and hides the image option.
        /// </summary>
        private void OnAsFoundDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            selectedAsFoundSpData = e.AddedItems[0] as RoundTripDialPressureGaugeSetPointData;
            IsShowAsFoundReadingImage = HasImage(selectedAsFoundSpData);
        }


        private void OnAsLeftDataGridSelectionChanged(SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            selectedAsLeftSpData = e.AddedItems[0] as RoundTripDialPressureGaugeSetPointData;
            IsShowAsLeftReadingImage = HasImage(selectedAsLeftSpData);
        }

        /// <summary>
        /// True when image display is enabled globally and at least one of the four reading images
        /// (ascending or descending, tapped or not) has a file ID.
        /// </summary>
        private bool HasImage(RoundTripDialPressureGaugeSetPointData setPointData)
        {
            return GlobalParam.Instance.IsShowRecognizeImage
                && setPointData != null
                && (!(string.IsNullOrEmpty(setPointData.AscNotTappedImageFileID)
                && string.IsNullOrEmpty(setPointData.AscTappedImageFileID)
                && string.IsNullOrEmpty(setPointData.DescNotTappedImageFileID))
                    || !string.IsNullOrEmpty(setPointData.DescTappedImageFileID));
        }


        public override List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            // Uses the row last selected in the as-found grid.
            return PrepareShowReadingImage(this.CalRecord, this.selectedAsFoundSpData);
        }

        public override List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            return PrepareShowReadingImage(this.CalRecord, this.selectedAsLeftSpData);
        }


        /// <summary>
        /// Adds one entry per reading that has an image, in the order ascending not tapped,
        /// ascending tapped, descending not tapped, descending tapped. The last argument marks
        /// tapped readings, and no images gives an empty list.
        /// </summary>
        public List<ImageOfReading> PrepareShowReadingImage(CalibrationRecord record, RoundTripDialPressureGaugeSetPointData setPointData)
        {
            List<ImageOfReading> result = new List<ImageOfReading>();

            if (!string.IsNullOrEmpty(setPointData.AscNotTappedImageFileID))
            {
                result.Add(new ImageOfDialPressureGaugeReading(
                    record,
                    setPointData.AscNotTappedImageFileID,
                    setPointData.AscNotTappedValueString,
                    TestStroke.Asc, false));
            }
            if (!string.IsNullOrEmpty(setPointData.AscTappedImageFileID))
            {
                result.Add(new ImageOfDialPressureGaugeReading(
                    record,
                    setPointData.AscTappedImageFileID,
                    setPointData.AscTappedValueString,

                    TestStroke.Asc, true));
            }
            if (!string.IsNullOrEmpty(setPointData.DescNotTappedImageFileID))
            {
                result.Add(new ImageOfDialPressureGaugeReading(
                    record,
                    setPointData.DescNotTappedImageFileID,
                    setPointData.DescNotTappedValueString,

                    TestStroke.Desc, false));
            }
            if (!string.IsNullOrEmpty(setPointData.DescTappedImageFileID))
            {
                result.Add(new ImageOfDialPressureGaugeReading(
                    record,
                    setPointData.DescTappedImageFileID,
                    setPointData.DescTappedValueString,
                    TestStroke.Desc, true));
            }

            return result;
        }


        /// <summary>
        /// Exports all four reading images of every set point, naming each file from set point,
        /// stroke, tap state and reading. For example, set point 10 with an ascending not-tapped
        /// reading of 10.02 gives 10_Asc_nottapped_10.02.
        /// </summary>
        protected override bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            bool result = false;
            JJG49_2013_TestData jjg49_2013_TestData = testDataBase as JJG49_2013_TestData;


            if (jjg49_2013_TestData != null)
            {
                foreach (RoundTripDialPressureGaugeSetPointData item in jjg49_2013_TestData.PressureData)
                {
                    // result is overwritten by every Export call, so the method returns the
                    // outcome of the last call made. It returns false when there are no set points
                    // or the data is of another type.
                    result = ImageOfReading.Export(this.CalRecord,
                    item.AscNotTappedImageFileID,
                    dataSaveFolder,
                    string.Format("{0}_Asc_nottapped_{1}", item.CalibrationPoint.BindingSetPoint, item.AscNotTappedValue)
                    );

                    result = ImageOfReading.Export(this.CalRecord,
                        item.AscTappedImageFileID,
                        dataSaveFolder,
                        string.Format("{0}_Asc_tapped_{1}", item.CalibrationPoint.BindingSetPoint, item.AscTappedValue)
                        );

                    result = ImageOfReading.Export(this.CalRecord,
                        item.DescNotTappedImageFileID,
                        dataSaveFolder,
                            string.Format("{0}_Desc_nottapped_{1}", item.CalibrationPoint.BindingSetPoint, item.DescNotTappedValue)
                        );

                    result = ImageOfReading.Export(this.CalRecord,
                        item.DescTappedImageFileID,
                        dataSaveFolder,
                            string.Format("{0}_Desc_tapped_{1}", item.CalibrationPoint.BindingSetPoint, item.DescTappedValue)
                        );
                }
            }

            return result;
        }

        #endregion

        #endregion


    }
}
