/*
 * Backs the profile-editing screen for digital pressure gauge calibration, working on a
 * PressureCalibrationProfile held in the inherited Profile property together with a few display
 * switches. The constructor supplies a default profile when none exists yet.
 * InitializeCurrentViewModelData then fills the configuration's pressure profile, either from
 * DigitalPressureGaugeCalibrationConfig.ini under the calibration config path or from the first
 * unit under test's accuracy and range plus the same INI keys. Afterwards it rebuilds Profile
 * through DigitalPressureGaugeCalibrationProfile.CreateProfile and rounds the set points. Set
 * point selection changes on compound symmetric ranges copy a value to its mirrored point, and two
 * dialogs edit altitude and stability settings, writing back only when confirmed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Specialises ProfileInfoBaseViewModel for digital pressure gauges. Profile,
    /// TestConfiguration, BusinessType, BusinessTypeList, CalibrationMethodList,
    /// IsSetPointModeVisible, SetPropertyValue and _uiVisualizer are not declared here, so they
    /// come from the base class. The overrides below plug into the base class's initialization, set
    /// point selection and dialog commands.
    /// </summary>
    public class DigitalPressureGaugeProfileViewModel : ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Heading text for the set point column. It combines the localized set point label with
        /// the name of the unit of the profile's current range, so it follows whatever range the
        /// profile holds when it is read.
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // The direct cast expects Profile to be a PressureCalibrationProfile and its Range
                // and Unit to be set. The constructor's PressureRange.Empty and the UUT range
                // copied in InitializeCurrentViewModelData are the ranges this class assigns.
                string unit = ((PressureCalibrationProfile)this.Profile).Range.Unit.Name;
                // For example, if the LANG_PROFILE_SETPOINT string is "Set point" and the unit
                // name is "kPa", the result is "Set point (kPa)", with one space before the
                // parenthesis.
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unit);
            }
        }

        /// <summary>
        /// Display switch that starts as true. Within this class only its property setter changes
        /// it. InitializeCurrentViewModelData writes the profile's own IsDefaultDescEqualAsc flag
        /// and leaves this switch alone.
        /// </summary>
        bool _IsShowDefaultDescEqualAsc = true;
        public bool IsShowDefaultDescEqualAsc
        {
            get
            {
                return _IsShowDefaultDescEqualAsc;
            }
            set
            {
                SetPropertyValue(ref _IsShowDefaultDescEqualAsc, value, () => IsShowDefaultDescEqualAsc);
            }
        }

        /// <summary>
        /// Display switch for the exercise settings that starts as true. It is independent of the
        /// profile's EnableExercise and ExerciseCount values read from the INI file.
        /// </summary>
        bool _IsShowExercise = true;
        public bool IsShowExercise
        {
            get
            {
                return _IsShowExercise;
            }
            set
            {
                SetPropertyValue(ref _IsShowExercise, value, () => IsShowExercise);
            }
        }

        /// <summary>
        /// Copied once from GlobalParam when the view model is created. If the global setting
        /// changes later, an existing instance keeps the old value until the setter is called.
        /// </summary>
        bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;
        public bool IsAutomatic
        {
            get
            {
                return _IsAutomatic;
            }
            set
            {
                SetPropertyValue(ref _IsAutomatic, value, () => IsAutomatic);
            }
        }

        /// <summary>
        /// Copied from GlobalParam at creation. InitializeCurrentViewModelData reads this property
        /// to decide whether IsReferenceJudgeStable comes from the INI file (true) or is forced to
        /// true (false). Setting it after initialization does not redo that choice.
        /// </summary>
        bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;
        public bool CanPressureControllerGetStable
        {
            get
            {
                return _CanPressureControllerGetStable;
            }
            set
            {
                SetPropertyValue(ref _CanPressureControllerGetStable, value, () => CanPressureControllerGetStable);
            }
        }

        /// <summary>
        /// The base constructor runs first and may already set Profile from the supplied
        /// configuration. A fresh profile is built here only when it did not.
        /// </summary>
        public DigitalPressureGaugeProfileViewModel(TestProgramConfiguration programConfiguration)
            : base(programConfiguration)
        {
            // The method list always holds these two entries in this order, whatever the
            // configuration says. InitializeCurrentViewModelData later picks one of them for the
            // profile, based on the reverse calibration device check and the INI file.
            this.CalibrationMethodList = new ObservableCollection<Cal2.DomainModel.PressureCalibrationMethod>() { Cal2.DomainModel.PressureCalibrationMethod.StandardTargeting, Cal2.DomainModel.PressureCalibrationMethod.DUTTargeting };
            // When the base class already supplied a profile, none of the defaults below are
            // applied, and that profile's existing values are kept.
            if (this.Profile == null)
            {
                // CreateProfile is given the current, null Profile together with the test
                // configuration. The result is used as a PressureCalibrationProfile so the
                // pressure-specific fields can be set below.
                PressureCalibrationProfile profile = DigitalPressureGaugeCalibrationProfile.CreateProfile(this.Profile, this.TestConfiguration) as PressureCalibrationProfile;
                // An empty range also matters later. In InitializeCurrentViewModelData, a pressure
                // profile whose Range.IsEmpty() is true cannot take the INI-only branch and falls
                // through to the accuracy-based branch, which copies the UUT range.
                profile.Range = PressureRange.Empty;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // Uses the same global set point count that InitializeCurrentViewModelData picks
                // for gauges whose FSPercent is at least 0.1.
                profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                // Two negative points and the positive count feed the mirror index in
                // OnSetPointChanged. With SetPointNumber 6, the last index there is 2 * (6 + 2 -
                // 1) = 14.
                profile.NegativeSetPointNumber = 2;
                profile.Cycles = 1;
                // GlobalDAO fills the environment fields on this profile object before it is
                // published through Profile.
                GlobalDAO.GetEnvironmentInfo(profile);
                // The calibration date is taken from the local clock when the view model is built,
                // not when the calibration runs.
                profile.CalibrationDate = DateTime.Now;
                // The verifier is the full name of the user logged in at construction. Creating
                // the view model therefore assumes a logged-in user is present.
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                // Profile is assigned last, so the property never holds a half-initialized
                // profile.
                this.Profile = profile;
            }
        }

        /// <summary>
        /// Fills profile settings before the screen is shown. With no UUT it only rounds set
        /// points. It returns early, without rounding, when the first UUT is not a
        /// DigitalPressureGaugeInfo or the configuration's profile is not a pressure profile.
        /// Otherwise one of three paths runs: keep the profile unchanged when calibration records
        /// exist, apply INI values only, or apply accuracy-based defaults, INI values and the UUT
        /// range. Profile is then rebuilt from the test items and rounded.
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // Under the JJG standard the set point mode selector is hidden and symmetric division
            // is forced. The accuracy branch below skips reading DivisionMethodID for JJG, so this
            // choice is not overwritten later in the method.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                this.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            // With a null or empty UUT list, everything down to the rounding call is skipped. The
            // profile keeps its current values and is not rebuilt.
            if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0)
            {
                // Only the first UUT is considered. If it is a different kind of device, the
                // method returns before RoundSetPoint, so the set points stay unrounded.
                DigitalPressureGaugeInfo uutInfo = this.TestConfiguration.UUTObjects[0] as DigitalPressureGaugeInfo;
                if (uutInfo == null)
                    return;

                // The values below are written to the profile held by TestConfiguration, looked up
                // separately from this.Profile. The later CreateProfile call is what turns the
                // current state back into this.Profile.
                var profiterationInfo = this.TestConfiguration.Profile as PressureCalibrationProfile;
                if (profiterationInfo == null)
                {
                    return;
                }
                // When calibration records are already attached, neither the INI settings nor the
                // accuracy defaults are applied. Control goes straight to CreateProfile and
                // rounding, so earlier calibration data keeps its profile settings.
                if (this.TestConfiguration.CalibrationRecords != null)
                {
                    profiterationInfo = this.TestConfiguration.Profile as PressureCalibrationProfile;
                }
                else if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0 && this.TestConfiguration.UUTObjects[0].UUT.CalProfileData != null && !profiterationInfo.Range.IsEmpty())
                {
                    // This branch needs no calibration records, a non-null CalProfileData on the
                    // first UUT and a non-empty range. For example, a profile that still has
                    // PressureRange.Empty from the constructor goes to the else branch instead.
                    // Only INI values are applied here; set point count, cycles, division method
                    // and range stay as they are.
                    string businessValue = string.Empty;

                    // The file path is built by plain string concatenation, so
                    // CalibrationConfigPath has to end with a directory separator for the path to
                    // reach the INI file.
                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverPressure");

                    // Boolean keys follow one rule: "1" gives true, any other non-empty text gives
                    // false, and an empty result leaves the profile's current value untouched.
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        // For example, "1" sets IsOverPressure to true, "true" or "0" sets it to
                        // false, and a missing key keeps what the profile already had.
                        profiterationInfo.IsOverPressure = businessValue == "1" ? true : false;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverPressure2");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        // OverPressure2 follows the same rule on its own key, so the second
                        // over-pressure setting can differ from the first.
                        profiterationInfo.IsOverPressure2 = businessValue == "1" ? true : false;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "IsSwitchMeasureMode");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        // IsSwitchMeasureMode uses the same "1" or anything-else rule, and an
                        // empty value keeps the current flag.
                        profiterationInfo.IsSwitchMeasureMode = businessValue == "1" ? true : false;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "Exercise");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        // The INI key Exercise maps to the profile's EnableExercise, not to the
                        // IsShowExercise display switch of this view model.
                        profiterationInfo.EnableExercise = businessValue == "1" ? true : false;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "ExerciseCount");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        int exercusteCount;
                        // The count must parse as an integer. For example, "3" sets ExerciseCount
                        // to 3, while "3.5" or "three" fails TryParse and leaves the previous
                        // count in place.
                        if (int.TryParse(businessValue, out exercusteCount))
                            profiterationInfo.ExerciseCount = exercusteCount;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverDuration");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var overDuration = double.NaN;
                        // The NaN initializer is only the out variable's starting value. When
                        // ICStringToDouble returns false, nothing is written, so OverDuration
                        // keeps its previous value rather than becoming NaN.
                        if (DataConverter.ICStringToDouble(businessValue, out overDuration))
                            profiterationInfo.OverDuration = overDuration;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverDuration2");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var overDuration = double.NaN;
                        // OverDuration2 is parsed the same way, and a failed conversion leaves its
                        // previous value untouched.
                        if (DataConverter.ICStringToDouble(businessValue, out overDuration))
                            profiterationInfo.OverDuration2 = overDuration;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverPercent");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var overpercent = double.NaN;
                        // OverPercent is written only when the conversion succeeds. Neither a
                        // missing key nor bad text applies a default here, unlike the JudgeStable
                        // keys further down.
                        if (DataConverter.ICStringToDouble(businessValue, out overpercent))
                            profiterationInfo.OverPercent = overpercent;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverPercent2");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var overpercent = double.NaN;
                        // OverPercent2 follows the same convert-or-keep rule as OverPercent.
                        if (DataConverter.ICStringToDouble(businessValue, out overpercent))
                            profiterationInfo.OverPercent2 = overpercent;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "IsDefaultDescEqualAsc");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        // Sets the profile's IsDefaultDescEqualAsc flag. The separate
                        // IsShowDefaultDescEqualAsc property of this view model is not touched.
                        profiterationInfo.IsDefaultDescEqualAsc = businessValue == "1" ? true : false;
                    }

                    // The reverse calibration device check is made before the INI value is used,
                    // because such a device overrides whatever CalibrationMethod the file names.
                    bool isContainReverseCalibrationDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "CalibrationMethod");

                    int businessTypeID;
                    // Worked cases: with a reverse device, the method is always DUTTargeting.
                    // Without one, "2" gives PressureCalibrationMethod.Parse(2), while an empty or
                    // non-numeric value gives StandardTargeting.
                    if (!isContainReverseCalibrationDevice && !string.IsNullOrEmpty(businessValue) && int.TryParse(businessValue, out businessTypeID))
                    {
                        profiterationInfo.CalibrationMethod = PressureCalibrationMethod.Parse(businessTypeID);
                    }
                    else
                    {
                        profiterationInfo.CalibrationMethod = isContainReverseCalibrationDevice ? PressureCalibrationMethod.DUTTargeting : PressureCalibrationMethod.StandardTargeting;
                    }

                    // When the pressure controller cannot judge stability itself, the reference
                    // must do so, and IsReferenceJudgeStable is forced to true. Otherwise the INI
                    // decides, with a missing key meaning false.
                    if (this.CanPressureControllerGetStable)
                    {
                        businessValue = INIFile.ReadINIValue(
                           Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                           "JudgeStable",
                           "IsReferenceJudgeStable");

                        if (!string.IsNullOrEmpty(businessValue))
                        {
                            // Only the exact text "1" enables reference stability judging. Any
                            // other non-empty value, like an empty one in this branch, gives
                            // false.
                            profiterationInfo.IsReferenceJudgeStable = businessValue == "1";
                        }
                        else
                        {
                            profiterationInfo.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        profiterationInfo.IsReferenceJudgeStable = true;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "StabilityParameter");
                    // An empty value applies the default of 1/100 = 0.01. A non-empty value that
                    // does not convert, such as "abc", leaves the current StabilityParameter
                    // unchanged rather than applying 0.01.
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var stabilityParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out stabilityParameter))
                            profiterationInfo.StabilityParameter = stabilityParameter;
                    }
                    else
                    {
                        profiterationInfo.StabilityParameter = (double)1 / 100;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "AllowDeviationParameter");
                    // A missing AllowDeviationParameter key sets 1. A value that is present but
                    // unparsable keeps the previous value.
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var allowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out allowDeviationParameter))
                            profiterationInfo.AllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                    {
                        profiterationInfo.AllowDeviationParameter = 1;
                    }

                    businessValue = INIFile.ReadINIValue(
                         Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                         "JudgeStable",
                         "IsEnableNegativeAllowDeviationParameter");
                    // Unlike the earlier boolean keys, an empty value here explicitly resets the
                    // flag to false instead of keeping the profile's current setting.
                    if (!string.IsNullOrEmpty(businessValue))
                        profiterationInfo.IsEnableNegativeAllowDeviationParameter = businessValue == "1" ? true : false;
                    else
                        profiterationInfo.IsEnableNegativeAllowDeviationParameter = false;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "NegativeAllowDeviationParameter");
                    // The negative allowed deviation defaults to 1/100 = 0.01 when the key is
                    // missing, which is the same default as StabilityParameter and not the 1 used
                    // for AllowDeviationParameter.
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var allowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out allowDeviationParameter))
                            profiterationInfo.NegativeAllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                        profiterationInfo.NegativeAllowDeviationParameter = (double)1 / 100;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "LimitDataSize");
                    // LimitDataSize defaults to 9 when the key is empty. Text that is not an
                    // integer, such as "9.5", keeps the earlier size.
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        int limitDataSize;
                        if (int.TryParse(businessValue, out limitDataSize))
                            profiterationInfo.LimitDataSize = limitDataSize;
                    }
                    else
                        profiterationInfo.LimitDataSize = 9;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "LimitCollectionTime");
                    // LimitCollectionTime defaults to 3 when the key is empty. Non-integer text
                    // keeps the previous value.
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        int limitCollectionTime;
                        if (int.TryParse(businessValue, out limitCollectionTime))
                            profiterationInfo.LimitCollectionTime = limitCollectionTime;
                    }
                    else
                        profiterationInfo.LimitCollectionTime = 3;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "IsEnableAltitudeCorrection");
                    // The altitude correction keys have no defaults. A missing key keeps whatever
                    // the profile already held, and the NewAltitudeDifferenceCorrection dialog can
                    // change these values later.
                    if (!string.IsNullOrEmpty(businessValue))
                        profiterationInfo.IsEnableAltitudeCorrection = businessValue == "1" ? true : false;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "IsGasMediume");
                    if (!string.IsNullOrEmpty(businessValue))
                        profiterationInfo.IsGasMediume = businessValue == "1" ? true : false;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "DeltaH");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var deltaH = double.NaN;
                        // DeltaH, GravityAcceleration and MediumDensity each go through
                        // ICStringToDouble, and each is written only when that conversion
                        // succeeds.
                        if (DataConverter.ICStringToDouble(businessValue, out deltaH))
                            profiterationInfo.DeltaH = deltaH;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "GravityAcceleration");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var gravityAcceleration = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out gravityAcceleration))
                            profiterationInfo.GravityAcceleration = gravityAcceleration;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "MediumDensity");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var mediumDensity = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out mediumDensity))
                            profiterationInfo.MediumDensity = mediumDensity;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "RelativeMolecularMass");
                    // RelativeMolecularMass is read as an integer. A value with a fractional part,
                    // such as "12.5", fails TryParse and leaves the previous value.
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        int relativeMolecularMass;
                        if (int.TryParse(businessValue, out relativeMolecularMass))
                            profiterationInfo.RelativeMolecularMass = relativeMolecularMass;
                    }

                    // The business type is stored on the view model, not on the profile, and is
                    // resolved in order: the INI value first, then the configuration's
                    // BusinessTypeID, then Verification.
                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "BusinessType",
                        "Type");

                    int businessPropertyTypeID = 0;
                    // Zero counts as "not set". For example, "0" or an empty value falls through
                    // to Configuration.BusinessTypeID, and with neither available the result is
                    // Verification. A value like "3" gives BusinessType.Parse(3).
                    if (!string.IsNullOrEmpty(businessValue) && int.TryParse(businessValue, out businessPropertyTypeID) && businessPropertyTypeID != 0)
                        this.BusinessType = BusinessType.Parse(businessPropertyTypeID);
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        this.BusinessType = BusinessType.Verification;

                    // If BusinessTypeList is null, the ?. yields null, which does not equal false,
                    // so the chosen type is kept. Only a non-null list that lacks the type
                    // triggers the replacement.
                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        // FirstOrDefault returns null when the list is empty, so BusinessType can
                        // end up null on that path.
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                    }

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "EnvironmentOverRangeAlarm",
                      "IsEnableEnvironmentInfoOverRangeAlarm");
                    // The alarm enable flag has no default. The six alarm limits below do:
                    // atmosphere 50 and 110, humidity 0 and 85, temperature 19 and 21, applied
                    // only when their keys are empty.
                    if (!string.IsNullOrEmpty(businessValue))
                        profiterationInfo.IsEnableEnvironmentInfoOverRangeAlarm = businessValue == "1" ? true : false;

                    businessValue = INIFile.ReadINIValue(
                       Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                       "EnvironmentOverRangeAlarm",
                       "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var atmosphereAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out atmosphereAlarmLower))
                            profiterationInfo.AtmosphereAlarmLower = atmosphereAlarmLower;
                    }
                    else
                        profiterationInfo.AtmosphereAlarmLower = 50;

                    businessValue = INIFile.ReadINIValue(
                       Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                       "EnvironmentOverRangeAlarm",
                       "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var atmosphereAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out atmosphereAlarmUpper))
                            profiterationInfo.AtmosphereAlarmUpper = atmosphereAlarmUpper;
                    }
                    else
                        profiterationInfo.AtmosphereAlarmUpper = 110;

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "EnvironmentOverRangeAlarm",
                      "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var humidityAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out humidityAlarmLower))
                            profiterationInfo.HumidityAlarmLower = humidityAlarmLower;
                    }
                    else
                        profiterationInfo.HumidityAlarmLower = 0;

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "EnvironmentOverRangeAlarm",
                      "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var humidityAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out humidityAlarmUpper))
                            profiterationInfo.HumidityAlarmUpper = humidityAlarmUpper;
                    }
                    else
                        profiterationInfo.HumidityAlarmUpper = 85;

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "EnvironmentOverRangeAlarm",
                      "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var temperatureAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out temperatureAlarmLower))
                            profiterationInfo.TemperatureAlarmLower = temperatureAlarmLower;
                    }
                    else
                        profiterationInfo.TemperatureAlarmLower = 19;

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "EnvironmentOverRangeAlarm",
                      "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var temperatureAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out temperatureAlarmUpper))
                            profiterationInfo.TemperatureAlarmUpper = temperatureAlarmUpper;
                    }
                    else
                        profiterationInfo.TemperatureAlarmUpper = 21;
                }
                else
                {
                    // The accuracy threshold picks the set point count. For example, FSPercent 0.1
                    // or 0.2 uses the ZeroPointOne settings, while 0.05 uses the ZeroPointZeroFive
                    // settings.
                    if (uutInfo.Accuracy.FSPercent >= (double)1 / 10)
                    {
                        profiterationInfo.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                        // Cycles change only for the CompanyName.BJ product company. For other
                        // companies the profile keeps its current Cycles, such as the 1 set by the
                        // constructor.
                        if (ACalProductInfo.Company == CompanyName.BJ)
                        {
                            profiterationInfo.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles;
                        }
                    }
                    else
                    {
                        profiterationInfo.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                        if (ACalProductInfo.Company == CompanyName.BJ)
                        {
                            profiterationInfo.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles;
                        }
                    }

                    string businessValue = string.Empty;
                    // The division method comes from the INI file only for non-JJG standards. For
                    // JJG, the Symmetric value set at the start of this method stays in place.
                    if (TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                    {
                        businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "SetPoint",
                        "DivisionMethodID");
                        // The value goes through int.Parse and then
                        // CalibrationPointDivisionMethod.Parse, unlike the TryParse pattern used
                        // for the other integer keys.
                        if (!string.IsNullOrEmpty(businessValue))
                            profiterationInfo.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(businessValue));
                    }

                    // From here on the same INI keys are read under the same rules as in the
                    // branch above. The differences are that this branch also set the point count,
                    // cycles and division method above, and copies the UUT range at the end.
                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverPressure");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        profiterationInfo.IsOverPressure = businessValue == "1" ? true : false;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverPressure2");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        // For example, OverPressure2 = "1" makes IsOverPressure2 true in this
                        // branch as well, and an absent key keeps the profile's value.
                        profiterationInfo.IsOverPressure2 = businessValue == "1" ? true : false;
                    }

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "CalibritionProcessParam",
                      "IsSwitchMeasureMode");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        profiterationInfo.IsSwitchMeasureMode = businessValue == "1" ? true : false;
                    }

                    businessValue = INIFile.ReadINIValue(
                       Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                       "CalibritionProcessParam",
                       "Exercise");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        profiterationInfo.EnableExercise = businessValue == "1" ? true : false;
                    }

                    businessValue = INIFile.ReadINIValue(
                       Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                       "CalibritionProcessParam",
                       "ExerciseCount");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        int exercusteCount;
                        // ExerciseCount "5" sets 5. An empty value keeps the existing count, and
                        // no default count is applied in either branch.
                        if (int.TryParse(businessValue, out exercusteCount))
                            profiterationInfo.ExerciseCount = exercusteCount;
                    }

                    businessValue = INIFile.ReadINIValue(
                       Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                       "CalibritionProcessParam",
                       "OverDuration");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var overDuration = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out overDuration))
                            profiterationInfo.OverDuration = overDuration;
                    }

                    businessValue = INIFile.ReadINIValue(
                       Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                       "CalibritionProcessParam",
                       "OverDuration2");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var overDuration = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out overDuration))
                            profiterationInfo.OverDuration2 = overDuration;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverPercent");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var overpercent = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out overpercent))
                            profiterationInfo.OverPercent = overpercent;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "OverPercent2");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var overpercent = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out overpercent))
                            profiterationInfo.OverPercent2 = overpercent;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "IsDefaultDescEqualAsc");

                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        profiterationInfo.IsDefaultDescEqualAsc = businessValue == "1" ? true : false;
                    }

                    // A reverse calibration device forces DUTTargeting here too, even when the INI
                    // names another method.
                    bool isContainReverseCalibrationDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "CalibritionProcessParam",
                        "CalibrationMethod");

                    int businessTypeID;
                    // For example, with no reverse device and an INI value of "1", the method
                    // becomes PressureCalibrationMethod.Parse(1). An empty value gives
                    // StandardTargeting.
                    if (!isContainReverseCalibrationDevice && !string.IsNullOrEmpty(businessValue) && int.TryParse(businessValue, out businessTypeID))
                    {
                        profiterationInfo.CalibrationMethod = PressureCalibrationMethod.Parse(businessTypeID);
                    }
                    else
                    {
                        profiterationInfo.CalibrationMethod = isContainReverseCalibrationDevice ? PressureCalibrationMethod.DUTTargeting : PressureCalibrationMethod.StandardTargeting;
                    }

                    // As in the first branch, a controller that cannot judge stability forces
                    // IsReferenceJudgeStable to true, whatever the INI contains.
                    if (this.CanPressureControllerGetStable)
                    {
                        businessValue = INIFile.ReadINIValue(
                           Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                           "JudgeStable",
                           "IsReferenceJudgeStable");

                        if (!string.IsNullOrEmpty(businessValue))
                        {
                            profiterationInfo.IsReferenceJudgeStable = businessValue == "1";
                        }
                        else
                        {
                            profiterationInfo.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        profiterationInfo.IsReferenceJudgeStable = true;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "StabilityParameter");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var stabilityParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out stabilityParameter))
                            profiterationInfo.StabilityParameter = stabilityParameter;
                    }
                    else
                    {
                        // A missing StabilityParameter key sets 0.01, the same default as in the
                        // first branch.
                        profiterationInfo.StabilityParameter = (double)1 / 100;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var allowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out allowDeviationParameter))
                            profiterationInfo.AllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                    {
                        profiterationInfo.AllowDeviationParameter = 1;
                    }

                    businessValue = INIFile.ReadINIValue(
                         Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                         "JudgeStable",
                         "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(businessValue))
                        profiterationInfo.IsEnableNegativeAllowDeviationParameter = businessValue == "1" ? true : false;
                    else
                        profiterationInfo.IsEnableNegativeAllowDeviationParameter = false;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var allowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out allowDeviationParameter))
                            profiterationInfo.NegativeAllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                        profiterationInfo.NegativeAllowDeviationParameter = (double)1 / 100;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "LimitDataSize");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        int limitDataSize;
                        if (int.TryParse(businessValue, out limitDataSize))
                            profiterationInfo.LimitDataSize = limitDataSize;
                    }
                    else
                        profiterationInfo.LimitDataSize = 9;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "JudgeStable",
                        "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        int limitCollectionTime;
                        if (int.TryParse(businessValue, out limitCollectionTime))
                            profiterationInfo.LimitCollectionTime = limitCollectionTime;
                    }
                    else
                        profiterationInfo.LimitCollectionTime = 3;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "IsEnableAltitudeCorrection");
                    // Altitude settings again keep their current values when their keys are
                    // missing.
                    if (!string.IsNullOrEmpty(businessValue))
                        profiterationInfo.IsEnableAltitudeCorrection = businessValue == "1" ? true : false;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "IsGasMediume");
                    if (!string.IsNullOrEmpty(businessValue))
                        profiterationInfo.IsGasMediume = businessValue == "1" ? true : false;

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "DeltaH");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var deltaH = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out deltaH))
                            profiterationInfo.DeltaH = deltaH;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "GravityAcceleration");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var gravityAcceleration = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out gravityAcceleration))
                            profiterationInfo.GravityAcceleration = gravityAcceleration;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "MediumDensity");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var mediumDensity = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out mediumDensity))
                            profiterationInfo.MediumDensity = mediumDensity;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "AltitudeCorrection",
                        "RelativeMolecularMass");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        int relativeMolecularMass;
                        if (int.TryParse(businessValue, out relativeMolecularMass))
                            profiterationInfo.RelativeMolecularMass = relativeMolecularMass;
                    }

                    businessValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                        "BusinessType",
                        "Type");

                    int businessPropertyTypeID = 0;
                    // Same business type order as above. For example, "abc" fails TryParse, so the
                    // configuration's BusinessTypeID is used when it has a value.
                    if (!string.IsNullOrEmpty(businessValue) && int.TryParse(businessValue, out businessPropertyTypeID) && businessPropertyTypeID != 0)
                        this.BusinessType = BusinessType.Parse(businessPropertyTypeID);
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        this.BusinessType = BusinessType.Verification;

                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        // Falls back to the first allowed type, or to null if the allowed list is
                        // empty.
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                    }

                    businessValue = INIFile.ReadINIValue(
                     Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                     "EnvironmentOverRangeAlarm",
                     "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(businessValue))
                        profiterationInfo.IsEnableEnvironmentInfoOverRangeAlarm = businessValue == "1" ? true : false;

                    businessValue = INIFile.ReadINIValue(
                       Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                       "EnvironmentOverRangeAlarm",
                       "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var atmosphereAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out atmosphereAlarmLower))
                            profiterationInfo.AtmosphereAlarmLower = atmosphereAlarmLower;
                    }
                    else
                        profiterationInfo.AtmosphereAlarmLower = 50;

                    businessValue = INIFile.ReadINIValue(
                       Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                       "EnvironmentOverRangeAlarm",
                       "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var atmosphereAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out atmosphereAlarmUpper))
                            profiterationInfo.AtmosphereAlarmUpper = atmosphereAlarmUpper;
                    }
                    else
                        profiterationInfo.AtmosphereAlarmUpper = 110;

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "EnvironmentOverRangeAlarm",
                      "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var humidityAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out humidityAlarmLower))
                            profiterationInfo.HumidityAlarmLower = humidityAlarmLower;
                    }
                    else
                        profiterationInfo.HumidityAlarmLower = 0;

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "EnvironmentOverRangeAlarm",
                      "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var humidityAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out humidityAlarmUpper))
                            profiterationInfo.HumidityAlarmUpper = humidityAlarmUpper;
                    }
                    else
                        profiterationInfo.HumidityAlarmUpper = 85;

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "EnvironmentOverRangeAlarm",
                      "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var temperatureAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out temperatureAlarmLower))
                            profiterationInfo.TemperatureAlarmLower = temperatureAlarmLower;
                    }
                    else
                        profiterationInfo.TemperatureAlarmLower = 19;

                    businessValue = INIFile.ReadINIValue(
                      Cal2FileSystem.Instance.CalibrationConfigPath + "DigitalPressureGaugeCalibrationConfig.ini",
                      "EnvironmentOverRangeAlarm",
                      "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(businessValue))
                    {
                        var temperatureAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(businessValue, out temperatureAlarmUpper))
                            profiterationInfo.TemperatureAlarmUpper = temperatureAlarmUpper;
                    }
                    else
                        profiterationInfo.TemperatureAlarmUpper = 21;


                    // The profile's range is replaced by the UUT's range when it is null or
                    // differs by the != comparison. This is how a profile created with
                    // PressureRange.Empty gets a real range, which SetPointTitle and the compound
                    // check in OnSetPointChanged then read.
                    if (profiterationInfo.Range == null || profiterationInfo.Range != uutInfo.Range)
                    {
                        profiterationInfo.Range = uutInfo.Range;
                    }
                }

                // Rebuilds the profile from the current Profile and configuration. When the result
                // is a DigitalPressureGaugeCalibrationProfile, its test items are initialized from
                // the configuration and the gauge before it replaces Profile. Otherwise Profile is
                // left as it was.
                DigitalPressureGaugeCalibrationProfile profile = DigitalPressureGaugeCalibrationProfile.CreateProfile(this.Profile, this.TestConfiguration) as DigitalPressureGaugeCalibrationProfile;
                if (profile != null)
                {
                    profile.InitializeTestItems(this.TestConfiguration, uutInfo);
                    this.Profile = profile;
                }
            }
            // Rounding runs on every path that reaches the end, including when there is no UUT or
            // there are calibration records. The two early returns above skip it.
            this.Profile.RoundSetPoint(this.Profile.Points);
        }

        /// <summary>
        /// Keeps mirrored points in step for compound symmetric ranges, where negative and positive
        /// set points pair up around the middle of Points. Non-compound ranges use the base
        /// handling.
        /// </summary>
        internal override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
            // Only compound ranges use the mirrored handling. Every other range type goes to the
            // base behaviour, including compound ranges that are not symmetric, which do nothing
            // here.
            if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                if (this.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    // Exceptions from the cast or the index lookup below are swallowed by the
                    // empty catch, and the Points list then stays as it was.
                    try
                    {
                        // A selection change that removed nothing has no old point to mirror, so
                        // it is ignored.
                        if (e.RemovedItems.Count < 1)
                            return;
                        CalibrationPointInfo oldPoint = (CalibrationPointInfo)(e.RemovedItems[0]);
                        // The mirror index is 2 * (SetPointNumber + NegativeSetPointNumber - 1)
                        // minus the old point's SequenceNumber. For example, with SetPointNumber 6
                        // and NegativeSetPointNumber 2, a point with SequenceNumber 3 maps to 14 -
                        // 3 = 11.
                        int index = 2 * (profile.SetPointNumber + profile.NegativeSetPointNumber - 1) - oldPoint.SequenceNumber;
                        // The removed point's SetPoint value is copied onto its mirrored partner.
                        profile.Points[index].SetPoint = oldPoint.SetPoint;
                    }
                    catch { }
                }
            }
            else
                base.OnSetPointChanged(e);
        }

        /// <summary>
        /// Lets the user edit altitude correction settings in a dialog. The edits go to a clone of
        /// the profile, so cancelling leaves Profile and its altitude values untouched.
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The clone is what the dialog values are written into, and it replaces Profile only
            // on confirmation.
            PressureCalibrationProfile profile = this.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel viewModel = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection,
                                                                                                profile.DeltaH,
                                                                                                profile.GravityAcceleration,
                                                                                                profile.MediumDensity,
                                                                                                profile.RelativeMolecularMass,
                                                                                                profile.IsGasMediume,
                                                                                                true);
            // The dialog is found by this registered view key. A result that is null or false
            // counts as cancel.
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel);

            //确认选择
            if (result.HasValue && result.Value)
            {
                // All six altitude values from the dialog go into the clone, whether or not the
                // user changed them.
                profile.IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                profile.DeltaH = viewModel.DeltaH;
                profile.GravityAcceleration = viewModel.GravityAcceleration;
                profile.RelativeMolecularMass = viewModel.RelativeMolecularMass;
                profile.IsGasMediume = viewModel.IsGasMediume;
                profile.MediumDensity = viewModel.MediumDensity;
                // Replacing Profile with the clone, rather than editing the existing object,
                // publishes the confirmed altitude settings as a new profile instance.
                this.Profile = profile;
            }
        }

        /// <summary>
        /// Opens the stability condition dialog for the current profile. Unlike the altitude
        /// dialog, no clone is made: the live profile is passed to the dialog's view model.
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // The view model is built from the profile cast to PressureCalibrationProfile, and its
            // values are read back from the view model after the dialog closes.
            StableConditionConfigViewModel viewModel = new StableConditionConfigViewModel(this.Profile as PressureCalibrationProfile);
            // Only when the dialog returns true are the six stability values, from
            // StabilityParameter through LimitCollectionTime, copied onto the existing Profile.
            // Profile itself is not reassigned here.
            bool? result = this._uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", viewModel);

            //确认选择
            if (result.HasValue && result.Value)
            {
                (this.Profile as PressureCalibrationProfile).StabilityParameter = viewModel.StabilityParameter;
                (this.Profile as PressureCalibrationProfile).AllowDeviationParameter = viewModel.AllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = viewModel.IsEnableNegativeAllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = viewModel.NegativeAllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).LimitDataSize = viewModel.LimitDataSize;
                (this.Profile as PressureCalibrationProfile).LimitCollectionTime = viewModel.LimitCollectionTime;
            }
        }
    }
}
