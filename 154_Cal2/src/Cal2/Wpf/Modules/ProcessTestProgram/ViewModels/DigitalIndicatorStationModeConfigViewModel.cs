/*
 * Backs the digital indicator station's mode-configuration screen by reading the station INI file
 * into bindable test-item flags and stability limits, writing them back on save, and copying the
 * flags into the DigitalIndicatorStationSetting singleton. Loading and a successful save both end
 * with GetDomainStationSetting, so the singleton matches the view model after either one. Flags
 * are stored as "1" or "0"; numeric limits are stored under the Stable section as ToString text
 * and read back with TryParse. SetGlobalDUTFiledSetting is a separate path that copies each DUT
 * field configuration's IsVisible onto the shared DUTFiledSetting singleton.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq.Expressions;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.ProcessTestProgram.Model;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Util;
using Cal2.Device.Base;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// 数字式指示装置站工作模式配置视图模型。
    /// </summary>
    public class DigitalIndicatorStationModeConfigViewModel : ProcessStationModeConfigBaseViewModel
    {
        /// <summary>
        /// 站配置文件路径。
        /// </summary>
        public override string StationConfigFilePath
        {
            get
            {
                // This is plain string concatenation, so no separator is inserted: the directory
                // value must already end with one, unlike the Path.Combine used for the
                // calibration file.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalIndicatorStationConfig.ini";
            }
        }

        /// <summary>
        /// 校准设置配置文件路径。
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            get
            {
                return Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "DigitalIndicatorCalibrationConfig.ini");
            }
        }

        /// <summary>
        /// 获取或设置对话框选择器。
        /// </summary>
        [Import]
        Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #region 构造函数
        /// <summary>
        /// 初始化数字式指示装置站工作模式配置视图模型类的新实例。
        /// </summary>
        /// <param name="isGen2Recognizer">标识是否引用标识器模块。</param>
        /// <param name="configuration">测试程序配置。</param>
        public DigitalIndicatorStationModeConfigViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
        }

        #endregion

        /// <summary>
        /// Pushes the view model's current values into the DigitalIndicatorStationSetting
        /// singleton; despite the name it reads nothing from the singleton, and it must run after
        /// any change for other code reading the singleton to see it.
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            DigitalIndicatorStationSetting.Instance.BusinessTypeVisibility = base.BusinessTypeVisibility;
            DigitalIndicatorStationSetting.Instance.GlobalConfigBusinessType = base.GlobalConfigBusinessType;
            DigitalIndicatorStationSetting.Instance.IsCalPlaceDisplayOnToolbar = base.IsCalPlaceDisplayOnToolbar;
            // The five test-item flags come from this class; the three lines above take inherited
            // values from the base view model.
            DigitalIndicatorStationSetting.Instance.TestItemOfAppearanceVisibility = this.TestItemOfAppearanceVisibility;
            DigitalIndicatorStationSetting.Instance.TestItemOfInsulationResistanceVisibility = this.TestItemOfInsulationResistanceVisibility;
            DigitalIndicatorStationSetting.Instance.TestItemOfInsulationStrengthVisibility = this.TestItemOfInsulationStrengthVisibility;
            DigitalIndicatorStationSetting.Instance.TestItemOfStabilityVisibility = this.TestItemOfStabilityVisibility;
            DigitalIndicatorStationSetting.Instance.TestItemOfKeepWorkingVisibility = this.TestItemOfKeepWorkingVisibility;
        }

        /// <summary>
        /// Copies the IsVisible flag of each DUT field configuration held by the base into the
        /// matching property of the shared DUTFiledSetting singleton, one assignment per field.
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            DUTFiledSetting.Instance.DUTCategoryVisibility = base.DUTCategoryFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTNameVisibility = base.DUTNameFieldConfig.IsVisible;
            DUTFiledSetting.Instance.CustomerVisibility = base.CustomerFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ConsignationNoVisibility = base.ConsignationNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTModelVisibility = base.DUTModelFieldConfig.IsVisible;
            DUTFiledSetting.Instance.FactoryNoVisibility = base.FactoryNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ManufacturerVisibility = base.ManufacturerFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ServiceConditionVisibility = base.ServiceConditionFieldConfig.IsVisible;
            DUTFiledSetting.Instance.CalFeeVisibility = base.CalFeeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ReserveNoOneVisibility = base.ReserveNoOneFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ReserveNoTwoVisibility = base.ReserveNoTwoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.SampleNoVisibility = base.SampleNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTNoVisibility = base.DUTNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTInstallLocationVisibility = base.DUTInstallLocationFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTInstallModeVisibility = base.DUTInstallModeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ConnectionTypeVisibility = base.ConnectionTypeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.OtherInformationVisibility = base.OtherInformationFieldConfig.IsVisible;
        }

        #region ProcessStationSetting属性

        /// <summary>
        /// Backing field; the load and save methods go through the public property so the base
        /// SetPropertyValue helper sees every change.
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;
        /// <summary>
        /// 设置或获取外观检查项目的显示。
        /// </summary>
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set
            {
                // The lambda passes the property itself to the base helper, so renaming the
                // property keeps the reference in step.
                SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => TestItemOfAppearanceVisibility);
            }
        }

        private bool _TestItemOfInsulationResistanceVisibility;
        /// <summary>
        /// 设置或获取绝缘电阻项目的显示。
        /// </summary>
        public bool TestItemOfInsulationResistanceVisibility
        {
            get { return _TestItemOfInsulationResistanceVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistanceVisibility, value, () => TestItemOfInsulationResistanceVisibility);
            }
        }

        private bool _TestItemOfInsulationStrengthVisibility;
        /// <summary>
        /// 设置或获取绝缘强度项目的显示。
        /// </summary>
        public bool TestItemOfInsulationStrengthVisibility
        {
            get { return _TestItemOfInsulationStrengthVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationStrengthVisibility, value, () => TestItemOfInsulationStrengthVisibility);
            }
        }

        private bool _TestItemOfStabilityVisibility;
        /// <summary>
        /// 设置或获取稳定性项目的显示。
        /// </summary>
        public bool TestItemOfStabilityVisibility
        {
            get { return _TestItemOfStabilityVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfStabilityVisibility, value, () => TestItemOfStabilityVisibility);
            }
        }

        private bool _TestItemOfKeepWorkingVisibility;
        /// <summary>
        /// 设置或获取连续工作可靠性项目的显示。
        /// </summary>
        public bool TestItemOfKeepWorkingVisibility
        {
            get { return _TestItemOfKeepWorkingVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfKeepWorkingVisibility, value, () => TestItemOfKeepWorkingVisibility);
            }
        }



        #endregion

        #region 方法

        /// <summary>
        /// Reads the INI file, overwriting any values base.LoadStationSettings assigned to the same
        /// properties, then mirrors the result into the domain singleton.
        /// </summary>
        protected override void LoadStationSettings()
        {
            base.LoadStationSettings();
            // Any result other than exactly "0" counts as visible, so a null or empty read turns
            // the flag on; only a stored "0" hides it.
            base.BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            base.GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";
            TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility") != "0";
            TestItemOfInsulationResistanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfInsulationResistanceVisibility") != "0";
            TestItemOfInsulationStrengthVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfInsulationStrengthVisibility") != "0";
            // Stability is the one flag with the opposite default: a null or empty value gives
            // false, so it shows only when a non-empty value other than "0" is stored.
            string teststability = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStabilityVisibility");
            TestItemOfStabilityVisibility = !string.IsNullOrEmpty(teststability) && teststability != "0";
            TestItemOfKeepWorkingVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfKeepWorkingVisibility") != "0";

            // The same local is reused for each Stable key; each TryParse that fails leaves the
            // inherited property at its current value, e.g. a stored "abc" for LimitDataSize keeps
            // whatever the base held.
            string limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "LimitDataSize");
            int tempint;
            if (int.TryParse(limitdatasize, out tempint)) LimitDataSize = tempint;
            limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "LimitCollectionTime");
            int tempint2;
            if (int.TryParse(limitdatasize, out tempint2)) LimitCollectionTime = tempint2;
            limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "MaxDelayTimeOfManualControl");
            int tempint4;
            if (int.TryParse(limitdatasize, out tempint4)) MaxDelayTimeOfManualControl = tempint4;
            limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "AllowDeviationParameter");
            // double.TryParse and the matching ToString on save both use the current culture, so a
            // value such as 0.5 written as "0,5" under one culture may fail to parse under another
            // and be ignored.
            double tempdouble;
            if (double.TryParse(limitdatasize, out tempdouble)) AllowDeviationParameter = tempdouble;
            limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "StabilityParameter");
            double tempdouble2;
            if (double.TryParse(limitdatasize, out tempdouble2)) StabilityParameter = tempdouble2;

            // Called last so the singleton sees the fully loaded values, including those the base
            // loaded.
            GetDomainStationSetting();
        }

        /// <summary>
        /// Returns true once every key is written and the singleton is updated, false if any write
        /// throws.
        /// </summary>
        protected override bool SaveStationSettings()
        {
            // This call sits outside the try, so an exception from the base save propagates
            // instead of becoming a false result, and the base's return value is not used.
            base.SaveStationSettings();

            try
            {
                //base
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility", TestItemOfAppearanceVisibility ? "1" : "0");
                // Each flag is written as "1" or "0", which LoadStationSettings reads back with
                // its != "0" test.
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfInsulationResistanceVisibility", TestItemOfInsulationResistanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfInsulationStrengthVisibility", TestItemOfInsulationStrengthVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStabilityVisibility", TestItemOfStabilityVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfKeepWorkingVisibility", TestItemOfKeepWorkingVisibility ? "1" : "0");
                // Numeric limits go to the Stable section under the same key names
                // LoadStationSettings reads.
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "LimitDataSize", LimitDataSize.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "LimitCollectionTime", LimitCollectionTime.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "MaxDelayTimeOfManualControl", MaxDelayTimeOfManualControl.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "AllowDeviationParameter", AllowDeviationParameter.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "StabilityParameter", StabilityParameter.ToString());

                //Model
                GetDomainStationSetting();

                // Reached only when every write above completed; keys written before a failing
                // write are not undone here.
                return true;
            }
            catch (Exception ex)
            {
                // The exception is passed to the shared handler and the method reports failure, so
                // the singleton update above is skipped.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        #endregion
    }
}
