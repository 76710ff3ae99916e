/*
 * Holds the view model for entering and evaluating one pressure sensor calibration record whose
 * test data is JJG860_2015_TestData, built on PressureDataProgramViewModel. A record comes in
 * through one of two paths. InitializeCalibrationRecord fills a new record, using defaults unless
 * GetLastTimeCalibrationData reports earlier data was applied. CreateByCalibrationRecord adapts a
 * saved record. FormLoad then runs when the view activates and points UUT fields at the objects
 * held in the option lists. Edits to range, resolution, unit or accuracy go through
 * RedoInitializeTestData into InitializeData, which rebuilds the calibration profile from the UUT
 * info and, for new records only, the as-found and as-left data. The cycle flags,
 * CalibrationItemList and IsManualInitialTestItem are shared state that InitilizeProfile,
 * InitialTestItem and the edit handlers keep in step with CalRecord.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels {

    /// <summary>
    /// Exported under this key for lookup through the Cal2 MEF export attribute. NonShared gives
    /// each request its own instance, so these fields belong to a single record.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2DataProgram_JJG860_2015_CGQDataProgramViewModel")]
    [System.ComponentModel.Composition.PartCreationPolicy(CreationPolicy.NonShared)]
    public class JJG860_2015_CGQDataProgramViewModel : PressureDataProgramViewModel {

        #region Field

        /// <summary>
        /// The option lists below feed the UUT combo boxes and are all filled in the constructor.
        /// The load paths swap UUTInfo members for the list entry with the same ID or name, so the
        /// UUT info holds the very objects the lists contain.
        /// </summary>
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// AccuracyList is replaced with a new collection on every InitializeAccuracyList call, so
        /// a PressureAccuracy taken from an earlier collection is no longer one of its entries.
        /// Degrade walks this list in its stored order.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        private ObservableCollection<string> _WorkMediumList;
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// Decimal steps for the UUT resolution; the chosen value decides the decimal digits of the
        /// test data.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        private List<SensorLinearType> _SensorLinearTypeList;
        private List<SensorWorkLine> _SensorWorkLineList;
        /// <summary>
        /// Signal units are offered as objects, but the UUT info stores only their Name strings.
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private List<ElectricSignalUnit> _PowerSupplyUnitList;
        private ObservableCollection<double> _AccuracyLevelList;
        /// <summary>
        /// Lets the accuracy editor choose between a verification level and a full-span figure.
        /// </summary>
        private List<AccuracyType> _AccuracyTypeList;
        /// <summary>
        /// True when the UUT accuracy's type ID equals VerificationLevel's. Set by both load paths
        /// and by AccuracySelectionChanged.
        /// </summary>
        private bool _IsAccuracyLevel;

        /// <summary>
        /// Calculate sets both no-pass flags from the no-pass text. CreateByCalibrationRecord sets
        /// only the content flag, and InitilizeProfile and NewCalibration clear the expander.
        /// </summary>
        private bool _IsShowNoPassContent;
        private bool _IsShowNoPassExpander;

        /// <summary>
        /// Mirrors whether SensorLinearType is Linear. It is refreshed only by
        /// SensorLinearTypeSelectionChanged, which FormLoad also calls.
        /// </summary>
        private bool _IsLinearSensor;

        /// <summary>
        /// Holds one visibility flag per test cycle column. FormLoad and InitilizeProfile set flags
        /// 1 through Cycles to true and the rest to false, capped at ten. For Cycles = 3 only flags
        /// 1, 2 and 3 are true. Flag 1 is set even when Cycles is 0 or 1.
        /// </summary>
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;
        private bool _IsShowCycle4Data;
        private bool _IsShowCycle5Data;
        private bool _IsShowCycle6Data;
        private bool _IsShowCycle7Data;
        private bool _IsShowCycle8Data;
        private bool _IsShowCycle9Data;
        private bool _IsShowCycle10Data;

        /// <summary>
        /// While true, InitialTestItem re-applies calibration items even to saved test data on an
        /// existing record. EditCalibrationItemsProfile raises it only around its single call and
        /// lowers it again.
        /// </summary>
        private bool IsManualInitialTestItem;

        #endregion

        #region Property


        public string[] UUTRangeUnit {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue<string[]>(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }
        public List<ServiceConditionType> ServiceConditionList {
            get { return _ServiceConditionList; }
            set { SetPropertyValue<List<ServiceConditionType>>(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }
        public ObservableCollection<PressureAccuracy> AccuracyList {
            get { return _AccuracyList; }
            set { SetPropertyValue<ObservableCollection<PressureAccuracy>>(ref _AccuracyList, value, "AccuracyList"); }
        }
        public ObservableCollection<string> WorkMediumList {
            get { return _WorkMediumList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList"); }
        }
        public List<PressureSensorType> PressureSensorTypeList {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue<List<PressureSensorType>>(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }
        public ObservableCollection<double> ResolutionList {
            get { return _ResolutionList; }
            set { SetPropertyValue<ObservableCollection<double>>(ref _ResolutionList, value, "ResolutionList"); }
        }
        public List<SensorLinearType> SensorLinearTypeList {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue<List<SensorLinearType>>(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }
        public List<SensorWorkLine> SensorWorkLineList {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue<List<SensorWorkLine>>(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }
        public List<ElectricSignalUnit> OutputSignalUnitList {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue<List<ElectricSignalUnit>>(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }
        public List<ElectricSignalUnit> PowerSupplyUnitList {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue<List<ElectricSignalUnit>>(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }
        public ObservableCollection<double> AccuracyLevelList {
            get { return _AccuracyLevelList; }
            set { SetPropertyValue<ObservableCollection<double>>(ref _AccuracyLevelList, value, "AccuracyLevelList"); }
        }

        public List<AccuracyType> AccuracyTypeList {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue<List<AccuracyType>>(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        /// <summary>
        /// Holds the calibration items for the current service condition. InitialTestItem rebuilds
        /// it from the record's item config or the UUT configuration, and it is handed to the item
        /// settings dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        public ObservableCollection<CalibrationItem> CalibrationItemList {
            get { return _CalibrationItemList; }
            set { SetPropertyValue<ObservableCollection<CalibrationItem>>(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }

        public bool IsAccuracyLevel {
            get { return _IsAccuracyLevel; }
            set { SetPropertyValue<bool>(ref _IsAccuracyLevel, value, "IsAccuracyLevel"); }
        }

        public bool IsShowNoPassContent {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue<bool>(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        public bool IsShowNoPassExpander {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue<bool>(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        /// <summary>
        /// Starts true, so editing is open until a record is marked calculated. The load and
        /// profile paths assign the inverse of CalibrationInfo.IsCalculation.
        /// </summary>
        private bool _IsFeatureActive = true;
        public bool IsFeatureActive {
            get { return _IsFeatureActive; }
            set {
                // Any incoming value becomes true when CanEditCalibrationData returns true, so
                // false only takes effect when that check returns false.
                if (Cal2.DataAccess.GlobalParamDAO.CanEditCalibrationData())
                    value = true;
                SetPropertyValue<bool>(ref _IsFeatureActive, value, () => IsFeatureActive);
            }
        }

        public bool IsLinearSensor {
            get { return _IsLinearSensor; }
            set { SetPropertyValue<bool>(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }

        public bool IsShowCycle1Data {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        public bool IsShowCycle2Data {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        public bool IsShowCycle3Data {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        public bool IsShowCycle4Data {
            get { return _IsShowCycle4Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle4Data, value, "IsShowCycle4Data"); }
        }

        public bool IsShowCycle5Data {
            get { return _IsShowCycle5Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle5Data, value, "IsShowCycle5Data"); }
        }
        public bool IsShowCycle6Data {
            get { return _IsShowCycle6Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle6Data, value, "IsShowCycle6Data"); }
        }

        public bool IsShowCycle7Data {
            get { return _IsShowCycle7Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle7Data, value, "IsShowCycle7Data"); }
        }

        public bool IsShowCycle8Data {
            get { return _IsShowCycle8Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle8Data, value, "IsShowCycle8Data"); }
        }

        public bool IsShowCycle9Data {
            get { return _IsShowCycle9Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle9Data, value, "IsShowCycle9Data"); }
        }

        public bool IsShowCycle10Data {
            get { return _IsShowCycle10Data; }
            set { SetPropertyValue<bool>(ref _IsShowCycle10Data, value, "IsShowCycle10Data"); }
        }

        #endregion

        #region ICommand

        /// <summary>
        /// Runs FormLoad when the view invokes it.
        /// </summary>
        public IDelegateCommand ActivateCommand {
            get;
            private set;
        }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand {
            get;
            private set;
        }

        public IDelegateCommand ResolutionSelectionChangedCommand {
            get;
            private set;
        }

        public IDelegateCommand ServiceConditionSelectionChangedCommand {
            get;
            private set;
        }

        public IDelegateCommand RangeTextChangedCommand {
            get;
            private set;
        }
        public IDelegateCommand RangeUnitSelectionChangedCommand {
            get;
            private set;
        }
        public IDelegateCommand AccuracySelectionChangedCommand {
            get;
            private set;
        }

        public IDelegateCommand SensorLinearTypeSelectionChangedCommand {
            get;
            private set;
        }

        public IDelegateCommand AltitudeDifferenceCorrectionCommand {
            get;
            private set;
        }

        public IDelegateCommand PowerSupplyUnitSelectionChangedCommand {
            get;
            private set;
        }

        public IDelegateCommand EditCalibrationItemsProfileCommand {
            get;
            private set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Wires the commands to their handlers and fills every option list before a record
        /// arrives, because InitializeCalibrationRecord and CreateByCalibrationRecord read these
        /// lists. Only the altitude correction handler takes the command parameter.
        /// </summary>
        public JJG860_2015_CGQDataProgramViewModel() {
            IsManualInitialTestItem = false;
            // Key of the view this view model is paired with.
            _View = "Cal2UI_PressureDataProgram_JJG860_2015_CGQDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            SensorLinearTypeSelectionChangedCommand = new DelegateCommand(SensorLinearTypeSelectionChanged);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
            // The can-execute check reads IsEnableEdit, so the calibration item dialog can open
            // only while the record is editable.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

            // Unit names for the range combo boxes; ranges store the name as SUnit and convert it
            // back with Unit.GetUnit.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Resolution choices run from 1 down to 0.00001, one decade apart. The new-record
            // default of 0.0001 is one of them.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Builds AccuracyList here as well, so InitializeCalibrationRecord and
            // CreateByCalibrationRecord always find a non-null list.
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetUnits();
            // Appends ElectricSignalUnit.Disable after the regular units. It is the last choice,
            // so the defaults that take the first entry never pick it.
            PowerSupplyUnitList.Add(ElectricSignalUnit.Disable);
            // Gives the accuracy-level combo the same global list that InitializeAccuracyList and
            // CreateByCalibrationRecord read.
            AccuracyLevelList = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList;
            AccuracyTypeList = new List<AccuracyType>() { AccuracyType.VerificationLevel, AccuracyType.FullSpan };
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Prepares a brand-new record in this order: UUT info, a starting profile, industry norms,
        /// accuracy, record number, dates, people and lab, item config, as-found data. The
        /// Manage*Command objects come last because each takes CalRecord as it then stands.
        /// </summary>
        public override void InitializeCalibrationRecord(Cal2.DomainModel.Calibration.CalibrationRecord record) {
            base.InitializeCalibrationRecord(record);
            CalRecord.UUTInfo = new PressureSensorInfo();
            // When GetLastTimeCalibrationData returns false, each UUT field gets a default. That
            // is the first entry of its option list, a blank name and factory number, resolution
            // 0.0001 and a range of 0 to 100 kPa.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID)) {
                // A new record starts with empty device and measurement-standard lists only on
                // this default path; otherwise whatever the earlier data set is kept.
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                PressureSensorInfo pressureSensorInfo = CalRecord.UUTInfo as PressureSensorInfo;

                if (ServiceConditionList != null && ServiceConditionList.Count > 0) {
                    // The default service condition is the list entry whose ID matches
                    // GlobalParam's default, or null if none matches.
                    pressureSensorInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                if (AccuracyList != null && AccuracyList.Count > 0) {
                    pressureSensorInfo.Accuracy = AccuracyList[0];
                }

                if (WorkMediumList != null && WorkMediumList.Count > 0) {
                    pressureSensorInfo.WorkMeidum = WorkMediumList[0];
                }

                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0) {
                    pressureSensorInfo.SensorType = PressureSensorTypeList[0];
                }

                if (SensorLinearTypeList != null && SensorLinearTypeList.Count > 0) {
                    pressureSensorInfo.SensorLinearType = SensorLinearTypeList[0];
                }
                if (SensorWorkLineList != null && SensorWorkLineList.Count > 0) {
                    pressureSensorInfo.SensorWorkLine = SensorWorkLineList[0];
                }
                // The UUT info keeps signal and power supply units as names, so these take Name
                // from the first list entry.
                if (OutputSignalUnitList != null && OutputSignalUnitList.Count > 0)
                    pressureSensorInfo.OutputSignalUnit = OutputSignalUnitList[0].Name;
                if (PowerSupplyUnitList != null && PowerSupplyUnitList.Count > 0)
                    pressureSensorInfo.PowerSupplyUnit = PowerSupplyUnitList[0].Name;

                pressureSensorInfo.Resolution = 0.0001;
                // Both bounds use kPa, and Range.Unit follows the lower bound, the same rule
                // RangeUnitSelectionChanged applies.
                pressureSensorInfo.Range.Down.P = 0;
                pressureSensorInfo.Range.Down.Unit = PressureUnit.kPa;
                pressureSensorInfo.Range.Up.P = 100;
                pressureSensorInfo.Range.Up.Unit = PressureUnit.kPa;
                pressureSensorInfo.Range.Unit = pressureSensorInfo.Range.Down.Unit;
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<Cal2.DomainModel.MeasurementStandardInfo>();
            }
            // Both the default path and the carried-over path continue from here. OriginalAccuracy
            // is cleared so a new record has no degrade to cancel; CreateByCalibrationRecord
            // offers Cancel Degrade whenever it is set.
            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;
            pInfo.OriginalAccuracy = null;
            // The range stays Empty when UUTInfo is not a PressureSensorInfo, and then set points
            // are not divided below.
            PressureRange pressureRange = PressureRange.Empty;
            if (pInfo != null) {
                pressureRange = pInfo.Range;
            }

            // Sets the starting profile: three cycles, the set point count GlobalParam gives for
            // 0.1-class accuracy, and symmetric division. InitializeData, called near the end of
            // this method, reassigns the profile through InitializeProfile.
            CalRecord.TestConfiguration.Profile = new PressureCalibrationProfile() {
                Cycles = 3,
                SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber,
                Range = pressureRange,
                DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
            };
            // Set points are divided only over a non-empty range, e.g. 0 to 100 kPa on the default
            // path.
            if (!pressureRange.IsEmpty()) CalRecord.TestConfiguration.Profile.AutoDivideSetPoints();

            // Re-fetches the sub type by its own UUTTypeID, so the record holds the helper's
            // instance. A missing sub type falls back to the same fixed ID used on the default
            // path.
            if (CalRecord.UUTInfo.SubUUTType == null) CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
            else CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(CalRecord.UUTInfo.SubUUTType.UUTTypeID);

            // Copies the UUT configuration's industry norms into a new serializable list. When the
            // list is not empty, its first norm supplies the code and name shown on the record.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++) {
                Cal2.DomainModel.Calibration.SerializableIndustryNorm newIndustryNorm = (new Cal2.DomainModel.Calibration.SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]));
                CalRecord.CalibrationInfo.IndustryNormList.Add(newIndustryNorm);
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0) {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureSensorInfo psi = CalRecord.UUTInfo as PressureSensorInfo;
            // Rebuilding AccuracyList makes its entries new objects, so the steps below swap
            // psi.Accuracy for the new entry with the same FSPercent.
            InitializeAccuracyList();
            // 初始化 一些字段值的下拉框
            if (string.IsNullOrEmpty(psi.WorkMeidum))
                psi.WorkMeidum = WorkMediumList[0];

            if (psi.Accuracy != null) {
                // An accuracy whose FSPercent has no matching entry becomes null here, and the
                // next step then replaces it with the first entry.
                psi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList.Where(t => t.FSPercent == psi.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }

            if (psi.Accuracy == null) {
                psi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : psi.Accuracy;
            }

            if (psi.Accuracy.Type.TypeID == AccuracyType.VerificationLevel.TypeID) {
                IsAccuracyLevel = true;
            } else {
                IsAccuracyLevel = false;
                psi.Accuracy.FSPercent = 0.01;
            }
            // The service condition is reset to GlobalParam's default even when earlier data
            // supplied one.
            psi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            // Each new record starts without a certificate number; only the record number is
            // generated here.
            CalRecord.CalibrationInfo.CertificateNo = "";

            // The due date is calibration date plus CalIntervalValue in units of
            // CalIntervalDateTypeObject. CalIntervalValue must hold a value by then, or reading
            // .Value throws.
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Verification date stays unset until the record is verified.
            CalRecord.CalibrationInfo.VerificationDate = null;

            // The received date comes from the UUT info, and GlobalDAO then writes the environment
            // data into CalibrationInfo.
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;

            // Verifier is the logged-in user, and audit and upload state is cleared, so a new
            // record starts unaudited and not uploaded.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            // The default laboratory is looked up by the logged-in user's NewUserID.
            CalRecord.CalibrationInfo.LabInfo = Cal2.DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // A new collection over the UUT configuration's item objects. InitialTestItem later
            // filters it by service condition.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode selects Calibration; otherwise the record is a Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            // Builds the as-found data and tags it AsFound. It then goes through InitializeData
            // with initialAllInfo true, which creates yet another JJG860_2015_TestData keeping
            // only the DataType, so the result must be assigned back.
            CalRecord.AsFoundData = new JJG860_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            CalRecord.AsFoundData.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // These command objects capture CalRecord and View, so they are created only after the
            // record is complete.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new Cal2.Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRESSURESENSORCALRECORD");
        }

        /// <summary>
        /// Opens a saved record for editing. It adds a missing test configuration, normalizes
        /// business type, units and looked-up objects against this view model's lists, and turns
        /// editing off when test data exists.
        /// </summary>
        public override void CreateByCalibrationRecord(Cal2.DomainModel.Calibration.CalibrationRecord record) {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSURESENSORCALRECORD");
            CalRecord = record;
            // A record without a test configuration gets one that lists only this record, uses its
            // UUT configuration and type, and holds a plain CalibrationProfileBase.
            if (CalRecord.TestConfiguration == null) {
                CalRecord.TestConfiguration = new DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<DomainModel.Calibration.CalibrationRecord> {
                    CalRecord
                };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            }
            // A stored Unknow business type is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == DomainModel.TestConfiguration.BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Verification;
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0) {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureSensorInfo psInfo = CalRecord.UUTInfo as PressureSensorInfo;

            // A verification-level FSPercent missing from GlobalParam's list is appended to
            // AccuracyList as an extra entry so it can be listed. Full-span accuracies are left as
            // they are.
            if (psInfo.Accuracy != null && psInfo.Accuracy.Type.TypeID == AccuracyType.VerificationLevel.TypeID &&
                !GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.Contains(psInfo.Accuracy.FSPercent)) {
                PressureAccuracy uin = new PressureAccuracy();
                uin.FSPercent = psInfo.Accuracy.FSPercent;
                uin.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(uin);
            }

            // Units are stored as strings (SUnit) and turned back into Unit objects. Range.Unit
            // follows the lower bound.
            psInfo.Range.Down.Unit = Unit.GetUnit(psInfo.Range.Down.SUnit);
            psInfo.Range.Up.Unit = Unit.GetUnit(psInfo.Range.Up.SUnit);
            psInfo.Range.Unit = psInfo.Range.Down.Unit;

            // IsAccuracyLevel follows the stored accuracy type, the same rule
            // AccuracySelectionChanged uses.
            if (psInfo.Accuracy.Type.TypeID == AccuracyType.VerificationLevel.TypeID) {
                IsAccuracyLevel = true;
            } else {
                IsAccuracyLevel = false;
            }

            // ServiceCondition is swapped for the list entry with the same ID. With no match the
            // stored object stays, and if that is Unknown it is replaced by the GlobalParam
            // default.
            for (int i = 0; i < ServiceConditionList.Count; i++) {
                if (psInfo.ServiceCondition.ID == ServiceConditionList[i].ID) {
                    psInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }

            }
            if (psInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                psInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            // 初始化 一些字段值的下拉框
            if (string.IsNullOrEmpty(psInfo.WorkMeidum))
                psInfo.WorkMeidum = WorkMediumList[0];

            // A stored OriginalAccuracy is left by Degrade, so Cancel Degrade is offered for it.
            if (psInfo.OriginalAccuracy != null) {
                IsShowCancelDegrade = true;
            }

            // SensorType is swapped for the list entry with the same TypeID; with no match the
            // stored object stays.
            for (int i = 0; i < PressureSensorTypeList.Count; i++) {
                if (psInfo.SensorType.TypeID == PressureSensorTypeList[i].TypeID) {
                    psInfo.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            // Saved test data is linked to this record's UUT info, and the record is marked
            // calculated. IsFeatureActive then becomes false unless CanEditCalibrationData forces
            // it true. The as-left block repeats the same steps.
            if (CalRecord.AsFoundData != null) {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
                IsFeatureActive = !CalRecord.CalibrationInfo.IsCalculation;
            }
            if (CalRecord.AsLeftData != null) {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
                IsFeatureActive = !CalRecord.CalibrationInfo.IsCalculation;
            }

            // Existing no-pass text shows the text area; the expander flag is left for Calculate.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new Cal2.Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Runs through ActivateCommand when the view activates. It gives the global accuracy
        /// grades to each existing data set and sets the has-value flags. It then points UUT fields
        /// at list entries, runs the base load and re-selects calibration items. Last it sets the
        /// cycle flags from the test data's profile and the linear flag.
        /// </summary>
        public override void FormLoad() {
            // 对字段赋上对象
            PressureSensorInfo psInfo = CalRecord.UUTInfo as PressureSensorInfo;

            if (CalRecord.AsFoundData != null) {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsFoundDataHasValue = true;
            } else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null) {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsLeftDataHasValue = true;
            } else
                IsAsLeftDataHasValue = false;
            if (psInfo != null) {
                // Each lookup replaces the field with the list entry that has the same ID, TypeID
                // or name. With no match, ServiceCondition and SensorType become null.
                psInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == psInfo.ServiceCondition.ID).FirstOrDefault();
                psInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == psInfo.SensorType.TypeID).FirstOrDefault();
                // An empty power supply unit takes the first list entry's name.
                if (string.IsNullOrEmpty(psInfo.PowerSupplyUnit))
                    psInfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                psInfo.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == psInfo.OutputSignalUnit).FirstOrDefault().Name;
            }
            // base.FormLoad runs after the UUT fields are re-pointed and before InitialTestItem,
            // which filters items by the current ServiceCondition.
            base.FormLoad();

            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            // All ten flags are cleared and then set from 1 up to Cycles. Cycles = 5 leaves flags
            // 1 to 5 true and 6 to 10 false; Cycles of 12 still shows only ten.
            IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = IsShowCycle4Data = IsShowCycle5Data = IsShowCycle6Data = IsShowCycle7Data = IsShowCycle8Data = IsShowCycle9Data = IsShowCycle10Data = false;
            if (CalRecord.TestData.Profile.Cycles >= 10) {
                IsShowCycle10Data = true;
            }

            if (CalRecord.TestData.Profile.Cycles >= 9) {
                IsShowCycle9Data = true;
            }

            if (CalRecord.TestData.Profile.Cycles >= 8) {
                IsShowCycle8Data = true;
            }

            if (CalRecord.TestData.Profile.Cycles >= 7) {
                IsShowCycle7Data = true;
            }

            if (CalRecord.TestData.Profile.Cycles >= 6) {
                IsShowCycle6Data = true;
            }

            if (CalRecord.TestData.Profile.Cycles >= 5) {
                IsShowCycle5Data = true;
            }

            if (CalRecord.TestData.Profile.Cycles >= 4) {
                IsShowCycle4Data = true;
            }

            if (CalRecord.TestData.Profile.Cycles >= 3) {
                IsShowCycle3Data = true;
            }

            if (CalRecord.TestData.Profile.Cycles >= 2) {
                IsShowCycle2Data = true;
            }

            IsShowCycle1Data = true;

            // Syncs IsLinearSensor with the loaded record's linear type.
            SensorLinearTypeSelectionChanged();
        }

        /// <summary>
        /// Runs the base calculation. Only when it returns true are the no-pass display and
        /// IsShowDegrade refreshed, judged on as-left data when present and otherwise on as-found
        /// data.
        /// </summary>
        public override bool Calculate(bool isShowMessage) {

            bool rst = base.Calculate(isShowMessage);
            if (rst) {
                // The expander shows when there is no-pass text or the user has edited it, and the
                // content flag follows the expander.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
                JJG860_2015_TestData data;
                if (CalRecord.AsLeftData != null) {
                    data = CalRecord.AsLeftData as JJG860_2015_TestData;
                } else {
                    data = CalRecord.AsFoundData as JJG860_2015_TestData;
                }
                // Degrade is offered whenever the chosen data set reports a failed calculation.
                IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return rst;
        }

        /// <summary>
        /// Keeps the current accuracy in OriginalAccuracy. It walks AccuracyList from the start,
        /// moves to entry i + 1 whenever the accuracy equals entry i, and recalculates on every
        /// pass. It stops at the first passing result and asks the user to keep it. An answer other
        /// than Yes, or a walk that ends without a pass, restores the original through
        /// CancelDegradeNotSave. With four entries and the accuracy at entry 1: i = 0 recalculates
        /// unchanged, i = 1 moves to entry 2, i = 2 moves to entry 3. An accuracy equal to no entry
        /// never moves.
        /// </summary>
        public override void Degrade() {

            PressureSensorInfo psi = CalRecord.UUTInfo as PressureSensorInfo;
            psi.OriginalAccuracy = psi.Accuracy;
            for (int i = 0; i < AccuracyList.Count - 1; i++) {
                if (psi.Accuracy == AccuracyList[i]) {
                    psi.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                if (!IsShowDegrade) {
                    IsShowCancelDegrade = true;
                    // The question text is formatted with the accuracy just reached.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), psi.Accuracy)) != System.Windows.MessageBoxResult.Yes) {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    } else {
                        // Yes keeps the new accuracy and hides the Degrade action, while
                        // OriginalAccuracy stays set for a later Cancel Degrade.
                        IsShowDegrade = false;
                    }
                    return;
                }
            }
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// The accuracy is restored and recalculated first, then the base class finishes its own
        /// cancel steps.
        /// </summary>
        public override void CancelDegrade() {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Puts back OriginalAccuracy, clears it and recalculates, so IsShowDegrade matches the
        /// restored accuracy. This method itself saves nothing.
        /// </summary>
        private void CancelDegradeNotSave() {

            PressureSensorInfo psi = CalRecord.UUTInfo as PressureSensorInfo;
            psi.Accuracy = psi.OriginalAccuracy;
            psi.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// After the base reset, the no-pass expander is hidden and the calibration or verification
        /// mode is taken from the global setting.
        /// </summary>
        public override void NewCalibration() {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// Edits a clone of the test data's profile in UUTCalProfileHelper. On OK it gives the
        /// edited profile to both data sets, re-initializes them and clears the calculated state.
        /// Missing test data or UUT info returns before any dialog.
        /// </summary>
        public override void NewCalibrationProfile() {
            if (CalRecord.TestData == null) return;
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            if (CalRecord.UUTInfo == null) return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            // Warnings are suppressed unless the record is calculated and has a Pass or UnPass
            // result.
            bool isIgnoreWarning = true;
            if (CalRecord.CalibrationInfo != null &&
                (CalRecord.CalibrationInfo.CalibrationResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass ||
                CalRecord.CalibrationInfo.CalibrationResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass) &&
                CalRecord.CalibrationInfo.IsCalculation) isIgnoreWarning = false;

            UUTCalProfileHelper editHelper = new UUTCalProfileHelper(uut, profile, true, isIgnoreWarning, MyViewWindow);
            if (!editHelper.IsOK) return;
            profile = editHelper.Profile;
            // The record counts as uncalculated again, which re-enables editing through
            // IsFeatureActive.
            CalRecord.CalibrationInfo.IsCalculation = false;
            IsFeatureActive = !CalRecord.CalibrationInfo.IsCalculation;
            // Both data sets receive the same profile object, so a later change to it shows in
            // both.
            if (CalRecord.AsLeftData != null) {
                CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null) {
                CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// Opens the item settings dialog on CalibrationItemList, with editing allowed per
        /// IsEnableEdit. On OK it re-selects items for both data sets with IsManualInitialTestItem
        /// raised, so saved data is updated too, then lowers the flag.
        /// </summary>
        public void EditCalibrationItemsProfile() {
            var vm = new Cal2.Wpf.Business.ViewModels.EditCalibrationItemListViewModel(this.CalibrationItemList, this.IsEnableEdit);
            bool? rst = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);
            if (rst.HasValue && rst.Value) {
                IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }

        /// <summary>
        /// Builds a new AccuracyList with one VerificationLevel PressureAccuracy per value in
        /// GlobalParam's accuracy list, in that list's order. Extra entries added by
        /// CreateByCalibrationRecord are gone after the next call.
        /// </summary>
        private void InitializeAccuracyList() {
            AccuracyList = new ObservableCollection<PressureAccuracy>();

            var items = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();

            for (int i = 0; i < items.Length; i++) {
                PressureAccuracy pa = new PressureAccuracy();
                pa.FSPercent = items[i];
                pa.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pa);
            }
        }

        /// <summary>
        /// Recomputes the profile from the UUT info, then sets the given data's type, digits,
        /// grades and result. With initialAllInfo true it first replaces data with a new
        /// JJG860_2015_TestData of the same DataType, clears static pressure and zero shift, and
        /// re-applies profile and items. With false the entered readings stay. Callers must use the
        /// returned object. Null data returns null, but the profile is still rebuilt.
        /// </summary>
        public override Cal2.DomainModel.Calibration.TestData.TestDataBase InitializeData(Cal2.DomainModel.Calibration.TestData.TestDataBase data, bool initialAllInfo) {

            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            if (data != null) {
                var format = data.DataType;
                // 是否是第一次初始化（新建的记录，保存后的第一次刷新为 true）
                if (initialAllInfo) {
                    data = new JJG860_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = format;
                // Reference values get one more decimal than the UUT: if GetDataDigits gives 4 for
                // a resolution of 0.0001, reference values use 5.
                data.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // The result returns to InCalibration until Calculate runs again.
                data.TestResult = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo) {
                    (data as JJG860_2015_TestData).ClearStaticPressureData();
                    (data as JJG860_2015_TestData).ClearZeroShift();
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Follows the same set-up as InitializeData with initialAllInfo true, but always creates
        /// the object with the requested type. It does not clear static pressure or zero shift and
        /// does not set AccuracyGrades.
        /// </summary>
        public override Cal2.DomainModel.Calibration.TestData.TestDataBase NewTestData(Cal2.DomainModel.Calibration.TestData.TestDataType dataType) {
            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            var data = new JJG860_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;
            // The new data gets the same profile object just stored on the test configuration.
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// Chooses the calibration items for the current service condition. For new data, data with
        /// an empty ID, or a manual re-apply, it writes them into the test data. Null test data
        /// does nothing.
        /// </summary>
        private void InitialTestItem(Cal2.DomainModel.Calibration.TestData.TestDataBase testdata) {
            if (testdata == null) return;
            PressureSensorInfo dialInfo = this.CalRecord.UUTInfo as PressureSensorInfo;
            // Items come from the record's CalibrationItemConfig when it is set, otherwise from
            // the UUT configuration. Taking them from the UUT configuration also replaces the
            // record's config with a copy round-tripped through SerializerFactory's binary
            // serializer. The record then has its own item objects, while CalibrationItemList
            // still holds the UUT configuration's.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null) {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            } else CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            // The record's config had no items for this condition, so it falls back to the UUT
            // configuration. The stored config then holds only the current condition's items.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0) {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            JJG860_2015_TestData data = testdata as JJG860_2015_TestData;
            // Saved data (non-empty ID) on an existing record keeps its items unless
            // IsManualInitialTestItem is raised.
            if (data != null && (this.IsNew || string.IsNullOrEmpty(data.ID) || this.IsManualInitialTestItem)) {
                data.InitialCalibrationItems(this.IsNew, this.CalibrationItemList);
            }
        }

        /// <summary>
        /// Starts from a new three-cycle profile. When the current test data already has a
        /// PressureCalibrationProfile, that same object is reused and changed in place, so its
        /// cycle count is kept.
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(PressureSensorInfo pInfo) {
            var profile = new PressureCalibrationProfile();
            profile.Cycles = 3;
            if(CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile as PressureCalibrationProfile != null) {
                profile = CalRecord.TestData.Profile as PressureCalibrationProfile;
            }
            profile.Range = pInfo.Range;
            // Three negative set points are fixed. The positive count depends on FSPercent: 0.1 or
            // more (e.g. 0.25) uses ZeroPointOneAccuracySetPointNumber, while 0.05 uses the
            // ZeroPointZeroFive count.
            profile.NegativeSetPointNumber = 3;
            if (pInfo.Accuracy.FSPercent >= 0.1) {
                profile.SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber;
            } else {
                profile.SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointZeroFiveAccuracySetPointNumber;
            }
            profile.UUTConfiguration = CalRecord.UUTConfiguration;
            // The returned profile is whatever
            // PressureCalibrationProfileViewModel.GetCalibrationProfile gives for the prepared
            // one.
            PressureCalibrationProfileViewModel vm = new PressureCalibrationProfileViewModel(profile);
            profile = vm.GetCalibrationProfile() as PressureCalibrationProfile;
            return profile;
        }

        /// <summary>
        /// Lets the test data rebuild its own profile and makes that profile the test
        /// configuration's. It then resets the cycle flags from the new Cycles and hides the
        /// no-pass expander. Null data returns at once.
        /// </summary>
        protected override void InitilizeProfile(Cal2.DomainModel.Calibration.TestData.TestDataBase data) {
            if (data == null) return;
            var testdata = data as JJG860_2015_TestData;
            if (testdata != null) {
                testdata.InitilizeProfile(true);
            }

            CalRecord.TestConfiguration.Profile = testdata.Profile;

            // Mirrors FormLoad's cycle flags but reads the test configuration's profile, which was
            // assigned just above.
            IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = IsShowCycle4Data = IsShowCycle5Data = IsShowCycle6Data = IsShowCycle7Data = IsShowCycle8Data = IsShowCycle9Data = IsShowCycle10Data = false;
            if (CalRecord.TestConfiguration.Profile.Cycles >= 10) {
                IsShowCycle10Data = true;
            }

            if (CalRecord.TestConfiguration.Profile.Cycles >= 9) {
                IsShowCycle9Data = true;
            }

            if (CalRecord.TestConfiguration.Profile.Cycles >= 8) {
                IsShowCycle8Data = true;
            }

            if (CalRecord.TestConfiguration.Profile.Cycles >= 7) {
                IsShowCycle7Data = true;
            }

            if (CalRecord.TestConfiguration.Profile.Cycles >= 6) {
                IsShowCycle6Data = true;
            }

            if (CalRecord.TestConfiguration.Profile.Cycles >= 5) {
                IsShowCycle5Data = true;
            }

            if (CalRecord.TestConfiguration.Profile.Cycles >= 4) {
                IsShowCycle4Data = true;
            }

            if (CalRecord.TestConfiguration.Profile.Cycles >= 3) {
                IsShowCycle3Data = true;
            }

            if (CalRecord.TestConfiguration.Profile.Cycles >= 2) {
                IsShowCycle2Data = true;
            }

            IsShowCycle1Data = true;
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 重新初始化试验数据，比如：更改了测量范围等参数后调用
        /// </summary>
        /// <param name="initialAllInfo"></param>
        private void RedoInitializeTestData(bool initialAllInfo) {
            // Only new records are rebuilt. For an edited saved record these changes leave test
            // data and profile as they are.
            if (IsNew) {
                if (CalRecord.AsFoundData != null) {
                    CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
                }
                if (CalRecord.AsLeftData != null) {
                    CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        /// <summary>
        /// Appends a localized "must not be empty" line for each failing field to errorMessage. It
        /// returns false if the base check or any field fails. All checks run, so several lines can
        /// accumulate.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage) {

            bool rst = true;
            rst = base.ValidBaseInfo(ref errorMessage);
            // The UUT info is read as PressureGaugeInfo for these checks.
            PressureGaugeInfo pgInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (string.IsNullOrEmpty(pgInfo.UUTName)) {
                rst = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            // The Unknown service condition counts as not chosen.
            if (pgInfo.ServiceCondition == ServiceConditionType.Unknown) {
                rst = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            // Accuracy is judged by the accuracy object's own IsValidAccuracy.
            if (!pgInfo.Accuracy.IsValidAccuracy()) {
                rst = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            // NaN in either bound, or a missing lower-bound unit, fails the range; the upper
            // bound's unit is not checked.
            if (double.IsNaN(pgInfo.Range.Down.P) || double.IsNaN(pgInfo.Range.Up.P) || pgInfo.Range.Down.Unit == null) {
                rst = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            // Resolution must be a positive number; 0 or NaN fails.
            if (double.IsNaN(pgInfo.Resolution) || pgInfo.Resolution <= 0) {
                rst = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            // PressureSensorType.Unknow counts as no sensor type.
            if (pgInfo.SensorType == PressureSensorType.Unknow) {
                rst = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
            }
            return rst;
        }

        public override void InitialBindingPressureData(Cal2.DomainModel.Calibration.TestData.TestDataBase testData) {

        }
        #endregion

        #region TestItem
        /// <summary>
        /// Links each coded test item's status to the matching plain status property, for
        /// appearance, leakproofness and insulation resistance. Returns false without binding when
        /// the data is not JJG860_2015_TestData.
        /// </summary>
        public override bool BindingTestItemWithCode(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase) {
            Cal2.DomainModel.Calibration.TestData.JJG860_2015_TestData testData = testDataBase as Cal2.DomainModel.Calibration.TestData.JJG860_2015_TestData;
            if (testData == null) { return false; }
            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding<CalibrationRecordTestItemStatus>(()=>testData.TestItemOfAppearanceCheck);
            testData.TestItemOfLeakproofnessWithCode.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => testData.TestItemOfLeakproofness);
            testData.TestItemOfInsulationResistanceWithCode.TestItemStatusBinding<CalibrationRecordTestItemStatus>(() => testData.TestItemOfInsulationResistance);
            return true;

        }
        /// <summary>
        /// Undoes the same three bindings; other data types are ignored.
        /// </summary>
        protected override void UnBindingTestItemStatus(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase) {
            Cal2.DomainModel.Calibration.TestData.JJG860_2015_TestData testData = testDataBase as Cal2.DomainModel.Calibration.TestData.JJG860_2015_TestData;
            if (testData != null) {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfLeakproofnessWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationResistanceWithCode.TestItemStatusUnBinding();
            }
        }
        #endregion

        #region Set Default Value
        /// <summary>
        /// Fills every existing cycle of every set point with its nominal value. Ascending and
        /// descending reference readings are rounded to ReferenceDecimalDigits and UUT readings to
        /// UUTDecimalDigits. Each reading pair therefore equals the set point, differing only in
        /// rounding.
        /// </summary>
        public override void SetDefaultValue(Cal2.DomainModel.Calibration.TestData.TestDataBase testData) {
            if (testData == null) { return; }
            var data = testData as Cal2.DomainModel.Calibration.TestData.JJG860_2015_TestData;
            if(data!=null && data.SetPointResult != null) {
                foreach (var setPoint in data.SetPointResult) {
                    // Null cycles are skipped, so only cycles present in the data receive values.
                    if (setPoint.CycleData1 != null) {
                        setPoint.CycleData1.DescRefValueString = setPoint.CycleData1.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData1.DescUUTValueString = setPoint.CycleData1.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                    if (setPoint.CycleData2 != null) {
                        setPoint.CycleData2.DescRefValueString = setPoint.CycleData2.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData2.DescUUTValueString = setPoint.CycleData2.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                    if (setPoint.CycleData3 != null) {
                        setPoint.CycleData3.DescRefValueString = setPoint.CycleData3.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData3.DescUUTValueString = setPoint.CycleData3.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                    if (setPoint.CycleData4 != null) {
                        setPoint.CycleData4.DescRefValueString = setPoint.CycleData4.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData4.DescUUTValueString = setPoint.CycleData4.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                    if (setPoint.CycleData5 != null) {
                        setPoint.CycleData5.DescRefValueString = setPoint.CycleData5.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData5.DescUUTValueString = setPoint.CycleData5.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                    if (setPoint.CycleData6 != null) {
                        setPoint.CycleData6.DescRefValueString = setPoint.CycleData6.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData6.DescUUTValueString = setPoint.CycleData6.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                    if (setPoint.CycleData7 != null) {
                        setPoint.CycleData7.DescRefValueString = setPoint.CycleData7.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData7.DescUUTValueString = setPoint.CycleData7.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                    if (setPoint.CycleData8 != null) {
                        setPoint.CycleData8.DescRefValueString = setPoint.CycleData8.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData8.DescUUTValueString = setPoint.CycleData8.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                    if (setPoint.CycleData9 != null) {
                        setPoint.CycleData9.DescRefValueString = setPoint.CycleData9.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData9.DescUUTValueString = setPoint.CycleData9.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                    if (setPoint.CycleData10 != null) {
                        setPoint.CycleData10.DescRefValueString = setPoint.CycleData10.AscRefValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.ReferenceDecimalDigits);
                        setPoint.CycleData10.DescUUTValueString = setPoint.CycleData10.AscUUTValueString = Cal2.Util.DecimalDigitsRound.Round(setPoint.SetPoint, setPoint.TestData.UUTDecimalDigits);
                    }
                }

                // All five zero-shift strings get four decimals regardless of the UUT's digits.
                data.FirstZeroShiftValueString = data.SecondZeroShiftValueString = data.ThirdZeroShiftValueString = data.FourthZeroShiftValueString = data.FifthZeroShiftValueString = "0.0000";
            }
        }
        #endregion

        #region CommandHandler

        /// <summary>
        /// Re-selects items for both data sets. The item filter looks only at the service
        /// condition.
        /// </summary>
        private void PressureSensorTypeSelectionChanged() {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Resolution changes keep entered readings (initialAllInfo false) but refresh the profile
        /// and decimal digits.
        /// </summary>
        private void ResolutionSelectionChanged() {
            PressureSensorInfo psInfo = CalRecord.UUTInfo as PressureSensorInfo;
            if (psInfo == null) return;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// The item filter depends on the service condition, so items are re-selected for both data
        /// sets; EditCalibrationItemsProfile also calls this.
        /// </summary>
        private void ServiceConditionSelectionChanged() {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// A range change rebuilds both data sets from scratch, discarding entered readings.
        /// </summary>
        private void RangeTextChanged() {
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// The range's unit follows the lower bound's unit string before the data is refreshed.
        /// </summary>
        private void RangeUnitSelectionChanged() {
            PressureSensorInfo psInfo = CalRecord.UUTInfo as PressureSensorInfo;
            psInfo.Range.Unit = Unit.GetUnit(psInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Refreshes IsAccuracyLevel and the AccuracyStr text from the selected accuracy, then
        /// refreshes the data while keeping readings. The set point count chosen in
        /// InitializeProfile can change with FSPercent.
        /// </summary>
        private void AccuracySelectionChanged() {

            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;

            if (pInfo == null) return;
            if (pInfo.Accuracy.Type.TypeID == AccuracyType.VerificationLevel.TypeID) {
                IsAccuracyLevel = true;
            } else {
                IsAccuracyLevel = false;
            }

            pInfo.AccuracyStr = pInfo.Accuracy.ToString();
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// The linear flag is true only for SensorLinearType.Linear.
        /// </summary>
        private void SensorLinearTypeSelectionChanged() {
            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;
            if (pInfo.SensorLinearType == SensorLinearType.Linear) {
                IsLinearSensor = true;
            } else {
                IsLinearSensor = false;
            }
        }

        /// <summary>
        /// Edits a clone of the profile's altitude correction settings, so Cancel leaves the record
        /// unchanged. On OK the six values are copied into the clone. The clone then becomes the
        /// profile of both data sets, and the data is recalculated.
        /// </summary>
        private void NewAltitudeDifferenceCorrection(object obj) {
            if (CalRecord.TestData == null) return;
            Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile profile = CalRecord.TestData.Profile.Clone() as Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile;

            // The final true is passed to the dialog's view model along with the current
            // correction values.
            Cal2.Wpf.Business.ViewModels.AltitudeDifferenceCorrectionViewModel vm = new  Cal2.Wpf.Business.ViewModels.AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity, profile.RelativeMolecularMass, profile.IsGasMediume, true);
            bool? rst = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            if (rst.HasValue && rst.Value) {
                profile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                profile.DeltaH = vm.DeltaH;
                profile.GravityAcceleration = vm.GravityAcceleration;
                profile.MediumDensity = vm.MediumDensity;
                profile.IsGasMediume = vm.IsGasMediume;
                profile.RelativeMolecularMass = vm.RelativeMolecularMass;
                if (CalRecord.AsLeftData != null) {
                    CalRecord.AsLeftData.Profile = profile;
                }
                if (CalRecord.AsFoundData != null) {
                    CalRecord.AsFoundData.Profile = profile;
                }
                Calculate(false);
            }
        }

        #endregion
    }
}
