/*
 * Loads and saves the options of a pressure-transmitter station settings screen, on top of the
 * loading and saving done by PressureStationModeConfigBaseViewModel. Data-column and test-item
 * visibility flags go to the station config file, and stability-judgement and power-supply options
 * go to the calibration config file, all as INI keys. Each load and save method calls its base
 * implementation first and then handles this class's own keys. After station settings are loaded
 * or saved, GetDomainStationSetting copies the current values into the shared
 * PressureTransmitterStationSetting.Instance, so code reading that singleton sees the latest
 * choices. Two commands open modal dialogs through the imported IUIVisualizer: one picks the
 * power-supply type and one edits multiplex switch calibration settings.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Metro;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.Domain;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    /// <summary>
    /// 压力变送器工位模式设置视图模型
    /// </summary>
    public class PressureTransmitterStationModeConfigViewModel : PressureStationModeConfigBaseViewModel
    {
        #region Constructor

        /// <summary>
        /// Passes both arguments straight to the base class, then builds the two commands and fills
        /// SupplyTypeList from PressureTransmitterSupplyType.GetNewSupplyType. PowerSupplyType
        /// stays null here until something such as InitCalProfile assigns it.
        /// </summary>
        public PressureTransmitterStationModeConfigViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
            EditPressureTransimitterPowerSupplyTypeCommand = new DelegateCommand(EditPressureTransimitterPowerSupplyType);
            PressureMultiplexSwitchSettingsCommand = new DelegateCommand(PressureMultiplexSwitchSettings);
            SupplyTypeList = PressureTransmitterSupplyType.GetNewSupplyType();
        }

        #endregion

        #region Variables

        /// <summary>
        /// INI section under which InitCalProfile reads, and SaveCalProfile writes, the
        /// PowerSupplyType and PowerSupplyValue keys of the calibration config file.
        /// </summary>
        protected readonly string STATION_CAL_POWER_SUPPLY_CONFIG_SECTION = "PowerSupply";

        #endregion

        #region Properties

        #region protected property

        /// <summary>
        /// 工位模式设置文件路径。
        /// </summary>
        public override string StationConfigFilePath
        {
            // The file name is appended by plain string concatenation rather than Path.Combine.
            // The result is only a proper path when UserCalCenterStationConfigPath already ends
            // with a directory separator.
            get { return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "PressureTransmitterStationConfig.ini"; }
        }

        /// <summary>
        /// 校准设置文件路径。
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            // Path.Combine supplies the separator. InitCalProfile and SaveCalProfile both read and
            // write this path.
            get { return System.IO.Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PressureTransmitterCalibrationConfig.ini"); }
        }

        #endregion

        /// <summary>
        /// 设定值列显隐。
        /// </summary>
        private bool _SetPointVisibility;
        /// <summary>
        /// Column flags like this one are read in LoadStationSettings, written back as "1" or "0"
        /// in SaveStationSettings and copied to PressureTransmitterStationSetting.Instance by
        /// GetDomainStationSetting. The lambda identifies this property to SetPropertyValue.
        /// </summary>
        public bool SetPointVisibility
        {
            get
            {
                return _SetPointVisibility;
            }
            set
            {
                SetPropertyValue(ref _SetPointVisibility, value, () => SetPointVisibility);
            }
        }

        /// <summary>
        /// 参考值列显隐。
        /// </summary>
        private bool _ReferenceValueVisibility;
        public bool ReferenceValueVisibility
        {
            get
            {
                return _ReferenceValueVisibility;
            }
            set
            {
                SetPropertyValue(ref _ReferenceValueVisibility, value, () => ReferenceValueVisibility);
            }
        }

        /// <summary>
        ///允许误差列显隐。
        /// </summary>
        private bool _ToleranceVisibility;
        /// <summary>
        /// Unlike SetPointVisibility and ReferenceValueVisibility, this flag and the next three
        /// column flags are hidden unless the stored value is exactly "1", so a missing key hides
        /// them.
        /// </summary>
        public bool ToleranceVisibility
        {
            get
            {
                return _ToleranceVisibility;
            }
            set
            {
                SetPropertyValue(ref _ToleranceVisibility, value, () => ToleranceVisibility);
            }
        }

        /// <summary>
        /// 示值误差列显隐。
        /// </summary>
        private bool _IndicationErrorVisibility;
        public bool IndicationErrorVisibility
        {
            get
            {
                return _IndicationErrorVisibility;
            }
            set
            {
                SetPropertyValue(ref _IndicationErrorVisibility, value, () => IndicationErrorVisibility);
            }
        }

        /// <summary>
        /// 回程误差列显隐。
        /// </summary>
        private bool _HysteresisErrorVisibility;
        public bool HysteresisErrorVisibility
        {
            get
            {
                return _HysteresisErrorVisibility;
            }
            set
            {
                SetPropertyValue(ref _HysteresisErrorVisibility, value, () => HysteresisErrorVisibility);
            }
        }

        /// <summary>
        /// TAR列显隐。
        /// </summary>
        private bool _TARVisibility;
        public bool TARVisibility
        {
            get
            {
                return _TARVisibility;
            }
            set
            {
                SetPropertyValue(ref _TARVisibility, value, () => TARVisibility);
            }
        }

        /// <summary>
        /// 外观显隐
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;
        /// <summary>
        /// The test-item flags from here to TestItemOfStaticPressureVisibility live in the
        /// test-item visibility section rather than the data-column section. Each is shown unless
        /// its stored value is exactly "0".
        /// </summary>
        public bool TestItemOfAppearanceVisibility
        {
            get
            {
                return _TestItemOfAppearanceVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => TestItemOfAppearanceVisibility);
            }
        }

        /// <summary>
        /// 绝缘电阻
        /// </summary>
        private bool _TestItemOfInsulationResistanceVisibility;
        public bool TestItemOfInsulationResistanceVisibility
        {
            get
            {
                return _TestItemOfInsulationResistanceVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistanceVisibility, value, () => TestItemOfInsulationResistanceVisibility);
            }
        }

        /// <summary>
        /// 绝缘强度
        /// </summary>
        private bool _TestItemOfInsulationStrengthVisibility;
        public bool TestItemOfInsulationStrengthVisibility
        {
            get
            {
                return _TestItemOfInsulationStrengthVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationStrengthVisibility, value, () => TestItemOfInsulationStrengthVisibility);
            }
        }

        /// <summary>
        /// 密封性检查
        /// </summary>
        private bool _TestItemOfTightnessVisibility;
        public bool TestItemOfTightnessVisibility
        {
            get
            {
                return _TestItemOfTightnessVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTightnessVisibility, value, () => TestItemOfTightnessVisibility);
            }
        }

        /// <summary>
        /// 静压影响
        /// </summary>
        private bool _TestItemOfStaticPressureVisibility;
        public bool TestItemOfStaticPressureVisibility
        {
            get
            {
                return _TestItemOfStaticPressureVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfStaticPressureVisibility, value, () => TestItemOfStaticPressureVisibility);
            }
        }

        /// <summary>
        /// 编辑压力变送器供电类型的命令
        /// </summary>
        public IDelegateCommand EditPressureTransimitterPowerSupplyTypeCommand { get; private set; }

        #region Step 3.2


        /// <summary>
        /// 压力变送器供电类型的集合
        /// </summary>
        private List<PressureTransmitterSupplyType> _SupplyTypeList = null;
        /// <summary>
        /// Filled once by the constructor and handed, together with the current PowerSupplyType, to
        /// the selection dialog's view model.
        /// </summary>
        public List<PressureTransmitterSupplyType> SupplyTypeList
        {
            get { return _SupplyTypeList; }
            set
            {
                SetPropertyValue(ref _SupplyTypeList, value, () => SupplyTypeList);
            }
        }

        /// <summary>
        /// 已选供电类型实体
        /// </summary>
        private PressureTransmitterSupplyType _PowerSupplyType = null;
        /// <summary>
        /// Assigning a non-null type also sets ShowPowerSupplyValue, which is true only for
        /// VoltageOutputSuppluy. Assigning null stores null but leaves ShowPowerSupplyValue as it
        /// was.
        /// </summary>
        public PressureTransmitterSupplyType PowerSupplyType
        {
            get { return _PowerSupplyType; }
            set
            {
                if (null != value)
                {
                    ShowPowerSupplyValue = value == PressureTransmitterSupplyType.VoltageOutputSuppluy;
                }

                SetPropertyValue(ref _PowerSupplyType, value, () => PowerSupplyType);
            }
        }

        /// <summary>
        /// 供电电压界面是否显示
        /// </summary>
        private bool _ShowPowerSupplyValue;
        /// <summary>
        /// Has no INI key of its own. In this class only the PowerSupplyType setter changes it, so
        /// it follows whichever type was last assigned.
        /// </summary>
        public bool ShowPowerSupplyValue
        {
            get { return _ShowPowerSupplyValue; }
            set
            {
                SetPropertyValue(ref _ShowPowerSupplyValue, value, () => ShowPowerSupplyValue);
            }
        }

        /// <summary>
        /// 供电电压
        /// </summary>
        private double _PowerSupplyValue;
        /// <summary>
        /// Written with the double's default ToString and read back with
        /// DataConverter.ICStringToDouble. When the key is missing or does not convert,
        /// InitCalProfile leaves the value at 24.
        /// </summary>
        public double PowerSupplyValue
        {
            get { return _PowerSupplyValue; }
            set
            {
                SetPropertyValue(ref _PowerSupplyValue, value, () => PowerSupplyValue);
            }
        }

        #endregion

        /// <summary>
        /// 压力多路切换装置设置命令
        /// </summary>
        public IDelegateCommand PressureMultiplexSwitchSettingsCommand { get; private set; }

        /// <summary>
        /// Filled by MEF composition through the Import attribute and null until then. Both command
        /// handlers call it without a null check, so composition must have run before either
        /// command executes.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Methods

        #region private methods

        /// <summary>
        /// 对全局项目特殊属性进行数据映射
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            //子项目特殊属性

            PressureTransmitterStationSetting.Instance.BusinessTypeVisibility = BusinessTypeVisibility;
            // These first five assignments copy base-class properties; the rest copy this class's
            // own flags. A flag added to load and save but not here would not reach the shared
            // singleton.
            PressureTransmitterStationSetting.Instance.GlobalConfigBusinessType = GlobalConfigBusinessType;
            PressureTransmitterStationSetting.Instance.EnableSettingAdjustTypeAtStation = EnableSettingAdjustTypeAtStation;
            PressureTransmitterStationSetting.Instance.WorkMediumVisibility = WorkMediumVisibility;
            PressureTransmitterStationSetting.Instance.IsCalPlaceDisplayOnToolbar = IsCalPlaceDisplayOnToolbar;

            // This method runs at the end of LoadStationSettings and after the writes in
            // SaveStationSettings. The singleton therefore mirrors either what was just read or
            // what was just saved.
            PressureTransmitterStationSetting.Instance.SetPointVisibility = SetPointVisibility;
            PressureTransmitterStationSetting.Instance.ReferenceValueVisibility = ReferenceValueVisibility;
            PressureTransmitterStationSetting.Instance.ToleranceVisibility = ToleranceVisibility;
            PressureTransmitterStationSetting.Instance.IndicationErrorVisibility = IndicationErrorVisibility;
            PressureTransmitterStationSetting.Instance.HysteresisErrorVisibility = HysteresisErrorVisibility;
            PressureTransmitterStationSetting.Instance.TARVisibility = TARVisibility;
            PressureTransmitterStationSetting.Instance.TestItemOfAppearanceVisibility = TestItemOfAppearanceVisibility;
            PressureTransmitterStationSetting.Instance.TestItemOfInsulationResistanceVisibility = TestItemOfInsulationResistanceVisibility;
            PressureTransmitterStationSetting.Instance.TestItemOfInsulationStrengthVisibility = TestItemOfInsulationStrengthVisibility;
            PressureTransmitterStationSetting.Instance.TestItemOfTightnessVisibility = TestItemOfTightnessVisibility;
            PressureTransmitterStationSetting.Instance.TestItemOfStaticPressureVisibility = TestItemOfStaticPressureVisibility;
        }

        /// <summary>
        /// Copies the IsVisible flag of each DUT field configuration into the shared
        /// DUTFiledSetting.Instance, one assignment per field. It is an override, and nothing in
        /// this class calls it.
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTCategoryVisibility = DUTCategoryFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTNameVisibility = DUTNameFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.CustomerVisibility = CustomerFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ConsignationNoVisibility = ConsignationNoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTModelVisibility = DUTModelFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.FactoryNoVisibility = FactoryNoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ManufacturerVisibility = ManufacturerFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ServiceConditionVisibility = ServiceConditionFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.CalFeeVisibility = CalFeeFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoOneVisibility = ReserveNoOneFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoTwoVisibility = ReserveNoTwoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.SampleNoVisibility = SampleNoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTNoVisibility = DUTNoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTInstallLocationVisibility = DUTInstallLocationFieldConfig.IsVisible;

            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTInstallModeVisibility = DUTInstallModeFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ConnectionTypeVisibility = ConnectionTypeFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.OtherInformationVisibility = OtherInformationFieldConfig.IsVisible;
        }

        #endregion

        #region public methods

        /// <summary>
        /// 数据验证。
        /// </summary>
        public override bool ValidateBeforeSave()
        {
            // Adds no checks of its own; the outcome is entirely the base class's validation.
            return base.ValidateBeforeSave();
        }

        #endregion

        #region protected methods

        /// <summary>
        /// 加载工位配置文件信息。
        /// </summary>
        protected override void LoadStationSettings()
        {
            // Base station settings load first, then query-field settings, then this class's keys.
            // GetDomainStationSetting runs last so the singleton sees the values just read.
            base.LoadStationSettings();
            base.LoadQueryFieldSettings();
            //原始数据列表显示设置。
            SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") != "0";
            ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility") != "0";
            // An == "1" test instead hides the column for any value but "1". These four columns
            // therefore start hidden when their key is absent.
            ToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility") == "1";
            IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility") == "1";
            HysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility") == "1";
            TARVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility") == "1";
            // Test items use the != "0" rule, so each is shown when its key is missing.
            TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility") != "0";
            // This flag is read from the key TestItemOfIndicatorSmothnessVisibility, and
            // SaveStationSettings writes the same key. Changing the key in only one of the two
            // places would lose the stored value.
            TestItemOfInsulationResistanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility") != "0";
            TestItemOfInsulationStrengthVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfInsulationStrengthVisibility") != "0";
            TestItemOfTightnessVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfTightnessVisibility") != "0";
            TestItemOfStaticPressureVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStaticPressureVisibility") != "0";
            GetDomainStationSetting();
        }

        /// <summary>
        /// 保存工位配置文件信息。
        /// </summary>
        protected override bool SaveStationSettings()
        {
            // The base station settings are saved outside the try block. An exception there goes
            // to the caller instead of to ExceptionHelper.
            base.SaveStationSettings();
            try
            {
                //原始数据列表显示设置
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", SetPointVisibility ? "1" : "0");
                // Each flag is written as "1" or "0". The value reads back unchanged, because "1"
                // passes both the != "0" and the == "1" tests and "0" fails both.
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility", ReferenceValueVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility", ToleranceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility", IndicationErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility", HysteresisErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility", TARVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility", TestItemOfAppearanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility", TestItemOfInsulationResistanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfInsulationStrengthVisibility", TestItemOfInsulationStrengthVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfTightnessVisibility", TestItemOfTightnessVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStaticPressureVisibility", TestItemOfStaticPressureVisibility ? "1" : "0");

                // Query-field settings and the singleton update run only after every key has been
                // written. If any write throws, neither happens and the method returns false.
                base.SaveQueryFieldSettings();
                GetDomainStationSetting();
                return true;
            }
            catch (Exception ex)
            {
                // An exception from the writes is handed to ExceptionHelper.HandleException and
                // reaches the caller only as a false result.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// 加载校准配置文件信息。
        /// </summary>
        protected override void InitCalProfile()
        {
            // Base calibration settings load first. Each value below is then set from the file or
            // from its default, but when a stored value is present and fails to convert, the
            // earlier value is kept.
            base.InitCalProfile();
            var file = CalibrationConfigFilePath;
            string val = string.Empty;
            //是否判稳
            if (CanPressureControllerGetStable)
            {
                // This key is read only when the controller can judge stability itself, and only
                // "1" gives true. A missing key or other text gives false, while a controller that
                // cannot judge stability forces true below.
                val = INIFile.ReadINIValue(file, "JudgeStable", "IsReferenceJudgeStable");
                if (!string.IsNullOrEmpty(val))
                    IsReferenceJudgeStable = val == "1";
                else
                    IsReferenceJudgeStable = false;
            }
            else
            {
                IsReferenceJudgeStable = true;
            }

            //判稳系数
            val = INIFile.ReadINIValue(file, "JudgeStable", "StabilityParameter");
            // A missing key gives the default 0.01, but text that ICStringToDouble rejects leaves
            // StabilityParameter unchanged rather than falling back to 0.01.
            if (!string.IsNullOrEmpty(val))
            {
                double mydbl = double.NaN;
                if (DataConverter.ICStringToDouble(val, out mydbl))
                    this.StabilityParameter = mydbl;
            }
            else
            {
                StabilityParameter = 0.01;
            }

            //判稳系数
            val = INIFile.ReadINIValue(file, "JudgeStable", "AllowDeviationParameter");
            // The same rule as above applies here, but the default for a missing key is 1.
            if (!string.IsNullOrEmpty(val))
            {
                double mydbl = double.NaN;
                if (DataConverter.ICStringToDouble(val, out mydbl))
                    this.AllowDeviationParameter = mydbl;
            }
            else
            {
                AllowDeviationParameter = 1;
            }

            // Only exactly "1" enables the negative deviation; a missing key or any other text
            // disables it.
            val = INIFile.ReadINIValue(file, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(val))
                this.IsEnableNegativeAllowDeviationParameter =  (val=="1")? true: false;
            else
                this.IsEnableNegativeAllowDeviationParameter = false;

            //判稳系数
            val = INIFile.ReadINIValue(file, "JudgeStable", "NegativeAllowDeviationParameter");
            // A missing key gives 0.01, and an unconvertible value keeps the previous
            // NegativeAllowDeviationParameter.
            if (!string.IsNullOrEmpty(val))
            {
                double mydbl = double.NaN;
                if (DataConverter.ICStringToDouble(val, out mydbl))
                    this.NegativeAllowDeviationParameter = mydbl;
            }
            else
            {
                NegativeAllowDeviationParameter = 0.01;
            }

            //所取数个参数
            val = INIFile.ReadINIValue(file, "JudgeStable", "LimitDataSize");
            if (!string.IsNullOrEmpty(val))
            {
                int mydbl = 0;
                // Int32.TryParse accepts whole numbers only. For example, "9.5" leaves
                // LimitDataSize as it was, while a missing key gives 9.
                if (Int32.TryParse(val, out mydbl))
                    this.LimitDataSize = mydbl;
            }
            else
            {
                LimitDataSize = 9;
            }

            //采集时间
            val = INIFile.ReadINIValue(file, "JudgeStable", "LimitCollectionTime");
            // Whole numbers only, as with LimitDataSize. A missing key gives 3, and unparsable
            // text keeps the earlier value.
            if (!string.IsNullOrEmpty(val))
            {
                int mydbl = 0;
                if (Int32.TryParse(val, out mydbl))
                    this.LimitCollectionTime = mydbl;
            }
            else
            {
                LimitCollectionTime = 3;
            }
            #region 供电类型
            val = INIFile.ReadINIValue(file, STATION_CAL_POWER_SUPPLY_CONFIG_SECTION, "PowerSupplyType");

            // ManualPowerSupply is assigned first as the fallback. PowerSupplyType is therefore
            // non-null after this block, which SaveCalProfile relies on when it reads the ID.
            PowerSupplyType = PressureTransmitterSupplyType.ManualPowerSupply;
            int type = 0;
            if (!string.IsNullOrEmpty(val) && int.TryParse(val, out type))
            {
                // Only parsed numbers above 40 are looked up. For example, "41" is passed to Parse
                // and used if Parse returns a type, while "12", "abc" or an empty value keep
                // ManualPowerSupply. Because SaveCalProfile stores the type's ID, a type whose ID
                // is 40 or less reads back as ManualPowerSupply.
                if (type > 40)
                {
                    PressureTransmitterSupplyType select = PressureTransmitterSupplyType.Parse(type);
                    if (null != select)
                    {
                        PowerSupplyType = select;
                    }
                }
            }

            val = INIFile.ReadINIValue(file, STATION_CAL_POWER_SUPPLY_CONFIG_SECTION, "PowerSupplyValue");

            // Set to 24 before reading, so a missing or unconvertible value leaves 24.
            PowerSupplyValue = 24;
            if (!string.IsNullOrEmpty(val))
            {
                double data = double.NaN;
                if (DataConverter.ICStringToDouble(val, out data))
                    PowerSupplyValue = data;
            }

            #endregion
        }

        /// <summary>
        /// 保存校准配置文件信息。
        /// </summary>
        protected override bool SaveCalProfile()
        {
            // The power-supply keys are written only when the base save reports success, and the
            // base result is returned unchanged. An exception from these two writes is not caught
            // in this method.
            bool isSave = base.SaveCalProfile();
            if (isSave)
            {
                // Stores the type by its ID, which InitCalProfile reads back through the > 40
                // filter. PowerSupplyType must be non-null here because its ID is read directly.
                INIFile.WriteINIValue(CalibrationConfigFilePath, STATION_CAL_POWER_SUPPLY_CONFIG_SECTION, "PowerSupplyType", PowerSupplyType.ID.ToString());
                INIFile.WriteINIValue(CalibrationConfigFilePath, STATION_CAL_POWER_SUPPLY_CONFIG_SECTION, "PowerSupplyValue", PowerSupplyValue.ToString());
            }
            return isSave;
        }

        /// <summary>
        /// 编辑压力变送器供电类型
        /// </summary>
        private void EditPressureTransimitterPowerSupplyType()
        {
            // The dialog's view model receives the current type and the full list. The choice is
            // applied only when the dialog returns true, so cancelling or a null result leaves
            // PowerSupplyType untouched.
            PressureTransimitterPowerSupplySelectionViewModel viewModel = new PressureTransimitterPowerSupplySelectionViewModel(PowerSupplyType, SupplyTypeList);
            var result = _uiVisualizer.ShowDialog("Cal2UI_PowerSupplySelectionView", viewModel);
            if (result.HasValue && result.Value)
            {
                // Assigning through the property rather than the field also refreshes
                // ShowPowerSupplyValue for the new type.
                this.PowerSupplyType = viewModel.SelectedSupplyType;
            }
        }

        private void PressureMultiplexSwitchSettings()
        {
            // The view model is built from the current TestConfiguration, and Initialize is called
            // before the dialog opens. This method does nothing with the dialog's result.
            PressureMultiplexSwitchCalibrationSettingViewModel viewModel = new PressureMultiplexSwitchCalibrationSettingViewModel(this.TestConfiguration);
            viewModel.Initialize();
            _uiVisualizer.ShowDialog("Cal2UI_TestProgram_PressureMultiplexSwitchCalibrationSettingView", viewModel);
        }

        #endregion
        #endregion
    }

}
