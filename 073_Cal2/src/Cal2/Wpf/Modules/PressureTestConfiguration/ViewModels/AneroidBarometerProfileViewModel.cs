/*
 * Drives the aneroid barometer calibration-profile editor. It builds or refreshes an
 * AneroidBarometerCalibrationProfile from the first UUT and the test configuration. It then fills
 * stability, averaging, environment-alarm and business-type settings from an INI file, using coded
 * fallbacks, and exposes the profile's test items as a selectable list.
 * InitializeCurrentViewModelData must run before the selection flags, the command handler or
 * GetProfileRange are used, because they all read the typed profile it prepares. On saving,
 * OnSaving refreshes item data and points text, and WriteIntoIniFile writes back every key the
 * initializer reads, into the folder it is given. The two dialog methods copy edited values into
 * the profile only when the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Device.Interfaces.Pressure;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Profile editor for aneroid barometers. The Profile held by the base class is expected to be
    /// an AneroidBarometerCalibrationProfile, and the private profile property gives typed access
    /// to it.
    /// </summary>
    public class AneroidBarometerProfileViewModel : ProfileInfoBaseViewModel
    {
        /// <summary>  
        /// 环境部分的名称  
        /// </summary>  
        public const string ENVIRONMENT_SECTION = "Environment";
        /// <summary>  
        /// 校准程序参数部分  
        /// </summary>  
        public const string CALIBRITIONPROCESSPARAM_SECTION = "CalibritionProcessParam";
        /// <summary>  
        /// 判断稳定部分  
        /// </summary>  
        public const string JUDGESTABLE_SECTION = "JudgeStable";
        /// <summary>  
        /// 真  
        /// </summary>  
        public const string TRUE_VALUE = "1";
        /// <summary>  
        /// 假  
        /// </summary>  
        public const string FALSE_VALUE = "0";

        /// <summary>
        /// This file name is joined to the calibration config folder when reading, and to the
        /// folder passed to WriteIntoIniFile when writing.
        /// </summary>
        public static readonly string ANEROIDBAROMETER_CALIBRATION_CONFIG_FILENAME = "AneroidBarometerCalibrationConfig.ini";
        
        private ObservableCollection<TestItemCalibrationPointSettings> _TestItemPointProfileList;
        /// <summary>
        /// Source for the test-item selector. It is replaced with a new collection from
        /// GetSetPointItemList during initialization and on every calibration-item toggle, rather
        /// than being edited in place.
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> TestItemPointProfileList
        {
            get
            {
                return _TestItemPointProfileList;
            }
            set
            {
                SetPropertyValue(ref _TestItemPointProfileList, value, "TestItemPointProfileList");
            }
        }


        private TestItemCalibrationPointSettings _SelectedTestItem;
        /// <summary>
        /// When the selection changes to a non-null item, the three IsSelectTestItemOf flags are
        /// re-raised so the view can switch the panel it shows for that item.
        /// </summary>
        public TestItemCalibrationPointSettings SelectedTestItem
        {
            get
            {
                return _SelectedTestItem;
            }
            set
            {
                if (SetPropertyValue(ref _SelectedTestItem, value, "SelectedTestItem"))
                {
                    if (value != null)
                    {
                        RaisePropertyChanged(() => IsSelectTestItemOfTemperatureCoefficient);
                        RaisePropertyChanged(() => IsSelectTestItemOfBarometricError);
                        RaisePropertyChanged(() => IsSelectTestItemOfSupplementaryCorrectionValue);
                    }
                }
            }
        }
        /// <summary>
        /// True only when the profile's temperature-coefficient item exists, is enabled, and shares
        /// the selection's TestItemID. For example, a null selection gives false whatever the item
        /// holds. The typed profile must be non-null, or the first check throws.
        /// </summary>
        public bool IsSelectTestItemOfTemperatureCoefficient
        {
            get
            {
                var ret = profile.TestItemOfTemperatureCoefficient != null &&
                    profile.TestItemOfTemperatureCoefficient.Enabled &&
                    SelectedTestItem != null &&
                    SelectedTestItem.TestItemID == profile.TestItemOfTemperatureCoefficient.TestItemID;

                return ret;
            }
        }
        /// <summary>
        /// Same rule as the temperature-coefficient flag, applied to the barometric-error test
        /// item.
        /// </summary>
        public bool IsSelectTestItemOfBarometricError
        {
            get
            {
                var ret = profile.TestItemOfBarometricError != null &&
                    profile.TestItemOfBarometricError.Enabled &&
                    SelectedTestItem != null &&
                    SelectedTestItem.TestItemID == profile.TestItemOfBarometricError.TestItemID;

                return ret;
            }
        }
        /// <summary>
        /// Same rule again, for the supplementary-correction-value test item.
        /// </summary>
        public bool IsSelectTestItemOfSupplementaryCorrectionValue
        {
            get
            {
                var ret = profile.TestItemOfSupplementaryCorrectionValue != null &&
                    profile.TestItemOfSupplementaryCorrectionValue.Enabled &&
                    SelectedTestItem != null &&
                    SelectedTestItem.TestItemID == profile.TestItemOfSupplementaryCorrectionValue.TestItemID;

                return ret;
            }
        }

        /// <summary>
        /// Copied from the global IsStableByPressureController setting when the view model is
        /// constructed. Later changes to the global value are not picked up.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;
        public bool IsAutomatic
        {
            get
            {
                return _IsAutomatic;
            }
            set
            {
                SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic");
            }
        }

        /// <summary>
        /// Snapshot of the global flag. InitializeCurrentViewModelData uses it to decide whether
        /// IsReferenceJudgeStable comes from the INI file or is forced to true.
        /// </summary>
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;
        public bool CanPressureControllerGetStable
        {
            get
            {
                return _CanPressureControllerGetStable;
            }
            set
            {
                SetPropertyValue(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable");
            }
        }

        /// <summary>
        /// Bound to the calibration-item check boxes. It is assigned once in the constructor and
        /// passes the routed event args to OnCalibrationItemCheckChanged.
        /// </summary>
        public IDelegateCommand CalibrationItemCheckChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// The getter returns null whenever the base Profile is some other type. The setter stores
        /// straight into base.Profile.
        /// </summary>
        private AneroidBarometerCalibrationProfile profile
        {
            get
            {
                return Profile as AneroidBarometerCalibrationProfile;
            }
            set
            {
                base.Profile = value;
            }
        }

        /// <summary>
        /// Lets bindings enable controls only while some test item is selected.
        /// </summary>
        public bool SelectedTestItemNotNull
        {
            get
            {
                return SelectedTestItem != null;
            }
        }

        private bool _IsManualInputReferenceValue;
        public bool IsManualInputReferenceValue
        {
            get
            {
                return _IsManualInputReferenceValue;
            }
            set
            {
                SetPropertyValue(ref _IsManualInputReferenceValue, value, () => IsManualInputReferenceValue);
            }
        }

        public AneroidBarometerProfileViewModel(TestProgramConfiguration config)
            : base(config)
        {
            // The command is typed on RoutedEventArgs so the handler can reach the originating
            // ToggleButton and mark the event handled.
            CalibrationItemCheckChangedCommand = new DelegateCommand<RoutedEventArgs>(OnCalibrationItemCheckChanged);
        }

        /// <summary>
        /// Order matters here. The profile must exist and be initialized from the UUT before
        /// environment info, UUT fields and INI values are applied. The item list is built last so
        /// it reflects the filled profile.
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // No UUT objects means there is nothing to calibrate. Only the first entry is used
            // afterwards.
            if (TestConfiguration.UUTObjects == null || TestConfiguration.UUTObjects.Count == 0)
                throw new ArgumentException("uut objects is null");
            // The first UUT must be an AneroidBarometerInfo. Any other type throws instead of
            // continuing with a null UUT.
            AneroidBarometerInfo uut = TestConfiguration.UUTObjects.FirstOrDefault() as AneroidBarometerInfo;
            if (uut == null)
                throw new ArgumentException("uut is null");            
            // A missing profile gets a fresh instance. An existing one keeps its values but is
            // pointed at the current configuration before InitializeTestItemProfile runs.
            if (profile == null)
            {
                profile = new AneroidBarometerCalibrationProfile();               
            }
            else
            {
                profile.UUTConfiguration = TestConfiguration.Configuration;
            }
            profile.InitializeTestItemProfile(TestConfiguration.Configuration, uut);
            
            ConfigurableDevice barometer = null;
            foreach (InterfaceDeviceConfigViewModel dc in TestConfiguration.TestSolution.SolutionConfigs)
            {
                if (dc.InterfaceInfo.InterfaceID.Equals(typeof(IAneroidBarometerCalibrationBox).Name))
                {
                    if (dc.InterfaceSolutionDevices == null || dc.InterfaceSolutionDevices.Count == 0)
                    {
                        break;
                    }
                    barometer = dc.InterfaceSolutionDevices[0];
                    break;
                }
            }

            // Environment info is fetched into the profile here. The fields assigned below come
            // after it, so they take precedence for any property both touch.
            GlobalDAO.GetEnvironmentInfo(profile);
            // Forced to Symmetric on every initialization, whatever a reloaded profile held.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

            profile.Range = uut.Range;
            profile.Resolution = uut.Resolution;
            profile.AneroidBarometerType = uut.AneroidBarometerType;
            profile.CalibrationDate = DateTime.Now;
            // LoginUser must be set at this point; a null user makes this line throw.
            profile.Verifier = GlobalParam.Instance.LoginUser.FullName;

            // Joins the lower range bound's unit and the default temperature unit string with a
            // slash. A range in hPa, for example, gives "hPa/" followed by that temperature unit.
            profile.TemperatureCoefficientUnitString = string.Format("{0}/{1}", uut.Range.Down.SUnit,
                AneroidBarometerInfo.DefaultTemperatureUnitString);

            // Every read below comes from this one file. A null or empty result from ReadINIValue
            // is treated as an absent key and falls back to the default coded in that branch.
            string filePath = Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, ANEROIDBAROMETER_CALIBRATION_CONFIG_FILENAME);

            //判断稳定部分
            string judgeStableSetting = string.Empty;
            // When the pressure controller can report stability, the saved choice is used and an
            // absent key means false. When it cannot, the reference standard must judge stability,
            // so the value is forced to true and the key is not read.
            if (CanPressureControllerGetStable)
            {
                judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "IsReferenceJudgeStable");
                if (!string.IsNullOrEmpty(judgeStableSetting))
                {
                    // Only the exact string "1" counts as true. Any other non-empty text, such as
                    // "true" or "yes", becomes false.
                    profile.IsReferenceJudgeStable = judgeStableSetting == TRUE_VALUE ? true : false;
                }
                else
                {
                    profile.IsReferenceJudgeStable = false;
                }
            }
            else
            {
                profile.IsReferenceJudgeStable = true;
            }

            // Numeric keys follow one pattern: an absent key takes the default, 0.5 here. A
            // non-empty value that ICStringToDouble rejects leaves the property at whatever the
            // profile already held, not at the default.
            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "StabilityParameter");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.StabilityParameter = result;
            }
            else
            {
                profile.StabilityParameter = 0.5;
            }

            // Default allowed deviation is 1 when the key is absent, with the same keep-previous
            // behaviour on unparsable text.
            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "AllowDeviationParameter");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.AllowDeviationParameter = result;
            }
            else
            {
                profile.AllowDeviationParameter = 1;
            }

            // Boolean keys use the same "1"-only rule as IsReferenceJudgeStable, with false when
            // absent.
            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "IsEnableNegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(judgeStableSetting))
                profile.IsEnableNegativeAllowDeviationParameter = judgeStableSetting == TRUE_VALUE ? true : false;
            else
                profile.IsEnableNegativeAllowDeviationParameter = false;

            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "NegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.NegativeAllowDeviationParameter = result;
            }
            else
            {
                profile.NegativeAllowDeviationParameter = 0.5;
            }


            // Integer keys use int.TryParse under the current culture. An absent key gives 9 here,
            // while text such as "9.5" fails to parse and keeps the previous value.
            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "LimitDataSize");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                int result;
                if (int.TryParse(judgeStableSetting, out result))
                    profile.LimitDataSize = result;
            }
            else
            {
                profile.LimitDataSize = 9;
            }
            // An absent key defaults to 3, and unparsable text again keeps the profile's earlier
            // value.
            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "LimitCollectionTime");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                int result;
                if (int.TryParse(judgeStableSetting, out result))
                    profile.LimitCollectionTime = result;
            }
            else
            {
                profile.LimitCollectionTime = 3;
            }

            // This flag has no else branch, so an absent key leaves the profile's current setting
            // unchanged rather than resetting it.
            judgeStableSetting = INIFile.ReadINIValue(filePath, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
            if (!string.IsNullOrEmpty(judgeStableSetting))
                profile.IsEnableEnvironmentInfoOverRangeAlarm = judgeStableSetting == TRUE_VALUE ? true : false;

            // Absent alarm limits default to 50 and 110 for atmosphere, 0 and 85 for humidity, and
            // 19 and 21 for temperature. Each bound is read on its own.
            judgeStableSetting = INIFile.ReadINIValue(filePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.AtmosphereAlarmLower = result;
            }
            else
            {
                profile.AtmosphereAlarmLower = 50;
            }

            judgeStableSetting = INIFile.ReadINIValue(filePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.AtmosphereAlarmUpper = result;
            }
            else
            {
                profile.AtmosphereAlarmUpper = 110;
            }

            judgeStableSetting = INIFile.ReadINIValue(filePath, "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.HumidityAlarmLower = result;
            }
            else
            {
                profile.HumidityAlarmLower = 0;
            }

            judgeStableSetting = INIFile.ReadINIValue(filePath, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.HumidityAlarmUpper = result;
            }
            else
            {
                profile.HumidityAlarmUpper = 85;
            }

            judgeStableSetting = INIFile.ReadINIValue(filePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.TemperatureAlarmLower = result;
            }
            else
            {
                profile.TemperatureAlarmLower = 19;
            }

            judgeStableSetting = INIFile.ReadINIValue(filePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.TemperatureAlarmUpper = result;
            }
            else
            {
                profile.TemperatureAlarmUpper = 21;
            }

            // The two temperature-stability values fall back to defaults supplied by the profile
            // itself, not to constants in this method.
            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "TemperatureStableLimit");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.TemperatureStableLimit = result;
            }
            else
            {
                profile.TemperatureStableLimit = profile.TemperatureStableLimitDefault;
            }

            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "TemperatureStableLong");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.TemperatureStableLong = result;
            }
            else
            {
                profile.TemperatureStableLong = profile.TemperatureStableLongDefault;
            }

            // No else branch here either: an absent key keeps the profile's existing averaging
            // flag.
            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "IsPressureReferenceAverageValue");
            if (!string.IsNullOrEmpty(judgeStableSetting))
                profile.IsPressureReferenceAverageValue = judgeStableSetting == TRUE_VALUE ? true : false;

            judgeStableSetting = INIFile.ReadINIValue(filePath, JUDGESTABLE_SECTION, "PressureRefValueAverageLong");
            if (!string.IsNullOrEmpty(judgeStableSetting))
            {
                double result = double.NaN;
                if (DataConverter.ICStringToDouble(judgeStableSetting, out result))
                    profile.PressureRefValueAverageLong = result;
            }
            else
            {
                profile.PressureRefValueAverageLong = profile.PressureRefValueAverageLongDefault;
            }
            // The business type is chosen in this order: a non-zero integer from the INI file,
            // then the configuration's BusinessTypeID, then Verification. For example, "0" or
            // "abc" in the file skips to the configuration, and a configuration without an ID ends
            // at Verification.
            judgeStableSetting = INIFile.ReadINIValue(filePath, "BusinessType", "Type");
            var businessTypeID = 0;
            if (!string.IsNullOrEmpty(judgeStableSetting) && int.TryParse(judgeStableSetting, out businessTypeID) && businessTypeID != 0)
                BusinessType = BusinessType.Parse(businessTypeID);
            else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID != null)
                BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
            else
                BusinessType = BusinessType.Verification;
            // If an allowed list exists and lacks the chosen type, its first entry is used
            // instead. A null list skips the check, because the null-conditional yields null,
            // which is not equal to false.
            if (BusinessTypeList?.Contains(BusinessType)==false)
            {
                BusinessType = BusinessTypeList.FirstOrDefault();
            }
            
            // Built after every profile field is set. Choosing the first item, if any, also raises
            // the three selection flags.
            TestItemPointProfileList = this.profile.GetSetPointItemList();

            if (TestItemPointProfileList != null)
                SelectedTestItem = TestItemPointProfileList.FirstOrDefault();
        }

        /// <summary>
        /// The base save logic runs first. Then each item refreshes its data before the profile
        /// rebuilds its points text, so the text reflects the refreshed items. Nothing is refreshed
        /// for a null or empty list.
        /// </summary>
        internal override void OnSaving()
        {
            base.OnSaving();

            if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
            {
                foreach (TestItemCalibrationPointSettings item in TestItemPointProfileList)
                {
                    item.RefreshData();
                }
                profile.RefreshTestItemPointsText();
            }
        }

        internal override void OnSaved()
        {
            base.OnSaved();
        }
        /// <summary>
        /// Uses the same section and key names the initializer reads, with booleans written as "1"
        /// or "0", so every key loaded at initialization is written back. The file goes into the
        /// folder passed in, not necessarily the calibration config folder.
        /// </summary>
        internal override void WriteIntoIniFile(string iniFilePath)
        {
            base.WriteIntoIniFile(iniFilePath);

            string filePath = Path.Combine(iniFilePath, ANEROIDBAROMETER_CALIBRATION_CONFIG_FILENAME);
            //判断稳定部分

            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "IsReferenceJudgeStable", this.profile.IsReferenceJudgeStable ? TRUE_VALUE : FALSE_VALUE);
            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "TemperatureStableLimit", this.profile.TemperatureStableLimit.ToString());
            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "TemperatureStableLong", this.profile.TemperatureStableLong.ToString());
            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "IsPressureReferenceAverageValue", this.profile.IsPressureReferenceAverageValue ? TRUE_VALUE : FALSE_VALUE);
            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "PressureRefValueAverageLong", this.profile.PressureRefValueAverageLong.ToString());
            INIFile.WriteINIValue(filePath, "BusinessType", "Type", this.BusinessType.TypeID.ToString());


            // From here the values are read through the base Profile cast to
            // PressureCalibrationProfile, not through the typed property. The cast must succeed,
            // or the property access throws.
            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "StabilityParameter", (this.Profile as PressureCalibrationProfile).StabilityParameter.ToString());
            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "AllowDeviationParameter", (this.Profile as PressureCalibrationProfile).AllowDeviationParameter.ToString());
            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "IsEnableNegativeAllowDeviationParameter", (this.Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter ? TRUE_VALUE : FALSE_VALUE);
            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "NegativeAllowDeviationParameter", (this.Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter.ToString());

            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "LimitDataSize", (this.Profile as PressureCalibrationProfile).LimitDataSize.ToString());
            INIFile.WriteINIValue(filePath, JUDGESTABLE_SECTION, "LimitCollectionTime", (this.Profile as PressureCalibrationProfile).LimitCollectionTime.ToString());

            INIFile.WriteINIValue(filePath, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm", (this.Profile as PressureCalibrationProfile).IsEnableEnvironmentInfoOverRangeAlarm ? TRUE_VALUE : FALSE_VALUE);
            INIFile.WriteINIValue(filePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower", (this.Profile as PressureCalibrationProfile).AtmosphereAlarmLower.ToString());
            INIFile.WriteINIValue(filePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper", (this.Profile as PressureCalibrationProfile).AtmosphereAlarmUpper.ToString());
            INIFile.WriteINIValue(filePath, "EnvironmentOverRangeAlarm", "HumidityAlarmLower", (this.Profile as PressureCalibrationProfile).HumidityAlarmLower.ToString());
            INIFile.WriteINIValue(filePath, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper", (this.Profile as PressureCalibrationProfile).HumidityAlarmUpper.ToString());
            INIFile.WriteINIValue(filePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower", (this.Profile as PressureCalibrationProfile).TemperatureAlarmLower.ToString());
            INIFile.WriteINIValue(filePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper", (this.Profile as PressureCalibrationProfile).TemperatureAlarmUpper.ToString());

        }

        /// <summary>
        /// After the base handles a change in the number of set points, the profile's points text
        /// is rebuilt. This step is skipped when Profile is not an aneroid profile.
        /// </summary>
        internal override void OnSetPointNumberChanged()
        {
            base.OnSetPointNumberChanged();
            if (this.profile != null)
                this.profile.RefreshTestItemPointsText();
        }



        /// <summary>
        /// Parses each point's text into SetPoint. The first unparsable entry shows an error and
        /// returns false at once, leaving earlier points already updated. Out-of-range points are
        /// instead collected and reported together after the loop.
        /// </summary>
        internal override bool CheckPointValue()
        {
            List<string> listErrorSetPointStrings = new List<string>();
            foreach (CalibrationPointInfo point in Profile.Points)
            {
                double setPoint = double.NaN;
                // double.TryParse uses the current culture. The NaN check also rejects text that
                // parses successfully to NaN.
                if (!double.TryParse(point.BindingSetPoint, out setPoint) || double.IsNaN(setPoint))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    return false;
                }
                point.SetPoint = setPoint;
                // Range checking applies only when the barometric-error item is checked and the
                // profile has a non-empty range. For example, with a range of 800 to 1060 and a
                // point of "1100", that point text is added to the error list.
                if (Profile is AneroidBarometerCalibrationProfile && (this.Profile as AneroidBarometerCalibrationProfile).TestItemOfBarometricError.IsChecked && (this.Profile as PressureCalibrationProfile).Range != null && !(this.Profile as PressureCalibrationProfile).Range.IsEmpty())
                {
                    // The set point is taken to be in the range's own unit, so points must be
                    // entered in that unit to compare correctly.
                    string unit = (this.Profile as PressureCalibrationProfile).Range.Unit.ToString();
                    if (!(this.Profile as PressureCalibrationProfile).Range.Contains(new Pressure(point.SetPoint, unit)))
                        listErrorSetPointStrings.Add(point.BindingSetPoint);
                }
            }

            if (listErrorSetPointStrings.Count > 0)
            {
                // All offending entries are joined with commas on a new line under the localized
                // message.
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", listErrorSetPointStrings));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns early for events not raised by a ToggleButton. Otherwise it rebuilds the item
        /// list from the profile and keeps the current SelectedTestItem instance when an item with
        /// the same TestItemID still exists. When none matches, it falls back to the first item, or
        /// null, and finally marks the event handled.
        /// </summary>
        private void OnCalibrationItemCheckChanged(RoutedEventArgs args)
        {
            ToggleButton tg = args.OriginalSource as ToggleButton;

            if (tg == null)
                return;

            TestItemPointProfileList = profile.GetSetPointItemList();
            TestItemCalibrationPointSettings findedItem = null;
            if (SelectedTestItem != null)
            {
                // The rebuilt list is used without a null check here, so GetSetPointItemList must
                // return a list whenever a selection exists.
                findedItem = TestItemPointProfileList.FirstOrDefault(t => t.TestItemID == SelectedTestItem.TestItemID);
            }
            if (findedItem == null)
            {
                SelectedTestItem = null;
                if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
                    SelectedTestItem = TestItemPointProfileList[0];
            }
            // Marking the event handled stops it from routing further up the element tree.
            args.Handled = true;
        }

        /// <summary>
        /// 重设空盒气压表的海拔高度差修正
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // Edits a clone, so cancelling leaves the current Profile untouched. On confirmation,
            // the clone with the six dialog values copied in replaces Profile as a new object.
            PressureCalibrationProfile pressCali = Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel viewModel = new AltitudeDifferenceCorrectionViewModel(pressCali.IsEnableAltitudeCorrection,
                pressCali.DeltaH, pressCali.GravityAcceleration, pressCali.RelativeMolecularMass, true);

            // Only an explicit true result commits. False, or null when the dialog is closed,
            // discards the edits.
            bool? ret = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel);

            if (ret.HasValue && ret.Value)
            {
                pressCali.IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                pressCali.DeltaH = viewModel.DeltaH;
                pressCali.GravityAcceleration = viewModel.GravityAcceleration;
                pressCali.RelativeMolecularMass = viewModel.RelativeMolecularMass;
                pressCali.IsGasMediume = viewModel.IsGasMediume;
                pressCali.MediumDensity = viewModel.MediumDensity;
                Profile = pressCali;
            }
        }

        /// <summary>
        /// 空盒气压表标准表稳定条件设置
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // Unlike the altitude dialog, this one receives the live profile. Its six stability
            // values are copied back only when the dialog returns true.
            StableConditionConfigViewModel viewModel = new StableConditionConfigViewModel(Profile as PressureCalibrationProfile);

            bool? ret = _uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", viewModel);
            if (ret.HasValue && ret.Value)
            {
                (Profile as PressureCalibrationProfile).StabilityParameter = viewModel.StabilityParameter;
                (Profile as PressureCalibrationProfile).AllowDeviationParameter = viewModel.AllowDeviationParameter;
                (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = viewModel.IsEnableNegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = viewModel.NegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).LimitDataSize = viewModel.LimitDataSize;
                (Profile as PressureCalibrationProfile).LimitCollectionTime = viewModel.LimitCollectionTime;
            }
        }

        /// <summary>
        /// Reads through the typed property, so it throws when Profile is not an aneroid profile.
        /// </summary>
        public override PressureRange GetProfileRange()
        {
            return profile.Range;
        }

        /// <summary>
        /// Whenever the base asks for the negative point count, it is forced to zero for this
        /// profile.
        /// </summary>
        protected override void GetNegativePointCount()
        {
            (Profile as PressureCalibrationProfile).NegativeSetPointNumber = 0;
        }
    }
}
