/*
 * Loads and saves the configuration of the precise pressure gauge station. It reads two INI files
 * and writes to them: a station file of column and test-item visibility flags, and a calibration
 * file of process and stability settings. InitCalProfile fills the calibration settings and
 * supplies a default for each key that is missing. SaveCalProfile writes part of those settings
 * back, but only after the base save succeeds. LoadStationSettings and SaveStationSettings read
 * and write the visibility flags, and both finish with GetDomainStationSetting. That method copies
 * the flags into the PrecisePressureGaugeStationStationSetting singleton, where other code reads
 * them. SetGlobalDUTFiledSetting copies field visibility into the DUTFiledSetting singleton in the
 * same way.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Domain;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// Adds tapping, indicator-smoothness and result-column settings specific to this gauge on top
    /// of the shared pressure-station configuration, and supplies the two INI paths that the base
    /// methods also use.
    /// </summary>
    public class PrecisePressureGaugeStationModeConfigViewModel : PressureStationModeConfigBaseViewModel
    {
        #region 属性

        [Import]
        private IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// The base folder is joined by plain string concatenation, so
        /// UserCalCenterStationConfigPath must already end with a directory separator for the file
        /// to land inside that folder.
        /// </summary>
        public override string StationConfigFilePath
        {
            get
            {
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "PrecisePressureGaugeStationConfig.ini";
            }
        }

        /// <summary>
        /// Path.Combine adds a separator between the folder and the file name when one is needed.
        /// Every key read and written in InitCalProfile and SaveCalProfile goes to this file.
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            get
            {
                return System.IO.Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PrecisePressureGaugeCalibrationConfig.ini");
            }
        }

        /// <summary>
        /// The flags from here to TARVisibility choose which calibration-data columns are shown.
        /// They are read from STATION_CAL_DATA_COLUMN_CONFIG_SECTION and written back under the
        /// same key names. Each setter goes through SetPropertyValue and names the property by a
        /// lambda, so the name stays correct if the property is renamed.
        /// </summary>
        private bool _SetPointVisibility;
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set { SetPropertyValue<bool>(ref _SetPointVisibility, value, () => SetPointVisibility); }
        }

        private bool _ReferenceValueVisibility;
        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            set { SetPropertyValue<bool>(ref _ReferenceValueVisibility, value, () => ReferenceValueVisibility); }
        }

        private bool _NotTappedIndicationVisibility;
        public bool NotTappedIndicationVisibility
        {
            get { return _NotTappedIndicationVisibility; }
            set { SetPropertyValue<bool>(ref _NotTappedIndicationVisibility, value, () => NotTappedIndicationVisibility); }
        }

        private bool _ToleranceVisibility;
        public bool ToleranceVisibility
        {
            get { return _ToleranceVisibility; }
            set { SetPropertyValue<bool>(ref _ToleranceVisibility, value, () => ToleranceVisibility); }
        }

        private bool _IndicationErrorVisibility;
        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            set { SetPropertyValue<bool>(ref _IndicationErrorVisibility, value, () => IndicationErrorVisibility); }
        }

        private bool _TappingChangeValueVisibility;
        public bool TappingChangeValueVisibility
        {
            get { return _TappingChangeValueVisibility; }
            set { SetPropertyValue<bool>(ref _TappingChangeValueVisibility, value, () => TappingChangeValueVisibility); }
        }

        private bool _HysteresisErrorVisibility;
        public bool HysteresisErrorVisibility
        {
            get { return _HysteresisErrorVisibility; }
            set { SetPropertyValue<bool>(ref _HysteresisErrorVisibility, value, () => HysteresisErrorVisibility); }
        }

        private bool _TARVisibility;
        public bool TARVisibility
        {
            get { return _TARVisibility; }
            set { SetPropertyValue<bool>(ref _TARVisibility, value, () => TARVisibility); }
        }
        /// <summary>
        /// This flag and the next two control test items rather than columns, and they live in
        /// STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION of the station file.
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set { SetPropertyValue<bool>(ref _TestItemOfAppearanceVisibility, value, () => TestItemOfAppearanceVisibility); }
        }

        private bool _TestItemOfIndicatorSmothnessVisibility;
        public bool TestItemOfIndicatorSmothnessVisibility
        {
            get { return _TestItemOfIndicatorSmothnessVisibility; }
            set { SetPropertyValue<bool>(ref _TestItemOfIndicatorSmothnessVisibility, value, () => TestItemOfIndicatorSmothnessVisibility); }
        }

        private bool _TestItemOfZeroErrorVisibility;
        public bool TestItemOfZeroErrorVisibility
        {
            get { return _TestItemOfZeroErrorVisibility; }
            set { SetPropertyValue<bool>(ref _TestItemOfZeroErrorVisibility, value, () => TestItemOfZeroErrorVisibility); }
        }

        /// <summary>
        /// Starts true, so tapping stays on when the calibration file has no Tapping value. This is
        /// the only setter that passes its name as a string literal, so that literal has to change
        /// along with any rename.
        /// </summary>
        private bool _IsTapping = true;
        public bool IsTapping
        {
            get { return _IsTapping; }
            set { SetPropertyValue<bool>(ref _IsTapping, value, "IsTapping"); }
        }

        /// <summary>
        /// InitCalProfile always sets this to false, so the automatic smoothness-judgment option is
        /// hidden for this station type.
        /// </summary>
        private bool _IsShowAutoAudgmentIndicatorSmothnessConfig;
        public bool IsShowAutoAudgmentIndicatorSmothnessConfig
        {
            get { return _IsShowAutoAudgmentIndicatorSmothnessConfig; }
            set { SetPropertyValue<bool>(ref _IsShowAutoAudgmentIndicatorSmothnessConfig, value, () => IsShowAutoAudgmentIndicatorSmothnessConfig); }
        }

        /// <summary>
        /// InitCalProfile sets this to true when the key is absent. Only the text "1" enables it
        /// when the key is present.
        /// </summary>
        private bool _AutoAudgmentIndicatorSmothness;
        public bool AutoAudgmentIndicatorSmothness
        {
            get { return _AutoAudgmentIndicatorSmothness; }
            set { SetPropertyValue<bool>(ref _AutoAudgmentIndicatorSmothness, value, () => AutoAudgmentIndicatorSmothness); }
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// Passes both arguments to the base class unchanged. A null configuration is allowed, and
        /// the base class handles that case.
        /// </summary>
        public PrecisePressureGaugeStationModeConfigViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
        }
        #endregion

        #region 方法

        /// <summary>
        /// Runs the base initialization first, then overwrites the method list and reads the
        /// CalibritionProcessParam and JudgeStable keys. For the numeric keys, an absent key gives
        /// a default value, but text that is present and fails to convert leaves the property at
        /// its earlier value.
        /// </summary>
        protected override void InitCalProfile()
        {
            base.InitCalProfile();

            // Replaces whatever method list the base set, leaving only standard targeting and DUT
            // targeting with fix as choices.
            CalibrationMethodList = new System.Collections.ObjectModel.ObservableCollection<PressureCalibrationMethod>
            {
                PressureCalibrationMethod.StandardTargeting,
                PressureCalibrationMethod.DUTTargetingWithFix
            };
            IsShowAutoAudgmentIndicatorSmothnessConfig = false;
            // The calibration section is shown only when the Gen2 recognizer is not in use.
            IsShowCalibration = !IsGen2Recognizer;

            string strFilePath = CalibrationConfigFilePath;
            string strValue = string.Empty;

            strValue = INIFile.ReadINIValue(strFilePath, "CalibritionProcessParam", "Tapping");

            // The text "1" gives true and any other non-empty text gives false. An empty value
            // leaves IsTapping at its current value, which is true on a fresh instance.
            if (!string.IsNullOrEmpty(strValue)) IsTapping = strValue == "1" ? true : false;
            // Runs after Tapping is read, so the custom business configurations are built with the
            // tapping value from the file and not the default.
            InitCustomBusinessConfigurations(strFilePath, IsTapping);

            // The presence of a reverse calibration device decides which keys are consulted. When
            // such a device is present, every path below ends in DUTTargetingWithFix, whatever the
            // file says.
            bool isContainReverseCalibrationDevice = TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
            strValue = INIFile.ReadINIValue(strFilePath, "CalibritionProcessParam", "CalibrationMethod");
            int id;
            // Without a reverse device, a numeric CalibrationMethod value is used directly. If the
            // value is missing or not a number, the older ReverseCalibrationMethod key is tried
            // next. For example, CalibrationMethod "abc" with ReverseCalibrationMethod "1" gives
            // DUTTargetingWithFix.
            if (!isContainReverseCalibrationDevice && !string.IsNullOrEmpty(strValue) && int.TryParse(strValue, out id))
            {
                CalibrationMethod = PressureCalibrationMethod.Parse(id);
            }
            else
            {
                strValue = INIFile.ReadINIValue(strFilePath, "CalibritionProcessParam", "ReverseCalibrationMethod");
                if (!string.IsNullOrEmpty(strValue) && !isContainReverseCalibrationDevice)
                {
                    CalibrationMethod = strValue == "1" ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                }
                else
                {
                    // Reached when a reverse device is present, or when both keys are empty: the
                    // first case gives DUTTargetingWithFix, the second StandardTargeting.
                    CalibrationMethod = isContainReverseCalibrationDevice ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                }
            }

            strValue = INIFile.ReadINIValue(strFilePath, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness");
            if (!string.IsNullOrEmpty(strValue)) AutoAudgmentIndicatorSmothness = (strValue == "1" ? true : false); else AutoAudgmentIndicatorSmothness = true;

            //加载判断稳定参数
            if (CanPressureControllerGetStable)
            {
                // The pressure controller can report stability, so the file decides whether the
                // reference reading is also judged for stability. A missing key turns reference
                // judging off.
                strValue = INIFile.ReadINIValue(strFilePath, "JudgeStable", "IsReferenceJudgeStable");
                if (!string.IsNullOrEmpty(strValue))
                {
                    IsReferenceJudgeStable = strValue == "1";
                }
                else
                {
                    IsReferenceJudgeStable = false;
                }
            }
            else
            {
                // The controller cannot report stability, so stability is judged from the
                // reference readings regardless of the file.
                IsReferenceJudgeStable = true;
            }

            // StabilityParameter defaults to 0.05 when the key is absent.
            strValue = INIFile.ReadINIValue(strFilePath, "JudgeStable", "StabilityParameter");
            if (!string.IsNullOrEmpty(strValue))
            {
                double d_strValue = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out d_strValue)) StabilityParameter = d_strValue;
            }
            else
            {
                StabilityParameter = 0.05;
            }
            // AllowDeviationParameter defaults to 1 when the key is absent.
            strValue = INIFile.ReadINIValue(strFilePath, "JudgeStable", "AllowDeviationParameter");
            if (!string.IsNullOrEmpty(strValue))
            {
                double d_strValue = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out d_strValue)) AllowDeviationParameter = d_strValue;
            }
            else
            {
                AllowDeviationParameter = 1;
            }

            // The negative allowed deviation is off unless the key holds exactly "1".
            strValue = INIFile.ReadINIValue(strFilePath, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(strValue)) IsEnableNegativeAllowDeviationParameter = strValue == "1" ? true : false; else IsEnableNegativeAllowDeviationParameter = false;

            // NegativeAllowDeviationParameter defaults to 0.05 when the key is absent. The value
            // is loaded even while the negative deviation is disabled.
            strValue = INIFile.ReadINIValue(strFilePath, "JudgeStable", "NegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(strValue))
            {
                double d_strValue = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out d_strValue)) NegativeAllowDeviationParameter = d_strValue;
            }
            else
            {
                NegativeAllowDeviationParameter = 0.05;
            }
            // LimitDataSize defaults to 9 when the key is absent. A value such as "9.5" fails
            // int.TryParse and leaves the previous size in place.
            strValue = INIFile.ReadINIValue(strFilePath, "JudgeStable", "LimitDataSize");
            if (!string.IsNullOrEmpty(strValue))
            {
                int i_strValue;
                if (int.TryParse(strValue, out i_strValue)) LimitDataSize = i_strValue;
            }
            else
            {
                LimitDataSize = 9;
            }

            // LimitCollectionTime defaults to 3 when the key is absent. Non-integer text leaves
            // the previous value unchanged.
            strValue = INIFile.ReadINIValue(strFilePath, "JudgeStable", "LimitCollectionTime");
            if (!string.IsNullOrEmpty(strValue))
            {
                int i_strValue;
                if (int.TryParse(strValue, out i_strValue)) LimitCollectionTime = i_strValue;
            }
            else
            {
                LimitCollectionTime = 3;
            }
        }

        /// <summary>
        /// Writes four CalibritionProcessParam keys, and only when the base save reports success.
        /// Otherwise the base's false is returned and nothing is written here.
        /// </summary>
        protected override bool SaveCalProfile()
        {
            bool flag = base.SaveCalProfile();

            if (flag)
            {
                try
                {
                    string strConfigFilePath = CalibrationConfigFilePath;

                    // Booleans are stored as "1" or "0", which matches the "1" checks in
                    // InitCalProfile.
                    INIFile.WriteINIValue(strConfigFilePath, "CalibritionProcessParam", "Tapping", IsTapping ? "1" : "0");

                    INIFile.WriteINIValue(strConfigFilePath, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness", AutoAudgmentIndicatorSmothness ? "1" : "0");
                    // The numeric ID is the value that InitCalProfile passes to
                    // PressureCalibrationMethod.Parse on the next load.
                    INIFile.WriteINIValue(strConfigFilePath, "CalibritionProcessParam", "CalibrationMethod", CalibrationMethod.ID.ToString());
                    // Also stores the older ReverseCalibrationMethod key, which InitCalProfile
                    // falls back to when CalibrationMethod is missing or not a number.
                    INIFile.WriteINIValue(strConfigFilePath, "CalibritionProcessParam", "ReverseCalibrationMethod", IsConverselyCalibration ? "1" : "0");

                    return true;
                }
                catch (Exception ex)
                {
                    // A failed write is passed to ExceptionHelper and reported as false. Keys
                    // written before the failure stay in the file.
                    ExceptionHelper.HandleException(ex);
                    return false;
                }
            }
            return flag;
        }
        /// <summary>
        /// Copies the current view-model values into the shared station-setting singleton, so code
        /// outside this view model sees them. It is called at the end of both the load and the save
        /// of station settings.
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            PrecisePressureGaugeStationStationSetting.Instance.BusinessTypeVisibility = BusinessTypeVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.GlobalConfigBusinessType = GlobalConfigBusinessType;
            PrecisePressureGaugeStationStationSetting.Instance.EnableSettingAdjustTypeAtStation = EnableSettingAdjustTypeAtStation;
            PrecisePressureGaugeStationStationSetting.Instance.WorkMediumVisibility = WorkMediumVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.IsCalPlaceDisplayOnToolbar = IsCalPlaceDisplayOnToolbar;

            PrecisePressureGaugeStationStationSetting.Instance.SetPointVisibility = SetPointVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.ReferenceValueVisibility = ReferenceValueVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.NotTappedIndicationVisibility = NotTappedIndicationVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.ToleranceVisibility = ToleranceVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.IndicationErrorVisibility = IndicationErrorVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.TappingChangeValueVisibility = TappingChangeValueVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.HysteresisErrorVisibility = HysteresisErrorVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.TARVisibility = TARVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.TestItemOfAppearanceVisibility = TestItemOfAppearanceVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.TestItemOfIndicatorSmothnessVisibility = TestItemOfIndicatorSmothnessVisibility;
            PrecisePressureGaugeStationStationSetting.Instance.TestItemOfZeroErrorVisibility = TestItemOfZeroErrorVisibility;
        }
        /// <summary>
        /// Copies the IsVisible flag of each of the seventeen DUT field configurations into the
        /// global DUTFiledSetting singleton.
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            DUTFiledSetting.Instance.DUTCategoryVisibility = DUTCategoryFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTNameVisibility = DUTNameFieldConfig.IsVisible;
            DUTFiledSetting.Instance.CustomerVisibility = CustomerFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ConsignationNoVisibility = ConsignationNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTModelVisibility = DUTModelFieldConfig.IsVisible;
            DUTFiledSetting.Instance.FactoryNoVisibility = FactoryNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ManufacturerVisibility = ManufacturerFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ServiceConditionVisibility = ServiceConditionFieldConfig.IsVisible;
            DUTFiledSetting.Instance.CalFeeVisibility = CalFeeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ReserveNoOneVisibility = ReserveNoOneFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ReserveNoTwoVisibility = ReserveNoTwoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.SampleNoVisibility = SampleNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTNoVisibility = DUTNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTInstallLocationVisibility = DUTInstallLocationFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTInstallModeVisibility = DUTInstallModeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ConnectionTypeVisibility = ConnectionTypeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.OtherInformationVisibility = OtherInformationFieldConfig.IsVisible;
        }
        /// <summary>
        /// The base load and the query-field load run first, and the station-specific keys are then
        /// read over them. A key compared with "0" defaults to visible when absent. A key compared
        /// with "1" defaults to hidden, as with ToleranceVisibility, IndicationErrorVisibility and
        /// HysteresisErrorVisibility.
        /// </summary>
        protected override void LoadStationSettings()
        {
            base.LoadStationSettings();
            base.LoadQueryFieldSettings();

            // BusinessTypeVisibility and GlobalConfigBusinessType are off only for an explicit
            // "0". EnableSettingAdjustTypeAtStation and WorkMediumVisibility are on only for an
            // explicit "1".
            BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") == "0" ? false : true;
            GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") == "0" ? false : true;
            EnableSettingAdjustTypeAtStation = INIFile.ReadINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation") == "1" ? true : false;
            WorkMediumVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "WorkMediumVisibility") == "1" ? true : false;

            SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") == "0" ? false : true;
            ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility") == "0" ? false : true;
            NotTappedIndicationVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "NotTappedIndicationVisibility") == "0" ? false : true;
            ToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility") == "1" ? true : false;
            IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility") == "1" ? true : false;
            TappingChangeValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TappingChangeValueVisibility") == "0" ? false : true;
            HysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility") == "1" ? true : false;
            TARVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility") == "0" ? false : true;
            TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility") == "0" ? false : true;
            TestItemOfIndicatorSmothnessVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility") == "0" ? false : true;
            TestItemOfZeroErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroErrorVisibility") == "0" ? false : true;

            // Publishes the values just loaded, so the singleton matches the station file.
            GetDomainStationSetting();
        }
        /// <summary>
        /// Runs the base save first. The return value reports only the writes that follow in the
        /// try block.
        /// </summary>
        protected override bool SaveStationSettings()
        {
            base.SaveStationSettings();
            try
            {
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", SetPointVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility", ReferenceValueVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "NotTappedIndicationVisibility", NotTappedIndicationVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility", ToleranceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility", IndicationErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TappingChangeValueVisibility", TappingChangeValueVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility", HysteresisErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility", TARVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility", TestItemOfAppearanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility", TestItemOfIndicatorSmothnessVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroErrorVisibility", TestItemOfZeroErrorVisibility ? "1" : "0");

                // Inside the try block, so a failure while saving query fields also leads to the
                // false result.
                base.SaveQueryFieldSettings();

                // Reached only after every write has succeeded. If an exception occurs earlier,
                // the singleton keeps its previous values while the file may be partly updated.
                GetDomainStationSetting();

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        #endregion
    }
}
