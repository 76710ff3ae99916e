/*
 * Holds the state and commands for entering and calculating one precision pressure gauge
 * calibration record built on JJG49_2013_TestData. A record comes in through
 * InitializeCalibrationRecord when it is new or CreateByCalibrationRecord when it exists. Both
 * fill the PrecisionPressureGaugeInfo in CalRecord.UUTInfo, rebind its stored lookup values to
 * items of the lists loaded in the constructor, and create the four Manage*Command objects around
 * CalRecord. FormLoad runs when the view activates: it sets the accuracy grades and uses
 * InitialTestItem to decide which inspection sections are shown. The view's change commands lead
 * back to RedoInitializeTestData, InitializeAccuracyList and RangeHighChange, which rebuild test
 * data, the accuracy list and the default resolution. Calculate, Degrade and CancelDegrade share
 * the OriginalAccuracy field of the gauge info to step the accuracy class down and back up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import, so the lookup lists,
    /// visibility flags and CalRecord held here belong to one open record only.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG49_2013_JMBDataProgramViewModel")]
    public class JJG49_2013_JMBDataProgramViewModel : DataProgramViewModelBase
    {
        #region 字段
        /// <summary>
        /// MEF fills this field after the constructor has run, so it replaces the null set in the
        /// constructor before the record initializers pass it to the Manage*Command objects.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Name of the view paired with this view model; it is set once in the constructor and also
        /// handed to the Manage*Command objects.
        /// </summary>
        private string _View;
        private string _title;

        /// <summary>
        /// The command objects are created again for each record in the two initializers, so each
        /// one works on the CalRecord that was current when it was made.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// Pressure unit names for the range unit selector, loaded once in the constructor.
        /// </summary>
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Accuracy classes for the current gauge type. InitializeAccuracyList replaces the whole
        /// collection, and Degrade walks it in order to step the class down.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        private List<PressureSensorType> _PressureSensorTypeList;
        private ObservableCollection<string> _WorkMediumList;
        private List<PrecisionPressureGaugeType> _PrecisionPressureGaugeTypeList;
        private bool _IsShowNoPassContent;
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// True for the 300 box gauge type. InitialTestItem reads it to decide whether the
        /// NonLinear item is tested, so it must be set before that method runs.
        /// </summary>
        private bool _IsBox300PrecisionGauge;
        /// <summary>
        /// The three inspection sections that have fixed prompt text use Visibility values, while
        /// the reading, hysteresis and tapped sections use bool flags.
        /// </summary>
        private Visibility _IsShowApperanceCheck;
        private Visibility _IsShowIndicatorSmothness;
        private Visibility _IsShowZeroError;
        private bool _IsShowReadingError;
        private bool _IsShowHysteresisError;
        private bool _IsShowTappedError;
        /// <summary>
        /// Caption for the output signal: the localized box text for the 300 box type, otherwise
        /// the unit string of the lower range bound.
        /// </summary>
        private string _OutputSignalUnit;

        private ObservableCollection<TestItem> _CalibrationItemList;
        #endregion

        #region 属性
        /// <summary>
        /// Read only; returns the view name fixed in the constructor.
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue(ref _title, value, "Title");
            }
        }










        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get
            {
                return _ManageUUTInfoCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }

        public ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return _ManageStandardCommand;
            }
            set
            {

                SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand");
            }
        }

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return _ManageLabInfoCommand;
            }
            set
            {

                SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get
            {
                return _ManageTestDataCommand;
            }
            set
            {

                SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }

        /// <summary>
        /// 被检表量程的单位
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
        /// 工况列表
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
        /// 准确度量列表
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
        /// 测量元件类型列表
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get
            {
                return _PressureSensorTypeList;
            }
            set
            {
                SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }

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

        /// <summary>
        /// 精密压力表类型列表
        /// </summary>
        public List<PrecisionPressureGaugeType> PrecisionPressureGaugeTypeList
        {
            get
            {
                return _PrecisionPressureGaugeTypeList;
            }
            set
            {
                SetPropertyValue(ref _PrecisionPressureGaugeTypeList, value, "PrecisionPressureGaugeTypeList");
            }
        }

        /// <summary>
        /// 是否显示不合格原因
        /// </summary>
        public bool IsShowNoPassContent
        {
            get
            {
                return _IsShowNoPassContent;
            }
            set
            {
                SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent");
            }
        }

        /// <summary>
        /// 是否显示不合格原因Expander
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get
            {
                return _IsShowNoPassExpander;
            }
            set
            {
                SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander");
            }
        }

        /// <summary>
        /// 是否是300BOX
        /// </summary>
        public bool IsBox300PrecisionGauge
        {
            get
            {
                return _IsBox300PrecisionGauge;
            }
            set
            {
                SetPropertyValue(ref _IsBox300PrecisionGauge, value, "IsBox300PrecisionGauge");
            }
        }

        public ObservableCollection<TestItem> CalibrationItemList
        {
            get
            {
                return _CalibrationItemList;
            }
            set
            {
                SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList");
            }
        }

        #region  定义一些只读属性

        /// <summary>
        /// Set by InitialTestItem to Visible only when the AppearanceCheck item is configured as in
        /// calibration for the current service condition, and to Collapsed in every other case.
        /// </summary>
        public Visibility IsShowApperanceCheck
        {
            get { return _IsShowApperanceCheck; }
            set
            {
                SetPropertyValue(ref _IsShowApperanceCheck, value, "IsShowApperanceCheck");
            }
        }

        /// <summary>
        /// 外观检查提示 - 第1部分
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            // Fixed checklist text shown in the appearance section while IsShowApperanceCheck is
            // Visible; the second and third parts follow the same pattern.
            get
            {
                return "1.精密表的零部件装配应牢固,无松动现象. \r\n2.精密表的可见部分应无明显的瑕疵,划伤,连接件应无明显的毛刺和损伤.";
            }
        }

        /// <summary>
        /// 外观检查提示 - 第2部分
        /// </summary>
        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                return "1.精密表应有如下标志:制造单位或商标;产品名称;计量单位和数字;出厂编号;制造年份;\r\n2.测量范围;准确度等级;制造商名称或商标;制造计量器具制造许可证标志和编号.";
            }
        }

        /// <summary>
        /// 外观检查提示 - 第3部分
        /// </summary>
        public string ApperanceCheckMsgThirdItem
        {
            get
            {
                return "1.精密表玻璃应无色透明,不应有妨碍读数的缺陷和损伤.\r\n2.精密表分读盘应平整光洁,各标志应清晰可辨.\r\n3.精密表指针指示端应垂直于分度盘,并能覆盖最短分度线长度的1/4~3,指针与分读盘平面的距离应在(0.5~1.5)mm之间/4.\r\n4.精密表指针指示端的宽度应不大于分度线的宽度.";
            }
        }

        /// <summary>
        /// 是否显示指针平稳度
        /// </summary>
        public Visibility IsShowIndicatorSmothness
        {
            get { return _IsShowIndicatorSmothness; }
            set
            {
                SetPropertyValue(ref _IsShowIndicatorSmothness, value, "IsShowIndicatorSmothness");
            }
        }

        /// <summary>
        /// 指针平稳度
        /// </summary>
        public string IndicatorSmoothnessMsgItem
        {
            get
            {
                return "在测量范围内,指针偏转应平稳,无跳动或卡针现象";
            }
        }

        /// <summary>
        /// 是否显示零位误差
        /// </summary>
        public Visibility IsShowZeroError
        {
            get { return _IsShowZeroError; }
            set
            {
                SetPropertyValue(ref _IsShowZeroError, value, "IsShowZeroError");
            }
        }

        /// <summary>
        /// 零位误差提示
        /// </summary>
        public string ZeroErrorMsgItem
        {
            get
            {
                return "1.精密表零位误差不应超过此表规定的最大允许误差.\r\n2.无调零装置的精密表,不应有限制零位的装置.\r\n3.有调零装置的精密表,调零范围应不小于测量范围的2%,微调器应灵活,调节时不应脱落,应能起到良好的微调作用.";
            }
        }

        /// <summary>
        /// 是否显示示值误差
        /// </summary>
        public bool IsShowReadingError
        {
            // InitialTestItem always sets this to true, because the reading error item is tested
            // for every record.
            get { return _IsShowReadingError; }
            set
            {
                SetPropertyValue(ref _IsShowReadingError, value, "IsShowReadingError");
            }
        }

        /// <summary>
        /// 是否显示回程误差
        /// </summary>
        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set
            {
                SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError");
            }
        }

        /// <summary>
        /// 是否显示轻击位移
        /// </summary>
        public bool IsShowTappedError
        {
            get { return _IsShowTappedError; }
            set
            {
                SetPropertyValue(ref _IsShowTappedError, value, "IsShowTappedError");
            }
        }

        /// <summary>
        /// 输出信号单位
        /// </summary>
        public string OutputSignalUnit
        {
            // Refreshed by PrecisionGaugeTypeSelectionChanged, which runs when the gauge type
            // changes and when the form loads.
            get { return _OutputSignalUnit; }
            set
            {
                SetPropertyValue(ref _OutputSignalUnit, value, "OutputSignalUnit");
            }
        }

        #endregion //定义一些只读属性
        #endregion

        #region 命令定义
        /// <summary>
        /// 窗体加载命令
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 分辨率选择事件命令
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 工况选择事件命令
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 精密压力表类型选择改变
        /// </summary>
        public IDelegateCommand PrecisionGaugeTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 量程上下限改变事件命令
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 量程单位选择事件命令
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 准确度等级选择事件命令
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        #endregion

        #region 构造函数

        /// <summary>
        /// Sets the view name, wires the view commands to the handlers below and loads the lookup
        /// lists. Both record initializers index into these lists, so they must be loaded first.
        /// </summary>
        public JJG49_2013_JMBDataProgramViewModel()
        {
            _uiVisualizer = null;

            _View = string.Empty;
            _title = string.Empty;
            _CalibrationItemList = new ObservableCollection<TestItem>();
            _View = "Cal2UI_PressureDataProgram_JJG49_2013_JMBDataProgramView";
            ActivateCommand = new DelegateCommand(this.FormLoad);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            PrecisionGaugeTypeSelectionChangedCommand = new DelegateCommand(PrecisionGaugeTypeSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);


            // The lookup lists are loaded once per instance and not reloaded when the record
            // changes. The record's stored values are later rebound to the items in these lists.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDialPressurePressureGaugeData();
            PrecisionPressureGaugeTypeList = PrecisionPressureGaugeType.GetPrecisionPressureGaugeTypeItems();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
        }
        #endregion

        /// <summary>
        /// 初始化校准记录对象
        /// </summary>
        /// <param name="record">校准记录对象</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base class sets up CalRecord first. The gauge info and a first as-found data set
            // are created next, and defaults are applied unless last-time data is found. Accuracy,
            // record number, dates, environment and lab info follow. At the end the as-found data
            // is rebuilt and the command objects are created around the finished record.
            base.InitializeCalibrationRecord(record);

            // 初始化 - 被检对象信息
            CalRecord.UUTInfo = new PrecisionPressureGaugeInfo();
            // This first data set uses the general accuracy settings before the gauge type is
            // settled. It is replaced near the end by InitializeData, which picks the 300 box
            // settings when that type is selected.
            CalRecord.AsFoundData = new JJG49_2013_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // The defaults below are applied only when GetLastTimeCalibrationData returns false;
            // otherwise they are skipped and the later steps work on whatever the gauge info then
            // holds.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<DomainModel.TestConfiguration.LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;

                PrecisionPressureGaugeInfo pInfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
                if (PrecisionPressureGaugeTypeList != null && PrecisionPressureGaugeTypeList.Count > 0)
                {
                    pInfo.PrecisionGaugeType = PrecisionPressureGaugeTypeList[0];
                    // A sub type entry with the gauge type's UUTTypeID is added to the UUT type,
                    // and the lookup right after it selects an entry with that ID as SubUUTType.
                    // If the list already held an entry with the same ID, that earlier entry is
                    // the one picked.
                    pInfo.UUTType.SubUUTTypeList.Add(new UUTType() { UUTTypeID = pInfo.PrecisionGaugeType.UUTTypeID });
                    pInfo.SubUUTType = pInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == pInfo.PrecisionGaugeType.UUTTypeID).FirstOrDefault();
                }

                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the condition whose ID equals the global default; the result is null
                    // when no item matches.
                    pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                // The accuracy list depends on the gauge type chosen above, so it is built only
                // after PrecisionGaugeType is set.
                InitializeAccuracyList();
                if (AccuracyList != null && AccuracyList.Count > 0) pInfo.Accuracy = AccuracyList[0];

                if (WorkMediumList != null && WorkMediumList.Count > 0) pInfo.WorkMeidum = WorkMediumList[0];

                // The default range is 0 to 100 kPa, and the range unit follows the unit of the
                // lower bound.
                pInfo.Range.Down.P = 0;
                pInfo.Range.Down.Unit = PressureUnit.kPa;
                pInfo.Range.Up.P = 100;
                pInfo.Range.Up.Unit = PressureUnit.kPa;
                pInfo.Range.Unit = pInfo.Range.Down.Unit;
                pInfo.SensorType = PressureSensorTypeList.FirstOrDefault();
                pInfo.EstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;
                IsBox300PrecisionGauge = false;
            }

            //初始化原始准确度等级
            PrecisionPressureGaugeInfo precisionPressureGaugeInfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            // A new record starts with no degrade in effect. Degrade fills OriginalAccuracy, and
            // CancelDegradeNotSave restores Accuracy from it.
            precisionPressureGaugeInfo.OriginalAccuracy = null;

            //初始化技术指标
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            // Each industry norm of the UUT configuration is wrapped in a
            // SerializableIndustryNorm, and the first one supplies the code and name stored on the
            // record.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm toInsert = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(toInsert);
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }




            #region 生成校准记录编号

            PrecisionPressureGaugeInfo ppgi = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;

            // The list is rebuilt again because the defaults branch above may have been skipped;
            // this call also reselects Accuracy by its percentage.
            InitializeAccuracyList();

            if (string.IsNullOrEmpty(ppgi.WorkMeidum)) ppgi.WorkMeidum = WorkMediumList[0];

            // Rebinds Accuracy to the list item with the same FSPercent, and the next check falls
            // back to the first entry when nothing matched. For example, a stored 0.1 with a list
            // of 0.05, 0.1 and 0.25 selects the 0.1 item.
            if (ppgi.Accuracy != null)
            {
                ppgi.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) == true ? AccuracyList.Where(t => t.FSPercent == ppgi.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (ppgi.Accuracy == null)
            {
                ppgi.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) == true ? AccuracyList[0] : ppgi.Accuracy;
            }

            // GetResolution is called once Accuracy is settled. The service condition is then set
            // to the global default, overwriting any value chosen above.
            ppgi.GetResolution();
            ppgi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // A SensorType whose TypeID is not in the list becomes null, and a missing SensorType
            // takes the first list entry.
            if (ppgi.SensorType != null)
                ppgi.SensorType = PressureSensorTypeList.Where(t => t.TypeID == ppgi.SensorType.TypeID).FirstOrDefault();
            else
                ppgi.SensorType = PressureSensorTypeList.FirstOrDefault();

          
                // Record numbers come from SerialNumberDAO unless the user plugin profile enables
                // its own numbering. A null serial number leaves RecordNo empty.
                if (!UserPluginProfile.EnabledGetRecordNo)
                {
                    this.SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID, CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);
                    if (SerialNumber != null)
                        CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                    else
                        CalRecord.CalibrationInfo.RecordNo = string.Empty;
                }
                else
                {
                    CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
                }




            CalRecord.CalibrationInfo.CertificateNo = "";//证书编号

            #endregion

            #region 初始化校准
            // The due date is computed from this calibration date plus the configured interval, so
            // the date must be set first. CalIntervalValue.Value is read, so the global interval
            // must have a value.
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;//校准日期

            // 校准日期有效期
            CalRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalValue;
            CalRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalDateTypeID;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;//送检日期
            // The received date is taken from the gauge info, and GetEnvironmentInfo fills the
            // temperature and humidity fields of CalibrationInfo.
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;//接收日期
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);//温湿度
            #endregion

            #region 初始化证书
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PrecisionPressureGauge.WordsOfCertificate;//证书文字编号
            #endregion

            #region 初始化校验
            // The logged-in user is recorded as verifier, the audit and upload state is cleared
            // for the new record, and the lab is the default lab for that user.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;//校准员
            CalRecord.CalibrationInfo.Auditor = null;//审核员
            CalRecord.CalibrationInfo.AuditStatus = null;//审核状态
            CalRecord.CalibrationInfo.UploadStatus = null;//上传状态
            CalRecord.CalibrationInfo.UploadDate = null;//上传时间
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);//实验室信息
            // CalibrationItemConfig starts from the full configured item list; InitialTestItem
            // reads it filtered by the current service condition.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // A true JJGCalibrationMode gives Calibration; false gives Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode == true ? BusinessType.Calibration : BusinessType.Verification;
            #endregion

            // Rebuilds the as-found data now that every setting is known: the profile from the
            // range, the accuracy grades for the gauge type, the decimal digits from the
            // resolution, and a new set of points and test items.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            
            // The command objects are created last, so they capture the fully initialized
            // CalRecord and the imported visualizer.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRECISEGAUGECALRECORD");
        }

        /// <summary>
        /// 根据校准记录对象初始化视图模型
        /// </summary>
        /// <param name="record">校准记录对象</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // IsNew is cleared first. This makes RedoInitializeTestData do nothing for this
            // record, and it makes InitialTestItem keep stored Pass or UnPass results.
            IsNew = false;

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRECISEGAUGECALRECORD");

            #region 设置新建编辑属性
            CalRecord = record;

            // A record without a test configuration gets a minimal one that points back to this
            // record, its UUT configuration and its UUT type, with an empty base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // Records saved with an unknown business type are treated as verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            //初始化所依据的技术指标
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            #endregion



            #region 校验数据初始化
            // The loops below replace stored lookup values with the matching instances from the
            // lists loaded in the constructor, matched by ID or FSPercent, so the selections refer
            // to items of the bound lists. A value with no match is left as loaded.
            PrecisionPressureGaugeInfo pinfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;

            ///精密压力表类型
            for (int i = 0; i < PrecisionPressureGaugeTypeList.Count; i++)
            {
                if (pinfo.PrecisionGaugeType.ID == PrecisionPressureGaugeTypeList[i].ID)
                {
                    pinfo.PrecisionGaugeType = PrecisionPressureGaugeTypeList[i];
                    break;
                }
            }
            
            ///获得精度等级
            PressureAccuracy savedAccuracy = pinfo.Accuracy;
            // The saved Accuracy is kept aside because InitializeAccuracyList reassigns
            // pinfo.Accuracy, setting it to null when its percentage is not in the rebuilt list.
            InitializeAccuracyList();
            // A saved percentage that is not in the list is added to it and selected.
            if (savedAccuracy != null && AccuracyList.Where(t => t.FSPercent == savedAccuracy.FSPercent).FirstOrDefault() == null)
            {
                PressureAccuracy pa = new PressureAccuracy();
                pa.FSPercent = savedAccuracy.FSPercent;
                pa.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pa);
                pinfo.Accuracy = pa;
            }

            ///获得量程单位
            pinfo.Range.Down.Unit = Unit.GetUnit(pinfo.Range.Down.SUnit);
            pinfo.Range.Up.Unit = Unit.GetUnit(pinfo.Range.Up.SUnit);
            pinfo.Range.Unit = pinfo.Range.Down.Unit;

            //准确度等级
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pinfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pinfo.Accuracy = AccuracyList[i];
                    break;
                }
            }

            ///工况
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pinfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pinfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // Falls back to the first condition when none is set, then replaces an Unknown
            // condition with the global default.
            if (pinfo.ServiceCondition == null) pinfo.ServiceCondition = ServiceConditionList.FirstOrDefault();
            if (pinfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null) pinfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            //工作介质
            if (string.IsNullOrEmpty(pinfo.WorkMeidum)) pinfo.WorkMeidum = WorkMediumList[0];

            //器具类型
            IsBox300PrecisionGauge = pinfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box;

            // A non-null OriginalAccuracy is what Degrade leaves behind, so the cancel option is
            // offered again for this record.
            if (pinfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            #endregion


            #region 重新计算
            // Each stored data set is pointed at the current gauge info and recalculated through
            // TransformTestDataProvider, and IsCalculation is set after each recalculation.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                string error = null;
                CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG49_2013_TransformTestData(CalRecord.AsFoundData, CalRecord.UUTConfiguration, ref error);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                string error = null;
                CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG49_2013_TransformTestData(CalRecord.AsLeftData, CalRecord.UUTConfiguration, ref error);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            #endregion

            // The no-pass reason is shown when the loaded record already has one.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;

            #region 初始化命令参数
            // Recreated for the loaded record in the same way as in InitializeCalibrationRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            #endregion
        }

        /// <summary>
        /// 窗体加载命令
        /// </summary>
        public override void FormLoad()
        {
            // Rebinds the service condition, accuracy and sensor type to list instances by ID,
            // FSPercent and TypeID; each becomes null when no list item matches.
            PrecisionPressureGaugeInfo pti = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            if (pti != null)
            {
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                if (pti.SensorType != null) pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                else pti.SensorType = PressureSensorTypeList.FirstOrDefault();

            }
            // Accuracy grades follow the gauge type: the 300 box settings for that type and the
            // general settings for all others. The HasValue flags record which data sets exist.
            if (CalRecord.AsFoundData != null)
            {
                IsAsFoundDataHasValue = true;
                CalRecord.AsFoundData.AccuracyGrades = ((CalRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box ? GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300 : GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            }
            else IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
            {
                IsAsLeftDataHasValue = true;
                CalRecord.AsLeftData.AccuracyGrades = ((CalRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box ? GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300 : GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            }
            else IsAsLeftDataHasValue = false;
            // The base FormLoad runs before the test items are set up.
            // PrecisionGaugeTypeSelectionChanged must run before InitialTestItem, because it sets
            // IsBox300PrecisionGauge, which decides the NonLinear item.
            base.FormLoad();
            #region  初始化数据
            // 获得测试项
            PrecisionGaugeTypeSelectionChanged();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            #endregion
        }

        /// <summary>
        /// 计算方法
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            // Only a successful base calculation updates the flags. The no-pass expander shows
            // when a reason exists or is being edited. IsShowDegrade is set when the as-left data
            // fails GetIsDataCalcPass, or the as-found data when there is no as-left set.
            bool isCal = base.Calculate(isShowMessage);

            // 计算成功后
            if (isCal)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || IsEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
                JJG49_2013_TestData data;
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as JJG49_2013_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as JJG49_2013_TestData;
                }
                IsShowDegrade = !data.GetIsDataCalcPass();

            }

            return isCal;
        }

        /// <summary>
        /// 降级处理
        /// </summary>
        public override void Degrade()
        {
            // Saves the current class in OriginalAccuracy, then walks AccuracyList in order.
            // Whenever Accuracy equals the entry at the loop index it moves to the next entry, and
            // every pass recalculates. For example, with classes 0.05, 0.1, 0.16 and 0.25 and
            // Accuracy at 0.05, the first pass moves to 0.1; if the data still fails, the next
            // pass finds 0.1 at index 1 and moves to 0.16.
            PrecisionPressureGaugeInfo pinfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;

            pinfo.OriginalAccuracy = pinfo.Accuracy;

            // The loop stops one entry short of the end because it reads the entry after i. When
            // no class lets the data pass, the user is told and the original class is restored.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pinfo.Accuracy == AccuracyList[i])
                {
                    pinfo.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                // Calculate cleared IsShowDegrade, so the data passes at this class. Yes keeps the
                // new class with the cancel option shown; No restores the original class.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pinfo.Accuracy)) == MessageBoxResult.Yes)
                    {
                        IsShowDegrade = false;
                    }
                    else
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    return;
                }
            }
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // The class is restored first, then the base class finishes the cancel.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// 取消降级不保存
        /// </summary>
        private void CancelDegradeNotSave()
        {
            // Puts OriginalAccuracy back into Accuracy, clears it and recalculates without showing
            // messages.
            PrecisionPressureGaugeInfo pinfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            pinfo.Accuracy = pinfo.OriginalAccuracy;

            pinfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 新增校准记录
        /// </summary>
        public override void NewCalibration()
        {
            // After the base class creates the new record, the no-pass expander is hidden and the
            // calibration mode is taken from the global setting.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// 新增校准大纲
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Edits a copy of the current profile in UUTCalProfileHelper. Nothing changes unless
            // test data and gauge info exist and the dialog returns OK.
            if (CalRecord.TestData == null) return;

            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            if (CalRecord.UUTInfo == null) return;
            UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            UUTCalProfileHelper dialog = new UUTCalProfileHelper(uut, profile, true);
            if (!dialog.IsOK) return;
            profile = dialog.Profile;
            // The profile's IsTapping flag decides whether the TappedChanges item joins the
            // calibration or is never calibrated, and the tapped status of both data sets is set
            // to match.
            IsShowTappedError = (dialog.Profile as PressureCalibrationProfile).IsTapping;

            CalibrationItem item = CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            if (IsShowTappedError && item != null)
                item.SelectedStatus = CalibrationItemConfig.JoinCalibration;
            else if (item != null)
                item.SelectedStatus = CalibrationItemConfig.NeverCalibration;

            // Results are marked as not calculated. Both data sets get the same profile object and
            // rebuilt points, so their earlier point readings are replaced.
            CalRecord.CalibrationInfo.IsCalculation = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = profile;
                (CalRecord.AsLeftData as JJG49_2013_TestData).TestItemOfTappedChanges = IsShowTappedError == true ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                InitilizeProfile(CalRecord.AsLeftData); 
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = profile;
                (CalRecord.AsFoundData as JJG49_2013_TestData).TestItemOfTappedChanges = IsShowTappedError == true ? CalibrationRecordTestItemStatus.InCalibration : CalibrationRecordTestItemStatus.NotCalibration;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        /// <param name="data">校准测试数据</param>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {

            // The profile is rebuilt from the current range before the data set, so the new points
            // follow the range.
            PrecisionPressureGaugeInfo info = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(info);

            // DataType is read before the object may be replaced, so the new data set keeps its
            // as-found or as-left type.
            TestDataType dataType = data.DataType;

            if (data != null)
            {
                if (initialAllInfo == true)
                {
                    // With initialAllInfo true the data set is replaced by a new
                    // JJG49_2013_TestData that uses the accuracy settings for the gauge type. With
                    // false the same object is kept and only its digits and result are refreshed.
                    if (info.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box) data = new JJG49_2013_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300); else data = new JJG49_2013_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                }
                data.DataType = dataType;
                // Decimal digits come from the resolution times the default estimated accuracy,
                // rounded to 7 places. For example, 0.2 × 0.1 gives 0.020000000000000004, which
                // rounds to 0.02 before GetDataDigits sees it. Reference values get one more digit
                // than UUT values.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(info.Resolution * GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy, 7));
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                if (initialAllInfo == true)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PrecisionPressureGaugeInfo info = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            // Builds a fresh data set of the given type in the same way as InitializeData does
            // with initialAllInfo true, but with the general accuracy settings and an explicit
            // Profile assignment.
            CalRecord.TestConfiguration.Profile = InitializeProfile(info);

            TestDataBase data = new JJG49_2013_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);

            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(info.Resolution * GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy, 7));
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;

            InitilizeProfile(data);
            InitialTestItem(data);

    
            return data;
        }

        /// <summary>
        /// 初始化校准大纲
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(PrecisionPressureGaugeInfo pInfo)
        {
            // When the record already has a PressureCalibrationProfile, that same object is
            // updated with the current range and re-divided points, so its other settings are
            // kept. Otherwise a new symmetric profile is made with the dial gauge set point count
            // and 3 negative set points.
            PressureCalibrationProfile profile = new PressureCalibrationProfile();

            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            return profile;
        }

        /// <summary>
        /// 初始化校准记录
        /// </summary>
        /// <param name="data"></param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Builds one round-trip point for each set point in each cycle. For example, 2 cycles
            // of 5 points give 10 entries, numbered 1 to 5 in each cycle, with CycleIndex 0 and 1.
            // The ascending and descending reference values both start at the set point.
            JJG49_2013_TestData info = data as JJG49_2013_TestData;
            info.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            // 数据点
            info.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
            for (int i = 0; i < data.Profile.Cycles; i++)
            {
                for (int j = 0; j < data.Profile.Points.Count; j++)
                {
                    RoundTripDialPressureGaugeSetPointData item = new RoundTripDialPressureGaugeSetPointData();
                    item.TestData = data;
                    item.CalibrationPoint = new CalibrationPointInfo(info.Profile.Points[j].SetPoint);
                    item.AscRefValue = info.Profile.Points[j].SetPoint;
                    item.DescRefValue = info.Profile.Points[j].SetPoint;
                    item.SequenceNumber = j + 1;
                    item.CalibrationPoint.SequenceNumber = j + 1;
                    item.CycleIndex = i;
                    info.PressureData.Add(item);
                }
            }

            // The new PressureData collection needs a new grouped view, so the binding is redone
            // here and the no-pass expander is hidden.
            InitialBindingPressureData(info);

            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 初始化测试项
        /// </summary>
        public void InitialTestItem(TestDataBase testdata)
        {
            // A missing data set is skipped. Otherwise each inspection item decides whether its
            // section is shown and which status the data set records.
            if (testdata == null) return;
            PrecisionPressureGaugeInfo preDialInfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            ObservableCollection<CalibrationItem> cismi = new ObservableCollection<CalibrationItem>();

            // Without a stored item configuration, the UUT configuration's items for the current
            // service condition are passed through a binary serialize and deserialize round trip
            // and stored as the record's configuration. Later calls read the stored configuration
            // filtered by the same condition, so only items for the condition in effect at the
            // first call are stored.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                cismi = new ObservableCollection<CalibrationItem>((from t in CalRecord.UUTConfiguration.CalibrationItemList where t.ServiceCondition == preDialInfo.ServiceCondition select t));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(cismi)) as ObservableCollection<CalibrationItem>;
            }
            else
            {
                cismi = new ObservableCollection<CalibrationItem>((from t in CalRecord.CalibrationInfo.CalibrationItemConfig where t.ServiceCondition == preDialInfo.ServiceCondition select t));
            }

            // The status fields set below belong to JJG49_2013_TestData, so the data set must be
            // of that type.
            JJG49_2013_TestData temp = testdata as JJG49_2013_TestData;

            #region 外观检查
            CalibrationItem cismif = cismi.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            // A shown item on a new record, or one whose stored status is neither Pass nor UnPass,
            // defaults to Pass for the whole appearance check and each of its three parts. A
            // loaded Pass or UnPass result is kept.
            if (cismif != null && cismif.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowApperanceCheck = Visibility.Visible;

                if (IsNew || (temp.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && temp.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                {
                    temp.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                    temp.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    temp.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                    temp.IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowApperanceCheck = Visibility.Collapsed;
                // The else branch also runs when the item is missing, and the item is then treated
                // as not calibrated; each inspection item below follows the same pattern.
                temp.TestItemOfAppearanceCheck = cismif != null ? CalibrationRecordTestItemStatus.Parse(cismif.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 指针平稳度
            CalibrationItem cisri = cismi.Where(t => t.Code == "IndicatorSmothness").FirstOrDefault();
            if (cisri != null && cisri.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowIndicatorSmothness = Visibility.Visible;
                if (IsNew || (temp.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.Pass && temp.TestItemOfIndicatorSmothness != CalibrationRecordTestItemStatus.UnPass))
                {
                    temp.IsPassIndicatorSmothnessItem = CalibrationRecordTestItemStatus.Pass;
                    temp.TestItemOfIndicatorSmothness = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowIndicatorSmothness = Visibility.Collapsed;
                temp.TestItemOfIndicatorSmothness = cisri != null ? CalibrationRecordTestItemStatus.Parse(cisri.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 零位误差
            CalibrationItem cispe = cismi.Where(t => t.Code == "ZeroError").FirstOrDefault();
            if (cispe != null && cispe.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowZeroError = Visibility.Visible;
                if (IsNew || (temp.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.Pass && temp.TestItemOfIsPassZeroError != CalibrationRecordTestItemStatus.UnPass))
                {
                    temp.IsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                    temp.TestItemOfIsPassZeroError = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowZeroError = Visibility.Collapsed;

                temp.TestItemOfIsPassZeroError = cispe != null ? CalibrationRecordTestItemStatus.Parse(cispe.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 示值误差
            // Reading error has no configuration item and is always in calibration.
            temp.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsShowReadingError = true;
            #endregion

            #region 轻击位移
            CalibrationItem cistc = cismi.Where(t => t.Code == "TappedChanges").FirstOrDefault();
            // Unlike the three manual checks above, tapped changes, hysteresis and non-linearity
            // start as InCalibration rather than Pass.
            if (cistc != null && cistc.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowTappedError = true;

                if (IsNew || (temp.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.Pass && temp.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.UnPass))
                {
                    temp.TestItemOfTappedChanges = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowTappedError = false;
                temp.TestItemOfTappedChanges = cistc != null ? CalibrationRecordTestItemStatus.Parse(cistc.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 回程误差
            CalibrationItem cishe = cismi.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (cishe != null && cishe.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowHysteresisError = true;
                if (IsNew || (temp.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && temp.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                {
                    temp.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowHysteresisError = false;
                temp.TestItemOfHysteresisError = cishe != null ? CalibrationRecordTestItemStatus.Parse(cishe.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 非直线性
            // NonLinear is considered only for the 300 box type, and every other type records
            // NotCalibration. It has no visibility flag of its own.
            if (IsBox300PrecisionGauge)
            {
                CalibrationItem cisn = cismi.Where(t => t.Code == "NonLinear").FirstOrDefault();
                if (cisn != null && cisn.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (IsNew || (temp.TestItemOfNonLinear != CalibrationRecordTestItemStatus.Pass && temp.TestItemOfNonLinear != CalibrationRecordTestItemStatus.UnPass))
                    {
                        temp.TestItemOfNonLinear = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    temp.TestItemOfNonLinear = cisn != null ? CalibrationRecordTestItemStatus.Parse(cisn.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
            else temp.TestItemOfNonLinear = CalibrationRecordTestItemStatus.NotCalibration;
            #endregion
        }

        /// <summary>
        /// Only new records are rebuilt, so for an existing record the handlers that call this
        /// leave the data sets as they are. Each existing data set is passed through InitializeData
        /// with the given flag.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            if (IsNew == true)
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
        /// Remembers the current percentage, rebuilds the list from the global settings for the
        /// gauge type, and reselects by percentage. A percentage of 0 or a missing Accuracy selects
        /// the first entry, and a percentage absent from the new list leaves Accuracy null. For
        /// example, switching to a type whose list lacks 0.05 clears an Accuracy of 0.05.
        /// </summary>
        private void InitializeAccuracyList()
        {
            double temp = 0d;
            PrecisionPressureGaugeInfo pinfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            if (pinfo != null && pinfo.Accuracy != null)
            {
                temp = pinfo.Accuracy.FSPercent;
            }

            // A new collection replaces the old one, so any entry added to the previous list, such
            // as a saved class from CreateByCalibrationRecord, is dropped.
            AccuracyList = new ObservableCollection<PressureAccuracy>();

            List<double> v;

            if (CalRecord.UUTInfo != null && (CalRecord.UUTInfo as PrecisionPressureGaugeInfo).PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box)
            {
                v = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList.ToList();
            }
            else
            {
                v = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.ToList();
            }
            for (int i = 0; i < v.Count; i++)
            {
                PressureAccuracy pa = new PressureAccuracy();
                pa.FSPercent = v[i];
                pa.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pa);
            }

            if (temp == 0d)
                pinfo.Accuracy = AccuracyList[0];
            else
                pinfo.Accuracy = AccuracyList.Where(t => t.FSPercent == temp).FirstOrDefault();
        }

        /// <summary>
        /// Starts from the base result and appends a message for each failed check, so all problems
        /// are reported together. A missing gauge info returns at once.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool b = true;
            b = base.ValidBaseInfo(ref errorMessage);
            PrecisionPressureGaugeInfo pinfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            if (pinfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                return false;
            }
            else
            {
                if (string.IsNullOrEmpty(pinfo.UUTName))
                {
                    b = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }

                if (pinfo.ServiceCondition == ServiceConditionType.Unknown)
                {
                    b = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }

                if (!pinfo.Accuracy.IsValidAccuracy())
                {
                    b = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }

                // The range fails when either bound is NaN, the unit is missing, or any bound is
                // positive while the lower bound is not below the upper one. For example, 10 to 5
                // fails, 0 to 0 passes, and -50 to -100 passes because neither bound is positive.
                if (double.IsNaN(pinfo.Range.Down.P) || double.IsNaN(pinfo.Range.Up.P) || pinfo.Range.Unit == null || ((pinfo.Range.Down.P > 0 || pinfo.Range.Up.P > 0) && pinfo.Range.Down.P >= pinfo.Range.Up.P))
                {
                    b = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }

                // Resolution must be a positive number; NaN and 0 are both rejected.
                if (double.IsNaN(pinfo.Resolution) || pinfo.Resolution <= 0)
                {
                    b = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_DIVISION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }

                return b;
            }
        }

        /// <summary>
        /// Sets a default resolution from the range span and the accuracy percentage. Nothing
        /// happens while a degrade is offered, for an empty range or an upper bound of 0 or less,
        /// or without a usable accuracy. For example, a 0 to 100 kPa range passes a span of 100,
        /// and a NaN result keeps the old resolution.
        /// </summary>
        public void RangeHighChange()
        {
            if (!IsShowDegrade)
            {
                PrecisionPressureGaugeInfo pinfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
                if (pinfo.Range == null || pinfo.Range.IsEmpty() || pinfo.Range.Up.P <= 0) return;
                if (pinfo.Accuracy != null && !double.IsNaN(pinfo.Accuracy.FSPercent) && pinfo.Accuracy.FSPercent != 0)
                {
                    double resolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(pinfo.Range.Up.P - pinfo.Range.Down.P), pinfo.Accuracy.FSPercent);
                    if (!double.IsNaN(resolution)) pinfo.Resolution = resolution;
                }
            }
        }

        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null) return;
            JJG49_2013_TestData jjgData = testData as JJG49_2013_TestData;
            if (jjgData != null && jjgData.PressureData != null)
            {
                // The data points are grouped by their CycleNumber property for display, and the
                // profile then rounds the set points.
                jjgData.GroupedTestDataList = new ListCollectionView(jjgData.PressureData);
                jjgData.GroupedTestDataList.GroupDescriptions.Clear();
                jjgData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }
            testData.Profile.RoundSetPoint(from t in jjgData.PressureData select t.CalibrationPoint);
        }
        #region 命令

        /// <summary>
        /// 分辨率选择改变
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // A new resolution resets the estimated accuracy to the default. The data sets of a
            // new record then refresh their decimal digits without rebuilding points.
            PrecisionPressureGaugeInfo info = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            if (info == null) return;
            info.EstimatedAccuracy = GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy;

            RedoInitializeTestData(false);
        }

        private void ServiceConditionSelectionChanged()
        {
            // The test items depend on the service condition, so both data sets are set up again.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        private void PrecisionGaugeTypeSelectionChanged()
        {
            // Updates the 300 box flag and the output caption, then rebuilds the accuracy list for
            // the new type; the test data is not rebuilt here.
            PrecisionPressureGaugeInfo pinfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            IsBox300PrecisionGauge = pinfo.PrecisionGaugeType == PrecisionPressureGaugeType.PrecisionGauge300Box;
            OutputSignalUnit = IsBox300PrecisionGauge ? LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BOX") : pinfo.Range.Down.SUnit;
            InitializeAccuracyList();
        }

        private void RangeTextChanged()
        {
            // A range change rebuilds a new record's data sets in full, since InitializeData
            // builds the profile and points from the range, and then proposes a new resolution.
            RedoInitializeTestData(true);
            RangeHighChange();
        }

        private void RangeUnitSelectionChanged()
        {
            PrecisionPressureGaugeInfo pinfo = CalRecord.UUTInfo as PrecisionPressureGaugeInfo;
            // The range unit follows the unit string of the lower bound, and Resolution is
            // assigned to itself so its setter runs again.
            pinfo.Range.Unit = Unit.GetUnit(pinfo.Range.Down.SUnit);
            pinfo.Resolution = pinfo.Resolution;
        }

        private void AccuracySelectionChanged()
        {
            // A new accuracy refreshes the digits for a new record and proposes a resolution for
            // the current range and class.
            RedoInitializeTestData(false);
            RangeHighChange();
        }
        #endregion
    }
}
