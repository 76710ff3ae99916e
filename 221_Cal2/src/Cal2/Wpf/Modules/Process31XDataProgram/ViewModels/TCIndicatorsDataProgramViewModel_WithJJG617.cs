/*
 * Drives the data-entry screen for a thermocouple indicator calibration record in JJG617 mode;
 * every test data object it builds has IsJJG617 set. InitializeCalibrationRecord builds a new
 * record, reusing the UUT info, profile and devices of the last stored record for the same
 * configuration when one exists. CreateByCalibrationRecord opens an existing record. FormLoad then
 * matches the UUT info's selections against this view model's lists and prepares the test items.
 * Selection-change commands rebuild the test data through RedoInitializeTestData, InitializeData,
 * InitializeProfile, InitilizeProfile and InitialTestItem. Calculate, Degrade and CancelDegrade
 * recalculate against stepped accuracy grades, and RefreshErrorLineData feeds the as-found and
 * as-left charts. All of these share the base class's CalRecord, and most of them cast its UUTInfo
 * to TCIndicatorGaugeInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using Cal2.Windows.Mvvm;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration;

using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo.Process;

using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.DomainModel.TestConfiguration;

using System.Windows;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;

using Cal2Chart;
using Cal2Chart.Helper;

using Cal2.Wpf.Business.Helper;

using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.Process31XDataProgram.ViewModels
{
    using Environment = System.Environment;
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// NonShared gives each MEF import its own instance, so the record state below is never shared
    /// between two open screens; the export name is the contract other modules use to request this
    /// view model.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_TCIndicatorsVM_WithJJG617")]
    public class TCIndicatorsDataProgramViewModel_WithJJG617 : DataProgramViewModelBase
    {      
        /// <summary>
        /// Returns the view name fixed in the constructor; the same string is passed to the UUT,
        /// lab and standard command objects when a record is set up.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }
        private string _View;

        /// <summary>
        /// Set to a localized "new record" title by InitializeCalibrationRecord and to an "edit
        /// record" title by CreateByCalibrationRecord.
        /// </summary>
        public string Title
        {
            get { return _Title; }

            set { SetPropertyValue(ref _Title, value, "Title"); }
        }
        private string _Title;

        /// <summary>
        /// Filled by MEF composition after construction, so it is still null inside the
        /// constructor; it is handed to the command objects created once a record is assigned.
        /// </summary>
        [Import ]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Recreated each time a record is initialized or opened, bound to the CalRecord of that
        /// moment; a command kept from an earlier record would act on the old record.
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand 
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;

        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }
        private ManageStandardCommandTM _ManageStandardCommand;

        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }
        private ManageLabInfoCommandTM _ManageLabInfoCommand;

        /// <summary>
        /// Unlike the other three command objects, this one receives the view model itself rather
        /// than the visualizer, record and view name.
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }
        private ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// Fixed to five grades in the constructor; a plain auto-property, so replacing the list
        /// raises no change notification.
        /// </summary>
        public List<double> AccurateLevelList
        { get; set; }                              

        //被检表量程单位
        public string[] UUTRangeUnit
        {
            // Filled once in the constructor with the pressure unit values offered for the range
            // unit.
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }
        private string[] _UUTRangeUnit;

        //使用条件
        public List<ServiceConditionType> ServiceConditionList
        {
            // The service condition instances in this list are the ones the UUT info is made to
            // reference in CreateByCalibrationRecord and FormLoad, matched by ID.
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Built by InitializeAccuracyList in the global order of grades; Degrade walks this order,
        /// so the entry after the current grade is the next one tried.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        //介质
        public ObservableCollection<string> WorkMediumList
        {
            // The first entry is the default work medium for new UUT info and for loaded records
            // with an empty medium.
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }
        private ObservableCollection<string> _WorkMediumList;

        /// <summary>
        /// Public backing fields for IsShowFixedValueBox and IsAccurateEnabled: by default the
        /// fixed-value box is hidden and the accuracy selector shown, until CalTypeSelectionChanged
        /// switches them.
        /// </summary>
        public System.Windows.Visibility _IsShowFixedValueBox = Visibility.Collapsed;
        public System.Windows.Visibility _IsAccurateEnabled = Visibility.Visible;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// Offers resolutions as powers of ten from 1 down to 0.00001; ResolutionSelectionChanged
        /// refreshes the data's decimal digits when one is picked.
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// Filled in the constructor; no code in this class reads it back.
        /// </summary>
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, "SensorLinearTypeList"); }
        }
        private List<SensorLinearType> _SensorLinearTypeList;

        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, "SensorWorkLineList"); }
        }
        private List<SensorWorkLine> _SensorWorkLineList;

        public System.Windows.Visibility IsShowFixedValueBox
        {
            get { return _IsShowFixedValueBox; }
            set { SetPropertyValue(ref _IsShowFixedValueBox, value, "IsShowFixedValueBox"); }
        }
        public System.Windows.Visibility IsAccurateEnabled
        {
            get { return _IsAccurateEnabled; }
            set { SetPropertyValue(ref _IsAccurateEnabled, value, "IsAccurateEnabled"); }
        }

        /// <summary>
        /// The value entered when the base error calculation type is the fixed-value mode, which is
        /// when IsShowFixedValueBox becomes Visible.
        /// </summary>
        public double FixedValue
        {
            get { return _FixedValue; }
            set { SetPropertyValue(ref _FixedValue, value, "FixedValue"); }
        }

        private double _FixedValue;

        /// <summary>
        /// FormLoad replaces the UUT info's output signal unit name with the name of the matching
        /// entry here.
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        /// <summary>
        /// FormLoad uses the first entry's name as the power supply unit when the UUT info has
        /// none.
        /// </summary>
        public List<ElectricSignalUnit> PowerSupplyUnitList
        {
            get { return _PowerSupplyUnitList; }
            set { SetPropertyValue(ref _PowerSupplyUnitList, value, "PowerSupplyUnitList"); }
        }
        private List<ElectricSignalUnit> _PowerSupplyUnitList;

        /// <summary>
        /// 仪表精度等级CN
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            // Copied from the global TC indicator accuracy list in the constructor, so later
            // changes to that global list are not seen here.
            get { return _AccuracyGradeCN; }
            set { SetPropertyValue(ref _AccuracyGradeCN, value, "AccuracyGradeCN"); }
        }
        private ObservableCollection<double> _AccuracyGradeCN;

        /// <summary>
        /// A copy of the static calculation type list; loaded UUT info has its BaseErrorCalType
        /// swapped for the entry here with the same ID, so it holds the same instance CalTypeList
        /// holds.
        /// </summary>
        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get { return _CalTypeList; }
            set { SetPropertyValue(ref _CalTypeList, value, "CalTypeList"); }
        }
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;

        /// <summary>
        /// Mirrors IsShowNoPassExpander after each successful Calculate.
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }
        private bool _IsShowNoPassContent;


        /// <summary>
        /// Shown after Calculate only when the record's NoPassContent is non-empty; NewCalibration
        /// and InitilizeProfile hide it again.
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }
        private bool _IsShowNoPassExpander;

        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }
        private bool _IsLinearSensor;

        /// <summary>
        /// The three cycle flags follow the profile's Cycles: 3 shows all three, 2 shows the first
        /// two, and any other value shows only the first.
        /// </summary>
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }
        private bool _IsShowCycle1Data;

        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }
        private bool _IsShowCycle2Data;

        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }
        private bool _IsShowCycle3Data;

        #region Properties/Options or Settings

        /// <summary>
        /// Fixed requirement texts shown for the appearance check; the first item joins two
        /// sentences with the platform's newline.
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get
            {
                return "仪表的外形结构应完好。"+ Environment.NewLine + "仪表的名称、型号、规格、测量范围、分度号、制造厂名或商标、出厂编号、制造年月等均应有明确的标记。";
            }
        }

        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                return "仪表外露部件(端钮、面板、开关等)不应松动、破损；数字指示面板不应有影响读数的缺陷。";
            }
        }

        public string ApperanceCheckMsgThirdItem
        {
            get
            {
                return "仪表倾斜时内部不应有零件松动的相声。";
            }
        }

        public string ApperanceCheckMsgFourthItem
        {
            get
            {
                return "各开关、旋钮有规定的状态时，应具有相应的功能和一定的调节范围。";
            }
        }

        public string ApperanceCheckMsgFIfthItem
        {
            get
            {
                return "仪表显示值应清晰、无叠字、亮度应均匀，不应有不良、缺笔画等现象；小数点和极性、过载的状态显示应正确。";
            }
        }
        /// <summary>
        /// Fixed requirement text for the tightness check, giving the limit as 1% of the test
        /// pressure.
        /// </summary>
        public string TightnessMsgItem
        {
            get
            {
                return "压力值下降(或上升)不得超过试验压力的1% ";
            }
        }

        /// <summary>
        /// Fixed requirement text for insulation resistance, including the ambient temperature and
        /// humidity conditions.
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            get
            {
                return "在环境温度为15-35℃，相对湿度为45%-75%的条件下，仪表的电源、输入、输出、接地端子(或外壳)相互之间（输入端子与输出端子间不隔离的除外）的绝缘电阻应不低于20MG。";
            }
        }

        /// <summary>
        /// Fixed requirement text for insulation strength, referring to the test voltages of a
        /// table and a one-minute hold.
        /// </summary>
        public string InsulationStrengthMsgItem
        {
            get
            {
                return "在环境温度为15-35℃，相对湿度45%-75%的条件下，仪表的电源、输入、输出、接地端子(或外壳)相互之间(输入端子与输出端子间不隔离的除外)施加表1所规定的试验电压，保持1min应不出现击穿或飞狐现象。";
            }
        }


        #endregion

        #region Display

        /// <summary>
        /// Set true by GetMaxWaveError only when both as-found and as-left data exist.
        /// </summary>
        public bool IsShowWaveError
        {
            get { return _IsShowWaveError; }
            set { SetPropertyValue(ref _IsShowWaveError, value, "IsShowWaveError"); }
        }
        private bool _IsShowWaveError = false;

        /// <summary>
        /// Largest absolute difference between matching as-found and as-left readings, as computed
        /// by GetMaxWaveError.
        /// </summary>
        public double MaxWaveError
        {
            get { return _MaxWaveError; }
            set { SetPropertyValue(ref _MaxWaveError, value, "MaxWaveError"); }
        }
        private double _MaxWaveError;

        /// <summary>
        /// MaxWaveError rounded to the as-found data's UUT decimal digits, for display.
        /// </summary>
        public string MaxWaveErrorStr
        {
            get { return _MaxWaveErrorStr; }
            set { SetPropertyValue(ref _MaxWaveErrorStr, value, "MaxWaveErrorStr"); }
        }
        private string _MaxWaveErrorStr;

        #endregion
        #region Command

        /// <summary>
        /// Bound to FormLoad, so the view runs the load step through this command once a record has
        /// been assigned.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }


        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Declared but not created in the constructor, so it stays null.
        /// </summary>
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand CompensatingWire20CValueTextChangedCommand { get; private set; }

        #endregion

        /// <summary>
        /// Commands are created before the option lists; the lists must exist before a record is
        /// assigned, because InitializeUUTBaseInfo, CreateByCalibrationRecord and FormLoad look
        /// selections up in them.
        /// </summary>
        public TCIndicatorsDataProgramViewModel_WithJJG617()
            : base()
        {
            _View = "Cal2UI_PressureDataProgram_TCIndicator_WithJJG617_DataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);
            CompensatingWire20CValueTextChangedCommand = new DelegateCommand(CompensatingWire20CValueTextChanged);


            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // Must run before FormLoad, which replaces the UUT info's accuracy with the
            // AccuracyList entry of equal FSPercent.
            InitializeAccuracyList();
            SensorLinearTypeList = SensorLinearType.GetItems();
            SensorWorkLineList = SensorWorkLine.GetItems();
            OutputSignalUnitList = ElectricSignalUnit.GetPressureSensorUnits();
            PowerSupplyUnitList = ElectricSignalUnit.GetProUnits();
            AccuracyGradeCN = new ObservableCollection<double>(GlobalParam.Instance.Pro_TCIndicator.AccuracyList);
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Resolution choices from 1 to 0.00001, each a tenth of the one before.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // The thermocouple signal types and the temperature units used by the thermometer
            // region of this view model.
            TCSensorTypeList = TCSignalType.GetTCSignals();
            TemperatureUnitList = RTDSignalType.GetTemperatureList();
            AccurateLevelList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1.0 };
        }

        #region Commands

        /// <summary>
        /// 根据CalRecord数据初始化ViewModel.CalRecord的属性
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            //获取当前配置
            UUTConfiguration uutTConfiguration = record.UUTConfiguration;

            //初始CalibrationInfo
            CalibrationInfo calInfo = new CalibrationInfo();
            // Starts empty; it is replaced by the previous record's device list when one is found
            // below.
            calInfo.CalibrationDeviceList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.LabDevice>();

            //初始化TestProgramConfiguration
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();

            //初始化UUTBaseInfo
            UUTBaseInfo uutBaseInfo = new TCIndicatorGaugeInfo();

            // Used as the profile when no previous record exists; when one does, that record's
            // profile object is reused as-is.
            CalibrationProfileBase calibrationProfileBase = new CalibrationProfileBase();
            bool IsExistLast = false;
            //获取此仪表的上次校准记录
            CalibrationRecord temprecord = null;
            // A failed lookup is passed to the exception helper and temprecord stays null, so the
            // method continues as if there were no previous record.
            try
            {
                temprecord = DataAccess.DataClass.CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTConfiguration.UUTTypeID, uutTConfiguration.ID);
            }
            catch (Exception ex)
            {
                ModuleBase.ExceptionHelper.HandleException(ex, false);
            }
            // With a previous record, its UUT info, profile and device list are carried into the
            // new record; only verifier and calibration date are refreshed.
            if (temprecord != null)//有上次校准记录
            {
                //如果存在上次校准记录，则将上次校准记录中的UUTInfo作为这次加载的UUTInfo
                uutBaseInfo = temprecord.UUTInfo;
                // The UUT type is looked up again by ID through the helper, so the new record
                // references the helper's instance rather than the one stored with the old record.
                uutBaseInfo.UUTType = UUTTypeHelper.GetUUTType(temprecord.UUTInfo.UUTType.UUTTypeID);
                (uutBaseInfo as TCIndicatorGaugeInfo).BaseErrorCalType = CalTypeList.First(t => t.ID == (temprecord.UUTInfo as TCIndicatorGaugeInfo).BaseErrorCalType.ID);
                //直接重复使用
                //从TestData中取Profile
                calibrationProfileBase = temprecord.TestData.Profile;
                //验证员赋值当前登陆名
                calibrationProfileBase.Verifier = GlobalParam.Instance.LoginUser.FullName;
                //校准日期赋值当前时间
                calibrationProfileBase.CalibrationDate = DateTime.Now;
                // The previous record's device list object is reused directly, not copied.
                calInfo.CalibrationDeviceList = temprecord.CalibrationInfo.CalibrationDeviceList;
                // This flag makes InitializeUUTBaseInfo keep the reused UUT info, and later
                // reattaches the configuration's profile to TestData.
                IsExistLast = true;
            }
            //初始化UUTBaseInfo
            uutBaseInfo = this.InitializeUUTBaseInfo(uutBaseInfo, uutTConfiguration, IsExistLast);

            //初始化TestProgramConfiguration
            testProgramConfiguration = InitializeTestProgramConfiguration(testProgramConfiguration, record, uutTConfiguration, uutBaseInfo, calibrationProfileBase);

            //初始化CalibrationInfo
            calInfo = InitializeCalibrationInfo(calInfo, uutTConfiguration, uutBaseInfo);

            //CalRecord赋值
            CalRecord = record;
            // Marks the record as a JJG calibration-mode record.
            CalRecord.JJGCalibrationMode = true;
            // record and CalRecord are the same object at this point, so these pairs leave the
            // record holding the calInfo, configuration and UUT info built above.
            record.CalibrationInfo = new CalibrationInfo();
            record.CalibrationInfo = calInfo;
            CalRecord.TestConfiguration = new TestProgramConfiguration();
            CalRecord.TestConfiguration = testProgramConfiguration;
            CalRecord.UUTInfo = new UUTBaseInfo();
            CalRecord.UUTInfo = uutBaseInfo;
            // The command objects are created only after CalRecord is fully assigned, because each
            // one captures CalRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            //初始化TestData
            CalRecord.AsFoundData = new Process_TC_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJG617 = true };
            // Passing true makes InitializeData replace the configuration's profile with
            // InitializeProfile's result and create a fresh test data object that keeps only the
            // DataType of the one passed in and uses the global pressure sensor accuracy grades.
            CalRecord.AsFoundData = this.InitializeData(CalRecord.AsFoundData, true);

            CalRecord.AsLeftData = new Process_TC_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, new AccuracyGradesSetting()) { IsJJG617 = true };
            CalRecord.AsLeftData = this.InitializeData(CalRecord.AsLeftData, true);
            //测试数据的类型
            CalRecord.AsFoundData.DataType = CalRecord.AsLeftData.DataType = TestDataType.AsFoundAndAsLeft;
            (CalRecord.AsFoundData as Process_TC_Indicator_TestData).IsAllValueCalculatedValid = (CalRecord.AsFoundData as Process_TC_Indicator_TestData).IsAllValueCalculatedValid = false;
            // The as-left data built above is dropped, so a new record starts with as-found data
            // only; FormLoad then sets IsAsLeftDataHasValue to false.
            CalRecord.AsLeftData = null;

            // When the last record's profile was reused, the TestData profile is pointed at the
            // configuration's profile, which InitializeData has just rebuilt through
            // InitializeProfile.
            if (IsExistLast)
            {
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;
            }
            // Localized title for a new TC indicator record.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_NEWTCINDICATORCALRECORD");
        }

        /// <summary>
        /// Fills either the passed CalibrationInfo or a new one when x is null; the norm list is
        /// rebuilt from the configuration each time, and the first norm supplies the record's norm
        /// code and name.
        /// </summary>
        private CalibrationInfo InitializeCalibrationInfo(CalibrationInfo x, UUTConfiguration uutTConfiguration, UUTBaseInfo uutBaseInfo)
        {
            CalibrationInfo calInfo = new CalibrationInfo();
            if (x != null)
            {
                calInfo = x;
            }

            //校准模块
            calInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            if (uutTConfiguration.IndustryNorms != null)
            {
                // Each industry norm of the configuration is wrapped in a
                // SerializableIndustryNorm, in the collection's enumeration order.
                for (int i = 0; i < uutTConfiguration.IndustryNorms.Count; i++)
                {
                    SerializableIndustryNorm entry = new SerializableIndustryNorm(uutTConfiguration.IndustryNorms.ToList()[i]);
                    calInfo.IndustryNormList.Add(entry);
                }
            }
            // With no norms, the norm code and name are left as they were.
            if (calInfo.IndustryNormList != null && calInfo.IndustryNormList.Count > 0)
            {
                calInfo.IndustryNormCode = calInfo.IndustryNormList[0].Code;
                calInfo.IndustryNormName = calInfo.IndustryNormList[0].Name;
            }

            //设置记录编号的来源
            SetRecordNo(calInfo, uutBaseInfo);
            //设置证书编号的来源
            calInfo.CertificateNo = "";
            //设置校准周期
            //设置校准周期的来源
            base.InitializeCalibrationInterval(calInfo, uutBaseInfo);
            // The due date comes from this calibration date, the interval value and the interval
            // type set by InitializeCalibrationInterval; reading CalIntervalValue.Value requires
            // that interval to be set, since .Value on an empty nullable throws.
            calInfo.CalibrationDate = DateTime.Now;
            calInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
            calInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calInfo.CalibrationDate, calInfo.CalIntervalValue.Value, calInfo.CalIntervalDateTypeObject);
            // Verification date, audit and upload fields start empty for a new record, and the
            // verifier is the logged-in user.
            calInfo.VerificationDate = null;
            calInfo.ReceivedDate = uutBaseInfo.ReceivedDate;
            //设置环境温湿度
            GlobalDAO.GetEnvironmentInfo(calInfo);
            //设置用户可编辑
            calInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            calInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calInfo.Auditor = null;
            calInfo.AuditStatus = null;
            calInfo.UploadStatus = null;
            calInfo.UploadDate = null;
            // The laboratory is the default one for the logged-in user's ID.
            calInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            // New records are Calibration business; CreateByCalibrationRecord maps Unknow to
            // Verification for records it opens.
            calInfo.BusinessType = BusinessType.Calibration;

            return calInfo;
        }

        /// <summary>
        /// Uses x, or a new configuration when x is null, and gives it the passed profile, or an
        /// empty one when profile is null; the record and UUT info become the single entries of its
        /// two lists.
        /// </summary>
        private TestProgramConfiguration InitializeTestProgramConfiguration(TestProgramConfiguration x, CalibrationRecord calibrationRecord, UUTConfiguration uutConfiguration, UUTBaseInfo uutBaseInfo, CalibrationProfileBase profile)
        {
            //初始化TestProgramConfiguration
            TestProgramConfiguration testProgramConfiguration = new TestProgramConfiguration();
            if (x != null)
            {
                testProgramConfiguration = x;
            }
            testProgramConfiguration.Profile = new CalibrationProfileBase();
            if (profile != null)
            {
                testProgramConfiguration.Profile = profile;
            }
            testProgramConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { calibrationRecord };
            testProgramConfiguration.Configuration = uutConfiguration;
            // The UUT type is copied only when the configuration has a current type; otherwise
            // whatever x already held is kept.
            if (uutConfiguration.CurrentUUTType != null)
            {
                testProgramConfiguration.UUTType = uutConfiguration.CurrentUUTType;
            }
            testProgramConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            testProgramConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo> { uutBaseInfo };
            return testProgramConfiguration;
        }

        /// <summary>
        /// Without a previous record, x is discarded and a fresh TCIndicatorGaugeInfo is built from
        /// the configuration and default lists; in both cases the sub type is resolved again and
        /// the service condition is set last.
        /// </summary>
        private UUTBaseInfo InitializeUUTBaseInfo(UUTBaseInfo x, UUTConfiguration uutConfiguration, bool IsExistLast)
        {
            UUTBaseInfo uutBaseInfo = new UUTBaseInfo();
            if (x != null)
            {
                uutBaseInfo = x;
            }
            if (!IsExistLast)
            {
                // The fresh info starts with empty name and factory number, which ValidBaseInfo
                // rejects until the user fills them in.
                uutBaseInfo = new TCIndicatorGaugeInfo();
                TCIndicatorGaugeInfo pInfo = uutBaseInfo as TCIndicatorGaugeInfo;
                uutBaseInfo.UUTType = uutConfiguration.CurrentUUTType;
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);
                uutBaseInfo.UUTName = string.Empty;
                uutBaseInfo.FactoryNo = string.Empty;
                TCIndicatorGaugeInfo tinfo = uutBaseInfo as TCIndicatorGaugeInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // FirstOrDefault yields null when the list has no entry with the default
                    // condition's ID.
                    tinfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    tinfo.WorkMeidum = WorkMediumList[0];
                }
            }
            // A missing sub type falls back to a fixed lookup; an existing one is looked up again
            // by its own ID, so the info holds the helper's instance.
            if (uutBaseInfo.SubUUTType == null)
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(31002010);
            else
                uutBaseInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(uutBaseInfo.SubUUTType.UUTTypeID);
            // The cast expects a TCIndicatorGaugeInfo: the fresh branch guarantees it, while the
            // reuse branch relies on the last record's UUT info being that type. The service
            // condition set here is the global default object itself and replaces the lookup made
            // earlier in the fresh branch.
            TCIndicatorGaugeInfo info = (uutBaseInfo as TCIndicatorGaugeInfo);
            info.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return uutBaseInfo;
        }

        /// <summary>
        /// 根据CalibrationRecord新建ViewModel
        /// </summary>
        /// <param name="record">校准记录</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // IsNew false stops RangeTextChanged from rebuilding the test data of a record that
            // already has results.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRO_EDITTCINDICATORCALRECORD");

            //CalRecord赋值
            CalRecord = record;
            // Records saved without a test configuration get a minimal one linked to the record
            // and its UUT configuration, with an empty profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // An Unknow business type is treated as Verification for opened records.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            // The first stored norm supplies the displayed norm code and name, as for new records.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // pInfo is used below without a null check, so the record's UUT info must be a
            // TCIndicatorGaugeInfo.
            TCIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;

            // Replaces the stored calculation type with the CalTypeList entry of the same ID, so
            // later reference comparisons and list selection see the same instance; with no match
            // the stored value is kept.
            for (int i = 0; i < CalTypeList.Count; i++)
            {
                if (pInfo.BaseErrorCalType.ID == CalTypeList[i].ID)
                {
                    pInfo.BaseErrorCalType = CalTypeList[i];
                    break;
                }
            }

            // Same ID-based swap for the service condition, using ServiceConditionList's instance.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // An Unknown condition falls back to the list entry matching the global default ID, or
            // null if none matches.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            // An empty work medium defaults to the first medium in WorkMediumList.
            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList[0];
            // Each existing data set is relinked to the record's UUT info object, and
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
            // Command objects are recreated for the opened record, as in
            // InitializeCalibrationRecord.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// Runs after a record is assigned; it sets each data set's accuracy grades and has-value
        /// flag, swaps the UUT info's selections for this view model's instances, then builds test
        /// items and cycle flags.
        /// </summary>
        public override void FormLoad()
        {
            PressureSensorInfo pti = CalRecord.UUTInfo as PressureSensorInfo;
            if (CalRecord.AsFoundData != null)
            {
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

            // The swaps below use FirstOrDefault, so a stored value with no matching list entry
            // becomes null.
            if (pti != null)
            {
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                //重新根据名称查找并赋值
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();

                if (string.IsNullOrEmpty(pti.PowerSupplyUnit))
                    pti.PowerSupplyUnit = PowerSupplyUnitList.FirstOrDefault().Name;
                // The stored output signal unit name must be present in OutputSignalUnitList: with
                // no match, FirstOrDefault returns null and reading Name throws.
                pti.OutputSignalUnit = OutputSignalUnitList.Where(t => t.Name == pti.OutputSignalUnit).FirstOrDefault().Name;
            }
            // The base load runs before the test items are built for both data sets;
            // InitialTestItem ignores a null data set.
            base.FormLoad();

            //初始化校准项            
            this.InitialTestItem(CalRecord.AsFoundData);
            this.InitialTestItem(CalRecord.AsLeftData);

            // Cycle flags follow TestData's profile: 3 cycles shows all three, 2 shows the first
            // two, otherwise only the first.
            if (CalRecord.TestData.Profile.Cycles == 3)
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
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

            // Syncs the fixed-value and accuracy visibility with the loaded calculation type.
            CalTypeSelectionChanged();
        }

        #endregion

        #region BatchCommand

        /// <summary>
        /// Runs the compensating-wire handler and then the base calculation; only a successful
        /// calculation updates the no-pass display and the degrade flag.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            CompensatingWire20CValueTextChanged();
            bool iscalpass = base.Calculate(isShowMessage);

            if (iscalpass)
            {
                // The no-pass expander and its content are shown only when the record has no-pass
                // text.
                if (string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                {
                    IsShowNoPassExpander = false;
                }
                else
                {
                    IsShowNoPassExpander = true;
                }
                IsShowNoPassContent = IsShowNoPassExpander;


                Process_TC_Indicator_TestData data;
                // As-left data takes precedence; as-found data is used only when no as-left data
                // exists.
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as Process_TC_Indicator_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as Process_TC_Indicator_TestData;
                }
                // Degrade becomes available when the chosen data set's calculated values do not
                // pass.
                IsShowDegrade = !data.GetIsDataCalcPass();
            }

            return iscalpass;
        }


        #endregion

        #region Degrade & Re-calibrate

        /// <summary>
        /// 获取波纹度最大误差
        /// </summary>
        public void GetMaxWaveError()
        {
            // Needs both data sets; every as-found set point is paired with every as-left set
            // point, and only pairs with equal SetPoint are kept. For example, cycle-1 ascending
            // readings of 10.02 and 10.00 give 0.02, descending readings of 9.97 and 10.00 give
            // -0.03, so MaxWaveError is 0.03.
            if (CalRecord.AsFoundData != null && CalRecord.AsLeftData != null)
            {
                Process_TC_Indicator_TestData AS_FOUND = CalRecord.AsFoundData as Process_TC_Indicator_TestData;
                Process_TC_Indicator_TestData AS_LEFT = CalRecord.AsLeftData as Process_TC_Indicator_TestData;
                //计算的标准值隔点相减
                List<double> waveErrorList = AS_FOUND.SourceProcessData.SelectMany(AS_FOUND_DATA => AS_LEFT.SourceProcessData, (SetPointAsFoundData, SetPointAsLeftData) => new { SetPointAsFoundData, SetPointAsLeftData })
                .Where(data => data.SetPointAsFoundData.SetPoint == data.SetPointAsLeftData.SetPoint).Select(data => (data.SetPointAsFoundData.DataCycle1.AscUUTValue - data.SetPointAsLeftData.DataCycle1.AscUUTValue)).ToList();
                List<double> waveErrorList1 = AS_FOUND.SourceProcessData.SelectMany(AS_FOUND_DATA => AS_LEFT.SourceProcessData, (SetPointAsFoundData, SetPointAsLeftData) => new { SetPointAsFoundData, SetPointAsLeftData })
               .Where(data => data.SetPointAsFoundData.SetPoint == data.SetPointAsLeftData.SetPoint).Select(data => (data.SetPointAsFoundData.DataCycle1.DescUUTValue - data.SetPointAsLeftData.DataCycle1.DescUUTValue)).ToList();

                // The ascending and descending differences are pooled; Max on an empty list
                // throws, so at least one set point must appear in both data sets.
                waveErrorList.AddRange(waveErrorList1);
                MaxWaveError = waveErrorList.Select(t => Math.Abs(t)).Max();
                // Rounded to the as-found data's UUT decimal digits for display.
                MaxWaveErrorStr = DecimalDigitsRound.Round(MaxWaveError, CalRecord.AsFoundData.UUTDecimalDigits);
                IsShowWaveError = true;
            }
            else
            {
                // Without both data sets the wave error is hidden and reset to zero.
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
            //缓存成原始记录  以便返回仍然可以降级
            PressureSensorInfo pitmInfo = CalRecord.UUTInfo as PressureSensorInfo;
            // The current grade is stored so CancelDegradeNotSave can restore it after a failed or
            // rejected degrade.
            pitmInfo.OriginalAccuracy = pitmInfo.Accuracy;

            // Each pass moves the grade one step along AccuracyList when it equals element i, then
            // recalculates. With a list of 0.1, 0.2 and 0.5 and a current grade of 0.1, i=0 tries
            // 0.2, and if that still fails, i=1 tries 0.5. Iterations before the current grade's
            // index recalculate with the grade unchanged; the last entry is never left.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                // The comparison is by reference, which works because FormLoad set the accuracy to
                // an AccuracyList instance.
                if (pitmInfo.Accuracy == AccuracyList[i])
                {
                    pitmInfo.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                // The first grade at which the calculation no longer asks for a degrade ends the
                // search.
                if (base.IsShowDegrade == false)
                {
                    base.IsShowCancelDegrade = true;
                    // Yes keeps the degraded grade and leaves cancel-degrade available; No
                    // restores the original grade.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pitmInfo.Accuracy)) == MessageBoxResult.Yes)
                    {
                        base.IsShowDegrade = false;
                    }
                    else
                    {
                        base.IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    return;
                }
            }

            // No grade passed, so the user is informed and the original grade is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// Restores the original grade and recalculates before the base cancel logic runs.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Relies on Degrade having stored OriginalAccuracy; the stored value is cleared after use
        /// and the data is recalculated with the restored grade.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureSensorInfo pitmInfo = CalRecord.UUTInfo as PressureSensorInfo;

            pitmInfo.Accuracy = pitmInfo.OriginalAccuracy;
            pitmInfo.OriginalAccuracy = null;

            base.IsShowCancelDegrade = false;

            Calculate(false);
        }

        #endregion


        #region ProtectedMethod

        /// <summary>
        /// After the base reset, the no-pass expander is hidden again.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Lets the user edit a copy of the current profile in a helper dialog and applies the
        /// result to both data sets; nothing changes when there is no test data or UUT info, or
        /// when the dialog is not confirmed.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (CalRecord.TestData == null)
                return;
            // The cast yields null when the current profile is not a
            // TCIndicatorCalibrationProfile.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as TCIndicatorCalibrationProfile;

            if (CalRecord.UUTInfo == null)
                return;
            UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            // The last profile is offered only while the record has no Pass or UnPass result.
            bool IsWithLastProfile = true;
            if (CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    IsWithLastProfile = false;
            }

            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, IsWithLastProfile, MyViewWindow, "");
            if (!helper.IsOK)
                return;
            profile = helper.Profile;

            // Marks the record as not calculated, since the new profile invalidates earlier
            // results.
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

        /// <summary>
        /// Wraps each global pressure sensor accuracy value in a verification-level
        /// PressureAccuracy, keeping the global order; for example, values 0.1 and 0.25 give two
        /// entries in that order.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accuracies = GlobalParam.Instance.PressureSensor.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracies.Length; i++)
            {
                PressureAccuracy an = new PressureAccuracy();
                an.FSPercent = accuracies[i];
                an.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(an);
            }
        }

        /// <summary>
        /// With initialAllInfo true, the profile is rebuilt and a new test data object replaces the
        /// one passed in, keeping only its DataType; with false, the existing object only has its
        /// digits, accuracy grades and result refreshed.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            TCIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;
            //初始化测试数据
            if (initialAllInfo)
                CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            if (data != null)
            {
                // The data type is saved first because the new object created below would not
                // carry it.
                TestDataType oldDataType = data.DataType;

                //当校准方法发生变化时，测试数据需要重新创建
                if (initialAllInfo)
                {
                    data = new Process_TC_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy) { IsJJG617 = true };
                }
                data.DataType = oldDataType;
                // UUT decimal digits come from the resolution, and reference values keep one more
                // digit; two UUT digits give three reference digits.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);

                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSensor.Accuracy;
                // Resetting the result to InCalibration makes the data count as not yet
                // calculated.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                // Only a full rebuild regenerates the profile's set points and test items.
                if (initialAllInfo)
                {
                    this.InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// Builds a fresh profile and test data of the requested type, then fills its set points
        /// and test items.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            TCIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;
            ////初始化校准点集；给profile添加校准点集
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);

            //初始化测试数据
            TestDataBase data = new Process_TC_Indicator_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSensor.Accuracy) { IsJJG617 = true };
            data.DataType = dataType;

            // Reference digits here follow the UUT digits set by the test data constructor, not by
            // the resolution as in InitializeData.
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);

            InitialTestItem(data);

            return data;
        }

        #endregion

        #region PrivateMethod

        /// <summary>
        /// Selects the calibration items for the UUT's current service condition, keeping a
        /// serialized copy of them in the record, and passes them to the test data; a null data set
        /// is ignored.
        /// </summary>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            TCIndicatorGaugeInfo dialInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;
            ObservableCollection<CalibrationItem> calibrationSpecsTemp = new ObservableCollection<CalibrationItem>();
            // On the first call the items matching the condition are taken from the configuration,
            // and a deep copy made by a binary serialize/deserialize round trip is stored in the
            // record.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                // In this branch the list passed on below holds the configuration's own item
                // objects, while the record stores the copies.
                calibrationSpecsTemp = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(calibrationSpecsTemp));
            }
            else
            {
                // Later calls use the items already stored in the record for this condition, so
                // edits saved in the record win over the configuration.
                calibrationSpecsTemp = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                if (calibrationSpecsTemp.Count == 0)
                {
                    // Items for a condition not yet stored are copied from the configuration and
                    // kept in the record alongside the items already stored.
                    calibrationSpecsTemp = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition))));
                    foreach (var item in calibrationSpecsTemp)
                        CalRecord.CalibrationInfo.CalibrationItemConfig.Add(item);
                }
            }


            // Only TC indicator test data receives the items; other data types are skipped.
            Process_TC_Indicator_TestData indata = testdata as Process_TC_Indicator_TestData;
            if (indata != null)
            {
                indata.InitialCalibrationItems(calibrationSpecsTemp);
            }
        }

        /// <summary>
        /// Reuses the current TC profile object when TestData has one, otherwise starts a new one,
        /// then overwrites range, unit, one cycle, five set points and symmetric division before
        /// regenerating the points from the configuration.
        /// </summary>
        private TCIndicatorCalibrationProfile InitializeProfile(TCIndicatorGaugeInfo pInfo)
        {
            TCIndicatorCalibrationProfile profile = new TCIndicatorCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is TCIndicatorCalibrationProfile)
            {
                //复用当前Profile
                profile = (CalRecord.TestData.Profile as TCIndicatorCalibrationProfile);
            }

            profile.UpValue = pInfo.UpValue;
            profile.DownValue = pInfo.DownValue;
            profile.ValueUnit = pInfo.UnitSelected.Display;
            // These fixed values replace whatever the reused profile held, including a cycle count
            // chosen in NewCalibrationProfile.
            profile.Cycles = 1;
            profile.SetPointNumber = 5;
            profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            return profile;
        }

        /// <summary>
        /// Profile变化时，重新初始化TestData中的PressureSet/PressureCycle
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // A null data set is ignored; otherwise the data regenerates its set points from its
            // profile.
            if (data == null)
                return;

            Process_TC_Indicator_TestData tdata = data as Process_TC_Indicator_TestData;
            if (tdata != null)
            {
                tdata.InitilizeProfile(true);
            }

            // The configuration adopts the data set's profile, so the cycle flags below follow the
            // last data set initialized.
            CalRecord.TestConfiguration.Profile = tdata.Profile;
            if (CalRecord.TestConfiguration.Profile.Cycles == 3)
                IsShowCycle1Data = IsShowCycle2Data = IsShowCycle3Data = true;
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

            // The no-pass expander is hidden because results from the old profile no longer apply.
            IsShowNoPassExpander = false;

        }

        /// <summary>
        /// Applies InitializeData to whichever data sets exist; false only refreshes digits and
        /// grades, while true rebuilds the profile and data.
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

        #region Validate
        /// <summary>
        /// Starts from the base result and appends one localized line per failed check, each ending
        /// in CRLF; any failed check sets the result to false, and it is never set back to true.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool Result = true;
            Result = base.ValidBaseInfo(ref errorMessage);
            TCIndicatorGaugeInfo pInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;

            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                Result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                Result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (CalRecord.UUTInfo != null)
            {
                if (CalRecord.UUTInfo is TCIndicatorGaugeInfo)
                {
                    // A null compensating-wire correction is reported, so a value must be entered
                    // even when it is zero.
                    if ((CalRecord.UUTInfo as TCIndicatorGaugeInfo).CompensatingWire20CValue == null)
                    {
                        Result = false;
                        errorMessage += "补偿导线修正值" + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                    }
                }
            }

            // NaN bounds fail; otherwise the range fails only when a bound is positive and Down is
            // not below Up. For example, 0 to 1200 passes, 100 to 50 fails, and 0 to 0 passes
            // because neither bound is positive.
            if (double.IsNaN(pInfo.DownValue) || double.IsNaN(pInfo.UpValue) || (pInfo.DownValue > 0 || pInfo.UpValue > 0) && pInfo.DownValue >= pInfo.UpValue)
            {
                Result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Resolution must be a positive number; NaN and zero both fail.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                Result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return Result;
        }
        #endregion

        #region Event

        /// <summary>
        /// Overridden with an empty body, so the base binding behaviour does not run for this data
        /// type.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            //这个方法纯粹是为了子类重构方便
        }

        /// <summary>
        /// A new sensor type only rebuilds the test items of both data sets; the profile and data
        /// are kept.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            this.InitialTestItem(CalRecord.AsFoundData);
            this.InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// A resolution change refreshes decimal digits and grades without rebuilding set points;
        /// it does nothing while no UUT info is present.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            if (CalRecord.UUTInfo == null)
                return;
            RedoInitializeTestData(false);

        }

        /// <summary>
        /// The items depend on the service condition, so both data sets get their items rebuilt.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            this.InitialTestItem(CalRecord.AsFoundData);
            this.InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// Only new records rebuild profile and data on a range edit, since the set points come
        /// from the range; opened records keep their data.
        /// </summary>
        private void RangeTextChanged()
        {
            if (IsNew)
            {
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// The range unit is taken from the unit of the range's lower bound, then digits and grades
        /// are refreshed.
        /// </summary>
        private void RangeUnitSelectionChanged()
        {

            PressureSensorInfo uutInfo = CalRecord.UUTInfo as PressureSensorInfo;
            uutInfo.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(uutInfo.Range.Down.SUnit);
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// A grade change refreshes digits and grades on the existing data without rebuilding it.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Both accuracy-based calculation types show the accuracy selector and hide the
        /// fixed-value box, the fixed-value type does the reverse, and any other type leaves both
        /// unchanged. The checks compare against the static instances by reference.
        /// </summary>
        private void CalTypeSelectionChanged()
        {
            if ((CalRecord.UUTInfo as TCIndicatorGaugeInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate
                || (CalRecord.UUTInfo as TCIndicatorGaugeInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                IsShowFixedValueBox = Visibility.Collapsed;
                IsAccurateEnabled = Visibility.Visible;
            }
            else if ((CalRecord.UUTInfo as TCIndicatorGaugeInfo).BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                IsShowFixedValueBox = Visibility.Visible;
                IsAccurateEnabled = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Has no body; Calculate calls it before each calculation, and its command is bound to it.
        /// </summary>
        private void CompensatingWire20CValueTextChanged()
        {
        }
        #endregion
        #region 温度计

        /// <summary>
        /// Filled in the constructor from the RTD temperature unit list.
        /// </summary>
        public List<Selbera.Domain.Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }
        private List<Selbera.Domain.Unit> _TemperatureUnitList;

        /// <summary>
        /// Filled in the constructor with the thermocouple signal types.
        /// </summary>
        public List<TCSignalType> TCSensorTypeList
        {
            get { return _TCSensorTypeList; }
            set { SetPropertyValue(ref _TCSensorTypeList, value, "TCSensorTypeList"); }
        }
        private List<TCSignalType> _TCSensorTypeList;

        #endregion

        /// <summary>
        /// 刷新曲线模块
        /// </summary>
        public override void RefreshErrorLineData()
        {
            // The axes come from the UUT's output range and full-scale accuracy; each data set is
            // charted only when its pass check returns Pass or UnPass.
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            TCIndicatorGaugeInfo PressureInfo = CalRecord.UUTInfo as TCIndicatorGaugeInfo;
            SetHorizontalByRange(PressureInfo.OutputRangeUp, PressureInfo.OutputRangeDown);
            SetVerticalRangeByAccuracy(PressureInfo.OutputRangeUp, PressureInfo.OutputRangeDown, PressureInfo.FullScaleAccuracy);
            #region asFound
            if (CalRecord.AsFoundData != null)
            {
                CalibrationRecordTestItemStatus mStatus = CalRecord.AsFoundData.IsPass();
                if (mStatus == CalibrationRecordTestItemStatus.Pass || mStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                     Process_TC_Indicator_TestData data = CalRecord.AsFoundData as Process_TC_Indicator_TestData;
                    AsFoundChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    // The axis header placeholders are filled with empty strings.
                    string hor = "";
                    string ver = "";
                    AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hor);
                    AsFoundChartVerTitle = CombineVerticalHeader(ver);
                    ObservableCollection<ChartPoint> datalist = Process_TC_Indicator_TestData.GetChartPointList(data);
                    // A point list whose tolerances are all zero, or an empty one (All is true for
                    // an empty sequence), clears the chart instead of drawing it.
                    if (datalist.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = datalist;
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

            #region asLeft
            // Same handling for the as-left data and chart.
            if (CalRecord.AsLeftData != null)
            {
                CalibrationRecordTestItemStatus mStatus = CalRecord.AsLeftData.IsPass();
                if (mStatus == CalibrationRecordTestItemStatus.Pass || mStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    Process_TC_Indicator_TestData data = CalRecord.AsLeftData as Process_TC_Indicator_TestData;
                    AsLeftChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"), LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(data.UUTInfo.UUTType.UUTTypeID).ResxName), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AsLeftDATA"));
                    string hor = "";
                    string ver = "";
                    AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), hor);
                    AsLeftChartVerTitle = CombineVerticalHeader(ver);
                    ObservableCollection<ChartPoint> datalist = Process_TC_Indicator_TestData.GetChartPointList(data);
                    if (datalist.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = datalist;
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
        public void SetVerticalRangeByAccuracy(double up, double down, double resolution)
        {

            // The third argument receives the full-scale accuracy in percent. max is that percent
            // of the span, and x divides it back by the span, so x equals the accuracy: a span of
            // 0 to 100 with 0.5 gives max 0.5 and x 0.5. When up equals down, 0/0 makes x NaN.
            double max = Math.Abs(up - down) * resolution * 0.01;
            double x = Math.Abs(max / (up - down) * 100);
            // The range plus or minus x is the error limit for the accuracy grade.
            Microsoft.Research.DynamicDataDisplay.Charts.Range<double> range = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-x, x);//准确度级别误差限
            //为了曲线画得好看，将Y轴范围分别乘以2.2，使其超出边界
            VerticalRange =  new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(range.Min * 2.2, range.Max * 2.2); 
            // The minimum and maximum ranges are set to the same widened range, so the chart's
            // vertical range is fixed at plus or minus 2.2 times the limit, for example ±1.1 for a
            // limit of 0.5.
            MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(range.Min * 2.2, range.Max * 2.2); 
            MaxVerticalRange =  new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(range.Min * 2.2, range.Max * 2.2); 
        }

    }

    
}
