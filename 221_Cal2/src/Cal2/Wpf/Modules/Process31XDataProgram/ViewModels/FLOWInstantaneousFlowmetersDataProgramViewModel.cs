/*
 * Drives the data-entry screen for an instantaneous flowmeter calibration record, held in the
 * inherited CalRecord that every method reads and changes. A new record goes through
 * InitializeCalibrationRecord, which seeds it from the last stored record of the same UUT type
 * when there is one. An existing record goes through CreateByCalibrationRecord. Either path is
 * followed by FormLoad through ActivateCommand, which matches the UUT's selections to entries in
 * the lookup lists and builds the test items. The selection-change commands then rebuild the
 * as-found and as-left data, and Calculate, Degrade and CancelDegrade work together through
 * IsShowDegrade and the UUT's OriginalAccuracy. The constructor must fill the lookup lists first,
 * because both init paths and FormLoad look up entries in them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;

using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using Environment = System.Environment;
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// NonShared gives every import its own instance, so each open record has its own CalRecord and
    /// flags; the export name is the key under which this view model is resolved.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_FLOWInstantaneousFlowmetersVM")]
    public class FLOWInstantaneousFlowmetersDataProgramViewModel : DataProgramViewModelBase
    {
        #region 变量

        /// <summary>
        /// Fixed view name set in the constructor; it is passed to the three Manage*Command objects
        /// together with CalRecord.
        /// </summary>
        private string _View;
        /// <summary>
        /// 对应的View名称  
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Set to a localized "new record" title by InitializeCalibrationRecord and to an "edit
        /// record" title by CreateByCalibrationRecord.
        /// </summary>
        private string _Title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }

        /// <summary>
        /// 是否是JJG标准或者作为检定的类
        /// </summary>
        public override bool IsJJGStandardType
        {
            get
            {
                // Reads CalRecord directly, so it throws a NullReferenceException if asked before
                // either init path has assigned CalRecord.
                return CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG;
            }
        }

        #region 表头/标准/温湿度/检定点管理指令
        /// <summary>
        /// Each of these command objects receives CalRecord when it is built, so both init paths
        /// create new ones after CalRecord is assigned.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;

        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set
            {
                SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }

        private ManageStandardCommandTM _ManageStandardCommand;

        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set
            {
                SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand");
            }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set
            {
                SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        private ManageTestDataCommandTM _ManageTestDataCommand;

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set
            {
                SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }
        #endregion

        #region 被检设备属性
        /// <summary>
        /// Unit choices for the UUT range, loaded once in the constructor from PressureUnit.
        /// </summary>
        private string[] _UUTRangeUnit;

        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set
            {
                SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit");
            }
        }
        /// <summary>
        /// Lookup list used to swap the UUT's service condition for the list entry with the same
        /// ID, in CreateByCalibrationRecord, InitializeUUTBaseInfo and FormLoad.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;

        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set
            {
                SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList");
            }
        }

        /// <summary>
        /// Built by InitializeAccuracyList in the order of the global accuracy settings; Degrade
        /// relies on that order to step from one entry to the next by index.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;

        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, "AccuracyList");
            }
        }


        /// <summary>
        /// Only its first entry is used in code, as the default work medium for a new or empty UUT.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set
            {
                SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList");
            }
        }

        private List<PressureSensorType> _PressureSensorTypeList;

        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set
            {
                SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }

        /// <summary>
        /// Resolution choices from 1 down to 0.00001 in factors of ten; a change triggers
        /// ResolutionSelectionChanged, which refreshes the decimal digits of the data.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;

        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        private List<SensorLinearType> _SensorLinearTypeList;

        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set
            {
                SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList");
            }
        }

        private List<SensorWorkLine> _SensorWorkLineList;

        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set
            {
                SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList");
            }
        }

        private List<ElectricSignalUnit> _OutputSignalUnitList;

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }

        private List<ElectricSignalUnit> _PowerSupplyUnitList;

        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set
            {
                SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList");
            }
        }

        private bool _IsLinearSensor;

        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set
            {
                SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor");
            }
        }
        #endregion

        #region 检定结果相关
        /// <summary>
        /// The three cycle flags are set together from Profile.Cycles in FormLoad and
        /// InitilizeProfile: 3 shows all cycles, 2 shows the first two, any other count shows only
        /// cycle 1.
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

        private List<Selbera.Domain.Unit> _TemperatureUnitList;

        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set
            {
                SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        /// <summary>
        /// Loaded from RTDSignalType in the constructor, together with the temperature unit list.
        /// </summary>
        private List<RTDSignalType> _FLOWSensorTypeList;

        public List<RTDSignalType> FLOWSensorTypeList
        {
            get { return _FLOWSensorTypeList; }
            set
            {
                SetPropertyValue(ref _FLOWSensorTypeList, value, "FLOWSensorTypeList");
            }
        }

        #endregion

        #endregion

        #region 构造函数和服务
        /// <summary>
        /// Wires each UI command to its handler and loads every lookup list, so that the init
        /// methods called later can find entries in them.
        /// </summary>
        public FLOWInstantaneousFlowmetersDataProgramViewModel()
        {
            // The field is an MEF import, which is filled after the constructor has run, so this
            // assignment does not stop the import from arriving.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_FLOWInstantaneousFlowmeters_DataProgramView";

            // The view runs FormLoad through this command once it is shown, after one of the init
            // paths has set CalRecord.
            this.ActivateCommand = new DelegateCommand(FormLoad);
            this.PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            this.ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);

            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.WorkMediumList = WorkMediumHelper.GetDefaultData();
            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Reads GlobalParam.Instance.PressureSensor.Accuracy, so the global settings must be
            // loaded before this view model is created.
            InitializeAccuracyList();
            this.SensorLinearTypeList = SensorLinearType.GetItems();
            this.SensorWorkLineList = SensorWorkLine.GetItems();
            this.OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            this.PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            this.FLOWSensorTypeList = RTDSignalType.GetRTDSignals();
            this.TemperatureUnitList = RTDSignalType.GetTemperatureList();
        }

        /// <summary>
        /// Filled by MEF composition and handed to the UUT, lab and standard command objects.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        public IDelegateCommand ActivateCommand { get; private set; }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        #endregion

        #region 初始化

        /// <summary>
        /// 初始化检定记录
        /// </summary>
        /// <param name="record">新的被检设备信息</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Builds every part of a new record in temporary objects first, then attaches them to
            // record, then creates the test data from the attached parts.
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;
            //初始化集合等
            CalibrationInfo tempCalInfo = new CalibrationInfo();
            tempCalInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            TestProgramConfiguration tempTestProgram = new TestProgramConfiguration();
            UUTBaseInfo tempUutBaseInfo = new FLOWInstantaneousFlowmetersGaugeInfo();
            CalibrationProfileBase tempProfile = new CalibrationProfileBase();

            bool IsExistLast = false;
            //获取上次信息
            CalibrationRecord lastRecord = null;
            try
            {
                // Looks up the previous record for this UUT type and configuration ID; a failed
                // lookup goes to the exception handler and leaves lastRecord null, which is
                // treated as having no previous record.
                lastRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }

            // With a previous record, its UUT info, profile and device list are reused, while the
            // verifier and date are reset to the current user and the current time.
            if (lastRecord != null)
            {
                tempUutBaseInfo = lastRecord.UUTInfo;

                // Re-resolves the UUT type from its ID so that it is the helper's instance and not
                // the deserialized copy.
                tempUutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(lastRecord.UUTInfo.UUTType.UUTTypeID);
                tempProfile = lastRecord.TestData.Profile;
                tempProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                tempProfile.CalibrationDate = DateTime.Now;
                tempCalInfo.CalibrationDeviceList = lastRecord.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }

            //被检设备信息初始化
            tempUutBaseInfo = InitializeUUTBaseInfo(tempUutBaseInfo, uutTConfiguration, IsExistLast);

            //测试项目初始化
            tempTestProgram = InitializeTestProgramConfiguration(tempTestProgram, record, uutTConfiguration, tempUutBaseInfo, tempProfile);

            #region 检定设备/载体/标准/实验室初始化
            // Called after the UUT info is ready, because record numbering, the interval and the
            // received date all read uutBaseInfo.
            tempCalInfo = InitializeCalibrationInfo(tempCalInfo, uutTConfiguration, tempUutBaseInfo);
            #endregion
            //数据初始化
            this.CalRecord = record;//需要先赋值，某些属性有用到
            // CalRecord is assigned before the steps below because InitializeData,
            // InitializeProfile and the command objects all read it.
            this.CalRecord.JJGCalibrationMode = true;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = tempCalInfo;
            CalRecord.TestConfiguration = new TestProgramConfiguration();
            CalRecord.TestConfiguration = tempTestProgram;
            CalRecord.UUTInfo = new UUTBaseInfo();
            CalRecord.UUTInfo = tempUutBaseInfo;

            //录入指令
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            // The lab and standard commands receive the same record and view name as the UUT
            // command.
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);

            // The test-data command gets the view model itself rather than the record.
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // InitializeData is called with true, so it replaces this object with a new one built
            // from the rebuilt profile and the global accuracy grades; only the DataType of the
            // object passed in carries over.
            CalRecord.AsFoundData = new Process_FLOW_InstantaneousFlowmeters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            CalRecord.AsLeftData = new Process_FLOW_InstantaneousFlowmeters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);

            // Both data objects are tagged AsFoundAndAsLeft before the as-left object is discarded
            // below.
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;

            ((CalRecord.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData).IsAllValueCalculatedValid) = (CalRecord.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData).IsAllValueCalculatedValid = false;

            // A new record keeps only as-found data; FormLoad therefore sets IsAsLeftDataHasValue
            // to false, and Calculate falls back to AsFoundData.
            CalRecord.AsLeftData = null;
            // When values were taken from a previous record, the TestData profile is pointed at
            // the configuration profile that InitializeData has just rebuilt.
            if (IsExistLast && CalRecord.TestData != null) CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWFLOWINSTANTANEOUSFLOWMETERSCALRECORD");
        }

        /// <summary>
        /// Reuses x when it is given; otherwise it starts from an empty CalibrationInfo. Industry
        /// norms, record number, dates, the interval, the verifier and the lab are then rebuilt,
        /// and certificate, audit and upload fields are cleared so the record starts unissued.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo newRecordInfo = new CalibrationInfo();
            if (x != null)
            {
                newRecordInfo = x;
            }
            newRecordInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    // Copies each configured norm into its serializable form, keeping the
                    // configuration order.
                    SerializableIndustryNorm sin = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    newRecordInfo.IndustryNormList.Add(sin);
                }
            }

            // The first norm in the list supplies the displayed norm code and name; with no norms,
            // both keep their previous values.
            if (newRecordInfo.IndustryNormList != null && newRecordInfo.IndustryNormList.Count > 0)
            {
                newRecordInfo.IndustryNormCode = newRecordInfo.IndustryNormList[0].Code;
                newRecordInfo.IndustryNormName = newRecordInfo.IndustryNormList[0].Name;
            }

            SetRecordNo(newRecordInfo, uutBaseInfo);

            // The certificate number is cleared and is left for a later step to assign.
            newRecordInfo.CertificateNo = "";
            base.InitializeCalibrationInterval(newRecordInfo, uutBaseInfo);
            newRecordInfo.CalibrationDate = DateTime.Now;
            newRecordInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is the calibration date plus the interval, so
            // InitializeCalibrationInterval must set CalIntervalValue; reading .Value of an empty
            // nullable throws InvalidOperationException.
            newRecordInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(newRecordInfo.CalibrationDate, newRecordInfo.CalIntervalValue.Value, newRecordInfo.CalIntervalDateTypeObject);
            newRecordInfo.VerificationDate = null;
            newRecordInfo.ReceivedDate = uutBaseInfo.ReceivedDate;

            GlobalDAO.GetEnvironmentInfo(newRecordInfo);

            newRecordInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            newRecordInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            // Audit and upload state are reset, so a record seeded from a previous one does not
            // inherit its review or upload status.
            newRecordInfo.Auditor = null;
            newRecordInfo.AuditStatus = null;
            newRecordInfo.UploadStatus = null;
            newRecordInfo.UploadDate = null;

            // The lab comes from the default laboratory of the logged-in verifier.
            newRecordInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // New records are marked Calibration, while CreateByCalibrationRecord turns an Unknow
            // business type into Verification.
            newRecordInfo.BusinessType = BusinessType.Calibration;

            return newRecordInfo;
        }

        /// <summary>
        /// Packs this single record, its configuration and its one UUT object into a test program
        /// whose call entry is the data center; the profile is the one carried over from a previous
        /// record, or an empty one.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord,
            UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration tempTestProgram = new TestProgramConfiguration();
            if (x != null)
            {
                tempTestProgram = x;
            }

            tempTestProgram.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                tempTestProgram.Profile = profile;
            }

            tempTestProgram.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };

            //UUT属性
            tempTestProgram.Configuration = uutConfiguration;
            // The UUT type is only overwritten when the configuration has a current type;
            // otherwise x keeps whatever it had.
            if (uutConfiguration.CurrentUUTType != null)
            {
                tempTestProgram.UUTType = uutConfiguration.CurrentUUTType;
            }

            tempTestProgram.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;//数据中心
            // The test program holds exactly one UUT object, the same instance that becomes
            // CalRecord.UUTInfo.
            tempTestProgram.UUTObjects = new ObservableCollection<UUTBaseInfo>() { uutBaseInfo };

            return tempTestProgram;
        }

        /// <summary>
        /// Without a previous record it builds a fresh flowmeter gauge info with empty name and
        /// factory number and defaults from the lookup lists; with one, it keeps x. In both cases
        /// it then resolves the sub-type and resets the service condition.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo newUut = new UUTBaseInfo();
            if (x != null)
            {
                newUut = x;
            }

            if (!IsExistLast)
            {
                newUut = new FLOWInstantaneousFlowmetersGaugeInfo();

                FLOWInstantaneousFlowmetersGaugeInfo pInfo = newUut as FLOWInstantaneousFlowmetersGaugeInfo;
                newUut.UUTType = uutConfiguration.CurrentUUTType;
                newUut.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                newUut.UUTName = String.Empty;
                newUut.FactoryNo = String.Empty;

                FLOWInstantaneousFlowmetersGaugeInfo pi = newUut as FLOWInstantaneousFlowmetersGaugeInfo;
                // Picks the list entry whose ID matches the global default; FirstOrDefault yields
                // null when no entry matches.
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    pi.ServiceCondition = ServiceConditionList
                                       .Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID)
                                       .FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pi.WorkMeidum = WorkMediumList[0];
                }
            }
            // A missing sub-type gets a fixed sub-type ID, and an existing one is re-resolved by
            // its own ID so it is the helper's instance.
            if (newUut.SubUUTType == null)
                newUut.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
            else
                newUut.SubUUTType = UUTTypeHelper.GetUUTSubType(newUut.SubUUTType.UUTTypeID);

            // The cast yields null if a previous record's UUT info is not flowmeter gauge info,
            // and the next line would then throw. In both branches the service condition is
            // overwritten with the global default object, replacing any list entry chosen above.
            FLOWInstantaneousFlowmetersGaugeInfo flowmetersGaugeInfo = newUut as FLOWInstantaneousFlowmetersGaugeInfo;
            //设置使用条件的默认值，第一次先初始化一下，后面需要根据具体的检定时间来确定 缺省正常使用条件            
            flowmetersGaugeInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return newUut;
        }

        /// <summary>
        /// Prepares a stored record for editing. IsNew becomes false, so later range edits no
        /// longer rebuild the test points. Missing parts are filled in, lookup selections are
        /// matched to list entries, and the data objects are pointed back at the record's UUT info.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITFLOWINSTANTANEOUSFLOWMETERSCALRECORD");
            CalRecord = record;
            // Records stored without a test configuration get one that holds only this record, its
            // UUT configuration and type, and an empty profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            // As for new records, the first industry norm supplies the displayed code and name.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            FLOWInstantaneousFlowmetersGaugeInfo flowMetersGaugeInfo = CalRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;

            // Swaps the stored service condition for the list entry with the same ID, so the
            // selection refers to an item of ServiceConditionList; the loop stops at the first
            // match.
            for (int i = 0; i < this.ServiceConditionList.Count; i++)
            {
                if (flowMetersGaugeInfo.ServiceCondition.ID == this.ServiceConditionList[i].ID)
                {
                    flowMetersGaugeInfo.ServiceCondition = this.ServiceConditionList[i];
                    break;
                }
            }
            // If the condition is still Unknown after matching, the list entry with the global
            // default ID is used instead.
            if (flowMetersGaugeInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                flowMetersGaugeInfo.ServiceCondition = ServiceConditionList
                .Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            if (String.IsNullOrEmpty(flowMetersGaugeInfo.WorkMeidum))
                flowMetersGaugeInfo.WorkMeidum = WorkMediumList[0];

            // Each existing data object is pointed at the same UUTInfo instance as the record, and
            // IsCalculation is set so the record counts as calculated.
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

            //录入指令
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);


        }
        #endregion

        #region 窗体事件
        /// <summary>
        /// Copies the global accuracy grades into each existing data object, records which data
        /// objects exist, and for pressure-sensor UUT info re-selects its choices from the lookup
        /// lists by ID, FS percent, type ID or name. Then it runs the base load, builds the test
        /// items, and sets the cycle flags.
        /// </summary>
        public override void FormLoad()
        {
            PressureSensorInfo pti = CalRecord.UUTInfo as PressureSensorInfo;
            //检定数据初始化
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
            {
                IsAsFoundDataHasValue = false;
            }

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
            {
                IsAsLeftDataHasValue = false;
            }
            // Runs only when the UUT info is a PressureSensorInfo; for other types the stored
            // selections are kept as they are.
            if (pti != null)
            {
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();

                // An empty power-supply unit defaults to the first entry of PowerSupplyUnitList.
                if (String.IsNullOrEmpty(pti.PowerSupplyUnit)) pti.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                pti.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pti.OutputSignalUnit).FirstOrDefault().Name;
            }

            // The base load runs after the selections have been matched and before the test items
            // are built.
            base.FormLoad();

            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            // Reads CalRecord.TestData, which must be set by this point; for example, a profile
            // with 2 cycles shows cycles 1 and 2 and hides cycle 3.
            if (CalRecord.TestData.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            }
            else if (CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle1Data = IsShowCycle2Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }

        }

        /// <summary>
        /// Only after a successful base calculation does it decide whether degrading is offered.
        /// The decision uses as-left data when it exists and as-found data otherwise, and
        /// IsShowDegrade becomes true when that data's calculation does not pass.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                Process_FLOW_InstantaneousFlowmeters_TestData data;
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as Process_FLOW_InstantaneousFlowmeters_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData;
                }
                IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return result;
        }

        /// <summary>
        /// Remembers the current accuracy in OriginalAccuracy, then walks AccuracyList. Whenever
        /// the current accuracy equals entry i it moves to entry i+1, and it recalculates on every
        /// pass. With entries A0 to A3 and current A1: i=0 has no match but still recalculates; i=1
        /// moves to A2; if that still fails, i=2 moves to A3; the loop then ends at i=2.
        /// </summary>
        public override void Degrade()
        {
            PressureSensorInfo dialInfo = CalRecord.UUTInfo as PressureSensorInfo;
            dialInfo.OriginalAccuracy = dialInfo.Accuracy;
            for (int i = 0; i < this.AccuracyList.Count - 1; i++)
            {
                if (dialInfo.Accuracy == AccuracyList[i])
                {
                    dialInfo.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);

                // The first grade that passes ends the search. Answering Yes keeps it and hides
                // the degrade option; any other answer restores the original accuracy without
                // saving.
                if (!this.IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                               String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), dialInfo.Accuracy)) != System.Windows.MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                    }
                    return;
                }
            }
            // Reached when no grade down to the last list entry passes; the original accuracy is
            // restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the accuracy and recalculates before the base cancel step runs.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Puts back the accuracy saved by Degrade, clears the saved value and recalculates so
        /// IsShowDegrade matches the restored grade; calling it a second time would set Accuracy to
        /// the cleared null value.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureSensorInfo dialInfo = CalRecord.UUTInfo as PressureSensorInfo;
            dialInfo.Accuracy = dialInfo.OriginalAccuracy;
            dialInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        public override void NewCalibration()
        {
            base.NewCalibration();
        }

        /// <summary>
        /// 导入模板数据
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Works on a clone of the current profile, so the record's profile is only changed if
            // the user confirms in the profile helper dialog.
            if (CalRecord.TestData == null) return;
            // The cast yields null when the current profile is not a flowmeter profile, and the
            // helper then receives null.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as FLOWInstantaneousFlowmetersCalibrationProfile;
            if (CalRecord.UUTInfo == null) return;
            UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            bool IsUseLastProfile = true;
            // && binds tighter than ||, so the test is (CalibrationInfo present and result Pass)
            // or result UnPass; a record that already has either result does not reuse the last
            // profile.
            if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) IsUseLastProfile = false;
            UUTCalProfileHelper uutCalProfileHelper = new UUTCalProfileHelper(uut, profile, true, IsUseLastProfile, MyViewWindow, "");
            if (!uutCalProfileHelper.IsOK) return;
            profile = uutCalProfileHelper.Profile;
            // Clears the flag that CreateByCalibrationRecord sets, because the new profile
            // invalidates earlier results.
            CalRecord.CalibrationInfo.IsCalculation = false;
            // Both data objects get the same profile object; as-found is handled last, so its
            // profile is the one InitilizeProfile leaves in TestConfiguration.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }
        #endregion

        #region 初始化数据

        /// <summary>
        /// Makes one verification-level accuracy entry for each FS percent in the global settings,
        /// in the same order; for example, settings 0.1, 0.25 and 0.5 give three entries, which
        /// Degrade steps through from left to right.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accSegs = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();

            for (int i = 0; i < accSegs.Length; i++)
            {
                PressureAccuracy item = new PressureAccuracy();
                item.FSPercent = accSegs[i];
                item.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(item);
            }
        }

        /// <summary>
        /// With initialAllInfo true, the profile is rebuilt from the UUT range and data is replaced
        /// by a new object that keeps only the old DataType, then its profile and test items are
        /// rebuilt. With false, the same object is kept and only the digits, accuracy grades and
        /// result are refreshed. Null data is returned as null, but the profile is still rebuilt
        /// when initialAllInfo is true.
        /// </summary>
        public override Cal2.DomainModel.Calibration.TestData.TestDataBase InitializeData(Cal2.DomainModel.Calibration.TestData.TestDataBase data, bool initialAllInfo)
        {
            FLOWInstantaneousFlowmetersGaugeInfo info = CalRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            // The profile is rebuilt from the current UUT range on a full rebuild, so a changed
            // range or unit reaches the test points.
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(info);
            if (data != null)
            {
                TestDataType DataType = data.DataType;
                if (initialAllInfo)
                {

                    // The new object is built from the UUT info, the freshly rebuilt profile and
                    // the global accuracy grades.
                    data = new Process_FLOW_InstantaneousFlowmeters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);

                }
                data.DataType = DataType;
                // Reference values show one decimal digit more than UUT values; if the resolution
                // yields 3 UUT digits, reference values use 4.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // Every reinitialization puts the data back into the in-calibration state, so
                // earlier pass or fail results are dropped.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Like a full InitializeData, but it always starts from a new object of the requested data
        /// type. UUTDecimalDigits is not set here, so the reference digits are derived from
        /// whatever the constructor leaves in it.
        /// </summary>
        public override Cal2.DomainModel.Calibration.TestData.TestDataBase NewTestData(TestDataType dataType)
        {
            FLOWInstantaneousFlowmetersGaugeInfo info = CalRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(info);

            Process_FLOW_InstantaneousFlowmeters_TestData data = new Process_FLOW_InstantaneousFlowmeters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// Builds the calibration items for one data object from the record's item configuration.
        /// When the record has no configuration, an empty one is stored, as a binary serialize and
        /// deserialize copy of an empty collection, and the data gets no items. Otherwise only
        /// items whose ServiceCondition equals the UUT's current one are passed on, so changing the
        /// condition changes the item set.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            FLOWInstantaneousFlowmetersGaugeInfo dialInfo = CalRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(calItems)) as ObservableCollection<CalibrationItem>;
            else
                calItems = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            Process_FLOW_InstantaneousFlowmeters_TestData dialData = testdata as Process_FLOW_InstantaneousFlowmeters_TestData;
            if (dialData != null)
            {
                dialData.InitialCalibrationItems(calItems);
            }
        }

        /// <summary>
        /// Reuses the existing flowmeter profile object from TestData when there is one and changes
        /// it in place; otherwise it starts a new one. The range and unit come from the UUT input
        /// values, and the profile is always set to 1 cycle and 5 symmetrically divided points,
        /// which overwrites any earlier cycle count or point layout.
        /// </summary>
        private FLOWInstantaneousFlowmetersCalibrationProfile InitializeProfile(FLOWInstantaneousFlowmetersGaugeInfo pInfo)
        {
            FLOWInstantaneousFlowmetersCalibrationProfile profile = new FLOWInstantaneousFlowmetersCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is FLOWInstantaneousFlowmetersCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as FLOWInstantaneousFlowmetersCalibrationProfile;
            }
            profile.UpValue = pInfo.InputUpValue;
            profile.DownValue = pInfo.InputDownValue;

            profile.ValueUnit = pInfo.InputUnitStr;
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            // The points are divided over DownValue to UpValue, so the range fields must be set
            // before this call.
            profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);

            return profile;
        }

        /// <summary>
        /// Lets the data object rebuild its own profile state, copies its profile into the test
        /// configuration, and sets the cycle flags from that profile's cycle count.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            Process_FLOW_InstantaneousFlowmeters_TestData testdata = data as Process_FLOW_InstantaneousFlowmeters_TestData;
            if (testdata != null)
            {
                testdata.InitilizeProfile(true);
            }

            CalRecord.TestConfiguration.Profile = testdata.Profile;
            if (CalRecord.TestConfiguration.Profile.Cycles == 3)
            {
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
            }
            else if (CalRecord.TestConfiguration.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle1Data = IsShowCycle2Data = true;
            }

            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
        }

        /// <summary>
        /// Reinitializes only the data objects that exist; a missing as-found or as-left object
        /// stays null.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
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
        #endregion

        #region 校验
        /// <summary>
        /// Collects every failing field instead of stopping at the first one, appending one
        /// localized line per failure to errorMessage; the base result is kept unless a check here
        /// fails.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);

            FLOWInstantaneousFlowmetersGaugeInfo aInfo = CalRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            if (String.IsNullOrEmpty(aInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + Environment.NewLine;
            }

            if (aInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + Environment.NewLine;
            }

            // The range fails on a NaN bound or a missing unit, and also when either bound is
            // positive and the lower bound is not below the upper one. For example, 0..0 and
            // -10..-5 pass, while 5..5 and 10..4 fail.
            if (Double.IsNaN(aInfo.InputDownValue)
                || Double.IsNaN(aInfo.InputUpValue)
                || aInfo.InputUnitStr == null
                || ((aInfo.InputDownValue > 0 || aInfo.InputUpValue > 0)
                    && aInfo.InputDownValue >= aInfo.InputUpValue))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + Environment.NewLine;
            }

            // The resolution must be a positive number; NaN or zero fails.
            if (Double.IsNaN(aInfo.Resolution) || aInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + Environment.NewLine;
            }

            return result;
        }
        #endregion

        #region 其它
        /// <summary>
        /// This type does no pressure-specific binding, so the override is left empty.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        /// <summary>
        /// Changing the sensor type only rebuilds the calibration items and leaves the test points
        /// as they are.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Resolution affects only the decimal digits, so the data is refreshed without a rebuild.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (CalRecord.UUTInfo == null) return;
            RedoInitializeTestData(false);

        }

        /// <summary>
        /// The items are filtered by service condition, so a new condition needs a new item set.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Only new records rebuild fully on a range edit; edited records keep their stored test
        /// points.
        /// </summary>
        private void RangeTextChanged()
        {
            if (this.IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// The range unit is taken from the unit string of the lower bound, and the data is then
        /// refreshed without rebuilding the points.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSensorInfo pressGInfo = CalRecord.UUTInfo as PressureSensorInfo;
            pressGInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(pressGInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Fills in default test values only for flowmeter data; other data types are left
        /// untouched.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            Process_FLOW_InstantaneousFlowmeters_TestData baseData = testData as Process_FLOW_InstantaneousFlowmeters_TestData;
            if (baseData != null)
            {
                baseData.PaddingTestData();
            }
        }

        /// <summary>
        /// Sets the chart axes from the UUT's input range and from its output range and full-scale
        /// accuracy, then builds the as-found and as-left charts. A chart is shown only when its
        /// data has a Pass or UnPass result and at least one point with a non-zero tolerance.
        /// </summary>
        public override void RefreshErrorLineData()
        {
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

            FLOWInstantaneousFlowmetersGaugeInfo info = CalRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;
            SetHorizontalByRange(info.InputUpValue, info.InputDownValue);
            SetVerticalRangeByAccuracy(info.OutputRangeUp, info.OutputRangeDown, info.FullScaleAccuracy);


            if (CalRecord.AsFoundData != null)
            {
                CalibrationRecordTestItemStatus result = CalRecord.AsFoundData.IsPass();
                if (result != CalibrationRecordTestItemStatus.Pass && result != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsFoundChartPoint = null;
                }
                else
                {
                    var asFoundData = CalRecord.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asFoundData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));

                    string pressUnitDesc = "";
                    string signalUnitDesc = "";
                    AsFoundChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), pressUnitDesc);
                    AsFoundChartVerTitle = CombineVerticalHeader(signalUnitDesc);

                    var points = Process_FLOW_InstantaneousFlowmeters_TestData.GetChartPointList(asFoundData);

                    // All returns true for an empty sequence, so an empty point list hides the
                    // chart just as an all-zero-tolerance list does.
                    if (points.All(p => p.Tolerance == 0)) AsFoundChartPoint = null;
                    else AsFoundChartPoint = points;
                }
            }
            else
            {
                AsFoundChartPoint = null;
            }

            if (CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus result = CalRecord.AsLeftData.IsPass();
                if (result != CalibrationRecordTestItemStatus.Pass && result != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsLeftChartPoint = null;
                }
                else
                {
                    var asLeftData = CalRecord.AsLeftData as Process_FLOW_InstantaneousFlowmeters_TestData;
                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(asLeftData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));

                    string pressUnitDesc = "";
                    string signalUnitDesc = "";
                    AsLeftChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), pressUnitDesc);
                    AsLeftChartVerTitle = CombineVerticalHeader(signalUnitDesc);

                    // Same steps as the as-found chart, applied to the as-left data.
                    var points = Process_FLOW_InstantaneousFlowmeters_TestData.GetChartPointList(asLeftData);

                    if (points.All(p => p.Tolerance == 0)) AsLeftChartPoint = null;
                    else AsLeftChartPoint = points;
                }
            }
            else
            {
                AsLeftChartPoint = null;
            }




        }

        /// <summary>
        /// Despite the parameter name, it receives the full-scale accuracy percent. The range
        /// cancels out: up=20, down=4, accuracy 0.5 gives offset 16*0.5*0.01=0.08 and percent
        /// |0.08/16*100|=0.5, so the axis spans ±0.5*2.2 = ±1.1. When up equals down, 0/0 gives NaN
        /// limits.
        /// </summary>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            double offsetValue = Math.Abs(up - down) * resolution * 0.01;
            double percent = Math.Abs(offsetValue / (up - down) * 100);

            Microsoft.Research.DynamicDataDisplay.Charts.Range<double> verticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-percent, percent);

            // The current, minimum and maximum vertical ranges all get the same ±2.2 times the
            // percent, which leaves the error band inside the visible area.
            VerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(verticalRange.Min * 2.2, verticalRange.Max * 2.2);
            MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(verticalRange.Min * 2.2, verticalRange.Max * 2.2);
            MaxVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(verticalRange.Min * 2.2, verticalRange.Max * 2.2); ;
        }
        #endregion
    }
}
