/*
 * Drives the calibration-record screen for a gas pressure regulator fitted with two dial gauges: a
 * high-pressure one (Range, Accuracy, Resolution) and a low-pressure one (Range2, Accuracy2,
 * Resolution2). A new record goes through InitializeCalibrationRecord and a saved one through
 * CreateByCalibrationRecord. Both leave the UUT info holding accuracy objects taken from
 * AccuracyList, and FormLoad then rebinds them and decides which check items show. Edits to range,
 * accuracy or resolution call RedoInitializeTestData, which for new records rebuilds the profile
 * through InitializeProfile and the point rows through InitilizeProfile. Calculate sets the
 * per-gauge degrade flags, and Degrade and Degrade2 walk each gauge's accuracy along AccuracyList
 * until a calculation passes.
 */
#region Using Directives

using Cal2.Core.Services;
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
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Windows.Mvvm;
using System.Windows.Data;
using DialPressureGaugeResolutionHelper = Cal2.DomainModel.DialPressureGaugeResolutionHelper;
#endregion

namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Exported under a contract name so the screen can be found by that string. NonShared creation
    /// gives each import its own instance, so every field below holds state for one screen only.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJF1328_2011_JYQDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class JJF1328_2011_JYQDataProgramViewModel : DataProgramViewModelBase
    {
        #region Fields

        /// <summary>
        /// These command objects are built from the current CalRecord at the end of both
        /// initialization paths. Each is constructed with the record instance and the view name, so
        /// it is created again whenever CalRecord is replaced.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// Lookup lists are filled once in the constructor and bound by the view. Selections stored
        /// on the UUT info are matched back to instances in these lists by ID or by FSPercent.
        /// </summary>
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// InitializeAccuracyList replaces this collection instead of clearing it. Any
        /// PressureAccuracy the UUT info held before the rebuild is then no longer an element,
        /// which is why callers rematch by FSPercent afterwards.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        private ObservableCollection<string> _WorkMediumList;
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// Both flags are set together after a successful Calculate. InitilizeProfile hides the
        /// expander each time the point rows are rebuilt.
        /// </summary>
        private bool _IsShowNoPassContent = false;
        private bool _IsShowNoPassExpander = false;

        /// <summary>
        /// The Visibility flags control the manual check panels and the bool flags control the
        /// computed error columns. InitialTestItem recomputes all of them from the item
        /// configuration, filtered by service condition.
        /// </summary>
        private Visibility _IsShowTightnessCheck;
        private Visibility _IsShowSafetyValveCheck;
        private Visibility _IsShowZeroError;
        private bool _IsShowReadingError;
        private bool _IsShowHysteresisError;
        private bool _IsShowTappedError;
        private Visibility _IsShowIndicatorSmothness;

        #endregion Fields
       
        #region Properties

        #region DataProgrames

        /// <summary>
        /// This name of the paired view is also passed to the ManageUUTInfo, ManageLabInfo and
        /// ManageStandard command constructors.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, "Title"); }
        }

        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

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

        public ObservableCollection<String> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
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


        public Visibility IsShowTightnessCheck
        {
            get { return _IsShowTightnessCheck; }
            set { SetPropertyValue(ref _IsShowTightnessCheck, value, "IsShowTightnessCheck"); }
        }

        /// <summary>
        /// Fixed display texts for the two parts of the tightness panel. InitialTestItem defaults
        /// their results, IsPassFirstItem and IsPassSecondItem, to Pass on new records.
        /// </summary>
        public string TightnessCheckMsgFirstItem
        {
            get { return "内部密封性：气体减压器的高压室和低压室之间应能密封."; }
        }

        public string TightnessCheckMsgSecondItem
        {
            get { return "外部密封性：气体减压器的高压室和低压室应对大气密封."; }
        }

        public Visibility IsShowSafetyValveCheck
        {
            get { return _IsShowSafetyValveCheck; }
            set { SetPropertyValue(ref _IsShowSafetyValveCheck, value, "IsShowSafetyValveCheck"); }
        }

        public string SafetyValveCheckMsgItem
        {
            // The two numbered rules are held in one string, split by CRLF so the view shows them
            // on separate lines.
            get { return "1.当出口压力小于或等于1.3倍额定出口压力时应能密封，乙炔气减压器在小于或等于0.15MPa出口压力时应保持密封.\r\n2.当出口压力大于1.3倍额定出口压力且小于安全阀打开压力时应能排气."; }
        }

        public Visibility IsShowZeroError
        {
            get { return _IsShowZeroError; }
            set { SetPropertyValue(ref _IsShowZeroError, value, "IsShowZeroError"); }
        }

        public string ZeroErrorMsgItem
        {
            get { return "1.带有止销的压力表,在通大气的条件下,指针应紧靠止销,\"缩格\"应不超过规定的允许误差绝对值.\r\n2.没有止销的压力表，在无压力时，指针应位于零位标志内，零位标志应不超过规定的允许误差绝对值的2倍."; }
        }

        public bool IsShowReadingError
        {
            get { return _IsShowReadingError; }
            set { SetPropertyValue(ref _IsShowReadingError, value, "IsShowReadingError"); }
        }

        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError"); }
        }

        public bool IsShowTappedError
        {
            get { return _IsShowTappedError; }
            set { SetPropertyValue(ref _IsShowTappedError, value, "IsShowTappedError"); }
        }

        public Visibility IsShowIndicatorSmothness
        {
            get { return _IsShowIndicatorSmothness; }
            set { SetPropertyValue(ref _IsShowIndicatorSmothness, value, "IsShowIndicatorSmothness"); }
        }

        public string IndicatorSmoothnessMsgItem
        {
            get { return "在测量范围内,指针偏转应平稳,无跳动或卡针现象"; }
        }

        #endregion DataProgrames

        #region Commands

        /// <summary>
        /// Commands bound from the view. The constructor wires Activate to FormLoad and the text
        /// and selection commands to the private handlers near the end. Those handlers update the
        /// UUT info and, for new records, the test data.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand AdjustTypeChangedCommand { get; private set; }

        #endregion Commands

        #endregion Properties
       
        #region Constructor
        /// <summary>
        /// Every lookup list is built before any record arrives. Both initialization paths index
        /// into or append to these lists (WorkMediumList[0], AccuracyList.Add) and never create
        /// them.
        /// </summary>
        public JJF1328_2011_JYQDataProgramViewModel()
        {
            _uiVisualizer = null;
            _View = string.Empty;
            _title = string.Empty;

            _View = "Cal2UI_PressureDataProgram_JJF1328_2011_JYQDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);

            // Units, service conditions, work media and sensor types come from static providers.
            // AccuracyList comes from the global regulator accuracy grades through
            // InitializeAccuracyList.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetPressureRegulatorData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            InitializeAccuracyList();
        }
        #endregion

        /// <summary>
        /// MEF fills this import after construction, so it is still null inside the constructor. It
        /// is read only later, when the Manage command objects are created.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        private String _View;
        private String _title;
        #region Methods

        /// <summary>
        /// 用于新建时初始化
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // From here on only CalRecord is used; the record parameter goes to the base call and
            // is not read again.
            base.InitializeCalibrationRecord(record);
           
            // A fresh PressureRegulatorInfo is put in place before the history lookup. When
            // GetLastTimeCalibrationData returns true, whatever UUTInfo holds at that point is
            // kept and the default block is skipped.
            CalRecord.UUTInfo = new PressureRegulatorInfo();

            #region 编辑数据(以上次已有的值填充)


            // The default block runs only when no earlier calibration data is found; the lookup
            // uses both the UUT type ID and the configuration ID.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                //后台创建
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.LabDevice>();

                //被检表部分
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.UUTName = String.Empty;
                CalRecord.UUTInfo.FactoryNo = String.Empty;
                // psi refers to the same object as CalRecord.UUTInfo, so every assignment through
                // it changes the record directly.
                PressureRegulatorInfo psi = CalRecord.UUTInfo as PressureRegulatorInfo;
                // The service condition is picked by matching the ID of the global default.
                // FirstOrDefault gives null when no entry matches.
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                    psi.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();                
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    // Both gauges start at the first grade, which is the first value in the global
                    // regulator accuracy list.
                    psi.Accuracy = AccuracyList[0];
                    psi.Accuracy2 = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count>0)
                {
                    psi.WorkMeidum = WorkMediumList[0];
                }
                if (PressureSensorTypeList!=null && PressureSensorTypeList.Count>0)
                {
                    psi.SensorType = PressureSensorTypeList[0];
                }
                // The default spans are 0 to 2.5 MPa for Range and 0 to 25 MPa for Range2.
                // Range2.Unit is taken from Range.Down.Unit, and both are MPa here.
                psi.Range.Down.P = 0;
                psi.Range.Down.Unit = PressureUnit.MPa;
                psi.Range.Up.P = 2.5;
                psi.Range.Up.Unit = PressureUnit.MPa;
                psi.Range.Unit = psi.Range.Down.Unit;

                psi.Range2.Down.P = 0;
                psi.Range2.Down.Unit = PressureUnit.MPa;
                psi.Range2.Up.P = 25;
                psi.Range2.Up.Unit = PressureUnit.MPa;
                psi.Range2.Unit = psi.Range.Down.Unit;

                psi.GetResolution();

                // Both gauges get the same estimated-accuracy factor. InitializeData multiplies
                // resolution by the global DefaultEstimatedAccuracy and does not read these
                // fields.
                psi.EstimatedAccuracy = GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;
                psi.EstimatedAccuracy2 = GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;

            }

            #endregion
            // Everything below runs whether or not history was found.
            PressureRegulatorInfo pInfo = CalRecord.UUTInfo as PressureRegulatorInfo;

            #region 参数对象初始化

            // Clearing the original accuracies means a new record starts with no degrade to
            // cancel. CreateByCalibrationRecord shows the cancel buttons only when these fields
            // are non-null.
            pInfo.OriginalAccuracy = null;
            pInfo.OriginalAccuracy2 = null;

            // Empty ranges are the fallback when UUTInfo is not a PressureRegulatorInfo. Set
            // points are divided only for a range that is not empty.
            PressureRange range = PressureRange.Empty;

            PressureRange range2 = PressureRange.Empty;
            if (pInfo != null)
            {
                range = pInfo.Range;
                range2 = pInfo.Range2;
            }

            // Each gauge gets one cycle, the global set-point count and symmetric division. This
            // profile is replaced again when InitializeData runs at the end of this method.
            CalRecord.TestConfiguration.Profile = new PressureRegulatorCalibrationProfile
                                     {
                                         Cycles = 1,
                                         SetPointNumber = GlobalParam.Instance.PressureRegulator.SetPointNumber,
                                         Range = range,
                                         DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                                         Cycles2 = 1,
                                         SetPointNumber2 = GlobalParam.Instance.PressureRegulator.SetPointNumber,
                                         Range2 = range2
                                     };
            // Points for Range come from AutoDivideSetPoints. Points for Range2 come from
            // AutoDivideLowPressureGaugeSetPoints, which is called through a cast to the regulator
            // profile type.
            if (!range.IsEmpty()) CalRecord.TestConfiguration.Profile.AutoDivideSetPoints();

            if (!range2.IsEmpty())
            {
                ((PressureRegulatorCalibrationProfile)CalRecord.TestConfiguration.Profile).AutoDivideLowPressureGaugeSetPoints();
            }
            #endregion

            #region TestData

            // This first AsFoundData is built from the fresh profile. It is later passed through
            // InitializeData with true, which rebuilds it from a new profile; only its DataType
            // survives that call.
            CalRecord.AsFoundData = new JJF1328_2011_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
            GlobalParam.Instance.PressureRegulator.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            #endregion

            #region   IndustryNorm 添加
            // Each configured industry norm is wrapped in a SerializableIndustryNorm. The first
            // one supplies the code and name shown on the record.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                Cal2.DomainModel.Calibration.SerializableIndustryNorm norm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(norm);
            }
            // With no norms, the code and name keep whatever values they had before.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            #endregion

            PressureRegulatorInfo pInfoView = this.CalRecord.UUTInfo as PressureRegulatorInfo;

            // AccuracyList is rebuilt here, so the accuracy objects on pInfoView stop being its
            // elements. The lines below swap them for list entries with the same FSPercent.
            InitializeAccuracyList();


            // An empty work medium falls back to the first entry of WorkMediumList, which the
            // constructor fills.
            if (String.IsNullOrEmpty(pInfoView.WorkMeidum)) pInfoView.WorkMeidum = WorkMediumList[0];
            if (pInfoView.Accuracy != null)
            {
                // Matching is by FSPercent value. With no match, FirstOrDefault leaves null, and
                // the null checks below then fall back to the first grade. For example, a saved
                // 1.6 with list {1.0, 1.6, 2.5} becomes the list's own 1.6 object.
                pInfoView.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList.Where(t => t.FSPercent == pInfoView.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (pInfoView.Accuracy2 != null)
            {
                pInfoView.Accuracy2 = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList.Where(t => t.FSPercent == pInfoView.Accuracy2.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (pInfoView.Accuracy == null)
            {
                pInfoView.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : pInfoView.Accuracy;
            }
            if (pInfoView.Accuracy2 == null)
            {
                // When the list is empty, Accuracy2 takes the high gauge's Accuracy instead of
                // keeping its own value.
                pInfoView.Accuracy2 = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : pInfoView.Accuracy;
            }
            // The service condition is reset to the global default on every new record, overriding
            // any value the history lookup supplied.
            pInfoView.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            pInfoView.GetResolution();
            // Record numbers come from SerialNumberDAO unless the user plugin provides them. A
            // null serial leaves RecordNo empty.
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID, CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);
                if (SerialNumber != null)
                    CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
            }
            CalRecord.CalibrationInfo.CertificateNo = "";

            // CalibrationDate must be set before the due date is computed below, because the
            // interval is added to it.
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            // InitializeCalibrationInterval supplies CalIntervalValue and the interval type object
            // that the due-date calculation reads, so it has to run first.
            InitializeCalibrationInterval();

            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);


            // Verification, audit and upload fields are cleared so the new record carries none of
            // that state. The verifier is the logged-in user.
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureRegulator.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;

            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;


            // The laboratory defaults to the one linked to the logged-in verifier's user ID.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // A copy of the configuration's item list becomes the record's item configuration.
            // InitialTestItem and NewCalibrationProfile read it and change its statuses.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList).CloneSerialiableObject();
            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            // This call must come after the UUT and profile setup. InitializeData rebuilds the
            // profile from the UUT info and, with true, creates the point rows and default test
            // items.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // The Manage command objects receive the finished record and the view name.
            // ManageTestDataCommand takes this view model instead.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRESSUREREGULATORCALRECORD");
        }

        /// <summary>
        /// 根据记录创建，用于修改记录时初始化
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Setting IsNew to false makes RedoInitializeTestData do nothing, and it makes
            // InitialTestItem keep stored Pass or UnPass results.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSUREREGULATORCALRECORD");
            this.CalRecord = record;

            // A record saved without a test configuration gets a minimal one that lists only this
            // record and uses a plain CalibrationProfileBase.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { this.CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // Unknow is treated as Calibration, so later code always sees a concrete business
            // type.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            #region UUT

            // The accuracy and range code below dereferences pInfo, pInfo.Accuracy and
            // pInfo.Accuracy2. The stored record must therefore hold a PressureRegulatorInfo with
            // both accuracies set.
            PressureRegulatorInfo pInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;

            #region Accuracy
            // A saved grade that is missing from the current global list is appended as an extra
            // entry, so the record can still show it. For example, list {1.0, 1.6, 2.5} with a
            // saved 4.0 becomes {1.0, 1.6, 2.5, 4.0}. If both gauges hold the same missing value,
            // it is appended twice.
            if (!GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList.Contains(pInfo.Accuracy.FSPercent))
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = pInfo.Accuracy.FSPercent;
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }

            if (!GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList.Contains(pInfo.Accuracy2.FSPercent))
            {
                PressureAccuracy accuracy2 = new PressureAccuracy();
                accuracy2.FSPercent = pInfo.Accuracy2.FSPercent;
                accuracy2.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy2);
            }
            #endregion Accuracy
            #region PressureRange

            // Unit objects are looked up from each bound's SUnit name. Each range's Unit then
            // follows its own Down unit.
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

            pInfo.Range2.Down.Unit = Unit.GetUnit(pInfo.Range2.Down.SUnit);
            pInfo.Range2.Up.Unit = Unit.GetUnit(pInfo.Range2.Up.SUnit);
            pInfo.Range2.Unit = pInfo.Range2.Down.Unit;

            #endregion

            
            // Both accuracies are rebound to AccuracyList instances by FSPercent. There is no
            // break, so a later equal value wins; a grade appended twice resolves to its last
            // copy.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pInfo.Accuracy = AccuracyList[i];
                }
                if (pInfo.Accuracy2.FSPercent == AccuracyList[i].FSPercent)
                {
                    pInfo.Accuracy2 = AccuracyList[i];
                }
            }
            // The service condition is rebound to the list instance with the same ID, and the
            // first match ends the loop.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // A condition still equal to Unknown falls back to the global default, found by ID.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            if (String.IsNullOrEmpty(pInfo.WorkMeidum)) pInfo.WorkMeidum = WorkMediumList[0];
            // A non-null original accuracy means the saved record was degraded, so the matching
            // cancel button is shown.
            if (pInfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }
            if (pInfo.OriginalAccuracy2 != null)
            {
                IsShowCancelDegrade2 = true;
            }

            #endregion

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSUREREGULATORCALRECORD");

            // Stored test data is pointed at the record's UUTInfo object. IsCalculation is set to
            // true whenever either data set exists.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // The not-pass text panel opens only when the saved record already has text in it.
            if (!String.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);


        }

        /// <summary>
        /// Runs when the view activates through ActivateCommand. It rebinds the service condition
        /// and both accuracies to instances in the lookup lists; FirstOrDefault yields null when
        /// nothing matches.
        /// </summary>
        public override void FormLoad()
        {
            PressureRegulatorInfo pInfoView = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            if (pInfoView != null)
            {
                pInfoView.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfoView.ServiceCondition.ID).FirstOrDefault();
                pInfoView.Accuracy = AccuracyList.Where(t => t.FSPercent == pInfoView.Accuracy.FSPercent).FirstOrDefault();
                pInfoView.Accuracy2 = AccuracyList.Where(t => t.FSPercent == pInfoView.Accuracy2.FSPercent).FirstOrDefault();
            }

            // Each data set that exists gets the global accuracy grades, and the HasValue flags
            // follow whether that set exists.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureRegulator.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else IsAsFoundDataHasValue = false;

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureRegulator.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else IsAsLeftDataHasValue = false;

            // InitialTestItem runs after base.FormLoad, once for each data set, and each call
            // defaults that set's results. The visibility flags come out the same from both calls
            // because they depend only on the item configuration.
            base.FormLoad();
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="isShowMessage"></param>
        public override bool Calculate(bool isShowMessage)
        {

            // The extra steps run only when the base calculation succeeds; on failure the flags
            // keep their previous values.
            var value = base.Calculate(isShowMessage);
            if (value)
            {
                // The expander opens when there is not-pass text or the user is editing it, and
                // the content panel follows the expander.
                this.IsShowNoPassExpander = !string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent) || IsEditNoPassContent;
                this.IsShowNoPassContent = this.IsShowNoPassExpander;

                // As-left data takes priority over as-found data when both exist, so the degrade
                // flags reflect that set.
                JJF1328_2011_TestData jData; 
                if (this.CalRecord.AsLeftData != null)
                {
                    jData = this.CalRecord.AsLeftData as JJF1328_2011_TestData;
                }
                else
                {
                    jData = this.CalRecord.AsFoundData as JJF1328_2011_TestData;
                }

                // Each gauge has its own flag: a failing high gauge shows Degrade and a failing
                // low gauge shows Degrade2.
                IsShowDegrade = !jData.HighTestData.GetIsDataCalcPass();

                IsShowDegrade2 = !jData.LowTestData.GetIsDataCalcPass();
            }
            return value;
        }

        #region 降级相关
        /// <summary>
        /// Tries later entries of AccuracyList for the high gauge until Calculate passes. The
        /// starting grade is saved in OriginalAccuracy so it can be restored. On each pass,
        /// Accuracy moves to entry i+1 when it equals entry i, and then the calculation reruns. For
        /// example, with {1.0, 1.6, 2.5} starting at 1.0: i=0 gives 1.6; if that still fails, i=1
        /// gives 2.5. The loop stops before the last index, so 2.5 is the last grade tried.
        /// </summary>
        public override void Degrade()
        {
            PressureRegulatorInfo pInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            pInfo.OriginalAccuracy = pInfo.Accuracy;
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pInfo.Accuracy == AccuracyList[i])
                {
                    pInfo.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                // Success means Calculate cleared IsShowDegrade. Any answer but Yes reverts
                // through CancelDegradeNotSave. Yes keeps the new grade and calls the base
                // CancelDegrade rather than this class's override, so the restore step in that
                // override does not run.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                        base.CancelDegrade();
                    }

                    return;
                }
            }

            // Reached only when no grade that was tried passed. The original grade is put back and
            // the calculation is run again.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the original grade and recalculates before the base class handles the rest of
        /// the cancel.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Must follow Degrade, which sets OriginalAccuracy. The saved grade becomes current again
        /// and the field is cleared, which hides the cancel button; then Calculate refreshes the
        /// flags.
        /// </summary>
        private void CancelDegradeNotSave()
        {

            PressureRegulatorInfo pInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            pInfo.Accuracy = pInfo.OriginalAccuracy;
            pInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// Runs the same search as Degrade for the low gauge, using Accuracy2, OriginalAccuracy2
        /// and IsShowDegrade2. The two gauges are degraded independently of each other.
        /// </summary>
        public override void Degrade2()
        {
            PressureRegulatorInfo pInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            pInfo.OriginalAccuracy2 = pInfo.Accuracy2;
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pInfo.Accuracy2 == AccuracyList[i])
                {
                    pInfo.Accuracy2 = AccuracyList[i + 1];
                }
                Calculate(false);
                if (!IsShowDegrade2)
                {
                    IsShowCancelDegrade2 = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy2)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade2 = false;
                        CancelDegradeNotSave2();
                    }
                    else
                    {
                        IsShowDegrade2 = false;
                        base.CancelDegrade2();
                    }

                    return;
                }
            }

            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave2();
        }

        /// <summary>
        /// Restores the low gauge's original grade and recalculates, then lets the base class
        /// finish the cancel.
        /// </summary>
        public override void CancelDegrade2()
        {
            CancelDegradeNotSave2();
            base.CancelDegrade2();
        }

        /// <summary>
        /// Must follow Degrade2, which sets OriginalAccuracy2. The saved grade is restored and
        /// cleared, the cancel button is hidden, and the calculation is run again.
        /// </summary>
        private void CancelDegradeNotSave2()
        {

            PressureRegulatorInfo pInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            pInfo.Accuracy2 = pInfo.OriginalAccuracy2;
            pInfo.OriginalAccuracy2 = null;
            IsShowCancelDegrade2 = false;
            Calculate(false);
        }

        #endregion 降级相关

        #region CommandMethods

        /// <summary>
        /// After the base reset, the not-pass expander is hidden and the record's mode copies the
        /// global calibration-mode setting.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// Lets the user edit a clone of the current profile through UUTCalProfileHelper; nothing
        /// changes unless IsOK is true. The result goes to both data sets, and their point rows are
        /// replaced with new ones, so readings already entered are not carried over.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (this.CalRecord.TestData == null) return;
            PressureRegulatorInfo pInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            CalibrationProfileBase profile = this.CalRecord.TestData.Profile.Clone() as PressureRegulatorCalibrationProfile;
            if (this.CalRecord.UUTInfo == null) return;
            UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true);
            if (!helper.IsOK) return;
            profile = helper.Profile;
            // The tapping setting of the edited profile decides two things. It sets the status of
            // the tapped item in the record's configuration, and the tapped-change status of both
            // gauges in each data set.
            IsShowTappedError = (helper.Profile as PressureCalibrationProfile).IsTapping;
            CalibrationItem tappedItem = this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (IsShowTappedError && tappedItem != null)
                tappedItem.SelectedStatus = CalibrationItemConfig.JoinCalibration;
            else if (tappedItem != null)
                tappedItem.SelectedStatus = CalibrationItemConfig.NeverCalibration;

            // IsCalculation is cleared here because the rows are rebuilt below.
            this.CalRecord.CalibrationInfo.IsCalculation = false;
            if (this.CalRecord.AsLeftData != null)
            {
                // Both data sets receive the same profile object. InitilizeProfile also stores
                // that object as the test configuration's profile.
                this.CalRecord.AsLeftData.Profile = profile;
                (this.CalRecord.AsLeftData as JJF1328_2011_TestData).HighTestData.TestItemOfTappedChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                (this.CalRecord.AsLeftData as JJF1328_2011_TestData).LowTestData.TestItemOfTappedChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                
                InitilizeProfile(this.CalRecord.AsLeftData);
            }
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                (this.CalRecord.AsFoundData as JJF1328_2011_TestData).HighTestData.TestItemOfTappedChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                (this.CalRecord.AsFoundData as JJF1328_2011_TestData).LowTestData.TestItemOfTappedChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                InitilizeProfile(this.CalRecord.AsFoundData);
            }
         
        }

        #endregion CommandMethods

        /// <summary>
        /// Builds a new collection with one PressureAccuracy per value in the global regulator
        /// accuracy list, in the same order and all of type VerificationLevel. The assignment goes
        /// through the property setter, so the view receives the new collection.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] dArray = GlobalParam.Instance.PressureRegulator.Accuracy.AccuracyList.ToArray<double>();
            for (int i = 0; i < dArray.Length; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = dArray[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
        }

        /// <summary>
        /// 初始化试验数据（切换量程 精度 分辨力 修改基本信息的时候会用到）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // Rebuilds CalRecord's profile from the UUT info first, so the digits and points below
            // use the current ranges. With initialAllInfo false, the data keeps its rows and only
            // digits, grades and results are refreshed. With true, a new data object replaces it
            // and its rows and items are rebuilt. Null data returns null, but the profile has
            // still been replaced.
            PressureRegulatorInfo pInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            // DataType is saved before the data may be replaced, so the new object keeps its
            // as-found or as-left type.
            TestDataType _dataType = data != null ? data.DataType : default(TestDataType);
            if (data != null)
            {
                if (initialAllInfo)
                {
                    data =
                        new JJF1328_2011_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
                            GlobalParam.Instance.PressureRegulator.Accuracy);
                }
                JJF1328_2011_TestData newData = data as JJF1328_2011_TestData;

                data.DataType = _dataType;
                // Display digits derive from resolution times the estimated-accuracy factor,
                // rounded to 7 places to drop floating noise. Each gauge uses its own
                // resolution here. The reference value always shows one digit more than the gauge.
                newData.HighTestData.UUTDecimalDigits =
                    DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution*
                                                                GlobalParam.Instance.PressureRegulator.
                                                                    DefaultEstimatedAccuracy, 7));
                newData.LowTestData.UUTDecimalDigits =
                    DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution2*
                                                                GlobalParam.Instance.PressureRegulator.
                                                                    DefaultEstimatedAccuracy, 7));
                newData.HighTestData.ReferenceDecimalDigits = newData.HighTestData.UUTDecimalDigits + 1;
                newData.LowTestData.ReferenceDecimalDigits = newData.LowTestData.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureRegulator.Accuracy;


                // The overall result and both per-gauge results are reset to InCalibration,
                // whatever they were before.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                newData.HighTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                newData.LowTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                // Rows and items are rebuilt only for a new data object. InitilizeProfile then
                // sets the UUT digits again from the bare resolution. For example, with resolution
                // 0.05 and factor 0.2, this method passes Math.Round(0.010000000000000002, 7) =
                // 0.01 to GetDataDigits, while InitilizeProfile passes 0.05.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }

            }
            return data;
        }

        /// <summary>
        /// Builds a fresh data object of the given type using the same steps as InitializeData with
        /// initialAllInfo true. It also sets data.Profile explicitly before the rows are built.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureRegulatorInfo pInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            TestDataBase data = new JJF1328_2011_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureRegulator.Accuracy);
            JJF1328_2011_TestData newData = data as JJF1328_2011_TestData;
            data.DataType = dataType;
            newData.HighTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution * GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy, 7));
            newData.LowTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution2 * GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy, 7));
            newData.HighTestData.ReferenceDecimalDigits = newData.HighTestData.UUTDecimalDigits + 1;
            newData.LowTestData.ReferenceDecimalDigits = newData.LowTestData.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            newData.HighTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            newData.LowTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// 当有些参数修改时 需要重新根据新的参数 转换数据及限制条件
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {

            // Only new records are rebuilt. For an edited record these handlers change the UUT
            // info but leave the stored test data as it is.
            if (IsNew)
            {
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
                }
                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        /// <summary>
        /// Decides which check panels show and defaults each data set's item statuses, using the
        /// record's item configuration filtered to the current service condition. When an item is
        /// configured InCalibration, its panel shows, and new records or unsettled results get a
        /// default. Manual checks default to Pass and calculated errors default to InCalibration.
        /// Otherwise the panel hides and the status is parsed from the configuration, or set to
        /// NotCalibration when the item is absent.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            PressureRegulatorInfo prInfo = CalRecord.UUTInfo as PressureRegulatorInfo;
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();

            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                // With no item configuration yet, one is built from the UUT configuration's items
                // for this service condition and stored on the record. The stored copy then holds
                // only that condition's items.
                calItems = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == prInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = calItems.CloneSerialiableObject();
            }
            else
                calItems = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == prInfo.ServiceCondition));

            JJF1328_2011_TestData data = testdata as JJF1328_2011_TestData;
            CalibrationRecordTestItemStatus StatusCalibration = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem item = null;

            //初始化这些原来在变量中定义的时候等于false的条件。
            //密封性检查：气体减压器的高压室和低压室应密封.
            item = calItems.Where(t => t.Code == "Tightness").FirstOrDefault();
            // Statuses are compared by StatusID, not by object identity.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowTightnessCheck = System.Windows.Visibility.Visible;
                // A saved Pass or UnPass is kept on edited records, while new records always
                // restart at Pass.
                if (IsNew || (data.TestItemOfTightnessCheck != CalibrationRecordTestItemStatus.Pass &&
                    data.TestItemOfTightnessCheck != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                    data.TestItemOfTightnessCheck = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowTightnessCheck = System.Windows.Visibility.Collapsed;
                // Parse converts the configured StatusID back into a status value, and an item
                // missing from the configuration counts as NotCalibration.
                data.TestItemOfTightnessCheck = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            //安全阀检查：气体减压器应做安全阀检查。
            //1.当出口压力小于或等于1.3倍额定出口压力时应能密封，乙炔气减压器在小于或等于0.15MPa出口压力时应保持密封．
            //2.当出口压力大于1.3倍额定出口压力且小于安全阀打开压力时应能排气．
            item = calItems.Where(t => t.Code == "SafetyValve").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowSafetyValveCheck = System.Windows.Visibility.Visible;
                if (IsNew || (data.TestItemOfSafetyValveCheck != CalibrationRecordTestItemStatus.Pass &&
                     data.TestItemOfSafetyValveCheck != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.IsPassSafetyValve = CalibrationRecordTestItemStatus.Pass;
                    data.TestItemOfSafetyValveCheck = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowSafetyValveCheck = System.Windows.Visibility.Collapsed;
                data.TestItemOfSafetyValveCheck = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            //缩格误差：1.带有止销的压力表,在通大气的条件下,指针应紧靠止销,"缩格"应不超过规定的允许误差绝对值.
            //2.没有止销的压力表，在无压力时，指针应位于零位标志内，零位标志应不超过规定的允许误差绝对值的2倍．
            item = calItems.Where(t => t.Code == "ZeroError").FirstOrDefault();
            // Zero error, smoothness, tapped changes and hysteresis are stored per gauge: on
            // HighTestData here and on LowTestData in the next region.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowZeroError = System.Windows.Visibility.Visible;
                if (IsNew || (data.HighTestData.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.Pass &&
                     data.HighTestData.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.HighTestData.IsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                    data.HighTestData.TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowZeroError = System.Windows.Visibility.Collapsed;
                data.HighTestData.TestItemOfIsPassZeroError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            //指针平稳性： 在测量范围内,指针偏转应平稳,无跳动或卡针现象
            item = calItems.Where(t => t.Code == "IndicatorSmothness").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowIndicatorSmothness = System.Windows.Visibility.Visible;
                if (IsNew || (data.HighTestData.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.Pass &&
                                   data.HighTestData.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.HighTestData.IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;
                    data.HighTestData.TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowIndicatorSmothness = System.Windows.Visibility.Collapsed;
                data.HighTestData.TestItemOfIndicatorSmothness = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            #region 高压压力表

            //示值误差
            data.HighTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            // Reading error has no configuration switch. Both gauges always set it to
            // InCalibration and always show it.
            IsShowReadingError = true;

            //管道容积变化 这里采用的压力表方法应该为图解法 用软件去计算
            item = calItems.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            // Tapped changes and hysteresis default to InCalibration, unlike the manual checks
            // above, which default to Pass.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowTappedError = true;
                if (IsNew || (data.HighTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass &&
                                   data.HighTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.HighTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowTappedError = false;
                data.HighTestData.TestItemOfTappedChanges = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }



            //回程误差
            item = calItems.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowHysteresisError = true;
                if (IsNew || (data.HighTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass &&
                                   data.HighTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.HighTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowHysteresisError = false;
                data.HighTestData.TestItemOfHysteresisError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            #endregion

            #region 低压压力表
            // The low-gauge block looks up the same item codes, so the shared visibility flags are
            // set again to the same values. Only the LowTestData statuses differ.
            item = calItems.Where(t => t.Code == "ZeroError").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowZeroError = System.Windows.Visibility.Visible;
                if (IsNew || (data.LowTestData.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.Pass &&
                     data.LowTestData.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.LowTestData.IsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                    data.LowTestData.TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowZeroError = System.Windows.Visibility.Collapsed;
                data.LowTestData.TestItemOfIsPassZeroError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            //指针平稳性： 在测量范围内,指针偏转应平稳,无跳动或卡针现象
            item = calItems.Where(t => t.Code == "IndicatorSmothness").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowIndicatorSmothness = System.Windows.Visibility.Visible;
                if (IsNew || (data.LowTestData.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.Pass &&
                                   data.LowTestData.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.LowTestData.IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;
                    data.LowTestData.TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowIndicatorSmothness = System.Windows.Visibility.Collapsed;
                data.LowTestData.TestItemOfIndicatorSmothness = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            //示值误差
            data.LowTestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsShowReadingError = true;

            //管道容积变化 这里采用的压力表方法应该为图解法 用软件去计算
            item = calItems.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowTappedError = true;
                if (IsNew || (data.LowTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass &&
                                   data.LowTestData.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.LowTestData.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowTappedError = false;
                data.LowTestData.TestItemOfTappedChanges = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            //回程误差
            item = calItems.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowHysteresisError = true;
                if (IsNew || (data.LowTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass &&
                                   data.LowTestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)) //所有的判断条件
                {
                    data.LowTestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowHysteresisError = false;
                data.LowTestData.TestItemOfHysteresisError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            #endregion
        }

        /// <summary>
        /// Starts from the base result and only ever sets it to false, so all messages are
        /// collected in one pass rather than stopping at the first. A UUT info that is not a
        /// PressureRegulatorInfo returns false at once.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool bRet = true;

            bRet = base.ValidBaseInfo(ref errorMessage);

            PressureRegulatorInfo pInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            if (pInfo == null)
            {
                errorMessage += string.Concat(LanguageHelper.Instance.GetString("LANG_UUT_GAUGE"), LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY"), "！\r\n");
                return false;
            }
            if (String.IsNullOrEmpty(pInfo.UUTName))
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }

            if (String.IsNullOrEmpty(pInfo.InnerModule1SN))
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO_HIGH") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }
            // A range fails when a bound is NaN, the unit is missing, or Down is not below Up
            // while at least one bound is positive. For example, 0–2.5 passes, 0–0 passes, and
            // 2.5–1.0 fails.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Unit == null || ((pInfo.Range.Down.P > 0 || pInfo.Range.Up.P > 0) && pInfo.Range.Down.P >= pInfo.Range.Up.P))
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }

            // The resolution must be a positive number; NaN, zero or a negative value is reported
            // as a missing division.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }

            // The low-gauge checks mirror the high-gauge ones, using InnerModule2SN, Accuracy2,
            // Range2 and Resolution2.
            if (String.IsNullOrEmpty(pInfo.InnerModule2SN))
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO_LOW") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }
            if (!pInfo.Accuracy2.IsValidAccuracy())
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }
            if (double.IsNaN(pInfo.Range2.Down.P) || double.IsNaN(pInfo.Range2.Up.P) || pInfo.Range2.Unit == null || ((pInfo.Range2.Down.P > 0 || pInfo.Range2.Up.P > 0) && pInfo.Range2.Down.P >= pInfo.Range2.Up.P))
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }

            if (double.IsNaN(pInfo.Resolution2) || pInfo.Resolution2 <= 0)
            {
                bRet = false;
                errorMessage += (LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n");
            }

            return bRet;
        }

        #region 初始化Profile

        /// <summary>
        /// 初始化profile 所有数值都从全局变量中去
        /// </summary>
        /// <param name="pInfo"></param>
        private PressureRegulatorCalibrationProfile InitializeProfile(PressureRegulatorInfo pInfo)
        {
            // Reuses the test data's regulator profile when there is one, changing its ranges in
            // place and dividing the points again, so its cycles and set-point counts persist.
            // Otherwise it builds a new profile from global defaults: symmetric division, tapping
            // on, and three negative points for each gauge.
            PressureRegulatorInfo info = pInfo;
            PressureRegulatorCalibrationProfile profile = new PressureRegulatorCalibrationProfile() { IsTapping = true };
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureRegulatorCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as PressureRegulatorCalibrationProfile;
                profile.Range = info.Range;
                profile.Range2 = info.Range2;

                profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
                profile.AutoDivideLowPressureGaugeSetPoints(CalRecord.UUTConfiguration);
            }
            else
            {
                profile.Range = info.Range;
                profile.Range2 = info.Range2;
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.PressureRegulator.SetPointNumber;
                profile.SetPointNumber2 = GlobalParam.Instance.PressureRegulator.SetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.NegativeSetPointNumber2 = 3;
                profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
                profile.AutoDivideLowPressureGaugeSetPoints(CalRecord.UUTConfiguration);
            }
            return profile;
        }

        /// <summary>
        /// Replaces both gauges' point rows. For each profile point it creates one result and one
        /// data row per cycle, numbering both from 1; for example, 5 points and 1 cycle give 5
        /// results and 5 rows. The high gauge uses Points and Cycles, the low gauge Points2 and
        /// Cycles2.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            JJF1328_2011_TestData testData = data as JJF1328_2011_TestData;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.HighTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.LowTestData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            PressureRegulatorInfo pInfo = testData.UUTInfo as PressureRegulatorInfo;


            testData.HighTestData.SetPointResult = new ObservableCollection<PressureRegulatorSetPointFinalResult>();
            testData.HighTestData.PressureData = new ObservableCollection<RoundTripPressureRegulatorSetPointData>();
            // The UUT digits here come from the resolution alone, replacing any value
            // InitializeData derived with the estimated-accuracy factor.
            testData.HighTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            testData.HighTestData.ReferenceDecimalDigits = testData.HighTestData.UUTDecimalDigits + 1;


            for (int i = 0; i < data.Profile.Points.Count; i++)
            {
                PressureRegulatorSetPointFinalResult result = new PressureRegulatorSetPointFinalResult(testData.HighTestData);
                // Each cycle's row is added both to its point's result and to the flat
                // PressureData list that the grouped view is built on.
                for (int j = 0; j < data.Profile.Cycles; j++)
                {

                    RoundTripPressureRegulatorSetPointData setpoint = new RoundTripPressureRegulatorSetPointData();
                    setpoint.TestData = testData.HighTestData;
                    setpoint.CycleIndex = j;
                    setpoint.SequenceNumber = i + 1;
                    setpoint.SetPoint = data.Profile.Points[i].SetPoint;
                    setpoint.CalibrationPoint = data.Profile.Points[i];
                    result.SetPointDataList.Add(setpoint);
                    testData.HighTestData.PressureData.Add(setpoint);
                }
                result.SequenceNumber = i + 1;
                result.SetPoint = data.Profile.Points[i].SetPoint;
                result.CalibrationPoint = data.Profile.Points[i];
                // BindingSetPoint holds the set point rounded to the reference digits, one more
                // than the gauge's digits.
                result.CalibrationPoint.BindingSetPoint = DecimalDigitsRound.Round((data.Profile.Points[i].SetPoint), testData.HighTestData.ReferenceDecimalDigits);
                testData.HighTestData.SetPointResult.Add(result);
            }

            testData.LowTestData.SetPointResult = new ObservableCollection<PressureRegulatorSetPointFinalResult>();
            testData.LowTestData.PressureData = new ObservableCollection<RoundTripPressureRegulatorSetPointData>();
            testData.LowTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution2);
            testData.LowTestData.ReferenceDecimalDigits = testData.LowTestData.UUTDecimalDigits + 1;
            // Low-gauge points exist only on the regulator profile type, so data.Profile must be a
            // PressureRegulatorCalibrationProfile.
            PressureRegulatorCalibrationProfile tData = data.Profile as PressureRegulatorCalibrationProfile;
            for (int i = 0; i < tData.Points2.Count; i++)
            {
                PressureRegulatorSetPointFinalResult result = new PressureRegulatorSetPointFinalResult(testData.LowTestData);
                for (int j = 0; j < tData.Cycles2; j++)
                {

                    RoundTripPressureRegulatorSetPointData setpoint = new RoundTripPressureRegulatorSetPointData();
                    setpoint.TestData = testData.LowTestData;
                    setpoint.CycleIndex = j;
                    setpoint.SequenceNumber = i + 1;
                    setpoint.SetPoint = tData.Points2[i].SetPoint;
                    setpoint.CalibrationPoint = tData.Points2[i];
                    result.SetPointDataList.Add(setpoint);
                    testData.LowTestData.PressureData.Add(setpoint);
                }
                result.SequenceNumber = i + 1;
                result.SetPoint = tData.Points2[i].SetPoint;
                result.CalibrationPoint = tData.Points2[i];
                result.CalibrationPoint.BindingSetPoint = DecimalDigitsRound.Round((tData.Points2[i].SetPoint), testData.LowTestData.ReferenceDecimalDigits);
                testData.LowTestData.SetPointResult.Add(result);
            }

            SequencingService.SetCollectionSequence<PressureRegulatorSetPointFinalResult>(testData.HighTestData.SetPointResult);
            SequencingService.SetCollectionSequence<PressureRegulatorSetPointFinalResult>(testData.LowTestData.SetPointResult);
            // The test configuration now refers to the same profile object as this data set.
            CalRecord.TestConfiguration.Profile = data.Profile;

            // The grouped views are rebuilt because PressureData was replaced by new collections
            // above, and a view wraps the collection it was created with.
            InitialBindingPressureData(testData);

            IsShowNoPassExpander = false;
        }



        #endregion


        /// <summary>
        /// Derives default resolutions for both gauges from each span and grade, but only while
        /// neither degrade flag is shown. It returns early unless Range is set and has a positive
        /// upper bound. The span is |Up − Down|, so 0 to 2.5 gives 2.5. A NaN result leaves the
        /// resolution unchanged, and a grade of 0 or NaN skips that gauge.
        /// </summary>
        public void RangeHighChange()
        {
            #region 根据精度自动换算分辨力
            PressureRegulatorInfo PInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;

            if (PInfo.Range == null || PInfo.Range.IsEmpty() || PInfo.Range.Up.P <= 0) return;
            if (PInfo.Range == null || PInfo.Range.IsEmpty() || PInfo.Range.Up.P <= 0) return;
            if (!this.IsShowDegrade && !this.IsShowDegrade2)
            {
                if (PInfo.Accuracy != null && !Double.IsNaN(PInfo.Accuracy.FSPercent) && PInfo.Accuracy.FSPercent != 0)
                {
                    double res = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(PInfo.Range.Up.P - PInfo.Range.Down.P), PInfo.Accuracy.FSPercent);
                    if (!double.IsNaN(res)) PInfo.Resolution = res;
                }

                if (PInfo.Accuracy2 != null && !Double.IsNaN(PInfo.Accuracy2.FSPercent) && PInfo.Accuracy2.FSPercent != 0)
                {
                    double res = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(PInfo.Range2.Up.P - PInfo.Range2.Down.P), PInfo.Accuracy2.FSPercent);
                    if (!double.IsNaN(res)) PInfo.Resolution2 = res;
                }
            }
            #endregion
        }


        /// <summary>
        /// 初始化点数 用于界面数据的Binding
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Wraps each gauge's PressureData in a ListCollectionView grouped by the rows'
            // CycleNumber property, then rounds the rows' calibration points through the profile.
            // This must be redone whenever PressureData is replaced.
            if (testData == null) return;
            JJF1328_2011_TestData data = testData as JJF1328_2011_TestData;

            if (data != null && data.HighTestData.PressureData != null)
            {
                data.HighTestData.GroupedTestDataList = new ListCollectionView(data.HighTestData.PressureData);
                data.HighTestData.GroupedTestDataList.GroupDescriptions.Clear();
                data.HighTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }
            // RoundSetPoint runs once per gauge on the calibration points taken from that gauge's
            // rows.
            testData.Profile.RoundSetPoint(data.HighTestData.PressureData.Select(t => t.CalibrationPoint));

            if (data != null && data.LowTestData.PressureData != null)
            {
                data.LowTestData.GroupedTestDataList = new ListCollectionView(data.LowTestData.PressureData);
                data.LowTestData.GroupedTestDataList.GroupDescriptions.Clear();
                data.LowTestData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }
            testData.Profile.RoundSetPoint(data.LowTestData.PressureData.Select(t => t.CalibrationPoint));
        }

        /// <summary>
        /// Resets the estimated-accuracy factor, then refreshes digits and results with
        /// initialAllInfo false, so existing data objects and rows are kept.
        /// </summary>
        private void ResolutionTextChanged()
        {
            PressureRegulatorInfo PInfo = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            if (PInfo == null) return;
            PInfo.EstimatedAccuracy = GlobalParam.Instance.PressureRegulator.DefaultEstimatedAccuracy;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Item setup is run again because the item list is filtered by service condition; as-left
        /// data goes first, then as-found.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsLeftData);
            InitialTestItem(this.CalRecord.AsFoundData);
        }

        private void RangeTextChanged()
        {
            // Default resolutions are derived from the new span first, then points are rebuilt.
            RangeHighChange();

            // Passing true rebuilds the data objects and their rows, because the new span changes
            // the set points that InitializeProfile divides.
            RedoInitializeTestData(true);
        }


        /// <summary>
        /// Only the Range unit is refreshed from its Down unit name; Range2 and the test data are
        /// left untouched here.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureRegulatorInfo info = this.CalRecord.UUTInfo as PressureRegulatorInfo;
            info.Range.Unit = Unit.GetUnit(info.Range.Down.SUnit);
            info.Resolution = info.Resolution;
        }
        /// <summary>
        /// A new grade first changes the default resolutions, then digits and results are refreshed
        /// while the existing rows are kept.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RangeHighChange();
            RedoInitializeTestData(false);
        }

        #endregion

    }
}
