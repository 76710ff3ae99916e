/*
 * Configures a pressure-regulator calibration profile, which holds two sets of data: a
 * high-pressure gauge (Range, Points, SetPointNumber, Cycles) and a low-pressure gauge (Range2,
 * Points2, SetPointNumber2, Cycles2). The constructor builds a default profile when the base class
 * supplies none. InitializeCurrentViewModelData then fills it from the UUT info and from
 * PressureRegulatorCalibrationConfig.ini, and divides both gauges' set points. UI commands
 * regenerate the low-gauge points. CheckPointValue, CanSave, UpdateProfilePoints and
 * SavePointProfile validate the points and sync them with a
 * PressureRegulatorCalibrationPointProfileViewModel before saving. Every method works on the
 * shared Profile property from the base class and assumes it is a
 * PressureRegulatorCalibrationProfile.
 */
using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// View model for the regulator profile page. It extends the base profile view model with the
    /// low-pressure gauge: its set-point commands, its negative/compound range flag, its point
    /// division and its history point profiles, which sit beside the high-gauge handling the base
    /// class provides.
    /// </summary>
    public class PressureRegulatorProfileViewModel: ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Low-gauge counterpart of the base IsNegRangeAndPosRangeExist.
        /// InitializeCurrentViewModelData sets it true when Range2 is Negative or Compound. The
        /// set-point handlers further down set it true only for Compound.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExistLow;
        /// <summary>
        /// Written only by the SetPointTitle setter; the SetPointTitle getter builds its text from
        /// the range instead of reading this field.
        /// </summary>
        private string _SetPointTitle;
        /// <summary>
        /// Set in InitializeCurrentViewModelData to the inverse of the profile's
        /// IsIgnoreLowPressureGauge, so low-gauge test items show only when the low gauge is
        /// calibrated.
        /// </summary>
        private bool _IsShowLowPressureGuageTestItem;
        /// <summary>
        /// Bound to the low-gauge set-point count input; it runs OnSetPointNumberChangedLow, which
        /// rebuilds Points2 from scratch.
        /// </summary>
        public IDelegateCommand SetPointNumberChangedLowCommand { get; private set; }
        /// <summary>
        /// Receives the SelectionChangedEventArgs of the low-gauge point list so
        /// OnSetPointChangedLow can mirror an edited point under symmetric division.
        /// </summary>
        public IDelegateCommand SelectionChangedLowCommand { get; private set; }

        /// <summary>
        /// Bound to the low-gauge set-point mode selector; it runs OnSetPointModeChangedLow, which
        /// redivides Points2.
        /// </summary>
        public IDelegateCommand SetPointModeSelectionChangedLowCommand { get; private set; }

        /// <summary>
        /// Bindable flag that shows the negative set-point inputs for the low gauge; it raises
        /// change notification through SetPropertyValue.
        /// </summary>
        public bool IsNegRangeAndPosRangeExistLow
        {
            get { return _IsNegRangeAndPosRangeExistLow; }
            set
            {
                SetPropertyValue(ref _IsNegRangeAndPosRangeExistLow, value, () => IsNegRangeAndPosRangeExistLow);
            }
        }

        /// <summary>
        /// Column title for the set-point list: the localized set-point label followed by the
        /// high-gauge Range unit name in brackets. For a range whose unit name is kPa it reads as
        /// the label plus " (kPa)". Profile must be a PressureRegulatorCalibrationProfile with a
        /// Range that has a Unit, or the cast and member access throw.
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                string unitName = (Profile as PressureRegulatorCalibrationProfile).Range.Unit.Name;
                return String.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unitName);
            }

            // Stores the value and raises change notification; reads still go through the computed
            // getter above, so the title always follows Range.Unit.
            set
            {
                SetPropertyValue(ref _SetPointTitle, value, () => SetPointTitle);
            }
        }

        /// <summary>
        /// Bindable visibility flag for the low-pressure gauge test items;
        /// InitializeCurrentViewModelData drives it.
        /// </summary>
        public bool IsShowLowPressureGuageTestItem
        {
            get { return _IsShowLowPressureGuageTestItem; }
            set
            {
                SetPropertyValue(ref _IsShowLowPressureGuageTestItem, value, () => IsShowLowPressureGuageTestItem);
            }
        }
        /// <summary>
        /// Taken from the global setting once, when the object is created, because field
        /// initializers run before the constructor body. Later changes to the global value do not
        /// reach this view model unless the property is set.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;
        public bool IsAutomatic
        {
            get { return _IsAutomatic; }
            set
            {
                SetPropertyValue(ref _IsAutomatic, value, () => IsAutomatic);
            }
        }
        /// <summary>
        /// Snapshot of the global capability flag. InitializeCurrentViewModelData reads it to
        /// decide whether IsReferenceJudgeStable comes from the INI file (capable) or is forced
        /// true (not capable).
        /// </summary>
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;
        public bool CanPressureControllerGetStable
        {
            get { return _CanPressureControllerGetStable; }
            set
            {
                SetPropertyValue(ref _CanPressureControllerGetStable, value, () => CanPressureControllerGetStable);
            }
        }

        /// <summary>
        /// Creates the three low-gauge commands. If the base class has no Profile, it builds a
        /// complete default PressureRegulatorCalibrationProfile. In every case it then forces both
        /// IsCalibrateHighPressureGuage and IsCalibrateLowPressureGuage true, and these two flags
        /// gate the range checks in CheckPointValue.
        /// </summary>
        public PressureRegulatorProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            // Commands are created before any profile work so bindings always find non-null
            // command instances, even if profile setup later fails.
            SetPointNumberChangedLowCommand = new DelegateCommand(this.OnSetPointNumberChangedLow);
            SelectionChangedLowCommand = new DelegateCommand<SelectionChangedEventArgs>(this.OnSetPointChangedLow);
            SetPointModeSelectionChangedLowCommand = new DelegateCommand(this.OnSetPointModeChangedLow);

            // A null Profile means no saved profile came with the test configuration, so defaults
            // are built here. A profile that already exists is left untouched apart from the two
            // calibrate flags set at the end.
            if (Profile == null)
            {
                var profile = new PressureRegulatorCalibrationProfile();
                // Both ranges start as PressureRange.Empty rather than null. The second branch of
                // InitializeCurrentViewModelData checks !profile.Range.IsEmpty(), and the third
                // branch copies the UUT ranges over these whenever they differ.
                profile.Range = PressureRange.Empty;
                profile.Range2 = PressureRange.Empty;


                // Tapping defaults on only under the JJG standard. A null test configuration or
                // Configuration keeps the profile's own default.
                if (testConfiguration != null && testConfiguration.Configuration != null)
                {
                    if (testConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                    {
                        profile.IsTapping = true;
                    }
                }

                // Symmetric division for both gauges. Both positive set-point counts come from the
                // same global pressure-regulator setting, the negative counts are fixed at 2 and
                // each gauge runs one cycle; the INI file may replace these later.
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.PressureRegulator.SetPointNumber;
                profile.SetPointNumber2 = GlobalParam.Instance.PressureRegulator.SetPointNumber;
                profile.NegativeSetPointNumber = 2;
                profile.NegativeSetPointNumber2 = 2;
                profile.Cycles = 1;
                profile.Cycles2 = 1;
                // The new profile is passed to GlobalDAO.GetEnvironmentInfo before it is published
                // through Profile, so whatever that call fills in is already present when the
                // profile becomes visible.
                GlobalDAO.GetEnvironmentInfo(profile);
                // The calibration date is the construction time. The verifier is the logged-in
                // user's full name, so GlobalParam.Instance.LoginUser must be set before this view
                // model is created.
                profile.CalibrationDate = DateTime.Now;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                // Constant special calibrator use and automatic pressure-module switching are both
                // enabled, and both are also marked as allowed. The INI keys read in
                // InitializeCurrentViewModelData can turn the two "Is" flags off again.
                profile.IsUseConstSpecialCalibrator = true;
                profile.IsAutoSwitchPressureModule = true;
                profile.CanUseConstSpecialCalibrator = true;
                profile.CanAutoSwitchPressureModule = true;
                // Assigned only after every field is filled, so anything reacting to the Profile
                // setter sees a complete profile.
                Profile = profile;
            }

            ((Profile as PressureRegulatorCalibrationProfile)).IsCalibrateHighPressureGuage = true;
            ((Profile as PressureRegulatorCalibrationProfile)).IsCalibrateLowPressureGuage = true;
        }

        /// <summary>
        /// Fills the profile from the first UUT and the INI file. It does nothing unless at least
        /// one UUT object exists. With calibration records it adopts TestConfiguration.Profile as
        /// is. With stored profile data for the UUT and a non-empty range it refreshes only
        /// process, stability, alarm and business-type settings. Otherwise it reads every default,
        /// including set-point counts, and redivides both gauges. The rounding at the end runs
        /// whenever the method does not return early.
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                // JJG hides the set-point mode choice and fixes division to Symmetric. This runs
                // before the cast check, so it applies even to a profile of another type.
                if(TestConfiguration.Configuration.StandardType==IndustryStandardType.JJG)
                {
                    IsSetPointModeVisible = false;
                    Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }
                var profile = Profile as PressureRegulatorCalibrationProfile;
                // Returning here, or on a missing regulator UUT just below, also skips the
                // RoundSetPoint calls at the end of the method.
                if (profile == null)
                {
                    return;
                }
                // Only the first UUT object is used; additional UUTs do not affect the profile.
                var uutInfo = TestConfiguration.UUTObjects[0] as PressureRegulatorInfo;
                if (uutInfo == null)
                {
                    return;
                }
                // With calibration records, the local variable switches to the test
                // configuration's own profile and no INI values are read. Only the
                // ignore-low-gauge flag and the range flags after the if/else are applied to it,
                // so TestConfiguration.Profile must also be a PressureRegulatorCalibrationProfile.
                if (TestConfiguration.CalibrationRecords != null)
                {
                    profile = TestConfiguration.Profile as PressureRegulatorCalibrationProfile;
                }
                else if (TestConfiguration.UUTObjects!=null
                    &&TestConfiguration.UUTObjects.Count > 0
                    &&TestConfiguration.UUTObjects[0].UUT.CalProfileData!=null
                    && !profile.Range.IsEmpty())
                {
                    #region 检定规程,默认参数
                    // This branch is for a UUT that already has stored profile data and a known
                    // high range. Set-point counts, cycles, division method, tapping, ranges and
                    // points are kept as stored; only the settings below are refreshed from the
                    // INI file.
                    string paramString = string.Empty;
                    // Every key follows the same pattern: an empty result leaves the current value
                    // in place, "1" gives true and any other non-empty text gives false. For
                    // example "0" or "true" both give false.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsOverPressure = paramString == "1" ? true : false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.EnableExercise = paramString == "1" ? true : false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "CalibritionProcessParam", "ExerciseCount");
                    // ExerciseCount changes only if the text parses as an int; text such as "3.5"
                    // leaves the previous count.
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        int value;
                        if (int.TryParse(paramString, out value))
                            profile.ExerciseCount = value;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                                            "CalibritionProcessParam", "OverDuration");
                    // Doubles go through DataConverter.ICStringToDouble. When it reports failure
                    // the previous OverDuration stays, and the NaN start value is never written.
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.OverDuration = value;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                                       "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.OverPercent = value;
                    }
                    // A reverse-calibration device in the test solution forces
                    // IsConverselyCalibration true and the INI key is ignored. Without such a
                    // device the INI decides, and a missing key gives false. Traces: device
                    // present with INI "0" gives true; no device with INI "1" gives true; no
                    // device with no key gives false.
                    bool isContainRightTransferDevice = TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "CalibritionProcessParam", "ReverseCalibrationMethod");
                    if (!string.IsNullOrEmpty(paramString) && !isContainRightTransferDevice)
                        profile.IsConverselyCalibration = paramString == "1" ? true : false;
                    else
                        profile.IsConverselyCalibration = isContainRightTransferDevice;
                    // These three flags keep their constructor or stored values when their keys
                    // are absent.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "CalibritionProcessParam", "IsUseConstSpecialCalibrator");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsUseConstSpecialCalibrator = paramString == "1" ? true : false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "CalibritionProcessParam", "IsAutoSwitchPressureModule");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsAutoSwitchPressureModule = paramString == "1" ? true : false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsDefaultDescEqualAsc = paramString == "1" ? true : false;

                    // When the pressure controller can report stability, the INI chooses whether
                    // the reference standard judges stability, and a missing key means it does
                    // not. When the controller cannot, the reference must judge, so the flag is
                    // forced true.
                    if (CanPressureControllerGetStable)
                    {
                        paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(paramString))
                        {
                            profile.IsReferenceJudgeStable = paramString == "1" ? true : false;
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
                    // Stability values fall back to their built-in default only when the key is
                    // missing. A key that is present but unparseable leaves the profile's current
                    // value, which may differ from the default. StabilityParameter falls back to
                    // 0.5.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.StabilityParameter = value;
                    }
                    else
                    {
                        profile.StabilityParameter = 0.5;
                    }
                    // AllowDeviationParameter falls back to 1 when the key is absent.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.AllowDeviationParameter = value;
                    }
                    else
                    {
                        profile.AllowDeviationParameter = 1;
                    }
                    // The negative-side deviation limit is off unless the INI enables it with "1".
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsEnableNegativeAllowDeviationParameter = paramString == "1" ? true : false;
                    else
                        profile.IsEnableNegativeAllowDeviationParameter = false;
                    // NegativeAllowDeviationParameter falls back to 0.5 when absent; it is stored
                    // even when the flag above is off.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.NegativeAllowDeviationParameter = value;
                    }
                    else
                    {
                        profile.NegativeAllowDeviationParameter = 0.5;
                    }
                    // LimitDataSize is an integer sample count, 9 when absent; a non-integer value
                    // keeps the current count.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        int allowDeviationParameter = 0;
                        if (int.TryParse(paramString, out allowDeviationParameter))
                            profile.LimitDataSize = allowDeviationParameter;
                    }
                    else
                    {
                        profile.LimitDataSize = 9;
                    }
                    // LimitCollectionTime is an integer, 3 when absent.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        int allowDeviationParameter = 0;
                        if (int.TryParse(paramString, out allowDeviationParameter))
                            profile.LimitCollectionTime = allowDeviationParameter;
                    }
                    else
                    {
                        profile.LimitCollectionTime = 3;
                    }
                    // The environment alarm switch keeps its current value when the key is absent;
                    // the six limits below each have a built-in default instead.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsEnableEnvironmentInfoOverRangeAlarm = paramString == "1" ? true : false;
                    // The atmosphere limits default to 50 and 110, humidity to 0 and 85, and
                    // temperature to 19 and 21. Each pair is read independently, so a configured
                    // lower limit can sit with a default upper limit.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.AtmosphereAlarmLower = value;
                    }
                    else
                    {
                        profile.AtmosphereAlarmLower = 50;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.AtmosphereAlarmUpper = value;
                    }
                    else
                    {
                        profile.AtmosphereAlarmUpper = 110;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.HumidityAlarmLower = value;
                    }
                    else
                    {
                        profile.HumidityAlarmLower = 0;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.HumidityAlarmUpper = value;
                    }
                    else
                    {
                        profile.HumidityAlarmUpper = 85;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.TemperatureAlarmLower = value;
                    }
                    else
                    {
                        profile.TemperatureAlarmLower = 19;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.TemperatureAlarmUpper = value;
                    }
                    else
                    {
                        profile.TemperatureAlarmUpper = 21;
                    }
                    // Business type precedence: a non-zero integer in the INI wins; otherwise the
                    // configuration's BusinessTypeID if it has one; otherwise Calibration. An INI
                    // value of "0" or non-numeric text falls through to the configuration. This
                    // sets the view model's BusinessType, not a profile field.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "BusinessType", "Type");
                    int businessTypeValue = 0;
                    if (!string.IsNullOrEmpty(paramString) && int.TryParse(paramString, out businessTypeValue) && businessTypeValue != 0)
                        BusinessType = BusinessType.Parse(businessTypeValue);
                    else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID != null)
                        BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        BusinessType = BusinessType.Calibration;
                    #endregion
                }
                else
                {
                    #region 检定规程,默认参数
                    // This branch covers a new profile, or a UUT without stored profile data, or
                    // an empty high range. Set-point counts and cycles for both gauges come first.
                    // These use int.Parse, which throws FormatException on non-numeric text, and
                    // they run outside the try block further down, so such an exception leaves
                    // this method.
                    string paramString = string.Empty;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "SetPoint", "PositiveSetPointNumber");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.SetPointNumber = int.Parse(paramString);
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "SetPoint", "NegativeSetPointNumber");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.NegativeSetPointNumber = int.Parse(paramString);
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "SetPoint", "Cycle");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.Cycles = int.Parse(paramString);
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "SetPoint", "PositiveSetPointNumber2");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.SetPointNumber2 = int.Parse(paramString);
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "SetPoint", "NegativeSetPointNumber2");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.NegativeSetPointNumber2 = int.Parse(paramString);
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "SetPoint", "Cycle2");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.Cycles2 = int.Parse(paramString);
                    // Division method comes from the INI only outside JJG, because JJG has already
                    // been fixed to Symmetric above.
                    if (TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                    {
                        paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "SetPoint", "DivisionMethodID");
                        if (!string.IsNullOrEmpty(paramString))
                            profile.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(paramString));
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsOverPressure = paramString == "1" ? true : false;
                    // Tapping is read only in this branch, so an INI value here overrides the JJG
                    // default set in the constructor.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "CalibritionProcessParam", "Tapping");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsTapping = paramString == "1" ? true : false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.EnableExercise = paramString == "1" ? true : false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        int value;
                        if (int.TryParse(paramString, out value))
                            profile.ExerciseCount = value;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                                            "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.OverDuration = value;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                                       "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.OverPercent = value;
                    }
                    // The same reverse-calibration rule as in the branch above: a present device
                    // forces true, otherwise the INI decides and an absent key gives false.
                    bool isContainRightTransferDevice = TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "CalibritionProcessParam", "ReverseCalibrationMethod");
                    if (!string.IsNullOrEmpty(paramString) && !isContainRightTransferDevice)
                        profile.IsConverselyCalibration = paramString == "1" ? true : false;
                    else
                        profile.IsConverselyCalibration = isContainRightTransferDevice;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "CalibritionProcessParam", "IsUseConstSpecialCalibrator");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsUseConstSpecialCalibrator = paramString == "1" ? true : false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "CalibritionProcessParam", "IsAutoSwitchPressureModule");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsAutoSwitchPressureModule = paramString == "1" ? true : false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsDefaultDescEqualAsc = paramString == "1" ? true : false;
                    // Same stability rule as above: the INI decides only when the pressure
                    // controller can report stability; otherwise the reference judges.
                    if (CanPressureControllerGetStable)
                    {
                        paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(paramString))
                        {
                            profile.IsReferenceJudgeStable = paramString == "1" ? true : false;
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
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.StabilityParameter = value;
                    }
                    else
                    {
                        profile.StabilityParameter = 0.5;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.AllowDeviationParameter = value;
                    }
                    else
                    {
                        profile.AllowDeviationParameter = 1;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsEnableNegativeAllowDeviationParameter = paramString == "1" ? true : false;
                    else
                        profile.IsEnableNegativeAllowDeviationParameter = false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.NegativeAllowDeviationParameter = value;
                    }
                    else
                    {
                        profile.NegativeAllowDeviationParameter = 0.5;
                    }
                    // Integer limits again keep the current value on unparseable text and use 9
                    // and 3 when absent.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        int allowDeviationParameter = 0;
                        if (int.TryParse(paramString, out allowDeviationParameter))
                            profile.LimitDataSize = allowDeviationParameter;
                    }
                    else
                    {
                        profile.LimitDataSize = 9;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        int allowDeviationParameter = 0;
                        if (int.TryParse(paramString, out allowDeviationParameter))
                            profile.LimitCollectionTime = allowDeviationParameter;
                    }
                    else
                    {
                        profile.LimitCollectionTime = 3;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(paramString))
                        profile.IsEnableEnvironmentInfoOverRangeAlarm = paramString == "1" ? true : false;
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.AtmosphereAlarmLower = value;
                    }
                    else
                    {
                        profile.AtmosphereAlarmLower = 50;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.AtmosphereAlarmUpper = value;
                    }
                    else
                    {
                        profile.AtmosphereAlarmUpper = 110;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.HumidityAlarmLower = value;
                    }
                    else
                    {
                        profile.HumidityAlarmLower = 0;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.HumidityAlarmUpper = value;
                    }
                    else
                    {
                        profile.HumidityAlarmUpper = 85;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.TemperatureAlarmLower = value;
                    }
                    else
                    {
                        profile.TemperatureAlarmLower = 19;
                    }
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                        "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(paramString))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(paramString, out value))
                            profile.TemperatureAlarmUpper = value;
                    }
                    else
                    {
                        profile.TemperatureAlarmUpper = 21;
                    }
                    // Same business-type precedence as above: INI non-zero value, then
                    // configuration BusinessTypeID, then Calibration.
                    paramString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureRegulatorCalibrationConfig.ini",
                    "BusinessType", "Type");
                    int businessTypeValue = 0;
                    if (!string.IsNullOrEmpty(paramString) && int.TryParse(paramString, out businessTypeValue) && businessTypeValue != 0)
                        BusinessType = BusinessType.Parse(businessTypeValue);
                    else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID != null)
                        BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        BusinessType = BusinessType.Calibration;
                    #endregion
                    // The UUT's high range replaces the profile range when it is missing or
                    // differs, and the high points are divided anew for it. Profile and the local
                    // profile are the same object in this branch, so the points land on the
                    // profile being edited. An unchanged range keeps the existing points.
                    if (profile.Range == null || profile.Range != uutInfo.Range)
                    {
                        profile.Range = uutInfo.Range;
                        profile.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);
                    }
                    // The same refresh for the low-gauge range, using the low-gauge division so
                    // Points2 matches Range2.
                    if (profile.Range2 == null || profile.Range2 != uutInfo.Range2)
                    {
                        profile.Range2 = uutInfo.Range2;
                        profile.Points2 = (Profile as PressureRegulatorCalibrationProfile).AutoDivideLowPressureGaugeSetPoints(TestConfiguration.Configuration);
                    }

                    // The rated inlet and outlet pressures from the UUT become the upper limits
                    // that CheckPointValue applies to the high and low points.
                    profile.RatedInletPressure = uutInfo.GetRatedInletPressure();
                    profile.RatedOutletPressure = uutInfo.GetRatedOutletPressure();

                    // Point generation errors are reported through ExceptionHelper instead of
                    // propagating, so the flags below are still set. The low gauge is skipped only
                    // when the UUT's flag is exactly true; null counts as not ignored.
                    try
                    {
                        GetProfilePoints(profile);
                        if (uutInfo.IsIgnoreLowPressureGauge != true)
                        {
                            GetProfilePointsLow(profile);
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                }

                // Applied in every branch, including the calibration-records branch, so the
                // low-gauge visibility always follows the current UUT.
                profile.IsIgnoreLowPressureGauge = uutInfo.IgnoreLowPressureGauge();
                //显示低压表相关检定项
                IsShowLowPressureGuageTestItem = !profile.IsIgnoreLowPressureGauge;

                // Both a compound range and a negative range show the negative
                // set-point inputs.
                IsNegRangeAndPosRangeExist = profile.Range.RangeType == PressureRangeType.Negative 
                    || profile.Range.RangeType == PressureRangeType.Compound;
                // Negative and compound low ranges both show the negative inputs, as for the high
                // range just above.
                IsNegRangeAndPosRangeExistLow = profile.Range2.RangeType == PressureRangeType.Negative
                    || profile.Range2.RangeType == PressureRangeType.Compound;

            }
            // Both lists are rounded through Profile rather than the local variable; in the
            // calibration-records branch those may be different objects. This also runs when there
            // are no UUT objects, so Profile must then be a regulator profile for the Points2
            // cast.
            Profile.RoundSetPoint(Profile.Points);
            Profile.RoundSetPoint((Profile as PressureRegulatorCalibrationProfile).Points2);
        }

        /// <summary>
        /// Runs when the low-gauge set-point count changes. It updates the low negative-input flag
        /// from Range2 and rebuilds Points2 wholesale through AutoDivideLowPressureGaugeSetPoints,
        /// so any manual edits to low points are replaced. It does nothing when Profile is null or
        /// of another type.
        /// </summary>
        internal void OnSetPointNumberChangedLow()
        {
            if (Profile != null)
            {
                if (Profile is PressureRegulatorCalibrationProfile)
                {
                    PressureRegulatorCalibrationProfile prProfile = Profile as PressureRegulatorCalibrationProfile;
                    int posSetPointNumber = 0;
                    int negSetPointNumber = 0;
                    // Only a compound Range2 shows the negative inputs here; Positive hides them,
                    // and any other type, such as Negative, also hides them.
                    if (prProfile.Range2.RangeType == PressureRangeType.Compound)
                    {
                        IsNegRangeAndPosRangeExistLow = true;
                        posSetPointNumber = prProfile.SetPointNumber2;
                        negSetPointNumber = prProfile.NegativeSetPointNumber2;
                    }
                    else if (prProfile.Range2.RangeType == PressureRangeType.Positive)
                    {
                        IsNegRangeAndPosRangeExistLow = false;
                        posSetPointNumber = prProfile.SetPointNumber2;
                        negSetPointNumber = 0;
                    }
                    else
                    {
                        IsNegRangeAndPosRangeExistLow = false;
                        posSetPointNumber = 0;
                        negSetPointNumber = prProfile.SetPointNumber2;
                    }
                    // The division reads the counts and range straight from the profile and the
                    // test configuration.
                    prProfile.Points2 = prProfile.AutoDivideLowPressureGaugeSetPoints(TestConfiguration.Configuration);
                }
            }
        }

        /// <summary>
        /// Under symmetric division, when a low-gauge point leaves the selection, its set point is
        /// copied to the mirrored entry in TestProgramPoints2 at index 2 × SetPointNumber2 −
        /// SequenceNumber. For example, with SetPointNumber2 = 5 and a removed item with sequence
        /// 2, the value goes to index 8. With other division methods nothing happens.
        /// </summary>
        internal void OnSetPointChangedLow(SelectionChangedEventArgs e)
        {
            if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                try
                {
                    // A selection change that removes nothing has no edited value to mirror.
                    if (e.RemovedItems.Count < 1)
                        return;

                    PressureRegulatorCalibrationProfile profile = Profile as PressureRegulatorCalibrationProfile;
                    var item = e.RemovedItems[0] as CalibrationPointInfo;
                    int num = 2 * profile.SetPointNumber2 - item.SequenceNumber;
                    // Any exception in this block, such as a null removed item or an index outside
                    // TestProgramPoints2, is caught and ignored, and the point list is left as it
                    // was.
                    profile.TestProgramPoints2[num].SetPoint = item.SetPoint;
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Redivides the low-gauge points after the set-point mode changes. It assumes Profile is a
        /// PressureRegulatorCalibrationProfile.
        /// </summary>
        private void OnSetPointModeChangedLow()
        {
            PressureRegulatorCalibrationProfile profile = Profile as PressureRegulatorCalibrationProfile;
            profile.Points2 = profile.AutoDivideLowPressureGaugeSetPoints(TestConfiguration.Configuration);
        }

        /// <summary>
        /// Same work as OnSetPointNumberChangedLow, but for a given profile and without a null
        /// check: it sets the low negative-input flag from Range2 and regenerates Points2.
        /// InitializeCurrentViewModelData calls it after the high points are built. The argument
        /// must be a PressureRegulatorCalibrationProfile.
        /// </summary>
        internal void GetProfilePointsLow(PressureCalibrationProfile profile)
        {
            PressureRegulatorCalibrationProfile prProfile = profile as PressureRegulatorCalibrationProfile;
            int posSetPointNumber = 0;
            int negSetPointNumber = 0;
            if (prProfile.Range2.RangeType == PressureRangeType.Compound)
            {
                IsNegRangeAndPosRangeExistLow = true;
                posSetPointNumber = prProfile.SetPointNumber2;
                negSetPointNumber = prProfile.NegativeSetPointNumber2;
            }
            else if (prProfile.Range2.RangeType == PressureRangeType.Positive)
            {
                IsNegRangeAndPosRangeExistLow = false;
                posSetPointNumber = prProfile.SetPointNumber2;
                negSetPointNumber = 0;
            }
            else
            {
                IsNegRangeAndPosRangeExistLow = false;
                posSetPointNumber = 0;
                negSetPointNumber = prProfile.SetPointNumber2;
            }
            prProfile.Points2 = prProfile.AutoDivideLowPressureGaugeSetPoints(TestConfiguration.Configuration);
        }

        /// <summary>
        /// Validates both point lists before saving and returns false at the first failure, after
        /// showing a message. The order is: rated-pressure limits, presence of the rated points
        /// (offering to add them), then parse and range checks for high and low points. It changes
        /// the profile as it goes: it can append rated points and writes each parsed
        /// BindingSetPoint back into SetPoint.
        /// </summary>
        internal override bool CheckPointValue()
        {
            #region 检查设定值
            PressureRegulatorCalibrationProfile prProfile = Profile as PressureRegulatorCalibrationProfile;

            #region 检查最高点是否超出量程
            // Uses the SetPoint values from the last parse, before the BindingSetPoint text is
            // reparsed below. Example: rated inlet 10 with high points {2, 5, 12} fails because 12
            // exceeds 10. Low points are checked against the rated outlet only when the low gauge
            // is not ignored.
            if (prProfile.Points.Any(p => p.SetPoint > prProfile.RatedInletPressure)
            || (!prProfile.IsIgnoreLowPressureGauge && prProfile.Points2.Any(p => p.SetPoint > prProfile.RatedOutletPressure)))
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_RATEDPRESSUREOVERRANGE"));
                return false;
            }
            #endregion

            #region 检查测试点中是否包含额定值，不包含则提示添加
            // Exact double equality; a point of 9.9999 does not count as the rated 10. An ignored
            // low gauge counts as already containing its rated point.
            bool bContainsHighGuageRatedPressure = prProfile.Points.Any(p => p.SetPoint == prProfile.RatedInletPressure);
            bool bContainsLowGuageRatedPressure = prProfile.IsIgnoreLowPressureGauge
                || prProfile.Points2.Any(p => p.SetPoint == prProfile.RatedOutletPressure);
            if (!bContainsHighGuageRatedPressure || !bContainsLowGuageRatedPressure)
            {
                // The question defaults to No. Yes appends the missing rated points and validation
                // continues; No aborts the save.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_PROFILE_RATEDPRESSUREADDPOINT"), MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    if (!bContainsHighGuageRatedPressure)
                    {
                        CalibrationPointInfo point = new CalibrationPointInfo(prProfile.RatedInletPressure, prProfile.Range.Unit.Name);
                        // The new point takes the next sequence number after the current maximum,
                        // or 1 for an empty list because of DefaultIfEmpty(0). Sequences 1 to 5
                        // give 6. The point is appended at the end and the list is not re-sorted.
                        int preSequenceNumber = prProfile.Points.Select(p => p.SequenceNumber).DefaultIfEmpty(0).Max();
                        point.SequenceNumber = preSequenceNumber + 1;
                        prProfile.Points.Add(point);
                    }
                    if (!bContainsLowGuageRatedPressure)
                    {
                        CalibrationPointInfo point = new CalibrationPointInfo(prProfile.RatedOutletPressure, prProfile.Range2.Unit.Name);
                        int preSequenceNumber = prProfile.Points2.Select(p => p.SequenceNumber).DefaultIfEmpty(0).Max();
                        point.SequenceNumber = preSequenceNumber + 1;
                        prProfile.Points2.Add(point);
                    }
                }
                else
                {
                    return false;
                }
            }
            #endregion

            #region 检查高压表设定值是否为表值，且设定值是否超出量程
            // Each high point's BindingSetPoint text is parsed with double.TryParse. The first
            // text that fails, or that parses to NaN, stops validation with an error naming that
            // text. Valid values are written back to SetPoint.
            var valueError = new List<string>();
            foreach (var point in Profile.Points)
            {
                double value = double.NaN;
                if (!double.TryParse(point.BindingSetPoint, out value) || double.IsNaN(value))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    return false;
                }
                else
                {
                    point.SetPoint = value;
                    // The range check runs only when high-gauge calibration is on and Range is set
                    // and not empty. Out-of-range texts are collected rather than reported one by
                    // one, so the user sees all of them together.
                    if (prProfile != null && prProfile.IsCalibrateHighPressureGuage && prProfile.Range!=null && !prProfile.Range.IsEmpty())
                    {
                        // The Pressure is built in the range's own unit, so Contains compares like
                        // with like.
                        string unit = prProfile.Range.Unit.ToString();
                        if (!prProfile.Range.Contains(new Pressure(point.SetPoint, unit)))
                            valueError.Add(point.BindingSetPoint);
                    }
                }
            }
            #endregion

            // The offending texts are listed comma-separated on a new line under the localized
            // message, such as "12,15".
            if (valueError.Count > 0)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_HIGHGAUGESETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", valueError));
                return false;
            }

            #region 检查低压表设定值是否为表值，且设定值是否超出量程
            // Low points are parsed the same way, and a parse failure blocks saving even when the
            // low gauge is ignored. The range check depends on IsCalibrateLowPressureGuage, which
            // the constructor forces true, and on Range2 being non-empty.
            valueError = new List<string>();
            foreach (var point in prProfile.Points2)
            {
                double value = double.NaN;
                if (!double.TryParse(point.BindingSetPoint, out value))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    return false;
                }
                else
                {
                    point.SetPoint = value;
                    if (prProfile != null && prProfile.IsCalibrateLowPressureGuage && prProfile.Range2 != null && !prProfile.Range2.IsEmpty())
                    {
                        string unit = prProfile.Range2.Unit.ToString();
                        if (!prProfile.Range2.Contains(new Pressure(point.SetPoint, unit)))
                            valueError.Add(point.BindingSetPoint);
                    }
                }
            }
            #endregion

            if (valueError.Count > 0)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_LOWGAUGESETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", valueError));
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Saving may proceed only when the base check passes and the point profile view model is
        /// the regulator type with neither low-gauge side panel open. An open auto-divide panel has
        /// its tool settings saved and an open history panel has its selection applied, and in both
        /// cases false is returned, so the user must save again with the panel closed.
        /// </summary>
        public override bool CanSave()
        {
            if (base.CanSave())
            {
                PressureRegulatorCalibrationPointProfileViewModel pointProfileViewModel =
                                PointProfileVM as PressureRegulatorCalibrationPointProfileViewModel;
                if (pointProfileViewModel != null)
                {
                    //如果自动分点打开,保存自动分点工具的参数
                    if (pointProfileViewModel.OpenDividRangePanel2)
                    {
                        pointProfileViewModel.SaveAutoDividRangeTools2();
                        return false;
                    }
                    else if (pointProfileViewModel.OpenHistoryPanel2)
                    {
                        pointProfileViewModel.SelectHistoryPointProfile2();
                        return false;
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
            else
                return false;

        }
        /// <summary>
        /// Runs the base update for the high gauge, then has the point profile view model update
        /// its low-gauge points. It copies that list and both low set-point counts into the
        /// profile. The low part is skipped unless both casts succeed.
        /// </summary>
        public override void UpdateProfilePoints()
        {
            base.UpdateProfilePoints();
            PressureRegulatorCalibrationPointProfileViewModel pointProfileViewModel =
                               PointProfileVM as PressureRegulatorCalibrationPointProfileViewModel;
            PressureRegulatorCalibrationProfile prProfile = Profile as PressureRegulatorCalibrationProfile;
            if (pointProfileViewModel != null && prProfile != null)
            {
                pointProfileViewModel.UpdatePoints2();
                // The profile takes the same list instance the point profile view model holds, so
                // later edits through either are shared.
                prProfile.Points2 = pointProfileViewModel.PointProfile2.Points;
                prProfile.SetPointNumber2 = pointProfileViewModel.PointProfile2.SetPointNumber;
                prProfile.NegativeSetPointNumber2 = pointProfileViewModel.PointProfile2.NegativeSetPointNumber;
            }
        }

        /// <summary>
        /// After the base save, syncs the low points' binding text from Points2, shares the Points2
        /// list with PointProfile2, and persists the low-gauge point profile for this configuration
        /// through CalibrationPointProfileDAO.
        /// </summary>
        public override void  SavePointProfile()
        {
            base.SavePointProfile();

            PressureRegulatorCalibrationPointProfileViewModel pointProfileViewModel =
                              PointProfileVM as PressureRegulatorCalibrationPointProfileViewModel;
            PressureRegulatorCalibrationProfile prProfile = Profile as PressureRegulatorCalibrationProfile;
            if (pointProfileViewModel != null && prProfile!=null)
            {
                pointProfileViewModel.UpdateBindingSetPoint2(prProfile.Points2);
                pointProfileViewModel.PointProfile2.Points = prProfile.Points2;
                CalibrationPointProfileDAO.SavePressureRegulatorLowProfile(prProfile,TestConfiguration.Configuration);
            }
        }
        /// <summary>
        /// Creates a new point profile view model from Profile each time it is called. It then
        /// deserializes each history record into the high-gauge list, skipping records that fail to
        /// deserialize or are not CalibrationPointProfileBase, and keeping each record's ID. The
        /// high and low lists are reordered only when at least one history record exists.
        /// </summary>
        public override void InitPointProfileVM()
        {
            PointProfileVM = new PressureRegulatorCalibrationPointProfileViewModel(Profile);

            if (HistoryCalPointProfiles != null && HistoryCalPointProfiles.Count > 0)
            {
                foreach (var hisPro in HistoryCalPointProfiles)
                {
                    try
                    {
                        // Exceptions from a corrupt record are swallowed by the empty catch so one
                        // bad record does not stop the rest from loading.
                        CalibrationPointProfileBase his = SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), hisPro.PointData) as CalibrationPointProfileBase;
                        if (his != null)
                        {
                            his.ID = hisPro.ID;
                            PointProfileVM.CalibrationPointProfiles.Add(his);
                        }
                    }
                    catch { }
                }
                this.HighPointsAutoDividPoints();
                this.LowPointsAutoDividPoints();
                
            }
        }

        /// <summary>
        /// Chooses which high-gauge point profile is current. With auto-divide set, the first
        /// history entry wins: the current profile becomes a clone of it, so edits do not alter the
        /// stored entry, and the entry itself is selected. With no entries, the current profile is
        /// added and selected. Without auto-divide, a history entry whose points equal the current
        /// ones is moved to the front and selected; otherwise the current profile is inserted at
        /// the front.
        /// </summary>
        private void HighPointsAutoDividPoints()
        {
            if (PointProfileVM.IsSetAutoDividPoints)
            {
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    PointProfileVM.PointProfile = PointProfileVM.CalibrationPointProfiles[0].Clone() as CalibrationPointProfileBase;
                    PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[0];
                }
                else
                {
                    PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
            }
            else
            {
                bool isFind = false;
                int find = 0;
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    foreach (var point in PointProfileVM.CalibrationPointProfiles)
                    {
                        find = 0;
                        // A match needs equal point counts and equal SetPoint values at every
                        // index. Current {0, 5, 10} against entry {0, 5, 10} runs the loop to 3,
                        // which equals the count. Against {0, 5, 9} the loop breaks at 2.
                        if (point.Points.Count == PointProfileVM.PointProfile.Points.Count)
                        {
                            for (; find < point.Points.Count; find++)
                            {
                                if (!(point.Points[find].SetPoint == PointProfileVM.PointProfile.Points[find].SetPoint))
                                {
                                    break;
                                }
                            }
                        }
                        if (find == point.Points.Count)
                        {
                            isFind = true;
                            // Once a match is found, find is reused to hold that entry's index in
                            // the list for the select-and-move below.
                            find = PointProfileVM.CalibrationPointProfiles.IndexOf(point);
                        }
                        if (isFind)
                        {
                            break;
                        }
                    }
                }
                // Unmatched current points become a new entry at the head of the list, so the
                // selector shows them first.
                if (!isFind)
                {
                    PointProfileVM.CalibrationPointProfiles.Insert(0, PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
                else
                {
                    PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[find];
                    // The matching entry is selected, then moved to index 0 so the current point
                    // set heads the list without creating a duplicate.
                    PointProfileVM.CalibrationPointProfiles.Move(find, 0);
                }

            }
        }

        /// <summary>
        /// Low-gauge counterpart of HighPointsAutoDividPoints, working on IsSetAutoDividPoints2,
        /// CalibrationPointProfiles2, PointProfile2 and SelectedPointProfile2 with the same clone,
        /// match and move-to-front rules. It does nothing when the point profile view model is not
        /// the regulator type.
        /// </summary>
        private void LowPointsAutoDividPoints()
        {
            PressureRegulatorCalibrationPointProfileViewModel pointProfileVM =
                 PointProfileVM as PressureRegulatorCalibrationPointProfileViewModel;
            if (pointProfileVM != null)
            {
                if (pointProfileVM.IsSetAutoDividPoints2)
                {
                    if (pointProfileVM.CalibrationPointProfiles2.Count > 0)
                    {
                        pointProfileVM.PointProfile2 = pointProfileVM.CalibrationPointProfiles2[0].Clone() as CalibrationPointProfileBase;
                        pointProfileVM.SelectedPointProfile2 = pointProfileVM.CalibrationPointProfiles2[0];
                    }
                    else
                    {
                        pointProfileVM.CalibrationPointProfiles2.Add(pointProfileVM.PointProfile2);
                        pointProfileVM.SelectedPointProfile2 = pointProfileVM.PointProfile2;
                    }
                }
                else
                {
                    bool isFind = false;
                    int find = 0;
                    if (pointProfileVM.CalibrationPointProfiles2.Count > 0)
                    {
                        foreach (var point in pointProfileVM.CalibrationPointProfiles2)
                        {
                            find = 0;
                            // Same index-by-index SetPoint comparison as for the high gauge; find
                            // reaches the count only when every point matches.
                            if (point.Points.Count == pointProfileVM.PointProfile2.Points.Count)
                            {
                                for (; find < point.Points.Count; find++)
                                {
                                    if (!(point.Points[find].SetPoint == pointProfileVM.PointProfile2.Points[find].SetPoint))
                                    {
                                        break;
                                    }
                                }
                            }
                            if (find == point.Points.Count)
                            {
                                isFind = true;
                                find = pointProfileVM.CalibrationPointProfiles2.IndexOf(point);
                            }
                            if (isFind)
                            {
                                break;
                            }
                        }
                    }
                    if (!isFind)
                    {
                        pointProfileVM.CalibrationPointProfiles2.Insert(0, pointProfileVM.PointProfile2);
                        pointProfileVM.SelectedPointProfile2 = pointProfileVM.PointProfile2;
                    }
                    else
                    {
                        pointProfileVM.SelectedPointProfile2 = pointProfileVM.CalibrationPointProfiles2[find];
                        pointProfileVM.CalibrationPointProfiles2.Move(find, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Edits altitude-difference correction on a clone, so cancelling the dialog leaves Profile
        /// untouched. On OK the six values are copied onto the clone and the clone replaces Profile
        /// as a whole object. Code still holding the previous profile instance does not see the
        /// change.
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            PressureRegulatorCalibrationProfile prProfile = Profile.Clone() as PressureRegulatorCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel vm =
                new AltitudeDifferenceCorrectionViewModel(
                 prProfile.IsEnableAltitudeCorrection,
                 prProfile.DeltaH,
                 prProfile.GravityAcceleration,
                 prProfile.MediumDensity,
                 prProfile.RelativeMolecularMass,
                 prProfile.IsGasMediume,
                 true);
            // The dialog is opened by its registered view name through the UI visualizer; only an
            // explicit true result counts as OK, so false and null both discard.
            bool? isOK = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            if (isOK == true)
            {
                prProfile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                prProfile.DeltaH = vm.DeltaH;
                prProfile.GravityAcceleration = vm.GravityAcceleration;
                prProfile.RelativeMolecularMass = vm.RelativeMolecularMass;
                prProfile.IsGasMediume = vm.IsGasMediume;
                prProfile.MediumDensity = vm.MediumDensity;
                Profile = prProfile;
            }
        }
        /// <summary>
        /// Opens the stability dialog seeded from the current profile. On OK it writes the six
        /// stability values straight into Profile in place; cancel leaves everything unchanged.
        /// Profile must be a PressureCalibrationProfile for the casts to succeed.
        /// </summary>
        public override void ReferenceStableConfig()
        {
            StableConditionConfigViewModel vm = new StableConditionConfigViewModel(Profile as PressureCalibrationProfile);
            bool? isOK = _uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", vm);
            if (isOK == true)
            {
                (Profile as PressureCalibrationProfile).StabilityParameter = vm.StabilityParameter;
                (Profile as PressureCalibrationProfile).AllowDeviationParameter = vm.AllowDeviationParameter;
                (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = vm.IsEnableNegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = vm.NegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).LimitDataSize = vm.LimitDataSize;
                (Profile as PressureCalibrationProfile).LimitCollectionTime = vm.LimitCollectionTime;
            }
        }
    }
}
