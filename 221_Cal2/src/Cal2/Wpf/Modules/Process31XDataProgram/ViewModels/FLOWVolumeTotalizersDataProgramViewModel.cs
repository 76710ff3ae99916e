/*
 * Drives a data-entry screen for calibration records of flow volume totalizer devices. It is
 * exported for composition and is reached through View and the bound commands. A new record goes
 * through InitializeCalibrationRecord, which builds the UUT info, test configuration, calibration
 * info and as-found test data. A saved record goes through CreateByCalibrationRecord, which
 * repairs missing parts and rebinds selections. Both must set CalRecord before FormLoad or any
 * selection-change command runs, because those read CalRecord directly. Selection changes funnel
 * into RedoInitializeTestData or InitialTestItem, which rebuild the test data through
 * InitializeData, InitializeProfile, InitilizeProfile and the test data's own item setup.
 */
namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

    using Cal2.DataAccess;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Process;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Windows.Interfaces;
    using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.ModuleBase.Configuration;

    /// <summary>
    /// A View Model Implement for FLOW Volume Totalizers Data Program.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_FLOWVolumeTotalizersVM")]
    public class FLOWVolumeTotalizersDataProgramViewModel : DataProgramViewModelBase {
        #region Field

        /// <summary>
        /// Name of the view this model drives. It is set once in the constructor and is passed to
        /// each dialog command object when a record is set up.
        /// </summary>
        string _View;
        private string _Title;

        /// <summary>
        /// These four command objects are built around the current CalRecord, so both record setup
        /// methods recreate them after CalRecord is assigned.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// Reference set of service conditions. Service conditions on UUT info are swapped for the
        /// entry here with the same ID, so selections point at list instances.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Resolution choices shown to the user. InitializeCalibrationRecord falls back to the
        /// first entry when the UUT's resolution is not among them.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// Output choices. UUT output selections are replaced by the entry with the same ID, or by
        /// the first entry when none is selected.
        /// </summary>
        private ObservableCollection<ItemClass> _OutputList;

        /// <summary>
        /// Filled by MEF composition after construction, which replaces the null the constructor
        /// assigns. It is handed to the UUT, lab and standard command objects.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        /// <summary>
        /// Starts true in the constructor and is only exposed through IsShowCycle1Data in this
        /// class.
        /// </summary>
        private bool _IsShowCycle1Data;

        #endregion Field

        #region Public Properties
        /// <summary>
        /// Gets View.
        /// </summary>
        public override string View {
            get { return _View; }
        }

        public string Title {
            get {
                return _Title;
            }
            set {
                this.SetPropertyValue(ref _Title, value, "Title");
            }
        }

        /// <summary>
        /// Reads CalRecord.UUTConfiguration, so it can only be evaluated after a record setup
        /// method has assigned CalRecord.
        /// </summary>
        public override bool IsJJGStandardType {
            get
            {
                return this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG;
            } 
        }

        /// <summary>
        /// Each command property raises change notification, so the view picks up the new command
        /// objects created when a record is set up or edited.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand {
            get {
                return _ManageUUTInfoCommand;
            }
            set {
                SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }

        public ManageStandardCommandTM ManageStandardCommand {
            get {
                return _ManageStandardCommand;
            }
            set {
                SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand");
            }
        }

        public ManageLabInfoCommandTM ManageLabInfoCommand {
            get {
                return _ManageLabInfoCommand;
            }
            set {
                SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        public ManageTestDataCommandTM ManageTestDataCommand {
            get {
                return _ManageTestDataCommand;
            }
            set {
                SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }
		
		/// <summary>
		/// Assigned in the constructor and read by InitializeUUTBaseInfo, CreateByCalibrationRecord
		/// and FormLoad to find service conditions by ID.
		/// </summary>
		public List<ServiceConditionType> ServiceConditionList {
            get {
                return _ServiceConditionList;
            }
            set {
                SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList");
            }
        }

        public ObservableCollection<double> ResolutionList {
            get {
                return _ResolutionList;
            }
            set {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        /// <summary>
        /// Unlike the other properties, this one names itself with an expression rather than a
        /// string when raising change notification.
        /// </summary>
        public ObservableCollection<ItemClass> OutputList {
            get {
                return _OutputList;
            }
            set {
                SetPropertyValue(ref _OutputList, value, () => this.OutputList);
            }
        }

        public bool IsShowCycle1Data {
            get {
                return this._IsShowCycle1Data;
            }
            set {
                this.SetPropertyValue(ref this._IsShowCycle1Data, value, "IsShowCycle1Data");
            }
        }
        #endregion Public Properties

        #region Commands

        /// <summary>
        /// Bound to FormLoad, so activating the view refreshes selections and test items for the
        /// current record.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        #endregion Commands

        #region Constructor

        /// <summary>
        /// All lookup lists are filled here, before either record setup method runs, because both
        /// methods match UUT values against them.
        /// </summary>
        public FLOWVolumeTotalizersDataProgramViewModel() {
            this._uiVisualizer = null;
            _IsShowCycle1Data = true;
            this._View = "Cal2UI_PressureDataProgram_FLOWVolumeTotalizers_DataProgramView";
            this.ActivateCommand = new DelegateCommand(this.FormLoad);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(this.ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(this.RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand(this.RangeUnitSelectionChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand(this.AccuracySelectionChanged);
            this.ResolutionSelectionChangedCommand = new DelegateCommand(this.ResolutionSelectionChanged);
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Powers of ten from 1 down to 0.00001. The first entry, 1, is the fallback resolution
            // for a new record.
            this.ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // The shared output item source is copied into a new observable collection, so this
            // instance gets its own collection to bind to.
            this.OutputList = new ObservableCollection<ItemClass>(ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM.ToList());
        }
        #endregion Constructor

        /// <summary>
        /// Builds a new record for entry. It first tries to reuse the latest saved calibration of
        /// the same UUT type and configuration, and otherwise starts from defaults. It then
        /// assembles the record's parts and leaves only as-found data in place. The order matters:
        /// CalRecord and its TestConfiguration must be assigned before InitializeData runs, because
        /// InitializeData reads both.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record) {
            UUTConfiguration uutConfiguration = record.UUTConfiguration;
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            UUTBaseInfo uutInfo = new FLOWVolumeTotalizersGaugeInfo();
            CalibrationProfileBase calibrationProfile = new CalibrationProfileBase();
            bool isExistLast = false;

            CalibrationRecord cal = null;
            try {
                // A failed lookup is passed to the exception handler and leaves cal null, so the
                // code continues on the default path instead of aborting.
                cal = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutConfiguration.UUTTypeID, uutConfiguration.ID);
            }
            catch (System.Exception exception) {
                ExceptionHelper.HandleException(exception, false);
            }

            if (cal != null) {
                uutInfo = cal.UUTInfo;
                // The UUT type is replaced by the instance the helper returns for the same ID.
                uutInfo.UUTType = UUTTypeHelper.GetUUTType(cal.UUTInfo.UUTType.UUTTypeID);
                calibrationProfile = cal.TestData.Profile;
                // The reused profile belongs to a past calibration, so its verifier and date are
                // overwritten with the current user and the current time.
                calibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                calibrationProfile.CalibrationDate = DateTime.Now;
                calibrationInfo.CalibrationDeviceList = cal.CalibrationInfo.CalibrationDeviceList;
                isExistLast = true;
            }
            else {
                // On this path uutInfo is the freshly created gauge info from the top of the
                // method, so this cast yields a non-null object.
                FLOWVolumeTotalizersGaugeInfo flowVolumeTotalGaugeInfo = uutInfo as FLOWVolumeTotalizersGaugeInfo;
                // An existing output selection is replaced by the list entry with the same ID,
                // which is null if no ID matches. Without a selection, the first list entry is
                // used.
                if (flowVolumeTotalGaugeInfo.OutputSeletedItem != null)
                    flowVolumeTotalGaugeInfo.OutputSeletedItem = OutputList.Where(t => t.ID == flowVolumeTotalGaugeInfo.OutputSeletedItem.ID).FirstOrDefault();
                else
                    flowVolumeTotalGaugeInfo.OutputSeletedItem = OutputList.FirstOrDefault();

                // List membership uses exact double equality. For example, 0.01 is kept as the
                // matching list value, while 0.5 is not in the list and becomes 1.
                if (ResolutionList.Contains(flowVolumeTotalGaugeInfo.Resolution))
                    flowVolumeTotalGaugeInfo.Resolution = ResolutionList.Where(t => t == flowVolumeTotalGaugeInfo.Resolution).FirstOrDefault();
                else
                    flowVolumeTotalGaugeInfo.Resolution = ResolutionList.FirstOrDefault();

                // The default profile has three set points at the device's pulse value; see
                // InitializeProfile.
                calibrationProfile = this.InitializeProfile(flowVolumeTotalGaugeInfo);
            }

            // UUT info is finished first, because the test configuration and the calibration info
            // are both built from it.
            uutInfo = InitializeUUTBaseInfo(uutInfo, uutConfiguration, isExistLast);
            testProgramConfiguration = InitializeTestProgramConfiguration(testProgramConfiguration, record, uutConfiguration, uutInfo, calibrationProfile);
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutConfiguration, uutInfo);
            // CalRecord must be assigned before InitializeData below, which reads
            // CalRecord.UUTInfo and CalRecord.TestConfiguration.
            this.CalRecord = record;

            //Added for JJG
            this.CalRecord.JJGCalibrationMode = true;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;
            this.CalRecord.TestConfiguration = new TestProgramConfiguration();
            this.CalRecord.TestConfiguration = testProgramConfiguration;
            this.CalRecord.UUTInfo = new UUTBaseInfo();
            this.CalRecord.UUTInfo = uutInfo;
            // The commands are constructed only after UUT info, test configuration and calibration
            // info are on the record, so they start from a complete record.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // InitializeData with initialAllInfo true replaces this object with a new one built
            // from the global accuracy setting, carrying over only its DataType.
            CalRecord.AsFoundData = new Process_FLOW_VolumeTotalizers_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, 
            new AccuracyGradesSetting());
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            CalRecord.AsLeftData = new Process_FLOW_VolumeTotalizers_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
            new AccuracyGradesSetting());
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);
            // Both data sets are marked as combined as-found and as-left data before the as-left
            // set is dropped below.
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            ((Process_FLOW_VolumeTotalizers_TestData)CalRecord.AsFoundData).IsAllValueCalculatedValid = ((Process_FLOW_VolumeTotalizers_TestData)(CalRecord.AsFoundData)).IsAllValueCalculatedValid = false;
            // A new record keeps only as-found data, so FormLoad reports IsAsLeftDataHasValue as
            // false for it.
            CalRecord.AsLeftData = null;

            // When a previous record was reused, the record's TestData profile is aligned with the
            // configuration profile, provided TestData exists.
            if (isExistLast) {
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWFLOWVolumeTotalizersCALRECORD");
        }

        #region Initialize Record Info
        /// <summary>
        /// Uses the passed object, or a new one if null, and fills it for a new calibration. It
        /// rebuilds industry norms from the configuration, sets record and certificate numbers,
        /// interval, dates, environment data, certificate wording, verifier and default lab, and
        /// clears audit and upload state.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo) {
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            if (x != null) {
                calibrationInfo = x;
            }
            // The norm list is always rebuilt from the configuration, so norms carried in on x are
            // discarded.
            calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null) {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++) {
                    // Each configured norm is wrapped in its serializable form before being stored
                    // on the calibration info.
                    SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calibrationInfo.IndustryNormList.Add(industryNorm);
                }
            }
            // With no norms, the code and name fields keep whatever values x already held.
            if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0) {
                calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
                calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
            }
            SetRecordNo(calibrationInfo, uutBaseInfo);
            calibrationInfo.CertificateNo = "";
            // This call must come before the due date, because the next lines read
            // CalIntervalValue.Value, and reading Value on an empty nullable throws.
            base.InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);
            calibrationInfo.CalibrationDate = DateTime.Now;
            calibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is derived from today's calibration date plus the interval value and
            // its date-type unit.
            calibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value, calibrationInfo.CalIntervalDateTypeObject);
            calibrationInfo.VerificationDate = null;
            calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            // The environment fields are filled in place on the calibration info by the data
            // access layer.
            GlobalDAO.GetEnvironmentInfo(calibrationInfo);
            calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calibrationInfo.Auditor = null;
            calibrationInfo.AuditStatus = null;
            calibrationInfo.UploadStatus = null;
            calibrationInfo.UploadDate = null;
            // The lab defaults to the one registered for the logged-in user's ID.
            calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            calibrationInfo.BusinessType = BusinessType.Calibration;
            return calibrationInfo;
        }

        /// <summary>
        /// Uses the passed object, or a new one if null. It attaches the profile, or an empty
        /// profile if null, and makes the record and the UUT info the only entries of their
        /// collections. The UUT type is overwritten only when the configuration provides a current
        /// type.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile) {
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            if (x != null) {
                testProgramConfiguration = x;
            }
            testProgramConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null) {
                testProgramConfiguration.Profile = profile;
            }
            testProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { calibrationRecord };
            testProgramConfiguration.Configuration = uutConfiguration;
            if (uutConfiguration.CurrentUUTType != null) {
                testProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            // Marks the test program as opened from the data center.
            testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            testProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo> { uutBaseInfo };
            return testProgramConfiguration;
        }

        /// <summary>
        /// Without a previous record, it replaces the incoming info with a new gauge info that has
        /// the current UUT type, a fixed sub-type, an empty name and factory number, and a service
        /// condition looked up by the default's ID. Both paths end by assigning the global default
        /// service condition object itself. On a reused record this replaces the previous condition
        /// too.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast) {
            UUTBaseInfo uutBaseInfo = new UUTBaseInfo();
            if (x != null) {
                uutBaseInfo = x;
            }
            if (!IsExistLast) {
                uutBaseInfo = new FLOWVolumeTotalizersGaugeInfo();
                uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                // The sub-type is fetched through the helper by a fixed ID rather than taken from
                // the configuration.
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                uutBaseInfo.UUTName = string.Empty;
                uutBaseInfo.FactoryNo = string.Empty;
                FLOWVolumeTotalizersGaugeInfo uutInfo = uutBaseInfo as FLOWVolumeTotalizersGaugeInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0) {
                    uutInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
            }
            // When a previous record was found, this cast relies on that record's UUT info being
            // gauge info.
            FLOWVolumeTotalizersGaugeInfo uutInfo1 = uutBaseInfo as FLOWVolumeTotalizersGaugeInfo;
            uutInfo1.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return uutBaseInfo;
        }
        #endregion

        #region 节点实现 View Load/Save/Font/ ViewModel Edit/New/Load/Save
        
        /// <summary>
        /// Prepares a saved record for editing. It supplies a minimal test configuration when none
        /// was stored and turns an Unknow business type into Verification. It also defaults the
        /// norm code and name from the first norm, rebinds the service condition, and reattaches
        /// the UUT info to each present data set. Finally it recreates the dialog commands around
        /// the record.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record) {
            UUTBaseInfo pti;
            CalRecord = record;
            IsNew = false;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITFLOWVOLUMETOTALIZERSCALRECORD");

            if (CalRecord.TestConfiguration == null) {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>{CalRecord};
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0) {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
			
            // A record whose UUT info is not gauge info yields null here.
            pti = CalRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            // The stored condition is swapped for the list entry with the same ID, so the view's
            // selection matches by reference.
            for (int i = 0; i < ServiceConditionList.Count; i++) {
                if (pti.ServiceCondition.ID == ServiceConditionList[i].ID) {
                    pti.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // If the condition is still Unknown, the entry with the default's ID is chosen. That
            // lookup gives null when no entry has that ID.
            if (pti.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
       
            // IsCalculation is set to true when either data set is present. If neither is present,
            // the stored flag is left unchanged.
            if (CalRecord.AsFoundData != null) {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (CalRecord.AsLeftData != null) {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Runs on view activation. It sets the data presence flags, rebinds the service condition
        /// and output selections to list instances, runs the base load, and then rebuilds test
        /// items for both data sets. InitialTestItem ignores a null data set.
        /// </summary>
        public override void FormLoad() {
            FLOWVolumeTotalizersGaugeInfo pti = this.CalRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;

            if (CalRecord.AsFoundData != null)
                IsAsFoundDataHasValue = true;
            else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
                IsAsLeftDataHasValue = true;
            else
                IsAsLeftDataHasValue = false;
    
            if (pti != null) {
                // If no list entry has the stored ID, the service condition becomes null.
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                if (pti.OutputSeletedItem != null)
                    pti.OutputSeletedItem = OutputList.Where(t => t.ID == pti.OutputSeletedItem.ID).FirstOrDefault();
                else
                    pti.OutputSeletedItem = OutputList.FirstOrDefault();
            }
            // Rebinding is finished before base.FormLoad, and test items are built only after it.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        #region Calculate
        /// <summary>
        /// Runs the base calculation and, only on success, checks the latest data set: as-left if
        /// present, otherwise as-found. For example, if as-left data exists and fails its pass
        /// check, IsShowDegrade becomes true even when the as-found data passed.
        /// </summary>
        public override bool Calculate(bool isShowMessage) {
            bool isSuccess = base.Calculate(isShowMessage);
            if (isSuccess) {
                Process_FLOW_VolumeTotalizers_TestData asLastTd;
                if (CalRecord.AsLeftData != null)
                    asLastTd = CalRecord.AsLeftData as Process_FLOW_VolumeTotalizers_TestData;
                else
                    asLastTd = CalRecord.AsFoundData as Process_FLOW_VolumeTotalizers_TestData;

                IsShowDegrade = !asLastTd.GetIsDataCalcPass();
            }
            return isSuccess;
        }
        #endregion

        #region Profile
        /// <summary>
        /// Lets the user edit a copy of the current profile in a dialog. It returns without changes
        /// when TestData or UUT info is missing or the dialog is cancelled. Otherwise it clears
        /// IsCalculation and applies the new profile to each present data set through
        /// InitilizeProfile.
        /// </summary>
        public override void NewCalibrationProfile() {
            CalibrationProfileBase newProfile;
            UUT testingUUT;
            if (CalRecord.TestData == null)
                return;
            // The clone is taken with an as-cast, so a profile of another type produces null.
            newProfile = CalRecord.TestData.Profile.Clone() as FLOWVolumeTotalizersCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            testingUUT = CalRecord.UUTInfo.ConvertToUUT();
            bool showRangeDoubt = true;
            if (CalRecord.CalibrationInfo != null) {
                // Once a result of Pass or UnPass exists, the dialog is opened without range
                // doubt.
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    showRangeDoubt = false;
            }
            UUTCalProfileHelper cal = new UUTCalProfileHelper(testingUUT, newProfile, true, showRangeDoubt, this.MyViewWindow,"");
            if (!cal.IsOK)
                return;
            newProfile = cal.Profile;
            // New profile equals new gauge configuration, so re-calculate will all.
            CalRecord.CalibrationInfo.IsCalculation = false;
            if (CalRecord.AsLeftData != null) {
                CalRecord.AsLeftData.Profile = newProfile;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null) {
                CalRecord.AsFoundData.Profile = newProfile;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }
        #endregion

        #region InitializeData(TestData)
        /// <summary>
        /// Recomputes the configuration profile from the UUT info on every call, even when data is
        /// null. With initialAllInfo true, data is replaced by a new flow totalizer object that
        /// keeps the old DataType, and its profile and test items are rebuilt. With false, the
        /// existing object only gets refreshed digits, accuracy grades and result.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo) {
            FLOWVolumeTotalizersGaugeInfo uutInfo = CalRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            CalRecord.TestConfiguration.Profile = this.InitializeProfile(uutInfo);
            if (data != null) {
                TestDataType testDataType = data.DataType;
                if (initialAllInfo) {
                    data = new Process_FLOW_VolumeTotalizers_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = testDataType;
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                // Reference values carry one more decimal digit than the UUT. For example, 2 UUT
                // digits give 3 reference digits.
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // Reinitialized data starts in the InCalibration state, whatever result it held
                // before.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo) {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Always creates a new flow totalizer data set of the requested type. Unlike
        /// InitializeData, it does not derive UUTDecimalDigits from the resolution, so the
        /// reference digits come from whatever the constructor set, plus one.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType) {
            FLOWVolumeTotalizersGaugeInfo uutInfo = CalRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            CalRecord.TestConfiguration.Profile = this.InitializeProfile(uutInfo);
            TestDataBase data = new Process_FLOW_VolumeTotalizers_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }

        #endregion
        /// <summary>
        /// Builds calibration items for one data set and ignores null. When the record has no item
        /// configuration, it stores a serialize-deserialize copy of an empty collection and hands
        /// the empty list to the data. Otherwise it passes only the configured items whose service
        /// condition matches the UUT's.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata) {
            if (testdata == null)
                return;
            FLOWVolumeTotalizersGaugeInfo dialInfo = CalRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            ObservableCollection<CalibrationItem> calItemConfig = new ObservableCollection<CalibrationItem>();
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                // The serialize-deserialize round trip stores a separate copy, so the record never
                // holds the same collection object that is handed to the data below.
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(calItemConfig)) as ObservableCollection<CalibrationItem>;
            }
            else
                calItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            // Data of another type is skipped, so only flow totalizer data receives the items.
            Process_FLOW_VolumeTotalizers_TestData data = testdata as Process_FLOW_VolumeTotalizers_TestData;
            if (data != null) {
                data.InitialCalibrationItems(calItemConfig);
            }

        }

        /// <summary>
        /// Builds a one-cycle profile with three identical set points, each equal to the UUT's
        /// pulse value, in Hz. For example, a pulse value of 50 gives three points of 50 Hz.
        /// </summary>
        private FLOWVolumeTotalizersCalibrationProfile InitializeProfile(FLOWVolumeTotalizersGaugeInfo pInfo) {
            FLOWVolumeTotalizersCalibrationProfile profile = new FLOWVolumeTotalizersCalibrationProfile();
            profile.Cycles = 1;
            profile.SetPointNumber = 3;
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < profile.SetPointNumber; i++) {
                profile.Points.Add(new CalibrationPointInfo()
                {
                    SetPoint = pInfo.PulseValue,
                    Unit="Hz"
                });
            }

            return profile;
        }

        /// <summary>
        /// Lets the test data rebuild its own profile, then makes that profile the configuration
        /// profile, so both refer to the same object.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data) {
            if (data == null)
                return;
            Process_FLOW_VolumeTotalizers_TestData testData = data as Process_FLOW_VolumeTotalizers_TestData;
            if (testData != null) {
                testData.InitilizeProfile(true);
            }
            CalRecord.TestConfiguration.Profile = testData.Profile;
        }

        /// <summary>
        /// Reinitializes each data set that is present. Passing true rebuilds the objects and their
        /// items; passing false only refreshes digits, accuracy grades and result. The
        /// configuration profile is recomputed in both cases, through InitializeData.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo) {
            if (CalRecord.AsFoundData != null) {
                CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
            }
            if (CalRecord.AsLeftData != null) {
                CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
            }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Runs the base checks, then adds the UUT name, service condition and resolution checks.
        /// Each failure appends a localized field name with the not-empty text and a line break.
        /// For example, an empty name plus a resolution of 0 adds two lines and returns false.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage) {
            bool data_validity = true;
            data_validity = base.ValidBaseInfo(ref errorMessage);

            FLOWVolumeTotalizersGaugeInfo FLOWInfo = CalRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
            if (string.IsNullOrEmpty(FLOWInfo.UUTName)) {
                data_validity = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (FLOWInfo.ServiceCondition == ServiceConditionType.Unknown) {
                data_validity = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // NaN, zero and negative resolutions are all rejected.
            if (double.IsNaN(FLOWInfo.Resolution) || FLOWInfo.Resolution <= 0) {
                data_validity = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return data_validity;
        }

        /// <summary>
        /// A service condition change changes which configured items apply, so only the test items
        /// are rebuilt and the data objects are kept.
        /// </summary>
        private void ServiceConditionSelectionChanged() {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// Decimal digits derive from the resolution, so the data sets are rebuilt in full.
        /// </summary>
        private void ResolutionSelectionChanged() {
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// Range edits rebuild the data only for new records; records opened for editing keep their
        /// data.
        /// </summary>
        private void RangeTextChanged() {
            if (IsNew) {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// Takes the range unit from the lower bound's unit text, then refreshes the existing data
        /// without rebuilding it.
        /// </summary>
        private void RangeUnitSelectionChanged() {
            PressureSensorInfo uutInfo = CalRecord.UUTInfo as PressureSensorInfo;
            uutInfo.Range.Unit = Unit.GetUnit(uutInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Refreshes accuracy grades and digits on the existing data sets without rebuilding their
        /// items.
        /// </summary>
        private void AccuracySelectionChanged() {
            RedoInitializeTestData(false);
        }
        #endregion Event Handler

        /// <summary>
        /// 设置默认值
        /// </summary>
        /// <param name="testData"></param>
        public override void SetDefaultValue(TestDataBase testData) {
            // Only flow totalizer test data is padded; data of any other type, or null, is left
            // untouched.
            Process_FLOW_VolumeTotalizers_TestData fLOWTestData = testData as Process_FLOW_VolumeTotalizers_TestData;

            if (fLOWTestData!= null)
            {
                fLOWTestData.PaddingTestData();
            }
        }
    }
}
