/*
 * Backs the profile editor for digital barometer pressure tests. It builds a default calibration
 * profile when the base leaves none, then fills it from the test configuration and from
 * DigitalBarometerCalibrationConfig.ini under the calibration config path.
 * InitializeCurrentViewModelData, an override of the base, is where the INI settings, cycle count,
 * division method and range reach the shared Profile, and it ends by rounding the set points.
 * Later handlers work on that same Profile: set-point count changes regenerate the points, and
 * edits on compound symmetric ranges are mirrored to the opposite point. The altitude and
 * stability dialogs copy accepted values back into Profile.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DataAccess;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Digital barometer variant of the profile view model. Profile is held by the base, and
    /// several members here cast it to PressureCalibrationProfile or
    /// DigitalBarometerCalibrationProfile, so most of this class assumes one of those types is in
    /// place.
    /// </summary>
    public class DigitalBarometerProfileViewModel : ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Label text made of the localized LANG_PROFILE_SETPOINT string followed by the range unit
        /// in parentheses. For a range whose unit name is kPa the result has the form
        /// "&lt;localized text&gt; (kPa)".
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // Needs Profile to be a PressureCalibrationProfile with a Range and Unit assigned,
                // because the cast and member chain are used without checks. The text is rebuilt
                // on every read rather than stored.
                string unit = ((PressureCalibrationProfile)Profile).Range.Unit.Name;
                return string.Format("{0} ({1})",LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unit);
            }
        }
        /// <summary>
        /// Field initializers run before the base constructor, so this starting value is copied
        /// from GlobalParam when the view model is created, not when a profile is loaded.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;
        /// <summary>
        /// 数字气压计确认是否分档
        /// </summary>
        public bool IsAutomatic
        {
            get
            {
                return _IsAutomatic;
            }
            set
            {
                // The property name is passed as a plain string, so it has to be changed along
                // with the property if the property is ever renamed.
                SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic");
            }
        }


        /// <summary>
        /// 获取是否能够获取压力源稳定状态标志位
        /// </summary>
        private bool _CanPressureControllerGetStable =
            GlobalParam.Instance.CanPressureControllerGetStable;
        /// <summary>
        /// 获取或设置是否能够获取压力源稳定状态标志位
        /// </summary>
        public bool CanPressureControllerGetStable
        {
            // InitializeCurrentViewModelData reads this flag to choose between taking
            // IsReferenceJudgeStable from the INI file and forcing it to true. Changing the flag
            // afterwards does not alter a profile that has already been loaded.
            get
            {
                return _CanPressureControllerGetStable;
            }

            set
            {
                // Same string-name rule as IsAutomatic: the literal must match the property name.
                SetPropertyValue(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable");
            }
        }

        /// <summary>
        /// The base constructor runs first and may already supply Profile from the program
        /// configuration. Only when it leaves Profile null is a new digital barometer profile built
        /// here, so an existing profile is never replaced by these defaults.
        /// </summary>
        public DigitalBarometerProfileViewModel(TestProgramConfiguration programConfiguration) : base(programConfiguration)
        {
            if (Profile == null)
            {
                // Defaults for a new profile: an empty range until a UUT supplies one, symmetric
                // division, the positive set-point count taken from the global digital barometer
                // settings, two negative set points, one cycle and a gravity acceleration of 9.80.
                DigitalBarometerCalibrationProfile profile = new DigitalBarometerCalibrationProfile();
                profile.Range = PressureRange.Empty;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.DigitalBarometer.SetPointNumber;
                profile.NegativeSetPointNumber = 2;
                profile.Cycles = 1;
                profile.GravityAcceleration = 9.80;
                // Environment details are filled through GlobalDAO before the date and verifier
                // are stamped. The date is the moment of construction, and the verifier is the
                // logged-in user's full name, so LoginUser must be set at this point.
                GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = DateTime.Now;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                // Profile is assigned only after every field is populated, so anything reading it
                // never sees a half-built object.
                Profile = profile;
            }
        }

        /// <summary>
        /// 根据TestConfiguration信息（量程、曲线点、欠压比和超压比）初始化始化相应信息
        /// 自动设置检定曲线参数和对话框中的检定曲线，并加载指定数据
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // Under the JJG standard the set-point mode selector is hidden and division is forced
            // to symmetric. The DivisionMethodID read further down is skipped for JJG, so this
            // choice survives the INI loading.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            // With no UUT objects nothing is loaded, and control goes straight to the rounding
            // step at the end of the method.
            if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0)
            {
                // Only the first UUT is consulted. If it is not a DigitalBarometerInfo, the method
                // returns at once and the final RoundSetPoint call is skipped as well.
                DigitalBarometerInfo uut = this.TestConfiguration.UUTObjects[0] as DigitalBarometerInfo;
                if (uut == null)
                    return;

                // The same early return applies when Profile is not a PressureCalibrationProfile,
                // so the INI settings below are applied only to pressure profiles.
                PressureCalibrationProfile baroProfie = this.Profile as PressureCalibrationProfile;
                if (baroProfie == null)
                    return;

                // Three cases follow. When calibration records exist, no INI settings are loaded.
                // When the UUT carries stored profile data and the profile already has a non-empty
                // range, the process settings are reloaded from the INI, but cycles, division
                // method and range are left alone. In every other case the profile is set up
                // afresh: cycles come from accuracy, the division method from the INI, then the
                // same INI settings, and finally the UUT range.
                if (this.TestConfiguration.CalibrationRecords != null)
                    baroProfie = this.TestConfiguration.Profile as PressureCalibrationProfile;
                else if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0 && this.TestConfiguration.UUTObjects[0].UUT.CalProfileData != null && !baroProfie.Range.IsEmpty())
                {
                    // Each read below follows one pattern. A null or empty result leaves the
                    // property unchanged unless an explicit default is written in an else branch.
                    // A boolean becomes true only for the exact text "1". A number that fails to
                    // parse keeps whatever value the property already had.
                    string value = string.Empty;

                    // For example, OverPressure=1 gives true, while OverPressure=true or
                    // OverPressure=0 both give false, because only the exact text "1" counts as
                    // on.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsOverPressure = (value == "1") ? true : false;

                    // Second over-pressure flag, with the same "1"-only rule and no default when
                    // the key is absent.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure2");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsOverPressure2 = (value == "1") ? true : false;


                    // Measure-mode switch flag, read with the same rule, so an absent key keeps
                    // the profile's current value.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "IsSwitchMeasureMode");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsSwitchMeasureMode = (value == "1") ? true : false;

                    // Exercise enable flag. It is stored separately from ExerciseCount below, and
                    // each of the two is read on its own.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.EnableExercise = (value == "1") ? true : false;

                    // ExerciseCount must be a plain integer. A value such as "3.0" fails
                    // int.TryParse, and the previous count stays in place.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int iValue;
                        if (int.TryParse(value, out iValue))
                            baroProfie.ExerciseCount = iValue;
                    }

                    // Durations and percentages go through DataConverter.ICStringToDouble and are
                    // assigned only when it reports success. No default is written when the key is
                    // missing.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.OverDuration = dValue;
                    }

                    // Second duration, read and parsed like the first.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.OverDuration2 = dValue;
                    }

                    // Over-pressure percentage. Like the durations, it stays unchanged if the text
                    // does not convert.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.OverPercent = dValue;
                    }

                    // Second percentage, with the same conversion rule.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.OverPercent2 = dValue;
                    }

                    // Flag whose name suggests descending points copy the ascending ones by
                    // default. It is read with the "1"-only rule.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsDefaultDescEqualAsc = (value == "1") ? true : false;

                    // When the pressure controller can report its own stability, the
                    // reference-stability flag comes from the INI and falls back to false if the
                    // key is absent. When it cannot, the flag is forced to true whatever the file
                    // says.
                    if (CanPressureControllerGetStable)
                    {
                        value =
                            INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(value))
                        {
                            baroProfie.IsReferenceJudgeStable = (value == "1") ? true : false;
                        }
                        else
                        {
                            baroProfie.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        baroProfie.IsReferenceJudgeStable = true;       
                    }

                    // Unlike the process parameters above, the JudgeStable numbers fall back to
                    // fixed values when their key is absent: 0.01 for stability, 1 for allowed
                    // deviation, 0.01 for negative deviation, 9 for data size and 3 for collection
                    // time. A value that is present but fails to parse still keeps the earlier
                    // value.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.StabilityParameter = dValue;
                    }
                    else
                    {
                        // Written only for an absent key, not for an unparsable one.
                        baroProfie.StabilityParameter = 0.01;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.AllowDeviationParameter = dValue;
                    }
                    else
                    {
                        // Same absent-key-only fallback, here to 1.
                        baroProfie.AllowDeviationParameter = 1;
                    }

                    // Negative-deviation switch. Here an absent key sets false instead of leaving
                    // the old value.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsEnableNegativeAllowDeviationParameter = (value == "1") ? true : false;
                    else
                        baroProfie.IsEnableNegativeAllowDeviationParameter = false;


                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.NegativeAllowDeviationParameter = dValue;
                    }
                    else
                    {
                        baroProfie.NegativeAllowDeviationParameter = 0.01;
                    }

                    // Data size limit, parsed as an integer. An absent key gives 9.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int iValue;
                        if (int.TryParse(value, out iValue))
                            baroProfie.LimitDataSize = iValue;
                    }
                    else
                    {
                        // Fallback for an absent key only.
                        baroProfie.LimitDataSize = 9;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime");
                    // Collection time limit, parsed as an integer. An absent key gives 3.
                    if (!string.IsNullOrEmpty(value))
                    {
                        int iValue;
                        if (int.TryParse(value, out iValue))
                            baroProfie.LimitCollectionTime = iValue;
                    }
                    else
                    {
                        baroProfie.LimitCollectionTime = 3;
                    }


                    // These altitude-correction fields are the same ones the altitude dialog edits
                    // later. Missing keys leave them untouched, which for a profile built by the
                    // constructor keeps gravity at 9.80.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "IsEnableAltitudeCorrection");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsEnableAltitudeCorrection = (value == "1") ? true : false;

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "IsGasMediume");
                    // Gas-medium flag, again true only for "1".
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsGasMediume = (value == "1") ? true : false;

                    value = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath +
                            @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "DeltaH");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.DeltaH = dValue;
                    }

                    // A gravity value in the file replaces any earlier one, but only when it
                    // converts successfully.
                    value = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath +
                            @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "GravityAcceleration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.GravityAcceleration = dValue;
                    }

                    // Medium density is read here even though the altitude dialog constructor does
                    // not receive it. It is still read back from that dialog when the dialog is
                    // accepted.
                    value = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath +
                            @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "MediumDensity");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.MediumDensity = dValue;
                    }

                    // RelativeMolecularMass is stored as an integer, so a decimal value in the
                    // file is rejected by int.TryParse and ignored.
                    value = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath +
                    @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "RelativeMolecularMass");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int iValue;
                        if (int.TryParse(value, out iValue))
                            baroProfie.RelativeMolecularMass = iValue;
                    }
                    // BusinessType is chosen in order: a non-zero integer from the INI, then the
                    // configuration's BusinessTypeID, then Verification. For example, Type=0 with
                    // BusinessTypeID 3 gives BusinessType.Parse(3), and Type=0 with no ID gives
                    // Verification.
                    value = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath +
                        @"DigitalBarometerCalibrationConfig.ini", "BusinessType", "Type");
                    int businessTypeId = 0;
                    if (!string.IsNullOrEmpty(value) && int.TryParse(value, out businessTypeId) && businessTypeId != 0)
                        BusinessType = DomainModel.TestConfiguration.BusinessType.Parse(businessTypeId);
                    else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        BusinessType = DomainModel.TestConfiguration.BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        BusinessType = BusinessType.Verification;
                    // A chosen type missing from BusinessTypeList is replaced by the list's first
                    // entry, or by the type's default value when the list is empty. When the list
                    // is null, the null-conditional yields null, which does not equal false, so
                    // the choice is kept.
                    if (BusinessTypeList?.Contains(BusinessType) == false)
                    {
                        BusinessType = BusinessTypeList.FirstOrDefault();
                    }
                    // Environment over-range alarm switch. Only "1" turns it on, and an absent key
                    // leaves it as it was.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(value))
                    {
                        baroProfie.IsEnableEnvironmentInfoOverRangeAlarm = (value == "1") ? true : false;
                    }

                    // Alarm limits use fixed values when their key is absent: atmosphere 50 to
                    // 110, humidity 0 to 85 and temperature 19 to 21. A value present but
                    // unconvertible keeps the previous limit.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.AtmosphereAlarmLower = dValue;
                    }
                    else
                    {
                        baroProfie.AtmosphereAlarmLower = 50;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.AtmosphereAlarmUpper = dValue;
                    }
                    else
                    {
                        baroProfie.AtmosphereAlarmUpper = 110;
                    }

                    // Humidity limits follow the same pattern as the atmosphere limits.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.HumidityAlarmLower = dValue;
                    }
                    else
                    {
                        baroProfie.HumidityAlarmLower = 0;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.HumidityAlarmUpper = dValue;
                    }
                    else
                    {
                        baroProfie.HumidityAlarmUpper = 85;
                    }

                    // Temperature limits also follow this pattern, and this is the last INI read
                    // of the stored-profile branch.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.TemperatureAlarmLower = dValue;
                    }
                    else
                    {
                        baroProfie.TemperatureAlarmLower = 19;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.TemperatureAlarmUpper = dValue;
                    }
                    else
                    {
                        baroProfie.TemperatureAlarmUpper = 21;
                    }


                }
                else
                {
                    // Cycles come from the UUT's full-scale accuracy percentage: 0.1 or more gives
                    // one cycle, anything smaller gives two. For example, 0.05 gives 2 and 0.1
                    // gives 1.
                    if (uut.Accuracy.FSPercent >= 0.1)
                        baroProfie.Cycles = 1;
                    else
                        baroProfie.Cycles = 2;

                    string value = string.Empty;
                    // For standards other than JJG, the division method comes from the SetPoint
                    // section. The ID is converted with int.Parse rather than TryParse, so the
                    // text must be a whole number.
                    if (TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                    {
                        value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "SetPoint", "DivisionMethodID");
                        if (!string.IsNullOrEmpty(value))
                            baroProfie.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(value));
                    }

                    // From here to the alarm limits, the reads match the stored-profile branch
                    // above setting for setting. When a key is added to one branch, the other
                    // needs the same addition to keep both loading the same settings.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsOverPressure = (value == "1") ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure2");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsOverPressure2 = (value == "1") ? true : false;


                    // Same measure-mode flag as in the other branch.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "IsSwitchMeasureMode");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsSwitchMeasureMode = (value == "1") ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.EnableExercise = (value == "1") ? true : false;

                    // Same integer-only rule for the exercise count.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int iValue;
                        if (int.TryParse(value, out iValue))
                            baroProfie.ExerciseCount = iValue;
                    }

                    // Durations and percentages again change only on a successful conversion, with
                    // no default for missing keys.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.OverDuration = dValue;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.OverDuration2 = dValue;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.OverPercent = dValue;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.OverPercent2 = dValue;
                    }

                    // Same "1"-only rule as in the other branch.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + @"DigitalBarometerCalibrationConfig.ini", "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsDefaultDescEqualAsc = (value == "1") ? true : false;

                    // Same stability-flag rule as in the other branch: read from the file only
                    // when the controller can report stability, otherwise forced to true.
                    if (CanPressureControllerGetStable)
                    {
                        value =
                            INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(value))
                        {
                            baroProfie.IsReferenceJudgeStable = (value == "1") ? true : false;
                        }
                        else
                        {
                            baroProfie.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        baroProfie.IsReferenceJudgeStable = true;       
                    }


                    // Same JudgeStable fallbacks as in the other branch: 0.01, 1, false, 0.01, 9
                    // and 3 for absent keys.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.StabilityParameter = dValue;
                    }
                    else
                    {
                        baroProfie.StabilityParameter = 0.01;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.AllowDeviationParameter = dValue;
                    }
                    else
                    {
                        baroProfie.AllowDeviationParameter = 1;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsEnableNegativeAllowDeviationParameter = (value == "1") ? true : false;
                    else
                        baroProfie.IsEnableNegativeAllowDeviationParameter = false;

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.NegativeAllowDeviationParameter = dValue;
                    }
                    else
                    {
                        baroProfie.NegativeAllowDeviationParameter = 0.01;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int iValue;
                        if (int.TryParse(value, out iValue))
                            baroProfie.LimitDataSize = iValue;
                    }
                    else
                    {
                        baroProfie.LimitDataSize = 9;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int iValue;
                        if (int.TryParse(value, out iValue))
                            baroProfie.LimitCollectionTime = iValue;
                    }
                    else
                    {
                        baroProfie.LimitCollectionTime = 3;
                    }

                    // Altitude settings again leave the profile unchanged for missing keys.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "IsEnableAltitudeCorrection");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsEnableAltitudeCorrection = (value == "1") ? true : false;

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "IsGasMediume");
                    if (!string.IsNullOrEmpty(value))
                        baroProfie.IsGasMediume = (value == "1") ? true : false;

                    value = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath +
                            @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "DeltaH");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.DeltaH = dValue;
                    }

                    value = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath +
                            @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "GravityAcceleration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.GravityAcceleration = dValue;
                    }

                    value = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath +
                            @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "MediumDensity");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.MediumDensity = dValue;
                    }

                    value = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath +
                    @"DigitalBarometerCalibrationConfig.ini", "AltitudeCorrection", "RelativeMolecularMass");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int iValue;
                        if (int.TryParse(value, out iValue))
                            baroProfie.RelativeMolecularMass = iValue;
                    }
                    // Same business type selection and list check as in the other branch.
                    value = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath +
                        @"DigitalBarometerCalibrationConfig.ini", "BusinessType", "Type");
                    int businessTypeId = 0;
                    if (!string.IsNullOrEmpty(value) && int.TryParse(value, out businessTypeId) && businessTypeId != 0)
                        BusinessType = DomainModel.TestConfiguration.BusinessType.Parse(businessTypeId);
                    else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        BusinessType = DomainModel.TestConfiguration.BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        BusinessType = BusinessType.Verification;
                    if (BusinessTypeList?.Contains(BusinessType) == false)
                    {
                        BusinessType = BusinessTypeList.FirstOrDefault();
                    }

                    // Same environment alarm switch and limits, with the same fallbacks for absent
                    // keys.
                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(value))
                    {
                        baroProfie.IsEnableEnvironmentInfoOverRangeAlarm = (value == "1") ? true : false;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.AtmosphereAlarmLower = dValue;
                    }
                    else
                    {
                        baroProfie.AtmosphereAlarmLower = 50;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.AtmosphereAlarmUpper = dValue;
                    }
                    else
                    {
                        baroProfie.AtmosphereAlarmUpper = 110;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.HumidityAlarmLower = dValue;
                    }
                    else
                    {
                        baroProfie.HumidityAlarmLower = 0;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.HumidityAlarmUpper = dValue;
                    }
                    else
                    {
                        baroProfie.HumidityAlarmUpper = 85;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.TemperatureAlarmLower = dValue;
                    }
                    else
                    {
                        baroProfie.TemperatureAlarmLower = 19;
                    }

                    value = INIFile.ReadINIValue(
                                Cal2FileSystem.Instance.CalibrationConfigPath +
                                @"DigitalBarometerCalibrationConfig.ini",
                                "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double dValue = Double.NaN;
                        if (DataConverter.ICStringToDouble(value, out dValue))
                            baroProfie.TemperatureAlarmUpper = dValue;
                    }
                    else
                    {
                        baroProfie.TemperatureAlarmUpper = 21;
                    }

                    // Runs after the INI reads, so on this path the profile always ends up with
                    // the UUT's range. The comparison uses the range type's != operator.
                    if (baroProfie.Range == null || baroProfie.Range != uut.Range)
                    {
                        baroProfie.Range = uut.Range;
                    }
                }
            }

            // Passes the current points to RoundSetPoint. This runs after every branch and after a
            // JJG-only update, but not after either early return above.
            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// Rebuilds the whole point list from the profile's division settings and the test
        /// configuration whenever the set-point count changes, so any hand-edited set points are
        /// replaced. Nothing happens while Profile is null.
        /// </summary>
        internal override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);
            }
        }

        /// <summary>
        /// Mirrors an edited set point when the range is compound and division is symmetric. Other
        /// range types go to the base handler, and compound ranges with any other division method
        /// get no handling at all.
        /// </summary>
        internal override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            PressureCalibrationProfile profile = Profile as PressureCalibrationProfile;

            // Only compound ranges get the mirrored update; every other range type keeps the
            // base behaviour, even with symmetric division.
            if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                if (profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    // Any exception in this block, such as a computed index outside the list or a
                    // removed item of another type, is caught and discarded. In that case only the
                    // edited point keeps its new value.
                    try
                    {
                        // The first removed item supplies both the point and its value. An event
                        // without removed items is ignored.
                        if (e.RemovedItems.Count < 1) return;
                        CalibrationPointInfo point = (CalibrationPointInfo)e.RemovedItems[0];
                        // The target index reflects the sequence number about S + N - 1, where S
                        // and N are the positive and negative set-point counts. With S = 5 and N =
                        // 2, 2 * (5 + 2 - 1) = 12, so point 3 is copied to index 9, and point 6
                        // maps onto itself. The result is used directly as a list index.
                        int targetSeq = 2 * (profile.SetPointNumber + profile.NegativeSetPointNumber - 1) - point.SequenceNumber;
                        profile.Points[targetSeq].SetPoint = point.SetPoint;
                    }
                    catch
                    {
                    }
                }
            }
            else
                base.OnSetPointChanged(e);
        }

        /// <summary>
        /// 海拔高度附加值修正
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // Works on a clone so that a cancelled dialog leaves the current profile untouched.
            // Profile must be a DigitalBarometerCalibrationProfile, because the result of the
            // as-cast is used without a null check.
            DigitalBarometerCalibrationProfile profile = this.Profile.Clone() as DigitalBarometerCalibrationProfile;
            // The dialog starts from the enable flag, height difference, gravity and molecular
            // mass. Medium density and the gas flag are not passed in but are still read back when
            // the dialog is accepted.
            AltitudeDifferenceCorrectionViewModel altitudeCorrection = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH, profile.GravityAcceleration, profile.RelativeMolecularMass, true);
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", altitudeCorrection);
            // Only an explicit true result applies the values. False, or null when no result was
            // set, discards the clone.
            if (result.HasValue && result.Value)
            {
                profile.IsEnableAltitudeCorrection = altitudeCorrection.IsEnableAltitudeCorrection;
                profile.DeltaH = altitudeCorrection.DeltaH;
                profile.GravityAcceleration = altitudeCorrection.GravityAcceleration;
                profile.MediumDensity = altitudeCorrection.MediumDensity;
                profile.IsGasMediume = altitudeCorrection.IsGasMediume;
                profile.RelativeMolecularMass = altitudeCorrection.RelativeMolecularMass;
                // The whole Profile reference is swapped for the edited clone instead of updating
                // fields on the current object.
                this.Profile = profile;
            }
        }

        /// <summary>
        /// 压力源稳定度设置
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // Unlike the altitude dialog, this one receives the live profile rather than a clone.
            // On acceptance, the six stability settings are copied from the dialog onto Profile.
            StableConditionConfigViewModel viewModel =
                new StableConditionConfigViewModel(
                    this.Profile as PressureCalibrationProfile);

            bool? result =
                this._uiVisualizer.ShowDialog(
                    "Cal2UIPressureProfileStableConditionConfigView", viewModel);

            // A false or null result copies nothing. Each assignment repeats the as-cast, so
            // Profile must be a PressureCalibrationProfile for these lines to run.
            if (result.HasValue && result.Value)
            {
                (this.Profile as PressureCalibrationProfile).StabilityParameter =
                    viewModel.StabilityParameter;
                (this.Profile as PressureCalibrationProfile).AllowDeviationParameter =
                    viewModel.AllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile)
                    .IsEnableNegativeAllowDeviationParameter =
                    viewModel.IsEnableNegativeAllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile)
                    .NegativeAllowDeviationParameter =
                    viewModel.NegativeAllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).LimitDataSize =
                    viewModel.LimitDataSize;
                (this.Profile as PressureCalibrationProfile).LimitCollectionTime =
                    viewModel.LimitCollectionTime;
            }
        }
    }
}
