/*
 * Drives the data-entry screen for a thermocouple temperature-switch calibration record, on top of
 * DataProgramViewModelBase. A new record goes through InitializeCalibrationRecord, which seeds UUT
 * info, test configuration and calibration info from the last saved record of the same UUT type
 * when one loads, and otherwise from defaults. An existing record goes through
 * CreateByCalibrationRecord, which fills in gaps. FormLoad then points UUT values at the dropdown
 * lists built in the constructor and builds the test-item tables. CalRecord is the shared state:
 * InitializeProfile rebuilds its TestConfiguration.Profile, and the selection-change handlers
 * rebuild the as-found and as-left data either fully or only their digits and grades, while
 * Calculate, Degrade and the cancel methods step the accuracy grade through AccuracyList and
 * recalculate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 热电偶温度开关校准数据录入VM
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_TCSwitchesVM")]
    public class TCSwitchesDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// Set once in the constructor to the view key that View returns; the toolbar command
        /// objects receive it when they are created.
        /// </summary>
        private string _View;
        private string _Title;
        /// <summary>
        /// Toolbar command objects, rebuilt in both InitializeCalibrationRecord and
        /// CreateByCalibrationRecord with the CalRecord just assigned.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// Dropdown sources, all filled in the constructor; InitializeUUTBaseInfo,
        /// CreateByCalibrationRecord and FormLoad read them, so they must exist before any record
        /// is set up.
        /// </summary>
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        private ObservableCollection<string> _WorkMediumList;
        private List<PressureSensorType> _PressureSensorTypeList;
        private ObservableCollection<double> _ResolutionList;
        private List<SensorLinearType> _SensorLinearTypeList;
        private List<SensorWorkLine> _SensorWorkLineList;
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private List<ElectricSignalUnit> _PowerSupplyUnitList;
        /// <summary>
        /// Only stored and raised for binding here; nothing in this class sets it.
        /// </summary>
        private bool _IsLinearSensor;
        /// <summary>
        /// Visibility flags for the three cycle columns; FormLoad and InitilizeProfile set them
        /// from the profile's Cycles.
        /// </summary>
        private bool _IsShowCycle1Data;
        private bool _IsShowCycle2Data;
        private bool _IsShowCycle3Data;

        /// <summary>
        /// View名称
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// 功能标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        #region TM属性
        
        /// <summary>
        /// 维护UUT信息
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        /// <summary>
        /// 维护标准器信息
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        /// <summary>
        /// 维护实验室设备信息
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        /// <summary>
        /// 维护测试数据
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        #endregion

        #region 问题值
        /// <summary>
        /// UUT量程单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// 使用条件List
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// 级次数据集合
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        /// <summary>
        /// 工作介质List
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// 采用压力类型List
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// 分辨力List
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// 线性类型List
        /// </summary>
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }

        /// <summary>
        /// 工作制List
        /// </summary>
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }

        /// <summary>
        /// 输出信号单位List
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        /// <summary>
        /// 电源电压单位List
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }

        /// <summary>
        /// 线性传感器
        /// </summary>
        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }

        /// <summary>
        /// 是否展示第一个周期测量值
        /// </summary>
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        /// <summary>
        /// 是否展示第二个周期测量值
        /// </summary>
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        /// <summary>
        /// 是否展示第三个周期测量值
        /// </summary>
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }


        /// <summary>
        /// 外观检查合格条件说明
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get
            {
                // Fixed text returned as is, not passed through LanguageHelper, unlike
                // InsulationResistanceMsgItem below.
                return "压力传感器的铭牌应完整、清晰，应具有出厂编号、型号规格、测量范围等信息;\r\n" +
                    "产品名称、准确度等级、制造厂的名称或商标、额定工作电压(或电流)、输出信号、最大过载压力、制造计量器具许可标志及编号\r\n" +
                    "等信息可以根据情况在铭牌上增加，或在附带的技术文件中进行完整说明;差压传感器的高压(十或H) 和低压(一或L)接嘴应有明确的永久性标志。";
            }
        }

        /// <summary>
        /// 外观检查合格条件说明
        /// </summary>
        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                return "压力传感器的配套零部件应完好无损，外观不应有影响计量性能的锈蚀或损伤。各部件应装配牢固，不应有松动、脱焊或接触不良等现象。";
            }
        }

        /// <summary>
        /// 外观检查合格条件说明
        /// </summary>
        public string ApperanceCheckMsgThirdItem
        {
            get
            {
                return "压力传感器的电源输入端和信号输出端应有明确的区别标志，在附带的技术文件中应对各端子连线进行完整说明。";
            }
        }

        /// <summary>
        /// 外观检查合格条件说明
        /// </summary>
        public string ApperanceCheckMsgFourthItem
        {
            get
            {
                return "使用中的压力传感器应有上一周期的检定证书，新制造的压力传感器应有出厂合格证书。";
            }
        }

        /// <summary>
        /// 密封性合格条件说明
        /// </summary>
        public string TightnessMsgItem
        {
            get
            {
                // Fixed pass criterion shown to the user; no value is checked against it in this
                // class.
                return "压力值下降(或上升)不得超过试验压力的1% ";
            }
        }

        /// <summary>
        /// 绝缘电阻合格条件说明
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            get
            {
                // The only pass-criterion text here that is looked up through LanguageHelper.
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONRESISTANCEMSGITEM");
            }
        }

        #endregion


        #region IDelegateCommand
        
        /// <summary>
        /// 窗体装载命令
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        
        /// <summary>
        /// 采用压力类型改变命令
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 分辨力改变命令
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 使用条件改变命令
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 量程改变命令
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 压力单位改变命令
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 级次改变命令
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 压力线性类型命令
        /// </summary>
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }
        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        public TCSwitchesDataProgramViewModel()
        {
            // MEF fills the [Import] field below after the constructor returns, so this assignment
            // does not block injection; the visualizer is first used when the toolbar command
            // objects are created.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_TCSwitches_DataProgramView";
            // FormLoad reads CalRecord, so a record must already be set through
            // InitializeCalibrationRecord or CreateByCalibrationRecord when this command runs.
            ActivateCommand = new DelegateCommand(FormLoad);
            // Each selection command maps to a private handler below; the handlers differ in how
            // much they rebuild: item tables only, a light reset of digits and grades, or a full
            // rebuild.
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(new Action(PressureSensorTypeSelectionChanged));
            ResolutionSelectionChangedCommand = new DelegateCommand(new Action(ResolutionSelectionChanged));
            ServiceConditionSelectionChangedCommand = new DelegateCommand(new Action(ServiceConditionSelectionChanged));
            RangeTextChangedCommand = new DelegateCommand(new Action(RangeTextChanged));
            RangeUnitSelectionChangedCommand = new DelegateCommand(new Action(RangeUnitSelectionChanged));
            AccuracySelectionChangedCommand = new DelegateCommand(new Action(AccuracySelectionChanged));

            // The lists are loaded here, before any record is initialized, because
            // InitializeUUTBaseInfo picks its defaults from ServiceConditionList and
            // WorkMediumList.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Reads GlobalParam's pressure-sensor accuracy list, so those settings must be loaded
            // before this view model is created.
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Six resolution choices, from 1 down to 0.00001, each a tenth of the one before.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // Thermocouple signal types and temperature units come from the domain model's TC and
            // RTD signal helpers.
            TCSensorTypeList = Cal2.DomainModel.TCSignalType.GetTCSignals();

            TemperatureUnitList = Cal2.DomainModel.RTDSignalType.GetTemperatureList();
        }

        /// <summary>
        /// 获得视图窗体的句柄
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer;

        /// <summary>
        /// 校准记录初始化
        /// </summary>
        /// <param name="record">校准记录</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            //配置
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;
            // Starts from empty objects; the branch below replaces them with data from the last
            // record when one is found.
            CalibrationInfo calibrationInfo = new CalibrationInfo();
            calibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            TestProgramConfiguration currentTestProgramConfiguration = new TestProgramConfiguration();
            UUTBaseInfo currentUUTInfo = new TCSwitchesGaugeInfo();
            CalibrationProfileBase calibrationProfile = new CalibrationProfileBase();

            bool IsExistLast = false;
            CalibrationRecord lastR = null;
            try
            {
                // Looks up the newest saved record for this UUT type and configuration ID. A
                // failure is only reported through ExceptionHelper and leaves lastR null, so the
                // record is then built from defaults.
                lastR = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

            // Carries over UUT info, profile and lab device list from the previous record. The
            // verifier is reset to the logged-in user and the date to now on the copied profile.
            if (lastR != null)
            {
                currentUUTInfo = lastR.UUTInfo;
                // The UUT type is fetched again by its ID through UUTTypeHelper instead of being
                // kept from the loaded record.
                currentUUTInfo.UUTType = UUTTypeHelper.GetUUTType(lastR.UUTInfo.UUTType.UUTTypeID);
                calibrationProfile = lastR.TestData.Profile;
                calibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                calibrationProfile.CalibrationDate = DateTime.Now;
                calibrationInfo.CalibrationDeviceList = lastR.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }

            // UUT info is settled first because both the test configuration and the calibration
            // info take it as input.
            currentUUTInfo = InitializeUUTBaseInfo(currentUUTInfo, uutTConfiguration, IsExistLast);
            // The cast yields null when the last profile is not a TCSwitchesCalibrationProfile,
            // and InitializeTestProgramConfiguration then falls back to a plain base profile.
            currentTestProgramConfiguration = InitializeTestProgramConfiguration(currentTestProgramConfiguration, record, uutTConfiguration, currentUUTInfo, calibrationProfile as TCSwitchesCalibrationProfile);
            // calibrationInfo is non-null here, so it is filled in place and keeps any device list
            // copied from the last record.
            calibrationInfo = InitializeCalibrationInfo(calibrationInfo, uutTConfiguration, currentUUTInfo);

            //基本信息
            this.CalRecord = record;
            //手动创建数据录入创建校准记录置为true

            this.CalRecord.JJGCalibrationMode = true;
            //校准信息
            this.CalRecord.CalibrationInfo = new CalibrationInfo();
            this.CalRecord.CalibrationInfo = calibrationInfo;
            //校准项目参数
            this.CalRecord.TestConfiguration = new TestProgramConfiguration();
            this.CalRecord.TestConfiguration = currentTestProgramConfiguration;
            //UUT基本信息
            this.CalRecord.UUTInfo = new UUTBaseInfo();
            this.CalRecord.UUTInfo = currentUUTInfo;

            //工具条绑定
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            // Toolbar commands are built only after CalRecord is assigned, since each one takes
            // the record and the View key.
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // Each data set is first built with a temporary AccuracyGradesSetting and then passed
            // to InitializeData with a full rebuild. That replaces it with a new object that uses
            // the global pressure-sensor accuracy and a profile rebuilt from the UUT range. Each
            // full rebuild also overwrites TestConfiguration.Profile, so a profile carried over
            // from the last record ends up with one cycle and one set point.
            CalRecord.AsFoundData = new Process_TC_Switches_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            CalRecord.AsLeftData = new Process_TC_Switches_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);

            // Both sets are tagged as as-found-and-as-left before the as-left set is dropped
            // below, so the new record carries a single as-found set of that type.
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            (CalRecord.AsFoundData as Process_TC_Switches_TestData).IsAllValueCalculatedValid = (CalRecord.AsFoundData as Process_TC_Switches_TestData).IsAllValueCalculatedValid = false;
            // InitialTestItem and RedoInitializeTestData skip a null set, and FormLoad clears
            // IsAsLeftDataHasValue, so later steps work on as-found data only.
            CalRecord.AsLeftData = null;

            // When a previous record was reused, the record's TestData, if present, is pointed at
            // the configuration profile so that both refer to the same object.
            if (IsExistLast)
            {
                if (this.CalRecord.TestData != null)
                    this.CalRecord.TestData.Profile = this.CalRecord.TestConfiguration.Profile;
            }


            // Title uses the localized text for a new record; CreateByCalibrationRecord uses the
            // edit text.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTCSWITCHESCALRECORD");
        }

        /// <summary>
        /// 初始化校准信息
        /// </summary>
        /// <param name="x">已有的校准信息</param>
        /// <param name="uutTConfiguration">UUT配置信息</param>
        /// <param name="uutBaseInfo">UUT基本信息</param>
        /// <returns>校准信息</returns>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            // A null x gets a fresh CalibrationInfo; otherwise x itself is filled in place and
            // returned.
            CalibrationInfo calibrationInfo = new CalibrationInfo();

            if (x != null)
            {
                calibrationInfo = x;
            }

            //工业规范
            calibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            // The norm list is always rebuilt from the configuration, so norms held by a reused
            // object are replaced; a null IndustryNorms leaves the list empty.
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calibrationInfo.IndustryNormList.Add(industryNorm);
                }
            }

            // The first norm supplies the record's code and name; with an empty list, the code and
            // name keep whatever values they had.
            if (calibrationInfo.IndustryNormList != null && calibrationInfo.IndustryNormList.Count > 0)
            {
                calibrationInfo.IndustryNormCode = calibrationInfo.IndustryNormList[0].Code;
                calibrationInfo.IndustryNormName = calibrationInfo.IndustryNormList[0].Name;
            }

            // After the record number is set, the certificate number is cleared and the interval
            // fields are filled. The due date is then computed from today plus CalIntervalValue,
            // whose Value is read directly, so InitializeCalibrationInterval must have set it.
            SetRecordNo(calibrationInfo, uutBaseInfo);

            //证书编号=""
            calibrationInfo.CertificateNo = "";
            //校准周期相关信息
            InitializeCalibrationInterval(calibrationInfo, uutBaseInfo);
            //校准日期
            calibrationInfo.CalibrationDate = DateTime.Now;
            //校准间隔类型
            calibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            //失效日期
            calibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationInfo.CalibrationDate, calibrationInfo.CalIntervalValue.Value, calibrationInfo.CalIntervalDateTypeObject);
            //核验日期
            calibrationInfo.VerificationDate = null;
            //收表日期
            calibrationInfo.ReceivedDate = uutBaseInfo.ReceivedDate;

            //初始化环境参数设置
            GlobalDAO.GetEnvironmentInfo(calibrationInfo);

            //证书内容
            calibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            //检定员
            calibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            //审核员
            calibrationInfo.Auditor = null;
            //审核状态
            calibrationInfo.AuditStatus = null;
            //已送传状态
            calibrationInfo.UploadStatus = null;
            //已送传日期
            calibrationInfo.UploadDate = null;
            //实验室信息
            calibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            //业务类型
            calibrationInfo.BusinessType = BusinessType.Calibration;

            // Verification date, auditor, audit and upload fields are cleared. Lab info comes from
            // the verifier's default laboratory, and business type is Calibration, while
            // CreateByCalibrationRecord maps an unknown type to Verification.
            return calibrationInfo;
        }

        /// <summary>
        /// 校准项目配置信息
        /// </summary>
        /// <param name="x">校准项目配置信息</param>
        /// <param name="calibrationRecord">校准记录</param>
        /// <param name="uutConfiguration">配置信息</param>
        /// <param name="uutBaseInfo">UUT基本信息</param>
        /// <param name="profile">检定方法</param>
        /// <returns>校准项目配置信息</returns>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            // A null x gets a fresh configuration; otherwise x is filled in place and returned.
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();

            if (x != null)
            {
                testProgramConfiguration = x;
            }

            // Profile defaults to a plain CalibrationProfileBase and is replaced only when a
            // non-null profile was passed in.
            testProgramConfiguration.Profile = new CalibrationProfileBase();

            if (profile != null)
            {
                testProgramConfiguration.Profile = profile;
            }

            // The configuration lists exactly one record and one UUT object, the ones being
            // created now.
            testProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            testProgramConfiguration.Configuration = uutConfiguration;

            // A null CurrentUUTType leaves UUTType as it was.
            if (uutConfiguration.CurrentUUTType != null)
            {
                testProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }

            // CallEntry marks the configuration as entered from the data center.
            testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            testProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { uutBaseInfo };

            return testProgramConfiguration;
        }

        /// <summary>
        /// 初始化UUT基本信息
        /// </summary>
        /// <param name="x">已有的UUT基本信息</param>
        /// <param name="uutConfiguration">UUT配置信息</param>
        /// <param name="IsExistLast">是否存在上次信息</param>
        /// <returns>UUT基本信息</returns>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            // x is used when given, but is replaced below whenever no previous record exists.
            UUTBaseInfo uutBaseInfo = new UUTBaseInfo();

            if (x != null)
            {
                uutBaseInfo = x;
            }

            // A new record gets a blank TCSwitchesGaugeInfo: configured UUT type, a fixed sub-type
            // ID, empty name and factory number, the service condition whose ID matches the global
            // default, and the first work medium.
            if (!IsExistLast)
            {
                uutBaseInfo = new TCSwitchesGaugeInfo();
                uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);//普通型
                uutBaseInfo.UUTName = string.Empty;
                uutBaseInfo.FactoryNo = string.Empty;
                TCSwitchesGaugeInfo pressureGaugeInfo = uutBaseInfo as TCSwitchesGaugeInfo;

                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // FirstOrDefault yields null when no entry carries the default ID.
                    pressureGaugeInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pressureGaugeInfo.WorkMeidum = WorkMediumList[0];
                }
            }

            // The sub-type is fetched again by its own ID so the instance comes from
            // UUTTypeHelper; a null sub-type falls back to a different fixed ID.
            if (uutBaseInfo.SubUUTType == null)
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(31002010);
            else
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutBaseInfo.SubUUTType.UUTTypeID);

            TCSwitchesGaugeInfo pi = uutBaseInfo as TCSwitchesGaugeInfo;
            // Overwrites any service condition chosen above or carried from the last record with
            // the global default instance.
            pi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            return uutBaseInfo;
        }

        /// <summary>
        /// 根据已有校准记录初始化
        /// </summary>
        /// <param name="record">已有的校准记录</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks an edit session; from now on RangeTextChanged no longer rebuilds the test data
            // when the range text changes.
            IsNew = false;

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTCSWITCHESCALRECORD");
            this.CalRecord = record;

            //从已有信息补充不全新信息
            if (this.CalRecord.TestConfiguration == null)
            {
                // A record saved without a test configuration gets one rebuilt from its
                // UUTConfiguration, holding only this record and an empty base profile.
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { this.CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // An unknown business type is read as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            //工业规范
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                // The first stored norm supplies code and name; an empty or null list leaves them
                // unchanged.
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // The stored UUT info is treated as a TCSwitchesGaugeInfo; its members are read
            // directly below.
            TCSwitchesGaugeInfo uutInfo = CalRecord.UUTInfo as TCSwitchesGaugeInfo;

            // Swaps the stored service condition for the list instance with the same ID, so the
            // dropdown finds it among its items; with no match the stored object stays.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (uutInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    uutInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // An Unknown condition falls back to the list entry whose ID equals the global
            // default, or to null if none matches.
            if (uutInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                uutInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            // An empty or null work medium defaults to the first entry of WorkMediumList.
            if (string.IsNullOrEmpty(uutInfo.WorkMeidum))
                uutInfo.WorkMeidum = WorkMediumList[0];
            
            // Each existing data set is pointed at the record's UUT info. IsCalculation becomes
            // true when either set exists; NewCalibrationProfile sets it back to false.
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

            //工具条绑定
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            // Toolbar commands are rebuilt here too, so they hold the record just loaded.
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// 窗体装载
        /// </summary>
        public override void FormLoad()
        {
            // The cast yields null when UUTInfo is not a PressureSensorInfo, and the dropdown
            // alignment below is then skipped.
            PressureSensorInfo pressureSensor = CalRecord.UUTInfo as PressureSensorInfo;

            if (CalRecord.AsFoundData != null)
            {
                // Both data sets take the global pressure-sensor accuracy settings; the HasValue
                // flags record which sets exist.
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

            //绑定下拉菜单的数据
            if (pressureSensor != null)
            {
                // Each selected value is replaced by the matching list instance: service condition
                // by ID, accuracy by FSPercent, sensor type by TypeID, output unit by name.
                // Service condition, accuracy and sensor type become null when nothing matches,
                // and an empty power supply unit takes the first unit's name.
                pressureSensor.ServiceCondition = ServiceConditionList.Where(t => t.ID == pressureSensor.ServiceCondition.ID).FirstOrDefault();
                pressureSensor.Accuracy = AccuracyList.Where(t => t.FSPercent == pressureSensor.Accuracy.FSPercent).FirstOrDefault();
                pressureSensor.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pressureSensor.SensorType.TypeID).FirstOrDefault();
                if (string.IsNullOrEmpty(pressureSensor.PowerSupplyUnit))
                    pressureSensor.PowerSupplyUnit = (PowerSupplyUnitList.FirstOrDefault()).Name;
                pressureSensor.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pressureSensor.OutputSignalUnit).FirstOrDefault().Name;
            }

            // base.FormLoad runs after the alignment and before the item tables are built from the
            // record's service condition.
            base.FormLoad();
            //初始化各个检定表格
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            //默认只是显示第一个周期
            if (CalRecord.TestData.Profile.Cycles == 3)
            {
                // The cycle columns shown follow Cycles, read through CalRecord.TestData. A value
                // of 3 shows all three, 2 shows the first two, and any other value, including 0 or
                // 1, shows only the first.
                IsShowCycle2Data = IsShowCycle3Data = IsShowCycle1Data = true;
            }
            else if (CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="isShowMessage">True 显示提示信息 False 不显示提示信息</param>
        /// <returns>计算处理成功返回True 计算处理失败返回False</returns>
        public override bool Calculate(bool isShowMessage)
        {
            // The extra step runs only when the base calculation succeeds; the base result is
            // returned unchanged.
            bool isSuccessful = base.Calculate(isShowMessage);

            if (isSuccessful)
            {
                TestDataBase testData = null;
                // As-left data takes precedence over as-found when deciding the outcome.
                if (this.CalRecord.AsLeftData != null)
                {
                    testData = this.CalRecord.AsLeftData as Process_TC_Switches_TestData;
                }
                else
                {
                    testData = this.CalRecord.AsFoundData as Process_TC_Switches_TestData;
                }

                // Degrade is offered when the chosen set fails its pass check. For example, a
                // failing as-found set with no as-left set makes IsShowDegrade true.
                IsShowDegrade = !testData.GetIsDataCalcPass();
            }

            return isSuccessful;
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // The current grade is saved so CancelDegradeNotSave can restore it.
            PressureSensorInfo p = CalRecord.UUTInfo as PressureSensorInfo;
            p.OriginalAccuracy = p.Accuracy;

            // Steps down through AccuracyList in order. When the current grade equals entry i, it
            // moves to entry i + 1, so the next pass matches again and keeps stepping. With grades
            // 0.1, 0.2, 0.5 and a current grade of 0.1, i = 0 moves to 0.2 and recalculates; if
            // that still fails, i = 1 moves to 0.5. If that fails too, the loop ends at i = 2. A
            // grade equal to the last entry never matches because the loop stops one short.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (p.Accuracy == AccuracyList[i])
                {
                    p.Accuracy = AccuracyList[i + 1];
                }

                // Calculate refreshes IsShowDegrade; false means the data now passes at the
                // current grade.
                Calculate(false);

                if (!IsShowDegrade)
                {
                    // The user is asked to accept the new grade. Any answer other than Yes
                    // restores the original grade and recalculates; Yes keeps the new grade and
                    // hides the degrade option.
                    IsShowCancelDegrade = true;

                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), p.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                    }

                    // Stops at the first grade whose calculation passes.
                    return;
                }
            }

            // Reached when no lower grade passes; the original grade is then restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级并且保存记录
        /// </summary>
        public override void CancelDegrade()
        {
            // The grade is restored before the base method runs, so base.CancelDegrade works with
            // the original grade.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// 取消降级但不保存记录
        /// </summary>
        private void CancelDegradeNotSave()
        {
            // OriginalAccuracy is cleared after the restore so no degrade remains pending, then
            // the data is recalculated with the original grade.
            PressureSensorInfo p = CalRecord.UUTInfo as PressureSensorInfo;
            p.Accuracy = p.OriginalAccuracy;
            p.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 新建校准记录
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
        }

        /// <summary>
        /// 选择新的检定方法
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Nothing happens without test data or UUT info.
            if (CalRecord.TestData == null)
                return;

            //修改检定方法
            CalibrationProfileBase tempProfile = CalRecord.TestData.Profile.Clone() as TCSwitchesCalibrationProfile;

            // The profile is cloned first, so the dialog edits a copy and a dialog without IsOK
            // leaves the record's profile untouched.
            if (CalRecord.UUTInfo == null)
                return;

            // The UUT passed to the dialog takes its input range and unit from the switch's
            // DownValue, UpValue and selected unit.
            UUT uut = CalRecord.UUTInfo.ConvertToUUT();//转换成UUT
            uut.InputSignalLRV = (CalRecord.UUTInfo as TCSwitchesGaugeInfo).DownValue;
            uut.InputSignalURV = (CalRecord.UUTInfo as TCSwitchesGaugeInfo).UpValue;
            uut.InputSignalUnit = (CalRecord.UUTInfo as TCSwitchesGaugeInfo).UnitSelected.Display;
            // The range stays editable unless the record already has a Pass or UnPass result.
            bool IsEditeRange = true;
            if (CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.CalibrationInfo.CalibrationResult != null)
                {
                    if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    {
                        IsEditeRange = false;
                    }
                }
            }

            // Returns without any change unless the helper reports IsOK.
            UUTCalProfileHelper help = new UUTCalProfileHelper(uut, tempProfile, true, IsEditeRange, this.MyViewWindow, "");
            if (!help.IsOK)
                return;

            tempProfile = help.Profile;
            // IsCalculation is cleared once the profile has changed.
            CalRecord.CalibrationInfo.IsCalculation = false;

            // Both data sets receive the same profile instance. InitilizeProfile then copies it
            // into TestConfiguration.Profile and updates the cycle columns.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = tempProfile;//填入新的检定方法        
                InitilizeProfile(CalRecord.AsLeftData);
            }

            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = tempProfile;//填入新的检定方法       
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }
        #region 刷新表格数据

        /// <summary>
        /// 初始化级次数据集合
        /// </summary>
        void InitializeAccuracyList()
        {
            // Creates one PressureAccuracy for each value in the global accuracy list, in the same
            // order, each typed as a verification level; Degrade relies on this order. For
            // example, values 0.1, 0.2, 0.5 give three entries with those FSPercent values.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accuracyList = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracyList.Length; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = accuracyList[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="data">测试数据</param>
        /// <param name="initialAllInfo">是否初始化所有信息, 如果false, 只是重值，用于某些项变动需要刷新界面</param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The switch's range, unit and resolution from this cast drive the rebuild.
            TCSwitchesGaugeInfo uutInfo = base.CalRecord.UUTInfo as TCSwitchesGaugeInfo;
            // The profile is rebuilt from the current range only on a full rebuild. This also
            // resets cycles and set points.
            if (initialAllInfo)
                base.CalRecord.TestConfiguration.Profile = InitializeProfile(uutInfo);

            // With null data, the profile may still have been rebuilt above, and null is returned.
            if (data != null)
            {
                // DataType is kept so a rebuilt object keeps its as-found or as-left role.
                TestDataType dataType = data.DataType;

                // A full rebuild replaces the object with a new one on the current UUT info and
                // profile, so values from the old object are not carried over.
                if (initialAllInfo)
                {
                    //此时判断分类,建立测试数据
                    data = new Process_TC_Switches_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }

                data.DataType = dataType;

                //重置
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                // Reference values get one more decimal than the UUT. If GetDataDigits returns 2
                // for a resolution of 0.01, the reference digits become 3.
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // The result is reset to in-calibration in both modes.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;


                // Only a full rebuild sets up the profile on the data and its item tables again; a
                // light reset keeps the existing points and tables.
                if (initialAllInfo)
                {
                    //初始化检定方法
                    InitilizeProfile(data);
                    //初始化检定项目表格
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// 产生新的检定结果
        /// </summary>
        /// <param name="dataType">新的检定结果类型</param>
        /// <returns>数据实体</returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Always rebuilds the configuration profile from the UUT range, resetting cycles and
            // set points, then creates the data set on that profile.
            TCSwitchesGaugeInfo uutInfo = this.CalRecord.UUTInfo as TCSwitchesGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(uutInfo);
            TestDataBase data = new Process_TC_Switches_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
            data.DataType = dataType;
            // UUTDecimalDigits is whatever the constructor assigned; unlike in InitializeData, it
            // is not taken from the resolution here.
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // The data set shares the configuration's profile object.
            data.Profile = base.CalRecord.TestConfiguration.Profile;
            //初始化检定方法
            InitilizeProfile(data);
            //初始化检定项目表格
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// 初始化检定项目
        /// </summary>
        /// <param name="testdata">初始化的数据</param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // The null check lets callers pass AsLeftData or AsFoundData without checking them
            // first.
            if (testdata == null)
            {
                return;
            }

            TCSwitchesGaugeInfo dialInfo = CalRecord.UUTInfo as TCSwitchesGaugeInfo;
            ObservableCollection<CalibrationItem> calibrationItems = new ObservableCollection<CalibrationItem>();

            // With no item configuration, an empty collection is stored through a binary serialize
            // and deserialize round trip, and the items stay empty. Otherwise only items whose
            // ServiceCondition equals the UUT's current condition are used, so changing the
            // condition changes which items appear.
            if (base.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                base.CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(calibrationItems)) as ObservableCollection<CalibrationItem>;
            }
            else
            {
                calibrationItems = new ObservableCollection<CalibrationItem>(base.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            }

            // Test data of any other type is left without items.
            Process_TC_Switches_TestData data = testdata as Process_TC_Switches_TestData;

            if (data != null)
            {
                data.InitialCalibrationItems(calibrationItems);
            }
        }

        /// <summary>
        /// 描述：根据传入的UUT信息返回检定方法
        /// </summary>
        private TCSwitchesCalibrationProfile InitializeProfile(TCSwitchesGaugeInfo pInfo)
        {
            // Reuses the TCSwitches profile of CalRecord.TestData when there is one, editing that
            // object in place; otherwise it starts from a new profile.
            TCSwitchesCalibrationProfile profile = new TCSwitchesCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is TCSwitchesCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as TCSwitchesCalibrationProfile;
            }
            // The range comes from the switch's lower and upper values and the unit display.
            // Cycles and set-point count are forced to 1, and AutoDivideSetPoints divides the
            // points symmetrically using the UUT configuration, so earlier cycle or point choices
            // are overwritten.
            profile.Range = new PressureRange(pInfo.DownValue, pInfo.UpValue, pInfo.UnitSelected.Display);
            profile.Cycles = 1;
            profile.SetPointNumber = 1;
            profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            return profile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;

            Process_TC_Switches_TestData t = data as Process_TC_Switches_TestData;

            if (t != null)
            {
                // The test data sets up its own profile first.
                t.InitilizeProfile(true);
            }

            // The data's profile is copied into TestConfiguration.Profile so both share the same
            // object, and the cycle flags below read it.
            CalRecord.TestConfiguration.Profile = t.Profile;

            //初始化是展示测试项目
            if (CalRecord.TestConfiguration.Profile.Cycles == 3)
            {
                // Same rule as FormLoad: 3 shows all cycles, 2 the first two, anything else only
                // the first; here it reads the configuration profile.
                IsShowCycle2Data = IsShowCycle3Data = IsShowCycle1Data = true;
            }
            else if (CalRecord.TestConfiguration.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true;
                IsShowCycle2Data = IsShowCycle3Data = false;
            }
        }
        #endregion
        #region TestData初始化
        /// <summary>
        /// 根据情况重建新的数据实体
        /// </summary>
        /// <param name="initialAllInfo">是否初始化所有信息, 如果false, 只是重值，用于某些项变动需要刷新界面</param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only existing data sets are rebuilt, and a null set stays null; initialAllInfo is
            // passed straight through to InitializeData.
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
        #region 校验转换对象数据
        /// <summary>
        /// 基本信息有效性校验
        /// </summary>
        /// <param name="errorMessage">验证失败错误信息</param>
        /// <returns>验证真假</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            // Starts from the base result and message. Each failed check below appends a localized
            // line and sets the result to false, so all problems are reported together.
            result = base.ValidBaseInfo(ref errorMessage);

            //特有属性验证
            TCSwitchesGaugeInfo pressureSensorInfo = CalRecord.UUTInfo as TCSwitchesGaugeInfo;
            // An empty or null UUT name fails.
            if (string.IsNullOrEmpty(pressureSensorInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // An Unknown service condition fails.
            if (pressureSensorInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The range fails when either bound is NaN, or when either bound is positive and the
            // lower bound is not below the upper. For example, 0 to 100 passes, 100 to 50 fails,
            // and 0 to 0 passes because neither bound is positive.
            if (double.IsNaN(pressureSensorInfo.DownValue) || double.IsNaN(pressureSensorInfo.UpValue) || ((pressureSensorInfo.DownValue > 0 || pressureSensorInfo.UpValue > 0) && pressureSensorInfo.DownValue >= pressureSensorInfo.UpValue))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALSWITCHES_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Resolution must be a positive number; NaN or zero fails.
            if (double.IsNaN(pressureSensorInfo.Resolution) || pressureSensorInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return result;
        }

        /// <summary>
        /// 绑定压力数据
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {

        }
        #endregion
        #region 下拉列表改变方法
        /// <summary>
        /// 采用压力类型改变方法
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            // A sensor-type change only rebuilds the item tables; data values are left as they
            // are.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 分辨力改变方法
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // Light reset: decimal digits follow the new resolution while points and items stay.
            if (CalRecord.UUTInfo == null)
                return;

            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 使用条件改变方法
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            // Items are filtered by service condition, so the tables are rebuilt for the new
            // condition.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 量程改变命令
        /// </summary>
        private void RangeTextChanged()
        {
            // Only new records rebuild fully on a range edit, which resets the profile and
            // replaces the data objects; records being edited keep theirs.
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// 压力单位改变方法
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            // The range unit is taken from the unit symbol stored on the lower bound, then a light
            // reset follows. UUTInfo is used as a PressureSensorInfo here.
            PressureSensorInfo p = CalRecord.UUTInfo as PressureSensorInfo;
            p.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(p.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 级次改变方法
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // An accuracy change only needs a light reset, which reapplies the global accuracy
            // grades and the decimal digits.
            RedoInitializeTestData(false);
        }
        #endregion

        /// <summary>
        /// 温度单位
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }
        /// <summary>
        /// Backing field for TemperatureUnitList, filled in the constructor.
        /// </summary>
        private List<Selbera.Domain.Unit> _TemperatureUnitList;

        /// <summary>
        /// 温度类型
        /// </summary>
        public List<TCSignalType> TCSensorTypeList
        {
            get { return _TCSensorTypeList; }
            set { SetPropertyValue(ref _TCSensorTypeList, value, "TCSensorTypeList"); }
        }
        /// <summary>
        /// Backing field for TCSensorTypeList, filled in the constructor from the domain model's TC
        /// signal list.
        /// </summary>
        private List<TCSignalType> _TCSensorTypeList;
    }
}
