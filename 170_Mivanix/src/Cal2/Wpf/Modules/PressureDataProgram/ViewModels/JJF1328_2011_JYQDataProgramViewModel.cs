/*
 * Drives the editing screen for a pressure regulator calibration record that carries two gauges, a
 * high one and an optional low one, each with its own range, accuracy grade, resolution and test
 * data. New records get defaults in InitializeCalibrationRecord and saved records are reattached
 * in CreateByCalibrationRecord. FormLoad then swaps the selected service condition and accuracy
 * objects for matching entries of this view model's lists before building calibration items.
 * Commands for range, unit, accuracy, resolution and safety valve edits recompute resolution and,
 * only while the record is new, rebuild the profile and test data through InitializeProfile and
 * InitializeData. Calculate decides whether each gauge failed. Degrade or Degrade2 then step that
 * gauge down the accuracy list until a recalculation passes, keeping the old grade in
 * OriginalAccuracy or OriginalAccuracy2 so it can be cancelled.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.TestItem;

#endregion

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// The NonShared policy makes MEF build a new instance for each import, so every opened record
    /// gets its own view model and its own state; the view model is exported under the contract
    /// name given here.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1328_2011_JYQDataProgramViewModel")]
    public class JJF1328_2011_JYQDataProgramViewModel : PressureDataProgramViewModel
    {
        #region Field

        /// <summary>
        /// Backing fields for the bindable option lists; the constructor fills each once, except
        /// the accuracy list, which InitializeAccuracyList replaces with a new collection on every
        /// call.
        /// </summary>
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        private ObservableCollection<string> _WorkMediumList;
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// Holds the calibration items for the UUT's current service condition; InitialTestItem
        /// replaces this collection on each call.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList;

        /// <summary>
        /// Set true only while EditCalibrationItemsProfile reruns ServiceConditionSelectionChanged,
        /// so InitialTestItem re-applies items even to saved data that already has an ID in an
        /// existing record.
        /// </summary>
        private bool IsManualInitialTestItem;
        private bool _IsShowNoPassContent;
        private bool _IsShowNoPassExpander;
        private bool _IsShowSafeValve;

        #endregion

        #region Constructors

        /// <summary>
        /// Wires each command to its handler and loads the option lists; InitializeAccuracyList
        /// runs last so AccuracyList exists before any record is initialised or edited, since both
        /// steps match stored grades against it.
        /// </summary>
        public JJF1328_2011_JYQDataProgramViewModel() : base()
        {
            this._CalibrationItemList = new ObservableCollection<CalibrationItem>();
            this.IsManualInitialTestItem = false;
            _View = "Cal2UI_PressureDataProgram_JJF1328_2011_JYQDataProgramView";
            //实始化所有命令
            ActivateCommand = new DelegateCommand(FormLoad);
            ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);
            ServiceConditionSelectionChangedCommand =
                new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            Range2UnitSelectionChangedCommand = new DelegateCommand(Range2UnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            // This handler takes the command parameter, so it is wrapped in an Action<object>; the
            // other handlers take none.
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(new Action<object>(NewAltitudeDifferenceCorrection));
            SafeValueChangedCommand = new DelegateCommand(SafeValueChanged);
            // The edit command can execute only while IsEnableEdit is true.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();

            WorkMediumList = WorkMediumHelper.GetPressureRegulatorData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

            InitializeAccuracyList();
        }

        #endregion

        #region Properties

        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set
            {
                SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList");
            }
        }

        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        /// <summary>
        /// Forced true for a new record; when a saved record is edited it is true only if the
        /// stored UUT has a SafeValve value.
        /// </summary>
        public bool IsShowSafeValve
        {
            get { return this._IsShowSafeValve; }
            set { SetPropertyValue(ref _IsShowSafeValve, value, "IsShowSafeValve"); }
        }

        /// <summary>
        /// Fixed text for the safety valve check item, the same on every read and not looked up
        /// through LanguageHelper like the other messages.
        /// </summary>
        public String SafetyValveCheckMsgItem
        {
            get { return "1.当出口压力小于或等于1.3倍额定出口压力时应能密封，乙炔气减压器在小于或等于0.15MPa出口压力时应保持密封.\r\n2.当出口压力大于1.3倍额定出口压力且小于安全阀打开压力时应能排气."; }
        }

        #endregion

        #region Command

        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand Range2UnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand AdjustTypeChangedCommand { get; private set; }

        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }
        public IDelegateCommand SafeValueChangedCommand { get; private set; }

        /// <summary>
        /// 编辑校准项配置
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        #endregion

        #region Public Method

        /// <summary>
        /// Sets up a brand-new record. After the base call it installs a fresh
        /// PressureRegulatorInfo and fills it with defaults unless GetLastTimeCalibrationData
        /// returns true. It then builds the regulator profile, copies industry norms and resets
        /// certificate, date and audit fields. Last it creates AsFound data and the command
        /// helpers. Order matters: the accuracy list is rebuilt before the selected accuracies are
        /// re-matched, and the interval is initialised before DueDate is derived from it.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            CalRecord.UUTInfo = new PressureRegulatorInfo();

            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                PressureRegulatorInfo pi = CalRecord.UUTInfo as PressureRegulatorInfo;

                // Service condition defaults to the list entry whose ID equals the global
                // default's ID; FirstOrDefault leaves it null when no entry matches.
                if (this.ServiceConditionList != null && this.ServiceConditionList.Count > 0)
                    pi.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                // Both gauges start at the first grade in AccuracyList, and the work medium and
                // sensor type also take their lists' first entries.
                if (this.AccuracyList != null && this.AccuracyList.Count > 0)
                {
                    (pi as PressureGaugeInfo).Accuracy = this.AccuracyList[0];
                    pi.Accuracy2 = this.AccuracyList[0];
                }
                if (this.WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pi.WorkMeidum = WorkMediumList[0];
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    (pi as PressureGaugeInfo).SensorType = PressureSensorTypeList[0];
                }

                (pi as PressureGaugeInfo).Range.Down.P = 0.0;
                (pi as PressureGaugeInfo).Range.Down.Unit = PressureUnit.MPa;
                (pi as PressureGaugeInfo).Range.Up.P = 25;
                (pi as PressureGaugeInfo).Range.Up.Unit = PressureUnit.MPa;
                (pi as PressureGaugeInfo).Range.Unit = (pi as PressureGaugeInfo).Range.Down.Unit;

                // Default ranges are 0 to 25 MPa for the high gauge, set just above, and 0 to 2.5
                // MPa for the low gauge; the low range unit copies the high range's lower-bound
                // unit, which is MPa here too.
                pi.Range2.Down.P = 0;
                pi.Range2.Down.Unit = PressureUnit.MPa;
                pi.Range2.Up.P = 2.5;
                pi.Range2.Up.Unit = PressureUnit.MPa;
                pi.Range2.Unit = (pi as PressureGaugeInfo).Range.Down.Unit;

                (pi as PressureGaugeInfo).GetResolution();
                (pi as PressureGaugeInfo).EstimatedAccuracy = GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;
                // Both gauges start with the same default estimated accuracy from the regulator
                // settings.
                pi.EstimatedAccuracy2 = GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;

                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }

            // A UUT without a SafeValve value gets true, and the safety valve field is shown for
            // every new record.
            var gauge = CalRecord.UUTInfo as PressureRegulatorInfo;
            if (gauge != null && !gauge.SafeValve.HasValue)
                gauge.SafeValve = true;
            IsShowSafeValve = true;
            gauge.OriginalAccuracy = gauge.OriginalAccuracy2 = null;

            // Ranges default to PressureRange.Empty, so with no regulator info the profile gets
            // empty ranges and the set point division below is skipped; a null Range2 is also
            // replaced with an empty range before use.
            PressureRange pressureRange = PressureRange.Empty;
            PressureRange pressureRange2 = PressureRange.Empty;
            if (gauge != null)
            {
                pressureRange = gauge.Range;
                if (gauge.Range2 == null)
                {
                    gauge.Range2 = PressureRange.Empty;
                }
                pressureRange2 = gauge.Range2;
            }

            // 数据规程
            CalRecord.TestConfiguration.Profile = new PressureRegulatorCalibrationProfile
            {
                Cycles = 1,
                SetPointNumber = GlobalParam.Instance.PressureRegulator.SetPointNumber,
                Range = pressureRange,
                DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                Cycles2 = 1,
                SetPointNumber2 = GlobalParam.Instance.PressureRegulator.SetPointNumber,
                Range2 = pressureRange2,
                IsIgnoreLowPressureGauge = gauge.IgnoreLowPressureGauge()
            };

            // Set points are divided only for non-empty ranges; the low gauge division lives on
            // the regulator profile type, hence the cast.
            if (!pressureRange.IsEmpty())
                CalRecord.TestConfiguration.Profile.AutoDivideSetPoints();

            if (!pressureRange2.IsEmpty())
                ((PressureRegulatorCalibrationProfile)CalRecord.TestConfiguration.Profile).AutoDivideLowPressureGaugeSetPoints();

            // The record's norm list is rebuilt from the UUT configuration, with each norm wrapped
            // in a SerializableIndustryNorm; the first norm then supplies the code and name stored
            // on the record.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureRegulatorInfo pri = CalRecord.UUTInfo as PressureRegulatorInfo;
            // AccuracyList is replaced here, so the accuracies set earlier belong to the old
            // collection. The blocks below swap each one for the new entry with equal FSPercent.
            // If none is equal it becomes null and then takes the first entry; for example, a
            // stored 2.5 with no 2.5 entry ends as AccuracyList[0].
            InitializeAccuracyList();

            // The first work medium is used only when the medium is still empty, so a medium taken
            // from earlier data is kept.
            if (string.IsNullOrEmpty(pri.WorkMeidum)) pri.WorkMeidum = WorkMediumList[0];

            if (pri.Accuracy != null)
            {
                pri.Accuracy = this.AccuracyList != null && this.AccuracyList.Count > 0 ?
                    this.AccuracyList.Where(t => t.FSPercent == pri.Accuracy.FSPercent).FirstOrDefault() : this.AccuracyList[0];
            }
            if (pri.Accuracy2 != null)
            {
                pri.Accuracy2 = this.AccuracyList != null && this.AccuracyList.Count > 0 ? this.AccuracyList.Where(t => t.FSPercent == pri.Accuracy2.FSPercent).FirstOrDefault() : this.AccuracyList[0];
            }
            if (pri.Accuracy == null)
                pri.Accuracy = this.AccuracyList != null && this.AccuracyList.Count > 0 ? this.AccuracyList[0] : pri.Accuracy;
            if (pri.Accuracy2 == null)
                pri.Accuracy2 = this.AccuracyList != null && this.AccuracyList.Count > 0 ? this.AccuracyList[0] : pri.Accuracy;
            // Replaces the list entry picked earlier with the global default object itself;
            // FormLoad later swaps it for the list entry with the same ID.
            pri.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            pri.GetResolution();

            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            // The certificate number is cleared and the calibration date set to now, so a new
            // record never inherits them from reused data.
            CalRecord.CalibrationInfo.CertificateNo = "";
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // DueDate is derived from the calibration date, the interval value and its date type;
            // it relies on InitializeCalibrationInterval having set CalIntervalValue, because
            // .Value throws when the nullable is empty.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureRegulator.WordsOfCertificate;
            // The logged-in user becomes the verifier, and auditor, audit and upload state are
            // cleared, so the new record starts unaudited and not uploaded.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;

            // Laboratory info defaults to the one tied to the logged-in user as verifier.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The binary serialisation round trip gives the record its own copy of the
            // configuration's calibration items, so later changes such as SelectedStatus in
            // NewCalibrationProfile do not reach the UUT configuration's list.
            CalRecord.CalibrationInfo.CalibrationItemConfig =
                (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null,
                SerializerFactory.BinarySerialize(new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList)).GetBuffer());
            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;

            // 数据
            CalRecord.AsFoundData = new JJF1328_2011_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureRegulator.Accuracy)
            {
                DataType = TestDataType.AsFound
            };
            // InitializeData with true builds a fresh data set on the current profile, carries
            // over the AsFound type set just above, and runs profile and calibration item setup on
            // it.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            //Initial UUTInfo Data CommandVM
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            //Initial LabInfo CommandVM
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            //Initial Standard CommandVM
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            //Initial TestData CommandVM
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            //Initial MeasurementStandardInfo CommandVM
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRESSUREREGULATORCALRECORD");
        }

        /// <summary>
        /// Opens a saved record for editing. It adds a test configuration when the record has none
        /// and maps the Unknow business type to Calibration. It makes sure both stored grades exist
        /// in AccuracyList, rebuilds units from their stored strings and re-matches accuracy and
        /// service condition objects. Then it restores the degrade, safety valve and no-pass
        /// display state before creating the command helpers. Unlike InitializeCalibrationRecord,
        /// it keeps the stored test data and only reattaches it to the UUT info.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSUREREGULATORCALRECORD");
            CalRecord = record;

            // A record saved without a test configuration gets one that points back to this record
            // and its UUT configuration, with an empty base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            //延用旧数据业务类型，这个值是unknow,这里把它强制转换成检定。
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureRegulatorInfo pri = CalRecord.UUTInfo as PressureRegulatorInfo;

            // A stored grade whose FSPercent is missing from the global settings is appended to
            // AccuracyList, so the matching loop below finds it and the selector can show it. For
            // example, with settings 1.6, 2.5 and 4.0 and a stored 1.0, a 1.0 entry is added at
            // the end.
            if (!GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList.Contains(pri.Accuracy.FSPercent))
            {
                var p = new PressureAccuracy();
                p.FSPercent = pri.Accuracy.FSPercent;
                p.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(p);
            }

            if (!GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList.Contains(pri.Accuracy2.FSPercent))
            {
                var p = new PressureAccuracy();
                p.FSPercent = pri.Accuracy2.FSPercent;
                p.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(p);
            }

            //为没有修约到的单位赋一个值
            pri.Range.Down.Unit = Unit.GetUnit(pri.Range.Down.SUnit);
            pri.Range.Up.Unit = Unit.GetUnit(pri.Range.Up.SUnit);
            pri.Range.Unit = pri.Range.Down.Unit;
            // Low range units are restored only when IsIgnoreLowPressureGauge is false or unset;
            // GetValueOrDefault treats null as false.
            if (!pri.IsIgnoreLowPressureGauge.GetValueOrDefault())
            {
                pri.Range2.Down.Unit = Unit.GetUnit(pri.Range2.Down.SUnit);
                pri.Range2.Up.Unit = Unit.GetUnit(pri.Range2.Up.SUnit);
                pri.Range2.Unit = pri.Range2.Down.Unit;
            }
            // Swaps each stored accuracy for the AccuracyList entry with the same FSPercent, so
            // selection and the == comparisons in Degrade and Degrade2 work on list entries.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pri.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pri.Accuracy = AccuracyList[i];
                }
                if (pri.Accuracy2.FSPercent == AccuracyList[i].FSPercent)
                {
                    pri.Accuracy2 = AccuracyList[i];
                }
            }
            // The service condition is swapped for the list entry with the same ID; if it is still
            // Unknown afterwards, the entry matching the global default's ID is used instead.
            for (int iService = 0; iService < ServiceConditionList.Count; iService++)
            {
                if (pri.ServiceCondition.ID == ServiceConditionList[iService].ID)
                {
                    pri.ServiceCondition = ServiceConditionList[iService];
                    break;
                }
            }
            if (pri.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pri.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            if (string.IsNullOrEmpty(pri.WorkMeidum)) pri.WorkMeidum = WorkMediumList[0];

            //是否降级
            if (pri.OriginalAccuracy != null)
            {
                // A stored original grade means the gauge was degraded earlier, so the cancel
                // option is offered again; the low gauge is handled the same way with
                // OriginalAccuracy2 just below.
                IsShowCancelDegrade = true;
            }

            //是否降级
            if (pri.OriginalAccuracy2 != null)
            {
                IsShowCancelDegrade2 = true;
            }

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSUREREGULATORCALRECORD");

            // Only records whose SafeValve holds a value show the safety valve field.
            this.IsShowSafeValve = pri == null ? false : pri.SafeValve != null;

            // Each existing data set is pointed at this record's UUT info, and IsCalculation is
            // set when either data set exists; NewCalibrationProfile reads that flag later.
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

            // Stored no-pass text makes its content visible straight away.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                this.IsShowNoPassContent = true;


            //Initial UUTInfo Data CommandVM
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            //Initial Standard CommandVM
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            //Initial LabInfo CommandVM
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            //Initial TestData CommandVM
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            //Initial MeasurementStandardInfo CommandVM
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Runs when the view is activated through ActivateCommand. It swaps the UUT's service
        /// condition and both accuracies for the matching objects in this view model's lists;
        /// FirstOrDefault yields null when nothing matches. It then attaches the global accuracy
        /// grades to each data set and sets the data-present flags. Only after the base load does
        /// it build calibration items for AsFound and then AsLeft data.
        /// </summary>
        public override void FormLoad()
        {
            PressureRegulatorInfo pri = CalRecord.UUTInfo as PressureRegulatorInfo;
            if (pri != null)
            {
                pri.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == pri.ServiceCondition.ID).FirstOrDefault();
                pri.Accuracy = this.AccuracyList.Where(t => t.FSPercent == pri.Accuracy.FSPercent).FirstOrDefault();
                pri.Accuracy2 = this.AccuracyList.Where(t => t.FSPercent == pri.Accuracy2.FSPercent).FirstOrDefault();
            }

            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureRegulator.Accuracy;
                IsAsFoundDataHasValue = true; //显示降级合格判别规则
            }
            else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureRegulator.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// The global calculation methods are pushed into every gauge half of AsLeft and AsFound
        /// data before the base calculation, so a settings change takes effect on the next
        /// calculation.
        /// </summary>
        protected override void Calculate()
        {
            RefreshCalculationMethod();
            base.Calculate();
        }

        /// <summary>
        /// After a successful base calculation, the no-pass panel is shown when no-pass text exists
        /// or the user has edited it. The degrade flags are judged on AsLeft data when present,
        /// otherwise on AsFound data. IsShowDegrade is set when the high gauge fails and
        /// IsShowDegrade2 when the low gauge fails. Degrade and Degrade2 read these flags after
        /// each recalculation.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            var ok = base.Calculate(isShowMessage);
            if (ok)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = this.IsShowNoPassExpander;

                JJF1328_2011_TestData item;
                if (CalRecord.AsLeftData != null)
                {
                    item = CalRecord.AsLeftData as JJF1328_2011_TestData;
                }
                else
                {
                    item = CalRecord.AsFoundData as JJF1328_2011_TestData;
                }

                this.IsShowDegrade = item.HighTestData != null && !item.HighTestData.GetIsDataCalcPass();
                this.IsShowDegrade2 = item.LowTestData != null && !item.LowTestData.GetIsDataCalcPass();
            }
            return ok;
        }

        /// <summary>
        /// After the base save step, numerical symbol settings are applied to each existing gauge
        /// half of both data sets; the null-conditional calls skip a missing half.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
            if (CalRecord.AsFoundData != null)
            {
                var data = CalRecord.AsFoundData as JJF1328_2011_TestData;
                data.HighTestData?.ApplyNumericalSymbolSettings();
                data.LowTestData?.ApplyNumericalSymbolSettings();
            }

            if (CalRecord.AsLeftData != null)
            {
                var data = CalRecord.AsLeftData as JJF1328_2011_TestData;
                data.HighTestData?.ApplyNumericalSymbolSettings();
                data.LowTestData?.ApplyNumericalSymbolSettings();
            }
        }

        private void RefreshCalculationMethod()
        {
            // Both data sets are listed; an entry that is null or of another data type fails the
            // as-cast check and is skipped.
            List<TestDataBase> list = new List<TestDataBase> { CalRecord.AsLeftData, CalRecord.AsFoundData };
            foreach (var data in list)
            {
                var item = data as JJF1328_2011_TestData;
                if (item != null)
                {
                    if (item.LowTestData != null)
                    {
                        item.LowTestData.CalculationMethod = GlobalParam.Instance.PressureRegulator.CalculationMethod;
                        item.LowTestData.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.PressureRegulator.CalculationMethodAboutNotTappedValue;
                    }
                    if (item.HighTestData != null)
                    {
                        item.HighTestData.CalculationMethod = GlobalParam.Instance.PressureRegulator.CalculationMethod;
                        item.HighTestData.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.PressureRegulator.CalculationMethodAboutNotTappedValue;
                    }
                }
            }
        }

        /// <summary>
        /// Searches for the nearest following grade that lets the high gauge pass. The current
        /// grade is saved in OriginalAccuracy, then AccuracyList is walked with == comparisons:
        /// from the current grade's index on, each step moves Accuracy to the next entry, and every
        /// step recalculates silently. For example, with entries a, b, c, d and grade b, step 0
        /// recalculates on b, step 1 moves to c and step 2 to d, and the walk stops before the last
        /// index. If no grade passes, a failure message is shown and the original grade is
        /// restored.
        /// </summary>
        public override void Degrade()
        {
            var currentUUT = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            currentUUT.OriginalAccuracy = currentUUT.Accuracy;
            for (int i = 0; i < this.AccuracyList.Count - 1; i++)
            {
                if (currentUUT.Accuracy == this.AccuracyList[i])
                {
                    currentUUT.Accuracy = this.AccuracyList[i + 1];
                }
                Calculate(false);
                if (!this.IsShowDegrade)
                {
                    this.IsShowCancelDegrade = true;
                    // The first passing grade is offered to the user; declining restores the
                    // original grade and recalculates.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"),
                        currentUUT.Accuracy)) != MessageBoxResult.Yes)
                    {
                        this.IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        this.IsShowDegrade = false;
                        // Accepting calls the base CancelDegrade directly, not this class's
                        // override, so the override's restore does not run and the new grade and
                        // OriginalAccuracy stay.
                        base.CancelDegrade();
                    }
                    return;
                }
            }
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the original high gauge grade and recalculates before the base cancel logic
        /// runs.
        /// </summary>
        public override void CancelDegrade()
        {
            this.CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Puts back the grade saved by Degrade, clears OriginalAccuracy and hides the cancel
        /// option, then recalculates so the degrade flags match the restored grade.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var currentUUT = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            currentUUT.Accuracy = currentUUT.OriginalAccuracy;
            currentUUT.OriginalAccuracy = null;
            this.IsShowCancelDegrade = false;
            this.Calculate(false);
        }

        /// <summary>
        /// The same search as Degrade, applied to the low gauge: Accuracy2 moves along
        /// AccuracyList, judged by IsShowDegrade2, with the old grade kept in OriginalAccuracy2.
        /// </summary>
        public override void Degrade2()
        {
            var currentUUT = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            currentUUT.OriginalAccuracy2 = currentUUT.Accuracy2;
            for (int i = 0; i < this.AccuracyList.Count - 1; i++)
            {
                if (currentUUT.Accuracy2 == this.AccuracyList[i])
                {
                    currentUUT.Accuracy2 = this.AccuracyList[i + 1];
                }
                Calculate(false);
                if (!this.IsShowDegrade2)
                {
                    this.IsShowCancelDegrade2 = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"),
                        currentUUT.Accuracy2)) != MessageBoxResult.Yes)
                    {
                        this.IsShowCancelDegrade2 = false;
                        CancelDegradeNotSave2();
                    }
                    else
                    {
                        this.IsShowDegrade2 = false;
                        base.CancelDegrade2();
                    }
                    return;
                }
            }
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave2();
        }

        /// <summary>
        /// Restores the original low gauge grade and recalculates before the base cancel logic
        /// runs.
        /// </summary>
        public override void CancelDegrade2()
        {
            this.CancelDegradeNotSave2();
            base.CancelDegrade2();
        }

        /// <summary>
        /// Low gauge counterpart of CancelDegradeNotSave, working on Accuracy2 and
        /// OriginalAccuracy2.
        /// </summary>
        private void CancelDegradeNotSave2()
        {
            var currentUUT = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            currentUUT.Accuracy2 = currentUUT.OriginalAccuracy2;
            currentUUT.OriginalAccuracy2 = null;
            this.IsShowCancelDegrade2 = false;
            this.Calculate(false);
        }

        /// <summary>
        /// After the base reset, the no-pass panel is hidden and the record takes the current
        /// global calibration mode.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// Lets the user edit a copy of the current profile in a dialog. When confirmed, the copy
        /// goes onto every data set and gauge half, the tapped-changes item is enabled, and
        /// IsCalculation is cleared so results must be recalculated. It returns without changes
        /// when there is no test data, no UUT info, or the helper reports it is not OK.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null)
                return;

            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as PressureRegulatorCalibrationProfile;

            //需要用自动化的计量器具实体类进行判断
            if (CalRecord.UUTInfo == null)
                return;
            Cal2.DomainModel.UUT myUUT = CalRecord.UUTInfo.ConvertToUUT();
            bool used = true;
            // The used flag stays true unless the record already has a Pass or UnPass result that
            // was calculated; it is handed to UUTCalProfileHelper together with the UUT and the
            // profile copy.
            if (CalRecord.CalibrationInfo != null && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) && CalRecord.CalibrationInfo.IsCalculation)
                used = false;
            var helper = new UUTCalProfileHelper(myUUT, profile, true, used, this.MyViewWindow);
            if (!helper.IsOK) return;
            profile = helper.Profile;

            // With this flag true, the TappedChanges item in the record's config is set to
            // JoinCalibration, and each gauge half is marked InCalibration for tapped changes with
            // its check turned on; a config without that item is left as it is.
            var useRoundTripTappedChanges = true;
            var currItem = CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (useRoundTripTappedChanges && currItem != null)
                currItem.SelectedStatus = CalibrationItemConfig.JoinCalibration;
            else if (currItem != null)
                currItem.SelectedStatus = CalibrationItemConfig.NeverCalibration;
            CalRecord.CalibrationInfo.IsCalculation = false;
            if (CalRecord.AsLeftData != null)
            {
                // One profile object is shared by the data set and its gauge halves, so later
                // edits to it reach all of them.
                CalRecord.AsLeftData.Profile = profile;
                var temp = CalRecord.AsLeftData as JJF1328_2011_TestData;
                if (temp.HighTestData != null)
                {
                    temp.HighTestData.Profile = profile;
                    temp.HighTestData.TestItemOfTappedChanges = useRoundTripTappedChanges ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                    temp.HighTestData.IsCheckTappedChanges = useRoundTripTappedChanges;
                }
                if (temp.LowTestData != null)
                {
                    temp.LowTestData.Profile = profile;
                    temp.LowTestData.TestItemOfTappedChanges = useRoundTripTappedChanges ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                    temp.LowTestData.IsCheckTappedChanges = useRoundTripTappedChanges;
                }
                // InitilizeProfile runs after the profile is assigned, so the gauge halves rebuild
                // their points from the new profile and the test configuration points to it.
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = profile;
                var temp = CalRecord.AsFoundData as JJF1328_2011_TestData;
                if (temp.HighTestData != null)
                {
                    temp.HighTestData.Profile = profile;
                    temp.HighTestData.TestItemOfTappedChanges = useRoundTripTappedChanges ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                    temp.HighTestData.IsCheckTappedChanges = useRoundTripTappedChanges;
                }
                if (temp.LowTestData != null)
                {
                    temp.LowTestData.Profile = profile;
                    temp.LowTestData.TestItemOfTappedChanges = useRoundTripTappedChanges ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                    temp.LowTestData.IsCheckTappedChanges = useRoundTripTappedChanges;
                }
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        #region Equipments

        /// <summary>
        /// Opens the calibration item dialog on CalibrationItemList. On confirmation it reruns item
        /// setup with IsManualInitialTestItem set, so items are applied even to saved data, and
        /// then clears the flag again. A null or false dialog result changes nothing.
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            var viewModel = new EditCalibrationItemListViewModel(this.CalibrationItemList, this.IsEnableEdit);
            var result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", viewModel, MyViewWindow);
            if (result != null && result.Value)
            {
                this.IsManualInitialTestItem = true;
                this.ServiceConditionSelectionChanged();
                this.IsManualInitialTestItem = false;
            }
        }

        //只是做了些简单的初始化.
        private void InitializeAccuracyList()
        {
            // Replaces AccuracyList with a new collection holding one VerificationLevel entry per
            // FS percent in the global regulator settings, in that order. Objects taken from an
            // earlier list are not entries of the new one, which is why callers re-match by
            // FSPercent afterwards.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            var array = GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < array.Length; i++)
            {
                PressureAccuracy item = new PressureAccuracy();
                item.FSPercent = array[i];
                item.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(item);
            }
        }

        #endregion

        #endregion

        #region Override Method

        /// <summary>
        /// Rebuilds the profile from the current UUT and prepares a data set on it. With
        /// initialAllInfo true the passed data is replaced by a new JJF1328_2011_TestData, dropping
        /// entered readings, and profile and calibration items are set up again. With false the
        /// existing data is kept and only grades, results and decimal digits are refreshed. In both
        /// cases the original DataType is carried over.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            PressureRegulatorInfo pri = CalRecord.UUTInfo as PressureRegulatorInfo;

            //重新获取规程

            CalRecord.TestConfiguration.Profile = InitializeProfile(pri);

            // 数据
            var currentDateType = data.DataType;
            if (data != null)
            {
                if (initialAllInfo)
                {
                    data = new JJF1328_2011_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureRegulator.Accuracy);
                }

                JJF1328_2011_TestData item = data as JJF1328_2011_TestData;
                data.DataType = currentDateType;
                data.AccuracyGrades = GlobalParam.Instance.PressureRegulator.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (item.HighTestData != null)
                {
                    // UUT digits come from the resolution times the default estimated accuracy,
                    // rounded to 7 places; the reference keeps one more digit. For example, 0.01 ×
                    // 0.1 gives 0.0010000000000000002, which rounds to 0.001; if GetDataDigits
                    // returns 3 for that, the reference uses 4.
                    item.HighTestData.UUTDecimalDigits =
                        DecimalDigitsRound.GetDataDigits(Math.Round(pri.Resolution * GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy, 7));
                    item.HighTestData.ReferenceDecimalDigits = item.HighTestData.UUTDecimalDigits + 1;
                    item.HighTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                }
                if (item.LowTestData != null)
                {
                    // The low gauge uses Resolution2 with the same rule.
                    item.LowTestData.UUTDecimalDigits =
                        DecimalDigitsRound.GetDataDigits(Math.Round(pri.Resolution2 * GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy, 7));
                    item.LowTestData.ReferenceDecimalDigits = item.LowTestData.UUTDecimalDigits + 1;
                    item.LowTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                }

                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Builds a blank data set of the given type on a profile freshly derived from the UUT,
        /// with the same decimal digit rules as InitializeData. It then sets up its profile and
        /// calibration items. Unlike InitializeData, it always creates new data and assigns the
        /// profile to the data explicitly.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureRegulatorInfo pri = CalRecord.UUTInfo as PressureRegulatorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pri);
            TestDataBase data = new JJF1328_2011_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureRegulator.Accuracy);
            JJF1328_2011_TestData item = data as JJF1328_2011_TestData;
            data.DataType = dataType;

            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            if (item.HighTestData != null)
            {
                item.HighTestData.UUTDecimalDigits =
                    DecimalDigitsRound.GetDataDigits(Math.Round(pri.Resolution * GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy, 7));
                item.HighTestData.ReferenceDecimalDigits = item.HighTestData.UUTDecimalDigits + 1;
                item.HighTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            }
            if (item.LowTestData != null)
            {
                item.LowTestData.UUTDecimalDigits =
                    DecimalDigitsRound.GetDataDigits(Math.Round(pri.Resolution2 * GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy, 7));
                item.LowTestData.ReferenceDecimalDigits = item.LowTestData.UUTDecimalDigits + 1;
                item.LowTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            }

            data.Profile = CalRecord.TestConfiguration.Profile;

            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// Only new records are rebuilt; for an edited record, range, accuracy and other changes
        /// leave the existing test data untouched. Each data set that exists is passed through
        /// InitializeData with the given flag.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (IsNew)
            {
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, initialAllInfo);
                }
                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        /// <summary>
        /// Picks the calibration items that match the UUT's service condition. They come from the
        /// record's own config when it has one; otherwise they come from the UUT configuration, and
        /// a copy is stored as the record's config. If no item matches, it falls back to the UUT
        /// configuration's items for that condition and replaces the record's config with a copy of
        /// just those. Items are applied to the data only for a new record, data with an empty ID,
        /// or a manual item edit.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            var prInfo = CalRecord.UUTInfo as PressureRegulatorInfo;
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == prInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig =
                    (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null,
                    SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == prInfo.ServiceCondition));

            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == prInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig =
                    (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null,
                    SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }

            JJF1328_2011_TestData item = testdata as JJF1328_2011_TestData;
            if (item != null && ((IsNew || string.IsNullOrEmpty(item.ID)) || this.IsManualInitialTestItem))
            {
                item.InitialCalibrationItems(IsNew, CalibrationItemList);
            }
        }

        /// <summary>
        /// Adds one localised line per missing or invalid field to errorMessage and returns false
        /// if the base check or any field check fails. Every check runs, so all problems are
        /// reported together. A UUT that is not a PressureRegulatorInfo ends the check at once.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool valid = true;
            valid = base.ValidBaseInfo(ref errorMessage);

            PressureRegulatorInfo pri = CalRecord.UUTInfo as PressureRegulatorInfo;
            if (pri == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            if (string.IsNullOrEmpty(pri.UUTName))
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pri.ServiceCondition == ServiceConditionType.Unknown)
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (string.IsNullOrEmpty(pri.InnerModule1SN))
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO_HIGH") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (!pri.Accuracy.IsValidAccuracy())
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (double.IsNaN(pri.Range.Down.P) || double.IsNaN(pri.Range.Up.P) || pri.Range.Unit == null)
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (double.IsNaN(pri.Resolution) || pri.Resolution <= 0)
            {
                valid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            //忽略低量程压力表时不检查
            if (!pri.IgnoreLowPressureGauge())
            {
                if (string.IsNullOrEmpty(pri.InnerModule2SN))
                {
                    valid = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO_LOW") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                }
                if (!pri.Accuracy2.IsValidAccuracy())
                {
                    valid = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                }
                // The low range also fails when either bound is positive and Down is not below Up:
                // 0 to 0 passes, 0 to 2.5 passes, and 1 to 1 or 2 to 1 fails.
                if (double.IsNaN(pri.Range2.Down.P) || double.IsNaN(pri.Range2.Up.P) || pri.Range2.Unit == null || ((pri.Range2.Down.P > 0 || pri.Range2.Up.P > 0) && pri.Range2.Down.P >= pri.Range2.Up.P))
                {
                    valid = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                }
                if (double.IsNaN(pri.Resolution2) || pri.Resolution2 <= 0)
                {
                    valid = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                }
            }

            return valid;
        }

        /// <summary>
        /// Derives the regulator profile from the UUT. When the test data already has a regulator
        /// profile, that same object is updated in place with both ranges and the rated pressures
        /// and its set points are re-divided. Its set point counts and division method are kept.
        /// Otherwise a new profile is made with tapping on, symmetric division, the global set
        /// point count for both gauges and three negative set points for each.
        /// </summary>
        private PressureRegulatorCalibrationProfile InitializeProfile(PressureRegulatorInfo pInfo)
        {
            var uut = pInfo;

            //重新获取规程
            var profile = new PressureRegulatorCalibrationProfile() { IsTapping = true }; //default tappedchanges = true
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureRegulatorCalibrationProfile)
            {
                // Because the profile is updated in place, every data set holding this object sees
                // the new ranges and set points at once.
                profile = CalRecord.TestData.Profile as PressureRegulatorCalibrationProfile;
                profile.Range = uut.Range;
                profile.Range2 = uut.Range2;
                profile.RatedInletPressure = uut.GetRatedInletPressure();
                profile.RatedOutletPressure = uut.GetRatedOutletPressure();
                profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
                profile.AutoDivideLowPressureGaugeSetPoints(CalRecord.UUTConfiguration);
                profile.IsIgnoreLowPressureGauge = uut.IgnoreLowPressureGauge();
            }
            else
            {
                profile.Range = uut.Range;
                profile.Range2 = uut.Range2;
                profile.RatedInletPressure = uut.GetRatedInletPressure();
                profile.RatedOutletPressure = uut.GetRatedOutletPressure();
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.PressureRegulator.SetPointNumber;
                profile.SetPointNumber2 = GlobalParam.Instance.PressureRegulator.SetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.NegativeSetPointNumber2 = 3;
                profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
                profile.AutoDivideLowPressureGaugeSetPoints(CalRecord.UUTConfiguration);
                profile.IsIgnoreLowPressureGauge = uut.IgnoreLowPressureGauge();
            }

            return profile;
        }

        /// <summary>
        /// Marks the data and each gauge half as in calibration and lets each half rebuild its
        /// points from the profile. It then makes the data's profile the test configuration's
        /// profile and regroups readings for display. The no-pass panel stays hidden until the next
        /// successful calculation shows it again.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            var item = data as JJF1328_2011_TestData;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            if (item != null && item.HighTestData != null)
            {
                item.HighTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                item.HighTestData.InitilizeProfile(true);
            }
            if (item != null && item.LowTestData != null)
            {
                item.LowTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                item.LowTestData.InitilizeProfile(true);
            }
            CalRecord.TestConfiguration.Profile = data.Profile;
            InitialBindingPressureData(item);

            this.IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Recomputes each gauge's default resolution from its range span and accuracy percent
        /// through DialPressureGaugeResolutionHelper. It does nothing while either degrade flag is
        /// set. A gauge is skipped when its accuracy is null, NaN or zero, and a NaN result leaves
        /// its resolution unchanged. For example, a 0 to 25 MPa high range passes a span of 25
        /// along with the high gauge's FSPercent.
        /// </summary>
        public void RangeHighChange()
        {
            PressureRegulatorInfo pi = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            if (pi.Range != null && !pi.Range.IsEmpty() && pi.Range.Up.P > 0
                && pi.Range != null && !pi.Range.IsEmpty() && pi.Range.Up.P > 0)
            {
                if (!(this.IsShowDegrade || this.IsShowDegrade2))
                {
                    //给修约到项赋值
                    //1章
                    if (pi.Accuracy != null && !double.IsNaN(pi.Accuracy.FSPercent) && pi.Accuracy.FSPercent != 0)
                    {
                        var temp = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                            Math.Abs(pi.Range.Up.P - pi.Range.Down.P), pi.Accuracy.FSPercent);
                        if (!double.IsNaN(temp)) pi.Resolution = temp;
                    }
                    //2章
                    if (pi.Accuracy2 != null && !double.IsNaN(pi.Accuracy2.FSPercent) && pi.Accuracy2.FSPercent != 0)
                    {
                        var temp = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                            Math.Abs(pi.Range2.Up.P - pi.Range2.Down.P), pi.Accuracy2.FSPercent);
                        if (!double.IsNaN(temp)) pi.Resolution2 = temp;
                    }
                }
            }
        }

        /// <summary>
        /// For each gauge half with readings, groups them by CycleNumber into GroupedTestDataList
        /// and asks the profile to round their set points; halves without readings are skipped.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null) return;
            var item = testData as JJF1328_2011_TestData;
            if (item != null && item.HighTestData != null && item.HighTestData.PressureData != null)
            {
                item.HighTestData.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(item.HighTestData.PressureData, "CycleNumber");
                testData.Profile.RoundSetPoint(item.HighTestData.PressureData.Select(t => t.CalibrationPoint), item.HighTestData);
            }
            if (item != null && item.LowTestData != null && item.LowTestData.PressureData != null)
            {
                item.LowTestData.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(item.LowTestData.PressureData, "CycleNumber");
                testData.Profile.RoundSetPoint(item.LowTestData.PressureData.Select(t => t.CalibrationPoint), item.LowTestData);
            }
        }

        /// <summary>
        /// Links each coded test item to the status property it mirrors: the tightness and safety
        /// valve checks on the data, and zero error and indicator smoothness on each existing gauge
        /// half. It returns false, with nothing bound, when the data is not JJF1328_2011_TestData.
        /// </summary>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            JJF1328_2011_TestData testData = testDataBase as JJF1328_2011_TestData;

            if (testData == null)
            {
                return false;
            }

            //Base
            testData.TestItemOfTightnessCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfTightnessCheck);
            testData.TestItemOfSafetyValveCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfSafetyValveCheck);

            if (testData.HighTestData != null)
            {
                var innerTestData = testData.HighTestData;
                innerTestData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusBinding(() => innerTestData.TestItemOfIsPassZeroError);
                innerTestData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusBinding(() => innerTestData.TestItemOfIndicatorSmothness);
            }

            if (testData.LowTestData != null)
            {
                var innerTestData = testData.LowTestData;
                innerTestData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusBinding(() => innerTestData.TestItemOfIsPassZeroError);
                innerTestData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusBinding(() => innerTestData.TestItemOfIndicatorSmothness);
            }

            return true;
        }

        /// <summary>
        /// Undoes the same links that BindingTestItemWithCode makes; data of another type is
        /// ignored.
        /// </summary>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            JJF1328_2011_TestData testData = testDataBase as JJF1328_2011_TestData;

            if (testData != null)
            {
                testData.TestItemOfTightnessCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfSafetyValveCheckWithCode.TestItemStatusUnBinding();

                if (testData.HighTestData != null)
                {
                    var innerTestData = testData.HighTestData;
                    innerTestData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusUnBinding();
                    innerTestData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusUnBinding();
                }

                if (testData.LowTestData != null)
                {
                    var innerTestData = testData.LowTestData;
                    innerTestData.TestItemOfIsPassZeroErrorWithCode.TestItemStatusUnBinding();
                    innerTestData.TestItemOfIndicatorSmothnessWithCode.TestItemStatusUnBinding();
                }
            }
        }

        /// <summary>
        /// Fills every reading of both gauge halves so that the tapped and not-tapped values in
        /// each direction equal that point's reference value; ascending and descending values are
        /// copied separately.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData == null)
            {
                return;
            }

            var jjf1328_2011_TestData = testData as JJF1328_2011_TestData;

            if (jjf1328_2011_TestData != null && jjf1328_2011_TestData.HighTestData != null && jjf1328_2011_TestData.HighTestData.PressureData != null)
                foreach (var item in jjf1328_2011_TestData.HighTestData.PressureData)
                {
                    item.AscTappedValue = item.AscNotTappedValue = item.AscRefValue;
                    item.DescTappedValue = item.DescNotTappedValue = item.DescRefValue;
                }

            if (jjf1328_2011_TestData != null && jjf1328_2011_TestData.LowTestData != null && jjf1328_2011_TestData.LowTestData.PressureData != null)
                foreach (var item in jjf1328_2011_TestData.LowTestData.PressureData)
                {
                    item.AscTappedValue = item.AscNotTappedValue = item.AscRefValue;
                    item.DescTappedValue = item.DescNotTappedValue = item.DescRefValue;
                }
        }

        #endregion

        #region Command Method

        /// <summary>
        /// A resolution edit resets the estimated accuracy to the global default, then refreshes
        /// decimal digits on existing data of a new record without rebuilding it.
        /// </summary>
        private void ResolutionTextChanged()
        {
            PressureRegulatorInfo uut = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            if (uut == null) return;
            uut.EstimatedAccuracy =
            GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Rebuilds the item list for the selected condition and applies it to AsLeft data, then
        /// AsFound data.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            this.InitialTestItem(CalRecord.AsLeftData);
            this.InitialTestItem(CalRecord.AsFoundData);
        }

        /// <summary>
        /// A range edit first recomputes default resolutions, then rebuilds all test data of a new
        /// record, because InitializeProfile re-divides the set points from the range.
        /// </summary>
        private void RangeTextChanged()
        {
            RangeHighChange();

            RedoInitializeTestData(true);
        }

        private void RangeUnitSelectionChanged()
        {
            // The range unit follows the unit stored on its lower bound.
            PressureRegulatorInfo pi = CalRecord.UUTInfo as PressureRegulatorInfo;
            pi.Range.Unit = Unit.GetUnit(pi.Range.Down.SUnit);

            //触发返修到项赋值
            pi.Resolution = pi.Resolution;
        }

        private void Range2UnitSelectionChanged()
        {
            PressureRegulatorInfo pi = CalRecord.UUTInfo as PressureRegulatorInfo;
            pi.Range2.Unit = Unit.GetUnit(pi.Range2.Down.SUnit);
            // Assigning Resolution2 to itself runs its property setter again, as the high gauge
            // handler does with Resolution.
            pi.Resolution2 = pi.Resolution2;
        }

        /// <summary>
        /// An accuracy change recomputes resolutions, then refreshes digits on existing data of a
        /// new record without rebuilding it.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RangeHighChange();
            RedoInitializeTestData(false);
        }

        private void SafeValueChanged()
        {

            // A safety valve change rebuilds all test data of a new record, with calibration items
            // set up again.
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// Edits the altitude correction settings on a clone of the current profile. Only when the
        /// dialog returns true is the clone put on both data sets and their gauge halves, followed
        /// by a silent recalculation. Cancelling leaves the live profile untouched, and nothing
        /// happens when there is no test data.
        /// </summary>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            if (CalRecord.TestData == null)
            {
                return;
            }

            var profile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            var viewModel = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection,
                profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity, profile.RelativeMolecularMass,
                profile.IsGasMediume, true);
            var result = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel);
            if (result.HasValue && result.Value)
            {
                profile.IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                profile.DeltaH = viewModel.DeltaH;
                profile.GravityAcceleration = viewModel.GravityAcceleration;
                profile.MediumDensity = viewModel.MediumDensity;
                profile.IsGasMediume = viewModel.IsGasMediume;
                profile.RelativeMolecularMass = viewModel.RelativeMolecularMass;

                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData.Profile = profile;
                    var item = CalRecord.AsLeftData as JJF1328_2011_TestData;
                    if (item.HighTestData != null)
                        item.HighTestData.Profile = profile;
                    if (item.LowTestData != null)
                        item.LowTestData.Profile = profile;
                }

                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData.Profile = profile;
                    var item = CalRecord.AsFoundData as JJF1328_2011_TestData;
                    if (item.HighTestData != null)
                        item.HighTestData.Profile = profile;
                    if (item.LowTestData != null)
                        item.LowTestData.Profile = profile;
                }

                Calculate(false);
            }
        }

        #endregion
    }
}
