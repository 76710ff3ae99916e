/*
 * View model for creating and editing dial pressure gauge verification records, with extra steps
 * for electric-contact gauges (type constant P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE). A new record
 * goes through InitializeCalibrationRecord and an existing one through CreateByCalibrationRecord.
 * Both fill CalRecord, point its UUT selections at the entries of this class's option lists, and
 * only then build the four Manage*Command objects from the finished record. FormLoad, run through
 * ActivateCommand, decides which test items appear by calling InitialTestItem for each data set.
 * InitializeProfile builds set point profiles, InitilizeProfile turns them into as-found and
 * as-left data rows, and the change handlers rerun these steps when range, resolution, accuracy,
 * service condition or adjustment type change. Calculate sets IsShowDegrade, and Degrade walks
 * down AccuracyList until the data pass or the list runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.UserPlugs.UserPlugsBase;
using System.Windows;
using System.Windows.Data;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel.Composition;
using DialPressureGaugeResolutionHelper = Cal2.DomainModel.DialPressureGaugeResolutionHelper;
namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// With the NonShared policy MEF creates a separate instance for every import, so each editing
    /// view gets its own record state and its own option lists.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG52_2013_PTBDataProgramViewModel")]
    /// <summary>
    /// 新版数据录入编辑中心压力表ViewModel(检定规程JJG 52-2013 PTB方法)
    /// </summary>
    public class JJG52_2013_PTBDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// MEF fills this import only after the constructor has run, so the constructor cannot use
        /// it. It is later handed to the UUT, standard and lab command objects when a record is set
        /// up.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Fixed view key assigned in the constructor. The same string is passed to each
        /// Manage*Command, so the commands and this view model refer to the same view name.
        /// </summary>
        private string _View;
        /// <summary>
        /// 当前ViewModel对应的View
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Set to a localized string that depends on whether the record is new or edited and on
        /// whether the gauge is an electric-contact gauge.
        /// </summary>
        private string _title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue("Title", ref _title, value);
            }
        }

        /// <summary>
        /// Recreated each time a record is initialized or loaded, because it is constructed around
        /// that specific CalRecord.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        /// <summary>
        /// 管理UUT命令
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get
            {
                return _ManageUUTInfoCommand;
            }
            set
            {
                SetPropertyValue("ManageUUTInfoCommand", ref _ManageUUTInfoCommand, value);
            }
        }

        private ManageStandardCommandTM _ManageStandardCommand;
        /// <summary>
        /// 标准器设备管理命令对象
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return _ManageStandardCommand;
            }
            set
            {
                SetPropertyValue("ManageStandardCommand", ref _ManageStandardCommand, value);
            }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        /// <summary>
        /// 实验室信息命令
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return _ManageLabInfoCommand;
            }
            set
            {
                SetPropertyValue("ManageLabInfoCommand", ref _ManageLabInfoCommand, value);
            }
        }

        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// 管理测试数据
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get
            {
                return _ManageTestDataCommand;
            }
            set
            {
                SetPropertyValue("ManageTestDataCommand", ref _ManageTestDataCommand, value);
            }
        }

        /// <summary>
        /// Holds the values from PressureUnit.GetPressureUnitValues(). RangeUnitSelectionChanged
        /// reads the chosen unit back from the range's Down.SUnit, not from this array.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// 被检量程单位集合
        /// </summary>
        public string[] UUTRangeUnit
        {
            get
            {
                return _UUTRangeUnit;
            }
            set
            {
                SetPropertyValue("UUTRangeUnit", ref _UUTRangeUnit, value);
            }
        }

        /// <summary>
        /// Filled once in the constructor. New-record defaults and the lookups in
        /// CreateByCalibrationRecord and FormLoad match UUT conditions to its entries by ID.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// 使用条件列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get
            {
                return _ServiceConditionList;
            }
            set
            {
                SetPropertyValue("ServiceConditionList", ref _ServiceConditionList, value);
            }
        }

        /// <summary>
        /// Rebuilt from the global accuracy grades by InitializeAccuracyList.
        /// CreateByCalibrationRecord may append a grade that a stored record uses. Its order
        /// matters: Degrade always tries the entry after the current one, and several places fall
        /// back to entry 0 as the default.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// 准确度等级列表
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get
            {
                return _AccuracyList;
            }
            set
            {
                SetPropertyValue("AccuracyList", ref _AccuracyList, value);
            }
        }

        /// <summary>
        /// Entry 0 is the work medium given to any UUT whose WorkMeidum is null or empty.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// 工作介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get
            {
                return _WorkMediumList;
            }
            set
            {
                SetPropertyValue("WorkMediumList", ref _WorkMediumList, value);
            }
        }

        /// <summary>
        /// FormLoad matches the UUT's sensor type against this list by TypeID, and uses the first
        /// entry when the UUT has no sensor type.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 传感器类型列表
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get
            {
                return _PressureSensorTypeList;
            }
            set
            {
                SetPropertyValue("PressureSensorTypeList", ref _PressureSensorTypeList, value);
            }
        }

        /// <summary>
        /// Entry 0 becomes the instrument type of a new electric-contact gauge. Stored records are
        /// matched against this list by ID.
        /// </summary>
        private List<ElectricContactPressureGaugeType> _ElectricPressureGaugeTypeList;
        /// <summary>
        /// 电接触压力表类型列表
        /// </summary>
        public List<ElectricContactPressureGaugeType> ElectricPressureGaugeTypeList
        {
            get
            {
                return _ElectricPressureGaugeTypeList;
            }
            set
            {
                SetPropertyValue("ElectricPressureGaugeTypeList", ref _ElectricPressureGaugeTypeList, value);
            }
        }

        /// <summary>
        /// Opens the no-pass remark input. CreateByCalibrationRecord sets it when the record
        /// already has NoPassContent, and Calculate copies IsShowNoPassExpander into it.
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// 是否显示限制使用说明输入區
        /// </summary>
        public bool IsShowNoPassContent
        {
            get
            {
                return _IsShowNoPassContent;
            }
            set
            {
                SetPropertyValue("IsShowNoPassContent", ref _IsShowNoPassContent, value);
            }
        }

        /// <summary>
        /// Calculate sets it from a non-empty NoPassContent or the base IsEditNoPassContent flag.
        /// NewCalibration and every InitilizeProfile rebuild clear it.
        /// </summary>
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// 是否显示限制使用说明Expander
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get
            {
                return _IsShowNoPassExpander;
            }
            set
            {
                SetPropertyValue("IsShowNoPassExpander", ref _IsShowNoPassExpander, value);
            }
        }

        /// <summary>
        /// Entry 0 becomes the adjustment type of a new electric-contact gauge. AdjustTypeChanged
        /// copies the chosen type into the data profiles.
        /// </summary>
        private List<ElectricContactPressureGaugeAdjustType> _ElectricPressureGaugeAdjustTypeList;
        /// <summary>
        /// 电接触压力表调整类型列表
        /// </summary>
        public List<ElectricContactPressureGaugeAdjustType> ElectricPressureGaugeAdjustTypeList
        {
            get
            {
                return _ElectricPressureGaugeAdjustTypeList;
            }
            set
            {
                SetPropertyValue("ElectricPressureGaugeAdjustTypeList", ref _ElectricPressureGaugeAdjustTypeList, value);
            }
        }

        /// <summary>
        /// True only for electric-contact gauges. InitialTestItem and NewCalibrationProfile read it
        /// to decide whether the contact reading, insulation resistance and insulation strength
        /// items are evaluated at all, so it must be set before they run.
        /// </summary>
        private bool _IsShowElectricType;
        /// <summary>
        /// 是否显示电接触压力表检定项目
        /// </summary>
        public bool IsShowElectricType
        {
            get
            {
                return _IsShowElectricType;
            }

            set
            {
                SetPropertyValue("IsShowElectricType", ref _IsShowElectricType, value);
            }
        }

        /// <summary>
        /// The Visibility-typed flags can be bound directly to an element's Visibility.
        /// InitialTestItem sets each one to Visible or Collapsed from the calibration item
        /// configuration.
        /// </summary>
        private Visibility _IsShowApperanceCheck;
        /// <summary>
        /// 是否显示外观检查
        /// </summary>
        public Visibility IsShowApperanceCheck
        {
            get
            {
                return _IsShowApperanceCheck;
            }
            set
            {
                SetPropertyValue("IsShowApperanceCheck", ref _IsShowApperanceCheck, value);
            }
        }

        /// <summary>
        /// 外观检查提示信息第一项
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get
            {
                // Fixed prompt text returned on every read, so every record shows the same
                // appearance checklist.
                return "1.压力表的零部件装配应牢固,无松动现象. \r\n2.新制造的压力表涂层应均匀光洁,无明显剥落现象.\r\n3.压力表应装有安全孔,安全孔上须有防尘装置(不准被测介质溢出表外的压力表除外).\r\n4.压力表按其所测介质不同,在压力表上应有色标,并著名特殊介质名称.";
            }
        }

        /// <summary>
        /// 外观检查提示信息第二项
        /// </summary>
        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                return "分度盘上应由如下标志:制造单位或商标;产品名称;计量单位和数字;\r\n计量器具制造许可证标志和编号;真空应由\"-\"或\"负\"字;准确度等级;出厂编号.";
            }
        }

        /// <summary>
        /// 外观检查提示信息第三项
        /// </summary>
        public string ApperanceCheckMsgThirdItem
        {
            get
            {
                return "1.表玻璃应无色透明,不应有妨碍读数的缺陷和损伤.\r\n2.分读盘应平整光洁,各标志应清晰可辨.\r\n3.指针指示端应能覆盖最短分度线长度的1/3~2/3.\r\n4.指针指示端的宽度应不大于分度线的宽度.";
            }
        }

        private Visibility _IsShowIndicatorSmothness;
        /// <summary>
        /// 是否显示指针平稳性检查
        /// </summary>
        public Visibility IsShowIndicatorSmothness
        {
            get
            {
                return _IsShowIndicatorSmothness;
            }
            set
            {
                SetPropertyValue("IsShowIndicatorSmothness", ref _IsShowIndicatorSmothness, value);
            }
        }

        /// <summary>
        /// 指针平稳性检查
        /// </summary>
        public string IndicatorSmoothnessMsgItem
        {
            get
            {
                return "在测量范围内,指针偏转应平稳,无跳动或卡针现象";
            }
        }

        private Visibility _IsShowZeroError;
        /// <summary>
        /// 是否显示零位误差检查
        /// </summary>
        public Visibility IsShowZeroError
        {
            get
            {
                return _IsShowZeroError;
            }
            set
            {
                SetPropertyValue("IsShowZeroError", ref _IsShowZeroError, value);
            }
        }

        /// <summary>
        /// 零位误差检查
        /// </summary>
        public string ZeroErrorMsgItem
        {
            get
            {
                return "1.带有止销的压力表,在通大气的条件下,指针应紧靠止销,\"缩格\"应不超过规定的允许误差绝对值\r\n2.没有止销的压力表,在通大气的条件下,指针应位于零位标志内,零位标志应不超过规定的允许误差绝对值的2倍";
            }
        }

        /// <summary>
        /// InitialTestItem always sets this to true, because reading error is the one item placed
        /// in calibration without looking at the configuration.
        /// </summary>
        private bool _IsShowReadingError;
        /// <summary>
        /// 是否显示示值误差
        /// </summary>
        public bool IsShowReadingError
        {
            get
            {
                return _IsShowReadingError;
            }
            set
            {
                SetPropertyValue("IsShowReadingError", ref _IsShowReadingError, value);
            }
        }

        private bool _IsShowHysteresisError;
        /// <summary>
        /// 是否显示回程误差
        /// </summary>
        public bool IsShowHysteresisError
        {
            get
            {
                return _IsShowHysteresisError;
            }
            set
            {
                SetPropertyValue("IsShowHysteresisError", ref _IsShowHysteresisError, value);
            }
        }

        /// <summary>
        /// InitialTestItem sets it from the configuration, but NewCalibrationProfile then
        /// overwrites it with the profile's IsTapping value and writes that choice back into the
        /// TappedChanges configuration item.
        /// </summary>
        private bool _IsShowTappedError;
        /// <summary>
        /// 是否显示轻敲位移
        /// </summary>
        public bool IsShowTappedError
        {
            get
            {
                return _IsShowTappedError;
            }
            set
            {
                SetPropertyValue("IsShowTappedError", ref _IsShowTappedError, value);
            }
        }

        /// <summary>
        /// Only InitialTestItem and NewCalibrationProfile make this Visible, and only while
        /// IsShowElectricType is true.
        /// </summary>
        private Visibility _IsShowElectricContactReadingError;
        /// <summary>
        /// 是否显示电接点示值误差
        /// </summary>
        public Visibility IsShowElectricContactReadingError
        {
            get
            {
                return _IsShowElectricContactReadingError;
            }
            set
            {
                SetPropertyValue("IsShowElectricContactReadingError", ref _IsShowElectricContactReadingError, value);
            }
        }

        private Visibility _IsShowInsulationResistance;
        /// <summary>
        /// 是否显示绝缘电阻
        /// </summary>
        public Visibility IsShowInsulationResistance
        {
            get
            {
                return _IsShowInsulationResistance;
            }
            set
            {
                SetPropertyValue("IsShowInsulationResistance", ref _IsShowInsulationResistance, value);
            }
        }

        /// <summary>
        /// 绝缘电阻检查
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            get
            {
                return "绝缘电阻需大于20MΩ";
            }
        }

        private Visibility _IsShowInsulationStrength;
        /// <summary>
        /// 是否显示绝缘强度
        /// </summary>
        public Visibility IsShowInsulationStrength
        {
            get
            {
                return _IsShowInsulationStrength;
            }
            set
            {
                SetPropertyValue("IsShowInsulationStrength", ref _IsShowInsulationStrength, value);
            }
        }

        /// <summary>
        /// 绝缘强度检查
        /// </summary>
        public string InsulationStrengthMsgItem
        {
            get
            {
                return "应能经受交流电(1.5kV,50Hz),历时1min的绝缘强度试验,不得有击穿和飞弧现象";
            }
        }

        private Visibility _IsShowOtherCheck;
        /// <summary>
        /// 是否显示其他检查
        /// </summary>
        public Visibility IsShowOtherCheck
        {
            get
            {
                return _IsShowOtherCheck;
            }
            set
            {
                SetPropertyValue("IsShowOtherCheck", ref _IsShowOtherCheck, value);
            }
        }

        /// <summary>
        /// 氧气压力表的无油脂检测
        /// </summary>
        public string OtherTestMsgOxygenPressureGaugeItem
        {
            get
            {
                return "氧气压力表的无油脂检测";
            }
        }

        /// <summary>
        /// 带检验指针压力表的检定
        /// </summary>
        public string OtherTestMsgTestIndicatorGaugeItem
        {
            get
            {
                return "带检验指针压力表的检定";
            }
        }

        /// <summary>
        /// 双针双管或双针单管压力表的检定
        /// </summary>
        public string OtherTestMsgDoubleIndicatorItem
        {
            get
            {
                return "双针双管或双针单管压力表的检定";
            }
        }

        /// <summary>
        /// 激活
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 分辨力变更命令
        /// </summary>
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }

        /// <summary>
        /// 使用条件变更命令
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 量程器变更命令
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 量程单位变更命令
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 准确度变更命令
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 调节类型变更命令
        /// </summary>
        public IDelegateCommand AdjustTypeChangedCommand { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG52_2013_PTBDataProgramViewModel()
        {
            // The import is not filled yet at this point, so the field starts as null and MEF
            // assigns it after construction.
            _uiVisualizer = null;
            _View = string.Empty;
            _title = string.Empty;

            // Replaces the empty default assigned just above.
            _View = "Cal2UI_PressureDataProgram_JJG52_2013_PTBDataProgramView";

            // ActivateCommand sends view activation to FormLoad. The other commands route UI
            // change events to the private handlers at the end of the class.
            ActivateCommand = new DelegateCommand(FormLoad);
            ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            AdjustTypeChangedCommand = new DelegateCommand(AdjustTypeChanged);

            // The option lists are filled here, before any record arrives, because both record
            // entry points read defaults from them and match UUT selections against them.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDialPressurePressureGaugeData();
            ElectricPressureGaugeTypeList = ElectricContactPressureGaugeType.GetElectricContactPressureGaugeTypeItems();
            ElectricPressureGaugeAdjustTypeList = ElectricContactPressureGaugeAdjustType.GetElectricContactPressureGaugeAdjustTypeItems();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Builds the first AccuracyList. InitializeCalibrationRecord rebuilds it again, which
            // drops any grade appended for a record loaded earlier.
            InitializeAccuracyList();
        }

        /// <summary>
        /// 初始化校准记录
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Everything below reads base.CalRecord's TestConfiguration, UUTConfiguration and
            // CalibrationInfo without checks, so the base call must leave them set.
            base.InitializeCalibrationRecord(record);

            // A blank gauge info and an as-found data object are created first, so the record has
            // UUT info whichever branch follows. The as-found object is built again later by
            // InitializeData.
            base.CalRecord.UUTInfo = new DialPressureGaugeInfo();
            base.CalRecord.AsFoundData = new JJG52_2013_TestIemData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile,
                    GlobalParam.Instance.DialPressureGauge.Accuracy);
            base.CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            // When GetLastTimeCalibrationData returns false, the UUT is filled with defaults.
            // Otherwise the UUTInfo present after that call is kept and only normalized below.
            if (!GetLastTimeCalibrationData(base.CalRecord.UUTConfiguration.UUTTypeID, base.CalRecord.UUTConfiguration.ID))
            {
                base.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                // Plain dial gauges and electric-contact gauges get different info classes. The
                // electric-contact branch also takes the first instrument type and the first
                // adjustment type as defaults.
                if (base.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                {
                    base.CalRecord.UUTInfo = new DialPressureGaugeInfo();
                    base.CalRecord.UUTInfo.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;

                    DialPressureGaugeInfo gaugeInfo = base.CalRecord.UUTInfo as DialPressureGaugeInfo;

                    if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                    {
                        // Picks the list entry whose ID matches the global default condition.
                        // FirstOrDefault leaves the condition null when no entry matches.
                        gaugeInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                    }

                    if (AccuracyList != null && AccuracyList.Count > 0)
                    {
                        gaugeInfo.Accuracy = AccuracyList[0];
                    }

                    if (WorkMediumList != null && WorkMediumList.Count > 0)
                        gaugeInfo.WorkMeidum = WorkMediumList[0];

                    // The default range is 0 to 100 kPa. The range unit is copied from the lower
                    // bound, so both ends and the range carry the same unit.
                    gaugeInfo.Range.Down.P = 0d;
                    gaugeInfo.Range.Down.Unit = PressureUnit.kPa;
                    gaugeInfo.Range.Up.P = 100d;
                    gaugeInfo.Range.Up.Unit = PressureUnit.kPa;
                    gaugeInfo.Range.Unit = gaugeInfo.Range.Down.Unit;
                    gaugeInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                }
                else
                {
                    base.CalRecord.UUTInfo = new ElectricContactPressureGaugeInfo();
                    base.CalRecord.UUTInfo.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;

                    ElectricContactPressureGaugeInfo dp = base.CalRecord.UUTInfo as ElectricContactPressureGaugeInfo;

                    if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                    {
                        dp.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                    }

                    if (AccuracyList != null && AccuracyList.Count > 0)
                    {
                        dp.Accuracy = AccuracyList[0];
                    }

                    if (ElectricPressureGaugeTypeList != null && ElectricPressureGaugeTypeList.Count > 0)
                    {
                        dp.InstrumentType = ElectricPressureGaugeTypeList[0];
                    }

                    if (ElectricPressureGaugeAdjustTypeList != null && ElectricPressureGaugeAdjustTypeList.Count > 0)
                    {
                        dp.ElectricContactAdjustType = ElectricPressureGaugeAdjustTypeList[0];
                    }

                    if (WorkMediumList != null && WorkMediumList.Count > 0)
                        dp.WorkMeidum = WorkMediumList[0];

                    dp.Range.Down.P = 0d;
                    dp.Range.Down.Unit = PressureUnit.kPa;
                    dp.Range.Up.P = 100d;
                    dp.Range.Up.Unit = PressureUnit.kPa;
                    dp.Range.Unit = dp.Range.Down.Unit;
                    // The electric-contact branch calls GetResolution here. The plain branch gets
                    // its resolution from the GetResolution call further down, which runs for both
                    // gauge types.
                    dp.GetResolution();
                    dp.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
                }
            }

            // OriginalAccuracy is cleared because a new record has no degrade to undo.
            // CreateByCalibrationRecord treats a non-null value as a degraded record.
            DialPressureGaugeInfo dialInfo = base.CalRecord.UUTInfo as DialPressureGaugeInfo;
            dialInfo.OriginalAccuracy = null;

            base.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Each configured industry norm is wrapped as a SerializableIndustryNorm in a fresh
            // list. The first one then supplies the record's norm code and name.
            for (int i = 0; i < base.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm IndustryNorm = new SerializableIndustryNorm(base.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                base.CalRecord.CalibrationInfo.IndustryNormList.Add(IndustryNorm);
            }

            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            DialPressureGaugeInfo temppInfo = base.CalRecord.UUTInfo as DialPressureGaugeInfo;
            // AccuracyList is rebuilt here, so the accuracy already on the UUT (a default or one
            // from earlier data) is swapped for the list entry with the same FSPercent. For
            // example, a UUT holding 1.6 gets the list's 1.6 object. With no match the accuracy
            // becomes null, and the next block falls back to entry 0.
            InitializeAccuracyList();
            if (string.IsNullOrEmpty(temppInfo.WorkMeidum))
                temppInfo.WorkMeidum = WorkMediumList[0];

            if (temppInfo.Accuracy != null)
            {
                temppInfo.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ?
                                    AccuracyList.Where(t => t.FSPercent == temppInfo.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }

            if (temppInfo.Accuracy == null)
            {
                temppInfo.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : temppInfo.Accuracy;
            }

            // GetResolution runs once range and accuracy are settled. The service condition is
            // then set to the global default object itself, replacing any condition chosen above;
            // FormLoad later swaps it for the list entry with the same ID.
            temppInfo.GetResolution();
            temppInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // If the plug-in profile does not supply record numbers, the next number comes from
            // SerialNumberDAO for this UUT class, type and name. A null result leaves the record
            // number empty.
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber = SerialNumberDAO.GetUUTRecordNo(base.CalRecord.UUTConfiguration.CurrentUUTType.ClassID,
                    base.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, base.CalRecord.UUTInfo.UUTName, true);

                if (SerialNumber != null)
                    base.CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    base.CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                base.CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(base.CalRecord.UUTConfiguration.CurrentUUTType);
            }

            // The certificate number starts blank and the calibration date is now. The due date is
            // derived from that date, CalIntervalValue and the interval date type, so
            // InitializeCalibrationInterval must run first to fill the interval value.
            base.CalRecord.CalibrationInfo.CertificateNo = "";
            base.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            InitializeCalibrationInterval();
            base.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            base.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                base.CalRecord.CalibrationInfo.CalibrationDate, base.CalRecord.CalibrationInfo.CalIntervalValue.Value,
                base.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // The verification date stays unset, and the audit and upload fields are cleared, so
            // the new record starts with no audit or upload state.
            base.CalRecord.CalibrationInfo.VerificationDate = null;
            base.CalRecord.CalibrationInfo.ReceivedDate = base.CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(base.CalRecord.CalibrationInfo);
            base.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.DialPressureGauge.WordsOfCertificate;

            // The logged-in user becomes the verifier, and the lab defaults to the one DAO links
            // to that user's ID.
            base.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            base.CalRecord.CalibrationInfo.Auditor = null;
            base.CalRecord.CalibrationInfo.AuditStatus = null;
            base.CalRecord.CalibrationInfo.UploadStatus = null;
            base.CalRecord.CalibrationInfo.UploadDate = null;
            base.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // The record gets its own collection of the configuration's calibration items.
            // InitialTestItem later filters it by service condition.
            base.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode selects the Calibration business type; otherwise the record is a
            // Verification.
            base.CalRecord.CalibrationInfo.BusinessType = base.CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            
            // Must be set before InitializeData, because InitializeData runs InitialTestItem,
            // which reads this flag to decide on the electric-contact items.
            IsShowElectricType = base.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE;
            base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, true);
            // The commands are built last, after CalRecord holds its final UUT info and data,
            // because each is constructed around the record or this view model.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            if (base.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWDIALGAUGECALRECORD");
            else
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWELECTRICCONTACTDIALGAUGECALRECORD");
        }

        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks an existing record. With IsNew false, InitialTestItem keeps stored Pass and
            // UnPass results and RedoInitializeTestData does nothing.
            IsNew = false;
            base.CalRecord = record;
            // A record stored without a test configuration gets a minimal one. It lists this
            // record, uses the record's UUT configuration and type, and holds a plain
            // CalibrationProfileBase.
            if (base.CalRecord.TestConfiguration == null)
            {
                base.CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                base.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { base.CalRecord };
                base.CalRecord.TestConfiguration.Configuration = base.CalRecord.UUTConfiguration;
                base.CalRecord.TestConfiguration.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;
                base.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // A record saved with an unknown business type is treated as a verification.
            if (base.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                base.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            DialPressureGaugeInfo pInfo = base.CalRecord.UUTInfo as DialPressureGaugeInfo;

            // A stored grade missing from the global list is appended to AccuracyList so the
            // record's grade still has an entry to select. For example, a stored 1.2 with global
            // grades 1.0, 1.6 and 2.5 adds 1.2 at the end, where Degrade would reach it last.
            if (!GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.Contains(pInfo.Accuracy.FSPercent))
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = pInfo.Accuracy.FSPercent;
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }

            // Units are parsed from the stored SUnit strings, and the range unit follows the lower
            // bound, as in the new-record path.
            pInfo.Range.Down.Unit = PressureUnit.Parse(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = PressureUnit.Parse(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

            // These loops replace the stored accuracy and service condition with the matching list
            // entries, by FSPercent and by ID. Later == comparisons, such as the one in Degrade,
            // then find them in the lists.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pInfo.Accuracy = AccuracyList[i];
                    break;
                }
            }

            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // A condition that still equals Unknown after the ID lookup falls back to the list
            // entry matching the global default condition.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];

            // A saved OriginalAccuracy marks a degraded record, so the cancel-degrade option is
            // shown.
            if (pInfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            if (base.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {

                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITDIALGAUGECALRECORD");
                IsShowElectricType = false;
            }
            else
            {
                // Electric-contact records also swap their instrument type and adjustment type for
                // the list entries with the same ID.
                ElectricContactPressureGaugeInfo eInfo = base.CalRecord.UUTInfo as ElectricContactPressureGaugeInfo;
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITELECTRICCONTACTDIALGAUGECALRECORD");
                
                for (int i = 0; i < ElectricPressureGaugeTypeList.Count; i++)
                {
                    if (eInfo.InstrumentType.ID == ElectricPressureGaugeTypeList[i].ID)
                    {
                        eInfo.InstrumentType = ElectricPressureGaugeTypeList[i];
                        break;
                    }
                }

                for (int i = 0; i < ElectricPressureGaugeAdjustTypeList.Count; i++)
                {
                    if (eInfo.ElectricContactAdjustType.ID == ElectricPressureGaugeAdjustTypeList[i].ID)
                    {
                        eInfo.ElectricContactAdjustType = ElectricPressureGaugeAdjustTypeList[i];
                        break;
                    }
                }

                IsShowElectricType = true;
            }

            // Each stored data set that exists is linked to the current UUT info and converted
            // through JJG52_2013_TransformTestData; the returned messages are not used.
            // IsCalculation becomes true as soon as either set is converted.
            string asFoundResultMessage;
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.UUTInfo = base.CalRecord.UUTInfo;
                base.CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG52_2013_TransformTestData(base.CalRecord.AsFoundData, base.CalRecord.UUTConfiguration, out asFoundResultMessage);
                base.CalRecord.CalibrationInfo.IsCalculation = true;
            }

            string asLeftResultMessage;
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.UUTInfo = base.CalRecord.UUTInfo;
                base.CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG52_2013_TransformTestData(base.CalRecord.AsLeftData, base.CalRecord.UUTConfiguration, out asLeftResultMessage);
                base.CalRecord.CalibrationInfo.IsCalculation = true;
            }

            // Shows the no-pass remark area when the stored record already has no-pass text.
            if (!string.IsNullOrEmpty(base.CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            // The commands are rebuilt against the loaded record, in the same order as for a new
            // record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        public override void FormLoad()
        {
            // Swaps the UUT's condition, accuracy and sensor type for the list entries with the
            // same key. A UUT without a sensor type gets the first entry in the sensor list.
            DialPressureGaugeInfo pt = base.CalRecord.UUTInfo as DialPressureGaugeInfo;

            if (pt != null)
            {
                pt.ServiceCondition = ServiceConditionList.Where(t => t.ID == pt.ServiceCondition.ID).FirstOrDefault();
                pt.Accuracy = AccuracyList.Where(t => t.FSPercent == pt.Accuracy.FSPercent).FirstOrDefault();
                if (pt.SensorType != null)
                    pt.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pt.SensorType.TypeID).FirstOrDefault();
                else
                    pt.SensorType = PressureSensorTypeList.FirstOrDefault();
            }

            // The global accuracy grades are attached to each data set that exists, and the base
            // flags record which sets are present before base.FormLoad runs.
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.DialPressureGauge.Accuracy;
                base.IsAsFoundDataHasValue = true;
            }
            else
                base.IsAsFoundDataHasValue = false;

            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.DialPressureGauge.Accuracy;
                base.IsAsLeftDataHasValue = true;
            }
            else
                base.IsAsLeftDataHasValue = false;

            // Test items are evaluated after base.FormLoad. InitialTestItem skips a null set. Both
            // calls set the same visibility flags from the same configuration; what differs is the
            // item statuses stored in each data set.
            base.FormLoad();
            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 计算
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            // The extra steps run only when the base calculation succeeds. A failed calculation
            // leaves the no-pass and degrade flags as they were.
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(base.CalRecord.CalibrationInfo.NoPassContent) || base.IsEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;

                // The as-left data decide the degrade option when they exist, otherwise the
                // as-found data. Degrade is offered when GetIsDataCalcPass returns false.
                TestDataBase data;
                if (base.CalRecord.AsLeftData != null)
                {
                    data = base.CalRecord.AsLeftData as JJG52_2013_TestIemData;
                }
                else
                {
                    data = base.CalRecord.AsFoundData as JJG52_2013_TestIemData;
                }

                base.IsShowDegrade = !data.GetIsDataCalcPass();
            }

            return result;
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // Saves the current grade in OriginalAccuracy so CancelDegradeNotSave can put it back.
            DialPressureGaugeInfo pInfo = base.CalRecord.UUTInfo as DialPressureGaugeInfo;
            pInfo.OriginalAccuracy = pInfo.Accuracy;

            // Walks AccuracyList by index. On each pass the grade moves to entry i+1 if it
            // currently equals entry i, then the data are recalculated without messages. With
            // grades 1.0, 1.6, 2.5 and a current 1.0: pass 0 moves to 1.6; if that still fails,
            // pass 1 moves to 2.5. The Count-1 bound keeps i+1 inside the list.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pInfo.Accuracy == AccuracyList[i])
                {
                    pInfo.Accuracy = AccuracyList[i + 1];
                }

                Calculate(false);

                // Calculate sets IsShowDegrade to false when the data pass at the grade just
                // chosen. The user is then asked to confirm that grade.
                if (!base.IsShowDegrade)
                {
                    IsShowCancelDegrade = true;

                    // Declining restores the original grade through CancelDegradeNotSave.
                    // Accepting calls base.CancelDegrade directly, which bypasses this class's
                    // override and so keeps the lowered grade.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                        base.CancelDegrade();
                    }

                    // Stops at the first grade that passes, so later list entries are not tried.
                    return;
                }
            }

            // Reached when no grade reached by the walk makes the data pass. The original grade is
            // restored and the data are recalculated.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the grade and recalculates before the base cancel step runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// 取消降级不保存
        /// </summary>
        private void CancelDegradeNotSave()
        {
            // Puts back the grade saved by Degrade, clears the saved copy and hides the cancel
            // option. The recalculation then brings the pass and degrade flags in line with the
            // restored grade.
            DialPressureGaugeInfo pInfo = base.CalRecord.UUTInfo as DialPressureGaugeInfo;
            pInfo.Accuracy = pInfo.OriginalAccuracy;
            pInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 新增一条校准记录
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            // A new record takes its calibration-or-verification mode from the global setting, and
            // the degrade option starts hidden.
            base.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
            IsShowDegrade = false;
        }

        /// <summary>
        /// 计算数据的校准流程
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Nothing happens without test data or UUT info. The work is done on the object
            // returned by Clone(), and returning early leaves the data sets' profiles unchanged,
            // since they are only assigned at the end.
            if (base.CalRecord.TestData == null)
                return;

            CalibrationProfileBase profile = null;
            profile = base.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;

            if (base.CalRecord.UUTInfo == null)
                return;

            // UUTCalProfileHelper takes the UUT converted from the UUT info together with the
            // cloned profile. Its Profile replaces the clone only when IsOK is true.
            UUT uut = base.CalRecord.UUTInfo.ConvertToUUT();
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true);
            if (!helper.IsOK)
                return;
            profile = helper.Profile;

            // The helper profile's IsTapping decides whether tapping is shown. It also sets the
            // TappedChanges configuration item to JoinCalibration or NeverCalibration.
            IsShowTappedError = (helper.Profile as PressureCalibrationProfile).IsTapping;
            CalibrationItem item = base.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (IsShowTappedError && item != null)
                item.SelectedStatus = CalibrationItemConfig.JoinCalibration;
            else if (item != null)
                item.SelectedStatus = CalibrationItemConfig.NeverCalibration;

            // For electric-contact gauges, the profile's EnableElectricContactPointTestItem makes
            // the same decision for the contact reading error item. Other gauge types leave that
            // item unchanged.
            item = base.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ElectricContactReadingError").FirstOrDefault();
            if (IsShowElectricType)
            {
                if ((helper.Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem)
                {
                    IsShowElectricContactReadingError = Visibility.Visible;
                    if (item != null)
                        item.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                }
                else
                {
                    IsShowElectricContactReadingError = Visibility.Collapsed;
                    if (item != null)
                        item.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                }
            }

            // IsCalculation is cleared because both data sets get new profiles and rebuilt rows
            // below, so earlier results no longer apply.
            base.CalRecord.CalibrationInfo.IsCalculation = false;

            // Both data sets receive the same profile object. Their tapping and contact statuses
            // follow the flags just set, and InitilizeProfile rebuilds their rows from the new set
            // points.
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.Profile = profile;
                (base.CalRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfTappedChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                if (IsShowElectricType)
                    (base.CalRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfElectricContactReadingError = IsShowElectricContactReadingError == Visibility.Visible ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                InitilizeProfile(base.CalRecord.AsLeftData);
            }
            if (base.CalRecord.AsFoundData != null)
            {
                base.CalRecord.AsFoundData.Profile = profile;
                (base.CalRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfTappedChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                if (IsShowElectricType)
                    (base.CalRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfElectricContactReadingError = IsShowElectricContactReadingError == Visibility.Visible ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                InitilizeProfile(base.CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 初始化准确度等级列表
        /// </summary>
        private void InitializeAccuracyList()
        {
            // Each global grade becomes a new PressureAccuracy of type VerificationLevel, in the
            // same order. Because the whole collection is replaced, previously selected objects
            // are no longer members and must be matched again by FSPercent.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] doubles = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < doubles.Length; i++)
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = doubles[i];
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="data"></param>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The configuration's profile is rebuilt from the current UUT info before the data
            // object is touched, so the digits and rows below follow the current range.
            DialPressureGaugeInfo pInfo = base.CalRecord.UUTInfo as DialPressureGaugeInfo;
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            TestDataType dataType = data.DataType;
            if (data != null)
            {
                // With initialAllInfo, the passed object is replaced by a fresh data object on the
                // new profile. Without it, only the digits, grades and result on the existing
                // object change. DataType is carried over in both cases.
                if (initialAllInfo)
                {
                    data = new JJG52_2013_TestIemData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile,
                        GlobalParam.Instance.DialPressureGauge.Accuracy);
                }

                data.DataType = dataType;
                // Display digits come from resolution times the default estimated accuracy,
                // rounded to 7 places and passed to GetDataDigits. The reference side always shows
                // one more digit, so 2 UUT digits give 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.DialPressureGauge.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                // Only a fresh object gets data rows and test item statuses. The partial update
                // keeps the existing rows.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// 新增校准数据
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Always builds a fresh data object on a freshly built configuration profile, assigns
            // that profile to the data explicitly, and then builds its rows and test item
            // statuses.
            DialPressureGaugeInfo pInfo = base.CalRecord.UUTInfo as DialPressureGaugeInfo;
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            TestDataBase data;
            data = new JJG52_2013_TestIemData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile,
                    GlobalParam.Instance.DialPressureGauge.Accuracy);

            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(pInfo.Resolution * GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = base.CalRecord.TestConfiguration.Profile;

            InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// 初始化压力表检定规程
        /// </summary>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        private PressureCalibrationProfile InitializeProfile(DialPressureGaugeInfo pInfo)
        {
            // Non-electric gauges get a PressureCalibrationProfile. Electric-contact gauges get an
            // ElectricContactPressureGaugeCalibrationProfile, which also carries contact set
            // points.
            if (pInfo.UUTType.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {
                PressureCalibrationProfile pt = new PressureCalibrationProfile();
                // IsTapping is set only on the newly created profile. When an existing profile is
                // reused below, pt is replaced and that profile keeps its own IsTapping.
                pt.IsTapping = true;
                // An existing profile of the right type keeps its other settings, such as division
                // method and point count. Only its range and divided set points are refreshed.
                if (base.CalRecord.TestData != null && base.CalRecord.TestData.Profile != null && base.CalRecord.TestData.Profile is PressureCalibrationProfile)
                {
                    pt = base.CalRecord.TestData.Profile as PressureCalibrationProfile;
                    pt.Range = pInfo.Range;
                    pt.Points = pt.AutoDivideSetPoints(base.CalRecord.UUTConfiguration);
                }
                else
                {
                    pt.Range = pInfo.Range;
                    // A new profile divides the range symmetrically into the globally configured
                    // number of points, with 3 negative points, then computes the points from the
                    // UUT configuration.
                    pt.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    pt.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                    pt.NegativeSetPointNumber = 3;
                    pt.Points = pt.AutoDivideSetPoints(base.CalRecord.UUTConfiguration);
                }

                return pt;
            }
            else
            {
                ElectricContactPressureGaugeCalibrationProfile pt = new ElectricContactPressureGaugeCalibrationProfile();
                // The same reuse rule applies here. The contact set points are divided again after
                // the main points, so they follow the updated range.
                if (base.CalRecord.TestData != null && base.CalRecord.TestData.Profile != null && base.CalRecord.TestData.Profile is ElectricContactPressureGaugeCalibrationProfile)
                {
                    pt = base.CalRecord.TestData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                    pt.Range = pInfo.Range;
                    pt.Points = pt.AutoDivideSetPoints(base.CalRecord.UUTConfiguration);
                    pt.AutoDivideElectricContactSetPoints();
                }
                else
                {
                    pt.Range = pInfo.Range;
                    pt.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    pt.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                    pt.NegativeSetPointNumber = 3;
                    pt.Points = pt.AutoDivideSetPoints(base.CalRecord.UUTConfiguration);
                    // A new electric-contact profile starts with 3 contact set points before they
                    // are divided.
                    pt.ElectricContactSetPointNumber = 3;
                    pt.AutoDivideElectricContactSetPoints();
                }

                return pt;
            }
        }

        /// <summary>
        /// 重新初始化测试数据
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are re-initialized. For an existing record, range, resolution or
            // accuracy edits leave the stored data untouched.
            if (IsNew)
            {
                if (base.CalRecord.AsFoundData != null)
                {
                    base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, initialAllInfo);
                }

                if (base.CalRecord.AsLeftData != null)
                {
                    base.CalRecord.AsLeftData = InitializeData(base.CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        /// <summary>
        /// 初始化试验项目
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // A null data set, such as a missing as-left set, is skipped.
            if (testdata == null)
                return;

            DialPressureGaugeInfo dialInfo = base.CalRecord.UUTInfo as DialPressureGaugeInfo;
            ObservableCollection<CalibrationItem> newItems = new ObservableCollection<CalibrationItem>();
            // On first use, the configuration's items for the current service condition are copied
            // into the record. Later calls filter the record's own list, so per-record item
            // choices survive a rerun. Matching uses == against the UUT's service condition.
            if (base.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                newItems = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                // The stored list is produced by binary-serializing the filtered items and
                // deserializing the bytes, rather than by storing newItems itself.
                base.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(newItems));
            }
            else
                newItems = new ObservableCollection<CalibrationItem>(base.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            // Each block below follows one rule. An item whose status is InCalibration is shown,
            // and its result gets a default when the record is new or holds neither Pass nor
            // UnPass. Any other item, or a missing one, is hidden and its result takes the item's
            // status, or NotCalibration when the item is missing.
            JJG52_2013_TestIemData data = testdata as JJG52_2013_TestIemData;

            CalibrationItem item = null;
            item = newItems.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                // For a new record or an unset result, appearance and its three sub-checks start
                // as Pass.
                IsShowApperanceCheck = Visibility.Visible;
                if (IsNew || (data.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && data.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowApperanceCheck = Visibility.Collapsed;
                // Reaches this branch also when the item is missing (item null); the item then
                // records NotCalibration.
                data.TestItemOfAppearanceCheck = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            item = newItems.Where(t => t.Code == "IndicatorSmothness").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                // Smoothness defaults to Pass under the same rule as appearance.
                IsShowIndicatorSmothness = Visibility.Visible;
                if (IsNew || (data.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.Pass && data.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;
                    data.TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowIndicatorSmothness = Visibility.Collapsed;
                data.TestItemOfIndicatorSmothness = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            item = newItems.Where(t => t.Code == "ZeroError").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                // Zero error and its sub-check default to Pass under the same rule.
                IsShowZeroError = Visibility.Visible;
                if (IsNew || (data.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.Pass && data.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.IsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                    data.TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowZeroError = Visibility.Collapsed;
                data.TestItemOfIsPassZeroError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            // Reading error is never looked up in the configuration; it is always in calibration
            // and always shown.
            data.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsShowReadingError = true;

            // Tapping defaults to InCalibration, not Pass like the visual checks above.
            item = newItems.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowTappedError = true;
                if (IsNew || (data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass && data.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowTappedError = false;
                data.TestItemOfTappedChanges = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            // Hysteresis also defaults to InCalibration rather than Pass.
            item = newItems.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowHysteresisError = true;
                if (IsNew || (data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowHysteresisError = false;
                data.TestItemOfHysteresisError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            // When other checks are in calibration, all three sub-items default to Pass.
            item = newItems.Where(t => t.Code == "OtherCheck").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowOtherCheck = Visibility.Visible;
                if (IsNew || (data.TestItemOfOtherCheck != CalibrationRecordTestItemStatus.Pass && data.TestItemOfOtherCheck != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                    data.TestItemOfOtherCheck = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowOtherCheck = Visibility.Collapsed;
                data.TestItemOfOtherCheck = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            // The three electric-contact items are evaluated only for electric-contact gauges. For
            // other gauges they are set to NotCalibration and hidden, whatever the configuration
            // says.
            if (IsShowElectricType)
            {
                item = newItems.Where(t => t.Code == "ElectricContactReadingError").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsShowElectricContactReadingError = Visibility.Visible;
                    if (IsNew || (data.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.Pass && data.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        data.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsShowElectricContactReadingError = Visibility.Collapsed;
                    data.TestItemOfElectricContactReadingError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }

                item = newItems.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsShowInsulationResistance = Visibility.Visible;
                    if (IsNew || (data.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && data.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // A new insulation resistance result is prefilled with the value 21 and
                        // marked Pass.
                        data.InsulationResistanceValue = 21;
                        data.IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        data.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsShowInsulationResistance = Visibility.Collapsed;
                    data.TestItemOfInsulationResistance = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }

                item = newItems.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsShowInsulationStrength = Visibility.Visible;
                    if (IsNew || (data.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && data.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                    {
                        data.IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                        data.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsShowInsulationStrength = Visibility.Collapsed;
                    data.TestItemOfInsulationStrength = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
            else
            {
                data.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.NotCalibration;
                data.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.NotCalibration;
                data.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.NotCalibration;

                IsShowElectricContactReadingError = Visibility.Collapsed;
                IsShowInsulationResistance = Visibility.Collapsed;
                IsShowInsulationStrength = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 验证基本信息
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // The result starts from the base validation and is only ever lowered. Messages are
            // appended to errorMessage, so several problems are reported together.
            bool isBaseInfoValid = true;
            isBaseInfoValid = base.ValidBaseInfo(ref errorMessage);
            PressureGaugeInfo pInfo = base.CalRecord.UUTInfo as PressureGaugeInfo;

            // An electric-contact gauge with an unknown instrument or adjustment type fails at
            // once, before the other checks and without adding a message.
            if (base.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {
                ElectricContactPressureGaugeInfo eInfo = base.CalRecord.UUTInfo as ElectricContactPressureGaugeInfo;
                if (eInfo.InstrumentType == ElectricContactPressureGaugeType.Unknow)
                    return false;
                if (eInfo.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.Unknow)
                    return false;
            }
            // UUT info that is not a PressureGaugeInfo fails with a single message and skips the
            // remaining checks.
            if (pInfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                return false;
            }

            // UUT名称不能为空
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                isBaseInfoValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // 使用条件不能为空
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                isBaseInfoValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // The accuracy must pass IsValidAccuracy.
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                isBaseInfoValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // The range fails when either bound is NaN, both bounds are zero, or the lower bound
            // is not below the upper. For example, 0 to 0 and 10 to 5 fail, while 0 to 1.6 passes.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P)
                || (pInfo.Range.Down.P == 0 && pInfo.Range.Up.P == 0)
                || pInfo.Range.Down.P >= pInfo.Range.Up.P)
            {
                isBaseInfoValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // Resolution must be a number greater than zero.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                isBaseInfoValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            return isBaseInfoValid;
        }

        /// <summary>
        /// 初始化压力表检定规程
        /// </summary>
        /// <param name="data"></param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Throws away the existing rows and builds new ones from the data's current profile.
            if (data == null)
                return;
            JJG52_2013_TestIemData dsData = data as JJG52_2013_TestIemData;
            // Builds one row per set point per cycle. For example, 2 cycles of 6 points give 12
            // rows, numbered 1 to 6 in each cycle with CycleIndex 0 and 1. The ascending and
            // descending reference values both start at the set point value.
            dsData.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            dsData.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

            for (int j = 0; j < data.Profile.Cycles; j++)
            {
                for (int i = 0; i < data.Profile.Points.Count; i++)
                {
                    RoundTripDialPressureGaugeSetPointData item = new RoundTripDialPressureGaugeSetPointData();
                    item.TestData = data;
                    // Each row gets its own CalibrationPointInfo made from the set point, carrying
                    // the same sequence number as the row.
                    item.CalibrationPoint = new CalibrationPointInfo(dsData.Profile.Points[i].SetPoint);

                    item.AscRefValue = dsData.Profile.Points[i].SetPoint;
                    item.DescRefValue = dsData.Profile.Points[i].SetPoint;

                    item.SequenceNumber = i + 1;
                    item.CalibrationPoint.SequenceNumber = i + 1;
                    item.CycleIndex = j;
                    dsData.PressureData.Add(item);
                }
            }

            // Grouping and set point rounding are applied to the new rows before the
            // electric-contact step.
            InitialBindingPressureData(dsData);

            // Rebuilding the rows hides the no-pass expander. For non-electric gauges the contact
            // rows are set to null.
            IsShowNoPassExpander = false;
            if (base.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {
                InitilizeEProfile(data);
            }
            else
            {
                dsData.ElectricContactPressureData = null;
            }
        }

        /// <summary>
        /// Rebuilds the electric-contact rows of a data set from its profile's contact set points;
        /// AdjustTypeChanged calls it directly for both data sets.
        /// </summary>
        private void InitilizeEProfile(TestDataBase data)
        {
            if (data == null)
                return;
            JJG52_2013_TestIemData dsData = data as JJG52_2013_TestIemData;
            // The profile must be the electric-contact profile; InitializeProfile gives one for
            // type 100105 only.
            ElectricContactPressureGaugeCalibrationProfile eProfile = dsData.Profile as ElectricContactPressureGaugeCalibrationProfile;
            dsData.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
            // Adds one row per contact set point up to ElectricContactSetPointNumber, skipping
            // indexes beyond the stored points. With ThreeAdjustment, each contact row is followed
            // by its upper-limit row, so 2 points give rows numbered 1, 1, 2, 2.
            for (int i = 0; i < eProfile.ElectricContactSetPointNumber; i++)
            {
                if (eProfile.ElectricContactSetPoints.Count - 1 >= i)
                {
                    ElectricContactPressureGaugeSetPointData item = new ElectricContactPressureGaugeSetPointData();
                    item.TestData = data;
                    item.CalibrationPoint = eProfile.ElectricContactSetPoints[i];
                    item.SequenceNumber = i + 1;
                    dsData.ElectricContactPressureData.Add(item);
                }

                if (eProfile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                {
                    if (eProfile.ElectricContactUpperLimitSetPoints.Count - 1 < i)
                        continue;

                    ElectricContactPressureGaugeSetPointData upLimit = new ElectricContactPressureGaugeSetPointData();
                    upLimit.TestData = data;
                    upLimit.CalibrationPoint = eProfile.ElectricContactUpperLimitSetPoints[i];
                    upLimit.SequenceNumber = i + 1;
                    dsData.ElectricContactPressureData.Add(upLimit);
                }
            }
        }

        /// <summary>
        /// 量程上限变化时
        /// </summary>
        public void RangeHighChange()
        {
            // Skipped entirely while IsShowDegrade is true. Also skipped when the range is missing
            // or empty, the upper bound is not positive, or the accuracy is null, NaN or zero.
            if (!IsShowDegrade)
            {
                PressureGaugeInfo pt = base.CalRecord.UUTInfo as PressureGaugeInfo;
                if (pt.Range == null || pt.Range.IsEmpty() || pt.Range.Up.P <= 0)
                    return;
                if (pt.Accuracy != null && !double.IsNaN(pt.Accuracy.FSPercent) && pt.Accuracy.FSPercent != 0.0)
                {
                    // The span passed to the helper is the absolute difference of the bounds. For
                    // example, -0.1 to 0.6 gives 0.7. A NaN result leaves the old resolution in
                    // place.
                    double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(pt.Range.Up.P - pt.Range.Down.P), pt.Accuracy.FSPercent);
                    if (!double.IsNaN(resolution))
                        pt.Resolution = resolution;
                }
            }
        }

        /// <summary>
        /// 初始化压力表校准数据的绑定
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Null data are ignored.
            if (testData == null)
                return;
            JJG52_2013_TestIemData dsData = testData as JJG52_2013_TestIemData;
            if (dsData != null && dsData.PressureData != null)
            {
                // The rows are exposed through a ListCollectionView grouped by each row's
                // CycleNumber property.
                dsData.GroupedTestDataList = new ListCollectionView(dsData.PressureData);
                dsData.GroupedTestDataList.GroupDescriptions.Clear();
                dsData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }

            // The profile rounds the calibration points of all rows in place.
            dsData.Profile.RoundSetPoint(dsData.PressureData.Select(t => t.CalibrationPoint));
        }


        /// <summary>
        /// Handles a resolution edit: resets the estimated accuracy to the default, then refreshes
        /// the digits of existing new-record data without rebuilding rows.
        /// </summary>
        private void ResolutionTextChanged()
        {
            PressureGaugeInfo pInfo = base.CalRecord.UUTInfo as PressureGaugeInfo;
            if (pInfo == null)
                return;
            pInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// A service condition change changes which configuration items match, so the items are
        /// re-evaluated for both data sets.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(base.CalRecord.AsLeftData);
            InitialTestItem(base.CalRecord.AsFoundData);
        }

        /// <summary>
        /// A range edit rebuilds the data completely, with a new profile and new rows, before the
        /// default resolution is recomputed. The digits are therefore computed from the resolution
        /// in effect before the edit.
        /// </summary>
        private void RangeTextChanged()
        {
            RedoInitializeTestData(true);
            RangeHighChange();
        }

        private void RangeUnitSelectionChanged()
        {
            PressureGaugeInfo pInfo = base.CalRecord.UUTInfo as PressureGaugeInfo;
            // The range unit follows the lower bound's SUnit. Resolution is then assigned its own
            // value so its setter runs again after the unit change.
            pInfo.Range.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Resolution = pInfo.Resolution;
        }

        /// <summary>
        /// An accuracy change refreshes digits on the existing data without rebuilding rows, then
        /// recomputes the default resolution for the new grade.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
            RangeHighChange();
        }

        private void AdjustTypeChanged()
        {
            // For each data set, the profile's adjustment type is copied from the UUT. When no
            // contact point count is set, it defaults to 3, or 2 for ThreeAdjustment, before the
            // points are divided again. For example, ThreeAdjustment with a count of 0 ends with 2
            // contact and 2 upper-limit points, giving four rows.
            ElectricContactPressureGaugeCalibrationProfile profile;
            if (base.CalRecord.AsFoundData != null)
            {
                profile = base.CalRecord.AsFoundData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                profile.ElectricContactAdjustType = (base.CalRecord.UUTInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;
                if (profile.ElectricContactSetPointNumber == 0)
                {
                    profile.ElectricContactSetPointNumber = 3;
                    if (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        profile.ElectricContactSetPointNumber = 2;
                }
                profile.AutoDivideElectricContactSetPoints();
            }

            if (base.CalRecord.AsLeftData != null)
            {
                profile = base.CalRecord.AsLeftData.Profile as ElectricContactPressureGaugeCalibrationProfile;
                profile.ElectricContactAdjustType = (base.CalRecord.UUTInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;
                if (profile.ElectricContactSetPointNumber == 0)
                {
                    profile.ElectricContactSetPointNumber = 3;
                    if (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                        profile.ElectricContactSetPointNumber = 2;
                }
                profile.AutoDivideElectricContactSetPoints();
            }
            // The contact rows are rebuilt only after both profiles are updated. InitilizeEProfile
            // returns at once for a missing data set.
            InitilizeEProfile(base.CalRecord.AsFoundData);
            InitilizeEProfile(base.CalRecord.AsLeftData);
        }
    }
}
