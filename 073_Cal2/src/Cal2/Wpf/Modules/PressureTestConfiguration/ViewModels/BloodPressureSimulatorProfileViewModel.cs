/*
 * Builds and loads the calibration profile that the blood pressure simulator test configuration
 * page edits. The constructor creates a default BloodPressureSimulatorCalibrationProfile when the
 * base view model has none. InitializeCurrentViewModelData then does one of two things: it keeps
 * the test configuration's own profile, or it overlays settings read from
 * BloodPressureSimulatorCalibrationConfig.ini and picks the business type. The overlaid settings
 * cover process, stability, air tightness, signal amplitude, altitude and environment alarms. Two
 * dialog methods let the user edit altitude correction and reference stability settings on the
 * same base Profile. INI loading runs only when Profile is a blood pressure simulator profile and
 * the first UUT object is a BloodPressureSimulatorInfo.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using System;
using System.Linq;
namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// View model for a blood pressure simulator profile. It uses Profile, TestConfiguration,
    /// BusinessType, BusinessTypeList, IsSetPointModeVisible and the dialog visualizer from its
    /// base and surrounding types.
    /// </summary>
    public class BloodPressureSimulatorProfileViewModel : ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Decides how IsReferenceJudgeStable is filled during loading. When this is false, the
        /// reference always judges stability and the INI key is ignored. The setter stores the
        /// value through the base SetPropertyValue helper under the property's own name.
        /// </summary>
        public bool CanPressureControllerGetStable
        {
            get
            {
                return _CanPressureControllerGetStable;
            }
            set
            {
                base.SetPropertyValue<bool>(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable");
            }
        }
        /// <summary>
        /// Copied from the global parameter once, when the view model is built. Later changes to
        /// GlobalParam are not seen by this instance; only assignments through the property change
        /// it.
        /// </summary>
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;
        /// <summary>
        /// Passes the test program configuration to the base view model. Afterwards base.Profile is
        /// never null, because a default blood pressure simulator profile is built here if the base
        /// left it empty.
        /// </summary>
        public BloodPressureSimulatorProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            // A profile supplied by the base constructor is kept as it is; only a null Profile
            // gets the default below.
            if (base.Profile == null)
            {
                BloodPressureSimulatorCalibrationProfile bloodPressureSimulatorCalibrationProfile = new BloodPressureSimulatorCalibrationProfile();
                // The empty range decides the loading path later. InitializeCurrentViewModelData
                // takes its second path only when the range is not empty, so a newly built profile
                // goes through the third path, which copies the UUT's range into it.
                bloodPressureSimulatorCalibrationProfile.Range = PressureRange.Empty;
                // Each link is checked for null, so a missing configuration simply skips this
                // step. Under the JJG standard, tapping starts enabled; the third loading path can
                // still override it from the file.
                if (testConfiguration != null && testConfiguration.Configuration != null && testConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    bloodPressureSimulatorCalibrationProfile.IsTapping = true;
                }
                // Symmetric division is the default for every standard here.
                // InitializeCurrentViewModelData forces it again for JJG, where the division
                // method is not read from the file.
                bloodPressureSimulatorCalibrationProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // The positive set point count comes from the global simulator parameters. The
                // negative count is fixed at 2, and a single cycle is run.
                bloodPressureSimulatorCalibrationProfile.SetPointNumber = GlobalParam.Instance.BloodPressureSimulator.SetPointNumber;
                bloodPressureSimulatorCalibrationProfile.NegativeSetPointNumber = 2;
                bloodPressureSimulatorCalibrationProfile.Cycles = 1;
                // Environment information is requested for this new profile object itself, before
                // it is published through base.Profile.
                GlobalDAO.GetEnvironmentInfo(bloodPressureSimulatorCalibrationProfile);
                // The calibration date is the moment the view model is built, and the verifier is
                // the logged-in user's full name, so GlobalParam.Instance.LoginUser must already
                // be set when this constructor runs.
                bloodPressureSimulatorCalibrationProfile.CalibrationDate = DateTime.Now;
                bloodPressureSimulatorCalibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                // Profile is assigned only after every default field is set, so any code reading
                // base.Profile sees the complete default rather than a half-built object.
                base.Profile = bloodPressureSimulatorCalibrationProfile;
            }
        }
        /// <summary>
        /// Fills the profile from the INI file according to what the test configuration already
        /// holds, then rounds the profile's set points. With no UUT objects nothing is loaded, but
        /// the rounding at the end still runs.
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0)
            {
                // Under JJG the set point mode selector is hidden and division is forced to
                // symmetric. This runs before the type check below, so it applies whatever type
                // the profile has.
                if (this.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    this.IsSetPointModeVisible = false;
                    base.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }
                // The as cast yields null for any other profile type, and the method then ends.
                BloodPressureSimulatorCalibrationProfile bloodPressureSimulatorCalibrationProfile = base.Profile as BloodPressureSimulatorCalibrationProfile;
                if (bloodPressureSimulatorCalibrationProfile == null)
                {
                    // Returning here skips both the INI loading and the set point rounding at the
                    // end of the method.
                    return;
                }
                // Only the first UUT object is consulted. On the third loading path, its range
                // becomes the profile's range.
                BloodPressureSimulatorInfo bloodPressureSimulatorInfo = this.TestConfiguration.UUTObjects[0] as BloodPressureSimulatorInfo;
                if (bloodPressureSimulatorInfo == null)
                {
                    // A first UUT that is null or of another type also returns before any loading
                    // or rounding.
                    return;
                }
                // Plain concatenation adds no separator, so CalibrationConfigPath must end with
                // one for the file to be found. Every value below comes from this single file, and
                // a value that comes back null or empty is treated as absent.
                string configFilePath = Cal2FileSystem.Instance.CalibrationConfigPath + "BloodPressureSimulatorCalibrationConfig.ini";
                // Three loading paths follow. If calibration records exist and the test
                // configuration already carries a blood pressure simulator profile, no INI value
                // is read. Otherwise, if the first UUT has stored profile data and the range is
                // set, process settings are overlaid but division method, tapping and range are
                // kept. In every other case the third path also reads division method and tapping
                // and syncs the range from the UUT.
                if (this.TestConfiguration.CalibrationRecords != null && this.TestConfiguration.Profile is BloodPressureSimulatorCalibrationProfile)
                {
                    // On this path the local now refers to the test configuration's own profile,
                    // and the method goes straight to rounding.
                    bloodPressureSimulatorCalibrationProfile = (this.TestConfiguration.Profile as BloodPressureSimulatorCalibrationProfile);
                }
                else if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0 && (this.TestConfiguration.UUTObjects[0] != null && this.TestConfiguration.UUTObjects[0].UUT != null) && this.TestConfiguration.UUTObjects[0].UUT.CalProfileData != null && !bloodPressureSimulatorCalibrationProfile.Range.IsEmpty())
                {
                    // Second path. The profile already has a range from the UUT's stored profile
                    // data, so only process, stability, alarm and business type settings are
                    // refreshed from the file.
                    string value = string.Empty;
                    // Boolean keys follow one rule. An absent or empty value keeps the profile's
                    // current setting. Any present value other than exactly "1" means false, so
                    // "true" or " 1" read as false.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsOverPressure = (value == "1");
                    }
                    // The second overpressure stage has its own flag, duration and percentage
                    // keys, read the same way as the first stage's.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverPressure2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsOverPressure2 = (value == "1");
                    }
                    // Measure mode switching and exercise are plain flags with no default, so
                    // absent keys keep the stored values.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsSwitchMeasureMode");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsSwitchMeasureMode = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.EnableExercise = (value == "1");
                    }
                    // ExerciseCount stays unchanged when the key is absent and also when it does
                    // not parse as an integer, such as "3.5".
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int exerciseCount;
                        if (int.TryParse(value, out exerciseCount))
                        {
                            bloodPressureSimulatorCalibrationProfile.ExerciseCount = exerciseCount;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        // NaN is only a placeholder. The field is assigned only when
                        // DataConverter.ICStringToDouble reports success, so a malformed duration
                        // leaves the old value.
                        double overDuration = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overDuration))
                        {
                            bloodPressureSimulatorCalibrationProfile.OverDuration = overDuration;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverDuration2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overDuration2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overDuration2))
                        {
                            bloodPressureSimulatorCalibrationProfile.OverDuration2 = overDuration2;
                        }
                    }
                    // The overpressure percentages use the same converter and the same
                    // keep-on-failure rule as the durations.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overPercent = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overPercent))
                        {
                            bloodPressureSimulatorCalibrationProfile.OverPercent = overPercent;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverPercent2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overPercent2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overPercent2))
                        {
                            bloodPressureSimulatorCalibrationProfile.OverPercent2 = overPercent2;
                        }
                    }
                    // On this path the INI key wins. Reverse calibration follows the key when it
                    // is present, and the test solution's reverse calibration device supplies the
                    // value only when the key is absent.
                    bool hasReverseCalibrationDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ReverseCalibrationMethod");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsConverselyCalibration = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsConverselyCalibration = hasReverseCalibrationDevice;
                    }
                    // IsDefaultDescEqualAsc has no default on this path; an absent key keeps the
                    // stored value.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsDefaultDescEqualAsc = (value == "1");
                    }
                    // On this path an absent IsZeroPointCalSkipped keeps the stored value, whereas
                    // the third path defaults it to true.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsZeroPointCalSkipped");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsZeroPointCalSkipped = (value == "1");
                    }
                    // This must be read after IsZeroPointCalSkipped. A "1" enables zero point
                    // participation in descending calibration only when zero point calibration is
                    // skipped. For example, skipped "0" with participate "1" gives false, while
                    // skipped "1" with participate "1" gives true. An absent key keeps the stored
                    // value.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsZeroPointParticipateDESCCal");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsZeroPointParticipateDESCCal = ((value == "1") ? bloodPressureSimulatorCalibrationProfile.IsZeroPointCalSkipped : false);
                    }
                    // Automatic smoothness judgment defaults to true when the key is absent. Any
                    // present value other than "1" turns it off.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.AutoAudgmentIndicatorSmothness = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AutoAudgmentIndicatorSmothness = true;
                    }
                    // If the pressure controller cannot report stability, the reference must judge
                    // it: IsReferenceJudgeStable is forced true and the INI key is ignored.
                    // Otherwise the key decides, and it defaults to false when absent.
                    if (this.CanPressureControllerGetStable)
                    {
                        value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(value))
                        {
                            bloodPressureSimulatorCalibrationProfile.IsReferenceJudgeStable = (value == "1");
                        }
                        else
                        {
                            bloodPressureSimulatorCalibrationProfile.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsReferenceJudgeStable = true;
                    }
                    // The JudgeStable numbers separate absent from malformed values. An absent key
                    // sets the default, 0.5 here, while a present value that fails conversion
                    // keeps the stored value.
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double stabilityParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out stabilityParameter))
                        {
                            bloodPressureSimulatorCalibrationProfile.StabilityParameter = stabilityParameter;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.StabilityParameter = 0.5;
                    }
                    // The allowed deviation defaults to 1.0 when the key is absent.
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double allowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out allowDeviationParameter))
                        {
                            bloodPressureSimulatorCalibrationProfile.AllowDeviationParameter = allowDeviationParameter;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AllowDeviationParameter = 1.0;
                    }
                    // The negative deviation limit is off unless the key is "1". Its value
                    // defaults to 0.5 when that key is absent.
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsEnableNegativeAllowDeviationParameter = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsEnableNegativeAllowDeviationParameter = false;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double negativeAllowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out negativeAllowDeviationParameter))
                        {
                            bloodPressureSimulatorCalibrationProfile.NegativeAllowDeviationParameter = negativeAllowDeviationParameter;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.NegativeAllowDeviationParameter = 0.5;
                    }
                    // LimitDataSize defaults to 9 and LimitCollectionTime to 3 when absent. A
                    // non-integer value such as "9.0" keeps the stored value.
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int limitDataSize;
                        if (int.TryParse(value, out limitDataSize))
                        {
                            bloodPressureSimulatorCalibrationProfile.LimitDataSize = limitDataSize;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.LimitDataSize = 9;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int limitCollectionTime;
                        if (int.TryParse(value, out limitCollectionTime))
                        {
                            bloodPressureSimulatorCalibrationProfile.LimitCollectionTime = limitCollectionTime;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.LimitCollectionTime = 3;
                    }
                    // Simulated pressure rise and manual judgment of simulated blood results both
                    // default to false when their keys are absent.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsSimulationRisePressure");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsSimulationRisePressure = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsSimulationRisePressure = false;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsManuallyDeterminedSimulatedBloodResult");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsManuallyDeterminedSimulatedBloodResult = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsManuallyDeterminedSimulatedBloodResult = false;
                    }
                    // Unlike the keys above, this uses double.TryParse with the current culture
                    // instead of DataConverter. It has no default, so an absent or malformed value
                    // leaves ControlDiffOfStable unchanged.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ControlDiffOfStable");
                    double controlDiffOfStable;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out controlDiffOfStable))
                    {
                        bloodPressureSimulatorCalibrationProfile.ControlDiffOfStable = controlDiffOfStable;
                    }
                    // Absent and malformed values are treated alike here because both checks share
                    // one condition. Either case sets the sampling period to 2.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "SamplePeriodOfStable");
                    int samplePeriodOfStable;
                    if (!string.IsNullOrEmpty(value) && int.TryParse(value, out samplePeriodOfStable))
                    {
                        bloodPressureSimulatorCalibrationProfile.SamplePeriodOfStable = samplePeriodOfStable;
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.SamplePeriodOfStable = 2;
                    }
                    // CustomSlewrate and BloodPressureOffset have no defaults; each changes only
                    // when its key parses as a current-culture double.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "CustomSlewrate");
                    double customSlewrate;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out customSlewrate))
                    {
                        bloodPressureSimulatorCalibrationProfile.CustomSlewrate = customSlewrate;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "BloodPressureOffset");
                    double bloodPressureOffset;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out bloodPressureOffset))
                    {
                        bloodPressureSimulatorCalibrationProfile.BloodPressureOffset = bloodPressureOffset;
                    }
                    // The default is written before the read. An absent or malformed value
                    // therefore leaves 30, and any previously stored value is overwritten. For
                    // example, "45" gives 45 and "abc" gives 30.
                    bloodPressureSimulatorCalibrationProfile.PulseRateErrorTestTime = 30.0;
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "PulseRateErrorTestTime");
                    double pulseRateErrorTestTime;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out pulseRateErrorTestTime))
                    {
                        bloodPressureSimulatorCalibrationProfile.PulseRateErrorTestTime = pulseRateErrorTestTime;
                    }
                    // The air tightness durations are likewise preset before their keys are read:
                    // 1.0 for the stable duration and 2.0 for the test duration.
                    bloodPressureSimulatorCalibrationProfile.AirTightnessStableDuration = 1.0;
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "AirTightnessStableDuration");
                    double airTightnessStableDuration;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out airTightnessStableDuration))
                    {
                        bloodPressureSimulatorCalibrationProfile.AirTightnessStableDuration = airTightnessStableDuration;
                    }
                    bloodPressureSimulatorCalibrationProfile.AirTightnessTestDuration = 2.0;
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "AirTightnessTestDuration");
                    double airTightnessTestDuration;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out airTightnessTestDuration))
                    {
                        bloodPressureSimulatorCalibrationProfile.AirTightnessTestDuration = airTightnessTestDuration;
                    }
                    // Air tightness testing by the DUT defaults to false when the key is absent.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "AirTightnessTestByDUT");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.AirTightnessTestByDUT = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AirTightnessTestByDUT = false;
                    }
                    // Electrical signal amplitude checking defaults to true. Its range defaults to
                    // 0.0 to 5.0, and a present but unparsable bound also falls back to that
                    // default, because parsing shares the condition.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsElectricalSignalAmplitude");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsElectricalSignalAmplitude = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsElectricalSignalAmplitude = true;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeLrv");
                    double electricalSignalAmplitudeRangeLrv;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out electricalSignalAmplitudeRangeLrv))
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeLrv = electricalSignalAmplitudeRangeLrv;
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeLrv = 0.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUrv");
                    double electricalSignalAmplitudeRangeUrv;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out electricalSignalAmplitudeRangeUrv))
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeUrv = electricalSignalAmplitudeRangeUrv;
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeUrv = 5.0;
                    }
                    // The unit text is copied exactly as read, with no check against known units;
                    // only an absent value becomes "V".
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUnit");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeUnit = value;
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeUnit = "V";
                    }
                    // The business type comes from the first usable source: a nonzero integer in
                    // the file, then the configuration's BusinessTypeID, then Verification. For
                    // example, "0" or "x" in the file falls through to BusinessTypeID, and with no
                    // ID the result is Verification.
                    value = INIFile.ReadINIValue(configFilePath, "BusinessType", "Type");
                    int id = 0;
                    if (!string.IsNullOrEmpty(value) && int.TryParse(value, out id) && id != 0)
                    {
                        this.BusinessType = BusinessType.Parse(id);
                    }
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                    {
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    }
                    else
                    {
                        this.BusinessType = BusinessType.Verification;
                    }
                    // The altitude correction keys have no defaults. Each changes the profile only
                    // when present, and numeric ones only when conversion succeeds.
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "IsEnableAltitudeCorrection");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsEnableAltitudeCorrection = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "IsGasMediume");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsGasMediume = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "DeltaH");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double deltaH = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out deltaH))
                        {
                            bloodPressureSimulatorCalibrationProfile.DeltaH = deltaH;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "GravityAcceleration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double gravityAcceleration = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out gravityAcceleration))
                        {
                            bloodPressureSimulatorCalibrationProfile.GravityAcceleration = gravityAcceleration;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "MediumDensity");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double mediumDensity = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out mediumDensity))
                        {
                            bloodPressureSimulatorCalibrationProfile.MediumDensity = mediumDensity;
                        }
                    }
                    // RelativeMolecularMass is read as an integer, so a decimal value such as
                    // "28.9" keeps the stored value.
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "RelativeMolecularMass");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int relativeMolecularMass;
                        if (int.TryParse(value, out relativeMolecularMass))
                        {
                            bloodPressureSimulatorCalibrationProfile.RelativeMolecularMass = relativeMolecularMass;
                        }
                    }
                    // The chosen business type is then limited to the offered list. If the list
                    // exists and lacks the chosen type, its first entry is used, or the default of
                    // BusinessType if the list is empty.
                    if (!(this.BusinessTypeList == null) && !this.BusinessTypeList.Contains(this.BusinessType))
                    {
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault<BusinessType>();
                    }
                    // The environment alarm switch has no default; an absent key keeps the stored
                    // setting.
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsEnableEnvironmentInfoOverRangeAlarm = (value == "1");
                    }
                    // The atmosphere alarm limits default to 50.0 and 110.0 when absent. A
                    // malformed value keeps the stored limit.
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double atmosphereAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out atmosphereAlarmLower))
                        {
                            bloodPressureSimulatorCalibrationProfile.AtmosphereAlarmLower = atmosphereAlarmLower;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AtmosphereAlarmLower = 50.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double atmosphereAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out atmosphereAlarmUpper))
                        {
                            bloodPressureSimulatorCalibrationProfile.AtmosphereAlarmUpper = atmosphereAlarmUpper;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AtmosphereAlarmUpper = 110.0;
                    }
                    // The humidity alarm limits default to 0.0 and 85.0 under the same
                    // absent-versus-malformed rule.
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double humidityAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out humidityAlarmLower))
                        {
                            bloodPressureSimulatorCalibrationProfile.HumidityAlarmLower = humidityAlarmLower;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.HumidityAlarmLower = 0.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double humidityAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out humidityAlarmUpper))
                        {
                            bloodPressureSimulatorCalibrationProfile.HumidityAlarmUpper = humidityAlarmUpper;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.HumidityAlarmUpper = 85.0;
                    }
                    // The temperature alarm limits default to 19.0 and 21.0 under the same rule.
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double temperatureAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out temperatureAlarmLower))
                        {
                            bloodPressureSimulatorCalibrationProfile.TemperatureAlarmLower = temperatureAlarmLower;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.TemperatureAlarmLower = 19.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double temperatureAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out temperatureAlarmUpper))
                        {
                            bloodPressureSimulatorCalibrationProfile.TemperatureAlarmUpper = temperatureAlarmUpper;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.TemperatureAlarmUpper = 21.0;
                    }
                }
                else
                {
                    // Third path, taken for a profile whose range is empty or a UUT without stored
                    // profile data. It reads the same keys as the second path plus division method
                    // and tapping, uses different rules for reverse calibration and zero point
                    // skipping, and copies the UUT's range at the end.
                    string value = string.Empty;
                    // The division method is left alone under JJG, so the symmetric method forced
                    // at the top of the method is kept.
                    if (this.TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                    {
                        value = INIFile.ReadINIValue(configFilePath, "SetPoint", "DivisionMethodID");
                        if (!string.IsNullOrEmpty(value))
                        {
                            // int.Parse throws on a value that is not an integer, unlike the
                            // TryParse reads elsewhere, so DivisionMethodID must hold a plain
                            // integer ID whenever it is present.
                            bloodPressureSimulatorCalibrationProfile.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(value));
                        }
                    }
                    // The overpressure, measure mode, exercise, duration and percentage keys below
                    // keep their stored values when absent, exactly as on the second path.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsOverPressure = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverPressure2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsOverPressure2 = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsSwitchMeasureMode");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsSwitchMeasureMode = (value == "1");
                    }
                    // Tapping is read only on this path. A present key overrides the JJG default
                    // set in the constructor, and "0" turns tapping off even under JJG.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "Tapping");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsTapping = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.EnableExercise = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int exerciseCount2;
                        if (int.TryParse(value, out exerciseCount2))
                        {
                            bloodPressureSimulatorCalibrationProfile.ExerciseCount = exerciseCount2;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overDuration3 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overDuration3))
                        {
                            bloodPressureSimulatorCalibrationProfile.OverDuration = overDuration3;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverDuration2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overDuration4 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overDuration4))
                        {
                            bloodPressureSimulatorCalibrationProfile.OverDuration2 = overDuration4;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overPercent3 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overPercent3))
                        {
                            bloodPressureSimulatorCalibrationProfile.OverPercent = overPercent3;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "OverPercent2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overPercent4 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overPercent4))
                        {
                            bloodPressureSimulatorCalibrationProfile.OverPercent2 = overPercent4;
                        }
                    }
                    // Here the device takes priority. When the test solution contains a reverse
                    // calibration device, reverse calibration is on whatever the key says; the key
                    // is used only when there is no such device. For example, key "0" with a
                    // device gives true, and key "0" without one gives false.
                    bool hasReverseCalibrationDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ReverseCalibrationMethod");
                    if (!string.IsNullOrEmpty(value) && !hasReverseCalibrationDevice)
                    {
                        bloodPressureSimulatorCalibrationProfile.IsConverselyCalibration = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsConverselyCalibration = hasReverseCalibrationDevice;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsDefaultDescEqualAsc = (value == "1");
                    }
                    // On this path an absent key marks zero point calibration as skipped by
                    // default, and the next key depends on that value.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsZeroPointCalSkipped");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsZeroPointCalSkipped = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsZeroPointCalSkipped = true;
                    }
                    // This is read after IsZeroPointCalSkipped for the same reason as on the
                    // second path. With both keys absent, the skip flag becomes true and
                    // participation keeps its stored value.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsZeroPointParticipateDESCCal");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsZeroPointParticipateDESCCal = ((value == "1") ? bloodPressureSimulatorCalibrationProfile.IsZeroPointCalSkipped : false);
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.AutoAudgmentIndicatorSmothness = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AutoAudgmentIndicatorSmothness = true;
                    }
                    // The same stability ownership rule as on the second path applies: without
                    // controller stability, the reference always judges.
                    if (this.CanPressureControllerGetStable)
                    {
                        value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(value))
                        {
                            bloodPressureSimulatorCalibrationProfile.IsReferenceJudgeStable = (value == "1");
                        }
                        else
                        {
                            bloodPressureSimulatorCalibrationProfile.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsReferenceJudgeStable = true;
                    }
                    // The stability thresholds use the same defaults as on the second path: 0.5,
                    // 1.0, the negative limit off at 0.5, 9 data points and collection time 3.
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double stabilityParameter2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out stabilityParameter2))
                        {
                            bloodPressureSimulatorCalibrationProfile.StabilityParameter = stabilityParameter2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.StabilityParameter = 0.5;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double allowDeviationParameter2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out allowDeviationParameter2))
                        {
                            bloodPressureSimulatorCalibrationProfile.AllowDeviationParameter = allowDeviationParameter2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AllowDeviationParameter = 1.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsEnableNegativeAllowDeviationParameter = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsEnableNegativeAllowDeviationParameter = false;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double negativeAllowDeviationParameter2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out negativeAllowDeviationParameter2))
                        {
                            bloodPressureSimulatorCalibrationProfile.NegativeAllowDeviationParameter = negativeAllowDeviationParameter2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.NegativeAllowDeviationParameter = 0.5;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int limitDataSize2;
                        if (int.TryParse(value, out limitDataSize2))
                        {
                            bloodPressureSimulatorCalibrationProfile.LimitDataSize = limitDataSize2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.LimitDataSize = 9;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int limitCollectionTime2;
                        if (int.TryParse(value, out limitCollectionTime2))
                        {
                            bloodPressureSimulatorCalibrationProfile.LimitCollectionTime = limitCollectionTime2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.LimitCollectionTime = 3;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsSimulationRisePressure");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsSimulationRisePressure = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsSimulationRisePressure = false;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsManuallyDeterminedSimulatedBloodResult");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsManuallyDeterminedSimulatedBloodResult = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsManuallyDeterminedSimulatedBloodResult = false;
                    }
                    // The nested checks give the same result as the combined condition on the
                    // second path: ControlDiffOfStable changes only when a current-culture parse
                    // succeeds.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ControlDiffOfStable");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double controlDiffOfStable2;
                        if (double.TryParse(value, out controlDiffOfStable2))
                        {
                            bloodPressureSimulatorCalibrationProfile.ControlDiffOfStable = controlDiffOfStable2;
                        }
                    }
                    // As on the second path, the sampling period falls back to 2 for an absent or
                    // malformed value.
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "SamplePeriodOfStable");
                    int samplePeriodOfStable2;
                    if (!string.IsNullOrEmpty(value) && int.TryParse(value, out samplePeriodOfStable2))
                    {
                        bloodPressureSimulatorCalibrationProfile.SamplePeriodOfStable = samplePeriodOfStable2;
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.SamplePeriodOfStable = 2;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "CustomSlewrate");
                    double customSlewrate2;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out customSlewrate2))
                    {
                        bloodPressureSimulatorCalibrationProfile.CustomSlewrate = customSlewrate2;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "BloodPressureOffset");
                    double bloodPressureOffset2;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out bloodPressureOffset2))
                    {
                        bloodPressureSimulatorCalibrationProfile.BloodPressureOffset = bloodPressureOffset2;
                    }
                    // The pulse rate error test time and the air tightness durations are preset to
                    // 30.0, 1.0 and 2.0 before reading, so the file can only replace them with a
                    // parsable value.
                    bloodPressureSimulatorCalibrationProfile.PulseRateErrorTestTime = 30.0;
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "PulseRateErrorTestTime");
                    double pulseRateErrorTestTime2;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out pulseRateErrorTestTime2))
                    {
                        bloodPressureSimulatorCalibrationProfile.PulseRateErrorTestTime = pulseRateErrorTestTime2;
                    }
                    bloodPressureSimulatorCalibrationProfile.AirTightnessStableDuration = 1.0;
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "AirTightnessStableDuration");
                    double airTightnessStableDuration2;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out airTightnessStableDuration2))
                    {
                        bloodPressureSimulatorCalibrationProfile.AirTightnessStableDuration = airTightnessStableDuration2;
                    }
                    bloodPressureSimulatorCalibrationProfile.AirTightnessTestDuration = 2.0;
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "AirTightnessTestDuration");
                    double airTightnessTestDuration2;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out airTightnessTestDuration2))
                    {
                        bloodPressureSimulatorCalibrationProfile.AirTightnessTestDuration = airTightnessTestDuration2;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "AirTightnessTestByDUT");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.AirTightnessTestByDUT = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AirTightnessTestByDUT = false;
                    }
                    // The signal amplitude settings default to enabled, a range of 0.0 to 5.0, and
                    // the unit "V".
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "IsElectricalSignalAmplitude");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsElectricalSignalAmplitude = (value == "1");
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.IsElectricalSignalAmplitude = true;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeLrv");
                    double electricalSignalAmplitudeRangeLrv2;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out electricalSignalAmplitudeRangeLrv2))
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeLrv = electricalSignalAmplitudeRangeLrv2;
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeLrv = 0.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUrv");
                    double electricalSignalAmplitudeRangeUrv2;
                    if (!string.IsNullOrEmpty(value) && double.TryParse(value, out electricalSignalAmplitudeRangeUrv2))
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeUrv = electricalSignalAmplitudeRangeUrv2;
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeUrv = 5.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUnit");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeUnit = value;
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.ElectricalSignalAmplitudeRangeUnit = "V";
                    }
                    // The same three-step business type choice as on the second path: a nonzero
                    // file ID, then the configuration ID, then Verification.
                    value = INIFile.ReadINIValue(configFilePath, "BusinessType", "Type");
                    int id2 = 0;
                    if (!string.IsNullOrEmpty(value) && int.TryParse(value, out id2) && id2 != 0)
                    {
                        this.BusinessType = BusinessType.Parse(id2);
                    }
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                    {
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    }
                    else
                    {
                        this.BusinessType = BusinessType.Verification;
                    }
                    // The altitude correction settings again change only for present, convertible
                    // values.
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "IsEnableAltitudeCorrection");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsEnableAltitudeCorrection = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "IsGasMediume");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsGasMediume = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "DeltaH");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double deltaH2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out deltaH2))
                        {
                            bloodPressureSimulatorCalibrationProfile.DeltaH = deltaH2;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "GravityAcceleration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double gravityAcceleration2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out gravityAcceleration2))
                        {
                            bloodPressureSimulatorCalibrationProfile.GravityAcceleration = gravityAcceleration2;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "MediumDensity");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double mediumDensity2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out mediumDensity2))
                        {
                            bloodPressureSimulatorCalibrationProfile.MediumDensity = mediumDensity2;
                        }
                    }
                    value = INIFile.ReadINIValue(configFilePath, "AltitudeCorrection", "RelativeMolecularMass");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int relativeMolecularMass2;
                        if (int.TryParse(value, out relativeMolecularMass2))
                        {
                            bloodPressureSimulatorCalibrationProfile.RelativeMolecularMass = relativeMolecularMass2;
                        }
                    }
                    // The business type is limited to BusinessTypeList before the environment
                    // alarms are read, just as on the second path.
                    if (!(this.BusinessTypeList == null) && !this.BusinessTypeList.Contains(this.BusinessType))
                    {
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault<BusinessType>();
                    }
                    // The environment alarm limits use the same defaults: atmosphere 50.0 to
                    // 110.0, humidity 0.0 to 85.0, temperature 19.0 to 21.0.
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(value))
                    {
                        bloodPressureSimulatorCalibrationProfile.IsEnableEnvironmentInfoOverRangeAlarm = (value == "1");
                    }
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double atmosphereAlarmLower2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out atmosphereAlarmLower2))
                        {
                            bloodPressureSimulatorCalibrationProfile.AtmosphereAlarmLower = atmosphereAlarmLower2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AtmosphereAlarmLower = 50.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double atmosphereAlarmUpper2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out atmosphereAlarmUpper2))
                        {
                            bloodPressureSimulatorCalibrationProfile.AtmosphereAlarmUpper = atmosphereAlarmUpper2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.AtmosphereAlarmUpper = 110.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double humidityAlarmLower2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out humidityAlarmLower2))
                        {
                            bloodPressureSimulatorCalibrationProfile.HumidityAlarmLower = humidityAlarmLower2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.HumidityAlarmLower = 0.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double humidityAlarmUpper2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out humidityAlarmUpper2))
                        {
                            bloodPressureSimulatorCalibrationProfile.HumidityAlarmUpper = humidityAlarmUpper2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.HumidityAlarmUpper = 85.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double temperatureAlarmLower2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out temperatureAlarmLower2))
                        {
                            bloodPressureSimulatorCalibrationProfile.TemperatureAlarmLower = temperatureAlarmLower2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.TemperatureAlarmLower = 19.0;
                    }
                    value = INIFile.ReadINIValue(configFilePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double temperatureAlarmUpper2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out temperatureAlarmUpper2))
                        {
                            bloodPressureSimulatorCalibrationProfile.TemperatureAlarmUpper = temperatureAlarmUpper2;
                        }
                    }
                    else
                    {
                        bloodPressureSimulatorCalibrationProfile.TemperatureAlarmUpper = 21.0;
                    }
                    // The profile's range is replaced by the first UUT's range when it is null or
                    // compares unequal with !=. This is what turns the empty range of a newly
                    // built profile into the UUT's range.
                    if (bloodPressureSimulatorCalibrationProfile.Range == null || bloodPressureSimulatorCalibrationProfile.Range != bloodPressureSimulatorInfo.Range)
                    {
                        bloodPressureSimulatorCalibrationProfile.Range = bloodPressureSimulatorInfo.Range;
                    }
                }
            }
            // Rounding works on base.Profile's own points. It runs after any of the three loading
            // paths, and also when there are no UUT objects.
            base.Profile.RoundSetPoint(base.Profile.Points);
        }
        /// <summary>
        /// Edits altitude correction on a clone, so a cancelled dialog leaves the current profile
        /// untouched. On OK, the edited clone replaces base.Profile as a whole.
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The clone is cast to PressureCalibrationProfile, the type that carries the altitude
            // fields, and the dialog view model is seeded with its current values.
            PressureCalibrationProfile pressureCalibrationProfile = base.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel viewModel = new AltitudeDifferenceCorrectionViewModel(pressureCalibrationProfile.IsEnableAltitudeCorrection, pressureCalibrationProfile.DeltaH, pressureCalibrationProfile.GravityAcceleration, pressureCalibrationProfile.MediumDensity, pressureCalibrationProfile.RelativeMolecularMass, pressureCalibrationProfile.IsGasMediume, true);
            // Only an explicit true result applies the changes; false or null discards the clone.
            bool? dialogResult = base._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel);
            if (dialogResult == true)
            {
                // Six values are copied from the dialog onto the clone; any other field keeps the
                // value it had when cloned.
                pressureCalibrationProfile.IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                pressureCalibrationProfile.DeltaH = viewModel.DeltaH;
                pressureCalibrationProfile.GravityAcceleration = viewModel.GravityAcceleration;
                pressureCalibrationProfile.RelativeMolecularMass = viewModel.RelativeMolecularMass;
                pressureCalibrationProfile.IsGasMediume = viewModel.IsGasMediume;
                pressureCalibrationProfile.MediumDensity = viewModel.MediumDensity;
                // Assigning the clone swaps in a new object instead of changing the old one, so
                // anything still holding the previous profile reference keeps the old values.
                base.Profile = pressureCalibrationProfile;
            }
        }
        /// <summary>
        /// Opens the stability condition dialog on the current profile. On OK, it writes the six
        /// stability values back onto that same profile object, with no clone involved.
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // The dialog view model receives the profile itself, cast with as, so it starts from
            // the current stability settings.
            StableConditionConfigViewModel viewModel = new StableConditionConfigViewModel(base.Profile as PressureCalibrationProfile);
            bool? dialogResult = base._uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", viewModel);
            // Only a true result copies the dialog's values; otherwise this method writes nothing
            // to the profile.
            if (dialogResult == true)
            {
                (base.Profile as PressureCalibrationProfile).StabilityParameter = viewModel.StabilityParameter;
                (base.Profile as PressureCalibrationProfile).AllowDeviationParameter = viewModel.AllowDeviationParameter;
                (base.Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = viewModel.IsEnableNegativeAllowDeviationParameter;
                (base.Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = viewModel.NegativeAllowDeviationParameter;
                (base.Profile as PressureCalibrationProfile).LimitDataSize = viewModel.LimitDataSize;
                (base.Profile as PressureCalibrationProfile).LimitCollectionTime = viewModel.LimitCollectionTime;
            }
        }
    }
}
