/*
 * View model for the blood pressure meter verification data program. It is exported for
 * composition under a fixed name and is not shared, so each screen gets its own instance. A record
 * enters in one of two ways: InitializeCalibrationRecord fills a new record with defaults, and
 * CreateByCalibrationRecord loads a saved one. In both cases, FormLoad then runs through
 * ActivateCommand. The lookup lists built in the constructor are the objects that the UUT info
 * must hold as its selected values, so every load path swaps saved values for list items by key.
 * Test data is built in a fixed order: InitializeProfile makes the set points, InitilizeProfile
 * makes one row per point and cycle, and InitialTestItem sets the check items and their
 * visibility. The selection-change commands re-run parts of that chain, and they rebuild data only
 * while the record is new.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Linq.Expressions;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// ViewModel for SphygmomanometerCalibrationView.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG270_2008_XYJDataProgramViewModel")]
    public class JJG270_2008_XYJDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// view name
        /// </summary>
        private string _View;

        /// <summary>
        /// Returns the view name fixed in the constructor. The manage commands receive this value
        /// each time they are rebuilt.
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
            
        }
        private string _Title;

        /// <summary>
        /// Set to a localized "new record" caption at the end of InitializeCalibrationRecord and to
        /// an "edit record" caption at the start of CreateByCalibrationRecord.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        /// <summary>
        /// The four manage commands are recreated whenever a record is initialized or loaded, so
        /// each one wraps the current CalRecord and never an earlier record.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        /// <summary>
        /// ManageUUTInfoCommand
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        /// <summary>
        /// _ManageStandardCommand
        /// </summary>
        private ManageStandardCommandTM _ManageStandardCommand;
        /// <summary>
        /// ManageStandardCommand
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        /// <summary>
        /// _ManageLabInfoCommand
        /// </summary>
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        /// <summary>
        /// ManageLabInfoCommand
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        /// <summary>
        /// _ManageTestDataCommand
        /// </summary>
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// ManageTestDataCommand
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        /// <summary>
        /// pressure display array
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// UUTRangeUnit
        /// </summary>
        public string[] UUTRangeUnit
        {
            // Filled once in the constructor from PressureUnit.GetPressureUnitValues and not
            // changed afterwards.
            get { return this._UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// _ServiceConditionList
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// Use Condition list
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            // The UUT info must hold an item from this list as its ServiceCondition. Both load
            // paths look the saved condition up by ID and store the list item in its place.
            // InitialTestItem also filters calibration items by this value.
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        private ObservableCollection<PressureAccuracy> _AccuracyList;

        /// <summary>
        /// Rebuilt from the global accuracy levels by InitializeAccuracyList. When an edited
        /// record's level is not among those values, CreateByCalibrationRecord appends it. Entries
        /// are matched to the UUT accuracy by FSPercent, not by reference.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, "AccuracyList"); }
        }

        private ObservableCollection<string> _WorkMediumList;

        /// <summary>
        /// Its first entry is the default work medium whenever the UUT info has none. Both load
        /// paths index it directly, so it must not be empty.
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        private List<MetrologyBase.PressureSensorType> _PressureSensorTypeList;

        /// <summary>
        /// A new record takes the first entry as its sensor type. Saved and reloaded records are
        /// matched to an entry by TypeID.
        /// </summary>
        public List<MetrologyBase.PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }

        private ObservableCollection<string> _ResolutionList;

        public ObservableCollection<string> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        private bool _IsSphygmomanometerMeter = false;

        /// <summary>
        /// True when the sub type's UUTTypeID is 10080001, which the inline comments mark as the
        /// mercury sphygmomanometer; they mark 10080002 as the dial gauge. The flag decides whether
        /// sensitivity or indicator smoothness is shown, and it is recomputed on every path that
        /// can change the sub type.
        /// </summary>
        public bool IsSphygmomanometerMeter
        {
            get { return _IsSphygmomanometerMeter; }
            set { SetPropertyValue(ref _IsSphygmomanometerMeter, value, "IsSphygmomanometerMeter"); }
        }

        private bool _IsShowNoPassContent = false;

        /// <summary>
        /// Calculate sets this flag and IsShowNoPassExpander to the same value, and
        /// CreateByCalibrationRecord turns it on when the saved record already has no-pass text.
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }
            set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); }
        }

        private bool _IsShowNoPassExpander = false;

        /// <summary>
        /// Hidden again by NewCalibration and whenever InitilizeProfile rebuilds the set point
        /// rows, because the earlier result no longer applies to the new rows.
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }
            set { SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander"); }
        }

        private bool _IsLinearSensor;

        public bool IsLinearSensor
        {
            get { return _IsLinearSensor; }
            set { SetPropertyValue(ref _IsLinearSensor, value, "IsLinearSensor"); }
        }

        private bool _IsShowCycle1Data;

        /// <summary>
        /// The three cycle flags come from the profile's Cycles. A value of 3 shows all three
        /// columns and 2 shows the first two. Any other value, including 1 or 0, shows only the
        /// first column.
        /// </summary>
        public bool IsShowCycle1Data
        {
            get { return _IsShowCycle1Data; }
            set { SetPropertyValue(ref _IsShowCycle1Data, value, "IsShowCycle1Data"); }
        }

        private bool _IsShowCycle2Data;

        public bool IsShowCycle2Data
        {
            get { return _IsShowCycle2Data; }
            set { SetPropertyValue(ref _IsShowCycle2Data, value, "IsShowCycle2Data"); }
        }

        private bool _IsShowCycle3Data;

        public bool IsShowCycle3Data
        {
            get { return _IsShowCycle3Data; }
            set { SetPropertyValue(ref _IsShowCycle3Data, value, "IsShowCycle3Data"); }
        }

        private Visibility _IsShowApperanceCheck = Visibility.Collapsed;

        /// <summary>
        /// Starts collapsed and stays that way until InitialTestItem finds the appearance check
        /// configured as InCalibration.
        /// </summary>
        public Visibility IsShowApperanceCheck
        {
            get { return _IsShowApperanceCheck; }
            set { SetPropertyValue(ref _IsShowApperanceCheck, value, "IsShowApperanceCheck"); }
        }

        /// <summary>
        /// Each of these message properties returns constant requirement text in Chinese for one
        /// check item. Texts with several clauses are joined with CRLF so that each clause starts
        /// on its own line.
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get
            {
                string message = "血压计、血压表的外壳应坚固，并能保护内部零件不受损伤和不沾染污秽；\r\n" +
                "新制造的血压计、血压表外壳的涂层、镀层应均匀光泽，并无明显剥落现象。"; //血压计、血压表的外壳应坚固，并能保护内部零件不受损伤和不沾染污秽；新制造的血压计、血压表外壳的涂层、镀层应均匀光泽，并无明显剥落现象。

                return message;
            }
        }

        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                string message = "血压计、血压表在适当的位置上应有产品名称、制造厂名或商标、制造计量器具许可证标志和编号、计量单位、产品编号、生产年月，并清晰可辨。";//血压计、血压表在适当的位置上应有产品名称、制造厂名或商标、制造计量器具许可证标志和编号、计量单位、产品编号、生产年月，并清晰可辨。
                return message;
            }
        }

        public string ApperanceCheckMsgThirdItem
        {
            get
            {
                string message = "血压计、血压表应具有以kPa和mmHg为计量单位的双刻度标度，其分度值分别为：0.5kPa和2mmHg，标度应正确、清晰；\r\n" +
               "血压计的水银示值管和血压表的表面应无色透明，其上不允许有明显妨碍读数的缺陷。";//血压计、血压表应具有以kPa和mmHg为计量单位的双刻度标度，其分度值分别为：0.5kPa和2mmHg，标度应正确、清晰；血压计的水银示值管和血压表的表面应无色透明，其上不允许有明显妨碍读数的缺陷。
                return message;
            }
        }

        public string ApperanceCheckMsgFourthItem
        {
            get
            {
                string message = "台式血压计外壳上盖和底座应扣合可靠、开启灵活；上盖开足后，水银示值管应处于垂直位置。\r\n" +
                "立式血压计在地面放置时应稳固；血压计计身门开启应灵活，受震时应无自行开启现象。\r\n" +
                "血压计水银示值管中的水银柱读数免得宽度应大于3mm。"; //台式血压计外壳上盖和底座应扣合可靠、开启灵活；上盖开足后，水银示值管应处于垂直位置。立式血压计在地面放置时应稳固；血压计计身门开启应灵活，受震时应无自行开启现象。血压计水银示值管中的水银柱读数免得宽度应大于3mm。
                return message;
            }
        }

        public string ApperanceCheckMsgFifthItem
        {
            get
            {
                string message = "血压表的指针指示端应伸入外圈短刻线的1/3~2/3处，指针与刻度盘平面间的距离为（1~2）mm。";
                return message;
            }
        }

        private Visibility _IsShowZeroError = Visibility.Collapsed;

        /// <summary>
        /// Made visible only when the configured ZeroError item is InCalibration, and it applies to
        /// both sub types.
        /// </summary>
        public Visibility IsShowZeroError
        {
            get { return _IsShowZeroError; }
            set { SetPropertyValue(ref _IsShowZeroError, value, "IsShowZeroError"); }
        }

        public string ZeroErrorMsgItem
        {
            get
            {
                string message = "血压计的贮汞瓶与大气相通后，汞柱读数面顶端应处于与零位刻度线相切的位置，允许误差为-0.2kPa~0.5kPa(-1.5mmHg~3.75mmHg)；\r\n" +
                "血压表的弹性敏感元件内腔与大气相通后，指针应在零位标志内。"; //血压计的贮汞瓶与大气相通后，汞柱读数面顶端应处于与零位刻度线相切的位置，允许误差为-0.2kPa~0.5kPa(-1.5mmHg~3.75mmHg)；血压表的弹性敏感元件内腔与大气相通后，指针应在零位标志内。
                return message;
            }
        }

        private Visibility _IsShowSensitivity = Visibility.Collapsed;

        /// <summary>
        /// Visible only for the mercury meter, and only when the configured Sensitivity item is
        /// InCalibration.
        /// </summary>
        public Visibility IsShowSensitivity
        {
            get { return _IsShowSensitivity; }
            set { SetPropertyValue(ref _IsShowSensitivity, value, "IsShowSensitivity"); }
        }

        public string SensitivityMsgItem
        {
            get
            {
                string message = "汞柱在快速下降中突然停顿时，其波动幅度不应小于0.3kPa(2.25mmHg)。";
                return message;
            }
        }

        private Visibility _IsShowTightness = Visibility.Collapsed;

        /// <summary>
        /// Drives the Tightness check, whose result is stored in the test data's leakproofness
        /// fields.
        /// </summary>
        public Visibility IsShowTightness
        {
            get { return _IsShowTightness; }
            set { SetPropertyValue(ref _IsShowTightness, value, "IsShowTightness"); }
        }

        public string TightnessMsgItem
        {
            get
            {
                string message = "橡皮球上的气阀旋钮旋转紧时应不漏气，旋松时应不脱落；回气阀应有止气作用；\r\n" +
                "血压计、血压表在1min内压力下降值：首次检定不应超过0.5kPa（3.75mmHg），后续检定和使用中检验不应超过0.8kPa(6mmHg)；\r\n" +
                "血压计的贮汞瓶不得漏汞，水银柱不得有翻泡现象。";//橡皮球上的气阀旋钮旋转紧时应不漏气，旋松时应不脱落；回气阀应有止气作用；血压计、血压表在1min内压力下降值：首次检定不应超过0.5kPa（3.75mmHg），后续检定和使用中检验不应超过0.8kPa(6mmHg)；血压计的贮汞瓶不得漏汞，水银柱不得有翻泡现象。
                return message;
            }
        }

        private bool _IsShowReadingError = false;

        /// <summary>
        /// InitialTestItem sets this to true every time it runs, because reading error is always
        /// marked InCalibration whatever the configuration says.
        /// </summary>
        public bool IsShowReadingError
        {
            get { return _IsShowReadingError; }
            set { SetPropertyValue(ref _IsShowReadingError, value, "IsShowReadingError"); }
        }

        private Visibility _IsShowIndicatorSmothness = Visibility.Collapsed;

        /// <summary>
        /// Visible only for the dial gauge, and only when the configured IndicatorSmothness item is
        /// InCalibration.
        /// </summary>
        public Visibility IsShowIndicatorSmothness
        {
            get { return _IsShowIndicatorSmothness; }
            set { SetPropertyValue(ref _IsShowIndicatorSmothness, value, "IsShowIndicatorSmothness"); }
        }

        public string IndicatorSmoothnessMsgItem
        {
            get
            {
                string message = "血压表指针偏转时应平稳，不应有跳动和停滞现象";
                return message;
            }
        }

        #region Command

        /// <summary>
        /// Bound to FormLoad in the constructor, so activating the view performs the load-time
        /// binding and visibility setup.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// Each selection-change command is wired in the constructor to one handler in the Command
        /// Event region. The handler either re-runs InitialTestItem or rebuilds the test data.
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand SensorLinearTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand UUTSubTypeSelectionChangedCommand { get; private set; }

        #endregion

        /// <summary>
        /// for construction
        /// </summary>
        public JJG270_2008_XYJDataProgramViewModel()
        {
            // The field is marked [Import], and composition fills imported fields after the
            // constructor has run. It is read only later, when the manage commands are created.
            _uiVisualizer = null;
            // Returned by View and passed to the manage commands.
            _View = "Cal2UI_PressureDataProgram_JJG270_2008_XYJDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);

            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            UUTSubTypeSelectionChangedCommand = new DelegateCommand(UUTSubTypeSelectionChanged);

            // The lookup lists are filled before any record method runs, because
            // InitializeCalibrationRecord and CreateByCalibrationRecord take defaults from them
            // and match saved values against them.
            UUTRangeUnit = MetrologyBase.PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = MetrologyBase.PressureSensorType.GetAllSensorTypes();
            // Builds the first AccuracyList. CreateByCalibrationRecord may append to this list,
            // while InitializeCalibrationRecord replaces it.
            InitializeAccuracyList();
        }
        /// <summary>
        /// _uiVisualizer
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Initializes the calibration record.
        /// </summary>
        /// <param name="record">The record.</param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base call runs first. Everything after it reads CalRecord and its
            // UUTConfiguration.
            base.InitializeCalibrationRecord(record);
            // The UUT info is replaced with a new SphygmomanometerInfo before the last-time data
            // lookup, so the later casts to SphygmomanometerInfo have an object of that type
            // unless the lookup puts another one there.
            CalRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.SphygmomanometerInfo();
            // When the lookup for earlier data of this UUT type and configuration reports false,
            // the record gets defaults: an empty device list, the mercury sub type, the first
            // entry of each list, a resolution of 0.5 and a range of 0 to 38 kPa.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<DomainModel.TestConfiguration.LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10080001);
                IsSphygmomanometerMeter = true;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                var info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo; 
                if (ServiceConditionList != null && ServiceConditionList.Count>0)
                {
                    // FirstOrDefault leaves the condition null if no entry has the global default
                    // ID. The condition is overwritten with the global default again further down
                    // anyway.
                    info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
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
                // These values match the kPa mercury branch in RangeUnitSelectionChanged, so a
                // fresh record starts where that handler would put it.
                info.Resolution = 0.5;
                info.Range.Down.P = 0;
                info.Range.Down.Unit = MetrologyBase.PressureUnit.kPa;
                info.Range.Up.P = 38;
                info.Range.Up.Unit = MetrologyBase.PressureUnit.kPa;
                info.Range.Unit = info.Range.Down.Unit;

            }
            // If the UUT info is not a SphygmomanometerInfo, the range stays Empty and the set
            // points below are not divided.
            var uutinfo = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;
            MetrologyBase.PressureRange range = MetrologyBase.PressureRange.Empty;
            if (uutinfo != null)
                range = uutinfo.Range;
            // A new profile always starts with two cycles, the global set point count and
            // symmetric division over the UUT range.
            CalRecord.TestConfiguration.Profile = new DomainModel.Calibration.Profiles.SphygmomanometerCalibrationProfile
            {
                Cycles = 2, //hysteresis test default Cycles=2
                SetPointNumber = GlobalParam.Instance.Sphygmomanometer.SetPointNumber,
                Range = range,
                DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric
            };
            if (!range.IsEmpty())
                CalRecord.TestConfiguration.Profile.AutoDivideSetPoints();
            // This as-found data is replaced later by InitializeData, which reads DataType from it
            // first. Setting AsFound here is therefore what makes the rebuilt object an as-found
            // set as well.
            CalRecord.AsFoundData = new JJG270_2008_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.Sphygmomanometer.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            // The sub type is fetched again through UUTTypeHelper by its ID, so the record holds
            // the helper's instance. A missing sub type falls back to the mercury meter.
            if (CalRecord.UUTInfo.SubUUTType == null)
            {
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10080001);
                IsSphygmomanometerMeter = true;
            }
            else
            {
                CalRecord.UUTInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(CalRecord.UUTInfo.SubUUTType.UUTTypeID);
                IsSphygmomanometerMeter = CalRecord.UUTInfo.SubUUTType.UUTTypeID == 10080001;
            }

            // The configuration's industry norms are copied into serializable entries, and the
            // first entry supplies the code and name shown on the record. With no norms, the list
            // is left empty and the code and name are not touched.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm norm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(norm);
            }

            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            DomainModel.Calibration.UUTInfo.SphygmomanometerInfo psi = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;

            // Rebuilding the list here means any Accuracy chosen above no longer belongs to it.
            // The following lines re-match it by FSPercent and fall back to the first entry when
            // nothing matches or when it was null.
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

            // The service condition is always reset to the global default, even when it came from
            // earlier data.
            psi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // The record number comes from the serial number store unless the user plugin profile
            // enables its own numbering. A null serial number leaves the record number empty.
            if (UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo == false)
            {
                SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID, CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);

                if (SerialNumber != null)
                    CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                CalRecord.CalibrationInfo.RecordNo = UserPlugin.UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
            }

            // The certificate number, verification date, auditor, audit and upload fields are
            // cleared, so a record that starts from earlier data does not inherit them.
            CalRecord.CalibrationInfo.CertificateNo = "";
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            // The interval is initialized before the due date is derived from the calibration date
            // (now), CalIntervalValue and the interval date type.
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;

            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.Sphygmomanometer.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // Every configured calibration item is copied into a new collection. InitialTestItem
            // later keeps only the items for the UUT's service condition.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // A record in JJG calibration mode is stored as Calibration; otherwise it is stored as
            // Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            // This full rebuild creates a new test data object, its profile, its set point rows
            // and its check item states.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData,true);
            // The commands are built last so that they wrap the record in its finished state.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPSPHYGMOMANOMETERCALRECORD");
        }
        /// <summary>
        /// Creates the by calibration record.
        /// </summary>
        /// <param name="record">The record.</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, InitialTestItem keeps saved Pass and UnPass verdicts, and
            // RedoInitializeTestData stops rebuilding data when the range, unit or accuracy
            // changes.
            this.IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITSPHYGMOMANOMETERCALRECORD");
            CalRecord = record;
            // The saved record must already have a SubUUTType; this line reads its ID without a
            // null check.
            IsSphygmomanometerMeter = CalRecord.UUTInfo.SubUUTType.UUTTypeID == 10080001;

            // A record saved without a test configuration gets a minimal one that points back to
            // this record, its configuration and its UUT type, with a base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new DomainModel.Calibration.Profiles.CalibrationProfileBase();
            }

            var businessType = CalRecord.CalibrationInfo.BusinessType;

            // An Unknow business type is treated as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;


            // The first saved industry norm again supplies the code and name shown on the record.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            DomainModel.Calibration.UUTInfo.SphygmomanometerInfo info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;

            // If the saved FSPercent is not among the global accuracy values, an entry with that
            // value is appended so the saved level can still be selected.
            if (!GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList.Contains(info.Accuracy.FSPercent))
            {
                PressureAccuracy c = new PressureAccuracy();
                c.FSPercent = info.Accuracy.FSPercent;
                c.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(c);
            }

            // Unit objects are looked up from the stored SUnit strings of both limits, and the
            // range unit follows the lower limit.
            info.Range.Down.Unit = MetrologyBase.Unit.GetUnit(info.Range.Down.SUnit);
            info.Range.Up.Unit = MetrologyBase.Unit.GetUnit(info.Range.Up.SUnit);
            info.Range.Unit = info.Range.Down.Unit;

            // Each saved value is swapped for the list instance with the same key, FSPercent here
            // and ID or TypeID below. The first match wins, and if there is no match the saved
            // object is kept.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (info.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    info.Accuracy = AccuracyList[i];
                    break;
                }
            }

            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (info.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    info.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // A service condition still equal to Unknown after matching is replaced by the list
            // entry with the global default ID, or by null if no entry has that ID.
            if (info.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            // A record without a work medium gets the first list entry, as a new record does.
            if (string.IsNullOrEmpty(info.WorkMeidum))
                info.WorkMeidum = WorkMediumList[0];

            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (info.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    info.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            // Both data sets are pointed at the loaded UUT info, and the record is marked as
            // calculated whenever either set exists.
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

            // The no-pass content is shown as soon as a saved record carries no-pass text.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;


            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }
        /// <summary>
        /// When form loaded execute here.
        /// </summary>
        public override void FormLoad()
        {
            // If the UUT info is not a SphygmomanometerInfo, the cast gives null and the
            // re-binding block below is skipped.
            DomainModel.Calibration.UUTInfo.SphygmomanometerInfo info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;
            if (CalRecord.AsFoundData != null)
            {
                // Accuracy grades are refreshed from the global settings on every load, and the
                // HasValue flags record which data sets exist.
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.Sphygmomanometer.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.Sphygmomanometer.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;


            if (info != null)
            {
                // Selected values are re-bound to the current list items by key. If a list has no
                // match, FirstOrDefault sets that property to null. Each saved value must be
                // non-null before this runs.
                info.ServiceCondition = ServiceConditionList.Where(t => t.ID == info.ServiceCondition.ID).FirstOrDefault();
                info.Accuracy = AccuracyList.Where(t => t.FSPercent == info.Accuracy.FSPercent).FirstOrDefault();
                info.SensorType = PressureSensorTypeList.Where(t => t.TypeID == info.SensorType.TypeID).FirstOrDefault();
            }

            // The base load runs after the selections are restored and before the check items are
            // set up for both data sets.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            // Column visibility is taken from CalRecord.TestData's profile, using the same rule
            // InitilizeProfile applies to the configuration profile.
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
                IsShowCycle3Data = IsShowCycle2Data = false;
            }
        }
        /// <summary>
        /// Calculates the specified is show message.
        /// </summary>
        /// <param name="isShowMessage">if set to <c>true</c> [is show message].</param>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            // Only a successful base calculation updates the no-pass display. A failed one leaves
            // the display as it was.
            bool result = base.Calculate(isShowMessage);

            if (result)
            {
                // The expander opens when no-pass text exists or when IsEditNoPassContent is set,
                // and the content follows it.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || IsEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
            }

            return result;
        }

        /// <summary>
        /// fro new calibration
        /// </summary>
        public override void NewCalibration()
        {
            // After the base reset, the no-pass expander is hidden and the record takes the
            // current global calibration mode. InitializeCalibrationRecord later reads that mode
            // to choose the business type.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }
        /// <summary>
        /// Calibrations the profile.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Without test data or UUT info, the method returns and nothing changes.
            if (CalRecord.TestData == null) return;
            // The profile is cloned so the helper works on a copy. The cast gives null if the
            // current profile is not a SphygmomanometerCalibrationProfile.
            DomainModel.Calibration.Profiles.CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as DomainModel.Calibration.Profiles.SphygmomanometerCalibrationProfile;
            if (CalRecord.UUTInfo == null) return;
            DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            Business.Helper.UUTCalProfileHelper helper = new Business.Helper.UUTCalProfileHelper(uut, profile, true);

            // If the helper does not report IsOK, both data sets keep their existing profile and
            // rows.
            if (!helper.IsOK) return;

            profile = helper.Profile;


            // The record is marked as not calculated because the rows rebuilt below start empty.
            CalRecord.CalibrationInfo.IsCalculation = false;
            // Both data sets receive the same profile object, so a later change to one data set's
            // profile is also seen by the other.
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

        #region Private

        private void InitializeAccuracyList()
        {
            // A new collection replaces the old one, and the setter publishes the change. Each
            // global FSPercent value becomes one VerificationLevel entry, in the global order.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            var list = GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                PressureAccuracy c = new PressureAccuracy();
                c.FSPercent = list[i];
                c.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(c);
            }
        }

        /// <summary>
        /// initialize Test data
        /// </summary>
        /// <param name="data">testdata object</param>
        /// <param name="initialAllInfo">if include initialize profile</param>
        /// <returns>Test data</returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The configuration profile is regenerated before the null check, so it changes even
            // when no data is passed in.
            var info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(info); //just use the first test data profile 
            // A null data set is returned as null.
            if (data != null)
            {
                // The type is read before the object may be replaced, so the rebuilt data keeps
                // its as-found or as-left role.
                TestDataType dataType = data.DataType;
                if (initialAllInfo)//if not initialAllInfo only change points List
                {
                    //initialize test data by new generated  profile 
                    data = new JJG270_2008_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.Sphygmomanometer.Accuracy);
                }
                data.DataType = dataType;
                // The UUT digits come from the resolution, and reference values carry one more
                // digit. For example, if the resolution gives 1 digit, reference values use 2.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.Sphygmomanometer.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                // Only a full rebuild recreates the set point rows and check items. A partial
                // rebuild, as used for resolution and accuracy changes, updates only the digits,
                // grades and result state of the existing object.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    //initialize Test item （not insure uuttype couldn't be changed）
                    InitialTestItem(data);
                }
            }
            return data;
        }

        public override TestDataBase NewTestData(TestDataType dataType)
        {
            var info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;
            // Unlike InitializeData, this always creates a new object. It also assigns the
            // regenerated profile to the data explicitly before building rows and check items.
            CalRecord.TestConfiguration.Profile = InitializeProfile(info);
            TestDataBase data = new JJG270_2008_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.Sphygmomanometer.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(data);

            //initialize Test item （not insure uuttype couldn't be changed）
            InitialTestItem(data);
            return data;
        }
        /// <summary>
        /// Initials the test item.
        /// </summary>
        /// <param name="testdata">The testdata.</param>
        private void InitialTestItem(TestDataBase testdata)
        {
           
            // A missing data set is skipped, which lets callers pass AsFoundData and AsLeftData
            // without checking them first.
            if (testdata == null) return;
            var dialInfo = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;
            // The meter flag is recomputed here, because the Sensitivity and IndicatorSmothness
            // branches below depend on it.
            IsSphygmomanometerMeter = dialInfo.SubUUTType.UUTTypeID == 10080001;

            ObservableCollection<DomainModel.TestConfiguration.CalibrationItem> list = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>();

            // On first use, the configuration items for the UUT's service condition are copied by
            // a binary serialize and deserialize round trip. Later edits to the record's item
            // states therefore do not touch the configuration objects. The stored copy then holds
            // only that service condition's items.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                list = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(list));
            }
            else
                list = new ObservableCollection<DomainModel.TestConfiguration.CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            // Test data that is not JJG270_2008_TestData gives a null item here.
            var item = testdata as JJG270_2008_TestData;


            MetrologyBase.CalibrationRecordTestItemStatus value = MetrologyBase.CalibrationRecordTestItemStatus.Unknown;
            DomainModel.TestConfiguration.CalibrationItem citem = null;


            // Each check below follows the same rule. If its configured item is InCalibration, the
            // check is shown and set to Pass when the record is new or the saved status is neither
            // Pass nor UnPass. Otherwise the check is hidden and, if the item exists, takes the
            // configured status.
            citem = list.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();            

            if (citem != null && citem.SelectedStatus.StatusID == MetrologyBase.CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowApperanceCheck = Visibility.Visible;
                // On an edited record, a saved Pass or UnPass verdict is kept. Any other status,
                // such as InCalibration, is reset so that all five appearance sub-items start at
                // Pass.
                if (IsNew || (item.TestItemOfAppearanceCheck != MetrologyBase.CalibrationRecordTestItemStatus.Pass
                            && item.TestItemOfAppearanceCheck != MetrologyBase.CalibrationRecordTestItemStatus.UnPass))
                {
                    item.TestItemOfAppearanceCheck = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                    item.IsPassFirstItem = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                    item.IsPassSecondItem = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                    item.IsPassThirdItem = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                    item.IsPassForthItem = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                    item.IsPassFifthItem = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                // Appearance is hidden because the item is missing or configured with another
                // status. An existing item's status ID is parsed into the test item, and a missing
                // item leaves the test item unchanged.
                IsShowApperanceCheck = Visibility.Collapsed;
                if (citem != null)
                    item.TestItemOfAppearanceCheck = MetrologyBase.CalibrationRecordTestItemStatus.Parse(citem.SelectedStatus.StatusID);
            }

            citem = list.Where(t => t.Code == "ZeroError").FirstOrDefault();
            if (citem != null && citem.SelectedStatus.StatusID == MetrologyBase.CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowZeroError = Visibility.Visible;
                if (IsNew || (item.TestItemOfIsPassZeroError != MetrologyBase.CalibrationRecordTestItemStatus.Pass
                            && item.TestItemOfIsPassZeroError != MetrologyBase.CalibrationRecordTestItemStatus.UnPass))
                {
                    item.IsPassZeroError = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                    item.TestItemOfIsPassZeroError = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowZeroError = Visibility.Collapsed;
                if (citem != null)
                    item.TestItemOfIsPassZeroError = MetrologyBase.CalibrationRecordTestItemStatus.Parse(citem.SelectedStatus.StatusID);
            }

            citem = list.Where(t => t.Code == "Sensitivity").FirstOrDefault();
            if (citem != null && citem.SelectedStatus.StatusID == MetrologyBase.CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                // Sensitivity is only shown for the mercury meter, but its Pass default is still
                // written for the dial gauge when the item is InCalibration.
                IsShowSensitivity = IsSphygmomanometerMeter ? Visibility.Visible : Visibility.Collapsed; //血压计显示，血压表隐藏灵敏度项目
                if (IsNew || (item.TestItemOfSensitivity != MetrologyBase.CalibrationRecordTestItemStatus.Pass
                            && item.TestItemOfSensitivity != MetrologyBase.CalibrationRecordTestItemStatus.UnPass))
                {
                    item.IsPassSensitivityItem = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                    item.TestItemOfSensitivity = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowSensitivity = Visibility.Collapsed;
                if (citem != null)
                    item.TestItemOfSensitivity = MetrologyBase.CalibrationRecordTestItemStatus.Parse(citem.SelectedStatus.StatusID);
            }


            citem = list.Where(t => t.Code == "Tightness").FirstOrDefault();            

            if (citem != null && citem.SelectedStatus.StatusID == MetrologyBase.CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowTightness = Visibility.Visible;
                if (IsNew || (item.TestItemOfLeakproofness != MetrologyBase.CalibrationRecordTestItemStatus.Pass
                            && item.TestItemOfLeakproofness != MetrologyBase.CalibrationRecordTestItemStatus.UnPass))
                {
                    item.IsPassLeakproofnessItem = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                    item.TestItemOfLeakproofness = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowTightness = Visibility.Collapsed;
                if (citem != null)
                    item.TestItemOfLeakproofness = MetrologyBase.CalibrationRecordTestItemStatus.Parse(citem.SelectedStatus.StatusID);
            }

            // Reading error is always set to InCalibration and shown, with no configuration
            // lookup.
            item.TestItemOfReadingError = MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;
            IsShowReadingError = true;

            citem = list.Where(t => t.Code == "IndicatorSmothness").FirstOrDefault();
            if (citem != null && citem.SelectedStatus.StatusID == MetrologyBase.CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                // Indicator smoothness is only shown for the dial gauge, while its status defaults
                // follow the same rule as the other checks.
                IsShowIndicatorSmothness = IsSphygmomanometerMeter ? Visibility.Collapsed : Visibility.Visible;//血压计不显示，血压表显示指针平稳度项目
                if (IsNew || (item.TestItemOfIndicatorSmothness != MetrologyBase.CalibrationRecordTestItemStatus.Pass
                            && item.TestItemOfIndicatorSmothness != MetrologyBase.CalibrationRecordTestItemStatus.UnPass))
                {
                    item.IsPassIndicatorSmothnessItem = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                    item.TestItemOfIndicatorSmothness = MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowIndicatorSmothness = Visibility.Collapsed;
                if (citem != null)
                    item.TestItemOfIndicatorSmothness = MetrologyBase.CalibrationRecordTestItemStatus.Parse(citem.SelectedStatus.StatusID);
            }

        }

        private DomainModel.Calibration.Profiles.SphygmomanometerCalibrationProfile InitializeProfile(DomainModel.Calibration.UUTInfo.SphygmomanometerInfo pInfo)
        {
            DomainModel.Calibration.Profiles.SphygmomanometerCalibrationProfile profile = new DomainModel.Calibration.Profiles.SphygmomanometerCalibrationProfile();
            // A new profile with two cycles is used only when the current test data has no
            // SphygmomanometerCalibrationProfile.
            profile.Cycles = 2; //hysteresis test default Cycles=2
            // CalRecord.TestData must be a sphygmomanometer profile for it to be reused.
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is DomainModel.Calibration.Profiles.SphygmomanometerCalibrationProfile)
            {
                // The existing profile object is reused, not copied. Its cycles, division method
                // and set point count are kept, its range is set to the UUT range and its points
                // are divided again, and the data that already holds it sees the new points at
                // once.
                profile = (CalRecord.TestData.Profile as DomainModel.Calibration.Profiles.SphygmomanometerCalibrationProfile);
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            else
            {
                // A fresh profile uses symmetric division with the global set point count over the
                // UUT range.
                profile.Range = pInfo.Range;
                profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.Sphygmomanometer.SetPointNumber;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            return profile;
        }

        /// <summary>
        /// initialize Test profile
        /// </summary>
        /// <param name="data">test data</param>
        protected override void InitilizeProfile(TestDataBase data)
        {
            JJG270_2008_TestData mdata = data as JJG270_2008_TestData;

            // Old rows are discarded and both collections start empty. Digits are taken again from
            // the UUT resolution, in the same way InitializeData does it.
            mdata.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            mdata.SetPointResult = new ObservableCollection<SphygmomanometerSetPointFinalResult>();
            mdata.PressureData = new ObservableCollection<RoundTripSphygmanometerSetPointData>();
            DomainModel.Calibration.UUTInfo.SphygmomanometerInfo info = mdata.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;

            mdata.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
            mdata.ReferenceDecimalDigits = mdata.UUTDecimalDigits + 1;

            // For every set point, one round-trip row is created per cycle. Each row is added both
            // to the point's result and to the flat PressureData list. For example, 5 points and 2
            // cycles give 10 rows with CycleIndex 1 to 2 and SequenceNumber 1 to 5, and 5 results
            // with 2 rows each.
            for (int i = 0; i < data.Profile.Points.Count; i++)
            {
                var sRes = new SphygmomanometerSetPointFinalResult(data);
                for (int j = 0; j < data.Profile.Cycles; j++)//简易数据结构插入
                {
                    var sData = new RoundTripSphygmanometerSetPointData();
                    sData.TestData = data;
                    sData.CycleIndex = j + 1;
                    sData.SequenceNumber = i + 1;
                    sData.SetPoint = data.Profile.Points[i].SetPoint;
                    sData.CalibrationPoint = data.Profile.Points[i];
                    sRes.SetPointDataList.Add(sData);
                    mdata.PressureData.Add(sData);
                }
                sRes.SequenceNumber = i + 1;
                sRes.SetPoint = data.Profile.Points[i].SetPoint;
                sRes.CalibrationPoint = data.Profile.Points[i];
                // The binding set point is the set point rounded to the reference digits. For
                // example, with 2 reference digits, a set point of 12.345 is bound as 12.35 under
                // normal rounding.
                sRes.CalibrationPoint.BindingSetPoint = DecimalDigitsRound.Round(data.Profile.Points[i].SetPoint, data.ReferenceDecimalDigits);

                mdata.SetPointResult.Add(sRes);
            }
            // The sequence on the finished result collection is set only after every point has
            // been added.
            SequencingService.SetCollectionSequence<SphygmomanometerSetPointFinalResult>(mdata.SetPointResult);

            // The configuration profile follows whichever data set was rebuilt last, and it is the
            // profile used for the column flags below.
            CalRecord.TestConfiguration.Profile = mdata.Profile;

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
                IsShowCycle3Data = IsShowCycle2Data = false;
            }

            // The no-pass expander is hidden because the rebuilt rows carry no result yet.
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// Rebuilds both existing data sets through InitializeData, but only while the record is
        /// new; saved records keep their data when the range, unit, accuracy or resolution changes.
        /// Passing true recreates the rows and check items, and false only refreshes digits and
        /// grades.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            //Redo initialize record points when new calibration
            if (IsNew)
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
        /// Valids the base info.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // Every failed check sets the result to false and appends one localized "must not be
            // empty" line. Checks do not stop at the first failure, so all problems are reported
            // together, after whatever the base added.
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);

            var info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PressureGaugeInfo;

            if (string.IsNullOrEmpty(info.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";//器具名称--不能为空！
            }

            if (info.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";//使用条件--不能为空！
            }

            if (!info.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";//准确度等级--不能为空！
            }

            // The range fails if either limit is NaN, the lower unit is missing, or the lower
            // limit is not below the upper one. The order check is skipped when both limits are at
            // most 0. For example, 0 to 38 passes, 40 to 38 fails, and 0 to 0 passes.
            if (double.IsNaN(info.Range.Down.P) || double.IsNaN(info.Range.Up.P) || info.Range.Down.Unit == null
                || (!(info.Range.Down.P <= 0 && info.Range.Up.P <= 0) && info.Range.Down.P >= info.Range.Up.P))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";//测量范围--不能为空！;
            }

            // The resolution must be a number greater than zero, so 0 and negative values are
            // rejected.
            if (double.IsNaN(info.Resolution) || info.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";//分度值(压力)--不能为空！
            }


            if (info.SensorType == MetrologyBase.PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";//测试方式--不能为空！
            }
            return result;
        }

        /// <summary>
        /// Initialize Binding pressure data from pressure.
        /// </summary>
        /// <param name="testData">The test data.</param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        #endregion Private

        #region Command Event

        /// <summary>
        /// A sensor type change only refreshes check items and visibility for both data sets; the
        /// rows are not rebuilt.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// A resolution change affects only decimal digits, so it uses a partial rebuild. UUT info
        /// that is not a SphygmomanometerInfo is ignored.
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            DomainModel.Calibration.UUTInfo.SphygmomanometerInfo info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;
            if (info == null) return;

            RedoInitializeTestData(false);
        }

        /// <summary>
        /// The calibration items are filtered by service condition, so a new condition can change
        /// which checks are shown and their defaults.
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        private void RangeTextChanged()
        {
            DomainModel.Calibration.UUTInfo.SphygmomanometerInfo info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;

            // A negative lower limit is reported through a message box run via DispatcherInvoke,
            // then clamped to 0 before the rebuild.
            if (info.Range.Down.P < 0)
            {
                DispatcherInvoke(() => ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RANGEDOWNLESSTHANZERO"))));
                info.Range.Down.P = 0;
            }

            // Any range edit fully rebuilds set points and rows for a new record.
            RedoInitializeTestData(true);
        }

        private void RangeUnitSelectionChanged()
        {
            DomainModel.Calibration.UUTInfo.SphygmomanometerInfo info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;
            // The sub type and range unit are read again here, because the defaults below depend
            // on both values.
            IsSphygmomanometerMeter = info.SubUUTType.UUTTypeID == 10080001;
            info.Range.Unit = MetrologyBase.Unit.GetUnit(info.Range.Down.SUnit);

            // Defaults by unit and sub type are 0.5 kPa resolution with 38 kPa for the mercury
            // meter or 40 kPa for the dial gauge, and 2 mmHg resolution with 285 or 300 mmHg. Any
            // other unit leaves the resolution and upper limit unchanged.
            if (info.Range.Unit == MetrologyBase.PressureUnit.kPa && info.SubUUTType.UUTTypeID == 10080001) //血压计，0~38kPa
            {
                info.Resolution = 0.5;
                info.Range.Up.P = 38;
            }

            if (info.Range.Unit == MetrologyBase.PressureUnit.kPa && info.SubUUTType.UUTTypeID == 10080002) //血压表，0~40kPa
            {
                info.Resolution = 0.5;
                info.Range.Up.P = 40;
            }

            if (info.Range.Unit == MetrologyBase.PressureUnit.mmHg && info.SubUUTType.UUTTypeID == 10080001) //血压计，0~285mmHg
            {
                info.Resolution = 2;
                info.Range.Up.P = 285;
            }

            if (info.Range.Unit == MetrologyBase.PressureUnit.mmHg && info.SubUUTType.UUTTypeID == 10080002) //血压表，0~300mmHg
            {
                info.Resolution = 2;
                info.Range.Up.P = 300;
            }

            // Passing true rebuilds the test data and its set point rows for the new range, and
            // only while the record is new.
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// An accuracy change only refreshes grades and digits on new records; the set points are
        /// left as they are.
        /// </summary>
        private void AccuracySelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// Unlike a unit change, a sub type change sets only the upper limit and leaves the
        /// resolution as it is.
        /// </summary>
        private void UUTSubTypeSelectionChanged()
        {
            DomainModel.Calibration.UUTInfo.SphygmomanometerInfo info = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.SphygmomanometerInfo;

            IsSphygmomanometerMeter = info.SubUUTType.UUTTypeID == 10080001;
            // Visibility is switched directly from the sub type here. InitialTestItem is not run,
            // so the check statuses are not reset.
            IsShowSensitivity = IsSphygmomanometerMeter ? Visibility.Visible : Visibility.Collapsed;
            IsShowIndicatorSmothness = IsSphygmomanometerMeter ? Visibility.Collapsed : Visibility.Visible;

            // The range unit again follows the lower limit's SUnit before the upper limit is
            // chosen from the same table as a unit change.
            info.Range.Unit = MetrologyBase.Unit.GetUnit(info.Range.Down.SUnit);

            if (info.Range.Unit == MetrologyBase.PressureUnit.kPa && info.SubUUTType.UUTTypeID == 10080001) //血压计
            {
                info.Range.Up.P = 38;
            }

            if (info.Range.Unit == MetrologyBase.PressureUnit.kPa && info.SubUUTType.UUTTypeID == 10080002) //血压表
            {
                info.Range.Up.P = 40;
            }

            if (info.Range.Unit == MetrologyBase.PressureUnit.mmHg && info.SubUUTType.UUTTypeID == 10080001)
            {
                info.Range.Up.P = 285;
            }

            if (info.Range.Unit == MetrologyBase.PressureUnit.mmHg && info.SubUUTType.UUTTypeID == 10080002)
            {
                info.Range.Up.P = 300;
            }

            // The test data and its point list are rebuilt from the new upper limit, and only for
            // a new record.
            RedoInitializeTestData(true);
        }

        #endregion
    }
}
