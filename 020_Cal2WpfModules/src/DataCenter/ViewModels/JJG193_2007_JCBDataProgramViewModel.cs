/*
 * Holds the view model behind the verification record screen for locomotive pressure gauges
 * checked against JJG193_2007_TestData. A new record goes through InitializeCalibrationRecord, and
 * a saved one goes through CreateByCalibrationRecord; ActivateCommand then runs FormLoad. Each of
 * these points the record's accuracy, service condition and work medium at items in the lists
 * built in the constructor, so combo-box selections match by reference. Test data is built in
 * three steps. InitializeProfile derives the set-point profile from the gauge range,
 * InitilizeProfile turns the profile's points into per-cycle data rows, and InitialTestItem turns
 * the configured calibration items into Visible/Collapsed flags and default pass states. Text and
 * selection commands re-run these steps, but only while IsNew is true.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Base;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 压力表检定记录ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG193_2007_JCBDataProgramViewModel")]
    public class JJG193_2007_JCBDataProgramViewModel : DataProgramViewModelBase
    {
        #region 构造函数
        /// <summary>
        /// 压力表检定记录ViewModel构造函数
        /// </summary>
        public JJG193_2007_JCBDataProgramViewModel()
        {
            // The fields are cleared and then _View receives the view name. The View property
            // returns that name, and it is passed into every Manage*CommandTM built later.
            _uiVisualizer = null;
            _View = string.Empty;
            _title = string.Empty;
            _View = "Cal2UI_PressureDataProgram_JJG193_2007_JCBDataProgramView";
            //页面加载时执行方法
            ActivateCommand = new DelegateCommand(FormLoad);
            // Each UI change event is routed to a private handler near the end of the class. Most
            // of these handlers end in RedoInitializeTestData or InitialTestItem.
            ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);

            // The choice lists are loaded once per view model instance. The record's selected
            // values are later replaced by the matching instances from these lists, so the bound
            // selectors can find them.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType_Locomotive();
            WorkMediumList = WorkMediumHelper.GetDefaultData();

            // Only index 0 of this list is used in this class, as the default sensor type for a
            // new record.
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            //精度等级
            InitializeAccuracyList();
        }
        #endregion

        #region 属性
        /// <summary>
        /// MEF fills this after the constructor has run, so the constructor's null assignment is
        /// overwritten. It is first read when the management commands are built at the end of
        /// either initialize method.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Receives its value once in the constructor and is exposed read-only through View.
        /// </summary>
        private string _View;
        /// <summary>
        /// 视图名称
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Rebuilt at the end of InitializeCalibrationRecord and CreateByCalibrationRecord, so it
        /// always wraps the current CalRecord.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        /// <summary>
        /// 被检器具信息管理命令
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        /// <summary>
        /// Built like ManageUUTInfoCommand, from the visualizer, the current record and the view
        /// name.
        /// </summary>
        private ManageStandardCommandTM _ManageStandardCommand;
        /// <summary>
        /// 标准器管理命令
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        /// <summary>
        /// Built like ManageUUTInfoCommand, from the visualizer, the current record and the view
        /// name.
        /// </summary>
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        /// <summary>
        /// 实验室信息管理命令
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        /// <summary>
        /// Built from this view model itself rather than from the record, so the command can call
        /// back into the test-data methods below.
        /// </summary>
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// 检测数据管理命令
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        /// <summary>
        /// Filled from PressureUnit.GetPressureUnitValues in the constructor and not changed
        /// anywhere else in this class.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// 被检器具范围单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get
            {
                return _UUTRangeUnit;
            }
            set
            {
                SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit");
            }
        }

        /// <summary>
        /// Record values are matched to items here by ID in CreateByCalibrationRecord and FormLoad.
        /// If no ID matches, FirstOrDefault leaves the service condition null.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// 服务条件
        /// </summary>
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

        /// <summary>
        /// InitializeAccuracyList replaces this collection with new instances, and
        /// CreateByCalibrationRecord may append a stored grade that is not configured. Because the
        /// instances change, every caller afterwards re-selects the record's accuracy by FSPercent.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// 精度
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get
            {
                return _AccuracyList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, "AccuracyList");
            }
        }

        /// <summary>
        /// The first entry is the fallback whenever the record's work medium is null or empty.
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
                SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList");
            }
        }

        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 压力传感载体类型列表
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        /// <summary>
        /// Filled from a localization key: one key for a new record and another for editing a
        /// loaded one.
        /// </summary>
        private string _title;
        /// <summary>
        /// 界面标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, "Title"); }
        }

        /// <summary>
        /// Set when a loaded record already has non-pass text, and recomputed after each successful
        /// Calculate.
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// 是否显示不合格项
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        /// <summary>
        /// InitilizeProfile and NewCalibration reset this to false. Calculate sets it to true when
        /// non-pass text exists or is being edited.
        /// </summary>
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// 是否显示不合格项
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }
        /// <summary>
        /// True only when the sub-type ID is 100100010. It is kept in step with the sub-type in
        /// both initialize methods and in UUTSubTypeSelectionChanged.
        /// </summary>
        private bool _IsGeneralGaugeType;
        /// <summary>
        /// 记录是否为普通压力表
        /// </summary>
        public bool IsGeneralGaugeType
        {
            get { return _IsGeneralGaugeType; }
            set { SetPropertyValue(ref _IsGeneralGaugeType, value, "IsGeneralGaugeType"); }
        }
        /// <summary>
        /// InitialTestItem sets this from the "AppearanceCheck" calibration item. It is a
        /// Visibility value rather than a bool, so the view can bind it directly.
        /// </summary>
        private Visibility _IsShowApperanceCheck;
        /// <summary>
        /// 是否显示外观检查
        /// </summary>
        public Visibility IsShowApperanceCheck
        {
            get { return _IsShowApperanceCheck; }
            set { SetPropertyValue(ref _IsShowApperanceCheck, value, "IsShowApperanceCheck"); }
        }

        /// <summary>
        /// 外观检查第一项
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            // Fixed display text for the first group of appearance criteria. Each criterion sits
            // on its own line, separated by \r\n.
            get
            {
                return "1.压力表的零部件装配应牢固,无松动现象. \r\n2.新制造的压力表涂层应均匀光洁,无明显剥落现象.\r\n3.压力表应装有安全孔,安全孔上须有防尘装置(不准被测介质溢出表外的压力表除外).\r\n4.分度盘上应有如下标志：铁路路徽，产品名称，制造单位或商标，kPa计量单位和数字，出厂编号，常用点应有红色标识.";
            }
        }

        /// <summary>
        /// 外观检查第二项
        /// </summary>
        public string ApperanceCheckMsgSecondItem
        {
            // Fixed display text for the second group of appearance criteria.
            get
            {
                return "1.表玻璃应无色透明,不应有妨碍读数的缺陷和损伤.\r\n2.分读盘应平整光洁,各标志应清晰可辨.\r\n3.分度值不应大于20kPa.\r\n4.指针指示端应能覆盖最短分度线长度的1/3~2/3.";
            }
        }

        /// <summary>
        /// Driven by the "IndicatorSmothness" calibration item in InitialTestItem.
        /// </summary>
        private Visibility _IsShowIndicatorSmothness;
        /// <summary>
        /// 是否显示指针平稳性
        /// </summary>
        public Visibility IsShowIndicatorSmothness
        {
            get { return _IsShowIndicatorSmothness; }
            set { SetPropertyValue(ref _IsShowIndicatorSmothness, value, "IsShowIndicatorSmothness"); }
        }

        /// <summary>
        /// 指针平稳性
        /// </summary>
        public string IndicatorSmoothnessMsgItem
        {
            // Fixed display text for the pointer-smoothness criterion.
            get
            {
                return "在测量范围内,指针偏转应平稳,无跳动或卡针现象";
            }
        }

        /// <summary>
        /// Driven by the "ZeroError" calibration item in InitialTestItem.
        /// </summary>
        private Visibility _IsShowZeroError;
        /// <summary>
        /// 是否显示零点误差是否合格
        /// </summary>
        public Visibility IsShowZeroError
        {
            get { return _IsShowZeroError; }
            set { SetPropertyValue(ref _IsShowZeroError, value, "IsShowZeroError"); }
        }

        /// <summary>
        /// 零点误差内容
        /// </summary>
        public string ZeroErrorMsgItem
        {
            // Fixed display text for the zero-error criterion. The escaped quotes keep literal
            // quotation marks inside the string.
            get
            {
                return "1.带有止销的压力表,在通大气的条件下,指针应紧靠止销,\"缩格\"应不超过规定的允许误差绝对值";
            }
        }

        /// <summary>
        /// InitialTestItem sets this to true on every call, because reading error has no
        /// calibration item that can switch it off.
        /// </summary>
        private bool _IsShowReadingError;
        /// <summary>
        /// 是否显示示值误差
        /// </summary>
        public bool IsShowReadingError
        {
            get { return _IsShowReadingError; }
            set { SetPropertyValue(ref _IsShowReadingError, value, "IsShowReadingError"); }
        }

        /// <summary>
        /// Driven by the "HysteresisError" calibration item.
        /// </summary>
        private bool _IsShowHysteresisError;
        /// <summary>
        /// 是否显示回差
        /// </summary>
        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError"); }
        }

        /// <summary>
        /// Set from the "TappedChanges" item in InitialTestItem, and from the profile's IsTapping
        /// flag in NewCalibrationProfile.
        /// </summary>
        private bool _IsShowTappedError;
        /// <summary>
        /// 是否显示轻敲位移量
        /// </summary>
        public bool IsShowTappedError
        {
            get { return _IsShowTappedError; }
            set { SetPropertyValue(ref _IsShowTappedError, value, "IsShowTappedError"); }
        }

        /// <summary>
        /// True only when the sub-type ID is 100100020.
        /// </summary>
        private bool _IsShowTwoPointerReadingError;
        /// <summary>
        /// 双针压力表示值误差的显示
        /// </summary>
        public bool IsShowTwoPointerReadingError
        {
            get { return _IsShowTwoPointerReadingError; }
            set { SetPropertyValue(ref _IsShowTwoPointerReadingError, value, "IsShowTwoPointerReadingError"); }
        }
        /// <summary>
        /// Requires the "TubeConnectivity" item to be in calibration and the sub-type not to be
        /// 100100010.
        /// </summary>
        private Visibility _IsShowDoublePipeConnectivity;
        /// <summary>
        /// 是否显示双针压力表连通性
        /// </summary>
        public Visibility IsShowDoublePipeConnectivity
        {
            get { return _IsShowDoublePipeConnectivity; }
            set { SetPropertyValue(ref _IsShowDoublePipeConnectivity, value, "IsShowDoublePipeConnectivity"); }
        }

        /// <summary>
        /// 双针压力表连通性内容
        /// </summary>
        public string IsDoublePipeConnectivityMsgItem
        {
            // Fixed display text for the double-tube connectivity criterion.
            get
            {
                return "双针双管压力表两指针示值之差，不应超过允许误差绝对值，两管不得串通，两指针不得互相影响。";
            }
        }

        /// <summary>
        /// Driven by the "VibrationDurability" calibration item.
        /// </summary>
        private Visibility _IsShowVibrationDurability;
        /// <summary>
        /// 是否显示振动冲击试验检查
        /// </summary>
        public Visibility IsShowVibrationDurability
        {
            get { return _IsShowVibrationDurability; }
            set { SetPropertyValue(ref _IsShowVibrationDurability, value, "IsShowVibrationDurability"); }
        }

        /// <summary>
        /// 振动冲击试验检查内容
        /// </summary>
        public string IsVibrationDurabilityMsgItem
        {
            // Fixed display text naming the rule that the vibration and shock test follows.
            get
            {
                return "按TB/T 3058-2002《铁路应用机车车辆设备冲击和振动试验》执行。";
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 获取 窗体加载命令
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 压力表-传感元件类型选择改变时执行的命令
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 压力表-分度值文本发生改变时执行的命令
        /// </summary>
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }

        /// <summary>
        /// 压力表-服务条件选择改变时执行的命令
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 机车压力表-被检压力范围-上限压力绝对值文本框文本发生改变时执行的命令
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 压力表-被检压力范围-单位选择发生改变时执行的命令
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 精度等级发生改变时执行的命令
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 调整方式发生改变时执行的命令
        /// </summary>
        public IDelegateCommand AdjustTypeChangedCommand { get; private set; }

        /// <summary>
        /// UUT子类型时执行的命令
        /// </summary>
        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }
        #endregion

        #region 方法
        /// <summary>
        /// 压力表-初始化压力表检定记录
        /// </summary>
        /// <param name="record">压力表检定记录</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base setup runs first, because everything below reads and writes base.CalRecord.
            base.InitializeCalibrationRecord(record);

            // A fresh gauge info object replaces any existing one. The defaults below are applied
            // only when GetLastTimeCalibrationData returns false. Otherwise the record keeps
            // whatever state that call left.
            base.CalRecord.UUTInfo = new LocomotivePressureGaugeInfo();
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                base.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<DomainModel.TestConfiguration.LabDevice>();

                //被检对象信息
                base.CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                // 100100010 is the sub-type ID that IsGeneralGaugeType tests, so a new record
                // starts as a general gauge.
                base.CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(100100010);
                IsGeneralGaugeType = true;
                base.CalRecord.UUTInfo.UUTName = string.Empty;
                base.CalRecord.UUTInfo.FactoryNo = string.Empty;

                var pressureInfo = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
                // The default service condition is looked up by ID so that the list's own instance
                // is stored. If no ID matches, FirstOrDefault stores null.
                if (null != ServiceConditionList && ServiceConditionList.Count > 0)
                {
                    pressureInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    pressureInfo.Accuracy = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pressureInfo.WorkMeidum = WorkMediumList[0];
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    pressureInfo.SensorType = PressureSensorTypeList[0];
                }
                // The default range is 0 to 1600 kPa. Range.Unit follows the lower bound's unit,
                // the same rule that CreateByCalibrationRecord and RangeUnitSelectionChanged
                // apply.
                pressureInfo.Range.Down.P = 0;
                pressureInfo.Range.Down.Unit = PressureUnit.kPa;
                pressureInfo.Range.Up.P = 1600;
                pressureInfo.Range.Up.Unit = PressureUnit.kPa;
                pressureInfo.Range.Unit = pressureInfo.Range.Down.Unit;
                pressureInfo.EstimatedAccuracy = GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy;
            }

            // If UUTInfo is not a LocomotivePressureGaugeInfo, the profile gets
            // PressureRange.Empty. The check below then skips point division.
            var uutInfo = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            PressureRange range = PressureRange.Empty;
            if (uutInfo != null)
                range = uutInfo.Range;
            // The profile has one cycle and a symmetric split into the configured number of set
            // points. InitilizeProfile therefore creates exactly one data row per point.
            base.CalRecord.TestConfiguration.Profile = new LocomotivePressureGaugeCalibrationProfile
            {
                Cycles = 1,
                SetPointNumber = GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber,
                Range = range,
                DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric
            };
            if (!range.IsEmpty())
                base.CalRecord.TestConfiguration.Profile.AutoDivideSetPoints();
            // This test data is replaced at the InitializeData call below. It must still exist
            // with DataType AsFound, because InitializeData reads the data type from it.
            base.CalRecord.AsFoundData = new JJG193_2007_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile,
                GlobalParam.Instance.LocomotivePressureGauge.Accuracy)
            {
                DataType = TestDataType.AsFound
            };
            // A present sub-type is looked up again by its ID, so the record holds the helper's
            // instance. IsGeneralGaugeType is recomputed from whichever sub-type results.
            if (base.CalRecord.UUTInfo.SubUUTType == null) { base.CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(100100010); IsGeneralGaugeType = true; }
            else { base.CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(base.CalRecord.UUTInfo.SubUUTType.UUTTypeID); IsGeneralGaugeType = base.CalRecord.UUTInfo.SubUUTType.UUTTypeID == 100100010; }

            // The norm list is rebuilt from the configuration on each new record, wrapping each
            // norm in a SerializableIndustryNorm.
            base.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < base.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm se = new SerializableIndustryNorm(base.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                base.CalRecord.CalibrationInfo.IndustryNormList.Add(se);
            }

            // The first norm becomes the current code and name. When the configuration has no
            // norms, both are left unchanged.
            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            var pps = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;

            // The accuracy list is rebuilt, so pps.Accuracy is mapped onto a new instance with the
            // same FSPercent. For example, a stored grade of 1.6 finds the new 1.6 item. A grade
            // not in the list yields null, and the next block then falls back to AccuracyList[0].
            InitializeAccuracyList();
            if (string.IsNullOrEmpty(pps.WorkMeidum)) pps.WorkMeidum = WorkMediumList[0];
            if (pps.Accuracy != null)
            {
                pps.Accuracy = (AccuracyList == null || AccuracyList.Count <= 0) ?
                    null : AccuracyList.Where(t => t.FSPercent == pps.Accuracy.FSPercent).FirstOrDefault();
            }
            if (pps.Accuracy == null)
            {
                pps.Accuracy = (AccuracyList == null || AccuracyList.Count <= 0) ?
                    pps.Accuracy : AccuracyList[0];
            }
            // This overwrites the selection made above with the GlobalParam default object itself.
            // FormLoad later swaps it for the list item with the same ID.
            pps.ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            // The record number comes from the serial-number table by UUT class, type and name
            // when the plugin option is off, and from the user plugin when it is on. If no serial
            // number is found, the record number is an empty string.
            if (UserPluginProfile.EnabledGetRecordNo == false)
            {
                SerialNumber = Cal2.DataAccess.DataClass.SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID, CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);
                if (SerialNumber != null)
                    base.CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    base.CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                base.CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(base.CalRecord.UUTConfiguration.CurrentUUTType);
            }

            // These fields are reset for every new record: certificate number, dates and
            // audit/upload state.
            base.CalRecord.CalibrationInfo.CertificateNo = "";
            base.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            base.CalRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.LocomotivePressureGauge.CalIntervalValue;
            base.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            base.CalRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.LocomotivePressureGauge.CalIntervalDateTypeID;
            // The due date is derived from today's calibration date plus the configured interval
            // value and interval type. CalIntervalValue must hold a value here, because .Value is
            // read directly.
            base.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(base.CalRecord.CalibrationInfo.CalibrationDate, base.CalRecord.CalibrationInfo.CalIntervalValue.Value, base.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            base.CalRecord.CalibrationInfo.VerificationDate = null;
            base.CalRecord.CalibrationInfo.ReceivedDate = base.CalRecord.UUTInfo.ReceivedDate;
            // Fills the environment fields of CalibrationInfo through GlobalDAO.
            Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(base.CalRecord.CalibrationInfo);
            base.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.LocomotivePressureGauge.WordsOfCertificate;
            base.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            // Audit and upload state start empty on a new record.
            base.CalRecord.CalibrationInfo.Auditor = null;
            base.CalRecord.CalibrationInfo.AuditStatus = null;
            base.CalRecord.CalibrationInfo.UploadStatus = null;
            base.CalRecord.CalibrationInfo.UploadDate = null;
            base.CalRecord.CalibrationInfo.LabInfo = DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The configured items are copied into a new collection. Since the config is now
            // non-null, InitialTestItem filters this copy instead of building its own serialized
            // copy.
            base.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode chooses between Calibration and Verification as the business
            // type.
            base.CalRecord.CalibrationInfo.BusinessType = base.CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            // Runs a full re-initialization: a new test data object of the same DataType, a
            // rebuilt profile, set-point rows and test-item defaults.
            base.CalRecord.AsFoundData = InitializeData(base.CalRecord.AsFoundData, true);

            // The commands are built last, so each one captures the finished CalRecord and the
            // imported visualizer.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPLOCOMOTIVEPRESSUREGAUGECALRECORD");
        }

        /// <summary>
        /// 压力表-根据压力表检定记录初始化页面  只有查询时才调用此方法
        /// </summary>
        /// <param name="record">压力表检定记录</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marking the record as not new has two effects. RedoInitializeTestData does nothing,
            // and InitialTestItem keeps stored Pass/UnPass results instead of resetting them.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITSLOCOMOTIVEPRESSUREGAUGECALRECORD"); ;
            CalRecord = record;
            // This reads SubUUTType.UUTTypeID directly, so a loaded record is expected to carry a
            // sub-type.
            IsGeneralGaugeType = base.CalRecord.UUTInfo.SubUUTType.UUTTypeID == 100100010;

            // A record without a test configuration gets a minimal one. That configuration links
            // back to this record and its UUT configuration and holds a base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new DomainModel.Calibration.Profiles.CalibrationProfileBase();
            }

            // An unknown business type on a loaded record is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // pps is used without a null check below, so the loaded UUTInfo must be a
            // LocomotivePressureGaugeInfo.
            var pps = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;

            // A stored grade that is not in the configured list is appended so the selector can
            // still show it. For example, with a configured list of 1.0/1.6/2.5 and a stored 4.0,
            // the list becomes four items.
            if (!GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList.Contains(pps.Accuracy.FSPercent))
            {
                PressureAccuracy wp = new PressureAccuracy();
                wp.FSPercent = pps.Accuracy.FSPercent;
                wp.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(wp);
            }
            // The unit objects are rebuilt from their stored SUnit strings. Range.Unit again
            // follows the lower bound.
            pps.Range.Down.Unit = Unit.GetUnit(pps.Range.Down.SUnit);
            pps.Range.Up.Unit = Unit.GetUnit(pps.Range.Up.SUnit);
            pps.Range.Unit = pps.Range.Down.Unit;
            // Re-points the record's accuracy to the first list item with equal FSPercent. After
            // the append above, a match is expected.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pps.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pps.Accuracy = AccuracyList[i];
                    break;
                }
            }
            // Re-points the service condition to the list item with the same ID. If none matches,
            // the loaded object is kept.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pps.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pps.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // An Unknown service condition is replaced by the list item that matches the global
            // default.
            if (pps.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pps.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            //初始化-工作介质选择列表
            if (string.IsNullOrEmpty(pps.WorkMeidum)) pps.WorkMeidum = WorkMediumList[0];

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITSLOCOMOTIVEPRESSUREGAUGECALRECORD");

            // The loaded test data is re-linked to the record's UUTInfo object, so later edits to
            // the UUT are seen by calculations. IsCalculation is set whenever either data set
            // exists.
            if (null != base.CalRecord.AsFoundData)
            {
                base.CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                base.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (null != base.CalRecord.AsLeftData)
            {
                base.CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                base.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            // Existing non-pass text makes that section visible when the record is reopened.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// 压力表-界面加载
        /// </summary>
        public override void FormLoad()
        {
            // Selections are mapped onto the current list instances by ID and by FSPercent. A
            // value absent from a list becomes null through FirstOrDefault.
            var pps = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            if (null != pps)
            {
                pps.ServiceCondition = ServiceConditionList.Where(t => t.ID == pps.ServiceCondition.ID).FirstOrDefault();
                pps.Accuracy = AccuracyList.Where(t => t.FSPercent == pps.Accuracy.FSPercent).FirstOrDefault();
            }
            if (null != base.CalRecord.AsFoundData)
            {
                // Accuracy grades are refreshed from GlobalParam on each load. The HasValue flags
                // follow whether each data set exists.
                base.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.LocomotivePressureGauge.Accuracy;
                base.IsAsFoundDataHasValue = true;
            }
            else
                base.IsAsFoundDataHasValue = false;
            if (null != base.CalRecord.AsLeftData)
            {
                base.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.LocomotivePressureGauge.Accuracy;
                base.IsAsLeftDataHasValue = true;
            }
            else
                base.IsAsLeftDataHasValue = false;
            // The base load runs before the test-item flags are computed. InitialTestItem returns
            // at once for a null data set.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 压力表-计算数据是否合格
        /// </summary>
        /// <returns>True:合格 False:不合格</returns>
        public override bool Calculate(bool isShowMessage)
        {
            // Non-pass visibility is recomputed only when the base calculation reports success. A
            // false result leaves both flags as they were.
            bool blResult = base.Calculate(isShowMessage);
            if (blResult)
            {
                // The expander is shown if non-pass text exists or is being edited, and the
                // content visibility copies the expander.
                IsShowNoPassExpander = !string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent) || this.IsEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
            }
            return blResult;
        }

        /// <summary>
        /// 压力表-检定/校准
        /// </summary>
        public override void NewCalibration()
        {
            // After the base reset, the non-pass section is hidden and the calibration mode is
            // read again from GlobalParam.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// 压力表-重新计算校准点
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Nothing happens without test data or UUT info. A copy of the current profile is what
            // the helper adjusts.
            if (null == CalRecord.TestData)
                return;

            CalibrationProfileBase profileTemp = CalRecord.TestData.Profile.Clone() as LocomotivePressureGaugeCalibrationProfile;

            if (CalRecord.UUTInfo == null)
                return;

            // The helper takes the UUT model and the copied profile. When IsOK is false, the
            // method returns before touching the record or its data.
            UUT uutModel = CalRecord.UUTInfo.ConvertToUUT();
            UUTCalProfileHelper profileHelper = new UUTCalProfileHelper(uutModel,profileTemp,true);

            if (!profileHelper.IsOK)
                return;
            profileTemp = profileHelper.Profile;
            // Clears IsCalculation because new set points are about to be applied to the data
            // sets.
            CalRecord.CalibrationInfo.IsCalculation = false;

            // The adjusted profile's IsTapping flag decides whether tap displacement is tested.
            // The profile is assumed to be a PressureCalibrationProfile.
            IsShowTappedError= ((profileHelper.Profile) as PressureCalibrationProfile).IsTapping;

            // The "TappedChanges" item is switched to JoinCalibration or NeverCalibration to match
            // IsTapping, so later InitialTestItem calls agree with it.
            CalibrationItem item = CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (IsShowTappedError && item != null)
                item.SelectedStatus = CalibrationItemConfig.JoinCalibration;
            else if (item != null)
                item.SelectedStatus = CalibrationItemConfig.NeverCalibration;

            // As-left and as-found receive the same profile object. Each data set's point rows are
            // then regenerated by InitilizeProfile.
            if (null != CalRecord.AsLeftData)
            {
                CalRecord.AsLeftData.Profile = profileTemp;
                (CalRecord.AsLeftData as JJG193_2007_TestData).TestItemOfTappedChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (null != CalRecord.AsFoundData)
            {
                CalRecord.AsFoundData.Profile = profileTemp;
                (CalRecord.AsFoundData as JJG193_2007_TestData).TestItemOfTappedChanges = IsShowTappedError ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 初始化压力表精度等级列表
        /// </summary>
        private void InitializeAccuracyList()
        {
            // A new collection of new instances is built each time. For example, configured grades
            // {1.0, 1.6} give two VerificationLevel entries, and earlier references to old
            // instances no longer match by reference.
            AccuracyList = new ObservableCollection<PressureAccuracy>();

            var accuracy = GlobalParam.Instance.LocomotivePressureGauge.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracy.Length; i++)
            {
                PressureAccuracy wp = new PressureAccuracy();
                wp.FSPercent = accuracy[i];
                wp.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(wp);
            }
        }


        /// <summary>
        /// 压力表-初始话测试数据
        /// </summary>
        /// <param name="data">测试数据</param>
        /// <param name="initialAllInfo">是否初始话测试数据的所有信息</param>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The record's profile is rebuilt from the UUT range first, so the new test data is
            // created from current set points.
            var lpglInfo = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;

            CalRecord.TestConfiguration.Profile = InitializeProfile(lpglInfo);
            // The data type is saved before any replacement, so a new object keeps the As-Found or
            // As-Left role of the one it replaces.
            TestDataType dataType = data.DataType;

            if (data != null)
            {
                // With initialAllInfo true a new JJG193_2007_TestData is built. With false the
                // existing object is kept and only its digits, grades and result are refreshed.
                if (initialAllInfo)
                {
                    data = new JJG193_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
                        GlobalParam.Instance.LocomotivePressureGauge.Accuracy);
                }

                data.DataType = dataType;
                //初始化数值有效数字
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round((lpglInfo.Resolution * GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy), 7));
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.LocomotivePressureGauge.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                // Only a full initialization rebuilds the point rows and test items.
                // InitilizeProfile then recomputes UUTDecimalDigits from resolution alone,
                // overwriting the value set above.
                if(initialAllInfo)
                {
                    //初始化profile
                    InitilizeProfile(data);

                    //初始化检测项目
                    InitialTestItem(data);
                }
            }
            return data;
        }


        /// <summary>
        /// 压力表-新的测试  
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Follows the same steps as a full InitializeData, except that no previous data object
            // is involved. The profile is assigned to the test data explicitly before its rows are
            // built.
            var lpglInfo = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;

            CalRecord.TestConfiguration.Profile = InitializeProfile(lpglInfo);
            TestDataBase testData = new JJG193_2007_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile,
                    GlobalParam.Instance.LocomotivePressureGauge.Accuracy);

            testData.DataType = dataType;
            //初始化数值有效数字
            testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round((lpglInfo.Resolution * GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy), 7));
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.Profile = CalRecord.TestConfiguration.Profile;

            //初始化profile
            InitilizeProfile(testData);

            //初始化检测项目
            InitialTestItem(testData);
            return testData;
        }

        /// <summary>
        /// 压力表-通过改变的值重新计算测试数据
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {

            // Changes to a loaded record never rebuild its data. Only a new record has its
            // existing As-Found and As-Left data reinitialized.
            if (IsNew)
            {
                if (null != CalRecord.AsFoundData)
                {
                    CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
                }
                if (null != CalRecord.AsLeftData)
                {
                    CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        /// <summary>
        /// 初始化检测项目
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // The null guard lets callers pass AsLeftData or AsFoundData without checking them
            // first.
            if (testdata == null) return;

            var lpglInfo = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            ObservableCollection<CalibrationItem> CalibrationItems = new ObservableCollection<CalibrationItem>();
            // With no item config yet, the configured items are filtered by the gauge's service
            // condition and deep-copied through a binary serialize/deserialize round trip. Status
            // changes to the record's items then stay out of the configuration list.
            if (null == CalRecord.CalibrationInfo.CalibrationItemConfig)
            {
                CalibrationItems = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == lpglInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItems)) as ObservableCollection<CalibrationItem>;
            }
            else
                CalibrationItems = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == lpglInfo.ServiceCondition));

            JJG193_2007_TestData TestItem = testdata as JJG193_2007_TestData;
            CalibrationRecordTestItemStatus IsJandor = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem item = null;

            //外观检查
            item = CalibrationItems.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            // Every configurable check below follows the same pattern. An item in calibration is
            // shown, and on a new record, or when the stored result is neither Pass nor UnPass, it
            // defaults to Pass. Any other state hides the item and copies its configured status,
            // or NotCalibration when the item is absent.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowApperanceCheck = Visibility.Visible;
                if (IsNew || (TestItem.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && TestItem.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                {
                    TestItem.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                    TestItem.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    TestItem.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowApperanceCheck = Visibility.Collapsed;
                TestItem.TestItemOfAppearanceCheck = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //指示平稳性
            item = CalibrationItems.Where(t => t.Code == "IndicatorSmothness").FirstOrDefault();
            // Pointer smoothness follows the appearance-check pattern, setting both its item
            // result and its overall result to Pass.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowIndicatorSmothness = Visibility.Visible;
                if (IsNew || (TestItem.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.Pass && TestItem.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.UnPass))
                {
                    TestItem.IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;
                    TestItem.TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowIndicatorSmothness = Visibility.Collapsed;
                TestItem.TestItemOfIndicatorSmothness = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //双管连通性
            item = CalibrationItems.Where(t => t.Code == "TubeConnectivity").FirstOrDefault();
            // Connectivity is shown only when its item is in calibration and the sub-type is not
            // 100100010.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowDoublePipeConnectivity = lpglInfo.UUTType == null || lpglInfo.SubUUTType.UUTTypeID != 100100010 ? Visibility.Visible : Visibility.Collapsed;
                if (IsNew || (TestItem.TestItemOfDoublePipeConnectivity != CalibrationRecordTestItemStatus.Pass && TestItem.TestItemOfDoublePipeConnectivity != CalibrationRecordTestItemStatus.UnPass))
                {
                    TestItem.IsPassDoublePipeConnectivityItem = CalibrationRecordTestItemStatus.Pass;
                    TestItem.TestItemOfDoublePipeConnectivity = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowDoublePipeConnectivity = Visibility.Collapsed;
                TestItem.TestItemOfDoublePipeConnectivity = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //振动冲击试验检查
            item = CalibrationItems.Where(t => t.Code == "VibrationDurability").FirstOrDefault();
            // Vibration and shock follows the same Pass-by-default pattern.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowVibrationDurability = Visibility.Visible;
                if (IsNew || (TestItem.TestItemOfVibrationDurability != CalibrationRecordTestItemStatus.Pass && TestItem.TestItemOfVibrationDurability != CalibrationRecordTestItemStatus.UnPass))
                {
                    TestItem.IsPassVibrationDurabilityItem = CalibrationRecordTestItemStatus.Pass;
                    TestItem.TestItemOfVibrationDurability = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowVibrationDurability = Visibility.Collapsed;
                TestItem.TestItemOfVibrationDurability = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //零点误差
            item = CalibrationItems.Where(t => t.Code == "ZeroError").FirstOrDefault();
            // Zero error follows the same Pass-by-default pattern.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowZeroError = Visibility.Visible;
                if (IsNew || (TestItem.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.Pass && TestItem.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.UnPass))
                {
                    TestItem.IsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                    TestItem.TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowZeroError = Visibility.Collapsed;
                TestItem.TestItemOfIsPassZeroError = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //示值误差
            TestItem.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            // Reading error is always part of the test and always shown, independent of the item
            // config.
            IsShowReadingError = true;

            //轻敲位移量
            item = CalibrationItems.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            // Tap displacement and hysteresis are measured from data, so their default is
            // InCalibration rather than Pass.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowTappedError = true;
                if (IsNew || (TestItem.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass && TestItem.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.UnPass))
                {
                    TestItem.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowTappedError = false;
                TestItem.TestItemOfTappedChanges = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //回差
            item = CalibrationItems.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            // Hysteresis follows the same InCalibration-by-default pattern as tap displacement.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowHysteresisError = true;
                if (IsNew || (TestItem.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItem.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                {
                    TestItem.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowHysteresisError = false;
                TestItem.TestItemOfHysteresisError = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }


            // The two-pointer reading error is always marked InCalibration but is shown only for
            // sub-type 100100020.
            TestItem.TestItemOfTwoPointerReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsShowTwoPointerReadingError = lpglInfo.UUTType != null && lpglInfo.SubUUTType.UUTTypeID == 100100020 ? true : false;
        }

        /// <summary>
        /// 被检仪器基本信息与检测数据有效性规则验证
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>true:合法 false:不合法</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // The base result is kept, and each failing rule below appends a localized "must not
            // be empty" line. Only a UUTInfo that is not a PressureGaugeInfo returns early.
            bool flag = true;
            flag = base.ValidBaseInfo(ref errorMessage);

            PressureGaugeInfo pressureGaugeInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (null == pressureGaugeInfo)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                return false;
            }
            if (string.IsNullOrEmpty(pressureGaugeInfo.UUTName))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            if (pressureGaugeInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // The accuracy object itself is read without a null check, and it must report
            // IsValidAccuracy.
            if (!pressureGaugeInfo.Accuracy.IsValidAccuracy())
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // The range fails if either bound is NaN, the unit is null, or a positive bound comes
            // with Down >= Up. For example, 0–1600 passes, 100–50 fails, and 0–0 passes because
            // neither bound is positive.
            if (double.IsNaN(pressureGaugeInfo.Range.Down.P) || double.IsNaN(pressureGaugeInfo.Range.Up.P) || pressureGaugeInfo.Range.Unit == null
                || ((pressureGaugeInfo.Range.Down.P > 0 || pressureGaugeInfo.Range.Up.P > 0) && pressureGaugeInfo.Range.Down.P >= pressureGaugeInfo.Range.Up.P))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // The division value must be a positive number. NaN, zero and negatives all fail.
            if (double.IsNaN(pressureGaugeInfo.Resolution) || pressureGaugeInfo.Resolution <= 0)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            return flag;
        }

        /// <summary>
        /// 压力表-根据被检仪器信息实例化检测配置
        /// </summary>
        /// <param name="pInfo">被检仪器信息</param>
        /// <returns>检测配置</returns>
        private LocomotivePressureGaugeCalibrationProfile InitializeProfile(LocomotivePressureGaugeInfo pInfo)
        {
            // Tapping is on by default. If the test data already has a locomotive profile, that
            // same object is updated in place with the current range and re-divided points.
            var profile = new LocomotivePressureGaugeCalibrationProfile { IsTapping = true };

            if (null != CalRecord.TestData && null != CalRecord.TestData.Profile &&
                CalRecord.TestData.Profile is LocomotivePressureGaugeCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as LocomotivePressureGaugeCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            else
            {
                // Otherwise a new symmetric profile is built with the global set-point count and 3
                // negative set points, then divided against the UUT configuration.
                profile.Range = pInfo.Range;
                profile.DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = DomainModel.TestConfiguration.GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            return profile;
        }

        /// <summary>
        /// 初始化Profile
        /// </summary>
        /// <param name="data"></param>
        protected override void InitilizeProfile(DomainModel.Calibration.TestData.TestDataBase data)
        {
            // All result and data rows are discarded and rebuilt from the profile. Earlier
            // readings on this data object are therefore lost.
            if (null == data)
                return;
            JJG193_2007_TestData temp = data as JJG193_2007_TestData;
            temp.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            temp.SetPointResult = new ObservableCollection<LocomotivePressureGaugeSetPointFinalResult>();
            temp.PressureData = new ObservableCollection<RoundTripLocomotivePressureGaugeSetPointData>();

            var lpglInfo = temp.UUTInfo as LocomotivePressureGaugeInfo;
            // Here the digits depend on resolution alone, so they replace the
            // resolution-times-accuracy value that InitializeData set earlier.
            temp.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(lpglInfo.Resolution);
            temp.ReferenceDecimalDigits = temp.UUTDecimalDigits + 1;

            // One final result is created per point and one data row per cycle of that point. For
            // example, 5 points with 1 cycle give 5 rows with sequence numbers 1–5 and cycle index
            // 0, and each row goes to both collections.
            for (int i = 0; i < data.Profile.Points.Count; i++)
            {
                LocomotivePressureGaugeSetPointFinalResult finalresult = new LocomotivePressureGaugeSetPointFinalResult(data);
                for (int j = 0; j < data.Profile.Cycles; j++)
                {
                    RoundTripLocomotivePressureGaugeSetPointData setpointData = new RoundTripLocomotivePressureGaugeSetPointData();
                    setpointData.TestData = data;
                    setpointData.CycleIndex = j;
                    setpointData.SequenceNumber = i + 1;
                    setpointData.SetPoint = data.Profile.Points[i].SetPoint;
                    setpointData.CalibrationPoint = data.Profile.Points[i];
                    finalresult.SetPointDataList.Add(setpointData);
                    temp.PressureData.Add(setpointData);
                }
                finalresult.SequenceNumber = i + 1;
                finalresult.SetPoint = data.Profile.Points[i].SetPoint;
                finalresult.CalibrationPoint = data.Profile.Points[i];
                // The bound set point shown in the view is rounded to the reference digit count.
                finalresult.CalibrationPoint.BindingSetPoint = DecimalDigitsRound.Round(data.Profile.Points[i].SetPoint, data.ReferenceDecimalDigits);
                temp.SetPointResult.Add(finalresult);

            }
            // Sets the sequence numbering of the result collection through SequencingService.
            SequencingService.SetCollectionSequence<LocomotivePressureGaugeSetPointFinalResult>(temp.SetPointResult);

            // The record's profile becomes this data's profile. When both data sets are rebuilt,
            // the last one processed sets it.
            CalRecord.TestConfiguration.Profile = temp.Profile;

            // The view's grouped list is rebuilt from the new rows, and the non-pass section is
            // hidden.
            InitialBindingPressureData(temp);

            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 压力表-绑定测试数据
        /// </summary>
        /// <param name="testData">测试数据</param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (null == testData)
                return;

            JJG193_2007_TestData temp = testData as JJG193_2007_TestData;
            if (null != temp && null != temp.PressureData)
            {
                // The view groups the rows by the property named "CycleNumber" on each data row.
                // The string must match that property name.
                temp.GroupedTestDataList = new System.Windows.Data.ListCollectionView(temp.PressureData);
                temp.GroupedTestDataList.GroupDescriptions.Clear();
                temp.GroupedTestDataList.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("CycleNumber"));
            }
            // Rounds the set points of every row's calibration point through the profile.
            temp.Profile.RoundSetPoint(temp.PressureData.Select(t => t.CalibrationPoint));
        }


        #region Private Methods
        /// <summary>
        /// 压力表 - 分度值文本发生改变时执行的方法
        /// </summary>
        private void ResolutionTextChanged()
        {
            // Changing the division value resets the estimated accuracy to its default and
            // refreshes digits without rebuilding the rows. Nothing happens for non-pressure UUT
            // info.
            PressureGaugeInfo uutInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (uutInfo == null)
                return;
            uutInfo.EstimatedAccuracy = GlobalParam.Instance.LocomotivePressureGauge.DefaultEstimatedAccuracy;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 压力表 - 服务条件选择发生改变时执行的方法
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            // The items are filtered by service condition, so both data sets recompute their item
            // visibility and defaults.
            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);
        }

        /// <summary>
        /// 机车压力表-被检压力范围-上限压力绝对值文本框文本发生改变时执行的方法
        /// </summary>
        private void RangeTextChanged()
        {
            var uutInfo = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            // The upper limit is compared as a plain number, whatever unit the range uses. For
            // example, typing 400 shows a message and sets it to 600, and then both data sets are
            // fully rebuilt.
            if ((uutInfo.Range.Up.P) < 600)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                  , string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RANGEUPLESSTHANSIXHUNGRUD")));
                (uutInfo.Range.Up.P) = 600;
            }
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 机车压力表-被检压力范围-单位选择发生改变时执行的方法
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            // The range unit follows the lower bound's unit string, and the division value is
            // assigned back to itself.
            PressureGaugeInfo uutInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            uutInfo.Range.Unit = Unit.GetUnit(uutInfo.Range.Down.SUnit);
            uutInfo.Resolution = uutInfo.Resolution;
        }

        /// <summary>
        /// 压力表-精度等级  选择列表改变时执行的方法
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // A new accuracy grade refreshes digits and grades on new records without rebuilding
            // the point rows.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// UUT子类型改变时执行的方法
        /// </summary>
        private void UUTSubTypeSelectionChanged()
        {
            // The sub-type decides between GeneralGauge and DoublePipe. Test items are recomputed
            // for both data sets even on loaded records, because their visibility depends on the
            // sub-type.
            LocomotivePressureGaugeInfo info = CalRecord.UUTInfo as LocomotivePressureGaugeInfo;
            IsGeneralGaugeType = info.SubUUTType.UUTTypeID == 100100010;

            info.LocomotivePressureInstrumentType = IsGeneralGaugeType ? LocomotivePressureGaugeType.GeneralGauge : LocomotivePressureGaugeType.DoublePipe;
            RedoInitializeTestData(false);
            InitialTestItem(CalRecord.AsLeftData);
            InitialTestItem(CalRecord.AsFoundData);
        }


        #endregion

        #endregion
    }
}
