/*
 * A view model for editing the calibration profile of a precision pressure gauge. The constructor
 * makes sure a PressureCalibrationProfile exists, filling in defaults when the base class supplies
 * none. InitializeCurrentViewModelData then picks one of three paths based on the test
 * configuration: reuse the profile that goes with existing calibration records, overlay settings
 * from PrecisePressureGaugeCalibrationConfig.ini onto a profile whose range is already known, or
 * overlay the same settings and also take the range from the first UUT. OnSetPointChanged mirrors
 * set-point edits across a symmetric compound point list. The two dialog methods edit altitude
 * correction and stability criteria on the shared Profile.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
/* Cal2 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Util;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Interfaces;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using System.Windows;
using System.Linq.Expressions;
using Cal2.Wpf.Business.ViewModels;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// The class declares no Profile, TestConfiguration, BusinessType, BusinessTypeList,
    /// CalibrationMethodList, IsSetPointModeVisible or _uiVisualizer, and it is not partial, so all
    /// of these are inherited from ProfileInfoBaseViewModel. Profile is cast with "as
    /// PressureCalibrationProfile" throughout. Any profile of another type therefore becomes null
    /// at those casts, and each cast site must allow for that.
    /// </summary>
    public class PrecisionPressureGaugeProfileViewModel
        : ProfileInfoBaseViewModel
    {
        #region Properties

        /// <summary>
        /// Backing field written by the setter below, which raises change notification under the
        /// literal name "SetPointTitle".
        /// </summary>
        private string _SetPointTitle;
        public string SetPointTitle
        {
            // The getter rebuilds the title on every read from the localized LANG_PROFILE_SETPOINT
            // text and the unit name of the profile's range. For example, text "Set point" with
            // unit name "MPa" gives "Set point (MPa)". It needs Profile, its Range and the Unit to
            // be non-null, or the read throws.
            get
            {
                string pointUnitName = (Profile as PressureCalibrationProfile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), pointUnitName);
            }
            set
            {
                // This SetPropertyValue overload takes the property name as a string, so renaming
                // the property without updating the string breaks its notifications.
                base.SetPropertyValue(ref _SetPointTitle, value, "SetPointTitle");
            }
        }
        /// <summary>
        /// Display flag that starts true. Its notifications use the string-name overload of
        /// SetPropertyValue, so the string must match the property name.
        /// </summary>
        private bool _IsShowCalibration = true;

        public bool IsShowCalibration
        {
            get
            {
                return _IsShowCalibration;
            }
            set
            {
                base.SetPropertyValue(ref _IsShowCalibration, value, "IsShowCalibration");
            }
        }

        /// <summary>
        /// Display flag that starts true. It is separate from the profile's own
        /// IsDefaultDescEqualAsc value, which InitializeCurrentViewModelData reads from the INI
        /// file.
        /// </summary>
        private bool _IsShowDefaultDescEqualAsc = true;

        public bool IsShowDefaultDescEqualAsc
        {
            get
            {
                return this._IsShowDefaultDescEqualAsc;
            }
            set
            {
                base.SetPropertyValue(ref this._IsShowDefaultDescEqualAsc, value, "IsShowDefaultDescEqualAsc");
            }
        }

        /// <summary>
        /// Display flag that starts true. It is separate from the profile's EnableExercise setting
        /// read from the INI file.
        /// </summary>
        private bool _IsShowExercise = true;

        public bool IsShowExercise
        {
            get
            {
                return this._IsShowExercise;
            }
            set
            {
                base.SetPropertyValue(ref this._IsShowExercise, value, "IsShowExercise");
            }
        }

        /// <summary>
        /// The field initializer runs once per instance, so it captures
        /// GlobalParam.Instance.IsStableByPressureController when the view model is created. Later
        /// changes to the global setting are not seen here unless the property is set again.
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
                base.SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic");
            }
        }

        /// <summary>
        /// Also captured once at construction. InitializeCurrentViewModelData reads it to decide
        /// whether the profile's IsReferenceJudgeStable comes from the INI file or is forced to
        /// true. Changing the property after initialization does not rerun that decision.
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
                base.SetPropertyValue(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable");
            }
        }

        /// <summary>
        /// Starts false. Its setter uses the expression overload of SetPropertyValue, whose lambda
        /// follows the property through renames, unlike the string form used by the earlier
        /// properties.
        /// </summary>
        private bool _IsShowSkipZeroPointConfig = false;

        public bool IsShowSkipZeroPointConfig
        {
            get
            {
                return _IsShowSkipZeroPointConfig;
            }
            set
            {
                base.SetPropertyValue(ref _IsShowSkipZeroPointConfig, value, () => IsShowSkipZeroPointConfig);
            }
        }

        /// <summary>
        /// Starts false, with notifications raised through the same lambda-based overload as the
        /// flag above.
        /// </summary>
        private bool _IsShowAutoAudgmentIndicatorSmothnessConfig = false;

        public bool IsShowAutoAudgmentIndicatorSmothnessConfig
        {
            get
            {
                return _IsShowAutoAudgmentIndicatorSmothnessConfig;
            }
            set
            {
                base.SetPropertyValue(ref _IsShowAutoAudgmentIndicatorSmothnessConfig, value, () => IsShowAutoAudgmentIndicatorSmothnessConfig);
            }
        }

        #endregion

        /// <summary>
        /// Runs the base constructor first and then checks Profile. A profile that the base already
        /// set up is kept untouched, and only a missing one is replaced with the defaults built
        /// below.
        /// </summary>
        public PrecisionPressureGaugeProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            // The two calibration methods offered for selection. InitializeCurrentViewModelData
            // may later assign CalibrationMethod from the INI file, through
            // PressureCalibrationMethod.Parse or by choosing between these same two values.
            CalibrationMethodList = new ObservableCollection<PressureCalibrationMethod>()
            {
                PressureCalibrationMethod.StandardTargeting,
                PressureCalibrationMethod.DUTTargetingWithFix
            };
            // The whole default-building block is skipped when Profile is non-null. Its JJG
            // tapping default and set-point counts then come only from whatever profile the base
            // provided.
            if (Profile == null)
            {
                PressureCalibrationProfile temp = new PressureCalibrationProfile();
                // Starting with PressureRange.Empty matters later. The second path of
                // InitializeCurrentViewModelData requires a non-empty range, so a freshly built
                // profile falls through to the last path, which copies the gauge's range into it.
                temp.Range = PressureRange.Empty;
                
                
                // testConfiguration and its Configuration are checked for null here before
                // StandardType is read. Tapping is switched on only under the JJG standard;
                // otherwise IsTapping keeps the value the new profile object starts with.
                if (testConfiguration != null && testConfiguration.Configuration != null && testConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    temp.IsTapping = true;
                }
                // These defaults feed OnSetPointChanged. Symmetric division together with
                // SetPointNumber and NegativeSetPointNumber decides which mirrored point an edit
                // is copied to. SetPointNumber comes from the global precision gauge settings,
                // while two negative points and one cycle are fixed here.
                temp.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                temp.SetPointNumber = GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber;
                temp.NegativeSetPointNumber = 2;
                temp.Cycles = 1;
                // The new profile is passed to GlobalDAO.GetEnvironmentInfo before the date and
                // verifier are stamped on it.
                GlobalDAO.GetEnvironmentInfo(temp);
                temp.CalibrationDate = DateTime.Now;
                // GlobalParam.Instance.LoginUser must be non-null here, or construction throws.
                temp.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = temp;
            }
        }
       
        /// <summary>
        /// Does nothing when there are no UUT objects. Only the first UUT is considered, and it
        /// must be a PrecisionPressureGaugeInfo. When it is, the method fills the profile by one of
        /// three branches and finally rounds the set points.
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // UUTObjects is null-checked, but TestConfiguration itself, and inside the block its
            // Configuration, are dereferenced without checks, so both must exist once a UUT is
            // present.
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                // Under JJG the set-point mode control is hidden and symmetric division is forced.
                // This runs before the gauge-type and profile-type checks, so it takes effect even
                // when the method returns early below.
                if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    IsSetPointModeVisible = false;
                    Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }
                // Only the first UUT object drives the profile, and any other UUT type ends the
                // method here with nothing else changed.
                PrecisionPressureGaugeInfo precisionGauge = TestConfiguration.UUTObjects[0] as PrecisionPressureGaugeInfo;
                if (precisionGauge == null)
                {
                    return;
                }
                // Leaves the method when Profile is not a PressureCalibrationProfile, so the
                // rounding at the end is skipped too.
                PressureCalibrationProfile currentProfile = Profile as PressureCalibrationProfile;
                if (currentProfile == null)
                {
                    return;
                }
                // When calibration records exist, the working profile becomes the one stored in
                // TestConfiguration and no INI values are applied. Only the rounding at the end of
                // the method touches it.
                if (TestConfiguration.CalibrationRecords != null)
                {
                    currentProfile = TestConfiguration.Profile as PressureCalibrationProfile;
                }
                else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null && !currentProfile.Range.IsEmpty() && !currentProfile.Range.IsEmpty())
                {
                    // Second branch: the UUT carries CalProfileData and the current range is not
                    // empty. It applies the same INI settings as the last branch, with two
                    // differences: it does not read the Tapping key, and it does not replace the
                    // profile's range with the gauge's range.
                    string calProfileData = string.Empty;
                    // Every read reopens the same INI file under the calibration config path. For
                    // flags, only the exact text "1" means true, and any other non-empty text such
                    // as "0" or "true" gives false. A missing or empty value leaves the profile's
                    // current setting unchanged.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsOverPressure = (calProfileData == "1" ? true : false);
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure2");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsOverPressure2 = (calProfileData == "1" ? true : false);
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsSwitchMeasureMode");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsSwitchMeasureMode = (calProfileData == "1" ? true : false);
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.EnableExercise = (calProfileData == "1" ? true : false);
                    // ExerciseCount must parse as an integer. A value such as "3.5" fails
                    // int.TryParse and the existing count is kept.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        int exerciseCount;
                        if (int.TryParse(calProfileData, out exerciseCount))
                            currentProfile.ExerciseCount = exerciseCount;
                    }
                    // The NaN start value is never stored, because the property is set only when
                    // DataConverter.ICStringToDouble reports success. An unconvertible string
                    // keeps the previous duration.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        Double overPressureDuration = Double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out overPressureDuration))
                            currentProfile.OverDuration = overPressureDuration;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration2");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        Double overPressureDuration2 = Double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out overPressureDuration2))
                            currentProfile.OverDuration2 = overPressureDuration2;
                    }
                    // The same convert-or-keep rule applies to both over-pressure percentages.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double overPressurePercentage = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out overPressurePercentage))
                            currentProfile.OverPercent = overPressurePercentage;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent2");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double overPressurePercentage2 = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out overPressurePercentage2))
                            currentProfile.OverPercent2 = overPressurePercentage2;
                    }
                  
                    // A reverse calibration device in the test solution overrides both INI method
                    // keys. When isContainReverseCalibrationDevice is true, the first condition
                    // fails, the ReverseCalibrationMethod branch also fails, and the method always
                    // ends as DUTTargetingWithFix.
                    bool isContainReverseCalibrationDevice = TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "CalibrationMethod");
                    int calibrationMethodTemp = 0;
                    // Without a reverse device, an integer CalibrationMethod value such as "2"
                    // goes through PressureCalibrationMethod.Parse. A non-integer or missing value
                    // falls through to the ReverseCalibrationMethod key.
                    if (isContainReverseCalibrationDevice == false && !String.IsNullOrEmpty(calProfileData) && int.TryParse(calProfileData, out calibrationMethodTemp))
                    {
                        currentProfile.CalibrationMethod = PressureCalibrationMethod.Parse(calibrationMethodTemp);
                    }
                    else
                    {
                        calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ReverseCalibrationMethod");
                        if (!String.IsNullOrEmpty(calProfileData) && isContainReverseCalibrationDevice == false)
                        {
                            // ReverseCalibrationMethod "1" selects DUTTargetingWithFix, and any
                            // other non-empty text selects StandardTargeting.
                            currentProfile.CalibrationMethod = calProfileData == "1" ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                        }
                        else
                        {
                            // Reached when a reverse device is present, or when both keys are
                            // missing. The example traces: reverse device present gives
                            // DUTTargetingWithFix, and no device with no keys gives
                            // StandardTargeting.
                            currentProfile.CalibrationMethod = isContainReverseCalibrationDevice ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                        }
                    }
                    
                    // Sets the profile's own descending-equals-ascending value. The view model's
                    // IsShowDefaultDescEqualAsc flag is not touched.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsDefaultDescEqualAsc = (calProfileData == "1" ? true : false);

                    // Uses the CanPressureControllerGetStable value captured at construction.
                    if (this.CanPressureControllerGetStable)
                    {
                        calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable");
                        if (!String.IsNullOrEmpty(calProfileData))
                        {
                            currentProfile.IsReferenceJudgeStable = calProfileData == "1" ? true : false;
                        }
                        else
                        {
                            // With a capable controller, a missing key means false, not the
                            // existing profile value.
                            currentProfile.IsReferenceJudgeStable =  false;
                        }
                    }
                    else
                    {
                        // When the controller cannot judge stability, reference judgement is
                        // forced to true whatever the INI file says.
                        currentProfile.IsReferenceJudgeStable = true;
                    }

                    // Unlike the flags above, the stability values get fixed defaults when their
                    // key is missing or empty. A non-empty value that fails to convert still keeps
                    // the profile's existing value instead of taking the default.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "StabilityParameter");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double stabilityParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out stabilityParameter))
                            currentProfile.StabilityParameter = stabilityParameter;
                    }
                    else
                    {
                        currentProfile.StabilityParameter = 0.05;
                    }

                    // Defaults to 1 when the key is missing or empty.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double allowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out allowDeviationParameter))
                            currentProfile.AllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                    {
                        currentProfile.AllowDeviationParameter = 1;
                    }

                    // A missing key turns the negative allowance off outright; otherwise "1"
                    // switches it on.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsEnableNegativeAllowDeviationParameter = (calProfileData == "1" ? true : false);
                    else currentProfile.IsEnableNegativeAllowDeviationParameter = false;

                    // The negative allowance value has its own 0.05 default, which is used when
                    // the key is absent even while the allowance itself is disabled.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double negativeAllowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out negativeAllowDeviationParameter))
                            currentProfile.NegativeAllowDeviationParameter = negativeAllowDeviationParameter;
                    }
                    else
                    {
                        currentProfile.NegativeAllowDeviationParameter = 0.05;
                    }

                    // Integer-only. For example, "9" sets 9, "9.0" is ignored and keeps the
                    // current value, and a missing key sets 9.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "LimitDataSize");
                    if (!String.IsNullOrEmpty(calProfileData)) 
                    {
                        int LimitDataSize;
                        if (int.TryParse(calProfileData, out LimitDataSize))
                            currentProfile.LimitDataSize = LimitDataSize;
                    }
                    else
                    {
                        currentProfile.LimitDataSize = 9;
                    }

                    // Integer-only, defaulting to 3 when the key is absent or empty.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        int LimitCollectionTime;
                        if (int.TryParse(calProfileData, out LimitCollectionTime))
                            currentProfile.LimitCollectionTime = LimitCollectionTime;
                    }
                    else
                    {
                        currentProfile.LimitCollectionTime = 3;
                    }

                    // None of the altitude-correction keys has a default, so missing keys keep
                    // whatever the profile already holds. These are the same six values that
                    // NewAltitudeDifferenceCorrection later edits.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "IsEnableAltitudeCorrection");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsEnableAltitudeCorrection = (calProfileData == "1" ? true : false);

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "IsGasMediume");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsGasMediume = (calProfileData == "1" ? true : false);

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "DeltaH");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double deltaH = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out deltaH))
                            currentProfile.DeltaH = deltaH;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "GravityAcceleration");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double gravityAcceleration = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out gravityAcceleration))
                            currentProfile.GravityAcceleration = gravityAcceleration;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "MediumDensity");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double mediumDensity = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out mediumDensity))
                            currentProfile.MediumDensity = mediumDensity;
                    }
                    // RelativeMolecularMass accepts integers only, so a decimal value in the file
                    // is ignored.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "RelativeMolecularMass");
                    if (!String.IsNullOrEmpty(calProfileData)) 
                    {
                        int relativeMolecularMass;                        
                        if (int.TryParse(calProfileData, out relativeMolecularMass))
                            currentProfile.RelativeMolecularMass = relativeMolecularMass;
                    }

                    // Business type precedence runs INI Type, then Configuration.BusinessTypeID,
                    // then Verification. A Type of "0", or a non-integer, counts as absent, so
                    // with Type=0 and BusinessTypeID 3 the result is BusinessType.Parse(3).
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "BusinessType", "Type");
                    int businessType = 0;
                    if (!String.IsNullOrEmpty(calProfileData) && int.TryParse(calProfileData, out businessType) && businessType != 0)
                        BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Parse(businessType);
                    else if (TestConfiguration.Configuration != null
                        && TestConfiguration.Configuration.BusinessTypeID.HasValue
                        )
                        BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification;
                    
                    // Environment alarm limits, each given a fixed default when its key is missing
                    // or empty. For example, with no Temperature keys the band is 19 to 21. A
                    // value that is present but cannot be converted leaves the old limit in place.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsEnableEnvironmentInfoOverRangeAlarm = (calProfileData == "1" ? true : false);

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double atmAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out atmAlarmLower))
                            currentProfile.AtmosphereAlarmLower = atmAlarmLower;
                    }
                    else
                    {
                        currentProfile.AtmosphereAlarmLower = 50;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double atmAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out atmAlarmUpper))
                            currentProfile.AtmosphereAlarmUpper = atmAlarmUpper;
                    }
                    else
                    {
                        currentProfile.AtmosphereAlarmUpper = 110;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double humidityAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out humidityAlarmLower))
                            currentProfile.HumidityAlarmLower = humidityAlarmLower;
                    }
                    else
                    {
                        currentProfile.HumidityAlarmLower = 0;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double humidityAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out humidityAlarmUpper))
                            currentProfile.HumidityAlarmUpper = humidityAlarmUpper;
                    }
                    else
                    {
                        currentProfile.HumidityAlarmUpper = 85;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double temperatureAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out temperatureAlarmLower))
                            currentProfile.TemperatureAlarmLower = temperatureAlarmLower;
                    }
                    else
                    {
                        currentProfile.TemperatureAlarmLower = 19;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double temperatureAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out temperatureAlarmUpper))
                            currentProfile.TemperatureAlarmUpper = temperatureAlarmUpper;
                    }
                    else
                    {
                        currentProfile.TemperatureAlarmUpper = 21;
                    }
                    // When BusinessTypeList is null, the ?. expression yields null rather than
                    // false, so the chosen type is kept. When the list does not contain the chosen
                    // type, the first entry replaces it, or the type's default value if the list
                    // is empty.
                    if (BusinessTypeList?.Contains(BusinessType) == false)
                    {
                        BusinessType = BusinessTypeList.FirstOrDefault();
                    }
                }
                else
                {
                    // Third branch: no calibration records, and either no CalProfileData or an
                    // empty range, which is the case for a profile built by the constructor. It
                    // reads the same keys as the second branch plus Tapping, and it also takes the
                    // range from the gauge.
                    string calProfileData = string.Empty;
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsOverPressure = (calProfileData == "1" ? true : false);
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure2");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsOverPressure2 = (calProfileData == "1" ? true : false);
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsSwitchMeasureMode");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsSwitchMeasureMode = (calProfileData == "1" ? true : false);
                    // Only this branch reads Tapping. A present key overrides the JJG-based
                    // tapping default that the constructor set.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "Tapping");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsTapping = (calProfileData == "1" ? true : false);
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.EnableExercise = (calProfileData == "1" ? true : false);
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        int  exerciseCount;
                        if (int.TryParse(calProfileData, out exerciseCount))
                            currentProfile.ExerciseCount = exerciseCount;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        Double overPressureDuration = Double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out overPressureDuration))
                            currentProfile.OverDuration = overPressureDuration;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration2");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        Double overPressureDuration2 = Double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out overPressureDuration2))
                            currentProfile.OverDuration2 = overPressureDuration2;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double overPressurePercentage = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out overPressurePercentage))
                            currentProfile.OverPercent = overPressurePercentage;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent2");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double overPressurePercentage2 = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out overPressurePercentage2))
                            currentProfile.OverPercent2 = overPressurePercentage2;
                    }
                    // The calibration method is chosen exactly as in the second branch, with a
                    // reverse device in the test solution forcing DUTTargetingWithFix.
                    bool isContainReverseCalibrationDevice = TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "CalibrationMethod");
                    
                    int calibrationMethodTemp = 0;
                    if (isContainReverseCalibrationDevice == false && !String.IsNullOrEmpty(calProfileData) && int.TryParse(calProfileData, out calibrationMethodTemp))
                    {
                        currentProfile.CalibrationMethod = PressureCalibrationMethod.Parse(calibrationMethodTemp);
                    }
                    else
                    {
                        calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ReverseCalibrationMethod");
                        if (!String.IsNullOrEmpty(calProfileData) && isContainReverseCalibrationDevice == false)
                        {
                            currentProfile.CalibrationMethod = calProfileData == "1" ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                        }
                        else
                        {
                            currentProfile.CalibrationMethod = isContainReverseCalibrationDevice ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                        }
                    }
                    
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsDefaultDescEqualAsc = (calProfileData == "1" ? true : false);

                    // As in the second branch, the INI decides reference judgement only when the
                    // controller can judge stability; otherwise it is forced to true.
                    if (this.CanPressureControllerGetStable)
                    {
                        calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable");
                        if (!String.IsNullOrEmpty(calProfileData))
                        {
                            currentProfile.IsReferenceJudgeStable = calProfileData == "1" ? true : false;
                        }
                        else
                        {
                            currentProfile.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        currentProfile.IsReferenceJudgeStable = true;
                    }
                    // The stability settings use the same defaults and the same convert-or-keep
                    // rule as the second branch.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "StabilityParameter");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double stabilityParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out stabilityParameter))
                            currentProfile.StabilityParameter = stabilityParameter;
                    }
                    else
                    {
                        currentProfile.StabilityParameter = 0.05;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double allowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out allowDeviationParameter))
                            currentProfile.AllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                    {
                        currentProfile.AllowDeviationParameter = 1;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsEnableNegativeAllowDeviationParameter = (calProfileData == "1" ? true : false);
                    else currentProfile.IsEnableNegativeAllowDeviationParameter = false;

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double negativeAllowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out negativeAllowDeviationParameter))
                            currentProfile.NegativeAllowDeviationParameter = negativeAllowDeviationParameter;
                    }
                    else
                    {
                        currentProfile.NegativeAllowDeviationParameter = 0.05;
                    }

                    // LimitDataSize defaults to 9 when the key is missing, and a non-integer value
                    // leaves the current size unchanged.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "LimitDataSize");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        int LimitDataSize;
                        if (int.TryParse(calProfileData, out LimitDataSize))
                        currentProfile.LimitDataSize = LimitDataSize;
                    }
                    else
                    {
                        currentProfile.LimitDataSize = 9;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        int LimitCollectionTime;
                        if (int.TryParse(calProfileData, out LimitCollectionTime))
                            currentProfile.LimitCollectionTime = LimitCollectionTime;
                    }
                    else
                    {
                        currentProfile.LimitCollectionTime = 3;
                    }

                    // Altitude-correction keys without defaults; missing keys leave the profile's
                    // values as they are.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "IsEnableAltitudeCorrection");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsEnableAltitudeCorrection = (calProfileData == "1" ? true : false);

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "IsGasMediume");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsGasMediume = (calProfileData == "1" ? true : false);

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "DeltaH");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double deltaH = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out deltaH))
                            currentProfile.DeltaH = deltaH;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "GravityAcceleration");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double gravityAcceleration = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out gravityAcceleration))
                            currentProfile.GravityAcceleration = gravityAcceleration;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "MediumDensity");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double mediumDensity = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out mediumDensity))
                            currentProfile.MediumDensity = mediumDensity;
                    }
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "AltitudeCorrection", "RelativeMolecularMass");
                    if (!String.IsNullOrEmpty(calProfileData)) 
                    {
                        int relativeMolecularMass;
                        if (int.TryParse(calProfileData, out relativeMolecularMass))
                        currentProfile.RelativeMolecularMass = relativeMolecularMass;
                    }
                    
                    // Business type uses the same precedence as the second branch: INI Type, then
                    // Configuration.BusinessTypeID, then Verification.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "BusinessType", "Type");
                    int businessType = 0;
                    if (!String.IsNullOrEmpty(calProfileData) && int.TryParse(calProfileData, out businessType) && businessType != 0)
                        BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Parse(businessType);
                    else if (TestConfiguration.Configuration != null
                        && TestConfiguration.Configuration.BusinessTypeID.HasValue
                        )
                        BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification;

                    // Here the business type list check runs before the range update, whereas the
                    // second branch checks it after the alarm limits. Either way it ends up on a
                    // type the list accepts, unless the list is null.
                    if (BusinessTypeList?.Contains(BusinessType) == false)
                    {
                        BusinessType = BusinessTypeList.FirstOrDefault();
                    }

                    // Copies the gauge's range whenever the profile has none or PressureRange's !=
                    // operator reports a difference. From then on SetPointTitle shows the gauge's
                    // unit, and the range is no longer empty for later runs of this method.
                    if (currentProfile.Range == null || currentProfile.Range != precisionGauge.Range)
                    {
                        currentProfile.Range = precisionGauge.Range;
                    }
                    
                    // Environment alarm limits with the same defaults as the second branch:
                    // atmosphere 50 to 110, humidity 0 to 85, temperature 19 to 21.
                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!String.IsNullOrEmpty(calProfileData)) currentProfile.IsEnableEnvironmentInfoOverRangeAlarm = (calProfileData == "1" ? true : false);

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double atmAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out atmAlarmLower))
                            currentProfile.AtmosphereAlarmLower = atmAlarmLower;
                    }
                    else
                    {
                        currentProfile.AtmosphereAlarmLower = 50;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double atmAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out atmAlarmUpper))
                            currentProfile.AtmosphereAlarmUpper = atmAlarmUpper;
                    }
                    else
                    {
                        currentProfile.AtmosphereAlarmUpper = 110;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double humidityAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out humidityAlarmLower))
                            currentProfile.HumidityAlarmLower = humidityAlarmLower;
                    }
                    else
                    {
                        currentProfile.HumidityAlarmLower = 0;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double humidityAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out humidityAlarmUpper))
                            currentProfile.HumidityAlarmUpper = humidityAlarmUpper;
                    }
                    else
                    {
                        currentProfile.HumidityAlarmUpper = 85;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double temperatureAlarmLower = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out temperatureAlarmLower))
                            currentProfile.TemperatureAlarmLower = temperatureAlarmLower;
                    }
                    else
                    {
                        currentProfile.TemperatureAlarmLower = 19;
                    }

                    calProfileData = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PrecisePressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!String.IsNullOrEmpty(calProfileData))
                    {
                        double temperatureAlarmUpper = double.NaN;
                        if (DataConverter.ICStringToDouble(calProfileData, out temperatureAlarmUpper))
                            currentProfile.TemperatureAlarmUpper = temperatureAlarmUpper;
                    }
                    else
                    {
                        currentProfile.TemperatureAlarmUpper = 21;
                    }
                }
                // Runs after whichever branch was taken. It calls RoundSetPoint on Profile with
                // the points of currentProfile, which in the calibration-records branch belong to
                // TestConfiguration.Profile.
                Profile.RoundSetPoint(currentProfile.Points);
            }
        }

        /// <summary>
        /// For a compound range with symmetric division, it copies an edited set point to its
        /// mirror position in the point list. Other ranges go to the base handler, while compound
        /// ranges with another division method are left alone.
        /// </summary>
        internal override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            PressureCalibrationProfile currentProfile = Profile as PressureCalibrationProfile;
            // Profile must be a PressureCalibrationProfile with a non-null Range here, because
            // this line is outside the try block.
            if (currentProfile.Range.RangeType == PressureRangeType.Compound)
            {
                if (currentProfile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    // Anything thrown inside this block is caught and discarded, including a null
                    // point, a RemovedItems entry that is not a CalibrationPointInfo, or an index
                    // out of range. In those cases the edit is simply not mirrored.
                    try
                    {
                        // With nothing removed from the selection there is no edited point to
                        // read, so the method returns.
                        if (e.RemovedItems.Count < 1)
                            return;
                        // The removed item carries the sequence number and set point being
                        // mirrored.
                        CalibrationPointInfo info = e.RemovedItems[0] as CalibrationPointInfo;
                        // The mirror index is 2 × (SetPointNumber + NegativeSetPointNumber − 1) −
                        // SequenceNumber. With 6 positive and 2 negative points, the last index is
                        // 14, and a point with SequenceNumber 3 is copied to index 11. The same
                        // pairing also maps 11 back to 3.
                        int index = currentProfile.SetPointNumber + currentProfile.NegativeSetPointNumber - 1 + currentProfile.SetPointNumber + currentProfile.NegativeSetPointNumber - 1 - info.SequenceNumber;
                        // Only SetPoint is copied to the mirror; the mirrored point's other fields
                        // are left as they were.
                        currentProfile.Points[index].SetPoint = info.SetPoint;
                    }
                    catch { }
                }
            }
            else
                base.OnSetPointChanged(e);
        }

        /// <summary>
        /// Edits the six altitude-correction values in a modal dialog and applies them only when
        /// the dialog returns true.
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The dialog works on a clone, so cancelling leaves the live Profile unchanged.
            PressureCalibrationProfile tempProfile = this.Profile.Clone() as PressureCalibrationProfile;
            // The dialog model is seeded from the clone's current values, the same six that
            // InitializeCurrentViewModelData may load from the AltitudeCorrection section of the
            // INI file.
            AltitudeDifferenceCorrectionViewModel model = new AltitudeDifferenceCorrectionViewModel(tempProfile.IsEnableAltitudeCorrection, tempProfile.DeltaH, tempProfile.GravityAcceleration, tempProfile.MediumDensity, tempProfile.RelativeMolecularMass, tempProfile.IsGasMediume, true);

            // ShowDialog returns a nullable result, and null or false both mean nothing is
            // applied.
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", model);

            if (result.HasValue && result.Value)
            {
                tempProfile.IsEnableAltitudeCorrection = model.IsEnableAltitudeCorrection;
                tempProfile.DeltaH = model.DeltaH;
                tempProfile.GravityAcceleration = model.GravityAcceleration;
                tempProfile.RelativeMolecularMass = model.RelativeMolecularMass;
                tempProfile.IsGasMediume = model.IsGasMediume;
                tempProfile.MediumDensity = model.MediumDensity;
                // The whole Profile is replaced by the edited clone instead of having its fields
                // changed in place.
                this.Profile = tempProfile;
            }
        }

        /// <summary>
        /// Edits the stability criteria through a dialog and copies six values back when the user
        /// confirms.
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // Unlike the altitude dialog, this passes the live profile rather than a clone.
            // Profile must be a PressureCalibrationProfile for the casts below to be non-null.
            StableConditionConfigViewModel stableConditionConfigViewModel = new StableConditionConfigViewModel(Profile as PressureCalibrationProfile);
            bool? result = _uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", stableConditionConfigViewModel);
            // Only a true result copies the values back. IsReferenceJudgeStable is not among the
            // six copied, so it keeps the value set by InitializeCurrentViewModelData or
            // elsewhere.
            if (result.HasValue && result.Value)
            {
                (Profile as PressureCalibrationProfile).StabilityParameter = stableConditionConfigViewModel.StabilityParameter;
                (Profile as PressureCalibrationProfile).AllowDeviationParameter = stableConditionConfigViewModel.AllowDeviationParameter;
                (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = stableConditionConfigViewModel.IsEnableNegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = stableConditionConfigViewModel.NegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).LimitDataSize = stableConditionConfigViewModel.LimitDataSize;
                (Profile as PressureCalibrationProfile).LimitCollectionTime = stableConditionConfigViewModel.LimitCollectionTime;
            }
        }
    }
}
