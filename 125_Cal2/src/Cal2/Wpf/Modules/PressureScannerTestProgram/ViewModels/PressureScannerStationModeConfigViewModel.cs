/*
 * Configures the pressure scanner station. It reads station and calibration settings from two INI
 * files, exposes them as bindable properties, and copies them into the
 * PressureScannerStationSetting and DUTFiledSetting singletons. The constructor loads the
 * push-valve values and the JSON communication list straight into the station singleton.
 * LoadStationSettings and InitCalProfile fill the view model from the files, and in each the base
 * class loads first so that scanner keys are applied on top. After every load or save of station
 * settings, GetDomainStationSetting re-syncs the singleton with the values on screen.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;

using System.IO;

using Cal2.Wpf.Modules.PressureScannerTestProgram.Domain;
using Cal2.Util;
using Cal2.Wpf.Modules.BaseData;
using Newtonsoft.Json;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.Wpf.Modules.DataCenter;
using Cal2.Device.Interfaces;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels
{
    public class PressureScannerStationModeConfigViewModel : PressureStationModeConfigBaseViewModel
    {
        /// <summary>
        /// The file name is appended by plain concatenation, so the result is a valid path only
        /// when UserCalCenterStationConfigPath already ends with a directory separator.
        /// CalibrationConfigFilePath below uses Path.Combine instead.
        /// </summary>
        public override string StationConfigFilePath
        {
            get { return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "PressureScannerStationConfig.ini"; }
        }

        public override string CalibrationConfigFilePath
        {
            get { return Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PressureScannerCalibrationConfig.ini"); }
        }

        #region   ---- #5585 添加液体压力校准系统设置界面显示"设定点"和"参考值"的配置项,并添加相应的校准数据的列表列的显示

        /// <summary>
        /// Backing field for the set-point column flag. It is stored as "1"/"0" under
        /// STATION_CAL_DATA_COLUMN_CONFIG_SECTION and copied to the station singleton by
        /// GetDomainStationSetting.
        /// </summary>
        private bool _SetPointVisibility;
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set
            {
                SetPropertyValue(ref _SetPointVisibility, value, () => SetPointVisibility);
            }
        }

        /// <summary>
        /// Backing field for the reference-value column flag. It is persisted and synced exactly
        /// like SetPointVisibility.
        /// </summary>
        private bool _ReferenceValueVisibility;
        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            set
            {
                SetPropertyValue(ref _ReferenceValueVisibility, value, () => ReferenceValueVisibility);
            }
        }
        #endregion

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public PressureScannerStationModeConfigViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
            // A missing, empty or unparseable value sets the pressure to 0 rather than leaving
            // NaN. For example, "abc" fails TryParse and the else branch stores 0.
            string strValveConfigPushValvePressure = INIFile.ReadINIValue(StationConfigFilePath, "ValveConfig", "PushValvePressure");
            double pushValvePressure = double.NaN;
            if (!string.IsNullOrEmpty(strValveConfigPushValvePressure) && double.TryParse(strValveConfigPushValvePressure, out pushValvePressure))
            {
                PressureScannerStationSetting.Instance.PushValvePressure = pushValvePressure;
            }
            else
            {
                PressureScannerStationSetting.Instance.PushValvePressure = 0;
            }
            // Only the exact text "1" enables the guide push valve. "true", "0" or a missing key
            // all leave it false.
            string strIsGuidePushValve = INIFile.ReadINIValue(StationConfigFilePath, "ValveConfig", "IsGuidePushValve");
            bool isGuidePushValve = false;
            if (!string.IsNullOrEmpty(strIsGuidePushValve))
            {
                isGuidePushValve = strIsGuidePushValve == "1";
            }
            PressureScannerStationSetting.Instance.IsGuidePushValve = isGuidePushValve;
            // There are two fallbacks to TwoGasSources. One is text that is not an integer. The
            // other is an integer that PushValveWay.Parse does not recognise, because Parse then
            // returns null.
            string strPushValveWay = INIFile.ReadINIValue(StationConfigFilePath, "ValveConfig", "PushValveWay");
            int intPushValveWay = 0;
            if (!string.IsNullOrEmpty(strPushValveWay) && int.TryParse(strPushValveWay, out intPushValveWay))
            {
                PushValveWay pushValveWay = PushValveWay.Parse(intPushValveWay);
                if (pushValveWay != null)
                {
                    PressureScannerStationSetting.Instance.SelectedPushValveWay = pushValveWay;
                }
                else
                {
                    PressureScannerStationSetting.Instance.SelectedPushValveWay = PushValveWay.TwoGasSources;
                }
            }
            else
            {
                PressureScannerStationSetting.Instance.SelectedPushValveWay = PushValveWay.TwoGasSources;
            }

            // This runs last. Its errors are only logged, so construction always completes.
            GetCommunicationConfig();
        }

        /// <summary>
        /// 这个方法，将界面上的配置属性都设置到PressureScannerStationSetting上；
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            // Every bindable station option must be copied here. Otherwise the singleton keeps a
            // stale value, because this method is the only sync step run at the end of both
            // loading and saving.
            PressureScannerStationSetting.Instance.BusinessTypeVisibility = BusinessTypeVisibility;
            PressureScannerStationSetting.Instance.GlobalConfigBusinessType = GlobalConfigBusinessType;
            PressureScannerStationSetting.Instance.EnableSettingAdjustTypeAtStation = EnableSettingAdjustTypeAtStation;
            PressureScannerStationSetting.Instance.WorkMediumVisibility = WorkMediumVisibility;
            PressureScannerStationSetting.Instance.IsCalPlaceDisplayOnToolbar = IsCalPlaceDisplayOnToolbar;
            PressureScannerStationSetting.Instance.SetPointVisibility = SetPointVisibility;
            PressureScannerStationSetting.Instance.ReferenceValueVisibility = ReferenceValueVisibility;
        }
        protected override void SetGlobalDUTFiledSetting()
        {
            // Each field config's IsVisible flag is copied to its matching global flag. A field
            // left out of this list would keep its previous global visibility.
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

        protected override void LoadStationSettings()
        {
            // The base and query-field settings load first, so the scanner-specific keys read
            // below take precedence.
            base.LoadStationSettings();
            base.LoadQueryFieldSettings();

            // Comparing with "0" makes these options default to visible. A missing key or any text
            // other than "0" yields true.
            BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";

            // 初始化是否执行调整开关的值为false，当检定调整值配置文件存在时并且其数值为"1"时，才设置为true
            IsPerformAdjustment = false;
            // Unlike the flags above, adjustment defaults to off. Only the exact value "1" turns
            // it on.
            string strIsPerformAdjustment = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsPerformAdjustment");
            if (strIsPerformAdjustment.Equals("1")) IsPerformAdjustment = true;

            // These column flags use the same convention as above: they are hidden only by an
            // explicit "0".
            SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") != "0";
            ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility") != "0";
            // The singleton is refreshed so that code reading it sees the values just loaded.
            GetDomainStationSetting();
        }

        protected override Boolean SaveStationSettings()
        {
            // The base result is ignored. This method returns false only when a step inside the
            // try block throws.
            base.SaveStationSettings();
            try
            {
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", SetPointVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility", ReferenceValueVisibility ? "1" : "0");
                base.SaveQueryFieldSettings();
                // The singleton is refreshed after the writes, so it matches what was just
                // persisted.
                GetDomainStationSetting();
                return true;
            }
            catch (Exception ex)
            {
                // The exception is handed to ExceptionHelper and reported as false instead of
                // propagating to the caller.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        protected override void InitCalProfile()
        {
            // The base profile loads first, and the JudgeStable values below override whatever it
            // set.
            base.InitCalProfile();

            string filePath = CalibrationConfigFilePath;
            string returnData = string.Empty;

            // When the pressure controller cannot judge stability itself, reference-based judging
            // is forced on regardless of the file. Otherwise the file must contain "1" to enable
            // it.
            if (CanPressureControllerGetStable)
            {
                returnData = INIFile.ReadINIValue(filePath, "JudgeStable", "IsReferenceJudgeStable");
                if (!string.IsNullOrEmpty(returnData))
                {
                    IsReferenceJudgeStable = (returnData == "1");
                }
                else
                {
                    IsReferenceJudgeStable = false;
                }
            }
            else
            {
                IsReferenceJudgeStable = true;
            }

            // An empty key gives the default 0.01. Present but unparseable text leaves
            // StabilityParameter at whatever value it already had, not at the default.
            returnData = INIFile.ReadINIValue(filePath, "JudgeStable", "StabilityParameter");
            if (!string.IsNullOrEmpty(returnData))
            {
                // 不再使用int.TryParse方式，因为无法解析含有小数点的数字
                double dblTemp = double.NaN;
                if (DataConverter.ICStringToDouble(returnData, out dblTemp)) StabilityParameter = dblTemp;
            }
            else
            {
                StabilityParameter = 0.01;
            }
            // The same rule applies here, with a default of 1.0. The float literal widens to
            // double.
            returnData = INIFile.ReadINIValue(filePath, "JudgeStable", "AllowDeviationParameter");
            if (!string.IsNullOrEmpty(returnData))
            {
                // 不再使用int.TryParse方式，因为无法解析含有小数点的数字
                double dblTemp = double.NaN;
                if (DataConverter.ICStringToDouble(returnData, out dblTemp)) AllowDeviationParameter = dblTemp;
            }
            else
            {
                AllowDeviationParameter = 1.0f;
            }
            // Negative deviation checking is enabled only by "1". A missing key or any other text
            // disables it.
            returnData = INIFile.ReadINIValue(filePath, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(returnData)) IsEnableNegativeAllowDeviationParameter = returnData == "1" ? true : false;
            else IsEnableNegativeAllowDeviationParameter = false;
            // This follows the same empty-versus-unparseable rule, with a default of 0.01.
            returnData = INIFile.ReadINIValue(filePath, "JudgeStable", "NegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(returnData))
            {
                // 不再使用int.TryParse方式，因为无法解析含有小数点的数字
                double dblTemp = double.NaN;
                if (DataConverter.ICStringToDouble(returnData, out dblTemp)) NegativeAllowDeviationParameter = dblTemp;
            }
            else
            {
                NegativeAllowDeviationParameter = 0.01;
            }
            // LimitDataSize defaults to 9 when the key is empty. Text such as "2.5" fails
            // int.TryParse and keeps the earlier value rather than the default.
            returnData = INIFile.ReadINIValue(filePath, "JudgeStable", "LimitDataSize");
            if (!string.IsNullOrEmpty(returnData))
            {
                int intTemp;
                if (int.TryParse(returnData, out intTemp)) LimitDataSize = intTemp;
            }
            else
            {
                LimitDataSize = 9;
            }
            // LimitCollectionTime follows the same integer rule, with a default of 3.
            returnData = INIFile.ReadINIValue(filePath, "JudgeStable", "LimitCollectionTime");
            if (!string.IsNullOrEmpty(returnData))
            {
                int intTemp;
                if (int.TryParse(returnData, out intTemp)) LimitCollectionTime = intTemp;
            }
            else
            {
                LimitCollectionTime = 3;
            }
        }

        protected override Boolean SaveCalProfile()
        {
            // The returned success flag comes only from the base save.
            bool returnValue = base.SaveCalProfile();
            string filePath = CalibrationConfigFilePath;

            return returnValue;
        }

        /// <summary>
        /// 功能： 获取系统设置中的 关于 通讯时间的配置
        /// </summary>
        private void GetCommunicationConfig()
        {
            try
            {
                // ConfigInfo holds a JSON array of communication configs. An empty key leaves the
                // singleton's existing collection untouched. Malformed JSON throws inside the try
                // block, is logged, and also leaves the collection unchanged.
                string configInfo = INIFile.ReadINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo");
                if (string.IsNullOrEmpty(configInfo) == false)
                {
                    PressureScannerStationSetting.Instance.StationCommunicationConfigs = JsonConvert.DeserializeObject<ObservableCollection<PressureScannerCommunicationConfig>>(configInfo);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
