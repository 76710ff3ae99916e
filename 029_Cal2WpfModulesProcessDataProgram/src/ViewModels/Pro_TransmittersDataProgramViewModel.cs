/*
 * Drives the data-entry screen for process transmitter calibration records, both new ones and
 * edits of stored ones. A new record starts in InitializeCalibrationRecord, which seeds UUT info,
 * profile and lab devices from the latest stored record of the same configuration when one exists.
 * An existing record is normalized in CreateByCalibrationRecord. Both paths then build the dialog
 * command objects around CalRecord and View. The UI selection commands rebuild the as-found and
 * as-left test data through InitializeData, InitilizeProfile and InitialTestItem. All these steps
 * share CalRecord, and the cycle-visibility flags follow the profile's cycle count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.ProcessDataProgram.ViewModels
{
    /// <summary>
    /// NonShared gives every import of this view model its own instance, so each open record has
    /// its own CalRecord and flags.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ProcessTransmittersVM")]
    public class Pro_TransmittersDataProgramViewModel : DataProgramViewModelBase
    {

        #region 字段或者属性
        /// <summary>
        /// Caches the chosen view name. The first read decides the view, and later changes to
        /// CalRecord do not switch it.
        /// </summary>
        private string _View;

        /// <summary>
        /// When the record's UUT configuration ID equals the one fixed ID, the getter picks the
        /// 2025 temperature transmitter view; any other ID, or a null CalRecord on the first read,
        /// picks the general transmitter view. The command objects receive this name when they are
        /// built.
        /// </summary>
        public override string View
        {
            get
            {
                if (string.IsNullOrEmpty(_View))
                {
                    if (CalRecord?.UUTConfiguration.ID == "261A1A8BD4374AFC86E6728217FD4E82")
                    {
                        _View = "Cal2UI_TemperatureTransmitter2025_DataProgramView";
                    }
                    else
                    {
                        _View = "Cal2UI_Pro_Transmitter_DataProgramView";
                    }
                }
                return _View;
            }
        }
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// Reads CalRecord without a null check, so it can only be used once a record is loaded.
        /// FormLoad uses it to hide the hysteresis columns and the error-graph button for JJG
        /// records.
        /// </summary>
        public override bool IsJJGStandardType
        {
            get { return CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG; }
        }
        /// <summary>
        /// Set in FormLoad to the inverse of IsJJGStandardType.
        /// </summary>
        private bool _IsShowHysteresis;

        public bool IsShowHysteresis
        {
            get { return _IsShowHysteresis; }
            set { SetPropertyValue(ref _IsShowHysteresis, value, () => IsShowHysteresis); }
        }
        /// <summary>
        /// Follows the UUT info's IsTCType. FormLoad and InitializeData set it.
        /// </summary>
        private bool _IsShowCorrectionValue;

        public bool IsShowCorrectionValue
        {
            get { return _IsShowCorrectionValue; }
            set { SetPropertyValue(ref _IsShowCorrectionValue, value, () => IsShowCorrectionValue); }
        }


        /// <summary>
        /// These commands are created once in InitCommand. Each one points to a private handler
        /// that rebuilds or re-filters the test data after the matching field changes in the view.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand InputSignalUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand TransferFunctionSelectionChangedCommand { get; private set; }
        public IDelegateCommand WireTypeSelectionChangedCommand { get; private set; }

        //新增通用UUT相关信息，标准器相关信息，实验室相关信息，器具数据信息设置指令
        public ManageUUTInfoCommandTM ManageUUTInfoCommand { get; private set; }

        /// <summary>
        /// This command and the other Manage*Command objects are rebuilt each time a record is
        /// loaded, because they capture CalRecord and View when they are constructed.
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand { get; private set; }

        public ManageLabInfoCommandTM ManageLabInfoCommand { get; private set; }

        public ManageTestDataCommandTM ManageTestDataCommand { get; private set; }

        /// <summary>
        /// Filled in both the constructor and InitCommand. CreateByCalibrationRecord swaps the
        /// record's stored service condition for the matching instance from this list.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        public List<ServiceConditionType> ServiceConditionList
        {
            get
            {
                return _ServiceConditionList;
            }
            set
            {
                SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList");
            }
        }
        //传递特性
        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList);
            }
        }
        //输出单位
        private List<ElectricSignalUnit> _OutputSignalUnitsList;
        public List<ElectricSignalUnit> OutputSignalUnitsList
        {
            get
            {
                return _OutputSignalUnitsList;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitsList, value, () => OutputSignalUnitsList);
            }
        }

        private List<Unit> _InputSignalUnitsList;
        public List<Unit> InputSignalUnitsList
        {
            get
            {
                return _InputSignalUnitsList;
            }
            set
            {
                SetPropertyValue(ref _InputSignalUnitsList, value, () => InputSignalUnitsList);
            }
        }
        //输入信号类型
        private List<UUTType> _InputSignalTypesList;
        public List<UUTType> InputSignalTypesList
        {
            get
            {
                return _InputSignalTypesList;
            }
            set
            {
                SetPropertyValue(ref _InputSignalTypesList, value, () => InputSignalTypesList);
            }
        }
        /// <summary>
        /// Backs AccuracyList. It holds the fixed full-scale accuracy choices from GetAccuracyList.
        /// </summary>
        private List<double> _SpanAccuracyList;
        public List<double> AccuracyList
        {
            get
            {
                return _SpanAccuracyList;
            }
            set
            {
                SetPropertyValue(ref _SpanAccuracyList, value, () => AccuracyList);
            }
        }
        //分辨率限制

        private List<double> _ResolutionList;
        public List<double> ResolutionList
        {
            get
            {
                return _ResolutionList;
            }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, () => ResolutionList);
            }
        }


        /// <summary>
        /// 接线方式列表 
        /// </summary>
        private List<RTDWireType> _WireTypeList;
        public List<RTDWireType> WireTypeList
        {
            get
            {
                return _WireTypeList;
            }
            set
            {
                SetPropertyValue(ref _WireTypeList, value, "WireTypeList");
            }
        }

        /// <summary>
        /// Holds the sub-types of the process transmitter UUT type. CreateByCalibrationRecord
        /// checks the stored sub-type against these IDs.
        /// </summary>
        private ObservableCollection<UUTType> _TransmitterTypeList;
        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get
            {
                return _TransmitterTypeList;
            }
            set
            {
                SetPropertyValue(ref _TransmitterTypeList, value, () => TransmitterTypeList);
            }
        }


        /// <summary>
        /// IsShowNoPassContent is set when a loaded record already has failure text or after
        /// Calculate. IsShowNoPassExpander is recalculated only in Calculate and is reset by
        /// NewCalibration.
        /// </summary>
        private bool _IsShowNoPassContent;
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent); }
        }

        private bool _IsShowNoPassExpander;
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander); }
        }

        /// <summary>
        /// The three cycle flags show the reading columns for cycles 1 to 3. FormLoad and
        /// InitilizeProfile set them from the profile's Cycles value.
        /// </summary>
        private bool _IsShowCycle1Data;
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set
            {
                SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data");
            }
        }
        private bool _IsShowCycle2Data;
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set
            {
                SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data");
            }
        }
        private bool _IsShowCycle3Data;
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set
            {
                SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data");
            }
        }

        /// <summary>
        /// Each display flag is true only when its cycle column is shown and IsCheckDisplayValue is
        /// true.
        /// </summary>
        private bool _IsShowCycle1DisplayData;
        public bool IsShowCycle1DisplayData
        {
            get { return _IsShowCycle1DisplayData; }
            set
            {
                SetPropertyValue(ref _IsShowCycle1DisplayData, value, "IsShowCycle1DisplayData");
            }
        }
        private bool _IsShowCycle2DisplayData;
        public bool IsShowCycle2DisplayData
        {
            get { return _IsShowCycle2DisplayData; }
            set
            {
                SetPropertyValue(ref _IsShowCycle2DisplayData, value, "IsShowCycle2DisplayData");
            }
        }
        private bool _IsShowCycle3DisplayData;
        public bool IsShowCycle3DisplayData
        {
            get { return _IsShowCycle3DisplayData; }
            set
            {
                SetPropertyValue(ref _IsShowCycle3DisplayData, value, "IsShowCycle3DisplayData");
            }
        }

        /// <summary>
        /// Backs IsCheckDisplayValue. It is copied from the transmitter profile's
        /// IsCheckDisplayValue whenever the profile is loaded or re-initialized.
        /// </summary>
        private bool _IsUsingDisplayValue;
        public bool IsCheckDisplayValue
        {
            get { return _IsUsingDisplayValue; }
            set { SetPropertyValue(ref _IsUsingDisplayValue, value, () => IsCheckDisplayValue); }
        }

        /// <summary>
        /// Filled by MEF composition after construction, so it is still null inside the
        /// constructor. The command objects that receive it are created only in the record-loading
        /// methods.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion

        #region 构造


        /// <summary>
        /// Order matters here: InitializeUUTBaseInfo and CreateByCalibrationRecord later read
        /// InputSignalTypesList, OutputSignalUnitsList, ServiceConditionList and
        /// TransmitterTypeList. Those lists must be filled before any record is loaded.
        /// </summary>
        public Pro_TransmittersDataProgramViewModel()
        {
            InitCommand();
            TransmitterTypeList = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER).SubUUTTypeList;
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            OutputSignalUnitsList = ElectricSignalUnit.GetProUnits();
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            InputSignalTypesList = GetSignalTypesList();
            ResolutionList = GetResolutionList();
            AccuracyList = GetAccuracyList();
            InputSignalUnitsList = RTDSignalType.GetTemperatureList();
            WireTypeList = RTDWireType.GetRTDWireTypes();
        }
        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitCommand()
        {
            // FormLoad runs through ActivateCommand, so cycle flags and calibration items are set
            // up when the view activates, after a record has been loaded.
            ActivateCommand = new DelegateCommand(FormLoad);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            WireTypeSelectionChangedCommand = new DelegateCommand(WireTypeSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            InputSignalUnitSelectionChangedCommand = new DelegateCommand(InputSignalUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            TransferFunctionSelectionChangedCommand = new DelegateCommand(TransferFunctionSelectionChanged);

            // The constructor assigns ServiceConditionList again right after this call, so both
            // assignments store a fresh list from GetServiceConditionType.
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
        }

        private void TransferFunctionSelectionChanged()
        {
        }
        #endregion

        #region 业务
        /// <summary>
        /// Builds a new record in order. It looks up the last stored record, then fills UUT info,
        /// test configuration and calibration info, attaches them to CalRecord, creates the
        /// commands, and finally creates the as-found test data. Each step depends on the one
        /// before it: the commands capture the filled CalRecord, and InitializeData reads
        /// CalRecord.UUTInfo and TestConfiguration.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;


            CalibrationInfo calibrationInfo = new CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            calibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            UUTBaseInfo uutBaseInfo = new Pro_TemperatureTransmitterGaugeInfo();
            CalibrationProfileBase uutProfile = new Pro_TransmittersCalibrationProfile();

            // Stays false when the lookup throws or finds nothing. InitializeUUTBaseInfo then
            // builds a blank UUT info instead of reusing the last one.
            bool isExistLast = false;
            CalibrationRecord lastRecord = null;
            try
            {
                // The lookup uses both the UUT type ID and this configuration's ID. Any exception
                // is handled without rethrowing, so the flow continues as if no previous record
                // exists.
                lastRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
            // Reuses the previous UUT info, profile, lab device list and business type so the
            // operator does not re-enter them. The verifier and date are still reset to the
            // current user and the current time.
            if (lastRecord != null)
            {
                uutBaseInfo = lastRecord.UUTInfo;
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastRecord.UUTInfo.UUTType.UUTTypeID);

                uutProfile = lastRecord.TestData.Profile;
                // The reused profile belongs to the old record's test data and is changed in place
                // here.
                uutProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                uutProfile.CalibrationDate = DateTime.Now;
                calibrationInfo.CalibrationDeviceList = lastRecord.CalibrationInfo.CalibrationDeviceList;
                calibrationInfo.BusinessType = lastRecord.CalibrationInfo.BusinessType;
                isExistLast = true;
            }
            // These three calls must run in this order: the test configuration and the calibration
            // info both take the UUT info that InitializeUUTBaseInfo returns.
            uutBaseInfo = InitializeUUTBaseInfo(uutBaseInfo, uutTConfiguration, isExistLast);
            testProgramConfiguration = this.InitializeTestProgramConfiguration(testProgramConfiguration, record, uutTConfiguration, uutBaseInfo, uutProfile);
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, uutBaseInfo);

            // From this point CalRecord refers to the record being built. Each temporary object
            // assigned below is replaced at once by the prepared one.
            this.CalRecord = record;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calibrationInfo;
            this.CalRecord.TestConfiguration = new TestProgramConfiguration();
            this.CalRecord.TestConfiguration = testProgramConfiguration;
            this.CalRecord.UUTInfo = new UUTBaseInfo();
            this.CalRecord.UUTInfo = uutBaseInfo;

            // Every command gets the same CalRecord and View, so edits made in any of their
            // dialogs land on this record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, null);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            ManageMeasurementStandarInfoCommand = new DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

            // Creates a first as-found data object with default accuracy grades so InitializeData
            // has a DataType to keep. InitializeData then replaces it with an object built from
            // the global accuracy setting.
            this.CalRecord.AsFoundData = new Pro_Transmitter_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

            this.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // With initialAllInfo true, InitializeData rebuilds the profile from the UUT info,
            // creates fresh test data and loads the calibration items. The AsFound type set on the
            // line above carries over.
            this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, true);

            (this.CalRecord.AsFoundData as Pro_Transmitter_TestData).IsAllValueCalculatedValid = false;

            // Sets the insulation-resistance check flags on the new as-found data to match the
            // wire type.
            WireTypeSelectionChanged();

            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTRANSMITTERSCALRECORD");
        }

        /// <summary>
        /// Fills the calibration info for a new record. The caller's object is reused when it is
        /// not null. Industry norms are copied from the configuration, and the first one becomes
        /// the displayed code and name. The certificate number starts empty, and calibration and
        /// due dates are derived from now and the interval. Audit and upload fields are cleared.
        /// The business type always ends as Calibration, whatever the incoming object carried.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo calibrationInfo, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo cInfo = new CalibrationInfo();
            if (calibrationInfo != null)
            {
                cInfo = calibrationInfo;
            }

            // The norm list is rebuilt on every call, so norms copied from a previous record never
            // survive. If the configuration has no norms, the list stays empty and the norm code
            // and name are left as they were.
            cInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm norm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    cInfo.IndustryNormList.Add(norm);
                }
            }

            // Only the first norm becomes the record's displayed code and name. The other norms
            // stay available in the list.
            if (cInfo.IndustryNormList != null && cInfo.IndustryNormList.Count > 0)
            {
                cInfo.IndustryNormCode = cInfo.IndustryNormList[0].Code;
                cInfo.IndustryNormName = cInfo.IndustryNormList[0].Name;
            }

            //证书编号
            this.SetRecordNo(cInfo, uutBaseInfo);
            // SetRecordNo runs first, and the certificate number is then blanked, so a new record
            // never carries a certificate number over.
            cInfo.CertificateNo = "";

            //周期
            base.InitializeCalibrationInterval(cInfo, uutBaseInfo);
            //检验日期
            cInfo.CalibrationDate = DateTime.Now;
            //日期浮动范围
            cInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // Reads CalIntervalValue.Value, so InitializeCalibrationInterval must have set an
            // interval value before this line, or Value throws. The due date is derived from the
            // calibration date, the interval value and the interval date type.
            cInfo.DueDate = global::Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(cInfo.CalibrationDate, cInfo.CalIntervalValue.Value, cInfo.CalIntervalDateTypeObject);
            cInfo.VerificationDate = null;
            //送样日期
            cInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(cInfo);
            //证书结论文字内容
            cInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            //检定员
            cInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            cInfo.Auditor = null;
            cInfo.AuditStatus = null;

            cInfo.UploadStatus = null;
            cInfo.UploadDate = null;
            cInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // Copies the configured calibration items into a new collection object. When the
            // configuration has none, CalibrationItemConfig keeps whatever the incoming object
            // held.
            if (CalRecord.UUTConfiguration.CalibrationItemList != null)
                cInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);

            // Overrides any business type copied from a previous record, so a new record always
            // starts as Calibration.
            cInfo.BusinessType = BusinessType.Calibration;
            return cInfo;
        }

        /// <summary>
        /// Links the test configuration to this record, its UUT configuration and its UUT info. The
        /// profile passed in replaces the default profile unless it is null. The UUT type is set
        /// only when the configuration has a current UUT type. The call entry is marked as
        /// DataCenter.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration testProgramConfiguration, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration tInfo = new TestProgramConfiguration();
            if (testProgramConfiguration != null)
            {
                tInfo = testProgramConfiguration;
            }
            tInfo.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                tInfo.Profile = profile;
            }
            // Each collection holds exactly one element, the record being edited or its UUT info.
            tInfo.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            tInfo.Configuration = uutConfiguration;
            if (uutConfiguration.CurrentUUTType != null)
            {
                tInfo.UUTType = uutConfiguration.CurrentUUTType;
            }
            tInfo.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            tInfo.UUTObjects = new ObservableCollection<UUTBaseInfo>() { uutBaseInfo };
            return tInfo;
        }

        /// <summary>
        /// Returns transmitter UUT info whose lookup fields point to instances resolved by ID.
        /// Missing sub-type, input type and output unit fall back to defaults, and an unknown wire
        /// type or transfer function falls back too. The object must be a
        /// Pro_TemperatureTransmitterGaugeInfo, because the cast result is used without a check.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo uutBaseInfo, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo uInfo = new UUTBaseInfo();
            if (uutBaseInfo != null)
            {
                uInfo = uutBaseInfo;
            }

            // With no previous record, any incoming info is discarded and replaced by blank
            // transmitter info that takes the configuration's current UUT type.
            if (!IsExistLast)
            {
                uInfo = new Pro_TemperatureTransmitterGaugeInfo();
                uInfo.UUTType = uutConfiguration.CurrentUUTType;
                uInfo.UUTName = string.Empty;
                uInfo.FactoryNo = string.Empty;
            }
            var tInfo = uInfo as Pro_TemperatureTransmitterGaugeInfo;
            // A missing sub-type falls back to the fixed sub-type ID. An existing one is looked up
            // again by its own ID, so the stored object is replaced by the helper's instance.
            if (tInfo.SubUUTType == null)
                tInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(40002010);//温度变送器
            else
                tInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uInfo.SubUUTType.UUTTypeID);
            // Falls back to the first entry from GetSignalTypesList. If that list is empty, the
            // input type stays null.
            if (tInfo.InputSignalType == null)
                tInfo.InputSignalType = InputSignalTypesList.FirstOrDefault();
            else
                tInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(tInfo.InputSignalType.UUTTypeID);
            if (tInfo.OutputSignalUnit == null)
                tInfo.OutputSignalUnit = OutputSignalUnitsList.FirstOrDefault();
            else
                tInfo.OutputSignalUnit = ElectricSignalUnit.Parse(tInfo.OutputSignalUnit.UnitID);
            // An unknown wire type becomes two-wire. Otherwise RTDWireType.Parse resolves it again
            // from its ID.
            if (tInfo.WireType == RTDWireType.Unknow)
                tInfo.WireType = RTDWireType.Wire2;
            else
                tInfo.WireType = RTDWireType.Parse(tInfo.WireType.ID);
            // If the stored transfer function ID matches no item from GetTransferFunctiontItems,
            // FirstOrDefault leaves the property null.
            if (tInfo.TransferFunction == DomainModel.TransferFunction.Unknow)
                tInfo.TransferFunction = DomainModel.TransferFunction.Linear;
            else
                tInfo.TransferFunction = TransferFunction.GetTransferFunctiontItems().Where(t => t.ID == tInfo.TransferFunction.ID).FirstOrDefault();
            // Applies even when a previous record was reused, so the service condition always
            // starts from the global default.
            tInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return uInfo;
        }

        /// <summary>
        /// Prepares a stored record for editing. It fills in a missing test configuration and
        /// defaults an unknown business type to Verification. Service condition, UUT type,
        /// sub-type, input type and output unit are resolved again from the shown lists and
        /// helpers. Existing data sets are marked as calculated, and the commands are rebuilt on
        /// this record.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTRANSMITTERSCALRECORD");
            CalRecord = record;
            // Records saved without a test configuration get a minimal one that points back to the
            // record, with a base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { this.CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // An unknown business type on a stored record is treated as Verification, unlike new
            // records, which start as Calibration.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }


            var pInfo = CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

            // Swaps the stored service condition for the instance in ServiceConditionList with the
            // same ID. The loop ends at the first match.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // Unknown falls back to the list entry whose ID matches the global default. Any other
            // value is matched by its own ID. Either branch leaves null when no list entry has
            // that ID.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            }
            else
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
            }

            // A missing UUT type becomes the process transmitter type. An existing one is resolved
            // again by its ID.
            if ((CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).UUTType == null)
            {
                (CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER);
            }
            else
            {
                (CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).UUTType = UUTTypeHelper.GetUUTType((CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).UUTType.UUTTypeID);
            }

            // The sub-type, input signal type and output unit are resolved again only when their
            // ID appears in the matching list. Values not in the lists keep the stored object.
            for (int i = 0; i < TransmitterTypeList.Count; i++)
            {
                if (pInfo.SubUUTType.UUTTypeID == TransmitterTypeList[i].UUTTypeID)
                {
                    pInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(pInfo.SubUUTType.UUTTypeID);
                }
            }
            for (int i = 0; i < InputSignalTypesList.Count; i++)
            {
                if (pInfo.InputSignalType.UUTTypeID == InputSignalTypesList[i].UUTTypeID)
                {
                    pInfo.InputSignalType = UUTTypeHelper.GetTemperatureSubUUTType(pInfo.InputSignalType.UUTTypeID);
                }
            }

            for (int i = 0; i < OutputSignalUnitsList.Count; i++)
            {
                if (pInfo.OutputSignalUnit.UnitID == OutputSignalUnitsList[i].UnitID)
                {
                    pInfo.OutputSignalUnit = ElectricSignalUnit.Parse(pInfo.OutputSignalUnit.UnitID);
                }
            }
            // Re-applies the insulation-resistance flags on both data sets for the stored wire
            // type.
            WireTypeSelectionChanged();
            // AssignmentData runs on the stored data, and the data is pointed at the normalized
            // UUT info. IsCalculation then marks the record as already calculated, which also
            // affects whether NewCalibrationProfile shows its prompt.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.AssignmentData();
                this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AssignmentData();
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            // Shows the failure-reason section only when the stored record has failure text. The
            // expander flag itself is left to Calculate.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;

            // Rebuilt here because the commands capture CalRecord and View, and CalRecord has just
            // been replaced.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, null);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, this.CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Runs on view activation. It loads calibration items into both data sets, reads the
        /// display-value option from a transmitter profile, then sets the cycle, hysteresis,
        /// error-graph and correction-value flags.
        /// </summary>
        public override void FormLoad()
        {
            base.FormLoad();
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
            if (this.CalRecord.TestData.Profile is Pro_TransmittersCalibrationProfile)
            {
                this.IsCheckDisplayValue = (this.CalRecord.TestData.Profile as Pro_TransmittersCalibrationProfile).IsCheckDisplayValue;
            }


            // Example: Cycles 2 shows cycles 1 and 2. Any value other than 3 or 2, including 1 or
            // 0, shows only cycle 1. Display columns are shown for the visible cycles only when
            // IsCheckDisplayValue is true.
            if (this.CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle3Data = IsShowCycle2Data = IsShowCycle1Data = true;
                IsShowCycle3DisplayData = IsShowCycle2DisplayData = IsShowCycle1DisplayData = this.IsCheckDisplayValue;
            }
            else if (this.CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
                IsShowCycle3DisplayData = false;
                IsShowCycle2DisplayData = IsShowCycle1DisplayData = this.IsCheckDisplayValue;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
                IsShowCycle1DisplayData = this.IsCheckDisplayValue;
                IsShowCycle2DisplayData = IsShowCycle3DisplayData = false;
            }


            // JJG records hide hysteresis and the error graph, and any other standard type shows
            // them.
            IsShowHysteresis = !IsJJGStandardType;
            this.IsShowErrorGraphButton = !IsJJGStandardType;

            var pInfo = this.CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

            // The correction-value column follows IsTCType. If the UUT info is not transmitter
            // info, the flag stays as it was.
            if (pInfo != null)
                IsShowCorrectionValue = pInfo.IsTCType;
        }
        #endregion

        #region


        /// <summary>
        /// Only a successful base calculation updates the failure-reason flags. Failure text, or a
        /// user edit of that text, opens both the expander and the content.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {

            bool success = base.Calculate(isShowMessage);
            if (success)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;

                Pro_Transmitter_TestData displayData;

                if (this.CalRecord.AsLeftData != null)
                {
                    displayData = this.CalRecord.AsLeftData as Pro_Transmitter_TestData;
                }
                else
                {
                    displayData = this.CalRecord.AsFoundData as Pro_Transmitter_TestData;
                }
            }
            return success;
        }

        /// <summary>
        /// 新的检定
        /// </summary>
        public override void NewCalibration()
        {
            // JJG records take the global calibration-mode setting. Any other standard type always
            // uses calibration mode.
            base.NewCalibration();
            this.IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
        }

        /// <summary>
        /// 新的检定方式
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Lets the user edit a copy of the current profile through UUTCalProfileHelper. On
            // confirmation, the edited profile goes to both data sets. Cancelling leaves the
            // record untouched, because the cloned profile is discarded.
            if (CalRecord.TestData == null) return;

            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as Pro_TransmittersCalibrationProfile;

            if (CalRecord.UUTInfo == null) return;
            DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            bool isShowMessage = true;

            //检定中。不检定应该提示。
            if (CalRecord.CalibrationInfo != null)
            {
                // The helper's prompt is suppressed only when the record already has a Pass or
                // UnPass result and IsCalculation is set. Records still in progress, or not
                // calculated, get the prompt.
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    if (CalRecord.CalibrationInfo.IsCalculation)
                        isShowMessage = false;
                }
            }

            profile.UUTConfiguration = CalRecord.UUTConfiguration;
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isShowMessage, this.MyViewWindow, "");
            // Nothing changes when the helper reports not OK, including IsCalculation.
            if (!helper.IsOK) return;
            profile = helper.Profile;
            // The new profile invalidates earlier results, so the record is marked as not
            // calculated before the data sets are re-initialized.
            CalRecord.CalibrationInfo.IsCalculation = false;

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(this.CalRecord.AsLeftData);
            }

            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(this.CalRecord.AsFoundData);
            }
        }
        #region 检定项目

        /// <summary>
        /// Rebuilds the profile from the current UUT info and then refreshes the given data set.
        /// With initialAllInfo true, a new Pro_Transmitter_TestData replaces the old one and its
        /// readings. With false, the same object is kept and only the digits, temperature digit and
        /// result are reset. Callers must store the return value, because it can be a different
        /// object.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {

            Pro_TemperatureTransmitterGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;


            // Runs even when data is null, so the shared profile on TestConfiguration is always
            // refreshed from the UUT's input range and unit.
            this.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            if (data != null)
            {

                TestDataType dataType = data.DataType;
                // The data type is saved before replacement so the new object keeps AsFound or
                // AsLeft.
                if (initialAllInfo)
                {
                    data = new Pro_Transmitter_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
                // Reference values carry one more decimal place than the UUT resolution digits.
                // Example: if GetDataDigits returns 2 for a resolution of 0.01, reference values
                // use 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                (data as Pro_Transmitter_TestData).TemperatureDigit = (this.CalRecord.TestConfiguration.Profile as Pro_TransmittersCalibrationProfile).TemperatureDigit;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
                // Set on every non-null call so the correction column follows the current UUT
                // info.
                IsShowCorrectionValue = pInfo.IsTCType;
            }
            return data;
        }


        /// <summary>
        /// Creates a fresh transmitter data set of the requested type. It follows the same steps as
        /// InitializeData with initialAllInfo true, and additionally assigns the shared profile
        /// before loading the profile and items.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            Pro_TemperatureTransmitterGaugeInfo pInfo = this.CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;


            this.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);


            TestDataBase testData;
            testData = new Pro_Transmitter_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            testData.DataType = dataType;
            testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // Points the data at the profile just stored on TestConfiguration, so the record and
            // this data share one profile object.
            testData.Profile = this.CalRecord.TestConfiguration.Profile;
            InitilizeProfile(testData);
            InitialTestItem(testData);

            return testData;
        }

        /// <summary>
        /// 初始化检定项目
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            Pro_TemperatureTransmitterGaugeInfo dialInfo = this.CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

            // Stays empty when neither the record nor the configuration has calibration items, so
            // the data set then gets no items.
            ObservableCollection<CalibrationItem> calibrationItemConfig = new ObservableCollection<CalibrationItem>();
            // The first call on a record copies the configured items into the record. Later calls
            // filter the record's own copy. In both cases only items whose ServiceCondition equals
            // the UUT's service condition under == are passed on.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                //默认拿UUT配置的检定项目，如果需要考虑送检工况，还需要筛选一遍
                if (CalRecord.UUTConfiguration.CalibrationItemList != null)
                {
                    calibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                    // The binary serialize and deserialize round trip stores a separate copy on
                    // the record. The record's item list therefore shares no objects with the
                    // configuration's list or with the filtered list passed to the test data
                    // below.
                    this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(calibrationItemConfig));
                }
            }
            else
                calibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            Pro_Transmitter_TestData nDialTestData = testdata as Pro_Transmitter_TestData;
            if (nDialTestData != null)
            {
                nDialTestData.InitialCalibrationItems(calibrationItemConfig);
            }
        }
        #endregion

        /// <summary>
        /// Reuses the current test data's transmitter profile in place when there is one, otherwise
        /// it starts a new profile. It copies the input range and unit from the UUT info. The
        /// returned profile is whatever Pro_TransmittersProfileViewModel.GetCalibrationProfile
        /// hands back for it.
        /// </summary>
        private Pro_TransmittersCalibrationProfile InitializeProfile(Pro_TemperatureTransmitterGaugeInfo pInfo)
        {
            Pro_TransmittersCalibrationProfile profile = new Pro_TransmittersCalibrationProfile();
            // When the profile is reused, earlier profile settings such as cycles survive, and
            // only the input range, unit and configuration are overwritten.
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is Pro_TransmittersCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as Pro_TransmittersCalibrationProfile;
            }
            profile.InputSignalURV = pInfo.InputSignalURV;
            profile.InputSignalLRV = pInfo.InputSignalLRV;
            profile.InputSignalUnit = pInfo.InputSignalUnit.Display;
            profile.UUTConfiguration = this.CalRecord.UUTConfiguration;
            // Passes the profile through the profile view model so its derived settings are
            // applied before use.
            var vm = new Pro_TransmittersProfileViewModel(profile);
            profile = vm.GetCalibrationProfile() as Pro_TransmittersCalibrationProfile;//取出修改的结果
            return profile;
        }
        /// <summary>
        /// Re-initializes a transmitter data set's profile and makes it the record's shared
        /// profile. It then refreshes the display-value and cycle flags, and rebuilds the grouped
        /// readings and rounded set points.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            Pro_Transmitter_TestData nDialTestData = data as Pro_Transmitter_TestData;
            if (nDialTestData != null)
            {
                // The argument true is passed through to the data set's own InitilizeProfile.
                nDialTestData.InitilizeProfile(true);
            }
            this.CalRecord.TestConfiguration.Profile = nDialTestData.Profile;
            if (this.CalRecord.TestConfiguration.Profile is Pro_TransmittersCalibrationProfile)
            {
                this.IsCheckDisplayValue = (this.CalRecord.TestConfiguration.Profile as Pro_TransmittersCalibrationProfile).IsCheckDisplayValue;
            }
            // The cycle count is read from CalRecord.TestData.Profile, while the display option
            // above comes from TestConfiguration.Profile. Example: Cycles 3 shows all three cycle
            // columns.
            if (this.CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle3Data = IsShowCycle2Data = IsShowCycle1Data = true;
                IsShowCycle3DisplayData = IsShowCycle2DisplayData = IsShowCycle1DisplayData = this.IsCheckDisplayValue;
            }
            else if (this.CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
                IsShowCycle3DisplayData = false;
                IsShowCycle2DisplayData = IsShowCycle1DisplayData = this.IsCheckDisplayValue;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
                IsShowCycle1DisplayData = this.IsCheckDisplayValue;
                IsShowCycle2DisplayData = IsShowCycle3DisplayData = false;
            }

            // Rebuilds the grouped view of the readings after the profile change.
            this.InitialBindingPressureData(nDialTestData);
        }
        /// <summary>
        /// Re-initializes whichever of the as-found and as-left data sets exist, and stores the
        /// returned objects back on the record. With true, readings are discarded. With false, only
        /// profile, digits and result are refreshed.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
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

        /// <summary>
        /// Runs the base checks, then adds the transmitter rules. Each failed rule sets the result
        /// to false and appends one localized "must not be empty" line, so all failures are
        /// reported together rather than stopping at the first. It casts the UUT info without a
        /// check, so the info must be Pro_TemperatureTransmitterGaugeInfo.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool b = true;
            b = base.ValidBaseInfo(ref errorMessage);
            Pro_TemperatureTransmitterGaugeInfo v = this.CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            if (string.IsNullOrEmpty(v.UUTName))
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (v.ServiceCondition == null || v.ServiceCondition == ServiceConditionType.Unknown)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The range fails on NaN bounds, a missing unit, or LRV not below URV. The order test
            // applies only when either bound is above zero. Example: LRV 0 and URV 100 pass, LRV
            // 100 and URV 50 fail, and LRV 0 and URV 0 pass.
            if (double.IsNaN(v.InputSignalLRV) || double.IsNaN(v.InputSignalURV) || v.InputSignalUnit == null || ((v.InputSignalLRV > 0 || v.InputSignalURV > 0) && v.InputSignalLRV >= v.InputSignalURV))
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALTransmitters_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Resolution and full-scale accuracy must both be numbers above zero. Zero, negative
            // or NaN values fail.
            if (double.IsNaN(v.Resolution) || v.Resolution <= 0)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (double.IsNaN(v.FullScaleAccuracy) || v.FullScaleAccuracy <= 0)
            {
                b = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSUREACCURACYTYPE_FULLSPAN") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return b;
        }

        /// <summary>
        /// Rebuilds the grouped reading list when source readings exist, then rounds the set points
        /// of every source reading's calibration point through the profile.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null) return;
            Pro_Transmitter_TestData displayTestData = testData as Pro_Transmitter_TestData;
            if (displayTestData != null)
            {
                if (displayTestData.SourceProcessData != null)
                {
                    displayTestData.InitilizeGroupedTestDataList();
                }
            }
            displayTestData.Profile.RoundSetPoint(displayTestData.SourceProcessData.Select(t => t.CalibrationPoint), displayTestData);
        }

        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// A resolution change discards and rebuilds all test data, because the digit counts and
        /// items depend on it.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (this.CalRecord.UUTInfo == null) return;
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// Sets the four insulation-resistance check flags on both the as-found and as-left data
        /// from the wire count. Two wires check only the first item. Three wires check the first
        /// and fourth. Four wires check the second and third. Other values leave the flags
        /// unchanged.
        /// </summary>
        private void WireTypeSelectionChanged()
        {
            if (this.CalRecord.UUTInfo == null)
            {
                return;
            }
            Pro_TemperatureTransmitterGaugeInfo uutInfo = this.CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            Pro_Transmitter_TestData testData = this.CalRecord.AsFoundData as Pro_Transmitter_TestData;
            Pro_Transmitter_TestData testData1 = this.CalRecord.AsLeftData as Pro_Transmitter_TestData;




            if (uutInfo != null && uutInfo.WireType != null)
            {
                // Only the values 2, 3 and 4 have cases. For any other value the flags stay
                // unchanged.
                switch (uutInfo.WireType.Value)
                {
                    case 2:
                        if (testData != null)
                        {
                            testData.IsCheckInsulationResistanceFirstItem = true;
                            testData.IsCheckInsulationResistanceSecondItem = false;
                            testData.IsCheckInsulationResistanceThirdItem = false;
                            testData.IsCheckInsulationResistanceFourthItem = false;
                        }


                        if (testData1 != null)
                        {
                            testData1.IsCheckInsulationResistanceFirstItem = true;
                            testData1.IsCheckInsulationResistanceSecondItem = false;
                            testData1.IsCheckInsulationResistanceThirdItem = false;
                            testData1.IsCheckInsulationResistanceFourthItem = false;
                        }
                        break;
                    case 3:
                        if (testData != null)
                        {
                            testData.IsCheckInsulationResistanceFirstItem = true;
                            testData.IsCheckInsulationResistanceSecondItem = false;
                            testData.IsCheckInsulationResistanceThirdItem = false;
                            testData.IsCheckInsulationResistanceFourthItem = true;
                        }

                        if (testData1 != null)
                        {
                            testData1.IsCheckInsulationResistanceFirstItem = true;
                            testData1.IsCheckInsulationResistanceSecondItem = false;
                            testData1.IsCheckInsulationResistanceThirdItem = false;
                            testData1.IsCheckInsulationResistanceFourthItem = true;
                        }
                        break;
                    case 4:
                        if (testData != null)
                        {
                            testData.IsCheckInsulationResistanceFirstItem = false;
                            testData.IsCheckInsulationResistanceSecondItem = true;
                            testData.IsCheckInsulationResistanceThirdItem = true;
                            testData.IsCheckInsulationResistanceFourthItem = false;
                        }
                        if (testData1 != null)
                        {
                            testData1.IsCheckInsulationResistanceFirstItem = false;
                            testData1.IsCheckInsulationResistanceSecondItem = true;
                            testData1.IsCheckInsulationResistanceThirdItem = true;
                            testData1.IsCheckInsulationResistanceFourthItem = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The selected service condition changes which calibration items pass the filter in
        /// InitialTestItem, so both data sets reload their items without losing their readings.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// A range change rebuilds all test data, because the profile's input range and calibration
        /// points come from it.
        /// </summary>
        private void RangeTextChanged()
        {
            RedoInitializeTestData(true);
        }
        /// <summary>
        /// Input unit and accuracy changes keep the readings. Only the profile, digits and result
        /// of the existing data are refreshed.
        /// </summary>
        private void InputSignalUnitSelectionChanged()
        {
            RedoInitializeTestData(false);
        }
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }
        #region 输入输出单位

        /// <summary>
        /// Collects the sub-types of the three temperature UUT type IDs into one flat list, in
        /// array order. The All calls are used only for iteration, and every lambda returns true so
        /// no element is skipped.
        /// </summary>
        public List<UUTType> GetSignalTypesList()
        {
            var allSignalTypes = new List<UUTType>();
            var uutTypeIDs = new[] {
                200000, 200100,
                200200
            };
            uutTypeIDs.All(uutTypeID =>
            {
                UUTTypeHelper.GetTemperatureUUTType(uutTypeID).SubUUTTypeList.All(graduationType =>
                {
                    allSignalTypes.Add(graduationType);
                    return true;
                });
                return true;
            });
            return allSignalTypes;
        }
        #endregion

        /// <summary>
        /// Returns the fixed resolution choices, from 1 down to 0.00001 in steps of ten.
        /// </summary>
        public List<double> GetResolutionList()
        {
            return new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
        }

        /// <summary>
        /// Returns the fixed full-scale accuracy choices, in percent of span.
        /// </summary>
        public List<double> GetAccuracyList()
        {
            return new List<double> { 0.1, 0.2, 0.5, 1, 1.5, 2.5 };
        }
        #endregion

        /// <summary>
        /// Refreshes the error chart. The horizontal axis comes from the input range and the
        /// vertical axis from the output range and accuracy. Chart titles and points are set for
        /// each data set with a Pass or UnPass result, and all other data sets get no points.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var uutInfo = this.CalRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            SetHorizontalByRange(uutInfo.InputSignalURV, uutInfo.InputSignalLRV);
            SetVerticalRangeByAccuracy(uutInfo.OutputSignalURV, uutInfo.OutputSignalLRV, uutInfo.FullScaleAccuracy);
            if (this.CalRecord.AsFoundData != null)
            {
                // Only a finished Pass or UnPass result is charted. Data in any other state clears
                // its points.
                if (this.CalRecord.AsFoundData.IsPass() != CalibrationRecordTestItemStatus.Pass && this.CalRecord.AsFoundData.IsPass() != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsFoundChartPoint = null;
                }
                else
                {
                    Pro_Transmitter_TestData asFoundData = this.CalRecord.AsFoundData as Pro_Transmitter_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asFoundData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

                    var hzTitle = uutInfo.InputSignalUnit.ToString();
                    var vTitle = uutInfo.OutputSignalUnit.DisplayName;

                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hzTitle);
                    AsFoundChartVerTitle = CombineVerticalHeader(vTitle);
                    var pList = Pro_Transmitter_TestData.GetChartPointList(asFoundData);
                    // When every point has zero tolerance, or the list is empty (All returns true
                    // on an empty list), the chart gets no points instead of a flat line.
                    if (pList.All(p => p.Tolerance == 0)) AsFoundChartPoint = null; else AsFoundChartPoint = pList;
                }
            }
            else
            {
                AsFoundChartPoint = null;
            }

            // The as-left chart follows the same rules as the as-found chart, with its own title
            // text.
            if (this.CalRecord.AsLeftData != null)
            {
                if (this.CalRecord.AsLeftData.IsPass() != CalibrationRecordTestItemStatus.Pass && this.CalRecord.AsLeftData.IsPass() != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsLeftChartPoint = null;
                }
                else
                {
                    Pro_Transmitter_TestData asLeftData = this.CalRecord.AsLeftData as Pro_Transmitter_TestData;
                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asLeftData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    var hzTitle = uutInfo.InputSignalUnit.ToString();
                    var vTitle = uutInfo.OutputSignalUnit.DisplayName;
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hzTitle);
                    AsLeftChartVerTitle = CombineVerticalHeader(vTitle);
                    var pList = Pro_Transmitter_TestData.GetChartPointList(asLeftData);
                    if (pList.All(p => p.Tolerance == 0)) AsLeftChartPoint = null; else AsLeftChartPoint = pList;
                }
            }
            else
            {
                AsLeftChartPoint = null;
            }
        }

        /// <summary>
        /// Sets all three vertical ranges to ±2.2 times the tolerance in percent of span. Despite
        /// its name, the third argument is used as the accuracy percentage.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            var uutAccuracy = Math.Abs((up - down)) * resolution * 0.01;
            // The span cancels out, so the tolerance equals the absolute accuracy. Example: up 20,
            // down 4 and accuracy 0.5 give 16 × 0.5 × 0.01 = 0.08, then 0.08 / 16 × 100 = 0.5, so
            // the range is ±1.1. When up equals down, the division is 0/0 and the bounds become
            // NaN.
            var tolerance = Math.Abs(uutAccuracy / (up - down) * 100);
            var verticalRange = new global::Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-tolerance, tolerance);
            // The same widened range is used as the current, minimum and maximum vertical range,
            // so the axis stays at that span.
            VerticalRange = new global::Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(verticalRange.Min * 2.2, verticalRange.Max * 2.2);
            MinVerticalRange = new global::Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(verticalRange.Min * 2.2, verticalRange.Max * 2.2);
            MaxVerticalRange = new global::Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(verticalRange.Min * 2.2, verticalRange.Max * 2.2);
        }

        /// <summary>
        /// Fills default values into transmitter test data through PaddingTestData. Null data, or
        /// data of another type, is left unchanged.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData != null)
            {
                Pro_Transmitter_TestData transTestData = testData as Pro_Transmitter_TestData;
                if (transTestData != null)
                {
                    transTestData.PaddingTestData();
                }
            }
        }
    }
}
