/*
 * Loads, saves and publishes the station and calibration settings for the atmospheric pressure
 * sensor program. LoadStationSettings reads visibility flags from the station INI file, and
 * SaveStationSettings writes its six flags back to it. Both finish by calling
 * GetDomainStationSetting, which copies the current values into the shared
 * AtmosphericPressureSensorStationSetting singleton. InitCalProfile reads the JudgeStable section
 * of the calibration INI file, with fixed fallbacks for empty values.
 * NewAltitudeDifferenceCorrection edits the altitude correction values through a modal dialog and
 * applies them only if the user confirms.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.Domain;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Business.ViewModels;
using System.IO;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.ViewModels
{
    public class AtmosphericPressureSensorStationModeConfigViewModel : PressureStationModeConfigBaseViewModel
    {
        public override string StationConfigFilePath
        {
            get
            {
                // Plain string concatenation, so UserCalCenterStationConfigPath must already end
                // in a directory separator for this to point inside that folder;
                // CalibrationConfigFilePath below uses Path.Combine instead.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "AtmosphericPressureSensorStationConfig.ini";
            }
        }

        public override string CalibrationConfigFilePath
        {
            get
            {
                return System.IO.Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "AtmosphericPressureSensorCalibrationConfig.ini");
            }
        }

        #region -  Fields  -

        /// <summary>
        /// Backing fields for the station flags; they are filled by LoadStationSettings, persisted
        /// by SaveStationSettings and mirrored into the domain singleton.
        /// </summary>
        private bool _SetPointVisibility;
        private bool _IndicationErrorVisibility;
        private bool _AverageValueOfAscDescAverageVisibility;
        private bool _AverageRefValueVisibility;

        private bool _TestItemOfAppearanceVisibility;
        private bool _TestItemOfStabilityVisibility;

        #endregion

        #region -  Properties  -

        /// <summary>
        /// 设定点
        /// </summary>
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set { SetPropertyValue(ref _SetPointVisibility, value, () => SetPointVisibility); }
        }


        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            set { SetPropertyValue(ref _IndicationErrorVisibility, value, () => IndicationErrorVisibility); }
        }

        /// <summary>
        /// 升降压示值误差   
        /// </summary>
        public bool AverageValueOfAscDescAverageVisibility
        {
            get { return _AverageValueOfAscDescAverageVisibility; }
            set { SetPropertyValue(ref _AverageValueOfAscDescAverageVisibility, value, () => AverageValueOfAscDescAverageVisibility); }
        }

        /// <summary>
        /// 基准均值
        /// </summary>
        public bool AverageRefValueVisibility
        {
            get { return _AverageRefValueVisibility; }
            set { SetPropertyValue(ref _AverageRefValueVisibility, value, () => AverageRefValueVisibility); }
        }

        #region - 附属功能 - 

        /// <summary>
        /// 外观检查
        /// </summary>
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set { SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => TestItemOfAppearanceVisibility); }
        }
        /// <summary>
        /// 稳定性检查
        /// </summary>
        public bool TestItemOfStabilityVisibility
        {
            get { return _TestItemOfStabilityVisibility; }
            set { SetPropertyValue(ref _TestItemOfStabilityVisibility, value, () => TestItemOfStabilityVisibility); }
        }

        #endregion

        #endregion

        #region -  Constructor  -
        /// <summary>
        /// MEF field import: it stays null unless this instance goes through MEF composition, and
        /// NewAltitudeDifferenceCorrection calls it without a null check.
        /// </summary>
        [Import]
        private Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        public AtmosphericPressureSensorStationModeConfigViewModel(bool isGen2Recognizer,TestProgramConfiguration configuration=null)
            : base(isGen2Recognizer,configuration)
        {
        }
        #endregion

        /// <summary>
        /// Pushes the inherited flags and this class's six flags into the domain singleton, so code
        /// that reads AtmosphericPressureSensorStationSetting.Instance sees the values last loaded
        /// or saved here.
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            AtmosphericPressureSensorStationSetting.Instance.BusinessTypeVisibility = base.BusinessTypeVisibility;
            AtmosphericPressureSensorStationSetting.Instance.GlobalConfigBusinessType = base.GlobalConfigBusinessType;
            AtmosphericPressureSensorStationSetting.Instance.EnableSettingAdjustTypeAtStation = base.EnableSettingAdjustTypeAtStation;
            AtmosphericPressureSensorStationSetting.Instance.WorkMediumVisibility = base.WorkMediumVisibility;
            AtmosphericPressureSensorStationSetting.Instance.IsCalPlaceDisplayOnToolbar = base.IsCalPlaceDisplayOnToolbar;
            AtmosphericPressureSensorStationSetting.Instance.SetPointVisibility = SetPointVisibility;
            AtmosphericPressureSensorStationSetting.Instance.IndicationErrorVisibility = IndicationErrorVisibility;
            AtmosphericPressureSensorStationSetting.Instance.AverageRefValueVisibility = AverageRefValueVisibility;
            AtmosphericPressureSensorStationSetting.Instance.AverageValueOfAscDescAverageVisibility = AverageValueOfAscDescAverageVisibility;
            AtmosphericPressureSensorStationSetting.Instance.TestItemOfAppearanceVisibility = TestItemOfAppearanceVisibility;
            AtmosphericPressureSensorStationSetting.Instance.TestItemOfStabilityVisibility = TestItemOfStabilityVisibility;
        }
        /// <summary>
        /// Copies the IsVisible state of each DUT field config into the global DUTFiledSetting
        /// singleton, one property per field.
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
            DUTFiledSetting.Instance.DUTInstallLocationVisibility=DUTInstallLocationFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTInstallModeVisibility=DUTInstallModeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ConnectionTypeVisibility = ConnectionTypeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.OtherInformationVisibility = OtherInformationFieldConfig.IsVisible;
        }

        #region - 站属性 -

        /// <summary>
        /// 加载站设定
        /// </summary>
        protected override void LoadStationSettings()
        {
            // The base settings and query fields load first; the four Common keys below are then
            // read from this program's station file and overwrite those properties.
            base.LoadStationSettings();
            base.LoadQueryFieldSettings();
            // A "!= "0"" test means any stored value other than "0" counts as visible, so "0"
            // hides the item and "1" or "yes" shows it.
            this.BusinessTypeVisibility = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            this.GlobalConfigBusinessType = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";

            // A "== "1"" test is stricter: only exactly "1" enables the setting, so "yes" or
            // "true" leaves it off.
            this.EnableSettingAdjustTypeAtStation = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation") == "1";
            WorkMediumVisibility = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, "Common", "WorkMediumVisibility") == "1";

            // The section names are constants from the base class; column flags and test-item
            // flags sit in separate sections of the same file.
            SetPointVisibility = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") != "0";
            IndicationErrorVisibility = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility") == "1";
            AverageRefValueVisibility = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "AverageRefValueVisibility") != "0";
            AverageValueOfAscDescAverageVisibility = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "AverageValueOfAscDescAverageVisibility") != "0";

            TestItemOfAppearanceVisibility = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility") != "0";
            TestItemOfStabilityVisibility = Cal2.Util.INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStabilityVisibility") != "0";

          

            // This runs after every read, so the singleton never holds a mix of old and newly
            // loaded values.
            GetDomainStationSetting();
        }

        /// <summary>
        /// 保存站设定
        /// </summary>
        protected override bool SaveStationSettings()
        {

            // The base method's result is not used; the bool returned here reflects only the
            // writes in the try block below.
            base.SaveStationSettings();

            // Only the column and test-item keys are written here; the Common keys read by
            // LoadStationSettings are not written by this method.
            try
            {
                // Flags are stored as "1" or "0". Both reader styles ("!= "0"" and "== "1"")
                // therefore read back the same value that was saved.
                Cal2.Util.INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", SetPointVisibility ? "1" : "0");
                Cal2.Util.INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility", IndicationErrorVisibility ? "1" : "0");
                Cal2.Util.INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "AverageRefValueVisibility", AverageRefValueVisibility ? "1" : "0");
                Cal2.Util.INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "AverageValueOfAscDescAverageVisibility", AverageValueOfAscDescAverageVisibility ? "1" : "0");

                Cal2.Util.INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility", TestItemOfAppearanceVisibility ? "1" : "0");
                Cal2.Util.INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStabilityVisibility", TestItemOfStabilityVisibility ? "1" : "0");
                base.SaveQueryFieldSettings();
                // The singleton is refreshed only after every write has succeeded. If a write
                // throws, the singleton keeps its previous values.
                GetDomainStationSetting();
                return true;
            }
            catch (Exception ex)
            {
                // The exception is reported and false is returned instead of propagating it to the
                // caller.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        
        #endregion

        #region - 站设定初始化 -

        /// <summary>
        /// base.InitCalProfile runs first. Each key below follows the same pattern: an empty value
        /// applies a fixed default, and a value that fails to parse leaves the property as it was.
        /// For example, StabilityParameter="abc" keeps the earlier value, while an empty
        /// StabilityParameter sets 0.01.
        /// </summary>
        protected override void InitCalProfile()
        {
            base.InitCalProfile();
            var fileName = CalibrationConfigFilePath;
            var tempstr = string.Empty;
            // When the pressure controller can report stability, the file decides and an empty
            // value means false. Otherwise reference-based stability judging is forced on,
            // whatever the file says.
            if (CanPressureControllerGetStable)
            {
                tempstr = INIFile.ReadINIValue(fileName, "JudgeStable", "IsReferenceJudgeStable");
                if (!string.IsNullOrEmpty(tempstr))
                {
                    this.IsReferenceJudgeStable = tempstr == "1";
                }
                else
                {
                    this.IsReferenceJudgeStable = false;
                }
            }
            else
            {
                this.IsReferenceJudgeStable = true;
            }

            // The defaults for the JudgeStable keys are: StabilityParameter 0.01,
            // AllowDeviationParameter 1.0, the negative-deviation switch off with a value of 0.01,
            // LimitDataSize 9 and LimitCollectionTime 3.
            tempstr = INIFile.ReadINIValue(fileName, "JudgeStable", "StabilityParameter");
            if (!string.IsNullOrEmpty(tempstr))
            {
                double tempvalue = Double.NaN;
                // ICStringToDouble runs only on non-empty text. When it reports failure the
                // assignment is skipped, so the NaN seed in tempvalue is never stored.
                if (DataConverter.ICStringToDouble(tempstr, out tempvalue))
                    this.StabilityParameter = tempvalue;
            }
            else
            {
                this.StabilityParameter = 0.01;
            }

            tempstr = INIFile.ReadINIValue(fileName, "JudgeStable", "AllowDeviationParameter");
            if (!string.IsNullOrEmpty(tempstr))
            {
                double tempvalue = Double.NaN;
                if (DataConverter.ICStringToDouble(tempstr, out tempvalue))
                    this.AllowDeviationParameter = tempvalue;
            }
            else
            {
                this.AllowDeviationParameter = 1.0;
            }

            tempstr = INIFile.ReadINIValue(fileName, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            // Only exactly "1" enables the negative allowance; any other non-empty text disables
            // it.
            if (!string.IsNullOrEmpty(tempstr))
                this.IsEnableNegativeAllowDeviationParameter = tempstr == "1" ? true : false;
            else
                this.IsEnableNegativeAllowDeviationParameter = false;

            tempstr = INIFile.ReadINIValue(fileName, "JudgeStable", "NegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(tempstr))
            {
                double tempvalue = Double.NaN;
                if (DataConverter.ICStringToDouble(tempstr, out tempvalue))
                    this.NegativeAllowDeviationParameter = tempvalue;
            }
            else
            {
                this.NegativeAllowDeviationParameter = 0.01;
            }

            tempstr = INIFile.ReadINIValue(fileName, "JudgeStable", "LimitDataSize");
            if (!string.IsNullOrEmpty(tempstr))
            {
                int tempvalue;
                // int.TryParse accepts whole numbers only, so a value such as "9.5" fails and
                // LimitDataSize stays unchanged.
                if (int.TryParse(tempstr, out tempvalue))
                    this.LimitDataSize = tempvalue;
            }
            else
            {
                this.LimitDataSize = 9;
            }

            tempstr = INIFile.ReadINIValue(fileName, "JudgeStable", "LimitCollectionTime");
            if (!string.IsNullOrEmpty(tempstr))
            {
                int tempvalue;
                if (int.TryParse(tempstr, out tempvalue))
                    this.LimitCollectionTime = tempvalue;
            }
            else
            {
                this.LimitCollectionTime = 3;
            }
        }


        /// <summary>
        /// 在窗口中添加高度的校正功能
        /// 2021-06-24
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The dialog model is seeded from the current four altitude values. The medium values
            // copied back below come from the dialog model, which this call does not seed.
            var dataContext = new AltitudeDifferenceCorrectionViewModel(IsEnableAltitudeCorrection, DeltaH, GravityAcceleration,RelativeMolecularMass, true);
            var result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", dataContext);
            // ShowDialog returns a nullable bool; only an explicit true applies the edits, while
            // false or null (for example a cancelled or closed dialog) leaves every value
            // unchanged.
            if (result.HasValue && result.Value)
            {
                IsEnableAltitudeCorrection = dataContext.IsEnableAltitudeCorrection;
                DeltaH = dataContext.DeltaH;
                GravityAcceleration = dataContext.GravityAcceleration;
                RelativeMolecularMass= dataContext.RelativeMolecularMass;
                IsGasMediume=dataContext.IsGasMediume;
                MediumDensity=dataContext.MediumDensity;
        }
        }

        #endregion
    }
}
