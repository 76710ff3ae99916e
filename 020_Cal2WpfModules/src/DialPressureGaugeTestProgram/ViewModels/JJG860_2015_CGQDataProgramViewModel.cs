/*
 * Drives the form for entering or editing a pressure sensor verification record and builds the
 * record's test data from the sensor's details. The constructor fills the dropdown lists first,
 * and the later steps depend on that order because they pick default entries by index or rebind
 * the record's values to list instances by ID or FSPercent. A new record goes through
 * InitializeCalibrationRecord and an existing one through CreateByCalibrationRecord; FormLoad then
 * runs when the view activates. InitialTestItem reads the record's calibration item configuration
 * to decide which test items are active and visible. The selection-change commands either re-run
 * InitialTestItem or rebuild the profile and set-point results through RedoInitializeTestData,
 * which only acts on new records.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Services;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import, so every open record gets
    /// its own view model and its own state; the export name is the contract string used to look
    /// this view model up.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG860_2015_CGQDataProgramViewModel")]
    public class JJG860_2015_CGQDataProgramViewModel : DataProgramViewModelBase
    {
        #region Public 属性
        /// <summary>
        /// Holds the view name assigned in the constructor; it is also handed to the Manage*Command
        /// objects when they are built.
        /// </summary>
        private String _View;
        public override String View
        {
            get { return _View; }
        }

        /// <summary>
        /// Set to the localized "new record" text in InitializeCalibrationRecord and to the "edit
        /// record" text in CreateByCalibrationRecord.
        /// </summary>
        private string _Title;

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue<string>(ref _Title, value,"Title");
            }
        }

        /// <summary>
        /// Stays null until InitializeCalibrationRecord or CreateByCalibrationRecord builds it from
        /// _uiVisualizer, CalRecord and View.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;

        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get
            {
                return _ManageUUTInfoCommand;
            }
            set
            {
                SetPropertyValue<ManageUUTInfoCommandTM>(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }

        /// <summary>
        /// Built at the same two points as ManageUUTInfoCommand and from the same three arguments.
        /// </summary>
        private ManageStandardCommandTM _ManageStandardCommand;

        public ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return _ManageStandardCommand;
            }
            set
            {
                SetPropertyValue<ManageStandardCommandTM>(ref _ManageStandardCommand, value, "ManageStandardCommand");
            }
        }

        /// <summary>
        /// Built together with the other Manage*Command objects, once CalRecord has been prepared.
        /// </summary>
        private ManageLabInfoCommandTM _ManageLabInfoCommand;

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return _ManageLabInfoCommand;
            }
            set
            {
                SetPropertyValue<ManageLabInfoCommandTM>(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        /// <summary>
        /// Unlike the other three commands, this one is constructed from the view model itself.
        /// </summary>
        private ManageTestDataCommandTM _ManageTestDataCommand;

        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get
            {
                return _ManageTestDataCommand;
            }
            set
            {
                SetPropertyValue<ManageTestDataCommandTM>(ref _ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }

        /// <summary>
        /// Filled once in the constructor from PressureUnit.GetPressureUnitValues and used for the
        /// range unit dropdown.
        /// </summary>
        private String[] _UUTRangeUnit;

        public String[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set
            {
                SetPropertyValue<String[]>(ref _UUTRangeUnit, value, "UUTRangeUnit");
            }
        }

        /// <summary>
        /// Matched against the record's ServiceCondition by ID, so the bound value is the same
        /// instance the dropdown holds.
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
                SetPropertyValue<List<ServiceConditionType>>(ref _ServiceConditionList, value, "ServiceConditionList");
            }
        }

        /// <summary>
        /// Rebuilt by InitializeAccuracyList, so each rebuild creates new instances and callers
        /// re-match the record's accuracy by FSPercent. CreateByCalibrationRecord may append one
        /// extra entry, and Degrade walks the list in order as the sequence of grades.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;

        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get
            {
                return _AccuracyList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<PressureAccuracy>>(ref _AccuracyList, value, "AccuracyList");
            }
        }

        /// <summary>
        /// When a record's work medium is empty, the first entry is taken as its default.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;

        public ObservableCollection<string> WorkMediumList
        {
            get
            {
                return _WorkMediumList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList");
            }
        }

        /// <summary>
        /// The record's SensorType is rebound to the entry here that has the same TypeID.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;

        public List<PressureSensorType> PressureSensorTypeList
        {
            get
            {
                return _PressureSensorTypeList;
            }
            set
            {
                SetPropertyValue<List<PressureSensorType>>(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }

        /// <summary>
        /// Six fixed resolutions, each a power of ten from 1 down to 0.00001.
        /// </summary>
        private ObservableCollection<Double> _ResolutionList;

        public ObservableCollection<Double> ResolutionList
        {
            get
            {
                return _ResolutionList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<Double>>(ref _ResolutionList, value, "ResolutionList");
            }
        }
        /// <summary>
        /// Its first entry is the default for a record without history; IsLinearSensor is true only
        /// when the selected entry is SensorLinearType.Linear.
        /// </summary>
        private List<SensorLinearType> _SensorLinearTypeList;

        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue<List<SensorLinearType>>(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }
        /// <summary>
        /// Its first entry becomes the default SensorWorkLine for a record without history.
        /// </summary>
        private List<SensorWorkLine> _SensorWorkLineList;

        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue<List<SensorWorkLine>>(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }


        /// <summary>
        /// A new record stores the Name of the first entry. FormLoad keeps a saved name only if it
        /// matches an entry and otherwise leaves it unchanged.
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue<List<ElectricSignalUnit>>(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        /// <summary>
        /// Its first entry's Name is the default, and FormLoad also falls back to it when the
        /// stored power supply unit is empty.
        /// </summary>
        private List<ElectricSignalUnit> _PowerSupplyUnitList;

        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue<List<ElectricSignalUnit>>(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }



        /// <summary>
        /// 是否显示描述不通过项前两次检定区间数据
        /// </summary>
        private Boolean _IsShowNoPassContent;

        /// <summary>
        /// 是否显示描述不通过项前两次检定区间数据
        /// </summary>
        public Boolean IsShowNoPassContent
        {
            // Set to true by CreateByCalibrationRecord when the record already has NoPassContent,
            // and made equal to IsShowNoPassExpander after each passing Calculate.
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue<Boolean>(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }



        /// <summary>
        /// 是否显示描述不通过项
        /// </summary>
        private Boolean _IsShowNoPassExpander;

        /// <summary>
        /// 是否显示描述不通过项
        /// </summary>
        public Boolean IsShowNoPassExpander
        {
            // Calculate sets this flag. InitilizeProfile and NewCalibration clear it, so rebuilt
            // data starts with the expander hidden.
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue<Boolean>(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        /// <summary>
        /// 是否为线性传感器
        /// </summary>
        private Boolean _IsLinearSensor;

        /// <summary>
        /// 是否为线性传感器
        /// </summary>
        public Boolean IsLinearSensor
        {
            // Only SensorLinearTypeSelectionChanged writes this flag, and FormLoad calls that
            // method so the flag is correct on load.
            get { return _IsLinearSensor; }
            set { SetPropertyValue<Boolean>(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }

        /// <summary>
        /// 是否显示第一个循环的数据
        /// </summary>
        private Boolean _IsShowCycle1Data;

        /// <summary>
        /// 是否显示第一个循环的数据
        /// </summary>
        public Boolean IsShowCycle1Data
        {
            // The three cycle flags follow the profile's Cycles. A value of 3 shows all three, 2
            // shows the first two, and any other value shows only the first.
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue<Boolean>(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        /// <summary>
        /// 是否显示第二个循环的数据
        /// </summary>
        private Boolean _IsShowCycle2Data;

        /// <summary>
        /// 是否显示第二个循环的数据
        /// </summary>
        public Boolean IsShowCycle2Data
        {
            // Set to true only when Cycles is 2 or 3, in FormLoad or in InitilizeProfile.
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue<Boolean>(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        /// <summary>
        /// 是否显示数据为第三个循环的数据
        /// </summary>
        private Boolean _IsShowCycle3Data;

        /// <summary>
        /// 是否显示数据为第三个循环的数据
        /// </summary>
        public Boolean IsShowCycle3Data
        {
            // Set to true only when Cycles is exactly 3.
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue<Boolean>(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        /// <summary>
        /// 是否显示外观检测
        /// </summary>
        private Visibility _IsShowApperanceCheck;

        /// <summary>
        /// 是否显示外观检测
        /// </summary>
        public Visibility IsShowApperanceCheck
        {
            // InitialTestItem sets this from the AppearanceCheck item. It is Visible only when
            // that item is marked as in calibration and Collapsed in every other case.
            get { return _IsShowApperanceCheck; }
            set
            {
                SetPropertyValue<Visibility>(ref _IsShowApperanceCheck, value, "IsShowApperanceCheck");
            }
        }

        /// <summary>
        /// 外观检查内容第一部分
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get
            {
                // Fixed text for the first appearance check item, joined with "\r\n" so it shows
                // as three lines.
                return "压力传感器的铭牌应完整、清晰，应具有出厂编号、型号规格、测量范围等信息;"
                    + "\r\n产品名称、准确度等级、制造厂的名称或商标、额定工作电压(或电流)、输出信号、最大过载压力、制造计量器具许可标志及编号"
                    + "\r\n等信息可以根据情况在铭牌上增加，或在附带的技术文件中进行完整说明;差压传感器的高压(十或H) 和低压(一或L)接嘴应有明确的永久性标志。";
            }
        }

        /// <summary>
        /// 外观检查内容第二部分
        /// </summary>
        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                // Fixed text for the second appearance check item; it has no line breaks.
                return "压力传感器的配套零部件应完好无损，外观不应有影响计量性能的锈蚀或损伤。各部件应装配牢固，不应有松动、脱焊或接触不良等现象。";
            }
        }

        /// <summary>
        /// 外观检查内容第三部分
        /// </summary>
        public string ApperanceCheckMsgThirdItem
        {
            get
            {
                // Fixed text for the third appearance check item.
                return "压力传感器的电源输入端和信号输出端应有明确的区别标志，在附带的技术文件中应对各端子连线进行完整说明。";
            }
        }

        /// <summary>
        /// 外观检查内容第四部分
        /// </summary>
        public string ApperanceCheckMsgFourthItem
        {
            // Fixed text for the fourth appearance check item, which matches data.IsPassFourthItem
            // in InitialTestItem.
            get { return "使用中的压力传感器应有上一周期的检定证书，新制造的压力传感器应有出厂合格证书。"; }
        }

        /// <summary>
        /// 是否显示密封性检查
        /// </summary>
        private Visibility _IsShowTightness;

        /// <summary>
        /// 是否显示密封性检查
        /// </summary>
        public Visibility IsShowTightness
        {
            // InitialTestItem sets this from the Tightness item in the same way as the appearance
            // check.
            get { return _IsShowTightness; }
            set
            {
                SetPropertyValue<Visibility>(ref _IsShowTightness, value, "IsShowTightness");
            }
        }

        /// <summary>
        /// 密封性检查说明
        /// </summary>
        public string TightnessMsgItem
        {
            // Fixed text describing the tightness limit, shown next to the tightness result.
            get { return "压力值下降(或上升)不得超过试验压力的1% "; }
        }

        /// <summary>
        /// 是否显示绝缘电阻
        /// </summary>
        private Visibility _IsShowInsulationResistance;

        /// <summary>
        /// 是否显示绝缘电阻
        /// </summary>
        public Visibility IsShowInsulationResistance
        {
            // InitialTestItem sets this from the InsulationResistance item in the same way as the
            // other check items.
            get { return _IsShowInsulationResistance; }
            set
            {
                SetPropertyValue<Visibility>(ref _IsShowInsulationResistance, value, "IsShowInsulationResistance");
            }
        }

        /// <summary>
        /// 绝缘电阻说明
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            // Fixed text describing the insulation resistance limit.
            get { return "绝缘电阻需大于10MΩ"; }
        }

        /// <summary>
        /// 是否显示示值误差项
        /// </summary>
        private Boolean _IsShowReadingError;

        /// <summary>
        /// 是否显示示值误差项
        /// </summary>
        public Boolean IsShowReadingError
        {
            // InitialTestItem always sets this to true, because the base error item is always
            // tested.
            get { return _IsShowReadingError; }
            set
            {
                SetPropertyValue<Boolean>(ref _IsShowReadingError, value, "IsShowReadingError");
            }
        }

        /// <summary>
        /// 是否显示稳定性误差
        /// </summary>
        private Boolean _IsShowStabilityError;

        /// <summary>
        /// 是否显示稳定性误差
        /// </summary>
        public Boolean IsShowStabilityError
        {
            get { return _IsShowStabilityError; }
            set
            {
                SetPropertyValue<Boolean>(ref _IsShowStabilityError, value, "IsShowStabilityError");
            }
        }

        /// <summary>
        /// 是否显示回程误差
        /// </summary>
        private Boolean _IsShowHysteresisError;

        /// <summary>
        /// 是否显示回程误差
        /// </summary>
        public Boolean IsShowHysteresisError
        {
            // Follows the HysteresisError item: true only when that item is in calibration.
            get { return _IsShowHysteresisError; }
            set
            {
                SetPropertyValue<Boolean>(ref _IsShowHysteresisError, value, "IsShowHysteresisError");
            }
        }

        #region 命令

        /// <summary>
        /// Bound to FormLoad, so activating the view runs the load-time rebinding and test-item
        /// setup.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// Re-runs InitialTestItem, because the zero shift and static pressure items depend on the
        /// sensor type.
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Runs RedoInitializeTestData(false), which refreshes the decimal digits that come from
        /// the resolution.
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Re-runs InitialTestItem, because the active calibration items are filtered by service
        /// condition.
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Runs RedoInitializeTestData(true), which rebuilds the test data and set points for the
        /// new range.
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// Resets Range.Unit from the lower bound's SUnit, then recomputes the profile.
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Runs RedoInitializeTestData(false), so the profile is recomputed with the new accuracy.
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// Only updates IsLinearSensor; it does not re-run InitialTestItem.
        /// </summary>
        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        #endregion

        #endregion

        #region constructors

        /// <summary>
        /// Sets up the commands and all dropdown lists. These lists must exist before
        /// InitializeCalibrationRecord or CreateByCalibrationRecord runs, since both read them.
        /// </summary>
        public JJG860_2015_CGQDataProgramViewModel()
        {
            // MEF fills the [Import] field after construction, so null here is only the starting
            // value; the commands that need it are built later.
            _uiVisualizer = null;
            _View = "Cal2UI_PressureDataProgram_JJG860_2015_CGQDataProgramView";
            #region 命令处理
            this.ActivateCommand = new DelegateCommand(FormLoad);
            this.PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            this.ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            this.AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            this.SensorLinearTypeSelectionChangedCommand = new DelegateCommand(SensorLinearTypeSelectionChanged);
            #endregion

            #region 初始化下拉列表选项

            // Options for the range unit dropdown.
            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues();   //压力传感器量程单位下拉列表

            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();    //使用环境类型下拉列表

            // Same order as the resolution dropdown; the default resolution 0.0001 used for a new
            // record is the fifth entry.
            this.ResolutionList = new ObservableCollection<double>() { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };        //压力传感器示值分辨率下拉列表

            this.WorkMediumList = WorkMediumHelper.GetDefaultData();

            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();       //压力计类型集合
            // Builds AccuracyList from the global pressure sensor accuracy settings.
            InitializeAccuracyList();

            this.SensorLinearTypeList = SensorLinearType.GetItems();     //线性类型集合
            this.SensorWorkLineList = SensorWorkLine.GetItems();      //工作点线性集合

            this.OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();  //压力传感器输出信号集合
            // Output signal units and power supply units come from two different
            // ElectricSignalUnit lists.
            this.PowerSupplyUnitList = ElectricSignalUnit.GetUnits();  //压力传感器电源类型集合

            #endregion
        }

        #endregion

        #region IController

        /// <summary>
        /// 数据管理窗口
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;


        /// <summary>
        /// 初始化检定记录
        /// </summary>
        /// <param name="record">检定记录</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Everything after this line reads CalRecord and its UUTConfiguration, so the base
            // call runs first.
            base.InitializeCalibrationRecord(record);

            // The record starts with a fresh PressureSensorInfo. The default block below fills it
            // only when GetLastTimeCalibrationData returns false.
            CalRecord.UUTInfo = new PressureSensorInfo();   //初始化被检表对象

            // 没有历史记录时使用默认值
            if (!GetLastTimeCalibrationData(this.CalRecord.UUTConfiguration.UUTTypeID, this.CalRecord.UUTConfiguration.ID))
            {
                // Default path: no calibration devices, the configuration's current UUT type, a
                // fixed sub type ID, and an empty name and factory number.
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);

                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                // The list checks below guard against null or empty lists. A list that is null or
                // empty leaves its field unset instead of throwing.
                PressureSensorInfo info = CalRecord.UUTInfo as PressureSensorInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Picks the entry whose ID equals the global default service condition;
                    // FirstOrDefault yields null if no entry has that ID.
                    info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    // The first entry of each list acts as the default choice.
                    info.Accuracy = AccuracyList[0];
                }

                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    info.WorkMeidum = WorkMediumList[0];
                }

                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    info.SensorType = PressureSensorTypeList[0];
                }

                if (SensorLinearTypeList != null && SensorLinearTypeList.Count > 0)
                {
                    info.SensorLinearType = SensorLinearTypeList[0];
                }

                if (SensorWorkLineList != null && SensorWorkLineList.Count > 0)
                {
                    info.SensorWorkLine = SensorWorkLineList[0];
                }

                if (OutputSignalUnitList != null && OutputSignalUnitList.Count > 0)
                    info.OutputSignalUnit = OutputSignalUnitList[0].Name;

                if (PowerSupplyUnitList != null && PowerSupplyUnitList.Count > 0)
                    info.PowerSupplyUnit = PowerSupplyUnitList[0].Name;

                // The default resolution is 0.0001, and the default range is 0 to 100 kPa, with
                // both bounds and the range itself set to kPa.
                info.Resolution = 0.0001;

                info.Range.Down.P = 0;
                info.Range.Down.Unit = PressureUnit.kPa;
                info.Range.Up.P = 100;
                info.Range.Up.Unit = PressureUnit.kPa;
                // The range unit always follows the lower bound's unit; RangeUnitSelectionChanged
                // and CreateByCalibrationRecord keep the same rule.
                info.Range.Unit = info.Range.Down.Unit;
            }

            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;

            // Clearing OriginalAccuracy means a new record never starts in the degraded state,
            // which CreateByCalibrationRecord detects from a non-null OriginalAccuracy.
            pInfo.OriginalAccuracy = null;

            // Falls back to PressureRange.Empty if UUTInfo is not a PressureSensorInfo.
            var range = PressureRange.Empty;
            if (pInfo != null)
            {
                range = pInfo.Range;
            }

            CalRecord.TestConfiguration.Profile = new DomainModel.Calibration.Profiles.PressureCalibrationProfile
            {
                Cycles = 3,
                SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber,
                Range = range,
                DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric
            };
            // Set points are divided only when a range exists; for an empty range the profile has
            // no points.
            if (!range.IsEmpty())
                CalRecord.TestConfiguration.Profile.AutoDivideSetPoints();

            CalRecord.AsFoundData = new JJG860_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy)
            {
                DataType = TestDataType.AsFound
            };

            // Re-resolves the sub type through UUTTypeHelper from its own ID, or from the fixed ID
            // when none is set, so the record holds the helper's instance.
            if (CalRecord.UUTInfo.SubUUTType == null)
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
            else
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(CalRecord.UUTInfo.SubUUTType.UUTTypeID);


            // The norm list is rebuilt from the configuration's norms in their order, and the
            // first norm's code and name become the record's norm.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm sIndustryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(sIndustryNorm);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            var psi = CalRecord.UUTInfo as PressureSensorInfo;
            // AccuracyList is rebuilt here, so the stored accuracy is rebound by FSPercent. For
            // example, a stored 0.5 binds to the 0.5 entry, while a value not in the list becomes
            // null and then takes the first entry.
            InitializeAccuracyList();
            if (string.IsNullOrEmpty(psi.WorkMeidum))
                psi.WorkMeidum = WorkMediumList[0];
            if (psi.Accuracy != null)
            {
                psi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList.Where(t => t.FSPercent == psi.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (psi.Accuracy == null)
            {
                psi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : psi.Accuracy;

            }

            // The service condition is always reset to the global default here, whether or not
            // history supplied one.
            psi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // When the plugin flag is off, the record number comes from the serial number store
            // for this UUT type and name, and stays empty if no serial number comes back. When the
            // flag is on, the plugin helper supplies it.
            if (!UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
            {
                this.SerialNumber = SerialNumberDAO.GetUUTRecordNo(this.CalRecord.UUTConfiguration.CurrentUUTType.ClassID,
                  this.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, this.CalRecord.UUTInfo.UUTName, true);
                if (this.SerialNumber != null)
                    this.CalRecord.CalibrationInfo.RecordNo = this.SerialNumber.CurrentSerialNumberString;
                else
                    this.CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                this.CalRecord.CalibrationInfo.RecordNo
                     = UserPlugin.UserPluginHelper.GetRecordNo(this.CalRecord.UUTConfiguration.CurrentUUTType);
            }

            // A new record starts with no certificate number and today's calibration date.
            this.CalRecord.CalibrationInfo.CertificateNo = "";
            this.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            // Must run before the due date is computed, because that computation reads
            // CalIntervalValue.Value and the interval type object.
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            this.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(this.CalRecord.CalibrationInfo.CalibrationDate,
                this.CalRecord.CalibrationInfo.CalIntervalValue.Value, this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

            // Verification date, auditor, audit status and upload fields are cleared, so the
            // record starts unaudited and not uploaded.
            this.CalRecord.CalibrationInfo.VerificationDate = null;
            this.CalRecord.CalibrationInfo.ReceivedDate = this.CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(this.CalRecord.CalibrationInfo);

            this.CalRecord.CalibrationInfo.WordsOfCertificate
                = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PressureSensor.WordsOfCertificate;

            this.CalRecord.CalibrationInfo.Verifier = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.FullName;
            this.CalRecord.CalibrationInfo.Auditor = null;
            this.CalRecord.CalibrationInfo.AuditStatus = null;
            this.CalRecord.CalibrationInfo.UploadStatus = null;
            this.CalRecord.CalibrationInfo.UploadDate = null;
            // The laboratory is the default one for the logged-in verifier's user ID.
            this.CalRecord.CalibrationInfo.LabInfo
                = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // Copies the configuration's calibration items into the record. When this collection
            // is non-null, InitialTestItem reads it instead of the configuration.
            this.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(
                                                        CalRecord.UUTConfiguration.CalibrationItemList);

            // In calibration mode the business type is Calibration; otherwise it is Verification.
            this.CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            // true makes InitializeData rebuild the profile, create a new data object, clear
            // static pressure and zero shift data, build the set points and set the test items.
            this.CalRecord.AsFoundData = InitializeData(this.CalRecord.AsFoundData, true);

            // The commands are built last, so they receive the fully prepared CalRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            Title
                = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRESSURESENSORCALRECORD");
        }

        /// <summary>
        /// 显示检定记录
        /// </summary>
        /// <param name="record">检定记录</param>
        public override void CreateByCalibrationRecord( CalibrationRecord record)
        {
            // IsNew false changes two behaviors: InitialTestItem keeps stored Pass/UnPass results,
            // and RedoInitializeTestData does nothing.
            this.IsNew = false;

            this.Title
                = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSURESENSORCALRECORD");

            this.CalRecord = record;

            // A record without a test configuration gets one that lists only this record, uses its
            // UUT configuration and type, and starts with a base profile.
            if (CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>(new[] { CalRecord });
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // Records saved with an unknown business type are treated as Verification.
            if (this.CalRecord.CalibrationInfo.BusinessType == DomainModel.TestConfiguration.BusinessType.Unknow)
                this.CalRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Verification;

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureSensorInfo pInfo = CalRecord.UUTInfo as PressureSensorInfo;

            // If the saved accuracy is not among the global grades, an extra entry is appended so
            // the dropdown can still show it. For example, with global grades 0.1, 0.2 and 0.5, a
            // saved 0.25 becomes a fourth entry.
            if (!GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.Contains(pInfo.Accuracy.FSPercent))
            {
                PressureAccuracy gradeShowInList = new PressureAccuracy();
                gradeShowInList.FSPercent = pInfo.Accuracy.FSPercent;
                gradeShowInList.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(gradeShowInList);
            }
            // The unit objects are rebuilt from the saved unit strings (SUnit), and the range unit
            // follows the lower bound.
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

            // Rebinds the accuracy to the first list entry with the same FSPercent; the step at
            // 758 ensures such an entry exists.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pInfo.Accuracy = AccuracyList[i];
                    break;
                }
            }

            // Rebinds the service condition to the list entry with the same ID; if no entry
            // matches, the saved object is kept.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // An Unknown service condition is replaced with the entry matching the global default
            // ID.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];
            // A non-null OriginalAccuracy means the record was saved after a degrade, so the
            // cancel-degrade action is offered.
            if (pInfo.OriginalAccuracy!=null)
            {
                IsShowCancelDegrade = true;
            }
            // Rebinds the sensor type to the list entry with the same TypeID, first match only.
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (pInfo.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    pInfo.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            // Both data sets are pointed at the record's UUTInfo, and the record is marked as
            // already calculated since it holds stored results.
            if (this.CalRecord.AsFoundData != null )
            {
              this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;//解析传入数据后设置为已经计算过
            } 
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;//解析传入数据后设置为已经计算过
            }
            // Saved non-pass text makes the non-pass content section visible from the start.
            if (!string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;
            // The commands are rebuilt so they hold the record passed in here, not a previous one.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(
                 this._uiVisualizer, this.CalRecord, View);

            ManageLabInfoCommand = new ManageLabInfoCommandTM(
                 this._uiVisualizer, this.CalRecord, View);

            ManageStandardCommand = new ManageStandardCommandTM(
           this._uiVisualizer, this.CalRecord, View);

            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// 窗口初始化
        /// </summary>
        public override void FormLoad()
        {
            // Runs on view activation, after one of the two initialize methods has set up
            // CalRecord.
            PressureSensorInfo info = CalRecord.UUTInfo as PressureSensorInfo;

            if (this.CalRecord.AsFoundData != null)
            {
                // Both data sets get the global accuracy grades, and the HasValue flags record
                // which of them exist.
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (this.CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;




            if (info != null)
            {
                // Each lookup needs a match in its list. FirstOrDefault().Name throws when the
                // power supply list has no match. An unmatched output signal name is kept as it is.
                info.ServiceCondition = ServiceConditionList.Where(t => t.ID == info.ServiceCondition.ID).FirstOrDefault();
                info.Accuracy = AccuracyList.Where(t => t.FSPercent == info.Accuracy.FSPercent).FirstOrDefault();
                info.SensorType = PressureSensorTypeList.Where(t => t.TypeID == info.SensorType.TypeID).FirstOrDefault();
                if (string.IsNullOrEmpty(info.PowerSupplyUnit))
                    info.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                var outputUnit = OutputSignalUnitList.Where(t => t.Name == info.OutputSignalUnit).FirstOrDefault();
                if (outputUnit != null)
                    info.OutputSignalUnit = outputUnit.Name;
            }
            // The base load runs after the UUT fields are rebound to list instances.
            base.FormLoad();

            // InitialTestItem returns at once for null data, so a record with no as-left data
            // passes through safely.
            InitialTestItem(CalRecord.AsFoundData);

            InitialTestItem(CalRecord.AsLeftData);
            // The cycle flags follow the Cycles of the TestData profile, using the same 3, 2,
            // otherwise mapping as InitilizeProfile.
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
            // Called directly so IsLinearSensor matches the loaded sensor linear type.
            SensorLinearTypeSelectionChanged();
        }

        #endregion

        #region 数据处理
        /// <summary>
        /// 判断前数据检查
        /// </summary>
        /// <param name="isShowMessage"></param>
        public override bool Calculate(bool isShowMessage)
        {
            // The extra flags are updated only when the base calculation returns true; otherwise
            // they keep their previous values.
            var isDataAllPass = base.Calculate(isShowMessage);
            if (isDataAllPass)
            {
                // The expander shows when non-pass text already exists or the non-pass content is
                // being edited.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)
                    || IsEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;

                // As-left data takes precedence; as-found data is judged only when there is no
                // as-left data.
                JJG860_2015_TestData data;
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as JJG860_2015_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as JJG860_2015_TestData;
                }
                // The degrade action is offered when the chosen data's calculated results do not
                // pass.
                IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return isDataAllPass;
        }
        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // Saves the current accuracy so it can be restored later, then steps down through
            // AccuracyList until the data passes.
            PressureSensorInfo info = CalRecord.UUTInfo as PressureSensorInfo;
            //记录原准确度信息
            info.OriginalAccuracy = info.Accuracy;
            // Each pass moves the accuracy one entry later when it equals entry i, then
            // recalculates. For example, with list 0.1, 0.2, 0.5 and accuracy 0.1: i=0 moves to
            // 0.2, and i=1 moves to 0.5 if 0.2 still fails. The last entry is never moved past.
            for (int i = 0; i < AccuracyList.Count-1; i++)
            {
                if (info.Accuracy== AccuracyList[i])
                {
                    info.Accuracy = AccuracyList[i+1];
                }
                this.Calculate(false); 
                // Calculate sets IsShowDegrade, so false here means the data passes at the current
                // grade.
                if (!IsShowDegrade)
                {

                    IsShowCancelDegrade = true;
                    // The user confirms the new grade. Any answer other than Yes restores the
                    // original accuracy without saving; Yes keeps the lower grade and hides the
                    // degrade action.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                      string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), info.Accuracy)) != MessageBoxResult.Yes)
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
            // Reached when no grade in the list made the data pass; the original accuracy is then
            // restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }
        /// <summary>
        /// 恢复被检表准确度
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the accuracy before the base cancel runs, so the base works on the restored
            // grade.
            CancelDegradeNotSave();

            base.CancelDegrade();
        }
        /// <summary>
        /// Moves OriginalAccuracy back into Accuracy and clears it, then recalculates without
        /// showing messages. If no degrade happened, OriginalAccuracy is null and so Accuracy
        /// becomes null.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureSensorInfo info = CalRecord.UUTInfo as PressureSensorInfo;
            info.Accuracy= info.OriginalAccuracy;
            info.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            this.Calculate(false);
        }


        /// <summary>
        /// 重新生成个性化检定项目
        /// </summary>
        public override void NewCalibration()
        {
            // After the base reset, the expander is hidden and the record takes the current global
            // calibration mode.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            this.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// 重模拟检定数据
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Returns without changes when there is no test data, no UUT info, or when the profile
            // helper does not report IsOK.
            if (this.CalRecord.TestData == null)
                return;
            // Works on a clone, so the current profile stays intact if the helper fails.
            CalibrationProfileBase profile = this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            if (this.CalRecord.UUTInfo == null)
                return;
            var uut = this.CalRecord.UUTInfo.ConvertToUUT();

            var helper = new Business.Helper.UUTCalProfileHelper(uut, profile, true);
            if (!helper.IsOK)
                return;
            profile = helper.Profile;

            // Marks the record as not calculated, because the rebuilt set points hold no results
            // yet.
            CalRecord.CalibrationInfo.IsCalculation = false;//点击模拟检定数据时，是否已经经过计算状态置为未计算，表示有数据没有计算

            // Both data sets receive the same profile object, and InitilizeProfile rebuilds each
            // one's set-point results, discarding the previous readings.
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = profile;
                this.InitilizeProfile(CalRecord.AsLeftData);
            }

            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                this.InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 准确度等级集合
        /// </summary>
        private void InitializeAccuracyList()
        {
            // Always creates a new collection with new PressureAccuracy objects, one per global
            // grade and in global order, each typed as a verification level.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            var accuracys = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracys.Length; i++)
            {
                PressureAccuracy pressureAccuracy = new PressureAccuracy();
                pressureAccuracy.FSPercent = accuracys[i];
                pressureAccuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pressureAccuracy);
            }
        }

        /// <summary>
        /// Recomputes the configuration profile first, even when data is null, in which case null
        /// is returned. With initialAllInfo false, the existing data keeps its set-point results
        /// and only its digits, grades and result are refreshed.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, Boolean initialAllInfo)
        {
            PressureSensorInfo info = CalRecord.UUTInfo as PressureSensorInfo;

            //初始化检测点
            this.CalRecord.TestConfiguration.Profile
                = this.InitializeProfile(info);

            if (data != null)
            {
                // The data type is read before any replacement so the new object keeps it; for
                // example, an AsFound object stays AsFound.
                TestDataType type = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJG860_2015_TestData(this.CalRecord.UUTInfo,
                        this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);
                }
                data.DataType = type;
                data.UUTDecimalDigits = info.Resolution.GetDataDigits();
                // Reference values use one more decimal digit than the UUT; for example, 3 UUT
                // digits give 4 reference digits.
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                // A full reinitialization clears static pressure and zero shift data, rebuilds the
                // set points from the new profile and re-derives the test items.
                if (initialAllInfo)
                {
                    (data as JJG860_2015_TestData).ClearStaticPressureData();
                    (data as JJG860_2015_TestData).ClearZeroShift();
                    this.InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// Always creates new data of the given type on the freshly computed profile, with set
        /// points and test items built.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureSensorInfo info = CalRecord.UUTInfo as PressureSensorInfo;
            //初始化检测点
            this.CalRecord.TestConfiguration.Profile
               = this.InitializeProfile(info);

            TestDataBase data = new JJG860_2015_TestData(this.CalRecord.UUTInfo,
                this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy);

            data.DataType = dataType;
            data.UUTDecimalDigits = info.Resolution.GetDataDigits();
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // The data's profile is set explicitly, so InitilizeProfile builds its points from the
            // configuration profile just computed.
            data.Profile = this.CalRecord.TestConfiguration.Profile;
            this.InitilizeProfile(data);
            InitialTestItem(data);
            return data;
        }

        /// <summary>
        /// Decides each test item's status from the calibration items for the record's current
        /// service condition, and sets the matching visibility flags. The per-item rule is the same
        /// throughout: an item marked in calibration is shown, and its status is reset for a new
        /// record or when the stored status is neither Pass nor UnPass.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            PressureSensorInfo dialInfo = this.CalRecord.UUTInfo as PressureSensorInfo;
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            // With no item config on the record, the configuration's items for this service
            // condition are stored on the record as a binary serialize and deserialize copy, so
            // later edits do not touch the configuration's objects.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                calItems = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(
                    null, SerializerFactory.BinarySerialize(calItems));
            }
            else
                calItems = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            // data is read without a null check below, so the method assumes testdata is a
            // JJG860_2015_TestData.
            JJG860_2015_TestData data = testdata as JJG860_2015_TestData;

            #region 判断外观检查是否检定
            CalibrationItem item = null;

            item = calItems.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowApperanceCheck = Visibility.Visible;
                // A new record, or one without a stored Pass/UnPass, has all four appearance
                // sub-items preset to Pass.
                if (IsNew || (data.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass
                        && data.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                    data.IsPassFourthItem = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowApperanceCheck = Visibility.Collapsed;
                // Reached when item is null as well as when it is not "in calibration". A missing
                // AppearanceCheck item is treated as not calibrated.
                data.TestItemOfAppearanceCheck = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 判断密封性检查是否检定
            item = calItems.Where(t => t.Code == "Tightness").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                // An active tightness item presets both the item and its sub-result to Pass, under
                // the same IsNew or unset condition.
                IsShowTightness = Visibility.Visible;
                if (IsNew || (data.TestItemOfLeakproofness != CalibrationRecordTestItemStatus.Pass
                      && data.TestItemOfLeakproofness != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.IsPassLeakproofnessItem = CalibrationRecordTestItemStatus.Pass;
                    data.TestItemOfLeakproofness = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else 
            {
                IsShowTightness = Visibility.Collapsed;
                data.TestItemOfLeakproofness = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 判断绝缘电阻测试

            item = calItems.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                // An active insulation resistance item is preset to Pass in the same way as
                // tightness.
                IsShowInsulationResistance = Visibility.Visible;
                if (IsNew || (data.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass
                     && data.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                    data.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowInsulationResistance = Visibility.Collapsed;
                data.TestItemOfInsulationResistance = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }

            #endregion

            #region 绝压零点偏移
            // Sensor type A never gets the zero shift item; for other types the ZeroShift item
            // decides, and an active item is set to in calibration instead of Pass.
            if (dialInfo.SensorType == PressureSensorType.A)
            {
                data.TestItemOfZeroShift = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                item = calItems.Where(t => t.Code == "ZeroShift").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {

                    if (IsNew || (data.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Pass
                     && data.TestItemOfZeroShift != CalibrationRecordTestItemStatus.UnPass))
                    {
                        data.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    data.TestItemOfZeroShift = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
            #endregion

            #region 差压静压影响
            // Only sensor type D gets the static pressure item.
            if (dialInfo.SensorType != PressureSensorType.D)
            {
                data.TestItemOfStaticPressureInfluence = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                item = calItems.Where(t => t.Code == "StaticPressure").FirstOrDefault();

                // This item counts as active when SelectedStatus equals
                // CalibrationItemConfig.JoinCalibration, not by comparing StatusID as the other
                // items do.
                if (item != null && item.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                {
                    if (IsNew || (data.TestItemOfStaticPressureInfluence != CalibrationRecordTestItemStatus.Pass
                      && data.TestItemOfStaticPressureInfluence != CalibrationRecordTestItemStatus.UnPass))
                    {
                        data.TestItemOfStaticPressureInfluence = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    data.TestItemOfStaticPressureInfluence = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
            #endregion

            #region 示值误差

            // The base error item is always in calibration, whatever the configuration says.
            data.TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
            IsShowReadingError = true;
            #endregion

            #region 回程误差
            // An active hysteresis item is also shown, through IsShowHysteresisError.
            item = calItems.Where(t => t.Code == "HysteresisError").FirstOrDefault();

            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowHysteresisError = true;
                if (IsNew || (data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass
                     && data.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowHysteresisError = false;
                data.TestItemOfHysteresisError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 重复性误差

            // Repeatability follows the same rule but has no visibility flag of its own.
            item = calItems.Where(t => t.Code == "RepeatabilityError").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (IsNew || (data.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass
                    && data.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                data.TestItemOfRepeatabilityError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 线性(滞度)误差 非定点的线性不能计算线性改为不检定 ，理论上非定点的线性不用计算  
            // NonFixedPointNonlinear sensors skip linearity, and only these sensors can have the
            // curve conformity item below.
            if (dialInfo.SensorLinearType == SensorLinearType.NonFixedPointNonlinear)
            {
                data.TestItemOfLinearityError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                item = calItems.Where(t => t.Code == "Linearity").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {

                    if (IsNew || (data.TestItemOfLinearityError != CalibrationRecordTestItemStatus.Pass
                     && data.TestItemOfLinearityError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        data.TestItemOfLinearityError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    data.TestItemOfLinearityError = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
            #endregion

            #region 周期稳定性误差
            // Cycle stability follows the Stability item under the same rule; IsShowStabilityError
            // is not touched here.
            item = calItems.Where(t => t.Code == "Stability").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {

                if (IsNew || (data.TestItemOfCycleStability != CalibrationRecordTestItemStatus.Pass
                     && data.TestItemOfCycleStability != CalibrationRecordTestItemStatus.UnPass))
                {
                    data.TestItemOfCycleStability = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                data.TestItemOfCycleStability = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion

            #region 曲线符合性
            if (dialInfo.SensorLinearType == SensorLinearType.NonFixedPointNonlinear)
            {
                item = calItems.Where(t => t.Code == "CurveConformity").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // Unlike the other items, this reset does not check IsNew, so a stored Pass or
                    // UnPass is kept even on a new record.
                    if (data.TestItemOfCurveConformity != CalibrationRecordTestItemStatus.Pass
                         && data.TestItemOfCurveConformity != CalibrationRecordTestItemStatus.UnPass)
                    {
                        data.TestItemOfCurveConformity = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    data.TestItemOfCurveConformity = item != null ? CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
            else
            {
                data.TestItemOfCurveConformity = CalibrationRecordTestItemStatus.NotCalibration;
            }
            #endregion
        }

        /// <summary>
        /// 初始化检定剖面
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(PressureSensorInfo pInfo)
        {
            // When the record already has a pressure profile, that same object is updated in place
            // and returned, and the default of 3 cycles does not apply.
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            profile.Cycles = 3;//默认进行三个循环
                               //判断检定记录中是否已经存在检定剖面
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureCalibrationProfile)
            {
                // Only the range and points change here; the existing cycles, set point count and
                // division method are kept.
                profile = CalRecord.TestData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                //建立新的检定剖面
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                // A new profile picks the set point count by accuracy: FSPercent 0.1 or above uses
                // the ZeroPointOne setting, and below it, for example 0.05, uses the
                // ZeroPointZeroFive setting.
                if (pInfo.Accuracy.FSPercent >= 0.1)
                    profile.SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber;
                else
                    profile.SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointZeroFiveAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }

            return profile;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="data"></param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Builds one result per profile point, each holding one entry per cycle. For example,
            // 5 points and 3 cycles give 5 results with 3 entries each, 15 in total. Sequence and
            // cycle numbers start at 1.
            JJG860_2015_TestData testData = data as JJG860_2015_TestData;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.SetPointResult = new ObservableCollection<PressureSensorSetPointFinalResult>();
            for (Int32 i = 0; i < data.Profile.Points.Count; i++)
            {
                var pressureSetPointResult = new PressureSensorSetPointFinalResult(data);
                //每一个点都是由多次循环检定组成
                for (Int32 j = 0; j < data.Profile.Cycles; j++)
                {
                    var setPointData = new RoundTripPressureSensorSetPointData
                    {
                        TestData = data,
                        CycleIndex = j + 1,
                        SequenceNumber = i + 1,
                        SetPoint = data.Profile.Points[i].SetPoint,
                        CalibrationPoint = data.Profile.Points[i]
                    };
                    pressureSetPointResult.SetPointDataList.Add(setPointData);
                }
                pressureSetPointResult.SequenceNumber = i + 1;
                pressureSetPointResult.SetPoint = data.Profile.Points[i].SetPoint;
                pressureSetPointResult.CalibrationPoint = data.Profile.Points[i];
                // The binding set point is the set point rounded to the reference digits, so
                // 12.34567 with 4 digits binds as 12.3457.
                pressureSetPointResult.CalibrationPoint.BindingSetPoint
                    = data.Profile.Points[i].SetPoint.Round(data.ReferenceDecimalDigits);
                testData.SetPointResult.Add(pressureSetPointResult);
            }
            // Numbers the results in collection order after all points are added.
            SequencingService.SetCollectionSequence(testData.SetPointResult);
            // The configuration profile is made to follow this data's profile, and the cycle flags
            // are set from it.
            CalRecord.TestConfiguration.Profile = testData.Profile;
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
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 重新计算记录数据
        /// </summary>
        /// <param name="initialAllInfo"></param>
        private void RedoInitializeTestData(Boolean initialAllInfo)
        {
            // Only new records are rebuilt; on an existing record the selection-change handlers
            // leave the stored data as it is.
            if (IsNew)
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

        /// <summary>
        /// 检查检定记录基本信息
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // base.ValidBaseInfo overwrites the initial true. Each later check that fails sets
            // false and appends "label + not-empty text + ！\r\n", so every failing field is
            // listed.
            Boolean result = true;
            result = base.ValidBaseInfo(ref errorMessage);

            PressureGaugeInfo gInfo = CalRecord.UUTInfo as PressureGaugeInfo;

            if (string.IsNullOrEmpty(gInfo.UUTName))
            {
                result = false;
                errorMessage
                    += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (gInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage
                    += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (!gInfo.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage
                    += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // && binds tighter than ||, so the range fails on a NaN bound, a missing unit, or when
            // either bound is positive and the lower is not below the upper. For example, 0–0 and
            // 0–100 pass, while 100–50 and 50–50 fail.
            if (double.IsNaN(gInfo.Range.Down.P)
                || double.IsNaN(gInfo.Range.Up.P)
                || gInfo.Range.Down.Unit == null
                || (gInfo.Range.Down.P > 0 || gInfo.Range.Up.P > 0)//当量程没有0值时允许没有输入量程范围
                && gInfo.Range.Down.P >= gInfo.Range.Up.P)
            {
                result = false;
                errorMessage
                    += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // Resolution must be a positive number; NaN, 0 and negative values are rejected.
            if (double.IsNaN(gInfo.Resolution) || gInfo.Resolution <= 0)
            {
                result = false;
                errorMessage
                    += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            if (gInfo.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage
                    += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            return result;
        }

        /// <summary>
        /// 绑定压力传感器逐点数据
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        /// <summary>
        /// 传感器类型下拉列表值改变时事件处理
        /// </summary>
        void PressureSensorTypeSelectionChanged()
        {
            // Both data sets are re-evaluated because the zero shift and static pressure items
            // depend on the sensor type.
            InitialTestItem(this.CalRecord.AsFoundData);

            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 示值分辨率下拉列表值改变时事件处理
        /// </summary>
        void ResolutionSelectionChanged()
        {
            PressureSensorInfo info = CalRecord.UUTInfo as PressureSensorInfo;

            // Returns without changes when UUTInfo is not a PressureSensorInfo.
            if (info == null)
                return;
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 使用环境类型下拉列表值改变时事件处理
        /// </summary>
        void ServiceConditionSelectionChanged()
        {
            // The calibration items are filtered by service condition, so both data sets are
            // re-evaluated.
            InitialTestItem(this.CalRecord.AsFoundData);
            InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 压力传感器量程文本值改变时事件处理
        /// </summary>
        void RangeTextChanged()
        {
            // true rebuilds the data objects so the set points match the new range.
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 压力传感器量程单位下拉列表值改变时事件处理
        /// </summary>
        void RangeUnitSelectionChanged()
        {
            PressureSensorInfo info = CalRecord.UUTInfo as PressureSensorInfo;
            // Keeps the rule that the range unit follows the lower bound, before recomputing the
            // profile.
            info.Range.Unit = Unit.GetUnit(info.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 准确度等级改变时事件处理
        /// </summary>
        void AccuracySelectionChanged()
        {
            // Recomputes the configuration profile; the data objects keep their existing set-point
            // results.
            RedoInitializeTestData(false);
        }
        /// <summary>
        /// 传感器线性下拉列表值改变时事件处理
        /// </summary>
        void SensorLinearTypeSelectionChanged()
        {
            // Linearity and curve conformity items are not updated here; they change the next time
            // InitialTestItem runs.
            PressureSensorInfo info = CalRecord.UUTInfo as PressureSensorInfo;

            if (info.SensorLinearType == SensorLinearType.Linear)
            {
                IsLinearSensor = true;
            }
            else
            {
                IsLinearSensor = false;
            }
        }
        #endregion
    }
}
