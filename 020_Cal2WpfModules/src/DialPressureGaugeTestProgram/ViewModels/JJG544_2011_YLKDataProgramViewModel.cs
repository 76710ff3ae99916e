/*
 * Backs the WPF data-entry screen for a pressure switch calibration record under JJG544-2011. It
 * fills the UUT selection lists, sets up or reloads a CalibrationRecord, builds the set-point test
 * data and decides which test sections the view shows. A new record goes through
 * InitializeCalibrationRecord and an existing one through CreateByCalibrationRecord. Both rebind
 * the UUT's lookup values to entries of this instance's lists and create the four Manage*CommandTM
 * helpers around CalRecord. FormLoad then lays out test items for the as-found and as-left data,
 * and the selection-changed commands rerun that layout or RedoInitializeTestData as the user edits
 * the UUT. Calculate, Degrade and CancelDegrade share the UUT's Accuracy and OriginalAccuracy to
 * try lower accuracy grades until the results pass.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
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
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    using Environment = System.Environment;
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Exported to MEF under this string key with NonShared creation, so each resolution yields its
    /// own instance and its own copy of the view state below.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG544_2011_YLKDataProgramViewModel"), PartCreationPolicy(CreationPolicy.NonShared)]
    public class JJG544_2011_YLKDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// MEF sets imported fields after the constructor has run, so the constructor's null
        /// assignment does not clear this import.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Set once in the constructor to the view key; the same key is passed to the
        /// Manage*CommandTM helpers.
        /// </summary>
        private string _View;
        /// <summary>
        /// 视图路径
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        private string _Title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// These helpers are rebuilt at the end of InitializeCalibrationRecord and
        /// CreateByCalibrationRecord, each constructed with the CalRecord that is current at that
        /// moment.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        private ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        private ManageTestDataCommandTM _ManageTestDataCommand;
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        #region 选项初始化

        /// <summary>
        /// 量程单位列表
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// Unit names from PressureUnit, set once in the constructor.
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        ///  压力计使用条件列表
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// CreateByCalibrationRecord and FormLoad keep the UUT's ServiceCondition pointing at an
        /// entry of this list by matching on ID. The same holds for the other lookup lists below
        /// and the UUT fields they feed.
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        /// <summary>
        /// 准确度等级列表
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// Rebuilt from the global pressure switch grades by InitializeAccuracyList. Its order
        /// matters to Degrade, which steps from one entry to the next. CreateByCalibrationRecord
        /// may append a stored grade that the global list lacks.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        /// <summary>
        /// 工作介质列表
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// Its first entry becomes the UUT's WorkMeidum whenever that value is empty.
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// 器具类型
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set
            {
                SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }

        private ObservableCollection<TestItem> _CalibrationItemList = new ObservableCollection<TestItem>();
        public ObservableCollection<TestItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }

        /// <summary>
        /// 设定点调节类型列表
        /// </summary>
        private List<RegulateType> _SetPointRegulateTypeList;
        /// <summary>
        /// The UUT's RegulateSetPoint is matched against this list by ID, and its first entry is
        /// the default for a UUT with no earlier data.
        /// </summary>
        public List<RegulateType> SetPointRegulateTypeList
        {
            get { return _SetPointRegulateTypeList; }
            set { SetPropertyValue(ref _SetPointRegulateTypeList, value, "SetPointRegulateTypeList"); }
        }

        /// <summary>
        /// 回差调节类型列表
        /// </summary>
        private List<RegulateType> _DifferentGapRegulateTypeList;
        /// <summary>
        /// Filled from the same factory as SetPointRegulateTypeList. The UUT's RegulateDifferentGap
        /// is matched against this list by ID.
        /// </summary>
        public List<RegulateType> DifferentGapRegulateTypeList
        {
            get { return _DifferentGapRegulateTypeList; }
            set { SetPropertyValue(ref _DifferentGapRegulateTypeList, value, "DifferentGapRegulateTypeList"); }
        }

        /// <summary>
        /// 开关动作方式列表
        /// </summary>
        private List<PressureSwitchTripType> _SwitchTripTypeList;
        public List<PressureSwitchTripType> SwitchTripTypeList
        {
            get { return _SwitchTripTypeList; }
            set { SetPropertyValue(ref _SwitchTripTypeList, value, "SwitchTripTypeList"); }
        }

        /// <summary>
        /// 开关类型列表
        /// </summary>
        private List<PressureSwitchType> _PressureSwitchTypeList;
        public List<PressureSwitchType> PressureSwitchTypeList
        {
            get { return _PressureSwitchTypeList; }
            set { SetPropertyValue(ref _PressureSwitchTypeList, value, "PressureSwitchTypeList"); }
        }

        /// <summary>
        /// 分辨力
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// Fixed decade choices from 1 down to 0.00001. A change fires
        /// ResolutionSelectedChangedCommand, which refreshes digit counts without rebuilding the
        /// set points.
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }
        #endregion

        private bool _IsShowNoPassContent;
        /// <summary>
        /// 是否显示不合格框
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        /// <summary>
        /// Calculate shows this when there is non-pass content or the content may be edited, and
        /// IsShowNoPassContent follows it. InitilizeProfile and NewCalibration hide it.
        /// </summary>
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// 是否显示不合格框
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        private bool _IsRegulateDifferentGap;
        public bool IsRegulateDifferentGap
        {
            get { return _IsRegulateDifferentGap; }
            set
            {   // RegulateDifferentGap
                SetPropertyValue(ref _IsRegulateDifferentGap, value, "IsRegulateDifferentGap");
                // The derived item flag is true only when the gap is regulated and the view is not
                // limited to original readings. For example, a regulated gap with
                // IsOnlyShowOriginalData false shows the item, and the same gap with it true hides
                // it.
                if(IsRegulateDifferentGap && !IsOnlyShowOriginalData) IsShowRegulateDifferentGapItem = true;
                else IsShowRegulateDifferentGapItem = false;
            }
        }

        private bool _IsShowRegulateDifferentGapItem;
        public bool IsShowRegulateDifferentGapItem
        {
            get { return _IsShowRegulateDifferentGapItem; }
            set { SetPropertyValue(ref _IsShowRegulateDifferentGapItem, value, "IsShowRegulateDifferentGapItem"); }
        }

        /// <summary>
        /// Read from the global pressure switch settings in the constructor. The setters of
        /// IsShowUnRegulateDifferentGap, IsShowSetPointDeviation, IsShowRepeatabilityError and
        /// IsShowDifferentialGap consult it, as does the derived flag in IsRegulateDifferentGap.
        /// Changing it does not re-evaluate them; they follow it only on their next assignment,
        /// such as in InitialTestItem.
        /// </summary>
        private bool _IsOnlyShowOriginalData;
        private bool _IsShowUnRegulateDifferentGap;
        public bool IsShowUnRegulateDifferentGap
        {
            get { return _IsShowUnRegulateDifferentGap; }
            set
            {
                // A request to show is turned into false while only original readings are shown,
                // and SetPropertyValue then stores the coerced value.
                if (IsOnlyShowOriginalData)
                    value = false;
                SetPropertyValue(ref _IsShowUnRegulateDifferentGap, value, "IsShowUnRegulateDifferentGap");
            }
        }

        /// <summary>
        /// These pick which set-point deviation column is shown. InitialTestItem sets exactly one
        /// of them from the trip type, or clears both when the item is not tested.
        /// </summary>
        private bool _IsShowLowDeviation;
        private bool _IsShowHighDeviation;
        public bool IsShowLowDeviation 
        {
            get { return _IsShowLowDeviation; }
            set { SetPropertyValue(ref _IsShowLowDeviation, value, "IsShowLowDeviation"); }
        }

        public bool IsShowHighDeviation
        {
            get { return _IsShowHighDeviation; }
            set { SetPropertyValue(ref _IsShowHighDeviation, value, "IsShowHighDeviation"); }
        }

        /// <summary>
        /// 是否只显示原始示值
        /// </summary>
        public bool IsOnlyShowOriginalData
        {
            get { return _IsOnlyShowOriginalData; }
            set
            {
                SetPropertyValue(ref _IsOnlyShowOriginalData, value, "IsOnlyShowOriginalData");
            }
        }

        /// <summary>
        /// Visibility of the appearance check section, set by InitialTestItem from the configured
        /// AppearanceCheck item.
        /// </summary>
        private Visibility _IsShowApperanceCheck;
        /// <summary>
        /// 是否显示外观检查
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
        /// 外观检查第一项内容
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            // Fixed requirement text bound into the appearance check section as a literal, not
            // looked up through LanguageHelper.
            get
            {
                return "1.控制器的铭牌应完整清晰,其上应标注产品名臣,型号,规格,准确度等级,设定值范围,出厂编号和制造厂商等信息.";
            }
        }

        /// <summary>
        /// 外观检查第二项内容
        /// </summary>
        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                return "1.控制器的表面应光洁平整,镀层应均匀,不得有剥落,紧固件不得松动,损伤,可动部分应灵活可靠,接头螺纹应无明显毛刺和损伤.\r\n"
                    + "2.使用中和修理后的控制器不应有影响计量性能的缺陷.";
            }
        }

        /// <summary>
        /// Collapsed whenever the set point is unregulated, whatever the item configuration says.
        /// </summary>
        private Visibility _IsShowPressureControlRange;
        /// <summary>
        /// 是否显示压力控制范围
        /// </summary>
        public Visibility IsShowPressureControlRange
        {
            get { return _IsShowPressureControlRange; }
            set { SetPropertyValue(ref _IsShowPressureControlRange, value, "IsShowPressureControlRange"); }
        }

        private bool _IsShowSetPointDeviation;
        public bool IsShowSetPointDeviation
        {
            get { return _IsShowSetPointDeviation; }
            set
            {
                // Same coercion as IsShowUnRegulateDifferentGap: only-original-data mode forces
                // the deviation section hidden.
                if (IsOnlyShowOriginalData)
                    value = false;
                SetPropertyValue(ref _IsShowSetPointDeviation, value, "IsShowSetPointDeviation");
            }
        }

        private bool _IsShowRepeatabilityError;
        public bool IsShowRepeatabilityError
        {
            get { return _IsShowRepeatabilityError; }
            set
            {
                // Same coercion: only-original-data mode forces the repeatability section hidden.
                if (IsOnlyShowOriginalData)
                    value = false;
                SetPropertyValue(ref _IsShowRepeatabilityError, value, "IsShowRepeatabilityError");
            }
        }

        private bool _IsShowDifferentialGap;

        public bool IsShowDifferentialGap
        {
            get { return _IsShowDifferentialGap; }
            set
            {
                // Same coercion: only-original-data mode forces the differential gap section
                // hidden.
                if (IsOnlyShowOriginalData)
                    value = false;
                SetPropertyValue(ref _IsShowDifferentialGap, value, "IsShowDifferentialGap");
            }
        }

        /// <summary>
        /// Visibility of the insulation resistance section, set by InitialTestItem from the
        /// InsulationResistance item.
        /// </summary>
        private Visibility _IsShowInsulationResistance;
        public Visibility IsShowInsulationResistance
        {
            get { return _IsShowInsulationResistance; }
            set { SetPropertyValue(ref _IsShowInsulationResistance, value, "IsShowInsulationResistance"); }
        }

        /// <summary>
        /// 绝缘电阻第一项要求
        /// </summary>
        public string InsulationResistanceMsgFirstItem
        {
            get
            {
                // Fixed literal labels for the insulation resistance measurement positions.
                return "各接线端子与外壳之间";
            }
        }

        /// <summary>
        /// 绝缘电阻第二项要求
        /// </summary>
        public string InsulationResistanceMsgSecondItem
        {
            get
            {
                return "互不相连的接线端子之间";
            }
        }

        /// <summary>
        /// 绝缘电阻第三项要求
        /// </summary>
        public string InsulationResistanceMsgThirdItem
        {
            get
            {
                return "触头断开时,接线触头的两接线端子之间";
            }
        }

        /// <summary>
        /// Visibility of the insulation strength section, set by InitialTestItem from the
        /// InsulationStrength item.
        /// </summary>
        private Visibility _IsShowInsulationStrength;
        public Visibility IsShowInsulationStrength
        {
            get { return _IsShowInsulationStrength; }
            set { SetPropertyValue(ref _IsShowInsulationStrength, value, "IsShowInsulationStrength"); }
        }

        /// <summary>
        /// 绝缘强度第一项要求
        /// </summary>
        public string InsulationStrengthMsgItem
        {
            get
            {
                // Fixed multi-line requirement text, joined with CRLF so it displays as separate
                // lines.
                return "1.控制器在环境温度为15℃~25℃,相对湿度为45%~75%的条件下,控制器各接线端子与外壳及互不相连的接线端子之间,施加频率为45Hz~65Hz.\r\n"
                        + "2.电压按以下内容规定的实验,历时1min而不发生击穿和飞狐现象\r\n"
                        + " (1)各接线端子与外壳及互不相连的接线端子之间承受1.5kV\r\n"
                        + " (2)触头断开时,接线触头的两接线端子之间承受3倍额定工作电压";
            }
        }

        #region 定义Command

        /// <summary>
        /// Show
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// These commands are bound to selection and text change events of the UUT editor. Each is
        /// wired in the constructor to a handler further down.
        /// </summary>
        public IDelegateCommand SetPointRegulateTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectedChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand DifferentGapRegulateTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand SwitchTripTypeSelectionChangedCommand { get; private set; }

        #endregion

        /// <summary>
        /// Builds every selection list once per instance, before any record is loaded, because the
        /// record set-up methods index into and search these lists.
        /// </summary>
        public JJG544_2011_YLKDataProgramViewModel()
            : base()
        {
            this._uiVisualizer = null;
            // Assigned to the field rather than the property, so no change notification is raised
            // during construction. The coercing setters read the value from the first
            // InitialTestItem run onward.
            this._IsOnlyShowOriginalData = GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData;
            this._View = "Cal2UI_PressureDataProgram_JJG544_2011_YLKDataProgramView";
            this.ViewOtherInfoCommand = new DelegateCommand(ViewOtherInfo);

            this.ActivateCommand = new DelegateCommand(FormLoad);
            this.SetPointRegulateTypeSelectionChangedCommand = new DelegateCommand(SetPointRegulateTypeSelectionChanged);
            this.ResolutionSelectedChangedCommand = new DelegateCommand(ResolutionSelectedChanged);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            this.DifferentGapRegulateTypeSelectionChangedCommand = new DelegateCommand(DifferentGapRegulateTypeSelectionChanged);
            this.SwitchTripTypeSelectionChangedCommand = new DelegateCommand(SwitchTripTypeSelectionChanged);

            this.UUTRangeUnit = Cal2.MetrologyBase.PressureUnit.GetPressureUnitValues();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            // 工作介质列表
            this.WorkMediumList = WorkMediumHelper.GetDefaultData();

            this.SetPointRegulateTypeList = RegulateType.GetRegulateTypeItems();

            // 回差调节方式列表
            this.DifferentGapRegulateTypeList = RegulateType.GetRegulateTypeItems();

            this.SwitchTripTypeList = PressureSwitchTripType.GetPressureSwitchTripTypetems();

            // 开关类型列表
            this.PressureSwitchTypeList = PressureSwitchType.GetPressureSwitchTypeItmes();

            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

            // AccuracyList is built here and again in InitializeCalibrationRecord, which replaces
            // it with new PressureAccuracy instances.
            this.InitializeAccuracyList();
        }

        /// <summary>
        /// 初始化结构对象（如果有子对象，必须初始化子对象的结构）
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Everything below works on CalRecord as the base initialisation leaves it, replacing
            // its UUT info with a fresh PressureSwitchInfo.
            base.InitializeCalibrationRecord(record);
            this.CalRecord.UUTInfo = new PressureSwitchInfo();
            // Gives the record a first as-found data object. The end of this method replaces it
            // through InitializeData with initialAllInfo true, once the UUT defaults are in place.
            this.CalRecord.AsFoundData = new JJG544_2011_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSwitch.Accuracy);
            this.CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            // Defaults are applied only when GetLastTimeCalibrationData returns false. They are:
            // no devices, the configured UUT type, the first entry of each lookup list, and a 0 to
            // 100 kPa range.
            if (!this.GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                this.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                this.CalRecord.UUTInfo.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                PressureSwitchInfo psi = this.CalRecord.UUTInfo as PressureSwitchInfo;
                // 初始化使用条件
                if (this.ServiceConditionList != null && this.ServiceConditionList.Count > 0)
                {
                    // The default service condition is matched by ID against the global setting.
                    // FirstOrDefault leaves it null when no list entry has that ID.
                    psi.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                // 初始化准确度等级
                if (this.AccuracyList != null && this.AccuracyList.Count > 0)
                {
                    psi.Accuracy = this.AccuracyList[0];
                }

                if (this.WorkMediumList != null && this.WorkMediumList.Count > 0)
                {
                    psi.WorkMeidum = WorkMediumList[0];
                }

                if (this.SetPointRegulateTypeList != null && this.SetPointRegulateTypeList.Count > 0)
                {
                    psi.RegulateSetPoint = this.SetPointRegulateTypeList[0];
                }

                if (this.DifferentGapRegulateTypeList != null && this.DifferentGapRegulateTypeList.Count > 0)
                {
                    psi.RegulateDifferentGap = this.DifferentGapRegulateTypeList[0];
                }

                if (this.SwitchTripTypeList != null && this.SwitchTripTypeList.Count > 0)
                {
                    psi.TripType = this.SwitchTripTypeList[0];
                }

                if (this.PressureSwitchTypeList != null && this.PressureSwitchTypeList.Count > 0)
                {
                    psi.SwitchType = this.PressureSwitchTypeList[0];
                }
                // The range unit is taken from the lower bound, here kPa.
                psi.Range.Down.P = 0;
                psi.Range.Down.Unit = PressureUnit.kPa;
                psi.Range.Up.P = 100;
                psi.Range.Up.Unit = PressureUnit.kPa;
                psi.Range.Unit = psi.Range.Down.Unit;
            }

            PressureSwitchInfo p = this.CalRecord.UUTInfo as PressureSwitchInfo;
            // A new record starts undegraded. Clearing OriginalAccuracy keeps the cancel-degrade
            // option off until Degrade sets it again.
            p.OriginalAccuracy = null;

            // 初始化检定依据
            this.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Copies each industry norm of the UUT configuration into serializable form on the
            // record. The first norm then becomes the record's norm code and name.
            for (int i = 0; i < this.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm sin = new SerializableIndustryNorm(this.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                this.CalRecord.CalibrationInfo.IndustryNormList.Add(sin);
            }
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null
                && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureSwitchInfo psi_Init = this.CalRecord.UUTInfo as PressureSwitchInfo;
            // AccuracyList is rebuilt with fresh instances, so the blocks below look up the UUT's
            // accuracy again by FSPercent to point it at a new entry.
            this.InitializeAccuracyList();
            if (String.IsNullOrEmpty(psi_Init.WorkMeidum))
                psi_Init.WorkMeidum = this.WorkMediumList[0];

            // For example, a loaded accuracy of 1.0 binds to the new 1.0 entry. A value absent
            // from the list yields null, which the next block then replaces with the first grade.
            if (psi_Init.Accuracy != null)
            {
                psi_Init.Accuracy = (this.AccuracyList != null && this.AccuracyList.Count > 0) ? this.AccuracyList.Where(
                        t => t.FSPercent == psi_Init.Accuracy.FSPercent).FirstOrDefault() :
                        this.AccuracyList[0];
            }

            if (psi_Init.Accuracy == null)
            {
                psi_Init.Accuracy = (this.AccuracyList != null && this.AccuracyList.Count > 0) ?
                            this.AccuracyList[0]
                            : psi_Init.Accuracy;
            }

            // Resolution is derived before InitializeData, which turns it into the decimal digit
            // counts of the test data.
            psi_Init.GetResolution();
            // Resets the service condition to the global default object, overriding whatever the
            // earlier blocks left.
            psi_Init.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // The record number comes from SerialNumberDAO unless the user plugin supplies record
            // numbers. A null serial number leaves an empty record number.
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                base.SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID, CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);
                if (SerialNumber != null)
                    this.CalRecord.CalibrationInfo.RecordNo = base.SerialNumber.CurrentSerialNumberString;
                else
                    this.CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                this.CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
            }
            CalRecord.CalibrationInfo.CertificateNo = "";
            this.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
            this.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            this.CalRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
            // Due date is the calibration date (now) plus the configured interval, counted in the
            // interval's date type. CalIntervalValue.Value throws InvalidOperationException if the
            // global interval has no value.
            this.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate,
                CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Clears the verification and receipt dates and the audit and upload fields, so none
            // of them carries over from data loaded above.
            this.CalRecord.CalibrationInfo.VerificationDate = null;
            this.CalRecord.CalibrationInfo.ReceivedDate = null;

            // 温湿度
            GlobalDAO.GetEnvironmentInfo(this.CalRecord.CalibrationInfo);

            this.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureTransmitter.WordsOfCertificate;
            this.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            this.CalRecord.CalibrationInfo.Auditor = null;
            this.CalRecord.CalibrationInfo.AuditStatus = null;
            this.CalRecord.CalibrationInfo.UploadStatus = null;
            this.CalRecord.CalibrationInfo.UploadDate = null;
            this.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // 配置本次检定项
            this.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode selects Calibration; otherwise the business type is Verification.
            this.CalRecord.CalibrationInfo.BusinessType = (this.CalRecord.JJGCalibrationMode) ? BusinessType.Calibration : BusinessType.Verification;
            // Full rebuild: creates fresh test data on a profile derived from the UUT info set
            // above, then lays out its set points and test items.
            this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, true);
            // The helpers are created last so that each one is constructed with the finished
            // CalRecord.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);

            Title = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWSWITCHGAUGECALRECORD");
        }

        /// <summary>
        /// 利用校准记录编辑校准记录
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks the record as existing. From now on InitialTestItem keeps stored Pass/UnPass
            // results, and RedoInitializeTestData no longer rebuilds data when UUT fields change.
            this.IsNew = false;
            Title = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITSWITCHGAUGECALRECORD");
            CalRecord = record;

            // 初始化CalRecord.TestConfiguration
            if (CalRecord.TestConfiguration == null)
            {
                // A record without a test configuration gets a minimal one. It points back at this
                // record, its UUT configuration and type, and holds a plain
                // CalibrationProfileBase.
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // An Unknow business type falls back to Verification.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null
                    && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureSwitchInfo pInfo = this.CalRecord.UUTInfo as PressureSwitchInfo;
            // Units are stored as strings (SUnit) and resolved back to unit objects. The range
            // unit follows the lower bound.
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

            // A stored grade missing from AccuracyList is appended as a verification level, so the
            // record still matches one list entry. For example, a stored 0.75 against a list
            // without it gets a new 0.75 entry at the end.
            if (!this.AccuracyList.Any(t => t.FSPercent == pInfo.Accuracy.FSPercent))
            {
                PressureAccuracy pA = new Cal2.MetrologyBase.PressureAccuracy();
                pA.FSPercent = pInfo.Accuracy.FSPercent;
                pA.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(pA);
            }

            // Each lookup value is replaced by the list entry with the same FSPercent or ID, so
            // the view's combo boxes find the selected object among their items. An unmatched
            // value is left as loaded.
            for (int i = 0; i < this.AccuracyList.Count; i++)
            {
                if (pInfo.Accuracy.FSPercent == this.AccuracyList[i].FSPercent)
                {
                    pInfo.Accuracy = this.AccuracyList[i];
                    break;
                }
            }
            for (int i = 0; i < this.SetPointRegulateTypeList.Count; i++)
            {
                if (pInfo.RegulateSetPoint.ID == this.SetPointRegulateTypeList[i].ID)
                {
                    pInfo.RegulateSetPoint = this.SetPointRegulateTypeList[i];
                    break;
                }
            }

            for (int i = 0; i < this.DifferentGapRegulateTypeList.Count; i++)
            {
                if (pInfo.RegulateDifferentGap.ID == this.DifferentGapRegulateTypeList[i].ID)
                {
                    pInfo.RegulateDifferentGap = this.DifferentGapRegulateTypeList[i];
                    break;
                }
            }

            for (int i = 0; i < this.SwitchTripTypeList.Count; i++)
            {
                if (pInfo.TripType.ID == this.SwitchTripTypeList[i].ID)
                {
                    pInfo.TripType = this.SwitchTripTypeList[i];
                    break;
                }
            }

            for (int i = 0; i < this.PressureSwitchTypeList.Count; i++)
            {
                if (pInfo.SwitchType.ID == this.PressureSwitchTypeList[i].ID)
                {
                    pInfo.SwitchType = this.PressureSwitchTypeList[i];
                    break;
                }
            }

            // A switch type that is still Unknow falls back to the first list entry.
            if (pInfo.SwitchType == PressureSwitchType.Unknow && this.PressureSwitchTypeList != null)
                pInfo.SwitchType = this.PressureSwitchTypeList[0];

            if (String.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];

            // A record saved after degrading still holds its original grade, so the cancel-degrade
            // option is offered.
            if (pInfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            for (int i = 0; i < this.ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = this.ServiceConditionList[i];
                    break;
                }
            }

            // An Unknown service condition falls back to the global default, matched by ID. The
            // result is null if no list entry has that ID.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pInfo.ServiceCondition = this.ServiceConditionList.Where(
                                    t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            // 格式化检定数据
            string error = null;
            // Stored as-found and as-left data are pointed at the record's UUT info and
            // reformatted through TransformTestDataProvider. Each one present sets
            // CalibrationInfo.IsCalculation to true.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG554_2011_TransformTestData(this.CalRecord.AsFoundData, this.CalRecord.UUTConfiguration, ref error);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }

            string error2 = null;
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                this.CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG554_2011_TransformTestData(this.CalRecord.AsLeftData, this.CalRecord.UUTConfiguration, ref error2);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            // The non-pass box opens when the record already has non-pass content.
            if (!String.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            // Rebuilt around the record just loaded.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, this.View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Runs on view activation through ActivateCommand. It rebinds the UUT's lookup values to
        /// this instance's list entries by ID (accuracy by FSPercent), sets the has-value flags,
        /// runs the base load, then lays out test items for both data sets. Unlike the loops in
        /// CreateByCalibrationRecord, a value with no matching entry becomes null here.
        /// </summary>
        public override void FormLoad()
        {
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            if (pti != null)
            {
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.RegulateDifferentGap = DifferentGapRegulateTypeList.Where(t => t.ID == pti.RegulateDifferentGap.ID).FirstOrDefault();
                pti.SwitchType = PressureSwitchTypeList.Where(t => t.ID == pti.SwitchType.ID).FirstOrDefault();
                pti.RegulateSetPoint = SetPointRegulateTypeList.Where(t => t.ID == pti.RegulateSetPoint.ID).FirstOrDefault();

                // A missing sensor type defaults to the first sensor type in the list.
                if (pti.SensorType != null)
                    pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                else
                    pti.SensorType = PressureSensorTypeList.FirstOrDefault();
            }

            // Each existing data set gets its accuracy grade set, and the view is told which data
            // sets exist.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureTransmitter.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureTransmitter.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            base.FormLoad();
            // Both calls derive the view flags from the same UUT info and item configuration, so
            // the second call sets them as the first did. Each call sets only its own data's item
            // statuses.
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 计算校准结果数据项
        /// </summary>
        /// <param name="isShowMessage"></param>
        public override bool Calculate(bool isShowMessage)
        {
            // Nothing changes unless the base calculation succeeds. The expander is then shown
            // when there is non-pass content or editing is on; for example, empty content with
            // editing off hides it.
            bool b = base.Calculate(isShowMessage);
            if (b)
            {
                IsShowNoPassExpander = String.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) && !IsEditNoPassContent ? false : true;
                IsShowNoPassContent = IsShowNoPassExpander;
                // As-left data is judged when present, otherwise as-found. Degrade is offered when
                // that data fails.
                JJG544_2011_TestData js;
                if (this.CalRecord.AsLeftData != null)
                {
                    js = this.CalRecord.AsLeftData as JJG544_2011_TestData;
                }
                else
                {
                    js = this.CalRecord.AsFoundData as JJG544_2011_TestData;
                }
                IsShowDegrade = !js.GetIsDataCalcPass();
            }
            return b;
        }

        /// <summary>
        /// Tries lower grades until the results pass, saving the current grade in OriginalAccuracy
        /// first. Each pass moves the accuracy to entry i+1 when it matches entry i, then
        /// recalculates, so grades advance one per pass. For example, list [0.5, 1.0, 1.6, 2.5]
        /// starting at 1.0 recalculates at 1.0, then 1.6, then 2.5. The first passing grade asks
        /// the user to keep it.
        /// </summary>
        public override void Degrade()
        {
            PressureSwitchInfo pInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            pInfo.OriginalAccuracy = pInfo.Accuracy;

            for (int i = 0; i < this.AccuracyList.Count - 1; i++)
            {
                if (pInfo.Accuracy == AccuracyList[i])
                {
                    pInfo.Accuracy = AccuracyList[i + 1];
                }
                // Calculate with false suppresses messages and refreshes IsShowDegrade, which the
                // check below reads.
                this.Calculate(false);
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    // On Yes the lower grade stays and degrade is no longer offered. On any other
                    // answer the original grade is restored and recalculated.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) != MessageBoxResult.Yes)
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
           // Reached only when no grade in the list makes the data pass; the original grade is
           // then restored.
           ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 恢复准确度等级，并不保存
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the grade and recalculates before the base cancel runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// 恢复准确度，并不保存
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureSwitchInfo pInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            // Clearing OriginalAccuracy after restoring it turns the cancel-degrade state off. The
            // recalculation makes results and the degrade flag match the restored grade again.
            pInfo.Accuracy = pInfo.OriginalAccuracy;
            pInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            this.Calculate(false);
        }

        /// <summary>
        /// 新增校准记录
        /// </summary>
        public override void NewCalibration()
        {
            // After the base creates the new record, the expander is hidden and the calibration or
            // verification mode is taken from the global setting.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            this.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// 新增重新构造校准属性值
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Lets UUTCalProfileHelper rework a clone of the current profile for the UUT. It
            // returns without change when there is no test data, no UUT info, or the helper is not
            // OK. Otherwise both data sets get the same new profile object and their set points
            // are rebuilt. IsCalculation is cleared, so results must be recalculated.
            if (this.CalRecord.TestData == null) return;
            CalibrationProfileBase profile = this.CalRecord.TestData.Profile.Clone() as PressureSwitchCalibrationProfile;
            if (this.CalRecord.UUTInfo == null) return;
            UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();
            Cal2.Wpf.Business.Helper.UUTCalProfileHelper helper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(uut, profile, true);
            if (!helper.IsOK) return;
            profile = helper.Profile;

            this.CalRecord.CalibrationInfo.IsCalculation = false;
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = profile;
                this.InitilizeProfile(this.CalRecord.AsLeftData);
            }
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                this.InitilizeProfile(this.CalRecord.AsFoundData);
            }
        }

        #region 初始化操作方法
        /// <summary>
        /// Replaces AccuracyList with new PressureAccuracy objects, one per global grade in order,
        /// each of verification-level type. UUT values holding old entries must then be rebound by
        /// FSPercent, which InitializeCalibrationRecord does.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] Accuracy = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < Accuracy.Length; i++)
            {
                PressureAccuracy pA = new PressureAccuracy();
                pA.FSPercent = Accuracy[i];
                pA.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(pA);
            }
        }

        /// <summary>
        /// Rebuilds the configuration profile from the UUT info on every call. With initialAllInfo
        /// true the data is replaced by a new JJG544_2011_TestData on that profile and its points
        /// and items are laid out. With false the same object keeps its points and only digits and
        /// grades change. Null data is returned as null, but the profile is still rebuilt.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            PressureSwitchInfo pInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            // 初始化检定项.
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            if (data != null)
            {
                // DataType is captured before the object may be replaced, so as-found data stays
                // as-found.
                var dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJG544_2011_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                }
                data.DataType = dataType;
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                // Reference values carry one more decimal than UUT readings; for example, if the
                // resolution gives 2 digits, references use 3.
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSwitch.Accuracy;
                if (initialAllInfo)
                {
                    this.InitilizeProfile(data);
                    this.InitialTestItem(data);
                }
            }
            return data;
        }

        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Builds a fresh data set of the given type on a newly derived profile, marked
            // InCalibration, with points and items laid out. Unlike InitializeData, it needs no
            // existing data object.
            PressureSwitchInfo pInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            TestDataBase data = new JJG544_2011_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            this.InitilizeProfile(data);
            this.InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// 根据量程UUT信息生成校准属性值
        /// </summary>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        private PressureSwitchCalibrationProfile InitializeProfile(PressureSwitchInfo pInfo)
        {
            // When the current test data already has a switch profile, that object is updated in
            // place with the UUT range and regenerated points and then returned, so the test data
            // and the configuration share it. Otherwise a new profile uses symmetric division, one
            // set point and no negative set points.
            PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null
                && CalRecord.TestData.Profile is PressureSwitchCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as PressureSwitchCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = 1;

                profile.NegativeSetPointNumber = 0;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            return profile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            // Lays out one RoundTripPressureSwitchSetPointData per profile point per cycle, cycle
            // by cycle. For example, 2 cycles and 3 points give six entries with sequence numbers
            // 1,2,3,1,2,3 and cycle indexes 0,0,0,1,1,1. Any earlier PressureData is dropped. The
            // data must be a JJG544_2011_TestData.
            JJG544_2011_TestData js = data as JJG544_2011_TestData;
            js.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            js.PressureData = new ObservableCollection<RoundTripPressureSwitchSetPointData>();
            for (int i = 0; i < data.Profile.Cycles; i++)
            {
                for (int j = 0; j < data.Profile.Points.Count; j++)
                {
                    RoundTripPressureSwitchSetPointData sp = new RoundTripPressureSwitchSetPointData();
                    sp.TestData = data;
                    SwitchCalibrationPointInfo calPointInfo = data.Profile.Points[j] as SwitchCalibrationPointInfo;
                    // Each entry gets a new SwitchCalibrationPointInfo built from the point's set
                    // point, with the point's type and sequence number.
                    sp.CalibrationPoint = new SwitchCalibrationPointInfo(js.Profile.Points[j].SetPoint);
                    sp.CalibrationPoint.Type = calPointInfo.Type;
                    sp.SequenceNumber = j + 1;
                    sp.CalibrationPoint.SequenceNumber = j + 1;
                    sp.CycleIndex = i;
                    js.PressureData.Add(sp);
                }
            }
            // Grouping and set-point rounding run once all entries exist. The control-range
            // tolerance is then computed, and the non-pass view is hidden because results have
            // been reset.
            InitialBindingPressureData(js);
            js.CalculateToleranceOfPressureControlRange();
            this.IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 初始化检定项
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Null data sets are skipped, so callers may pass AsLeftData before any as-left data
            // exists.
            if (testdata == null) return;
            PressureSwitchInfo pInfo = CalRecord.UUTInfo as PressureSwitchInfo;

            //将检定项筛选
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            // On the first call, the UUT configuration's items for the current service condition
            // are stored on the record as a deep copy made by a binary serialize/deserialize round
            // trip. Later calls filter that stored copy, so the status choices saved with the
            // record govern.
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                items = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(
                    t => t.ServiceCondition == pInfo.ServiceCondition));
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(
                    null, SerializerFactory.BinarySerialize(items));
            }
            else
                items = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(
                    t => t.ServiceCondition == pInfo.ServiceCondition));

            JJG544_2011_TestData js = testdata as JJG544_2011_TestData;
            CalibrationItem ci = null;
            // Each item follows one rule. If the item exists and is selected as InCalibration, its
            // section is shown, and a new record or a status other than Pass or UnPass gets its
            // starting value. Otherwise the section is hidden, and the status copies the item's
            // selected status, or NotCalibration when the item is absent. Appearance and
            // insulation items start as Pass; measured items start as InCalibration.
            ci = items.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowApperanceCheck = Visibility.Visible;
                if (this.IsNew || (js.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && js.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                {
                    js.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                    js.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    js.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowApperanceCheck = Visibility.Collapsed;
                js.TestItemOfAppearanceCheck = ci != null ? CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            // With an unregulated set point the control range is never tested, whatever the item
            // configuration says.
            if (pInfo.RegulateSetPoint == RegulateType.UnRegulate)
            {
                IsShowPressureControlRange = Visibility.Collapsed;
                js.TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                ci = items.Where(t => t.Code == "PressureControlRange").FirstOrDefault();
                if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsShowPressureControlRange = Visibility.Visible;
                    if (this.IsNew || (js.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.Pass && js.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.UnPass))
                    {
                        js.TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsShowPressureControlRange = Visibility.Collapsed;
                    js.TestItemOfPressureControlRange = ci != null ? CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }
            }

            ci = items.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowInsulationResistance = Visibility.Visible;
                if (this.IsNew || (js.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && js.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                {
                    js.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowInsulationResistance = Visibility.Collapsed;
                js.TestItemOfInsulationResistance = ci != null ? CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            ci = items.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
            if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowInsulationStrength = Visibility.Visible;
                if (this.IsNew || (js.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && js.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                {
                    js.IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                    js.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowInsulationStrength = Visibility.Collapsed;
                js.TestItemOfInsulationStrength = ci != null ? CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            ci = items.Where(t => t.Code == "SetPointDeviation").FirstOrDefault();
            if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                // The High trip type shows the high deviation column; every other trip type shows
                // the low one.
                if(pInfo.TripType == PressureSwitchTripType.High)
                {
                    IsShowHighDeviation = true;
                    IsShowLowDeviation = false;
                }
                else
                {
                    IsShowLowDeviation = true;
                    IsShowHighDeviation = false;
                }

                IsShowSetPointDeviation = true;
                if (this.IsNew || (js.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.Pass && js.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.UnPass))
                {
                    js.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowSetPointDeviation = false;
                IsShowLowDeviation = false;
                IsShowHighDeviation = false;
                js.TestItemOfSetPointDeviation = ci != null ? CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            ci = items.Where(t => t.Code == "RepeatabilityError").FirstOrDefault();
            if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowRepeatabilityError = true;
                if (this.IsNew || (js.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass && js.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.UnPass))
                {
                    js.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowRepeatabilityError = false;
                js.TestItemOfRepeatabilityError = ci != null ? CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            ci = items.Where(t => t.Code == "DifferentialGap").FirstOrDefault();
            if (ci != null && ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                // A regulated gap goes through IsRegulateDifferentGap, whose setter also shows the
                // regulated-gap item. An unregulated gap shows the unregulated-gap view instead.
                if (pInfo.RegulateDifferentGap == RegulateType.Regulate)
                {
                    IsShowUnRegulateDifferentGap = false;
                    IsRegulateDifferentGap = true;
                }
                else
                {
                    IsShowUnRegulateDifferentGap = true;
                    IsRegulateDifferentGap = false;
                }
                IsShowDifferentialGap = true;
                if (this.IsNew || (js.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.Pass && js.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.UnPass))
                {
                    js.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsRegulateDifferentGap = false;
                IsShowUnRegulateDifferentGap = false;
                IsShowDifferentialGap = false;
                js.TestItemOfDifferentialGap = ci != null ? CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
        }

        /// <summary>
        /// 校准方式改变重新初始化项目属性，精度、分辨力、零点数改变
        /// </summary>
        /// <param name="initialAllInfo"></param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are rebuilt; an edited record keeps its stored data when UUT fields
            // change. initialAllInfo true discards the points and lays them out again, while false
            // only refreshes digits and grades.
            if (this.IsNew)
            {
                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, initialAllInfo);
                }
                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData = InitializeData(this.CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }
        #endregion

        /// <summary>
        /// 校验基本信息
        /// </summary>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // Starts from the base result, and each failed check sets it to false, so a base
            // failure stays false. Every failure appends its own localized line to errorMessage
            // rather than stopping at the first.
            bool bReturnValue = true;

            bReturnValue = base.ValidBaseInfo(ref errorMessage);

            PressureSwitchInfo pInfo = this.CalRecord.UUTInfo as PressureSwitchInfo;

            if (string.IsNullOrEmpty(this.CalRecord.UUTInfo.UUTName))
            {
                bReturnValue = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME")
                                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！" + Environment.NewLine;
            }

            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                bReturnValue = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！" + Environment.NewLine;
            }

            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                bReturnValue = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！" + Environment.NewLine;
            }

            // The range fails on a NaN bound or a missing lower unit. It also fails when either
            // bound is positive and the lower bound is not below the upper. For example, 0 to 100
            // passes, 100 to 50 fails, 0 to 0 passes because neither bound is positive, and -100
            // to -50 passes.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Down.Unit == null
                || ((pInfo.Range.Down.P > 0 || pInfo.Range.Up.P > 0) && pInfo.Range.Down.P >= pInfo.Range.Up.P))
            {
                bReturnValue = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！" + Environment.NewLine;
            }
            // Resolution must be a positive number; NaN and 0 both fail.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                bReturnValue = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！" + Environment.NewLine;
            }

            if (pInfo.RegulateSetPoint == RegulateType.Unknow)
            {
                bReturnValue = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINTTYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！" + Environment.NewLine;
            }

            if (pInfo.RegulateDifferentGap == RegulateType.Unknow)
            {
                bReturnValue = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEADBANDTYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！" + Environment.NewLine;
            }

            if (pInfo.SwitchType == PressureSwitchType.Unknow)
            {
                bReturnValue = false;
                errorMessage = errorMessage + Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CATEGORIES_INSTRUMENTSCATEGORIES") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！" + Environment.NewLine;
            }

            return bReturnValue;
        }

        #region 私有方法

        /// <summary>
        /// Set point regulation, service condition and trip type changes alter which items apply,
        /// so their handlers only redo InitialTestItem for both data sets.
        /// </summary>
        public void SetPointRegulateTypeSelectionChanged()
        {
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }

        private void ResolutionSelectedChanged()
        {
            // Resolution and accuracy changes keep the set points and only refresh digits and
            // grades, and only on new records.
            this.RedoInitializeTestData(false);
        }

        private void ServiceConditionSelectionChanged()
        {
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }

        private void RangeTextChanged()
        {
            // A range change recomputes the resolution first, then rebuilds all points, so the
            // rebuilt data uses the new resolution for its digits.
            PressureSwitchInfo p = this.CalRecord.UUTInfo as PressureSwitchInfo;
            p.GetResolution();
            this.RedoInitializeTestData(true);
        }

        private void RangeUnitSelectionChanged()
        {
        }

        private void AccuracySelectionChanged()
        {
            this.RedoInitializeTestData(false);
        }

        private void DifferentGapRegulateTypeSelectionChanged()
        {
            PressureSwitchInfo pInfo = this.CalRecord.UUTInfo as PressureSwitchInfo;
            // The regulated flag is set from the new choice before items are laid out again, since
            // the view's regulated-gap item depends on it.
            this.IsRegulateDifferentGap = pInfo.RegulateDifferentGap == RegulateType.Regulate;
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }

        private void SwitchTripTypeSelectionChanged()
        {
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }
        #endregion

        /// <summary>
        /// 初绑定点，计算
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Wraps PressureData in a ListCollectionView grouped by SequenceNumber, so the
            // readings of one set point from every cycle appear together. The profile then rounds
            // every entry's calibration point.
            if (testData == null) return;
            JJG544_2011_TestData data = testData as JJG544_2011_TestData;
            if (data != null && data.PressureData != null)
            {
                // A new view replaces any earlier one, since PressureData may itself have been
                // replaced by InitilizeProfile.
                data.GroupedTestDataList = new ListCollectionView(data.PressureData);
                data.GroupedTestDataList.GroupDescriptions.Clear();
                data.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
            }
            data.Profile.RoundSetPoint(data.PressureData.Select(t => t.CalibrationPoint));
        }

        #region “查看其他”事件

        public IDelegateCommand ViewOtherInfoCommand { get; set; }
        public void ViewOtherInfo()
        {
            MessageBox.Show("123");
        }

        #endregion
    }
}
