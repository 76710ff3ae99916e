/*
 * Loads and saves the locomotive pressure gauge's calibration settings and station display
 * settings, and publishes them to shared singletons. InitCalProfile reads the calibration INI file
 * into the calibration-process and stability-judgement properties. SaveCalProfile writes a subset
 * of those properties back, but only after the base class has saved its own part.
 * LoadStationSettings and SaveStationSettings do the same for the station INI file, covering
 * column and test-item visibility. Both of them finish by calling GetDomainStationSetting, which
 * copies the current values into LocomotivePressureGaugeStationSetting.Instance so the rest of the
 * module reads the same state.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Domain;
using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using System.Windows;
using System.IO;

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// Each bool setting below is stored in INI files as "1" or "0". The readers differ in how they
    /// treat a missing key. Comparing with != "0" makes a missing key mean true, while comparing
    /// with == "1" makes it mean false. When a new key is added, pick the comparison that gives the
    /// default you want.
    /// </summary>
    public class LocomotivePressureGaugeStationModeConfigViewModel : PressureStationModeConfigBaseViewModel
    {
        #region Load默认配置和设置
        /// <summary>
        /// 站配置文件存储路径
        /// </summary>
        public override string StationConfigFilePath
        {
            // The base class reads and writes station settings through this path.
            get
            {
                // The file name is appended by plain concatenation, not Path.Combine.
                // UserCalCenterStationConfigPath must therefore already end with a directory
                // separator, or the name is glued onto the last folder name.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "LocomotivePressureGaugeStationConfig.ini";
            }
        }

        /// <summary>
        /// 设备的校准配置文件路径
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            // All reads and writes in InitCalProfile and SaveCalProfile use this file.
            get
            {
                // Path.Combine inserts a separator if CalibrationConfigPath lacks one, unlike the
                // station path above.
                return Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "LocomotivePressureGaugeCalibrationConfig.ini");
            }
        }

        /// <summary>
        /// Both arguments go straight to the base class. The configuration parameter may be
        /// omitted, in which case null is passed on. IsGen2Recognizer, which InitCalProfile later
        /// uses to choose which options to show, comes from the first argument.
        /// </summary>
        public LocomotivePressureGaugeStationModeConfigViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
        }

        /// <summary>
        /// Runs the base initialisation first and then overlays the locomotive-gauge values from
        /// CalibrationConfigFilePath. For most keys, a missing or empty value falls back to a fixed
        /// default. A value that is present but not numeric leaves the property as it already was.
        /// The order of reads matters in two places: IsTapping must be set before
        /// InitCustomBusinessConfigurations, and IsZeroPointCalSkipped must be set before
        /// IsZeroPointParticipateDESCCal.
        /// </summary>
        protected override void InitCalProfile()
        {
            base.InitCalProfile();

            this.IsJudgeIntelligentReaderExist = true;
            // The smoothness auto-judgement option is shown only for a Gen2 recognizer. The
            // generic calibration panel is shown only when it is not a Gen2 recognizer, so the two
            // are always opposite.
            IsShowAutoAudgmentIndicatorSmothnessConfig = IsGen2Recognizer;
            IsShowCalibration = !IsGen2Recognizer;
            string fileName = CalibrationConfigFilePath;
            string temValue = string.Empty;
            // If the key is missing, IsTapping keeps its current value, which is true from the
            // field initializer on a fresh instance. Any value other than "1" turns tapping off.
            temValue = INIFile.ReadINIValue(fileName, "CalibritionProcessParam", "Tapping");
            if (!string.IsNullOrEmpty(temValue))
            {
                IsTapping = temValue == "1" ? true : false;
            }
            // This is called after Tapping is read so that the custom business configurations
            // receive the value from the file, not the default.
            this.InitCustomBusinessConfigurations(fileName, IsTapping);

            #region 设置反向校准
            // When the test solution contains a reverse-calibration device, reverse calibration is
            // forced on and the file is ignored. Otherwise the file decides. If there is no device
            // and the key is missing, the else branch assigns isContainReverseCalDevice, which is
            // false. For example, no device and a value of "1" gives true; a device present and a
            // value of "0" still gives true.
            bool isContainReverseCalDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
            temValue = INIFile.ReadINIValue(fileName, "CalibritionProcessParam", "ReverseCalibrationMethod");
            if (!string.IsNullOrEmpty(temValue) && !isContainReverseCalDevice)
            {
                IsConverselyCalibration = temValue == "1" ? true : false;
            }
            else
            {
                IsConverselyCalibration = isContainReverseCalDevice;
            }
            #endregion

            // Missing key: IsZeroPointCalSkipped keeps its current value, which is true from the
            // field initializer on a fresh instance. Setting it to false here also clears
            // IsZeroPointParticipateDESCCal through the setter.
            temValue = INIFile.ReadINIValue(fileName, "CalibritionProcessParam", "IsZeroPointCalSkipped");
            if (!string.IsNullOrEmpty(temValue))
            {
                IsZeroPointCalSkipped = temValue == "1" ? true : false;
            }
            temValue = INIFile.ReadINIValue(fileName, "CalibritionProcessParam", "IsZeroPointParticipateDESCCal");
            if (!string.IsNullOrEmpty(temValue))
            {
                // IsZeroPointParticipateDESCCal can only become true when IsZeroPointCalSkipped is
                // already true, so it depends on the previous read. For example, "1" with skipped
                // true gives true, while "1" with skipped false gives false. A missing key leaves
                // the property unchanged.
                IsZeroPointParticipateDESCCal = temValue == "1" ? IsZeroPointCalSkipped : false;
            }

            #region 自动修正轴针平滑判定规则
            // Unlike most flags in this method, a missing key here explicitly means true, and any
            // value other than "1" means false.
            temValue = INIFile.ReadINIValue(fileName, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness");
            if (!string.IsNullOrEmpty(temValue))
            {
                AutoAudgmentIndicatorSmothness = temValue == "1" ? true : false;
            }
            else
            {
                AutoAudgmentIndicatorSmothness = true;
            }
            #endregion

            #region 设置稳定判定参数
            #region 基准表订制（智能表是变送器,普通表是压力控制器）
            // When the pressure controller can itself report stability, the file decides whether
            // the reference reading is also judged for stability. Otherwise reference judging is
            // forced on, because nothing else would judge stability.
            if (this.CanPressureControllerGetStable)
            {
                bool isIntelligentReaderExist = this.IsIntelligentReaderExist();
                // The key name depends on whether an intelligent reader exists, so the two set-ups
                // keep separate saved choices. A missing key defaults to the same existence flag.
                // For example, with a reader present and no key in the file, the result is true.
                temValue = INIFile.ReadINIValue(fileName, "JudgeStable", isIntelligentReaderExist ? "IsRecognizerReferenceJudgeStable" : "IsReferenceJudgeStable");
                if (!string.IsNullOrEmpty(temValue))
                {
                    this.IsReferenceJudgeStable = temValue == "1";
                }
                else
                {
                    this.IsReferenceJudgeStable = isIntelligentReaderExist;
                }
            }
            else
            {
                this.IsReferenceJudgeStable = true;
            }
            #endregion

            // The five numeric stability values below follow the same rule. A missing key sets the
            // listed default (0.5, 1, 0.5, 9 and 3 respectively). A value that fails to parse, for
            // example "abc", leaves the property's previous value in place rather than applying
            // the default.
            temValue = INIFile.ReadINIValue(fileName, "JudgeStable", "StabilityParameter");
            if (!string.IsNullOrEmpty(temValue))
            {
                double stabilityParameter = double.NaN;
                // DataConverter.ICStringToDouble is the parser used here. NaN is only the initial
                // value of the out variable and is never assigned, because the assignment happens
                // only when parsing succeeds.
                if (DataConverter.ICStringToDouble(temValue, out stabilityParameter)) this.StabilityParameter = stabilityParameter;
            }
            else
            {
                this.StabilityParameter = 0.5;
            }
            temValue = INIFile.ReadINIValue(fileName, "JudgeStable", "AllowDeviationParameter");
            if (!string.IsNullOrEmpty(temValue))
            {
                double allowDeviationParameter = double.NaN;
                if (DataConverter.ICStringToDouble(temValue, out allowDeviationParameter)) this.AllowDeviationParameter = allowDeviationParameter;
            }
            else
            {
                this.AllowDeviationParameter = 1;
            }

            // Missing key: the negative allowed deviation is disabled. When enabled,
            // NegativeAllowDeviationParameter, read next, is the value that goes with it.
            temValue = INIFile.ReadINIValue(fileName, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(temValue))
            {
                this.IsEnableNegativeAllowDeviationParameter = (temValue == "1" ? true : false);
            }
            else
            {
                this.IsEnableNegativeAllowDeviationParameter = false;
            }

            temValue = INIFile.ReadINIValue(fileName, "JudgeStable", "NegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(temValue))
            {
                double negativeAllowDeviationParameter = double.NaN;
                if (DataConverter.ICStringToDouble(temValue, out negativeAllowDeviationParameter)) this.NegativeAllowDeviationParameter = negativeAllowDeviationParameter;
            }
            else
            {
                this.NegativeAllowDeviationParameter = 0.5;
            }

            temValue = INIFile.ReadINIValue(fileName, "JudgeStable", "LimitDataSize");
            if (!string.IsNullOrEmpty(temValue))
            {
                int limitDataSize = 0;
                // The integer limits use int.TryParse, so a decimal such as "9.5" fails and the
                // previous value is kept.
                if (int.TryParse(temValue, out limitDataSize)) this.LimitDataSize = limitDataSize;
            }
            else
            {
                this.LimitDataSize = 9;
            }
            temValue = INIFile.ReadINIValue(fileName, "JudgeStable", "LimitCollectionTime");
            if (!string.IsNullOrEmpty(temValue))
            {
                int limitCollectionTime = 0;
                if (int.TryParse(temValue, out limitCollectionTime)) this.LimitCollectionTime = limitCollectionTime;
            }
            else
            {
                this.LimitCollectionTime =3;
            }
            #endregion
        }
        #endregion

        #region 校准配置保存
        /// <summary>
        /// Returns the base result unchanged when the base save fails, and in that case writes
        /// nothing here. Otherwise it writes five calibration-process flags as "1" or "0" and
        /// returns true. Any exception while writing is passed to ExceptionHelper and reported as
        /// false. Writes that completed before the exception stay in the file.
        /// </summary>
        protected override bool SaveCalProfile()
        {
            bool isSavedCalProfile = base.SaveCalProfile();
            if (isSavedCalProfile)
            {
                try
                {
                    string fileName = CalibrationConfigFilePath;
                    INIFile.WriteINIValue(fileName, "CalibritionProcessParam", "Tapping", IsTapping ? "1" : "0");
                    INIFile.WriteINIValue(fileName, "CalibritionProcessParam", "IsZeroPointCalSkipped", IsZeroPointCalSkipped ? "1" : "0");
                    INIFile.WriteINIValue(fileName, "CalibritionProcessParam", "IsZeroPointParticipateDESCCal", IsZeroPointParticipateDESCCal ? "1" : "0");
                    INIFile.WriteINIValue(fileName, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness", AutoAudgmentIndicatorSmothness ? "1" : "0");
                    // The value written is IsConverselyCalibration as it stands. The next
                    // InitCalProfile still overrides it to true whenever the solution contains a
                    // reverse-calibration device.
                    INIFile.WriteINIValue(fileName, "CalibritionProcessParam", "ReverseCalibrationMethod", IsConverselyCalibration ? "1" : "0");
                    return true;
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                    return false;
                }
            }
            else
            {
                return isSavedCalProfile;
            }
        }
        #endregion

        #region 界面初始配置处理
        /// <summary>
        /// 获取站配置
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            // Copies every station-level flag into the shared
            // LocomotivePressureGaugeStationSetting singleton, which the rest of the module reads.
            // This runs at the end of both load and save, so the singleton reflects the last
            // loaded or saved values. Changes made in the UI are not published until one of those
            // runs.
            LocomotivePressureGaugeStationSetting.Instance.BusinessTypeVisibility = this.BusinessTypeVisibility;
            LocomotivePressureGaugeStationSetting.Instance.GlobalConfigBusinessType = this.GlobalConfigBusinessType;
            LocomotivePressureGaugeStationSetting.Instance.EnableSettingAdjustTypeAtStation = this.EnableSettingAdjustTypeAtStation;
            LocomotivePressureGaugeStationSetting.Instance.WorkMediumVisibility = this.WorkMediumVisibility;
            LocomotivePressureGaugeStationSetting.Instance.IsCalPlaceDisplayOnToolbar = this.IsCalPlaceDisplayOnToolbar;
            LocomotivePressureGaugeStationSetting.Instance.SetPointVisibility = SetPointVisibility;
            LocomotivePressureGaugeStationSetting.Instance.ReferenceValueVisibility = ReferenceValueVisibility;
            LocomotivePressureGaugeStationSetting.Instance.NotTappedIndicationVisibility = NotTappedIndicationVisibility;
            LocomotivePressureGaugeStationSetting.Instance.ToleranceVisibility = ToleranceVisibility;
            LocomotivePressureGaugeStationSetting.Instance.IndicationErrorVisibility = IndicationErrorVisibility;
            LocomotivePressureGaugeStationSetting.Instance.TappingChangeValueVisibility = TappingChangeValueVisibility;
            LocomotivePressureGaugeStationSetting.Instance.TwoPointerIndicationErrorVisibility = TwoPointerIndicationErrorVisibility;
            LocomotivePressureGaugeStationSetting.Instance.HysteresisErrorVisibility = HysteresisErrorVisibility;
            LocomotivePressureGaugeStationSetting.Instance.TARVisibility = TARVisibility;

            // The test-item flags control which inspection items are offered. They are copied in
            // the same way as the column flags above.
            LocomotivePressureGaugeStationSetting.Instance.TestItemOfAppearanceVisibility = this.TestItemOfAppearanceVisibility;
            LocomotivePressureGaugeStationSetting.Instance.TestItemOfIndicatorSmothnessVisibility = this.TestItemOfIndicatorSmothnessVisibility;
            LocomotivePressureGaugeStationSetting.Instance.TestItemOfZeroErrorVisibility = this.TestItemOfZeroErrorVisibility;
            LocomotivePressureGaugeStationSetting.Instance.TestItemOfDoublePipeConnectivityVisibility = this.TestItemOfDoublePipeConnectivityVisibility;
            LocomotivePressureGaugeStationSetting.Instance.TestItemOfVibrationDurabilityVisibility = this.TestItemOfVibrationDurabilityVisibility;
            LocomotivePressureGaugeStationSetting.Instance.TestItemOfOtherCheckVisibility = this.TestItemOfOtherCheckVisibility;
        }

        /// <summary>
        /// 设置全局的UUT字段的可见性属性
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            // Each field's IsVisible value is pushed into the DUTFiledSetting singleton, so
            // visibility chosen in the station configuration applies wherever that singleton is
            // read.
            DUTFiledSetting.Instance.DUTCategoryVisibility = DUTCategoryFieldConfig.IsVisible;   //设置仪表类型
            DUTFiledSetting.Instance.DUTNameVisibility = DUTNameFieldConfig.IsVisible;           //设置仪表名
            DUTFiledSetting.Instance.CustomerVisibility = CustomerFieldConfig.IsVisible;        //设置委托单位
            DUTFiledSetting.Instance.ConsignationNoVisibility = ConsignationNoFieldConfig.IsVisible;    //设置委托单编号
            DUTFiledSetting.Instance.DUTModelVisibility = DUTModelFieldConfig.IsVisible;         //设置仪表型号
            DUTFiledSetting.Instance.FactoryNoVisibility = FactoryNoFieldConfig.IsVisible;                    //设置出厂编号
            DUTFiledSetting.Instance.ManufacturerVisibility = ManufacturerFieldConfig.IsVisible;     //设置制造单位

            DUTFiledSetting.Instance.ServiceConditionVisibility = ServiceConditionFieldConfig.IsVisible;  //设置工作环境
            DUTFiledSetting.Instance.CalFeeVisibility = CalFeeFieldConfig.IsVisible;                  //设置检定费用
            DUTFiledSetting.Instance.ReserveNoOneVisibility = ReserveNoOneFieldConfig.IsVisible;      //设置预留编号1
            DUTFiledSetting.Instance.ReserveNoTwoVisibility = ReserveNoTwoFieldConfig.IsVisible;      //设置预留编号2
            DUTFiledSetting.Instance.SampleNoVisibility = SampleNoFieldConfig.IsVisible;             //设置试样编号
            DUTFiledSetting.Instance.DUTNoVisibility = DUTNoFieldConfig.IsVisible;                   //设置仪表标识号
            DUTFiledSetting.Instance.DUTInstallLocationVisibility = DUTInstallLocationFieldConfig.IsVisible;    //设置安装地点
            DUTFiledSetting.Instance.DUTInstallModeVisibility = DUTInstallModeFieldConfig.IsVisible;       //设置安装方式
            DUTFiledSetting.Instance.ConnectionTypeVisibility = ConnectionTypeFieldConfig.IsVisible;  //设置连接的方式
            DUTFiledSetting.Instance.OtherInformationVisibility = OtherInformationFieldConfig.IsVisible; //设置其他信息
        }
        #endregion

        /// <summary>
        /// MEF fills this field through the Import attribute when the view model is composed. Until
        /// then it holds null.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region LoadStationSettings
        /// <summary>
        /// 加载测控仪站配置
        /// </summary>
        protected override void LoadStationSettings()
        {
            //加载站基本配置
            base.LoadStationSettings();

            //查询字段配置加载
            base.LoadQueryFieldSettings();
            // The two business-type flags default to visible when the key is missing. The
            // adjust-type and work-medium flags in the next two lines default to hidden.
            this.BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            this.GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";
            this.EnableSettingAdjustTypeAtStation = INIFile.ReadINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation") == "1";
            this.WorkMediumVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "WorkMediumVisibility") == "1";
            // In the calibration data column section, only Tolerance, IndicationError and
            // HysteresisError default to hidden when the key is missing. Every other column
            // defaults to visible, and any value except "0" shows it.
            SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") != "0";
            ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility") != "0";
            NotTappedIndicationVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "NotTappedIndicationVisibility") != "0";
            ToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility") == "1";
            IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility") == "1";
            TappingChangeValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TappingChangeValueVisibility") != "0";
            TwoPointerIndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TwoPointerIndicationErrorVisibility") != "0";
            HysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility") == "1";
            TARVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility") != "0";

            // 检测项目的项目
            TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility") != "0";
            TestItemOfIndicatorSmothnessVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility") != "0";
            TestItemOfZeroErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroErrorVisibility") != "0";
            // These explicit checks give the same result as the != "0" pattern for the double-pipe
            // and vibration items: missing means visible. They are written out so each item's
            // default can be changed on its own.
            string temValue = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfDoublePipeConnectivityVisibility");
            if (string.IsNullOrEmpty(temValue))
            {
                TestItemOfDoublePipeConnectivityVisibility = true;
            }
            else
            {
                TestItemOfDoublePipeConnectivityVisibility = temValue != "0";
            }

            temValue = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfVibrationDurabilityVisibility");
            if (string.IsNullOrEmpty(temValue))
            {
                TestItemOfVibrationDurabilityVisibility = true;
            }
            else
            {
                TestItemOfVibrationDurabilityVisibility = temValue != "0";
            }

            temValue = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION,
                "TestItemOfOtherCheckVisibility");
            if (string.IsNullOrEmpty(temValue))
            {
                // The other-check item is the one test item that defaults to hidden when the key
                // is missing. A value present in the file still shows the item unless it is
                // exactly "0".
                TestItemOfOtherCheckVisibility = false;
            }
            else
            {
                TestItemOfOtherCheckVisibility = temValue != "0";
            }
            // Publishes the freshly read values to the singleton. Without this call, the rest of
            // the module would keep the values from before the load.
            this.GetDomainStationSetting();
        }


        #endregion

        #region SaveStationSettings
        /// <summary>
        /// 保存测控仪站配置
        /// </summary>
        protected override bool SaveStationSettings()
        {
            // The base save result is ignored, so this method reports success based only on its
            // own writes. The Common-section flags read in LoadStationSettings are not written
            // here.
            base.SaveStationSettings();
            try
            {
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", SetPointVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility", ReferenceValueVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "NotTappedIndicationVisibility", NotTappedIndicationVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility", ToleranceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility", IndicationErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TappingChangeValueVisibility", TappingChangeValueVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TwoPointerIndicationErrorVisibility", TwoPointerIndicationErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility", HysteresisErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility", TARVisibility ? "1" : "0");

                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility", TestItemOfAppearanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility", TestItemOfIndicatorSmothnessVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroErrorVisibility", TestItemOfZeroErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfDoublePipeConnectivityVisibility", TestItemOfDoublePipeConnectivityVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfVibrationDurabilityVisibility", TestItemOfVibrationDurabilityVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfOtherCheckVisibility", TestItemOfOtherCheckVisibility ? "1" : "0");

                // Query field settings are saved only after all column and test-item keys were
                // written without an exception. The singleton is refreshed so that it matches what
                // was just saved.
                base.SaveQueryFieldSettings();
                this.GetDomainStationSetting();

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        #endregion

        #region Param
        /// <summary>
        /// The nine properties from here to TARVisibility hold column visibility for the
        /// calibration data table. Each is loaded and saved under
        /// STATION_CAL_DATA_COLUMN_CONFIG_SECTION using a key equal to the property name.
        /// </summary>
        private bool _SetPointVisibility;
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
        private bool _NotTappedIndicationVisibility;
        public bool NotTappedIndicationVisibility
        {
            get
            {
                return _NotTappedIndicationVisibility;
            }

            set
            {
                SetPropertyValue(ref _NotTappedIndicationVisibility, value, () => NotTappedIndicationVisibility);
            }
        }
        private bool _ToleranceVisibility;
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
        private bool _TappingChangeValueVisibility;
        public bool TappingChangeValueVisibility
        {
            get
            {
                return _TappingChangeValueVisibility;
            }

            set
            {
                SetPropertyValue(ref _TappingChangeValueVisibility, value, () => TappingChangeValueVisibility);
            }
        }
        private bool _TwoPointerIndicationErrorVisibility;
        public bool TwoPointerIndicationErrorVisibility
        {
            get
            {
                return _TwoPointerIndicationErrorVisibility;
            }

            set
            {
                SetPropertyValue(ref _TwoPointerIndicationErrorVisibility, value, () => TwoPointerIndicationErrorVisibility);
            }
        }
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
        /// The six TestItemOf properties from here on are loaded and saved under
        /// STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, each with a key equal to the
        /// property name.
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;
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
        private bool _TestItemOfIndicatorSmothnessVisibility;
        public bool TestItemOfIndicatorSmothnessVisibility
        {
            get
            {
                return _TestItemOfIndicatorSmothnessVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicatorSmothnessVisibility, value, () => TestItemOfIndicatorSmothnessVisibility);
            }
        }
        private bool _TestItemOfZeroErrorVisibility;
        public bool TestItemOfZeroErrorVisibility
        {
            get
            {
                return _TestItemOfZeroErrorVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfZeroErrorVisibility, value, () => TestItemOfZeroErrorVisibility);
            }
        }
        private bool _TestItemOfDoublePipeConnectivityVisibility;
        public bool TestItemOfDoublePipeConnectivityVisibility
        {
            get
            {
                return _TestItemOfDoublePipeConnectivityVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfDoublePipeConnectivityVisibility, value, () => TestItemOfDoublePipeConnectivityVisibility);
            }
        }
        private bool _TestItemOfVibrationDurabilityVisibility;
        public bool TestItemOfVibrationDurabilityVisibility
        {
            get
            {
                return _TestItemOfVibrationDurabilityVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfVibrationDurabilityVisibility, value, () => TestItemOfVibrationDurabilityVisibility);
            }
        }
        private bool _TestItemOfOtherCheckVisibility;
        public bool TestItemOfOtherCheckVisibility
        {
            get
            {
                return _TestItemOfOtherCheckVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfOtherCheckVisibility, value, () => TestItemOfOtherCheckVisibility);
            }
        }
        /// <summary>
        /// Starts as true, which is the value kept when the calibration file has no Tapping key. It
        /// is passed to InitCustomBusinessConfigurations during initialisation.
        /// </summary>
        private bool _IsTapping = true;
        public bool IsTapping
        {
            get
            {
                return _IsTapping;
            }

            set
            {
                // Unlike the other setters, this one names the property with a string. Renaming
                // the property therefore needs this literal changed too, or change notification
                // will name the wrong property.
                SetPropertyValue(ref _IsTapping, value, "IsTapping");
            }
        }

        /// <summary>
        /// Starts as true, which is the value kept when the calibration file has no
        /// IsZeroPointCalSkipped key.
        /// </summary>
        private bool _IsZeroPointCalSkipped = true;
        public bool IsZeroPointCalSkipped
        {
            get
            {
                return _IsZeroPointCalSkipped;
            }

            set
            {
                // When the stored value changes to false, IsZeroPointParticipateDESCCal is cleared
                // as well. This keeps the rule that zero-point participation in descending
                // calibration is only possible while zero-point calibration is skipped. Setting
                // the value to true leaves the participation flag alone.
                bool result = SetPropertyValue(ref _IsZeroPointCalSkipped, value, () => IsZeroPointCalSkipped);
                if (result && !value)
                {
                    this.IsZeroPointParticipateDESCCal = false;
                }
            }
        }
        private bool _IsZeroPointParticipateDESCCal;
        /// <summary>
        /// This flag is true only while IsZeroPointCalSkipped is true. InitCalProfile enforces that
        /// on load, and the IsZeroPointCalSkipped setter enforces it afterwards. Assigning true
        /// directly while skipped is false is not blocked by this setter.
        /// </summary>
        public bool IsZeroPointParticipateDESCCal
        {
            get
            {
                return _IsZeroPointParticipateDESCCal;
            }

            set
            {
                SetPropertyValue(ref _IsZeroPointParticipateDESCCal, value, () => IsZeroPointParticipateDESCCal);
            }
        }
        /// <summary>
        /// Set once in InitCalProfile from IsGen2Recognizer. It decides whether the smoothness
        /// auto-judgement option below is shown at all.
        /// </summary>
        private bool _IsShowAutoAudgmentIndicatorSmothnessConfig;
        public bool IsShowAutoAudgmentIndicatorSmothnessConfig
        {
            get
            {
                return _IsShowAutoAudgmentIndicatorSmothnessConfig;
            }

            set
            {
                SetPropertyValue(ref _IsShowAutoAudgmentIndicatorSmothnessConfig, value, () => IsShowAutoAudgmentIndicatorSmothnessConfig);
            }
        }
        private bool _AutoAudgmentIndicatorSmothness;
        /// <summary>
        /// Loaded with a default of true when the key is missing, and saved as "1" or "0" by
        /// SaveCalProfile regardless of whether its option is shown.
        /// </summary>
        public bool AutoAudgmentIndicatorSmothness
        {
            get
            {
                return _AutoAudgmentIndicatorSmothness;
            }

            set
            {
                SetPropertyValue(ref _AutoAudgmentIndicatorSmothness, value, () => AutoAudgmentIndicatorSmothness);
            }
        }
        #endregion
    }
}
