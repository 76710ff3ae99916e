/*
 * Builds and edits an RTD indicator calibration record in JJG617 mode. It keeps the as-found and
 * as-left test data, their profile and their calibration items in step with the device info the
 * user edits, and it drives calculation, degrading and the error chart. A new record goes through
 * InitializeCalibrationRecord and an existing one through CreateByCalibrationRecord. Either must
 * run before FormLoad and before any command fires, because those read CalRecord and its UUTInfo.
 * The selection-change commands bound in the constructor send edits either to InitialTestItem,
 * which reloads the item lists, or to RedoInitializeTestData, which rebuilds the data and profile.
 * The lookup lists filled in the constructor supply the instances that record values are
 * re-pointed to by ID, and the profile's cycle count decides which cycle columns are visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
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
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart.Helper;
using PressureUnit = Cal2.MetrologyBase.PressureUnit;
using Pro_BaseErrorCalType = Cal2.MetrologyBase.Pro_BaseErrorCalType;
using CalibrationRecordTestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus;
using Unit = Cal2.MetrologyBase.Unit;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// NonShared gives every import a fresh instance, so per-window state such as CalRecord and the
    /// visibility flags is not shared between two open data programs.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_RTDIndicatorsVM_WithJJG617")]
    public class RTDIndicatorsDataProgramViewModel_WithJJG617 : DataProgramViewModelBase
    {
        /// <summary>
        /// 弹出的窗体模块资元名称
        /// </summary>
        private string _View;

        /// <summary>
        /// 表头
        /// </summary>
        private string _Title;

        /// <summary>
        /// 被检设备信息命令从对象
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;

        /// <summary>
        /// 标准器具命令传递对象
        /// </summary>
        private ManageStandardCommandTM _ManageStandardCommand;

        /// <summary>
        /// 实验室信息命令传递对象
        /// </summary>
        private ManageLabInfoCommandTM _ManageLabInfoCommand;

        /// <summary>
        /// 测试数据命令传递对象
        /// </summary>
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// 被检设备量程单位列表
        /// </summary>
        private string[] _UUTRangeUnit;

        /// <summary>
        /// 使用状况列表
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;

        /// <summary>
        /// 精度列表
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;

        /// <summary>
        /// 工作介质列表
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;

        /// <summary>
        /// 压力敏感元件类型列表
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;

        /// <summary>
        /// 分辨力列表
        /// </summary>
        private ObservableCollection<double> _ResolutionList;

        /// <summary>
        /// 传感器线性类型
        /// </summary>
        private List<SensorLinearType> _SensorLinearTypeList;

        /// <summary>
        /// 工作特性类型
        /// </summary>
        private List<SensorWorkLine> _SensorWorkLineList;

        /// <summary>
        /// 固定点类型
        /// </summary>
        private double _FixedValue;

        /// <summary>
        /// 输出信号单位
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        /// <summary>
        /// 供电单位
        /// </summary>
        private List<ElectricSignalUnit> _PowerSupplyUnitList;

        /// <summary>
        /// 国家规范精度等级
        /// </summary>
        private ObservableCollection<double> _AccuracyGradeCN;

        /// <summary>
        /// 基本误差检定方式
        /// </summary>
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;

        /// <summary>
        /// 温度单位列表
        /// </summary>
        private List<Selbera.Domain.Unit> _TemperatureUnitList;

        /// <summary>
        /// 传感器敏感类型
        /// </summary>
        private List<RTDSignalType> _RTDSensorTypeList;

        /// <summary>
        /// Both no-pass flags are set from the record's NoPassContent only after a successful
        /// Calculate. InitilizeProfile and NewCalibration set the expander back to hidden.
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// 未通过项
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        private bool _IsShowNoPassExpander;
        /// <summary>
        /// 是否显示未通过项
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }
        private bool _IsLinearSensor;
        /// <summary>
        /// 是否线性传感器
        /// </summary>
        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }
        /// <summary>
        /// The three cycle flags are always set together from a profile's Cycles value. A value of
        /// 3 shows all three, 2 shows cycles 1 and 2, and any other value shows only cycle 1.
        /// FormLoad and InitilizeProfile both apply this rule.
        /// </summary>
        private bool _IsShowCycle1Data;
        /// <summary>
        /// 是否显示1次数据
        /// </summary>
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        private bool _IsShowCycle2Data;
        /// <summary>
        /// 是否显示2次数据
        /// </summary>
        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        private bool _IsShowCycle3Data;
        /// <summary>
        /// 是否显示3次数据
        /// </summary>
        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        /// <summary>
        /// 外观检查消息
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            // The appearance, tightness and insulation texts are constant strings returned on
            // every get. They have no backing field and never raise change notification.
            get { return "仪表的外形结构应完好。\r\n仪表的名称、型号、规格、测量范围、分度号、制造厂名或商标、出厂编号、制造年月等均应有明确的标记。"; }
        }

        /// <summary>
        /// 外观检查消息
        /// </summary>
        public string ApperanceCheckMsgSecondItem
        {
            get { return @"仪表外露部件(端钮、面板、开关等)不应松动、破损；数字指示面板不应有影响读数的缺陷。"; }
        }

        /// <summary>
        /// 外观检查消息
        /// </summary>
        public string ApperanceCheckMsgThirdItem
        {
            get { return @"仪表倾斜时内部不应有零件松动的相声。"; }
        }

        /// <summary>
        /// 外观检查消息
        /// </summary>
        public string ApperanceCheckMsgFourthItem
        {
            get { return @"各开关、旋钮有规定的状态时，应具有相应的功能和一定的调节范围。"; }
        }

        /// <summary>
        /// 外观检查消息
        /// </summary>
        public string ApperanceCheckMsgFIfthItem
        {
            get { return @"仪表显示值应清晰、无叠字、亮度应均匀，不应有不良、缺笔画等现象；小数点和极性、过载的状态显示应正确。"; }
        }

        /// <summary>
        /// 检查消息
        /// </summary>
        public string TightnessMsgItem
        {
            get { return "压力值下降(或上升)不得超过试验压力的1% "; }
        }
        /// <summary>
        /// 绝缘电阻检查消息
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            get { return "在环境温度为15-35℃，相对湿度为45%-75%的条件下，仪表的电源、输入、输出、接地端子(或外壳)相互之间（输入端子与输出端子间不隔离的除外）的绝缘电阻应不低于20MG。"; }
        }

        /// <summary>
        /// 绝缘强度
        /// </summary>
        public string InsulationStrengthMsgItem
        {
            get { return "在环境温度为15-35℃，相对湿度45%-75%的条件下，仪表的电源、输入、输出、接地端子(或外壳)相互之间(输入端子与输出端子间不隔离的除外)施加表1所规定的试验电压，保持1min应不出现击穿或飞狐现象。"; }
        }

        /// <summary>
        /// The wave-error fields are written only by GetMaxWaveError. They show the largest
        /// as-found/as-left difference when both data sets exist; otherwise the error is hidden and
        /// set to zero.
        /// </summary>
        private bool _IsShowWaveError;
        /// <summary>
        /// 是否显示最大波动影响误差
        /// </summary>
        public bool IsShowWaveError
        {
            get { return _IsShowWaveError; }
            set { SetPropertyValue(ref _IsShowWaveError, value, "IsShowWaveError"); }
        }

        private double _MaxWaveError;
        /// <summary>
        /// 最大波动影响误差
        /// </summary>
        public double MaxWaveError
        {
            get { return _MaxWaveError; }
            set { SetPropertyValue(ref _MaxWaveError, value, "MaxWaveError"); }
        }

        private string _MaxWaveErrorStr;
        /// <summary>
        /// 最大波动影响误差字符串
        /// </summary>
        public string MaxWaveErrorStr
        {
            get { return _MaxWaveErrorStr; }
            set { SetPropertyValue(ref _MaxWaveErrorStr, value, "MaxWaveErrorStr"); }
        }

        #region Command

        #region Activate
        /// <summary>
        /// 加载时事件绑定对象
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        #endregion

        /// <summary>
        /// 传感器类型下拉列表改变对饮的命令
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 分辨力下拉列表改变使用的命令
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 被检对象条件下拉列表改变使用的命令
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 被检对象量程文本框改变使用的命令
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 被检对象量程单位改变使用的命令
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 被检对象误差改变使用的命令
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 传感器线性类型改变使用的命令
        /// </summary>
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 基本误差检定方式改变时的命令
        /// </summary>
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }
        #endregion



        public RTDIndicatorsDataProgramViewModel_WithJJG617()
        {
            // Cleared here. As an [Import] field it is filled by composition after the constructor
            // returns, so it is only usable from InitializeCalibrationRecord or
            // CreateByCalibrationRecord onward.
            uiVisualizer = null;
            // These defaults match the accuracy-based error modes: the fixed-value box is hidden
            // and accuracy is shown, the same state CalTypeSelectionChanged sets for
            // CalWithAccurate.
            _IsShowFixedValueBox = Visibility.Collapsed;
            _IsAccurateEnabled = Visibility.Visible;
            _IsShowWaveError = false;
            _View = "Cal2UI_PressureDataProgram_RTDIndicator_WithJJG617_DataProgramView";

            // Each command calls a parameterless private handler that reads the UUT info from
            // CalRecord, so the view must not raise them before a record has been set up.
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);

            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // InitializeAccuracyList reads the global pressure-sensor accuracy list, which must
            // already be loaded. FormLoad and Degrade both look up accuracies in the list it
            // builds.
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();

            AccuracyGradeCN =
                    new ObservableCollection<double>(GlobalParam.Instance.Pro_RTDIndicator.AccuracyList);
            CalTypeList =
               new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);

            ServiceConditionList = ServiceConditionType.GetServiceConditionType();

            // Resolution choices run from 1 down to 0.00001 in factors of ten. A new selection
            // refreshes the data digits through ResolutionSelectionChanged.
            ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            RTDSensorTypeList = RTDSignalType.GetRTDIndicatorSignals();
            TemperatureUnitList = RTDSignalType.GetTemperatureList();

            // AccurateLevelList is a plain auto-property without change notification, so replacing
            // it after binding does not update the view.
            AccurateLevelList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1 };
        }

        #region 属性

        /// <summary>
        /// 模块现实对象
        /// </summary>
        [Import]
        private IUIVisualizer uiVisualizer;

        /// <summary>
        /// 弹出的窗体模块资元名称
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// 表头
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// 被检设备信息命令从对象
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        /// <summary>
        /// 标准器具命令传递对象
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        /// <summary>
        /// 实验室信息命令传递对象
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        /// <summary>
        /// 测试数据命令传递对象
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        /// <summary>
        /// 允许级别
        /// </summary>
        public List<double> AccurateLevelList { get; set; }

        /// <summary>
        /// 被检设备量程单位列表
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// 使用状况列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// 精度列表
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        /// <summary>
        /// 工作介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// 压力敏感元件类型列表
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// 分辨力
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// 传感器线性类型
        /// </summary>
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }

        /// <summary>
        /// 工作特性类型
        /// </summary>
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }

        /// <summary>
        /// 指定点是否可见
        /// </summary>
        public Visibility IsShowFixedValueBox
        {
            get { return _IsShowFixedValueBox; }
            set { SetPropertyValue(ref _IsShowFixedValueBox, value, "IsShowFixedValueBox"); }
        }

        /// <summary>
        /// 允许级别是否可用
        /// </summary>
        public Visibility IsAccurateEnabled
        {
            get { return _IsAccurateEnabled; }
            set { SetPropertyValue(ref _IsAccurateEnabled, value, "IsAccurateEnabled"); }
        }

        /// <summary>
        /// 固定点类型
        /// </summary>
        public double FixedValue
        {
            get { return _FixedValue; }
            set { SetPropertyValue(ref _FixedValue, value, "FixedValue"); }
        }

        /// <summary>
        /// 输出信号单位
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        /// <summary>
        /// 供电单位
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }

        /// <summary>
        /// 国家规范精度等级
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            get { return _AccuracyGradeCN; }
            set { SetPropertyValue(ref _AccuracyGradeCN, value, "AccuracyGradeCN"); }
        }

        /// <summary>
        /// 基本误差检定方式
        /// </summary>
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get { return _CalTypeList; }
            set { SetPropertyValue(ref _CalTypeList, value, "CalTypeList"); }
        }

        /// <summary>
        /// 固定点是否可用
        /// </summary>
        public Visibility _IsShowFixedValueBox;

        /// <summary>
        /// 允许级别是否可用
        /// </summary>
        public Visibility _IsAccurateEnabled;
        #endregion

        #region 计量器具新产品设计定型新增JJG617-2004 行为
        /// <summary>
        /// 初始化计量数据
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // UUT配置信息
            UUTConfiguration cfg = record.UUTConfiguration;

            // 初始化检定基本信息
            CalibrationInfo collection = new CalibrationInfo();
            // Starts with an empty device list so a first record with no history still has a
            // collection to bind. It is replaced when an earlier record is found.
            collection.CalibrationDeviceList = new ObservableCollection<LabDevice>();
            TestProgramConfiguration config = new TestProgramConfiguration();
            UUTBaseInfo uutInfo = new RTDIndicatorGaugeInfo();
            CalibrationProfileBase profile = new CalibrationProfileBase();
          
            // IsExistLast records whether an earlier record was found. It decides whether
            // InitializeUUTBaseInfo keeps the copied device info and whether the test data's
            // profile is re-pointed at the end.
            bool IsExistLast = false;
            CalibrationRecord tempRecord = null;
            try
            {
                // 查询数据库中最近一次保存的检定数据
                tempRecord = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(cfg.UUTTypeID, cfg.ID);
            }
            catch (Exception ex)
            {
                // 持久层异常，程序可继续使用
                ExceptionHelper.HandleException(ex, false);
            }

            // 如果数据库中已存在检定记录，则采用最近一次保存的检定记录中的检定基本信息
            if (tempRecord != null)
            {
                // The earlier record's device info and profile objects are taken over as they are.
                // Its UUT type and base-error mode are swapped for the helper's and CalTypeList's
                // own instances, matched by ID.
                uutInfo = tempRecord.UUTInfo;
                uutInfo.UUTType = UUTTypeHelper.GetUUTType(tempRecord.UUTInfo.UUTType.UUTTypeID);
                (uutInfo as RTDIndicatorGaugeInfo).BaseErrorCalType = CalTypeList.First(t => t.ID == (tempRecord.UUTInfo as RTDIndicatorGaugeInfo).BaseErrorCalType.ID);

                profile = tempRecord.TestData.Profile;
                // The verifier and date come from the current login and clock, so the reused
                // profile does not carry the earlier record's operator or date.
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                profile.CalibrationDate = DateTime.Now;
                
                collection.CalibrationDeviceList = tempRecord.CalibrationInfo.CalibrationDeviceList;
                IsExistLast = true;
            }
            // Order matters: the device info is resolved first because both the program
            // configuration and the calibration info take it as input.
            uutInfo = InitializeUUTBaseInfo(uutInfo, cfg, IsExistLast);
            config = InitializeTestProgramConfiguration(config, record, cfg, uutInfo, profile);
            collection = InitializeCalibrationInfo(collection, cfg, uutInfo);

            // CalRecord must hold the UUT info and test configuration before InitializeData runs
            // below, because InitializeData reads CalRecord.UUTInfo and writes
            // CalRecord.TestConfiguration.Profile.
            CalRecord = record;
            CalRecord.JJGCalibrationMode = true;
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = collection;
            CalRecord.TestConfiguration = new TestProgramConfiguration();
            CalRecord.TestConfiguration = config;
            CalRecord.UUTInfo = uutInfo;

            // The command objects receive CalRecord itself, so they see changes made later through
            // this view model.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(uiVisualizer, CalRecord,
                View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(uiVisualizer, CalRecord,
                View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // The object built with an empty AccuracyGradesSetting only carries the data type.
            // InitializeData with initialAllInfo true replaces it with a new object built on the
            // global pressure-sensor accuracy, keeps its DataType, and rebuilds the profile and
            // items.
            CalRecord.AsFoundData = new Process_RTD_Indicator_TestData(CalRecord.UUTInfo,
                    CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJG617 = true };
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            CalRecord.AsLeftData = new Process_RTD_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJG617 = true };
            CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, true);

            // Both data sets are marked AsFoundAndAsLeft after their rebuilds, so the replacement
            // objects returned by InitializeData carry this type.
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;

            (CalRecord.AsFoundData as Process_RTD_Indicator_TestData).IsAllValueCalculatedValid =
                (CalRecord.AsFoundData as Process_RTD_Indicator_TestData).IsAllValueCalculatedValid = false;

            // The new record ends up with as-found data only. FormLoad then reports no as-left
            // values, and GetMaxWaveError hides the wave error.
            CalRecord.AsLeftData = null;

            // When an earlier record was reused, the test data's profile is pointed at the
            // configuration's profile, which InitializeData has just set.
            if (IsExistLast)
            {
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }

            // 设置新建检定记录的标题
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWRTDINDICATORCALRECORD");
        }

        /// <summary>
        /// 初始化检定信息
        /// </summary>
        /// <param name="x">原始对象</param>
        /// <param name="uutTConfiguration">被检对象类型配置信息</param>
        /// <param name="uutBaseInfo">被检对象信息</param>
        /// <returns></returns>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            // A null x yields a fresh CalibrationInfo; otherwise x itself is filled in and
            // returned, so the caller's object and the result are the same instance.
            CalibrationInfo information = new CalibrationInfo();
            if (x != null)
            {
                information = x;
            }

            // The norm list is always rebuilt from the configuration, replacing any norms the
            // passed object had. A null IndustryNorms leaves the list empty.
            information.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    var item = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    information.IndustryNormList.Add(item);
                }
            }

            // The first norm becomes the selected code and name. With no norms, both fields keep
            // whatever value the object already had.
            if (information.IndustryNormList != null && information.IndustryNormList.Count > 0)
            {
                information.IndustryNormCode = information.IndustryNormList[0].Code;
                information.IndustryNormName = information.IndustryNormList[0].Name;
            }

            // The due-date step below reads CalIntervalValue and CalIntervalDateTypeObject from
            // information, so the record number and interval are initialised first.
            SetRecordNo(information, uutBaseInfo);
            information.CertificateNo = "";
            this.InitializeCalibrationInterval(information, uutBaseInfo);
            // 采用当前时间作为检定日期
            information.CalibrationDate = DateTime.Now;
            information.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date counts from the calibration date just set. The interval value is cast
            // to int before use, so for example 12.0 is passed as 12.
            information.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(information.CalibrationDate, (int)information.CalIntervalValue, information.CalIntervalDateTypeObject);
            information.VerificationDate = null;
            information.ReceivedDate = uutBaseInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(information);
            information.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            information.Verifier = GlobalParam.Instance.LoginUser.FullName;
            // Audit and upload state are cleared so the new record starts unaudited and not
            // uploaded. The lab is the verifier's default laboratory.
            information.Auditor = null;
            information.AuditStatus = null;
            information.UploadStatus = null;
            information.UploadDate = null;
            information.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            information.BusinessType = BusinessType.Calibration;

            return information;
        }

        /// <summary>
        /// 初始化检定项目配置
        /// </summary>
        /// <param name="x">原始对象</param>
        /// <param name="calibrationRecord">检定记录信息</param>
        /// <param name="uutConfiguration">被检对象配置类型</param>
        /// <param name="uutBaseInfo">被检对象信息</param>
        /// <param name="profile">检定设置信息</param>
        /// <returns></returns>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            // As in the other initialisers, a non-null x is filled in place. A null profile leaves
            // a fresh empty CalibrationProfileBase on the configuration.
            TestProgramConfiguration programConfiguration = new TestProgramConfiguration();
            if (x != null)
            {
                programConfiguration = x;
            }
            programConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                programConfiguration.Profile = profile;
            }
            // The configuration holds exactly this one record and, below, this one UUT object.
            // CallEntry marks it as opened from the data center.
            programConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            programConfiguration.Configuration = uutConfiguration;
            // CurrentUUTType is copied only when set, so a null value keeps whatever UUTType x
            // already had.
            if (uutConfiguration.CurrentUUTType != null)
            {
                programConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            programConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            programConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>()
            {
                uutBaseInfo
            };
            
            return programConfiguration;
        }

        /// <summary>
        /// 初始化被检对象
        /// </summary>
        /// <param name="x">原始对象</param>
        /// <param name="uutConfiguration">被检对象类型配置信息</param>
        /// <param name="IsExistLast"></param>
        /// <returns></returns>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            // When an earlier record exists, x is kept. Otherwise it is discarded and a blank RTD
            // indicator info with empty name and factory number is created.
            UUTBaseInfo uutInformation = new UUTBaseInfo();
            if (x != null)
            {
                uutInformation = x;
            }

            if (!IsExistLast)
            {
                uutInformation = new RTDIndicatorGaugeInfo();
                uutInformation.UUTType = uutConfiguration.CurrentUUTType;
                uutInformation.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                uutInformation.UUTName = string.Empty;
                uutInformation.FactoryNo = string.Empty;

                RTDIndicatorGaugeInfo info = uutInformation as RTDIndicatorGaugeInfo;
                // 初始化使用条件
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // The service condition becomes the list entry whose ID equals the global
                    // default's, or null if none matches.
                    info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                // 初始化工作介质
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    info.WorkMeidum = WorkMediumList[0];
                }
            }

            // The sub-type is always fetched again by ID so it is the helper's instance. A missing
            // sub-type falls back to a fixed ID.
            if (uutInformation.SubUUTType == null)
                uutInformation.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
            else
                uutInformation.SubUUTType = UUTTypeHelper.GetUUTSubType(uutInformation.SubUUTType.UUTTypeID);

            // The service condition then becomes the global default object itself. This replaces
            // both the value chosen above for a new record and the one carried over from an
            // earlier record.
            RTDIndicatorGaugeInfo rtdInfo = uutInformation as RTDIndicatorGaugeInfo;
            rtdInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            return uutInformation;
        }

        /// <summary>
        /// 通过检定数据重复创建对象
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks the record as existing, which stops RangeTextChanged from rebuilding the data
            // and set points.
            this.IsNew = false;
            // 设置编辑检定记录的标题
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITRTDINDICATORCALRECORD");

            CalRecord = record;

            // 修改主配置文件为空的问题
            if (CalRecord.TestConfiguration == null)
            {
                // A record saved without a configuration gets one built from its UUTConfiguration
                // with an empty profile, so later code that reads TestConfiguration.Profile finds
                // an object.
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // A business type left as Unknow is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            // 初始化规范为第一个
            if (CalRecord.CalibrationInfo.IndustryNormList != null
                && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            // The base-error mode and service condition are re-pointed to the list instances with
            // the same ID. If no entry matches, they keep the loaded object.
            RTDIndicatorGaugeInfo temp = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;
            for (int i = 0; i < CalTypeList.Count; i++)
            {
                if (temp.BaseErrorCalType.ID == CalTypeList[i].ID)
                {
                    temp.BaseErrorCalType = CalTypeList[i];
                    break;
                }
            }

            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (temp.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    temp.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // An Unknown condition, including one that matched an Unknown list entry, falls back
            // to the list entry for the global default ID, or to null if none matches.
            if (temp.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                temp.ServiceCondition =
                    ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).
                        FirstOrDefault();

            // An empty work medium takes the first entry of WorkMediumList.
            if (string.IsNullOrEmpty(temp.WorkMeidum))
                temp.WorkMeidum = WorkMediumList[0];

            // Each present data set is pointed at the record's UUT info so calculations read the
            // same object the view edits. IsCalculation is set when either data set exists.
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

            // The command objects are rebuilt exactly as for a new record, so they point at the
            // loaded CalRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(uiVisualizer, CalRecord,
                View, null);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(uiVisualizer, CalRecord,
                View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// 页面载入时
        /// </summary>
        public override void FormLoad()
        {
            // The rebinding block runs only when UUTInfo is a PressureSensorInfo. It re-points
            // service condition, sensor type and accuracy to list instances matched by ID or
            // FSPercent, giving null when nothing matches.
            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;

            if (CalRecord.AsFoundData != null)
            {
                // Both data sets take the global pressure-sensor accuracy grades on every load,
                // and the HasValue flags record which data sets exist.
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

            if (pInfo != null)
            {
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == pInfo.ServiceCondition.ID).FirstOrDefault();
                pInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == pInfo.Accuracy.FSPercent).FirstOrDefault();
                pInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pInfo.SensorType.TypeID).FirstOrDefault();
                
                // An empty power-supply unit takes the first list name. The output signal unit is
                // replaced by the name of its matching list entry.
                if (string.IsNullOrEmpty(pInfo.PowerSupplyUnit)) pInfo.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                pInfo.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pInfo.OutputSignalUnit).FirstOrDefault().Name;
            }
            // base.FormLoad runs after the rebinding and before the item and cycle setup.
            base.FormLoad();

            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            // Cycle visibility follows TestData's profile here, whereas InitilizeProfile uses the
            // configuration's profile. For example, Cycles 2 shows columns 1 and 2 and hides
            // column 3.
            if (CalRecord.TestData.Profile.Cycles == 3)
                IsShowCycle2Data = IsShowCycle3Data = IsShowCycle1Data = true;
            else if (CalRecord.TestData.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true; IsShowCycle2Data = IsShowCycle3Data = false;
            }

            // Called directly so the fixed-value and accuracy boxes match the loaded base-error
            // mode.
            CalTypeSelectionChanged();
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="isShowMessage"></param>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            // The flags are updated only when base.Calculate returns true. On false they keep
            // their previous values.
            var result = base.Calculate(isShowMessage);
            if (result)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent);
                IsShowNoPassContent = IsShowNoPassExpander;

                // As-left data takes precedence over as-found. Degrading is offered when the data
                // set chosen here fails GetIsDataCalcPass.
                var data = CalRecord.AsLeftData != null
                            ? CalRecord.AsLeftData as Process_RTD_Indicator_TestData
                            : CalRecord.AsFoundData as Process_RTD_Indicator_TestData;
                IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return result;
        }

        /// <summary>
        /// 获取最大波动影响误差
        /// </summary>
        public void GetMaxWaveError()
        {
            // Needs both data sets. Every as-found set point is paired with every as-left set
            // point, and only pairs with equal set points are kept.
            if (CalRecord.AsFoundData != null && CalRecord.AsLeftData != null)
            {
                var asFoudData = CalRecord.AsFoundData as Process_RTD_Indicator_TestData;
                var asLeftData = CalRecord.AsLeftData as Process_RTD_Indicator_TestData;
                // For each matched set point, the cycle-1 ascending readings are subtracted,
                // as-found minus as-left. For example, 50.2 and 50.1 give 0.1.
                var middle = asFoudData.SourceProcessData.SelectMany(
                    SetPointAsFoundData => asLeftData.SourceProcessData, (SetPointAsFoundData, SetPointAsLeftData) => new { SetPointAsFoundData, SetPointAsLeftData })
                    .Where(e => e.SetPointAsFoundData.SetPoint == e.SetPointAsLeftData.SetPoint)
                    .Select(e => e.SetPointAsFoundData.DataCycle1.AscUUTValue - e.SetPointAsLeftData.DataCycle1.AscUUTValue).ToList();

                var middle1 = asFoudData.SourceProcessData.SelectMany(
                     SetPointAsFoundData => asLeftData.SourceProcessData, (SetPointAsFoundData, SetPointAsLeftData) => new { SetPointAsFoundData, SetPointAsLeftData })
                     .Where(e => e.SetPointAsFoundData.SetPoint == e.SetPointAsLeftData.SetPoint)
                     .Select(e => e.SetPointAsFoundData.DataCycle1.DescUUTValue - e.SetPointAsLeftData.DataCycle1.DescUUTValue).ToList();

                // The descending differences are appended so the maximum covers both directions.
                // For example, ascending 0.1 and descending -0.15 give a maximum absolute value of
                // 0.15.
                middle.AddRange(middle1);

                MaxWaveError = middle.Select(t => Math.Abs(t)).Max();
                // The text form is rounded to the as-found data's UUT decimal digits.
                MaxWaveErrorStr = DecimalDigitsRound.Round(MaxWaveError, CalRecord.AsFoundData.UUTDecimalDigits);
                IsShowWaveError = true;
            }
            else
            {
                // Without both data sets the wave error is hidden and reset to 0. The text still
                // takes its digits from the as-found data.
                IsShowWaveError = false;
                MaxWaveError = 0;
                MaxWaveErrorStr = DecimalDigitsRound.Round(MaxWaveError, CalRecord.AsFoundData.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            PressureSensorInfo pressureInfo = CalRecord.UUTInfo as PressureSensorInfo;

            // The current accuracy is saved so CancelDegradeNotSave can restore it.
            pressureInfo.OriginalAccuracy = pressureInfo.Accuracy;
            // On each pass, the accuracy moves one step along the list when it equals entry i,
            // then the record is recalculated. Because entry i+1 then matches on the next pass,
            // the accuracy walks forward one grade per pass; starting at entry 0 of [a, b, c],
            // pass 0 moves to b and pass 1 moves to c. The loop stops at Count-2, so i+1 stays in
            // range.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pressureInfo.Accuracy == AccuracyList[i])
                {
                    pressureInfo.Accuracy = AccuracyList[i + 1];
                }
                this.Calculate(false);

                // Calculate clears IsShowDegrade once the data pass, and the user then confirms.
                // Answering No restores the original accuracy; Yes keeps the new one and hides the
                // degrade option.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pressureInfo.Accuracy)) != MessageBoxResult.Yes)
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
            // Reached when no step along the list made the data pass. The user is told, and the
            // original accuracy is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        public override void CancelDegrade()
        {
            // The accuracy is restored and recalculated before the base handler runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        private void CancelDegradeNotSave()
        {
            PressureSensorInfo pressureInfo = CalRecord.UUTInfo as PressureSensorInfo;
            // OriginalAccuracy is cleared after restoring. Degrade sets it again before each new
            // attempt.
            pressureInfo.Accuracy = pressureInfo.OriginalAccuracy;
            pressureInfo.OriginalAccuracy = null;

            IsShowCancelDegrade = false;
            // Recalculating after the restore refreshes the results and IsShowDegrade for the
            // original accuracy.
            this.Calculate(false);
        }

        /// <summary>
        /// 新建检定记录
        /// </summary>
        public override void NewCalibration()
        {
            // The base class starts the new record, and the no-pass expander is then hidden.
            base.NewCalibration();
            IsShowNoPassExpander = false;
        }
        /// <summary>
        /// 新建检定方案
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Needs existing test data and UUT info; otherwise it returns without change. The
            // profile is edited on a clone, so the record keeps its own profile unless the dialog
            // confirms.
            if (CalRecord.TestData == null)
                return;
            CalibrationProfileBase calibrationProfile =
                CalRecord.TestData.Profile.Clone() as RTDIndicatorCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            // The dialog works on a UUT converted from the device info, together with the cloned
            // profile.
            UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            bool isEnable = true;
            // Profile editing is disabled once the record's result is Pass or UnPass.
            if (CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                || (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass))
            {
                isEnable = false;
            }

            // The dialog is owned by this view's window. When helper.IsOK is false, nothing on the
            // record changes.
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, calibrationProfile, true,
                                                                 isEnable, this.MyViewWindow, "");
            if (!helper.IsOK)
                return;
            calibrationProfile = helper.Profile;
            // After a confirmed change, the record is marked not calculated. Each present data set
            // takes the new profile and rebuilds through InitilizeProfile.
            CalRecord.CalibrationInfo.IsCalculation = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = calibrationProfile;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = calibrationProfile;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 初始化精度列表
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            // Builds one verification-level entry per global accuracy value, in the same order.
            // Degrade relies on this order to step to the next grade.
            double[] lst = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();

            for (int i = 0; i < lst.Length; i++)
            {
                PressureAccuracy pressureAccuracy = new PressureAccuracy();
                pressureAccuracy.FSPercent = lst[i];
                pressureAccuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pressureAccuracy);
            }
        }
        #endregion

        /// <summary>
        /// 初始化计量数据
        /// </summary>
        /// <param name="data">测量数据</param>
        /// <param name="initialAllInfo">是否初始化所有信息</param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            var IndicatorInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;

            // The profile is rebuilt from the device info only on a full rebuild, which resets the
            // cycles, point count and set points.
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(IndicatorInfo);

            // 初始化数据
            if (data != null)
            {
                // DataType is read before data may be replaced, so the new object keeps it.
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new Process_RTD_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy) { IsJJG617 = true };
                }
                data.DataType = dataType;
                // Decimal digits follow the device resolution, and the reference shows one digit
                // more; for example, 2 device digits give 3 reference digits.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(IndicatorInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;

                // Every call resets the result to InCalibration, so an earlier pass or fail is
                // cleared even on a light rebuild.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo)
                {
                    // Profile and item setup run only on a full rebuild. A light rebuild keeps the
                    // existing set points and items.
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// 创建一个数据
        /// </summary>
        /// <param name="dataType">数据类型</param>
        /// <returns>数据</returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            var IndicatorInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;

            // Unlike InitializeData, the profile is always rebuilt and the data object is always
            // new. UUTDecimalDigits is left as the constructor set it.
            CalRecord.TestConfiguration.Profile = InitializeProfile(IndicatorInfo);

            var data = new Process_RTD_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy) { IsJJG617 = true };
            data.DataType = dataType;
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;

            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// 初始化检定项
        /// </summary>
        /// <param name="testdata">检定数据</param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Null data, such as an absent as-left set, is skipped. Items are chosen by the
            // device's service condition.
            if (testdata == null) return;
            var dialInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;

            ObservableCollection<CalibrationItem> itemList = new ObservableCollection<CalibrationItem>();
            // On first use, the items for the current service condition are copied from the
            // configuration by binary serialise and deserialise. The record then owns copies, and
            // later edits leave the configuration's items untouched.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                itemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(itemList));
            }
            else
            {
                // Later calls filter the stored copies by service condition, comparing the
                // condition objects for equality.
                itemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                if (itemList.Count == 0)
                {
                    // Items for a condition not yet stored are copied from the configuration and
                    // kept in the record alongside the items already stored.
                    itemList = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition))));
                    foreach (var item in itemList)
                        CalRecord.CalibrationInfo.CalibrationItemConfig.Add(item);
                }
            }

            Process_RTD_Indicator_TestData data = testdata as Process_RTD_Indicator_TestData;
            if (data != null)
            {
                // Only RTD indicator data receive the items; other data types are left as they
                // are.
                data.InitialCalibrationItems(itemList);
            }
        }

        /// <summary>
        /// 初始化检定方案
        /// </summary>
        /// <param name="pInfo">被检对象信息</param>
        /// <returns>检定方案</returns>
        private RTDIndicatorCalibrationProfile InitializeProfile(RTDIndicatorGaugeInfo pInfo)
        {
            RTDIndicatorCalibrationProfile data = new RTDIndicatorCalibrationProfile();

            // An existing RTD profile on TestData is reused and overwritten in place, so the
            // record's test data profile changes too. Otherwise a new profile is used.
            if ((CalRecord.TestData != null) && (CalRecord.TestData.Profile != null)
                && CalRecord.TestData.Profile is RTDIndicatorCalibrationProfile)
            {
                data = CalRecord.TestData.Profile as RTDIndicatorCalibrationProfile;
            }

            // The range and unit come from the device info and are set before dividing, so
            // AutoDivideSetPoints sees the new bounds.
            data.UpValue = pInfo.UpValue;
            data.DownValue = pInfo.DownValue;
            data.ValueUnit = pInfo.UnitSelected.Display;
            data.Cycles = 1;
            data.SetPointNumber = 5;
            data.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            data.Points = data.AutoDivideSetPoints(CalRecord.UUTConfiguration);

            return data;
        }

        /// <summary>
        /// 初始化检定方案
        /// </summary>
        /// <param name="data"></param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;

            var pressdata = data as Process_RTD_Indicator_TestData;

            if (pressdata != null)
            {
                // Only RTD indicator data run their own profile setup. The configuration then
                // takes that data's profile, and the cycle flags follow it.
                pressdata.InitilizeProfile(true);
            }
            CalRecord.TestConfiguration.Profile = pressdata.Profile;
            if (CalRecord.TestConfiguration.Profile.Cycles == 3)
                IsShowCycle2Data = IsShowCycle3Data = IsShowCycle1Data = true;
            else if (CalRecord.TestConfiguration.Profile.Cycles == 2)
            {
                IsShowCycle3Data = false;
                IsShowCycle2Data = IsShowCycle1Data = true;
            }
            else
            {
                IsShowCycle1Data = true; IsShowCycle2Data = IsShowCycle3Data = false;
            }

            // Any profile change hides the no-pass expander until the next successful Calculate.
            IsShowNoPassExpander = false;
        }
        /// <summary>
        /// 重新根据检定数据、检定配置信息初始化检定方案
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Each present data set is rebuilt and written back, because a full rebuild returns a
            // new object.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData = this.InitializeData(CalRecord.AsFoundData, initialAllInfo);
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData = this.InitializeData(CalRecord.AsLeftData, initialAllInfo);
            }
        }

        /// <summary>
        /// 验证被检对象信息
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            // The base checks run first and their message is kept. Each failed rule below appends
            // its own line and sets result to false.
            result = base.ValidBaseInfo(ref errorMessage);
            RTDIndicatorGaugeInfo temp = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;

            if (string.IsNullOrEmpty(temp.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                        LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (temp.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // NaN bounds fail. Otherwise, down ≥ up fails only when at least one bound is
            // positive: 0..100 passes, 100..50 fails, and both 0..0 and -100..-50 pass.
            if (double.IsNaN(temp.DownValue) || double.IsNaN(temp.UpValue)
                || ((temp.DownValue > 0 || temp.UpValue > 0) && temp.DownValue >= temp.UpValue))
            {
                result = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The resolution must be a positive number; 0 or NaN fails.
            if (double.IsNaN(temp.Resolution) || temp.Resolution <= 0)
            {
                result = false;
                errorMessage +=
                    LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;
        }

        /// <summary>
        /// 初始化检定结果
        /// </summary>
        /// <param name="testData">测量数据</param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        #region 弹出界面

        /// <summary>
        /// 传感器类型选择改变处理方法
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            // Sensor type and service condition changes only reload the calibration items; the
            // data and profile stay as they are.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 分辨力改变
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (CalRecord.UUTInfo == null) return;

            // Light rebuild: only digits, accuracy grades and the result are refreshed. It needs
            // UUT info to be present.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 使用状况改变时
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 量程文本框改变时
        /// </summary>
        private void RangeTextChanged()
        {
            // Set points are rebuilt from the range only for a new record; an edited record keeps
            // its saved points.
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// 量程单位改变时
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSensorInfo pressureInfo = CalRecord.UUTInfo as PressureSensorInfo;
            // The range unit is taken from the lower bound's unit before the light rebuild.
            pressureInfo.Range.Unit = Unit.GetUnit(pressureInfo.Range.Down.SUnit);
            this.RedoInitializeTestData(false);
        }

        /// <summary>
        /// 误差列表改变时
        /// </summary>
        private void AccuracySelectionChanged()
        {
            this.RedoInitializeTestData(false);
        }

        /// <summary>
        /// 更改基本误差检定方式时所做的变化
        /// </summary>
        private void CalTypeSelectionChanged()
        {
            RTDIndicatorGaugeInfo temp = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;
            // Accuracy-based modes show the accuracy field and hide the fixed value, and
            // fixed-value mode does the reverse. Any other mode leaves both visibilities as they
            // were.
            if (temp.BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate
                || temp.BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                IsShowFixedValueBox = Visibility.Collapsed;
                IsAccurateEnabled = Visibility.Visible;
            }
            else if (temp.BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                IsShowFixedValueBox = Visibility.Visible;
                IsAccurateEnabled = Visibility.Collapsed;
            }
        }
        #endregion

        /// <summary>
        /// 温度单位列表
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        /// <summary>
        /// 传感器敏感类型
        /// </summary>
        public List<RTDSignalType> RTDSensorTypeList
        {
            get { return _RTDSensorTypeList; }
            set { SetPropertyValue(ref _RTDSensorTypeList, value, "RTDSensorTypeList"); }
        }

        /// <summary>
        /// 返回误差环的图表数据
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // Both axes are set from the output range and full-scale accuracy before the points of
            // either data set are built.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            RTDIndicatorGaugeInfo pressureInfo = CalRecord.UUTInfo as RTDIndicatorGaugeInfo;
            SetHorizontalByRange(pressureInfo.OutputRangeUp, pressureInfo.OutputRangeDown);
            SetVerticalRangeByAccuracy(pressureInfo.OutputRangeUp, pressureInfo.OutputRangeDown, pressureInfo.FullScaleAccuracy);

            // A chart is drawn only for data whose IsPass returns Pass or UnPass; any other state
            // clears the points.
            if (CalRecord.AsFoundData != null
                && (CalRecord.AsFoundData.IsPass() == CalibrationRecordTestItemStatus.Pass
                || CalRecord.AsFoundData.IsPass() == CalibrationRecordTestItemStatus.UnPass))
            {
                var data = CalRecord.AsFoundData as Process_RTD_Indicator_TestData;
                AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                // Both unit strings are empty, so the axis titles are formatted with no unit text.
                string newUpSelectedUnit = "";
                string newDownSelectedUnit = "";
                AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), newUpSelectedUnit);
                AsFoundChartVerTitle = CombineVerticalHeader(newDownSelectedUnit);
                var point = Process_RTD_Indicator_TestData.GetChartPointList(data);

                // When every point has zero tolerance, the points are cleared instead of drawn.
                if (point.All(p => p.Tolerance == 0))
                    AsFoundChartPoint = null;
                else
                    AsFoundChartPoint = point;
            }
            else
            {
                AsFoundChartPoint = null;
            }

            if (CalRecord.AsLeftData != null
                && (CalRecord.AsLeftData.IsPass() == CalibrationRecordTestItemStatus.Pass
                || CalRecord.AsLeftData.IsPass() == CalibrationRecordTestItemStatus.UnPass))
            {
                var data = CalRecord.AsLeftData as Process_RTD_Indicator_TestData;
                AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                string newUpSelectedUnit = "";
                string newDownSelectedUnit = "";
                AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), newUpSelectedUnit);
                AsLeftChartVerTitle = CombineVerticalHeader(newDownSelectedUnit);
                var point = Process_RTD_Indicator_TestData.GetChartPointList(data);

                if (point.All(p => p.Tolerance == 0))
                    AsLeftChartPoint = null;
                else
                    AsLeftChartPoint = point;
            }
            else
            {
                AsLeftChartPoint = null;
            }
        }

        #region 设置图标相关属性
        /// <summary>
        /// 设置纵轴范围
        /// </summary>
        /// <param name="up">最大值</param>
        /// <param name="down">最小值</param>
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {
            // The error band is |up-down|·accuracy·1%, and max expresses it as a percent of the
            // span, which reduces to the third argument itself. For example, up 100, down 0 and
            // accuracy 0.5 give an error of 0.5 and a max of 0.5, so the axis runs from -1.1 to
            // 1.1.
            var errorvalue = (Math.Abs(up - down)) * resolution * 0.01;
            var max = Math.Abs(errorvalue / (up - down) * 100);
            Range<double> soreange = new Range<double>(-max, max);
            // The current, minimum and maximum vertical ranges are all set to the same band, 2.2
            // times the limit, so the view has one fixed vertical span.
            this.VerticalRange = new Range<double>(soreange.Min * 2.2, soreange.Max * 2.2);
            this.MinVerticalRange = new Range<double>(soreange.Min * 2.2, soreange.Max * 2.2);
            this.MaxVerticalRange = new Range<double>(soreange.Min * 2.2, soreange.Max * 2.2);
        }
        #endregion
    }
}
