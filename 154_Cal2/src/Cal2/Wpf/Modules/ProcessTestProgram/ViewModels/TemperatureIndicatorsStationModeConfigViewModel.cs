/*
 * Backs the temperature indicator station's mode-configuration screen with the same load, save and
 * mirror cycle as the other station view models, but with a single test-item flag. The flag is
 * held by the property TestItemOfInsulationResistanceVisibility yet stored in the INI file under
 * the key TestItemOfIndicatorSmothnessVisibility, and both load and save use that key. Loading and
 * a successful save end by copying values into the TemperatureIndicatorsStationSetting singleton.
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
    /// 温度指示仪表站工作模式配置视图模型。
    /// </summary>
    public class TemperatureIndicatorsStationModeConfigViewModel : ProcessStationModeConfigBaseViewModel
    {
        /// <summary>
        /// 站配置文件路径。
        /// </summary>
        public override string StationConfigFilePath
        {
            get
            {
                // Concatenation with no separator, so the station directory value must already end
                // with one; the calibration path below uses Path.Combine instead.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "TemperatureIndicatorsStationConfig.ini";
            }
        }

        /// <summary>
        /// 校准设置配置文件路径。
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            get
            {
                return Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "TemperatureIndicatorsCalibrationConfig.ini");
            }
        }

        /// <summary>
        /// 获取或设置对话框选择器。
        /// </summary>
        [Import]
        Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #region 构造函数
        /// <summary>
        /// 初始化温度指示仪表站工作模式配置视图模型类的新实例。
        /// </summary>
        /// <param name="isGen2Recognizer">标识是否引用标识器模块。</param>
        /// <param name="configuration">测试程序配置。</param>
        public TemperatureIndicatorsStationModeConfigViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
        }

        #endregion

        /// <summary>
        /// Writes the current view-model values into the TemperatureIndicatorsStationSetting
        /// singleton; only one test-item flag exists for this station.
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            TemperatureIndicatorsStationSetting.Instance.BusinessTypeVisibility = base.BusinessTypeVisibility;
            TemperatureIndicatorsStationSetting.Instance.GlobalConfigBusinessType = base.GlobalConfigBusinessType;
            TemperatureIndicatorsStationSetting.Instance.IsCalPlaceDisplayOnToolbar = base.IsCalPlaceDisplayOnToolbar;
            TemperatureIndicatorsStationSetting.Instance.TestItemOfInsulationResistanceVisibility = this.TestItemOfInsulationResistanceVisibility;
        }

        /// <summary>
        /// Copies each DUT field configuration's IsVisible into the shared DUTFiledSetting
        /// singleton; ServiceConditionVisibility is not assigned here, so it keeps whatever value
        /// the singleton already held.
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

        #region 属性

        /// <summary>
        /// Backing field for the one test-item flag this station exposes.
        /// </summary>
        private bool _TestItemOfInsulationResistanceVisibility;
        /// <summary>
        /// 设置或获取指示器平滑性试验项目的显示。
        /// </summary>
        public bool TestItemOfInsulationResistanceVisibility
        {
            get { return _TestItemOfInsulationResistanceVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistanceVisibility, value, () => TestItemOfInsulationResistanceVisibility);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Reads the station INI file after the base load, so values set here replace any the base
        /// set for the same properties.
        /// </summary>
        protected override void LoadStationSettings()
        {
            base.LoadStationSettings();
            // Any value except exactly "0", including a null or empty read, makes these flags
            // true.
            base.BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            base.GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";
            // The key read here is TestItemOfIndicatorSmothnessVisibility, matching the key
            // SaveStationSettings writes, not the property name.
            TestItemOfInsulationResistanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility") != "0";

            // Each Stable value is applied only when TryParse succeeds; for example a stored "abc"
            // for LimitCollectionTime leaves the current value in place.
            string limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "LimitDataSize");
            int tempint;
            if (int.TryParse(limitdatasize, out tempint)) LimitDataSize = tempint;
            limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "LimitCollectionTime");
            int tempint2;
            if (int.TryParse(limitdatasize, out tempint2)) LimitCollectionTime = tempint2;
            limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "MaxDelayTimeOfManualControl");
            int tempint4;
            if (int.TryParse(limitdatasize, out tempint4)) MaxDelayTimeOfManualControl = tempint4;
            // Double values are parsed with the current culture, as ToString writes them on save.
            limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "AllowDeviationParameter");
            double tempdouble;
            if (double.TryParse(limitdatasize, out tempdouble)) AllowDeviationParameter = tempdouble;
            limitdatasize = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "StabilityParameter");
            double tempdouble2;
            if (double.TryParse(limitdatasize, out tempdouble2)) StabilityParameter = tempdouble2;

            // Runs last so the singleton receives the final loaded values.
            GetDomainStationSetting();
        }

        /// <summary>
        /// Returns true after all keys are written and the singleton is updated, false when a write
        /// throws.
        /// </summary>
        protected override bool SaveStationSettings()
        {
            // Outside the try, so an exception from the base save propagates, and its return value
            // is ignored.
            base.SaveStationSettings();
            try
            {
                //base
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility", TestItemOfInsulationResistanceVisibility ? "1" : "0");
                // Stable limits are written under the same section and keys LoadStationSettings
                // reads.
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "LimitDataSize", LimitDataSize.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "LimitCollectionTime", LimitCollectionTime.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "MaxDelayTimeOfManualControl", MaxDelayTimeOfManualControl.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "AllowDeviationParameter", AllowDeviationParameter.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "StabilityParameter", StabilityParameter.ToString());

                //Model
                GetDomainStationSetting();

                // Only reached when every write succeeded; partial writes before an exception are
                // not rolled back.
                return true;
            }
            catch (Exception ex)
            {
                // The shared handler receives the exception, and the singleton update is skipped
                // because it sits after the writes.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        #endregion
    }
}
