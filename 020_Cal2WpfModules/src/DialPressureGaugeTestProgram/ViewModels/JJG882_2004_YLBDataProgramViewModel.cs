/*
 * Backs the edit screen for one pressure transmitter calibration record whose test data are
 * JJG882_2004_TestData. It fills the choice lists, seeds a new record or re-binds a stored one,
 * and rebuilds set-point readings when the unit's details change. A record enters through
 * InitializeCalibrationRecord when new or CreateByCalibrationRecord when stored, and FormLoad then
 * points the unit's selected options at the instances the lists hold and decides which check
 * sections show. The shared state is base.CalRecord, whose UUTInfo is cast to
 * PressureTransmitterInfo and whose As Found and As Left data are cast to JJG882_2004_TestData
 * throughout. UI handlers rebuild data through RedoInitializeTestData, which acts only while IsNew
 * is true.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using Visibility = System.Windows.Visibility;
using TestConfiguration = Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// MEF exports this view model under the given key. NonShared gives every import its own
    /// instance, so the per-record fields below are never shared between two open records.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2DataProgram_JJG882_2004_YLBDataProgramViewModel")]
    public class JJG882_2004_YLBDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// MEF fills this field after the constructor has run, so the null the constructor assigns
        /// does not stop the injection. The value is handed to the three Manage*CommandTM helpers
        /// when a record is set.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        /// <summary>
        /// View name returned by View and passed to the command helpers. It is assigned once, in
        /// the constructor.
        /// </summary>
        private string _View;
        private string _Title;
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        private string[] _UUTRangeUnit;
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Built from the global accuracy grades by InitializeAccuracyList, which makes new
        /// instances on each call. CreateByCalibrationRecord can append a stored grade that the
        /// global list lacks. Degrade walks this list in its stored order.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        private ObservableCollection<string> _WorkMediumList;
        private ObservableCollection<TestItem> _CalibrationItemList;
        private List<PressureSensorType> _PressureSensorTypeList;
        private ObservableCollection<UUTType> _TransmitterTypeList;
        private List<SignalType> _SignalTypeList;
        private List<ElectricSignalUnit> _ElectricSingalUnitList;
        /// <summary>
        /// Holds the Name of each ElectricSingalUnitList entry in the same order, so index 0 here
        /// names entry 0 there. A new record takes its output unit from index 0.
        /// </summary>
        private List<string> _ElectricSingalUnitStrList;
        private List<TransferFunction> _TransferFunctionList;
        private ObservableCollection<HART> _HARTProcessItemList;
        private HART _HARTProcessItem;
        /// <summary>
        /// Starts true. SignalTypeSelectionChanged, TransmitterTypeSelectionChanged and
        /// HARTProcessItemSelectionChanged reset it from the chosen signal type, transmitter type
        /// or HART item.
        /// </summary>
        private bool _IsElectricSingal = true;
        /// <summary>
        /// Starts true. Only TransmitterTypeSelectionChanged changes it, and it sets true only in
        /// the branch for the first transmitter type ID it tests.
        /// </summary>
        private bool _IsCommonTransmitter = true;
        /// <summary>
        /// Six resolution choices, each a tenth of the one before: 1, 0.1, 0.01, 0.001, 0.0001 and
        /// 0.00001.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        private List<StaticPressureType> _StaticPressureTypeList;
        /// <summary>
        /// Failure-note visibility. Calculate sets both flags together. CreateByCalibrationRecord
        /// opens the content when a note is saved. InitilizeProfile closes the expander whenever
        /// readings are rebuilt.
        /// </summary>
        private bool _IsShowNoPassContent;
        private bool _IsShowNoPassExpander;
        private bool _IsHARTDevice;
        private bool _IsShowAsFoundUpperRangeValue;
        private bool _IsShowAsLeftUpperRangeValue;
        /// <summary>
        /// Visibility of the four check sections. InitialTestItem sets each one from whether the
        /// matching item is present and set to InCalibration.
        /// </summary>
        private Visibility _IsShowApperanceCheck;
        private Visibility _IsShowTightness;
        private Visibility _IsShowInsulationResistance;
        private Visibility _IsShowInsulationStrength;
        /// <summary>
        /// InitialTestItem always sets IsShowReadingError true. IsShowHysteresisError follows the
        /// HysteresisError item in the configuration.
        /// </summary>
        private bool _IsShowReadingError;
        private bool _IsShowHysteresisError;
        /// <summary>
        /// Shown only for sensor type D with the StaticPressure item set to InCalibration, as
        /// InitialTestItem decides.
        /// </summary>
        private Visibility _IsShowStaticPressure;
        /// <summary>
        /// Template for static pressure data. InitilizeProfile gives each rebuilt data set a new
        /// StaticPressureSetPointData with this change type. The constructor sets it to
        /// LowerValueChange.
        /// </summary>
        private StaticPressureSetPointData TempStaticPressureData;
        /// <summary>
        /// Static pressure that InitilizeProfile assigns to each rebuilt data set. The constructor
        /// sets it to 1 MPa.
        /// </summary>
        private Pressure TempStaticPressure;

        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// Caption of the screen. The two record entry methods set it to a localized new-record or
        /// edit-record string.
        /// </summary>
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                base.SetPropertyValue(ref _Title, value, "Title");
            }
        }

        /// <summary>
        /// These four command helpers are created anew by both record entry methods, only after
        /// CalRecord holds its final unit info and data.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get
            {
                return _ManageUUTInfoCommand;
            }
            set
            {
                base.SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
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
                base.SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand");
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
                base.SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand");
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
                base.SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }

        public string[] UUTRangeUnit
        {
            get
            {
                return _UUTRangeUnit;
            }
            set
            {
                base.SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit");
            }
        }

        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { base.SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { base.SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { base.SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        public ObservableCollection<TestItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { base.SetPropertyValue(ref _CalibrationItemList, value, "CalibrationItemList"); }
        }
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { base.SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }
        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get { return _TransmitterTypeList; }
            set { base.SetPropertyValue(ref _TransmitterTypeList, value, "TransmitterTypeList"); }
        }
        public List<SignalType> SignalTypeList
        {
            get { return _SignalTypeList; }
            set { base.SetPropertyValue(ref _SignalTypeList, value, "SignalTypeList"); }
        }
        public List<ElectricSignalUnit> ElectricSingalUnitList
        {
            get { return _ElectricSingalUnitList; }
            set { base.SetPropertyValue(ref _ElectricSingalUnitList, value, "ElectricSingalUnitList"); }
        }
        public List<string> ElectricSingalUnitStrList
        {
            get { return _ElectricSingalUnitStrList; }
            set { base.SetPropertyValue(ref _ElectricSingalUnitStrList, value, "ElectricSingalUnitStrList"); }
        }

        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { base.SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }
        public ObservableCollection<HART> HARTProcessItemList
        {
            get { return _HARTProcessItemList; }
            set { base.SetPropertyValue(ref _HARTProcessItemList, value, "HARTProcessItemList"); }
        }
        /// <summary>
        /// Selected HART process variable, which defaults to the first list entry.
        /// CreateByCalibrationRecord reads it back from stored data.
        /// HARTProcessItemSelectionChanged copies it into the data after a rebuild.
        /// </summary>
        public HART HARTProcessItem
        {
            get { return _HARTProcessItem; }
            set { base.SetPropertyValue(ref _HARTProcessItem, value, "HARTProcessItem"); }
        }

        public bool IsElectricSingal
        {
            get { return _IsElectricSingal; }
            set { base.SetPropertyValue(ref _IsElectricSingal, value, "IsElectricSingal"); }
        }

        public bool IsCommonTransmitter
        {
            get { return _IsCommonTransmitter; }
            set { base.SetPropertyValue(ref _IsCommonTransmitter, value, "IsCommonTransmitter"); }
        }

        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set
            {
                base.SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        public List<StaticPressureType> StaticPressureTypeList
        {
            get { return _StaticPressureTypeList; }
            set
            {
                base.SetPropertyValue(ref _StaticPressureTypeList, value, "StaticPressureTypeList");
            }
        }

        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { base.SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { base.SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        public bool IsHARTDevice
        {
            get { return _IsHARTDevice; }
            set { base.SetPropertyValue(ref _IsHARTDevice, value, "IsHARTDevice"); }
        }
        /// <summary>
        /// True when the As Found static pressure change type is RangeValueChange. FormLoad and
        /// AsFoundStaticPressureTypeSelectedChanged set it.
        /// </summary>
        public bool IsShowAsFoundUpperRangeValue
        {
            get { return _IsShowAsFoundUpperRangeValue; }
            set { base.SetPropertyValue(ref _IsShowAsFoundUpperRangeValue, value, "IsShowAsFoundUpperRangeValue"); }
        }
        /// <summary>
        /// True when the As Left static pressure change type is RangeValueChange. FormLoad and
        /// AsLeftStaticPressureTypeSelectedChanged set it.
        /// </summary>
        public bool IsShowAsLeftUpperRangeValue
        {
            get { return _IsShowAsLeftUpperRangeValue; }
            set { base.SetPropertyValue(ref _IsShowAsLeftUpperRangeValue, value, "IsShowAsLeftUpperRangeValue"); }
        }

        public Visibility IsShowApperanceCheck
        {
            get { return _IsShowApperanceCheck; }
            set { base.SetPropertyValue(ref _IsShowApperanceCheck, value, "IsShowApperanceCheck"); }
        }

        /// <summary>
        /// Fixed text literal shown in the appearance check section, with no localization lookup.
        /// Each numbered line is split with CR LF.
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get 
            {
                return "1.变送器的铭牌应清晰完整,并具有以下信息:产品名称,型号规格,测量范围,准确度等级,额定工作压力等主要技术指标\r\n2.制造厂的名称或商标,出厂编号,制造年月,制造计量器具许可证标志及编号,防爆产品还应有相应的防爆标志\r\n3.差压变送器的高,低压容室应有明显标记.";
            }
        }

        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                return "1.变送器的零部件应完好无损,紧固件不得有松动和损伤现象,可动部分应灵活可靠.\r\n2.有显示单元的变送器,数字显示应清晰,不应有缺笔画现象.";
            }
        }

        public string ApperanceCheckMsgThirdItem
        {
            get 
            {
                return "1.首次检定的变送器的外壳,零件表面涂层应光洁,完好,无锈蚀和霉斑.";
            }
        }

        public Visibility IsShowTightness
        {
            get { return _IsShowTightness; }
            set { base.SetPropertyValue(ref _IsShowTightness, value, "IsShowTightness"); }
        }

        /// <summary>
        /// Fixed text shown with the tightness check. It is a literal, not a localization key.
        /// </summary>
        public string TightnessMsgItem
        {
            get
            {
                return "压力变送器的测量部分在承受测量压力上限时(差压变送器为额定工作压力),不得有泄漏现象";
            }
        }

        public Visibility IsShowInsulationResistance
        {
            get { return _IsShowInsulationResistance; }
            set { base.SetPropertyValue(ref _IsShowInsulationResistance, value, "IsShowInsulationResistance"); }
        }

        /// <summary>
        /// Fixed text shown with the insulation resistance check.
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            get
            {
                return "绝缘电阻需大于20MΩ";
            }
        }

        public Visibility IsShowInsulationStrength
        {
            get { return _IsShowInsulationStrength; }
            set { base.SetPropertyValue(ref _IsShowInsulationStrength, value, "IsShowInsulationStrength"); }
        }

        /// <summary>
        /// Fixed text shown with the insulation strength check.
        /// </summary>
        public string InsulationStrengthMsgItem
        {
            get
            {
                return "应能经受交流电(1.5kV,50Hz),历时1min的绝缘强度试验,不得有击穿和飞弧现象";
            }
        }

        public bool IsShowReadingError
        {
            get { return _IsShowReadingError; }
            set { base.SetPropertyValue(ref _IsShowReadingError, value, "IsShowReadingError"); }
        }

        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { base.SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError"); }
        }

        public Visibility IsShowStaticPressure
        {
            get { return _IsShowStaticPressure; }
            set { base.SetPropertyValue(ref _IsShowStaticPressure, value, "IsShowStaticPressure"); }
        }

        /// <summary>
        /// Bound to the view's activation. It runs FormLoad, which matches the selected options to
        /// the list instances.
        /// </summary>
        public IDelegateCommand ActivateCommand{private set;get;}

        /// <summary>
        /// Each command below wraps one handler in the interaction region. The view fires them on a
        /// selection change or a text change.
        /// </summary>
        public IDelegateCommand SignalTypeSelectionChangedCommand { private set; get; }
        public IDelegateCommand TransmitterTypeSelectionChangedCommand { private set; get; }
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { private set; get; }
        public IDelegateCommand ResolutionSelectionChangedCommand { private set; get; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { private set; get; }
        public IDelegateCommand HARTProcessItemSelectionChangedCommand { private set; get; }
        public IDelegateCommand RangeTextChangedCommand { private set; get; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { private set; get; }
        public IDelegateCommand AccuracySelectionChangedCommand { private set; get; }
        public IDelegateCommand OutputSignalTextChangedCommand { private set; get; }
        public IDelegateCommand OutputSignalUnitSelectionChangedCommand { private set; get; }

        public IDelegateCommand AsFoundStaticPressureTypeSelectedChangedCommand { private set; get; }
        public IDelegateCommand AsFoundStaticPressureTextChangedCommand { private set; get; }
        public IDelegateCommand AsLeftStaticPressureTypeSelectedChangedCommand { private set; get; }
        public IDelegateCommand AsLeftStaticPressureTextChangedCommand { private set; get; }

        /// <summary>
        /// Builds every choice list once per instance. AccuracyList is later replaced by
        /// InitializeAccuracyList, which makes new objects, so the unit's selected grade is matched
        /// again by FSPercent where that happens.
        /// </summary>
        public JJG882_2004_YLBDataProgramViewModel()
        {
            // MEF sets imported fields after construction, so this null is replaced once
            // composition runs.
            _uiVisualizer = null;
            _CalibrationItemList = new ObservableCollection<TestItem>();

            TempStaticPressureData = new StaticPressureSetPointData() { StaticPressureValueChangeType = StaticPressureType.LowerValueChange };
            TempStaticPressure = new Pressure(1, "MPa");
           
            _View = "Cal2UI_PressureDataProgram_JJG882_2004_YLBDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            SignalTypeSelectionChangedCommand = new DelegateCommand(SignalTypeSelectionChanged);
            TransmitterTypeSelectionChangedCommand = new DelegateCommand(TransmitterTypeSelectionChanged);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            HARTProcessItemSelectionChangedCommand = new DelegateCommand(HARTProcessItemSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);
            OutputSignalUnitSelectionChangedCommand = new DelegateCommand(OutputSignalUnitSelectionChanged);
            AsFoundStaticPressureTypeSelectedChangedCommand = new DelegateCommand(AsFoundStaticPressureTypeSelectedChanged);
            AsFoundStaticPressureTextChangedCommand = new DelegateCommand(AsFoundStaticPressureTextChanged);
            AsLeftStaticPressureTypeSelectedChangedCommand = new DelegateCommand(AsLeftStaticPressureTypeSelectedChanged);
            AsLeftStaticPressureTextChangedCommand = new DelegateCommand(AsLeftStaticPressureTextChanged);
            
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            

            //初始化分度值列表
            ResolutionList = new ObservableCollection<double>() { 1, 1.0 / 10, 1.0 / 100, 1.0 / 1000, 1.0 / 10000, 1.0 / 100000 };

            //初始化传压介质
            WorkMediumList = WorkMediumHelper.GetDefaultData();

            //初始化压力传感器类型
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

            //静压数值变化类型
            StaticPressureTypeList = StaticPressureType.GetStaticPressureTypeItems();

            //初始化变送器类型
            TransmitterTypeList = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER).SubUUTTypeList;

            //初始化电子输出信号类型
            SignalTypeList = Cal2.DomainModel.SignalType.GetGeneralPressureTransmitterSignalTypes();

            //初始化电信号单位
            ElectricSingalUnitList = Cal2.DomainModel.ElectricSignalUnit.GetUnits();
            ElectricSingalUnitStrList = new List<string>();
            // Copies unit names by index, so both unit lists keep the same order.
            for (int i = 0; i < ElectricSingalUnitList.Count; i++)
            {
                ElectricSingalUnitStrList.Add(ElectricSingalUnitList[i].Name);
            }
            //初始化传递函数
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            //初始化HART过程变量类型
            HARTProcessItemList = HART.GetHARTProcessTypeItems();
            // An empty or null HART list leaves HARTProcessItem null.
            if (HARTProcessItemList != null && HARTProcessItemList.Count > 0)
                HARTProcessItem = HARTProcessItemList[0];

            //初始化准确度
            InitializeAccuracyList();
        }

        /// <summary>
        /// 根据一条新的记录，初始化相关数据
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base call runs first. The lines after it replace UUTInfo and AsFoundData on
            // base.CalRecord, so those replacements win over whatever the base set.
            base.InitializeCalibrationRecord(record);
            base.CalRecord.UUTInfo = new PressureTransmitterInfo();
            // Temporary As Found data built on the current profile. InitializeData near the end of
            // this method replaces it with a new object built on the finished unit info and
            // profile.
            base.CalRecord.AsFoundData = new JJG882_2004_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy);
            //判断数据库中是否存在存在历史记录，
            PressureTransmitterInfo pTInfo;
            // When GetLastTimeCalibrationData returns false, the new unit info is seeded below
            // with defaults. When it returns true, that block is skipped, and the rest of the
            // method works on whatever UUTInfo holds by then.
            if (!base.GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                base.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                //基本信息
                base.CalRecord.UUTInfo.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;
                
                //默认初始化为第一条
                PressureTransmitterInfo dialInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
                base.CalRecord.UUTInfo.UUTName = string.Empty;
                base.CalRecord.UUTInfo.FactoryNo = string.Empty;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // Takes the list entry whose ID equals the global default service condition's
                    // ID. FirstOrDefault yields null when no entry matches.
                    dialInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == TestConfiguration.GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    dialInfo.Accuracy = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    dialInfo.WorkMeidum = WorkMediumList[0];
                }
                if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                {
                    dialInfo.TransferFunction = TransferFunctionList[0];
                }
                if (SignalTypeList != null && SignalTypeList.Count > 0)
                {
                    // A new output Signal gets the first signal type and the range 4 to 20. It
                    // gets the first electric unit name only when that list has entries.
                    dialInfo.OutputSignal = new Signal();
                    dialInfo.OutputSignal.Type = SignalTypeList[0];
                    dialInfo.OutputSignal.LRV = 4;
                    dialInfo.OutputSignal.URV = 20;
                    if (ElectricSingalUnitStrList != null && ElectricSingalUnitStrList.Count > 0)
                        dialInfo.OutputSignal.Unit = ElectricSingalUnitStrList[0];
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    dialInfo.SensorType = PressureSensorTypeList[0];
                }
                if (TransmitterTypeList != null && TransmitterTypeList.Count > 0)
                {
                    dialInfo.TransmitterType = TransmitterTypeList[0];
                }
                // Default range is 0 to 100 kPa. Range.Unit follows the lower bound's unit, the
                // same rule that CreateByCalibrationRecord and RangeUnitSelectionChanged keep.
                dialInfo.Range.Down.P = 0.0;
                dialInfo.Range.Down.Unit = Cal2.MetrologyBase.PressureUnit.kPa;
                dialInfo.Range.Up.P = 100.0;
                dialInfo.Range.Up.Unit = Cal2.MetrologyBase.PressureUnit.kPa;
                dialInfo.Range.Unit = dialInfo.Range.Down.Unit;
            }
            pTInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            // Clears any pre-degrade grade, so a new record starts with no degrade to cancel.
            pTInfo.OriginalAccuracy = null;
            //初始化重新计算指针
            base.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Copies each industry norm of the UUT configuration into a serializable form, in
            // order. The first one then supplies the record's norm code and name.
            for (int i = 0; i < base.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm sIndusryNorm = new SerializableIndustryNorm(base.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                base.CalRecord.CalibrationInfo.IndustryNormList.Add(sIndusryNorm);
            }
            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureTransmitterInfo transmitterInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            #region 初始化准确度，工作介质，传递函数等选项
            //初始化准确度属性

            InitializeAccuracyList();
            // A blank work medium falls back to the first default medium.
            if (string.IsNullOrEmpty(transmitterInfo.WorkMeidum))
                transmitterInfo.WorkMeidum = WorkMediumList[0];
            // InitializeAccuracyList has just replaced the list with new objects, so the current
            // grade is swapped for the entry with the same FSPercent. If none matches, the next
            // check falls back to entry 0. For example, a stored 0.2 grade becomes the new list's
            // 0.2 object.
            if (transmitterInfo.Accuracy != null)
            {
                transmitterInfo.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList.Where(t => t.FSPercent == transmitterInfo.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (transmitterInfo.Accuracy == null)
            {
                transmitterInfo.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : transmitterInfo.Accuracy;
            }
            // Runs after range and grade are final. InitializeData later reads pInfo.Resolution to
            // set the decimal digits.
            transmitterInfo.GetResolution();
            // Overwrites the service condition, whether historic or seeded, with the global
            // default object itself. FormLoad later swaps it for the list entry with the same ID.
            transmitterInfo.ServiceCondition = TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            
            //记录编号
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                // Without the record-number plugin, the number comes from SerialNumberDAO for this
                // UUT class, type and name. A null serial number leaves the record number empty.
                base.SerialNumber = SerialNumberDAO.GetUUTRecordNo(base.CalRecord.UUTConfiguration.CurrentUUTType.ClassID, base.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, base.CalRecord.UUTInfo.UUTName, true);
                if (base.SerialNumber != null)
                    base.CalRecord.CalibrationInfo.RecordNo = base.SerialNumber.CurrentSerialNumberString;
                else
                    base.CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                base.CalRecord.CalibrationInfo.RecordNo = Cal2.UserPlugin.UserPluginHelper.GetRecordNo(base.CalRecord.UUTConfiguration.CurrentUUTType);
            }

            //证书编号
            base.CalRecord.CalibrationInfo.CertificateNo = "";
            
            //检定设置
            base.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            // Sets the interval value and type that the due date below needs. .Value requires a
            // non-null CalIntervalValue.
            InitializeCalibrationInterval();
            base.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // GetCalRecordDueDatetime derives the due date from today's calibration date, the
            // interval value and the interval type object.
            base.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(base.CalRecord.CalibrationInfo.CalibrationDate, base.CalRecord.CalibrationInfo.CalIntervalValue.Value, base.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            base.CalRecord.CalibrationInfo.VerificationDate = null;
            base.CalRecord.CalibrationInfo.ReceivedDate = base.CalRecord.UUTInfo.ReceivedDate;
            //获取默认环境条件
            GlobalDAO.GetEnvironmentInfo(base.CalRecord.CalibrationInfo);
            base.CalRecord.CalibrationInfo.WordsOfCertificate = TestConfiguration.GlobalParam.Instance.PressureTransmitter.WordsOfCertificate;

            //检定设置
            base.CalRecord.CalibrationInfo.Verifier = TestConfiguration.GlobalParam.Instance.LoginUser.FullName;
            // Audit and upload state are cleared, so the new record starts unaudited and not
            // uploaded.
            base.CalRecord.CalibrationInfo.Auditor = null;
            base.CalRecord.CalibrationInfo.AuditStatus = null;
            base.CalRecord.CalibrationInfo.UploadStatus = null;
            base.CalRecord.CalibrationInfo.UploadDate = null;
            // The default laboratory is the one linked to the logged-in user, who is also recorded
            // as verifier.
            base.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(TestConfiguration.GlobalParam.Instance.LoginUser.NewUserID);

            //检定项目
            base.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList);

            //检定性质
            base.CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            //检定数据
            base.CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            // InitializeData copies the type of the data it receives onto the new object, so this
            // line pins the result to AsFound.
            base.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            #endregion
            // The helpers are created only now, after CalRecord holds the finished unit info and
            // data.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWTRANSMITTERGAUGECALRECORD");
        }
        /// <summary>
        /// 根据传入不同的检定状态，构建不同的检定状态ViewModel
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks the record as stored. InitialTestItem then keeps existing Pass and UnPass
            // results, and RedoInitializeTestData leaves the data alone.
            base.IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITTRANSMITTERGAUGECALRECORD");
            base.CalRecord = record;
           
            // A stored record may lack a test configuration. A minimal one is built that lists
            // this record, uses its UUT configuration and type, and carries a base profile.
            if (base.CalRecord.TestConfiguration == null)
            {
                base.CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                base.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>();
                base.CalRecord.TestConfiguration.CalibrationRecords.Add(base.CalRecord);
                base.CalRecord.TestConfiguration.Configuration = base.CalRecord.UUTConfiguration;
                base.CalRecord.TestConfiguration.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;
                base.CalRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            }
            // An unknown business type is treated as verification.
            if (base.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                base.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            //初始化重新计算指针
            if (base.CalRecord.CalibrationInfo.IndustryNormList != null && base.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                base.CalRecord.CalibrationInfo.IndustryNormCode = base.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                base.CalRecord.CalibrationInfo.IndustryNormName = base.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureTransmitterInfo dialInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            // A saved pre-degrade grade means the record was degraded, so the cancel option is
            // offered.
            if (dialInfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            // Units are rebuilt from their stored SUnit strings. The range unit then follows the
            // lower bound's unit.
            dialInfo.Range.Down.Unit = Unit.GetUnit(dialInfo.Range.Down.SUnit);
            dialInfo.Range.Up.Unit = Unit.GetUnit(dialInfo.Range.Up.SUnit);
            dialInfo.Range.Unit = dialInfo.Range.Down.Unit;
           
            //如果准确度不包含在标准中，则手动添加该校准点
            if (!TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.Contains(dialInfo.Accuracy.FSPercent))
            {
                // A stored grade missing from the global grades is appended as a
                // verification-level entry, so the matching loop below always finds a list
                // instance for it. For example, a stored 0.35 with configured 0.1, 0.2 and 0.5
                // adds 0.35 at the end.
                PressureAccuracy acc = new PressureAccuracy();
                acc.FSPercent = dialInfo.Accuracy.FSPercent;
                acc.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(acc);
            }
            // Each loop below swaps a stored object for the list entry with the same key:
            // FSPercent, ID, TypeID or UUTTypeID. It stops at the first match, and with no match
            // the stored object is kept.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (dialInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    dialInfo.Accuracy = AccuracyList[i];
                    break;
                }
            }
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (dialInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    dialInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // A condition still Unknown after matching falls back to the list entry with the
            // global default's ID.
            if (dialInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                dialInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == TestConfiguration.GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            if (string.IsNullOrEmpty(dialInfo.WorkMeidum))
                dialInfo.WorkMeidum = WorkMediumList[0];

            for (int i = 0; i < TransferFunctionList.Count; i++)
            {
                if (dialInfo.TransferFunction.ID == TransferFunctionList[i].ID)
                {
                    dialInfo.TransferFunction = TransferFunctionList[i];
                    break;
                }
            }
            for (int i = 0; i < SignalTypeList.Count; i++)
            {
                if (dialInfo.OutputSignal.Type.ID == SignalTypeList[i].ID)
                {
                    dialInfo.OutputSignal.Type = SignalTypeList[i];
                    break;
                }
            }
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (dialInfo.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    dialInfo.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }
            for (int i = 0; i < TransmitterTypeList.Count; i++)
            {
                if (dialInfo.TransmitterType.UUTTypeID == TransmitterTypeList[i].UUTTypeID)
                {
                    dialInfo.TransmitterType = TransmitterTypeList[i];
                    break;
                }
            }

            string calMsg = null;
            // The data's UUTInfo is pointed at the record's before conversion.
            // JJG882_2004_TransformTestData then returns the data to keep, the record is flagged
            // as calculated, and the HART item is read back from the result.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                base.CalRecord.AsFoundData = Cal2.DomainModel.Calibration.TestData.TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(this.CalRecord.AsFoundData, base.CalRecord.UUTConfiguration, out calMsg);
                base.CalRecord.CalibrationInfo.IsCalculation = true;
                JJG882_2004_TestData data = this.CalRecord.AsFoundData as JJG882_2004_TestData;
                HARTProcessItem = data.SelectedHARTProcessItem;
            }

            calMsg = null;
            // Same steps for As Left. Because this runs second, HARTProcessItem ends with the As
            // Left value when both data sets exist.
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                base.CalRecord.AsLeftData = Cal2.DomainModel.Calibration.TestData.TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(this.CalRecord.AsLeftData, base.CalRecord.UUTConfiguration, out calMsg);
                base.CalRecord.CalibrationInfo.IsCalculation = true;
                JJG882_2004_TestData data = this.CalRecord.AsLeftData as JJG882_2004_TestData;
                HARTProcessItem = data.SelectedHARTProcessItem;
            }

            // A saved failure note keeps the failure content visible.
            if (!string.IsNullOrEmpty(base.CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;
            // Command helpers are built on the record just adopted, as in
            // InitializeCalibrationRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, base.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        ///界面加载
        /// </summary>
        public override void FormLoad()
        {
            // After base loading, each option object of the unit is replaced by the list entry
            // with the same key, so the bound lists contain the selected instances. A key with no
            // entry yields null.
            base.FormLoad();

            PressureTransmitterInfo pti = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pti != null)
            {
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                pti.TransferFunction = TransferFunctionList.Where(t => t.ID == pti.TransferFunction.ID).FirstOrDefault();
                pti.TransmitterType = TransmitterTypeList.Where(t => t.UUTTypeID == pti.TransmitterType.UUTTypeID).FirstOrDefault();
                pti.HARTProcessItem = HARTProcessItemList.Where(t => t.ID == pti.HARTProcessItem.ID).FirstOrDefault();
                pti.OutputSignal.Type = SignalTypeList.Where(t => t.ID == pti.OutputSignal.Type.ID).FirstOrDefault();
            }
            //As Found 数据
            if (base.CalRecord.AsFoundData != null)
            {
                // Each present data set gets the global grade table, and the base flags record
                // which sets exist.
                base.CalRecord.AsFoundData.AccuracyGrades = TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy;
                base.IsAsFoundDataHasValue = true;
            }
            else
                base.IsAsFoundDataHasValue = false;
            //As Left 数据
            if (base.CalRecord.AsLeftData != null)
            {
                base.CalRecord.AsLeftData.AccuracyGrades = TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy;
                base.IsAsLeftDataHasValue = true;
            }
            else
                base.IsAsLeftDataHasValue = false;

            // Sets check visibility and statuses for both data sets. Each call returns at once on
            // null data.
            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);
            if (string.IsNullOrEmpty((base.CalRecord.UUTInfo as PressureTransmitterInfo).WorkMeidum))
                (base.CalRecord.UUTInfo as PressureTransmitterInfo).WorkMeidum = WorkMediumList[0];
            // The upper-range static pressure field shows only for RangeValueChange. Missing data
            // or a missing static pressure value leaves the flag as it was.
            if (base.IsAsFoundDataHasValue && ((JJG882_2004_TestData)base.CalRecord.AsFoundData).StaticPressureValue != null)
                IsShowAsFoundUpperRangeValue = (((JJG882_2004_TestData)base.CalRecord.AsFoundData).StaticPressureValue).StaticPressureValueChangeType == StaticPressureType.RangeValueChange;
            if (base.IsAsLeftDataHasValue && ((JJG882_2004_TestData)base.CalRecord.AsLeftData).StaticPressureValue != null)
                IsShowAsLeftUpperRangeValue = ((JJG882_2004_TestData)base.CalRecord.AsLeftData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange;

        }

        public override bool Calculate(bool isShowMessage)
        {
            // When the base calculation fails, nothing below runs. The base result is returned
            // unchanged either way.
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                //不合格信息结果
                IsShowNoPassExpander = !string.IsNullOrEmpty(base.CalRecord.CalibrationInfo.NoPassContent) || base.IsEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;

                TestDataBase tdb = null;
                // Degrade visibility follows the As Left data when present, otherwise the As Found
                // data. It is shown when that data fails its calculated check.
                if (CalRecord.AsLeftData != null)
                {
                    tdb = CalRecord.AsLeftData as JJG882_2004_TestData;
                }
                else
                {
                    tdb = CalRecord.AsFoundData as JJG882_2004_TestData;
                }
                IsShowDegrade = !tdb.GetIsDataCalcPass();
            }
            return result;
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // Saves the current grade, then walks AccuracyList. On each pass, a grade equal to
            // entry i moves to entry i+1 and the data are recalculated, so once matched the grade
            // advances one entry per pass. For example, with entries 0.1, 0.2 and 0.5 and grade
            // 0.1, it tries 0.2 and then 0.5. The loop stops before the last index.
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            pInfo.OriginalAccuracy = pInfo.Accuracy;
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pInfo.Accuracy == AccuracyList[i])
                {
                    pInfo.Accuracy = AccuracyList[i + 1];
                }
                // Calculate(false) clears IsShowDegrade once the data pass, which ends the search
                // at the current grade.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    // On a pass, the user is asked to keep the new grade. Yes keeps it and hides
                    // the degrade option. No restores the saved grade and recalculates.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) == System.Windows.MessageBoxResult.Yes)
                    {
                        IsShowDegrade = false;
                    }
                    else//如果保留不降级。
                    {                        
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    return;
                }
            }
            // Reached when no later grade passes. The saved grade is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the grade and recalculates before the base runs its own cancel steps.
            CancelDegradeNotSave();
            base.CancelDegrade();            
        }
        /// <summary>
        /// 重新计算数据状态
        /// </summary>
        private void CancelDegradeNotSave()
        {
            // Puts back OriginalAccuracy and clears it, so no degrade is pending. It then
            // recalculates, so the pass state and degrade flag match the restored grade.
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;           
            pInfo.Accuracy = pInfo.OriginalAccuracy;            
            pInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 重置校准数据
        /// </summary>
        public override void NewCalibration()
        {
            // After the base reset, the failure section is hidden and the JJG calibration mode is
            // taken from the global setting.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = TestConfiguration.GlobalParam.Instance.IsCalibrationMode;
        }

        public override void NewCalibrationProfile()
        {
            DomainModel.Calibration.Profiles.CalibrationProfileBase profile;
            // Works on a clone of the current profile, so the old one stays untouched if a later
            // step stops. Missing TestData or UUTInfo, or a helper that is not OK, leaves the data
            // as they were.
            if (CalRecord.TestData == null)
                return;
            profile = CalRecord.TestData.Profile.Clone() as DomainModel.Calibration.Profiles.PressureTransmitterCalibrationProfile;

            if (CalRecord.UUTInfo == null)
                return;
            DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            // The helper builds a profile from the UUT converted from the unit info. Its IsOK
            // decides whether the data are rebuilt.
            Business.Helper.UUTCalProfileHelper uutCalHelper = new Business.Helper.UUTCalProfileHelper(uut, profile, true);
            if (!uutCalHelper.IsOK)
                return;

            profile = uutCalHelper.Profile;
            // The readings are rebuilt with no results yet, so IsCalculation is cleared. As Left
            // and As Found both receive the same profile object.
            CalRecord.CalibrationInfo.IsCalculation = false;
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

        #region 公有方法
        /// <summary>
        /// 根据数字输入显示准确度
        /// </summary>
        private void InitializeAccuracyList()
        {
            // Creates new PressureAccuracy objects, all VerificationLevel, from the global grade
            // values in their configured order. Objects from an earlier list no longer match by
            // reference, hence the FSPercent matching elsewhere.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accs = TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.ToArray();            
            for (int i = 0; i < accs.Length; i++)
            {
                PressureAccuracy acc = new PressureAccuracy();
                acc.FSPercent = accs[i];
                acc.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(acc);
            }
        }

        /// <summary>
        /// 数据初始化【创建记录时调用】
        /// </summary>
        /// <param name="data"></param>
        /// <param name="initialAllInfo"></param>
        public override Cal2.DomainModel.Calibration.TestData.TestDataBase InitializeData(DomainModel.Calibration.TestData.TestDataBase data, bool initialAllInfo)
        {
            // The profile is rebuilt from the unit info even when data is null, so
            // TestConfiguration.Profile tracks the current range and grade.
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            if (data != null)
            {
                // The incoming data type is carried over to a replacement object.
                TestDataType type=data.DataType;
                // With initialAllInfo, a new data object is built on the new profile and its
                // readings and check items are laid out. Without it, the same object keeps its
                // readings and only its digits and grades are refreshed.
                if (initialAllInfo)
                {
                    data = new DomainModel.Calibration.TestData.JJG882_2004_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy);
                }
                data.DataType = type;
                // Reference values get one decimal more than UUT readings. For example, if
                // GetDataDigits gives 3 for the resolution, reference digits are 4.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy;
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    this.InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Always returns a new data object of the given type, marked InCalibration. Its profile,
        /// readings and check items are set up as InitializeData does when initialAllInfo is true.
        /// </summary>
        public override DomainModel.Calibration.TestData.TestDataBase NewTestData(Cal2.DomainModel.Calibration.TestData.TestDataType dataType)
        {
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            base.CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            Cal2.DomainModel.Calibration.TestData.TestDataBase testdata = new Cal2.DomainModel.Calibration.TestData.JJG882_2004_TestData(CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, TestConfiguration.GlobalParam.Instance.PressureTransmitter.Accuracy);
            testdata.DataType = dataType;
            testdata.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            testdata.ReferenceDecimalDigits = testdata.UUTDecimalDigits + 1;
            testdata.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testdata.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(testdata);
            InitialTestItem(testdata);
            return testdata;
        }

        /// <summary>
        /// When the current TestData already has a pressure profile, that same object is reused and
        /// changed in place with the new range and re-divided points. Otherwise a new symmetric
        /// profile is made.
        /// </summary>
        private Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile InitializeProfile(PressureTransmitterInfo pInfo)
        {
            Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile profile = new Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile();
            if (base.CalRecord.TestData != null && base.CalRecord.TestData.Profile != null && base.CalRecord.TestData.Profile is Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile)
            {
                profile = base.CalRecord.TestData.Profile as Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints(base.CalRecord.UUTConfiguration);
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                // Grades with FSPercent up to 0.1 take the global ZeroPointOne point count, and
                // coarser ones take the ZeroPointTwo count. For example, 0.1 uses the first and
                // 0.2 the second.
                if (pInfo.Accuracy.FSPercent <= 0.1)
                    profile.SetPointNumber = TestConfiguration.GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                else
                    profile.SetPointNumber = TestConfiguration.GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                // Every new profile asks for three negative set points. AutoDivideSetPoints also
                // takes the UUT configuration into account.
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(base.CalRecord.UUTConfiguration);
            }
            return profile;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 初始化准备
        /// </summary>
        /// <param name="data"></param>
        protected override void InitilizeProfile(DomainModel.Calibration.TestData.TestDataBase data)
        {
            // Expects JJG882_2004_TestData. PressureData is rebuilt as Cycles × Points entries,
            // each starting with both ascending and descending references at its set point. For
            // example, 2 cycles of 6 points give 12 entries, numbered 1 to 6 in each cycle, with
            // CycleIndex 0 and then 1.
            Cal2.DomainModel.Calibration.TestData.JJG882_2004_TestData transmitterData = data as Cal2.DomainModel.Calibration.TestData.JJG882_2004_TestData;
            transmitterData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            transmitterData.PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();
            for (int loop = 0; loop < data.Profile.Cycles; loop++)
            {
                for (int count = 0; count < data.Profile.Points.Count; count++)
                {
                    RoundTripPressureTransmitterSetPointData temPointData = new RoundTripPressureTransmitterSetPointData();
                    temPointData.TestData = data;
                    temPointData.CalibrationPoint = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(transmitterData.Profile.Points[count].SetPoint);
                    temPointData.AscRefValue = transmitterData.Profile.Points[count].SetPoint;
                    temPointData.DescRefValue = transmitterData.Profile.Points[count].SetPoint;
                    // The nominal output for the set point comes from the unit info's
                    // PressureToEMF, so output range changes need a rebuild.
                    temPointData.NominalValue = (base.CalRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(transmitterData.Profile.Points[count].SetPoint);
                    temPointData.SequenceNumber = count + 1;
                    temPointData.CalibrationPoint.SequenceNumber = count + 1;
                    temPointData.CycleIndex = loop;
                    transmitterData.PressureData.Add(temPointData);
                }
            }
            // The grouping view is made over the finished list.
            InitialBindingPressureData(transmitterData);
            // Replaces any earlier static pressure record with a new one carrying the template's
            // change type, and assigns the template pressure.
            transmitterData.StaticPressureValue = new StaticPressureSetPointData() { StaticPressureValueChangeType = TempStaticPressureData.StaticPressureValueChangeType };
            transmitterData.StaticPressure = TempStaticPressure;
            // New readings have no results, so the failure section is hidden.
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 检定项目初始化
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Null data, as when no As Left set exists, is ignored.
            if (testdata == null)
                return;
            PressureTransmitterInfo dialInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;            
            //初始化项目信息
            ObservableCollection<CalibrationItem> selectedCalibrationItemList = new ObservableCollection<CalibrationItem>();
            // With no saved item config, the UUT configuration's items matching the current
            // service condition become the record config. A binary serialize-deserialize round
            // trip makes a copy detached from the configuration's objects. Otherwise the saved
            // config is filtered the same way.
            if (base.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                selectedCalibrationItemList = new ObservableCollection<CalibrationItem>(base.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                base.CalRecord.CalibrationInfo.CalibrationItemConfig =(ObservableCollection<CalibrationItem>)Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(selectedCalibrationItemList));
            }
            else
                selectedCalibrationItemList = new ObservableCollection<CalibrationItem>(base.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            JJG882_2004_TestData jJG882_2004_TestData = testdata as JJG882_2004_TestData;
            //外观检查
            CalibrationItem ent_ApperanceCheck = null;
            // Each check follows one pattern. An item present and set to InCalibration is shown,
            // and its status is reset to Pass for a new record or when it is not yet Pass or
            // UnPass. Otherwise it is hidden and takes its configured status, or NotCalibration
            // when the code is absent.
            ent_ApperanceCheck = selectedCalibrationItemList.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            if (ent_ApperanceCheck != null && ent_ApperanceCheck.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowApperanceCheck = Visibility.Visible;
                if (base.IsNew || (jJG882_2004_TestData.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && jJG882_2004_TestData.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                {
                    jJG882_2004_TestData.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                    jJG882_2004_TestData.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    jJG882_2004_TestData.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                    jJG882_2004_TestData.IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowApperanceCheck = Visibility.Collapsed;
                // When the item is not tested, the record takes the configured status instead.
                // When the item code is absent from the list, the item is not calibrated.
                jJG882_2004_TestData.TestItemOfAppearanceCheck = ent_ApperanceCheck != null ? CalibrationRecordTestItemStatus.Parse(ent_ApperanceCheck.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            //密封性检查
            ent_ApperanceCheck = selectedCalibrationItemList.Where(t => t.Code == "Tightness").FirstOrDefault();
            if (ent_ApperanceCheck != null && ent_ApperanceCheck.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowTightness = Visibility.Visible;
                if (base.IsNew || (jJG882_2004_TestData.TestItemOfTightness != CalibrationRecordTestItemStatus.Pass && jJG882_2004_TestData.TestItemOfTightness != CalibrationRecordTestItemStatus.UnPass))
                {
                    jJG882_2004_TestData.IsPassTightness = CalibrationRecordTestItemStatus.Pass;
                    jJG882_2004_TestData.TestItemOfTightness = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowTightness = Visibility.Collapsed;
                jJG882_2004_TestData.TestItemOfTightness = ent_ApperanceCheck != null ? CalibrationRecordTestItemStatus.Parse(ent_ApperanceCheck.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            //绝缘电阻
            ent_ApperanceCheck = selectedCalibrationItemList.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (ent_ApperanceCheck != null && ent_ApperanceCheck.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowInsulationResistance = Visibility.Visible;
                if (base.IsNew || (jJG882_2004_TestData.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && jJG882_2004_TestData.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                {
                    jJG882_2004_TestData.IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                    jJG882_2004_TestData.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowInsulationResistance = Visibility.Collapsed;
                jJG882_2004_TestData.TestItemOfInsulationResistance = ent_ApperanceCheck != null ? CalibrationRecordTestItemStatus.Parse(ent_ApperanceCheck.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            //绝缘强度
            ent_ApperanceCheck = selectedCalibrationItemList.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
            if (ent_ApperanceCheck != null && ent_ApperanceCheck.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowInsulationStrength = Visibility.Visible;
                if (base.IsNew || (jJG882_2004_TestData.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && jJG882_2004_TestData.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                {
                    jJG882_2004_TestData.IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                    jJG882_2004_TestData.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowInsulationStrength = Visibility.Collapsed;
                jJG882_2004_TestData.TestItemOfInsulationStrength = ent_ApperanceCheck != null ? CalibrationRecordTestItemStatus.Parse(ent_ApperanceCheck.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            //示值误差
            jJG882_2004_TestData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            // Reading error is not looked up in the item list. It is always InCalibration and
            // shown.
            IsShowReadingError = true;
            //回差
            ent_ApperanceCheck = selectedCalibrationItemList.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            // Follows the same pattern, except the reset status is InCalibration rather than Pass.
            if (ent_ApperanceCheck != null && ent_ApperanceCheck.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowHysteresisError = true;
                if (base.IsNew || (jJG882_2004_TestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && jJG882_2004_TestData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                {
                    jJG882_2004_TestData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowHysteresisError = false;
                jJG882_2004_TestData.TestItemOfHysteresisError = ent_ApperanceCheck != null ? CalibrationRecordTestItemStatus.Parse(ent_ApperanceCheck.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
            }
            //静压影响（只有变送器的压力传感器类型为差压时显示改项）
            if (dialInfo.SensorType != PressureSensorType.D)
            {
                IsShowStaticPressure = Visibility.Collapsed;
                jJG882_2004_TestData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.NotCalibration; //无论是否勾选 静压影响 需要把静压影响项目必须设置为该值。  
            }
            else
            {
                // For sensor type D, static pressure follows the hysteresis pattern, with
                // InCalibration as the reset status.
                ent_ApperanceCheck = selectedCalibrationItemList.Where(t => t.Code == "StaticPressure").FirstOrDefault();
                if (ent_ApperanceCheck != null && ent_ApperanceCheck.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsShowStaticPressure = Visibility.Visible;
                    if (base.IsNew || (jJG882_2004_TestData.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.Pass && jJG882_2004_TestData.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.UnPass))
                    {
                        jJG882_2004_TestData.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsShowStaticPressure = Visibility.Collapsed;
                    jJG882_2004_TestData.TestItemOfStaticPressure = ent_ApperanceCheck != null ? CalibrationRecordTestItemStatus.Parse(ent_ApperanceCheck.SelectedStatus.StatusID) : CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
        }

        /// <summary>
        /// 重新初始化未保存的测试数据
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are rebuilt, so a stored record keeps its saved data when unit
            // details change. Passing true replaces each present data set and its readings.
            // Passing false keeps the readings and refreshes digits and grades.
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
        #endregion

        #region viewmodel做基本验证
        /// <summary>
        /// 基本数据验证
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // Starts from the base result and only ever turns false. Each failing field appends
            // its own localized line, so every problem is reported in one pass.
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY")+"！\r\n";
            }
            // An Unknown service condition counts as empty.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // The range fails on a NaN bound or a missing lower unit. It also fails when either
            // bound is positive and the lower bound is not below the upper. For example, 10 to 5
            // fails and 0 to 100 passes.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Down.Unit == null
                || (pInfo.Range.Down.P > 0 || pInfo.Range.Up.P > 0) && pInfo.Range.Down.P >= pInfo.Range.Up.P)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // Resolution must be a number greater than zero.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // An Unknow sensor type or transfer function counts as empty, as does a null
            // transmitter type or output signal.
            if (pInfo.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (pInfo.TransmitterType == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSMITTERTYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (pInfo.TransferFunction == TransferFunction.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (pInfo.OutputSignal == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            return result;
        }
        #endregion

        #region 界面交互逻辑
        private void SignalTypeSelectionChanged()
        {
            // A null unit info or signal type exits. Electric output resets to 4 to 20 mA. Any
            // other type mirrors the pressure range: for example, 0 to 100 kPa gives LRV 0, URV
            // 100 and the range unit's text.
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null)
                return;
            if (pInfo.OutputSignal.Type == null)
                return;
            if (pInfo.OutputSignal.Type.ID == SignalType.ElectricSignal.ID)
            {
                IsElectricSingal = true;
                pInfo.OutputSignal.LRV = 4;
                pInfo.OutputSignal.URV = 20;
                pInfo.OutputSignal.Unit = "mA";
            }
            else
            {
                IsElectricSingal = false;
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.ToString();
            }
        }

        private void TransmitterTypeSelectionChanged()
        {
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null)
                return;
            if (pInfo.TransmitterType == null)
                return;
            // Re-resolves the selection to the list instance. The branches below key on fixed type
            // IDs and set the output type, the transfer function and the visibility flags.
            pInfo.TransmitterType = TransmitterTypeList.Where(t => t.UUTTypeID == pInfo.TransmitterType.UUTTypeID).FirstOrDefault();
            //如果选择了普通变送器
            if (pInfo.TransmitterType.UUTTypeID == 10030010)
            {
                //初始化数字输出信号类型
                pInfo.OutputSignal.Type = SignalType.ElectricSignal;
                IsCommonTransmitter = true;
                IsHARTDevice = false;
                IsElectricSingal = true;
            }
            else if (pInfo.TransmitterType.UUTTypeID == 10030020)
            {
                pInfo.TransferFunction = TransferFunction.Linear;
                IsCommonTransmitter = false;
                IsHARTDevice = true;
                // For the second type ID, the PV process item turns the electric fields off, and
                // any other item turns them on.
                if(pInfo.HARTProcessItem == DomainModel.HART.PV)
                    IsElectricSingal = false;
                else
                    IsElectricSingal = true;
            }
            else
            {
                pInfo.OutputSignal.Type = SignalType.Pressure;
                pInfo.TransferFunction = TransferFunction.Linear;
                IsCommonTransmitter = false;
                IsHARTDevice = false;
                IsElectricSingal = false;
            }
            // A type change can alter the output and transfer function, so new-record data are
            // fully rebuilt.
            RedoInitializeTestData(true);
        }

        private void PressureSensorTypeSelectionChanged()
        {
            // Sensor type decides whether static pressure shows, so check items are redone for
            // both data sets.
            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);
        }

        private void ResolutionSelectionChanged()
        {
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null)
                return;
            // Rebuilds with false, so existing readings stay and digits follow the new resolution.
            RedoInitializeTestData(false);
        }

        private void RangeTextChanged()
        {
            // The resolution is derived from the new range first, then unsaved data are rebuilt,
            // since set points depend on the range.
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            pInfo.GetResolution();
            RedoInitializeTestData(true);
        }


        private void RangeUnitSelectionChanged()
        {
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            // The range unit follows the lower bound's unit string. Assigning Resolution to itself
            // runs its setter with the current value.
            pInfo.Range.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Resolution = pInfo.Resolution;
        }

        private void AccuracySelectionChanged()
        {
            // A grade change keeps the readings. InitializeData still rebuilds
            // TestConfiguration.Profile, whose set-point count depends on the grade.
            RedoInitializeTestData(false);
        }

        private void OutputSignalTextChanged()
        {
            // Rebuilds the readings, so each NominalValue from PressureToEMF is computed again.
            RedoInitializeTestData(true);
        }

        private void OutputSignalUnitSelectionChanged()
        {
        }

        private void ServiceConditionSelectionChanged()
        {
            // Items are filtered by service condition, so check items are redone for both data
            // sets.
            InitialTestItem(base.CalRecord.AsFoundData);
            InitialTestItem(base.CalRecord.AsLeftData);
        }

        private void HARTProcessItemSelectionChanged()
        {
            // Ignored unless IsHARTDevice is set, which TransmitterTypeSelectionChanged does only
            // for its second type ID.
            if (!IsHARTDevice)
                return;
            PressureTransmitterInfo pInfo = base.CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo.HARTProcessItem == DomainModel.HART.PV)
                IsElectricSingal = false;
            else
                IsElectricSingal = true;
            // For a stored record the rebuild does nothing, and the copy below still updates the
            // existing data objects.
            RedoInitializeTestData(true);
            //重新初始化测试数据后需要重新设置HART过程变量
            if (base.CalRecord.AsFoundData != null)
            {
                JJG882_2004_TestData data = base.CalRecord.AsFoundData as JJG882_2004_TestData;
                data.SelectedHARTProcessItem = HARTProcessItem;
            }
            if (base.CalRecord.AsLeftData != null)
            {
                JJG882_2004_TestData data = base.CalRecord.AsLeftData as JJG882_2004_TestData;
                data.SelectedHARTProcessItem = HARTProcessItem;
            }
        }

        private void AsFoundStaticPressureTypeSelectedChanged()
        {
            // Acts only when the record's TestData still has the static pressure item in use and
            // the sensor type is D. As Found then gets a static pressure record if missing, and
            // its upper-range field follows RangeValueChange.
            if (((JJG882_2004_TestData)base.CalRecord.TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && ((PressureTransmitterInfo)(base.CalRecord.TestData.UUTInfo)).SensorType==PressureSensorType.D)
            {
                if (base.CalRecord.AsFoundData != null)
                    StaticPressureTypeSelectionChanged(base.CalRecord.AsFoundData as JJG882_2004_TestData);
                IsShowAsFoundUpperRangeValue = ((JJG882_2004_TestData)base.CalRecord.AsFoundData).StaticPressureValue.StaticPressureValueChangeType == StaticPressureType.RangeValueChange;
            }
        }

        private void StaticPressureTypeSelectionChanged(JJG882_2004_TestData data)
        {
            // Missing static pressure data start as LowerValueChange. The template field takes
            // this data only when the template is null.
            if(data.StaticPressureValue == null)
                data.StaticPressureValue = new StaticPressureSetPointData() { StaticPressureValueChangeType = StaticPressureType.LowerValueChange };
            if (TempStaticPressureData == null)
                TempStaticPressureData = data.StaticPressureValue;
        }

        private void AsLeftStaticPressureTypeSelectedChanged()
        {
            // Same gate and steps for As Left.
            if (((JJG882_2004_TestData)base.CalRecord.TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && ((PressureTransmitterInfo)(base.CalRecord.TestData.UUTInfo)).SensorType == PressureSensorType.D)
            {
                if (base.CalRecord.AsLeftData != null)
                    StaticPressureTypeSelectionChanged(base.CalRecord.AsLeftData as JJG882_2004_TestData);
                IsShowAsLeftUpperRangeValue = (((JJG882_2004_TestData)base.CalRecord.AsLeftData).StaticPressureValue).StaticPressureValueChangeType == StaticPressureType.RangeValueChange;
            }
        }

        private void AsFoundStaticPressureTextChanged()
        {
            // Same gate as the type handlers. It makes sure As Found has a static pressure value.
            if (((JJG882_2004_TestData)base.CalRecord.TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && ((PressureTransmitterInfo)(base.CalRecord.TestData.UUTInfo)).SensorType == PressureSensorType.D)
            {
                if (base.CalRecord.AsFoundData != null)
                    StaticPressureTextChanged(base.CalRecord.AsFoundData as JJG882_2004_TestData);
            }
        }

        private void AsLeftStaticPressureTextChanged()
        {
            // Same gate. It makes sure As Left has a static pressure value.
            if (((JJG882_2004_TestData)base.CalRecord.TestData).TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration && ((PressureTransmitterInfo)(base.CalRecord.TestData.UUTInfo)).SensorType == PressureSensorType.D)
            {
                if (base.CalRecord.AsLeftData != null)
                    StaticPressureTextChanged(base.CalRecord.AsLeftData as JJG882_2004_TestData);
            }
        }

        private void StaticPressureTextChanged(JJG882_2004_TestData data)
        {
            // A missing static pressure starts at 1 MPa. The template field takes it only when the
            // template is null.
            if (data.StaticPressure == null)
            {
                data.StaticPressure = new Pressure(1, "MPa");
            }
            if (TempStaticPressure == null)
                TempStaticPressure = data.StaticPressure;
        }

        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // Null data exits at once.
            if (testData == null)
                return;
            JJG882_2004_TestData data = testData as JJG882_2004_TestData;
            if (data != null && data.PressureData != null)
            {
                // Readings are grouped through a property named CycleNumber.
                // PropertyGroupDescription looks the property up by this name, so the string must
                // match a property on the point data.
                data.GroupedTestDataList = new ListCollectionView(data.PressureData);
                data.GroupedTestDataList.GroupDescriptions.Clear();
                data.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }
            // The profile then rounds the set points of every entry.
            data.Profile.RoundSetPoint(data.PressureData.Select(t => t.CalibrationPoint));
        }
        #endregion
    }
}
