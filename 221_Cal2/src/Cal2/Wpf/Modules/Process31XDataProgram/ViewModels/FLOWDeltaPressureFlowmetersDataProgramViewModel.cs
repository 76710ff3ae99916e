/*
 * Drives the data-entry screen for a differential-pressure flowmeter calibration record. The
 * constructor fills the selection lists, then either InitializeCalibrationRecord builds a new
 * record (seeded from the last record of the same UUT type when one exists) or
 * CreateByCalibrationRecord adopts an existing one. FormLoad then re-points the UUT info's
 * selections at list instances and builds test items for the as-found and as-left data.
 * Selection-change commands rebuild that data through RedoInitializeTestData and InitializeData.
 * Calculate, Degrade and CancelDegrade step the accuracy grade through AccuracyList, and
 * RefreshErrorLineData sets the chart axes and points from CalRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart.Helper;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    /// <summary>
    /// The export key is the string under which the view model is looked up; the NonShared policy
    /// gives each request a new instance, so every screen holds its own CalRecord, selection lists
    /// and cycle flags.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_FLOWDeltaPressureFlowmetersVM")]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    internal class FLOWDeltaPressureFlowmetersDataProgramViewModel : DataProgramViewModelBase
    {
        #region 属性
        #region public override string View
        /// <summary>
        /// Fixed view key, set in the constructor; it is also passed to the three Manage*CommandTM
        /// objects built during record initialisation.
        /// </summary>
        string _View;
        public override string View
        {
            get { return _View; }
        }
        #endregion

        #region public string Title
        private string _Title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { this.SetPropertyValue<string>(ref _Title, value, "Title"); }
        }
        #endregion

        #region public override bool IsJJGStandardType
        /// <summary>
        /// 当前证书类型标准为JJG 
        /// </summary>
        public override bool IsJJGStandardType
        {
            // Evaluated on every read from CalRecord's UUT configuration, so it reflects whichever
            // record is currently loaded and needs CalRecord to be set first.
            get { return CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG; }
        }
        #endregion

        #region public Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageUUTInfoCommandTM ManageUUTInfoCommand
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        /// <summary>
        /// 管理被校设备信息命令数据结构
        /// <remarks>保存内容：命令类型、命令UI类型、被校记录、命令关联的View、关联属性修改时执行的方法（可选）</remarks>
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { this.SetPropertyValue<ManageUUTInfoCommandTM>(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }
        #endregion

        #region public Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageStandardCommandTM ManageStandardCommand
        private ManageStandardCommandTM _ManageStandardCommand;

        /// <summary>
        /// 管理标准器信息命令数据结构
        /// <remarks>保存内容：命令类型、命令UI类型、被校记录、命令关联的View、关联属性修改时执行的方法（可选）</remarks>
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { this.SetPropertyValue<ManageStandardCommandTM>(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }
        #endregion

        #region public Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageLabInfoCommandTM ManageLabInfoCommand
        private ManageLabInfoCommandTM _ManageLabInfoCommand;

        /// <summary>
        /// 管理实验室信息命令数据结构
        /// <remarks>保存内容：命令类型、命令UI类型、被校记录、命令关联的View、关联属性修改时执行的方法（可选）</remarks>
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { this.SetPropertyValue<ManageLabInfoCommandTM>(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }
        #endregion

        #region public Cal2.Wpf.Modules.DataProgramBase.DataStruct.ManageTestDataCommandTM ManageTestDataCommand
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// 管理测量数据命令数据结构
        /// <remarks>保存内容：命令类型、命令UI类型、被校记录、命令关联的View、关联属性修改时执行的方法（可选）</remarks>
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { this.SetPropertyValue<ManageTestDataCommandTM>(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }
        #endregion

        #region public string[] UUTRangeUnit
        string[] _UUTRangeUnit;
        /// <summary>
        /// Pressure unit names from PressureUnit, filled once in the constructor for the range-unit
        /// selector.
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { this.SetPropertyValue<string[]>(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }
        #endregion

        #region public List<ServiceConditionType> ServiceConditionList
        private List<ServiceConditionType> _ServiceConditionList;

        /// <summary>
        /// 压力使用条件列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { this.SetPropertyValue<List<ServiceConditionType>>(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }
        #endregion

        #region public ObservableCollection<PressureAccuracy> AccuracyList
        /// <summary>
        /// 精度列表
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// Built by InitializeAccuracyList in the order of the global pressure-sensor accuracy
        /// list; Degrade treats that order as the sequence of grades, moving from each entry to the
        /// one after it.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { this.SetPropertyValue<ObservableCollection<PressureAccuracy>>(ref _AccuracyList, value, "AccuracyList"); }
        }
        #endregion

        #region public ObservableCollection<string> WorkMediumList
        private ObservableCollection<string> _WorkMediumList;

        /// <summary>
        /// 压力介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { this.SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList"); }
        }
        #endregion

        #region public List<PressureSensorType> PressureSensorTypeList
        List<PressureSensorType> _PressureSensorTypeList;

        /// <summary>
        /// FormLoad matches the UUT's sensor type to an entry here by TypeID, so the list must be
        /// filled before the form loads.
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { this.SetPropertyValue<List<PressureSensorType>>(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }
        #endregion

        #region public ObservableCollection<double> ResolutionList
        private ObservableCollection<double> _ResolutionList;

        /// <summary>
        /// 分辨力列表
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { this.SetPropertyValue<ObservableCollection<double>>(ref _ResolutionList, value, "ResolutionList"); }
        }
        #endregion

        #region SensorLinearTypeList
        private List<SensorLinearType> _SensorLinearTypeList;
        /// <summary>
        /// 线性类型
        /// </summary>
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { this.SetPropertyValue<List<SensorLinearType>>(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }
        #endregion

        #region 作用线
        private List<SensorWorkLine> _SensorWorkLineList;
        /// <summary>
        /// 作用线
        /// </summary>
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { this.SetPropertyValue<List<SensorWorkLine>>(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }
        #endregion

        #region 输出信号范围单位
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        /// <summary>
        /// 输出信号范围单位
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { this.SetPropertyValue<List<ElectricSignalUnit>>(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }
        #endregion

        #region 供电范围单位
        private List<ElectricSignalUnit> _PowerSupplyUnitList;
        /// <summary>
        /// 供电范围单位
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { this.SetPropertyValue<List<ElectricSignalUnit>>(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }
        #endregion

        #region 是否是线性传感器
        private bool _IsLinearSensor;
        /// <summary>
        /// 是否是线性传感器
        /// </summary>
        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { this.SetPropertyValue<bool>(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }
        #endregion

        #region IsShowCycle1Data
        /// <summary>
        /// The three cycle flags are set together by FormLoad and InitilizeProfile from the
        /// profile's Cycles value: 3 shows all three cycles, 2 shows the first two, and any other
        /// value shows only the first.
        /// </summary>
        private bool _IsShowCycle1Data;
        /// <summary>
        /// 是否显示第1次循环的数据
        /// </summary>
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { this.SetPropertyValue<bool>(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }
        #endregion

        #region IsShowCycle2Data
        private bool _IsShowCycle2Data;
        /// <summary>
        /// 是否显示第2次循环的数据
        /// </summary>
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { this.SetPropertyValue<bool>(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }
        #endregion

        #region IsShowCycle3Data
        private bool _IsShowCycle3Data;
        /// <summary>
        /// 是否显示第3次循环的数据
        /// </summary>
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { this.SetPropertyValue<bool>(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }
        #endregion

        #region public IDelegateCommand ActivateCommand

        /// <summary>
        /// Bound to the view's activation and runs FormLoad, so the record must already be set by
        /// InitializeCalibrationRecord or CreateByCalibrationRecord before it fires.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        #endregion

        #region public IDelegateCommand PressureSensorTypeSelectionChangedCommand

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        #endregion

        #region public IDelegateCommand ResolutionSelectionChangedCommand

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        #endregion

        #region public IDelegateCommand ServiceConditionSelectionChangedCommand

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        #endregion

        #region public IDelegateCommand RangeTextChangedCommand

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        #endregion

        #region public IDelegateCommand RangeUnitSelectionChangedCommand

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        #endregion

        #region public IDelegateCommand AccuracySelectionChangedCommand

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        #endregion

        #region  SensorLinearTypeSelectionChangedCommand

        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        #endregion
        #endregion

        #region 构造方法
        public FLOWDeltaPressureFlowmetersDataProgramViewModel()
            : base()
        {
            // The field carries a MEF Import, which is filled in after construction, so it is only
            // used later when the Manage*CommandTM objects are built during record initialisation.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_FLOWDeltaPressureFlowmeters_DataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            // All selection lists are filled here, before any record is set up, because
            // InitializeUUTBaseInfo, CreateByCalibrationRecord and FormLoad read
            // ServiceConditionList, WorkMediumList, AccuracyList and the unit lists.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Resolution choices from 1 down to 0.00001 in steps of one decade; changing the
            // selection triggers ResolutionSelectionChanged, which refreshes decimal digits on the
            // existing data.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            FLOWSensorTypeList = RTDSignalType.GetRTDSignals();
            TemperatureUnitList = RTDSignalType.GetTemperatureList();


        }
        #endregion

        #region 初始化、加载数据

        #region InitializeCalibrationRecord(CalibrationRecord record)
        [System.ComponentModel.Composition.Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// 初始化证书
        /// </summary>
        /// <param name="record">新的校准记录</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            //查找最近的被校信息，用作默认值
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;
            // Defaults for a record with no history: an empty device list, an empty test
            // configuration, a fresh flowmeter gauge info and a base profile; the branch below
            // swaps in values from the last record when one is found.
            CalibrationInfo calInfo = new CalibrationInfo();
            calInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            TestProgramConfiguration testProgramConfig = new TestProgramConfiguration();
            UUTBaseInfo uutInfo = new FLOWDeltaPressureFlowmetersGaugeInfo();
            CalibrationProfileBase processProfile = new CalibrationProfileBase();

            bool isExistLast = false;
            CalibrationRecord lastCalibration = null;
            try
            {
                // Looks up the most recent record of the same UUT type, passing the configuration
                // ID as well, for use as defaults.
                lastCalibration = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                // A failed lookup is passed to the exception handler with false and then treated
                // the same as having no previous record, so creating a record still proceeds.
                ExceptionHelper.HandleException(ex, false);
            }
            // With a previous record, its UUT info, profile and calibration devices are reused;
            // the UUT type is reloaded by ID, and the profile's verifier and date are reset to the
            // current user and now.
            if (lastCalibration != null)
            {
                uutInfo = lastCalibration.UUTInfo;
                uutInfo.UUTType = UUTTypeHelper.GetUUTType(lastCalibration.UUTInfo.UUTType.UUTTypeID);
                processProfile = lastCalibration.TestData.Profile;
                processProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                processProfile.CalibrationDate = DateTime.Now;
                calInfo.CalibrationDeviceList = lastCalibration.CalibrationInfo.CalibrationDeviceList;
                isExistLast = true;

            }
            // The isExistLast flag decides whether the reused UUT info is kept or replaced with a
            // fresh gauge info filled with defaults.
            uutInfo = InitializeUUTBaseInfo(uutInfo, uutTConfiguration, isExistLast);

            // The test configuration gets the profile from the previous record or the base
            // default, and lists the new record and UUT info as its only entries.
            testProgramConfig = InitializeTestProgramConfiguration(testProgramConfig, record, uutTConfiguration, uutInfo, processProfile);
            calInfo = InitializeCalibrationInfo(calInfo, uutTConfiguration, uutInfo);
            // CalRecord is set before the test data is built, because InitializeData and
            // InitializeProfile read CalRecord.UUTInfo, CalRecord.TestData and
            // CalRecord.TestConfiguration.
            CalRecord = record;
            //默认为检定模式
            CalRecord.JJGCalibrationMode = true;

            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calInfo;
            CalRecord.TestConfiguration = new TestProgramConfiguration();
            CalRecord.TestConfiguration = testProgramConfig;
            CalRecord.UUTInfo = new UUTBaseInfo();
            CalRecord.UUTInfo = uutInfo;
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer,CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            //初始化测试数据
            CalRecord.AsFoundData = new Process_FLOW_DeltaPressureFlowmeters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            CalRecord.AsLeftData = new Process_FLOW_DeltaPressureFlowmeters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);

            //将最新的AsFoundData设为校前数据
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            (CalRecord.AsFoundData as Process_FLOW_DeltaPressureFlowmeters_TestData).IsAllValueCalculatedValid =
                (CalRecord.AsFoundData as Process_FLOW_DeltaPressureFlowmeters_TestData).IsAllValueCalculatedValid = false;

            //当前数据保存为最终数据
            CalRecord.AsLeftData = null;

            // Only when the record was seeded from a previous one is the test data's profile
            // pointed at the configuration profile built during initialisation.
            if (isExistLast)
            {
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }
            // The title uses the localized text for a new flowmeter record;
            // CreateByCalibrationRecord sets the edit text instead.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWFLOWDELTAPRESSUREFLOWMETERSCALRECORD");

        }
        #endregion

        #region private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo calInfo = new CalibrationInfo();
            // The passed-in info is reused when present, so the device list copied from the
            // previous record is kept while the other fields are reset below.
            if (x != null)
            {
                calInfo = x;
            }
            //从配置文件中选择一条检定规程的记录
            calInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm newItem = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calInfo.IndustryNormList.Add(newItem);
                }
            }
            if (calInfo.IndustryNormList != null && calInfo.IndustryNormList.Count > 0)
            {
                calInfo.IndustryNormCode = calInfo.IndustryNormList[0].Code;
                calInfo.IndustryNormName = calInfo.IndustryNormList[0].Name;
            }
            // SetRecordNo generates the record number, and the certificate number is cleared so a
            // new one is assigned later.
            SetRecordNo(calInfo, uutBaseInfo);//生成证书编号
            calInfo.CertificateNo = "";
            //检定周期
            InitializeCalibrationInterval(calInfo, uutBaseInfo);
            calInfo.CalibrationDate = DateTime.Now;
            //周期类型
            calInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is computed from today and the interval value, so
            // InitializeCalibrationInterval must run first; CalIntervalValue.Value throws if the
            // interval is still null at this point.
            calInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calInfo.CalibrationDate, calInfo.CalIntervalValue.Value, calInfo.CalIntervalDateTypeObject);
            calInfo.VerificationDate = null;
            calInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            // Environment values are read into calInfo by the data layer; audit and upload fields
            // are then cleared because this is a new, unaudited record.
            Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(calInfo);
            //注意事项
            calInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            //检验员
            calInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calInfo.Auditor = null;
            calInfo.AuditStatus = null;
            calInfo.UploadStatus = null;
            calInfo.UploadDate = null;
            // 设置默认实验室
            calInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // New records are marked as Calibration business, while CreateByCalibrationRecord
            // turns an Unknow business type into Verification.
            calInfo.BusinessType = BusinessType.Calibration;
            return calInfo;
        }
        #endregion

        #region private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord,
             UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            // A null configuration gets a new instance; a null profile gets a base profile,
            // otherwise the supplied profile object itself is attached.
            if (x != null)
            {
                testProgramConfiguration = x;
            }
            testProgramConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                testProgramConfiguration.Profile = profile;
            }
            // The configuration holds exactly one record and one UUT object, and its call entry is
            // DataCenter.
            testProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { calibrationRecord };
            testProgramConfiguration.Configuration = uutConfiguration;
            if (uutConfiguration.CurrentUUTType != null)
            {
                testProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            testProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo> { uutBaseInfo };
            return testProgramConfiguration;
        }
        #endregion

        #region private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration)
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo uutInfo = new UUTBaseInfo();
            // A null input yields a base UUTBaseInfo, but when no previous record exists the value
            // is replaced below regardless.
            if (x != null)
            {
                uutInfo = x;
            }
            // Without history a fresh flowmeter gauge info is created with the configuration's
            // current UUT type, a fixed subtype ID, empty name and factory number, and default
            // service condition and medium.
            if (!IsExistLast)
            {
                uutInfo = new FLOWDeltaPressureFlowmetersGaugeInfo();
                FLOWDeltaPressureFlowmetersGaugeInfo gupInfo = uutInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
                uutInfo.UUTType = uutConfiguration.CurrentUUTType;
                uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                uutInfo.UUTName = String.Empty;
                uutInfo.FactoryNo = String.Empty;
                FLOWDeltaPressureFlowmetersGaugeInfo setInfo = uutInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
                //设置默认的使用条件
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the list entry whose ID matches the global default service condition;
                    // FirstOrDefault gives null when none matches.
                    setInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                //设置默认的工作介质
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    // The first work medium in the list is the default.
                    setInfo.WorkMeidum = WorkMediumList[0];
                }
            }
            // A missing subtype falls back to a fixed subtype ID; an existing one is reloaded by
            // its own ID so the object comes from UUTTypeHelper.
            if (uutInfo.SubUUTType == null) uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010); else uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutInfo.SubUUTType.UUTTypeID);
            
            FLOWDeltaPressureFlowmetersGaugeInfo dialInfo = uutInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            // Every path ends by setting the service condition to the global default object,
            // replacing the list entry chosen above or the value carried over from the previous
            // record.
            dialInfo.ServiceCondition =GlobalParam.Instance.DefaultServiceCondition;
            return uutInfo;
        }
        #endregion

        #region public override void CreateByCalibrationRecord(CalibrationRecord record)
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marking the record as not new makes RangeTextChanged skip its full rebuild for
            // edited records.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITFLOWDELTAPRESSUREFLOWMETERSCALRECORD");
            CalRecord = record;
            // Records saved without a test configuration get one that holds just this record, its
            // UUT configuration and type, and a base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // Legacy records with an Unknow business type are treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            //设置默认的检定规程
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            FLOWDeltaPressureFlowmetersGaugeInfo info = CalRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            // Re-points the service condition at the list entry with the same ID so the selection
            // uses the same object instance as ServiceConditionList.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (info.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    info.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // If the service condition is still Unknown, the entry matching the global default ID
            // is used, which may be null when the list has no match.
            if (info.ServiceCondition == ServiceConditionType.Unknown)
                if (ServiceConditionList != null) info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            // An empty work medium falls back to the first list entry.
            if (String.IsNullOrEmpty(info.WorkMeidum)) info.WorkMeidum = WorkMediumList[0];
            // Each existing data set is linked to the record's UUT info and the record is flagged
            // as calculated.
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
            // The command objects are rebuilt for the adopted record; the visualizer has been
            // imported by now, since this runs after construction.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }
        #endregion

        #region public override void FormLoad()
        /// <summary>
        /// 界面加载时，同步选择列表和测试数据
        /// </summary>
        public override void FormLoad()
        {
            // The synchronisation below only runs when the UUT info is a PressureSensorInfo.
            PressureSensorInfo pti = CalRecord.UUTInfo as PressureSensorInfo;
            if (CalRecord.AsFoundData != null)
            {
                // Present data sets get the global accuracy grades, and the HasValue flags record
                // which data sets exist.
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;
            if (pti != null)
            {
                // Each selection is replaced by the matching list entry (by ID, FS percent, type
                // ID or name), so selections refer to list instances; a value with no match
                // becomes null.
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                if (String.IsNullOrEmpty(pti.PowerSupplyUnit)) pti.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                pti.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pti.OutputSignalUnit).FirstOrDefault().Name;
            }
            // Test items for both data sets are rebuilt after the base load, and InitialTestItem
            // returns at once for a null data set.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            // Cycle visibility follows the test data's profile here, while InitilizeProfile uses
            // the configuration profile; both apply the same 3, 2 or other rule.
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
        #endregion

        #endregion

        #region #region 事件处理方法（Action、Event、Command、TextChange、PropertyChanged等等）
        #region 传感器类型改变时，更改表格

        /// <summary>
        /// 传感器类型改变时，更改表格
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            // Changing the sensor type keeps the profile and points and only re-filters the
            // calibration items.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        #endregion

        #region 分辨力改变
        /// <summary>
        /// 分辨力改变
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (CalRecord.UUTInfo == null)
                return;
            // Nothing happens without UUT info; otherwise the existing data objects keep their
            // profile and only digits, grades and result are refreshed.
            RedoInitializeTestData(false);
        }
        #endregion

        #region 使用条件改变时
        /// <summary>
        /// 使用条件改变时
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        #endregion

        #region 量程文本输入改变时
        /// <summary>
        /// 量程文本输入改变时
        /// </summary>
        private void RangeTextChanged()
        {
            // Only new records rebuild everything on a range edit, including a new profile and
            // point division; edited records keep their saved points.
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }
        #endregion

        #region 选择公称范围的上下限时，将上下限的值赋给上下限选择框
        /// <summary>
        /// 选择公称范围的上下限时，将上下限的值赋给上下限选择框
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSensorInfo sensorInfo = CalRecord.UUTInfo as PressureSensorInfo;
            // The range unit is taken from the lower bound's unit text, so the bound unit
            // selection decides the whole range's unit.
            sensorInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(sensorInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }
        #endregion

        #region 示值精度更改时
        /// <summary>
        /// 示值精度更改时
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // A changed accuracy only refreshes grades and digits on the current data objects.
            RedoInitializeTestData(false);
        }
        #endregion

        #endregion

        #region 数据校验、计算相关方法

        #region 初始化测试数据、校准记录测试数据
        private void InitializeAccuracyList()
        {
            // Each configured percentage becomes a verification-level PressureAccuracy in the same
            // order as the global list; an empty global list leaves AccuracyList empty, and
            // Degrade then has no grades to step through.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accuracys = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracys.Length; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = accuracys[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
        }

        /// <summary>
        /// 初始化测试记录
        /// 包括修理前记录，检定记录，修理后记录
        /// </summary>
        /// <param name="data">压力测试记录</param>
        /// <returns>压力测试记录</returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // With initialAllInfo true the profile is rebuilt from the UUT range first, so the new
            // data object below is created against that profile.
            FLOWDeltaPressureFlowmetersGaugeInfo uutInfo = CalRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            // The configuration profile is rebuilt only when initialAllInfo is true.
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(uutInfo);
            if (data != null)
            {
                //将输入的记录为null，则重新生成记录时会丢失原来的类型强制类型（修理前，检定,修理后）
                TestDataType dataType = data.DataType;
                // The data type is saved before the object may be replaced so the new object keeps
                // its as-found or as-left role.
                if (initialAllInfo)
                {
                    // A full rebuild creates a new test data object with the current UUT info,
                    // profile and global accuracy; with false the caller's object is kept and only
                    // the fields below change.
                    data = new Process_FLOW_DeltaPressureFlowmeters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = dataType;
                // Reference values carry one more decimal digit than UUT readings, whose digit
                // count is derived from the UUT resolution.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                // Only a full rebuild reinitialises the profile and calibration items; lighter
                // refreshes leave points and items untouched.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }
        /// <summary>
        /// 当新建记录时，初始化检定点
        /// </summary>
        /// <param name="dataType">测试数据类型</param>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Always rebuilds the configuration profile from the UUT range before creating the
            // data set, then attaches that profile to the new data.
            FLOWDeltaPressureFlowmetersGaugeInfo uutInfo = CalRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(uutInfo);
            TestDataBase data = new Process_FLOW_DeltaPressureFlowmeters_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile
                , GlobalParam.Instance.PressureSensor.Accuracy);

            data.DataType = dataType;
            // The UUT decimal digits come from whatever the constructor set, since this method
            // does not derive them from the resolution.
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }
        /// <summary>
        /// 初始化测试项目
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // A null data set is skipped, which lets callers pass AsLeftData without checking it.
            if (testdata == null) return;
            FLOWDeltaPressureFlowmetersGaugeInfo dialInfo = CalRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;

            ObservableCollection<CalibrationItem> allItem = new ObservableCollection<CalibrationItem>();
            // The first call stores an empty item configuration and passes an empty list on; later
            // calls pass only the configured items whose service condition equals the UUT's.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null,
                SerializerFactory.BinarySerialize(allItem));
            }
            else
                allItem = new ObservableCollection<CalibrationItem>(
                    CalRecord.CalibrationInfo.CalibrationItemConfig.Where(
                    t => t.ServiceCondition == dialInfo.ServiceCondition));
            // Only the flowmeter test data type builds items; other types are left unchanged.
            Process_FLOW_DeltaPressureFlowmeters_TestData pTest = testdata as Process_FLOW_DeltaPressureFlowmeters_TestData;
            if (pTest != null)
            {
                pTest.InitialCalibrationItems(allItem);
            }
        }
        /// <summary>
        /// 初始化校准检定项目
        /// </summary>
        private FLOWDeltaPressureFlowmetersCalibrationProfile InitializeProfile(FLOWDeltaPressureFlowmetersGaugeInfo pInfo)
        {
            // An existing flowmeter profile on the record's test data is reused and modified in
            // place, so its other settings survive; otherwise a new profile is created.
            FLOWDeltaPressureFlowmetersCalibrationProfile profile = new FLOWDeltaPressureFlowmetersCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null &&
                CalRecord.TestData.Profile is FLOWDeltaPressureFlowmetersCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as FLOWDeltaPressureFlowmetersCalibrationProfile;
            }
            // Profile limits and unit come from the UUT's input range; for example 0 to 100 with
            // five symmetric set points is then divided by AutoDivideSetPoints.
            profile.UpValue = pInfo.InputUpValue;
            profile.DownValue = pInfo.InputDownValue;
            profile.ValueUnit = pInfo.InputUnitStr;
            // These defaults replace any cycles, point count or division method held by a reused
            // profile, so each rebuild returns to one cycle and five points.
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);

            return profile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            Process_FLOW_DeltaPressureFlowmeters_TestData pTestData = data as Process_FLOW_DeltaPressureFlowmeters_TestData;
            if (pTestData != null)
            {
                // The test data rebuilds its own profile, and the configuration profile then
                // follows the data's profile so both refer to the same object.
                pTestData.InitilizeProfile(true);
            }
            CalRecord.TestConfiguration.Profile = pTestData.Profile;

            // Same cycle-visibility rule as FormLoad, here driven by the configuration profile
            // that was just updated.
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

        #region 精度、分辨力、作用线等条件更改时，重新初始化测试数据

        /// <summary>
        /// Data sets that are null are skipped, so a record holding only AsFoundData refreshes only
        /// that data; each result replaces the stored data set.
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
        #endregion

        #region 数据校验相关（数据校验、校验设备、校验数据等等）
        #region public override bool ValidBaseInfo(ref string errorMessage)
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isValid = true;

            // Starts from the base result and appends one localized line per failed check, so
            // every problem is reported in a single message rather than stopping at the first.
            isValid = base.ValidBaseInfo(ref errorMessage);
            FLOWDeltaPressureFlowmetersGaugeInfo info = CalRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            if (String.IsNullOrEmpty(info.UUTName))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }


            // An Unknown service condition counts as a missing field.
            if (info.ServiceCondition == ServiceConditionType.Unknown)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The range fails on NaN bounds, a missing unit, or a lower bound not below the upper
            // when either is positive; for example 5 to 5 fails, while 0 to 0 and -10 to -20 pass
            // because neither bound is positive.
            if (
                    double.IsNaN(info.InputDownValue)
                    || double.IsNaN(info.InputUpValue)
                    || info.InputUnitStr == null
                    || ( ( info.InputDownValue > 0 || info.InputUpValue > 0 ) && info.InputDownValue >= info.InputUpValue)
                  )
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The resolution must be a positive number; NaN, 0 and negatives fail.
            if (double.IsNaN(info.Resolution) || info.Resolution <= 0)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return isValid;
        }
        #endregion
        #endregion

        #region 计算、降级相关方法

        /// <summary>
        /// 绑定压力测试数据
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        /// <param name="testData">测试数据</param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Padding is only done for the flowmeter test data type; other types are left
            // unchanged.
            Process_FLOW_DeltaPressureFlowmeters_TestData ptData = testData as Process_FLOW_DeltaPressureFlowmeters_TestData;
            if (ptData != null)
            {
                ptData.PaddingTestData();
            }
        }

        /// <summary>
        /// 计算，并根据计算结果决定是否显示降级
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            // The degrade flag is only updated when the base calculation succeeded.
            bool isCalculated = base.Calculate(isShowMessage);
            if (isCalculated)
            {
                Process_FLOW_DeltaPressureFlowmeters_TestData testData;
                // As-left data takes precedence when present, since it is the final state;
                // otherwise the as-found data decides.
                if (CalRecord.AsLeftData != null)
                {
                    testData = CalRecord.AsLeftData as Process_FLOW_DeltaPressureFlowmeters_TestData;
                }
                else
                {
                    testData = CalRecord.AsFoundData as Process_FLOW_DeltaPressureFlowmeters_TestData;
                }
                // The degrade option is shown whenever the chosen data does not pass.
                IsShowDegrade = !testData.GetIsDataCalcPass();
            }
            return isCalculated;
        }

        #region 降级时，更改压力精度为下一点准确度
        /// <summary>
        /// 降级时，更改压力精度为下一点准确度
        /// </summary>
        public override void Degrade()
        {
            PressureSensorInfo pressureInfo = CalRecord.UUTInfo as PressureSensorInfo;
            // The current grade is saved first so CancelDegradeNotSave can restore it from any
            // exit of this method.
            pressureInfo.OriginalAccuracy = pressureInfo.Accuracy;
            // Each pass moves the accuracy one step down the list when it equals the current
            // entry, then recalculates; for [0.1, 0.2, 0.5] starting at 0.1, pass one moves to 0.2
            // and pass two to 0.5, and the loop ends after Count - 1 passes.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                //当前等级时，取下一等级
                if (pressureInfo.Accuracy == AccuracyList[i])
                {
                    pressureInfo.Accuracy = AccuracyList[i + 1];
                }
                // The recalculation runs on every pass, even when no entry matched, and updates
                // IsShowDegrade.
                Calculate(false);
                if (IsShowDegrade == false)
                {
                    IsShowCancelDegrade = true;
                    // On the first passing grade the user confirms it; answering anything but Yes
                    // restores the original grade and recalculates, and either answer ends the
                    // method.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                         String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pressureInfo.Accuracy)
                         ) != System.Windows.MessageBoxResult.Yes)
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
            // Reaching here means no lower grade passed, so the user is informed and the original
            // grade is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();

        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // The grade is restored before the base cancel logic runs, so that logic sees the
            // original accuracy.
            CancelDegradeNotSave();
            base.CancelDegrade();

        }

        private void CancelDegradeNotSave()
        {
            //从原始准确度中取出准确度
            PressureSensorInfo pressureInfo = CalRecord.UUTInfo as PressureSensorInfo;
            // Puts back the saved grade, clears the saved copy and hides the cancel option, then
            // recalculates so the degrade flag matches the restored grade.
            pressureInfo.Accuracy = pressureInfo.OriginalAccuracy;
            pressureInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }
        #endregion
        #endregion




        public override void NewCalibration()
        {
            base.NewCalibration();
        }

        #region 新生成一个校准方案

        public override void NewCalibrationProfile()
        {
            // Works on a clone of the current profile, so the dialog's edits only reach the data
            // when it is confirmed.
            if (CalRecord.TestData == null) return;
            CalibrationProfileBase pFile = CalRecord.TestData.Profile.Clone() as FLOWDeltaPressureFlowmetersCalibrationProfile;
            if (CalRecord.UUTInfo == null) return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            bool isCanChanged = true;
            if (CalRecord.CalibrationInfo != null)
            {
                // A record whose result is already Pass or UnPass is passed to the profile dialog
                // with changes disabled.
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                    || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    isCanChanged = false;
            }
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, pFile, true, isCanChanged, base.MyViewWindow, "");
            // If the dialog is cancelled the data is left unchanged.
            if (helper.IsOK == false) return;
            pFile = helper.Profile;
            // The record is marked as not calculated because its points may have changed.
            CalRecord.CalibrationInfo.IsCalculation = false;
            // Both data sets receive the edited profile and rebuild from it, and InitilizeProfile
            // also updates the configuration profile and cycle flags.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = pFile;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = pFile;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }
        #endregion
        #endregion
        #region private UUTRangeInfo
        
        /// <summary>
        /// 温度类型
        ///</summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { this.SetPropertyValue<List<Selbera.Domain.Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }
        /// <summary>
        /// 传感器类型
        ///</summary>
        public List<RTDSignalType> FLOWSensorTypeList
        {
            get { return _FLOWSensorTypeList; }
            set { this.SetPropertyValue<List<RTDSignalType>>(ref _FLOWSensorTypeList, value, "FLOWSensorTypeList"); }
        }
        #endregion
        #region Private 方法体
        #region 刷新曲线数据
        
        private List<Selbera.Domain.Unit> _TemperatureUnitList;

        private List<RTDSignalType> _FLOWSensorTypeList;
        /// <summary>
        /// 刷新曲线数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // Axes come from the UUT's input range horizontally and from its output range and
            // full-scale accuracy vertically.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            FLOWDeltaPressureFlowmetersGaugeInfo pInfo = CalRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            // 设置横坐标最小值,最大值
            SetHorizontalByRange(pInfo.InputUpValue,pInfo.InputDownValue );
            // 设置纵坐标最大值,最小值
            SetVerticalRangeByAccuracy(pInfo.OutputRangeUp, pInfo.OutputRangeDown, pInfo.FullScaleAccuracy);

            #region 设置校前数据
            if (CalRecord.AsFoundData != null)
            {
                // The chart is filled only when the data has a Pass or UnPass status; any other
                // status clears it.
                CalibrationRecordTestItemStatus tempStatus = CalRecord.AsFoundData.IsPass();
                if (tempStatus == CalibrationRecordTestItemStatus.Pass || tempStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    Process_FLOW_DeltaPressureFlowmeters_TestData testDataNew = CalRecord.AsFoundData as Process_FLOW_DeltaPressureFlowmeters_TestData;
                    AsFoundChartTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE")
                        , LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testDataNew.UUTInfo.UUTType.UUTTypeID).ResxName)
                        , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    string hor = "";
                    string ver = "";
                    AsFoundChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hor);
                    AsFoundChartVerTitle = CombineVerticalHeader(ver);
                    ObservableCollection<ChartPoint> AsFoundDatapoints = Process_FLOW_DeltaPressureFlowmeters_TestData.GetChartPointList(testDataNew);
                    // When every point has zero tolerance, or there are no points since All is
                    // true on an empty list, the chart points are set to null instead of being
                    // drawn.
                    if (AsFoundDatapoints.All(p => p.Tolerance == 0) == true)
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = AsFoundDatapoints;
                }
                else
                {
                    AsFoundChartPoint = null;
                }
            }
            else
            {
                AsFoundChartPoint = null;
            }
            #endregion

            #region 设置校后数据
            // The as-left chart follows the same rules as the as-found chart, using the as-left
            // title text.
            if (CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus tempStatus = CalRecord.AsLeftData.IsPass();
                if (tempStatus == CalibrationRecordTestItemStatus.Pass || tempStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    Process_FLOW_DeltaPressureFlowmeters_TestData testDataNew = CalRecord.AsLeftData as Process_FLOW_DeltaPressureFlowmeters_TestData;
                    AsLeftChartTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE")
                        , LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(testDataNew.UUTInfo.UUTType.UUTTypeID).ResxName)
                        , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    string hor = "";
                    string ver = "";
                   
                    AsLeftChartHorTitle =
                        String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hor);
                    AsLeftChartVerTitle =
                        CombineVerticalHeader(ver);
                    ObservableCollection<ChartPoint> AsLeftDatapoints = Process_FLOW_DeltaPressureFlowmeters_TestData.GetChartPointList(testDataNew);
                    if (AsLeftDatapoints.All(p => p.Tolerance == 0) == true)
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = AsLeftDatapoints;
                }
                else
                {
                    AsLeftChartPoint = null;
                }
            }
            else
            {
                AsLeftChartPoint = null;
            }
            #endregion
        }
        /// <summary>
        /// The third argument is used as a full-scale percentage rather than a resolution.
        /// </summary>
        public void SetVerticalRangeByAccuracy (double up,  double down,double resolution)
        {
            //计算分辨率
            double minValue = Math.Abs(up - down) * resolution*0.01;
            // The span cancels out, leaving the absolute percentage: for up 20, down 4 and 0.5 the
            // minimum is 16 × 0.5 × 0.01 = 0.08 and the result is 0.08 / 16 × 100 = 0.5; when up
            // equals down the result is 0/0, which is NaN.
            double accuracy = Math.Abs(minValue / (up - down)*100);
            Range<double> range = new Range<double>(-1 * accuracy, accuracy);
            // The band of ±accuracy is widened by 2.2, so 0.5 gives ±1.1, and the current, minimum
            // and maximum vertical ranges are all set to that same band.
            VerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            MinVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            MaxVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);

        }
        #endregion
        #endregion
    }
}
