/*
 * Holds the view-model state for editing a pressure switch calibration profile. The constructor
 * makes sure a profile exists, giving it defaults when the base class leaves it null.
 * InitializeCurrentViewModelData then fills it from the first switch under test and from
 * PressureSwitchCalibrationConfig.ini, regenerates and normalises its points, and rounds the set
 * points. Two commands re-initialise a single point when its control type or values change.
 * OnSetPointNumberChanged re-initialises every point against the switch's range. CanSave and
 * CheckPointValue gate saving by rejecting points with missing values or set points outside the
 * profile range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Most members cast Profile to PressureSwitchCalibrationProfile or PressureCalibrationProfile,
    /// so they expect the base class to hold a switch profile in Profile.
    /// </summary>
    public class PressureSwitchProfileViewModel : ProfileInfoBaseViewModel
    {
        private const double THRESHOLD_COEFFICIENT = 2d;

        /// <summary>
        /// Bound to a set point type selector; the command parameter must be the
        /// SwitchCalibrationPointInfo whose type changed, and it is passed on to
        /// OnSetPointTypeChanged.
        /// </summary>
        public IDelegateCommand OnSetPointTypeChangedCommand { get; private set; }

        /// <summary>
        /// Runs InitializeSelectedSetPoint with the command parameter; a parameter that is not a
        /// SwitchCalibrationPointInfo is ignored.
        /// </summary>
        public IDelegateCommand InitializeSelectedSetPointCommand { get; private set; }

        #region 属性

        #region 设定点
        private string _SetPointTitle;
        /// <summary>
        /// The getter is rebuilt on every read from the localized label and the profile range's
        /// unit, so it follows unit changes; the setter writes _SetPointTitle, which the getter
        /// does not read.
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // A hard cast: this throws InvalidCastException if Profile is not a
                // PressureSwitchCalibrationProfile, and it needs Range and Unit to be non-null.
                string unit = ((PressureSwitchCalibrationProfile)Profile).Range.Unit.Name;
                // With a range unit named "kPa" this yields "<localized set point label> (kPa)".
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unit);
            }
            set { this.SetPropertyValue(ref _SetPointTitle, value, "SetPointTitle"); }
        }
        #endregion

        #region 设定变化率最小

        private string _ChangeRateLowText;

        /// <summary>
        /// Same pattern as SetPointTitle: the label for the low change-rate column, followed by the
        /// range unit in parentheses.
        /// </summary>
        public string ChangeRateLowText
        {
            get
            {
                string unit = ((PressureSwitchCalibrationProfile)Profile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATELOW"), unit);
            }
            set { this.SetPropertyValue(ref _ChangeRateLowText, value, "ChangeRateLowText"); }
        }
        #endregion

        #region 设定变化率最大

        private string _ChangeRateHighText;

        /// <summary>
        /// Same pattern as SetPointTitle: the label for the high change-rate column, followed by
        /// the range unit in parentheses.
        /// </summary>
        public string ChangeRateHighText
        {
            get
            {
                string unit = ((PressureSwitchCalibrationProfile)Profile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATEHIGH"), unit);
            }
            set { this.SetPropertyValue(ref _ChangeRateHighText, value, "ChangeRateHighText"); }
        }
        #endregion

        #region 开关工作压力

        private string _WorkPressureText;

        /// <summary>
        /// Same pattern as SetPointTitle: the work pressure label, followed by the range unit in
        /// parentheses.
        /// </summary>
        public string WorkPressureText
        {
            get
            {
                string unit = ((PressureSwitchCalibrationProfile)Profile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_WORKPRESSURE"), unit);
            }
            set { this.SetPropertyValue(ref _WorkPressureText, value, "WorkPressureText"); }
        }

        private bool _IsWorkPressureVisibility = false;

        /// <summary>
        /// Copied from the global pressure switch setting IsControlWorkPressure when the view model
        /// is constructed, and not re-read later.
        /// </summary>
        public bool IsWorkPressureVisibility
        {
            get { return _IsWorkPressureVisibility; }
            set { this.SetPropertyValue(ref _IsWorkPressureVisibility, value, "IsWorkPressureVisibility"); }
        }

        #endregion

        #region 设定点是否增加名称
        private bool _IsJJG;

        /// <summary>
        /// InitializeCurrentViewModelData sets this to true when the configuration's standard is
        /// JJG; nothing in this class sets it back to false.
        /// </summary>
        public bool IsJJG
        {
            get
            {
                return _IsJJG;
            }
            set
            {
                SetPropertyValue(ref _IsJJG, value, "IsJJG");
            }
        }
        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// The commands are created before the profile check, so they exist even when the base
        /// class has already supplied a profile.
        /// </summary>
        public PressureSwitchProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            this.OnSetPointTypeChangedCommand = new DelegateCommand<object>(OnSetPointTypeChanged);
            this.InitializeSelectedSetPointCommand = new DelegateCommand<object>(InitializeSelectedSetPoint);
            // Only a null Profile gets these defaults: an empty range, one-way division, one set
            // point and three cycles. The empty range is what later sends
            // InitializeCurrentViewModelData down its first INI branch.
            if (this.Profile == null)
            {
                PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
                profile.Range = PressureRange.Empty;
                profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                profile.SetPointNumber = 1;
                profile.Cycles = 3;

                // The new profile goes to GlobalDAO.GetEnvironmentInfo before the calibration date
                // and verifier are filled in.
                GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = DateTime.Now;
                // Requires a logged-in user in GlobalParam; LoginUser.FullName is dereferenced
                // directly.
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = profile;
            }
            // Runs for both new and existing profiles.
            IsWorkPressureVisibility = GlobalParam.Instance.PressureSwitch.IsControlWorkPressure;
        }

        #endregion

        /// <summary>
        /// Does nothing unless there is at least one UUT object. For every industry standard it
        /// hides the set point mode choice and forces one-way division. It then returns early if
        /// the first UUT is not a PressureSwitchInfo or if Profile is not a switch profile.
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                // The two lines after this block repeat the first two assignments for all
                // standards, so for JJG this branch only adds IsJJG = true.
                if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    IsSetPointModeVisible = false;
                    this.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    this.IsJJG = true;
                }
                IsSetPointModeVisible = false;
                this.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
               
                // Only the first UUT is used to supply the range and accuracy.
                PressureSwitchInfo uut = TestConfiguration.UUTObjects[0] as PressureSwitchInfo;
                if (uut == null) return;
                PressureSwitchCalibrationProfile profile = Profile as PressureSwitchCalibrationProfile;
                if (profile == null) return;

                // When calibration records exist, the test configuration's own profile is used as
                // it is: no INI values are read and the range is not synced. Only the rounding at
                // the end of the method is applied.
                if (TestConfiguration.CalibrationRecords != null)
                    profile = TestConfiguration.Profile as PressureSwitchCalibrationProfile;
                else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null)
                {
                    // An empty range means a freshly created profile. That case reads only the
                    // process flags, business type and alarm limits. The else branch also reads
                    // the positive and negative set point counts, the cycle count and
                    // CustomChangeRateRange.
                    if (profile.Range.IsEmpty())
                    {
                        string strTmp = String.Empty;

						// Flags in this file use "1" for true; any other non-empty text gives
						// false. A missing or empty key leaves the profile's current value
						// unchanged.
						strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
						if (!String.IsNullOrEmpty(strTmp))
							profile.EnableExercise = strTmp == "1" ? true : false;

						// Parsed with TryParse, so a non-numeric value is ignored and
						// ExerciseCount keeps its previous value.
						strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
						if (!String.IsNullOrEmpty(strTmp))
						{
							int exerciseCount;
							if (int.TryParse(strTmp, out exerciseCount))
								profile.ExerciseCount = exerciseCount;
						}
						 

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "OneProcess");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.IsOneProcess = strTmp == "1" ? true : false;

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "IsManual");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.IsManual = strTmp == "1" ? true : false;

                        // Unlike the other flags, a missing key does not leave the value
                        // unchanged: it turns controller auto-calibration on.
                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "IsControllerAutoCalibration");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            profile.IsControllerAutoCalibration = strTmp == "1" ? true : false;
                        }
                        else
                        {
                            profile.IsControllerAutoCalibration = true;
                        }

                        // Uses double.Parse with the current culture, so non-numeric text throws
                        // FormatException here instead of being skipped.
                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "ControllerAutoCalibrationSwitchToleranceDivide");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.ControllerAutoCalibrationSwitchToleranceDivide = double.Parse(strTmp);
                        
                        // Business type precedence: a non-zero integer from the INI, then the
                        // configuration's BusinessTypeID, then Verification. For example Type=0 or
                        // Type=abc falls through to the configuration value.
                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "BusinessType", "Type");
                        int businessIndex = 0;
                        if (!String.IsNullOrEmpty(strTmp) && int.TryParse(strTmp, out businessIndex) && businessIndex != 0)
                            BusinessType = BusinessType.Parse(businessIndex);
                        else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID.HasValue)
                            BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                        else
                            BusinessType = BusinessType.Verification;

                        // With a null list the null-conditional yields null, which is not false,
                        // so the chosen type is kept. A non-null list that lacks it switches to
                        // its first entry, or to the default if the list is empty.
                        if (this.BusinessTypeList?.Contains(BusinessType) == false)
                        {
                            BusinessType = this.BusinessTypeList.FirstOrDefault();
                        }

                        // Each alarm limit below has a fixed fallback used only when its key is
                        // missing or empty: atmosphere 50 to 110, humidity 0 to 85, temperature 19
                        // to 21. Text present but rejected by ICStringToDouble leaves the existing
                        // value in place.
                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.IsEnableEnvironmentInfoOverRangeAlarm = strTmp == "1" ? true : false;

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.AtmosphereAlarmLower = val;
                        }
                        else
                        {
                            profile.AtmosphereAlarmLower = 50;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.AtmosphereAlarmUpper = val;
                        }
                        else
                        {
                            profile.AtmosphereAlarmUpper = 110;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.HumidityAlarmLower = val;
                        }
                        else
                        {
                            profile.HumidityAlarmLower = 0;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.HumidityAlarmUpper = val;
                        }
                        else
                        {
                            profile.HumidityAlarmUpper = 85;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.TemperatureAlarmLower = val;
                        }
                        else
                        {
                            profile.TemperatureAlarmLower = 19;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.TemperatureAlarmUpper = val;
                        }
                        else
                        {
                            profile.TemperatureAlarmUpper = 21;
                        }
					}
                    else
                    {
                        string strTmp = String.Empty;
                        // Set point counts and cycles use Int32.Parse, so a non-integer value
                        // throws FormatException.
                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "SetPoint", "PositiveSetPointNumber");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.SetPointNumber = Int32.Parse(strTmp);
                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "SetPoint", "NegativeSetPointNumber");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.NegativeSetPointNumber = Int32.Parse(strTmp);
                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "SetPoint", "Cycle");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.Cycles = Int32.Parse(strTmp);

						strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
						if (!String.IsNullOrEmpty(strTmp))
							profile.EnableExercise = strTmp == "1" ? true : false;

						strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
						if (!String.IsNullOrEmpty(strTmp))
						{
							int exerciseCount;
							if (int.TryParse(strTmp, out exerciseCount))
								profile.ExerciseCount = exerciseCount;
						} 

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "OneProcess");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.IsOneProcess = strTmp == "1" ? true : false;
                        // CustomChangeRateRange is read only in this branch; it decides whether
                        // CanSave checks the change-rate limits of every point.
                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "CustomChangeRateRange");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.IsCustomChangeRateRange = strTmp == "1" ? true : false;
                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "IsManual");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.IsManual = strTmp == "1" ? true : false;

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "IsControllerAutoCalibration");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            profile.IsControllerAutoCalibration = strTmp == "1" ? true : false;
                        }
                        else
                        {
                            profile.IsControllerAutoCalibration = true;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "CalibritionProcessParam", "ControllerAutoCalibrationSwitchToleranceDivide");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.ControllerAutoCalibrationSwitchToleranceDivide = double.Parse(strTmp);

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "BusinessType", "Type");
                        int businessIndex = 0;
                        if (!String.IsNullOrEmpty(strTmp) && int.TryParse(strTmp, out businessIndex) && businessIndex != 0)
                            BusinessType = BusinessType.Parse(businessIndex);
                        else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID.HasValue)
                            BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                        else
                            this.BusinessType = BusinessType.Verification;

                        if (this.BusinessTypeList?.Contains(BusinessType) == false)
                        {
                            BusinessType = this.BusinessTypeList.FirstOrDefault();
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                        if (!String.IsNullOrEmpty(strTmp))
                            profile.IsEnableEnvironmentInfoOverRangeAlarm = strTmp == "1" ? true : false;

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.AtmosphereAlarmLower = val;
                        }
                        else
                        {
                            profile.AtmosphereAlarmLower = 50;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.AtmosphereAlarmUpper = val;
                        }
                        else
                        {
                            profile.AtmosphereAlarmUpper = 110;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.HumidityAlarmLower = val;
                        }
                        else
                        {
                            profile.HumidityAlarmLower = 0;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.HumidityAlarmUpper = val;
                        }
                        else
                        {
                            profile.HumidityAlarmUpper = 85;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.TemperatureAlarmLower = val;
                        }
                        else
                        {
                            profile.TemperatureAlarmLower = 19;
                        }

                        strTmp = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSwitchCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                        if (!String.IsNullOrEmpty(strTmp))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(strTmp, out val))
                                profile.TemperatureAlarmUpper = val;
                        }
                        else
                        {
                            profile.TemperatureAlarmUpper = 21;
                        }
                    }


                    // 当校准规程中的量程设置为空时，从被校开关中初始化量程

                    if (profile.Range == null || profile.Range != uut.Range)
                    {
                        profile.Range = uut.Range;
                        profile.Accuracy = uut.Accuracy;
                        profile.Points = profile.AutoDivideSetPoints(TestConfiguration.Configuration);
                    }
                    try
                    {
                        // After the base class loads the points, each point's Type is replaced
                        // with the object that PressureSwitchSetPointControlType.Parse returns for
                        // its ID. CanSave, CheckPointValue and InitializeSelectedSetPoint compare
                        // Type with == against the named types.
                        this.GetProfilePoints(profile);
                        this.IsNegRangeAndPosRangeExist = false;
                        foreach (SwitchCalibrationPointInfo point in profile.Points)
                        {
                            point.Type = PressureSwitchSetPointControlType.Parse(point.Type.ID);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure here is passed to ExceptionHelper and does not stop
                        // initialisation; the rounding below still runs.
                        ExceptionHelper.HandleException(ex);
                    }
                }
                // Rounds the set points of the local profile, which is the configuration's profile
                // on the calibration-records path, through the view model's Profile.
                Profile.RoundSetPoint(from q in profile.Points select q);
            }
        }

        /// <summary>
        /// Adds no behaviour of its own; it only forwards to the base handler.
        /// </summary>
        internal override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            base.OnSetPointChanged(e);
           
        }
        /// <summary>
        /// Re-initialises the point using its current set point and the profile's deviation
        /// tolerance. The parameter must be a SwitchCalibrationPointInfo and Profile a switch
        /// profile; otherwise an as-cast gives null and the next dereference throws
        /// NullReferenceException.
        /// </summary>
        internal virtual void OnSetPointTypeChanged(object selectedSwitchCalibrationPointInfo)
        {
            SwitchCalibrationPointInfo info = selectedSwitchCalibrationPointInfo as SwitchCalibrationPointInfo;
            PressureSwitchCalibrationProfile profile = this.Profile as PressureSwitchCalibrationProfile;

            double sp = info.SetPoint;
            double tor = profile.GetSetPointDeviationTolerance();
            
            // info is passed by ref, so InitializeCalibrationPointInfo may assign a different
            // object to the local variable.
            profile.InitializeCalibrationPointInfo(ref info, sp, tor);
        }

        /// <summary>
        /// First refreshes the point from its bound text, then updates the set point, then
        /// recomputes the change-rate range and the low slew rate. High-and-low points also get
        /// both of their change-rate ranges and low-control slew rates recomputed. A parameter that
        /// is not a SwitchCalibrationPointInfo is ignored.
        /// </summary>
        private void InitializeSelectedSetPoint(object sender)
        {
            SwitchCalibrationPointInfo info = sender as SwitchCalibrationPointInfo;
            if (info != null)
            {
                // Not null-checked: a Profile that is not a switch profile makes the calls below
                // throw NullReferenceException.
                PressureSwitchCalibrationProfile profile = this.Profile as PressureSwitchCalibrationProfile;
                info.RefreshData();
                profile.UpdateSetPoint(ref info);
                profile.RecalculateChangeRateRange(ref info);
                profile.RecalculateLowSlewrateValue(ref info);

                PressureSwitchHighLowCalibrationPointInfo p = info as PressureSwitchHighLowCalibrationPointInfo;
                // A high-low point object whose Type is not HighAndLow gets only the single set
                // point updates above.
                if (p != null && p.Type == PressureSwitchSetPointControlType.HighAndLow)
                {
                    profile.RecalculateHighChangeRateRange(ref p);
                    profile.RecalculateLowChangeRateRange(ref p);
                    profile.RecalculateHighSetPointLowControlSlewrateValue(ref p);
                    profile.RecalculateLowSetPointLowControlSlewrateValue(ref p);
                }
            }
            
        }

        /// <summary>
        /// Requires UUTObjects to be non-null; Count is read without a null check. The hard cast to
        /// PressureSwitchInfo throws if the first UUT is another kind of device.
        /// </summary>
        internal override void OnSetPointNumberChanged()
        {
            base.OnSetPointNumberChanged();
            IsNegRangeAndPosRangeExist = false;
            PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
            if (TestConfiguration.UUTObjects.Count > 0)
            {
                PressureSwitchInfo uut = (PressureSwitchInfo)TestConfiguration.UUTObjects.FirstOrDefault();
                PressureRange range = uut.Range;
                Pressure pMax = new Pressure(0, range.Unit.Name);
                Pressure pMin = new Pressure(UnitConverter.TransferUnit(-85d, PressureUnit.kPa, range.Unit), range.Unit.Name);
                PressureSwitchCalibrationProfile spProfile = profile as PressureSwitchCalibrationProfile;
                if (spProfile != null && spProfile.Points != null)
                {
                    // The range and accuracy are copied from the UUT before
                    // GetSetPointDeviationTolerance is called, so one tolerance, computed after
                    // the sync, is shared by all points.
                    spProfile.Range = uut.Range;
                    spProfile.Accuracy = uut.Accuracy;
                    double tor = spProfile.GetSetPointDeviationTolerance();
                    for (int i = 0; i < spProfile.Points.Count; i++)
                    {
                        SwitchCalibrationPointInfo point = spProfile.Points[i] as SwitchCalibrationPointInfo;
                        spProfile.InitializeCalibrationPointInfo(ref point, point.SetPoint, tor);
                        // The point is written back by index because
                        // InitializeCalibrationPointInfo takes it by ref and may replace the
                        // object.
                        spProfile.Points[i] = point;
                    }
                    // Rounding runs after all points are re-initialised, so it sees the final set
                    // points.
                    spProfile.RoundSetPoint(from q in spProfile.Points select q);
                }
            }
        }

        private void CheckChange()
        {

        }


        /// <summary>
        /// 判断当前是否可以进行保存操作
        /// 判断数据有效性：设定点，差压控制点，
        /// </summary>
        /// <returns></returns>
        public override bool CanSave()
        {
            // Returns true when Profile is not a switch profile or has no points, so an empty
            // profile counts as saveable. Otherwise the first failing point makes it return false.
            PressureSwitchCalibrationProfile profile = this.Profile as PressureSwitchCalibrationProfile;

            if (profile != null && profile.Points != null && profile.Points.Count > 0)
            {
                // The foreach casts each element to SwitchCalibrationPointInfo, so an element of
                // any other type throws InvalidCastException.
                foreach (SwitchCalibrationPointInfo info in profile.Points)
                {
                    PressureSwitchHighLowCalibrationPointInfo highLowInfo = info as PressureSwitchHighLowCalibrationPointInfo;
                    // High-and-low points need both set points as numbers, non-blank binding text
                    // for both, and non-zero, non-NaN tolerances. When the change-rate range is
                    // custom, both ranges need numeric bounds and a non-zero span.
                    if (highLowInfo != null && highLowInfo.Type == PressureSwitchSetPointControlType.HighAndLow)
                    {
                        if (double.IsNaN(highLowInfo.HighSetPoint)
                            || double.IsNaN(highLowInfo.LowSetPoint)
                            || string.IsNullOrWhiteSpace(highLowInfo.BindingHighSetPoint)
                            || string.IsNullOrWhiteSpace(highLowInfo.BindingLowSetPoint))
                        {
                            return false;
                        }

                        if (double.IsNaN(highLowInfo.HighSetPointTolerance)
                            || highLowInfo.HighSetPointTolerance == 0
                            || double.IsNaN(highLowInfo.LowSetPointTolerance)
                            || highLowInfo.LowSetPointTolerance == 0)
                        {
                            return false;
                        }

                        if (profile.IsCustomChangeRateRange)
                        {
                            if (double.IsNaN(highLowInfo.HighSetPointChangeRateRange.Down.P)
                                || double.IsNaN(highLowInfo.HighSetPointChangeRateRange.Up.P)
                                || highLowInfo.HighSetPointChangeRateRange.GetSpan() == 0
                                || double.IsNaN(highLowInfo.LowSetPointChangeRateRange.Down.P)
                                || double.IsNaN(highLowInfo.LowSetPointChangeRateRange.Up.P)
                                || highLowInfo.LowSetPointChangeRateRange.GetSpan() == 0)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Other points need a numeric set point with non-blank text and a
                        // non-zero, non-NaN tolerance.
                        if (double.IsNaN(info.SetPoint)
                                || string.IsNullOrWhiteSpace(info.BindingSetPoint))
                        {
                            return false;
                        }

                        if (double.IsNaN(info.SetPointTolerance)
                            || info.SetPointTolerance == 0)
                        {
                            return false;
                        }

                        if (profile.IsCustomChangeRateRange)
                        {
                            // With a custom change-rate range, equal limits are rejected:
                            // ChangeRateLow 5 and ChangeRateHigh 5 give a difference of 0, so
                            // CanSave returns false. A low limit above the high limit still
                            // passes.
                            if (double.IsNaN(info.ChangeRateLow)
                                || double.IsNaN(info.ChangeRateHigh)
                                || info.ChangeRateLow - info.ChangeRateHigh == 0)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        public override void UpdateProfilePoints()
        {
            // Only forces one-way division; the points are left untouched.
            this.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay; ;
            
        }

        public override void SavePointProfile()
        {
           
        }

        public override void InitPointProfileVM()
        {
           
        }

        /// <summary>
        /// Edits a clone so that a cancelled dialog leaves Profile unchanged. Only an explicit true
        /// from ShowDialog copies the six values back and replaces Profile with the clone; false or
        /// null discards it.
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The as-cast is not null-checked, so a clone that is not a PressureCalibrationProfile
            // throws NullReferenceException when its fields are read.
            PressureCalibrationProfile p = this.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel vm =
              new AltitudeDifferenceCorrectionViewModel(p.IsEnableAltitudeCorrection, p.DeltaH,
              p.GravityAcceleration, p.MediumDensity, p.RelativeMolecularMass, p.IsGasMediume, true);
            bool? isOk = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            if (isOk.HasValue && isOk.Value)
            {
                p.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                p.DeltaH = vm.DeltaH;
                p.GravityAcceleration = vm.GravityAcceleration;
                p.RelativeMolecularMass = vm.RelativeMolecularMass;
                p.IsGasMediume = vm.IsGasMediume;
                p.MediumDensity = vm.MediumDensity;

                // Assigning a new object rather than editing in place replaces the whole profile,
                // including its points, with the cloned copies.
                this.Profile = p;
            }
        }

        /// <summary>
        /// Every point must pass RefreshData first; the first failure returns false with no
        /// message. Range checks follow only when the range is set and not empty.
        /// </summary>
        internal override bool CheckPointValue()
        {  
            foreach (var point in Profile.Points)
            {
                if (!point.RefreshData())
                {
                    return false;
                }
            }
            if ((this.Profile as PressureCalibrationProfile).Range != null
                && !(this.Profile as PressureCalibrationProfile).Range.IsEmpty())
            {
                List<string> outSetPoints = new List<string>();
                // Each set point is wrapped in a Pressure with the range's own unit text, so
                // Contains compares values in the unit they were entered in.
                string unit = ((this.Profile as PressureCalibrationProfile).Range.Unit).ToString();
                // The foreach casts each element to SwitchCalibrationPointInfo, so an element of
                // any other type throws InvalidCastException. Points of any type other than Low,
                // High or HighAndLow are not range-checked.
                foreach (SwitchCalibrationPointInfo switchInfo in Profile.Points)
                {
                    if (switchInfo != null)
                    {
                        // Low and High points check their single set point. High-and-low points
                        // check both, so one point can add two entries.
                        if (switchInfo.Type == PressureSwitchSetPointControlType.Low
                            || switchInfo.Type == PressureSwitchSetPointControlType.High)
                        {
                            if (!(this.Profile as PressureCalibrationProfile).Range.Contains(new Pressure(switchInfo.SetPoint, unit)))
                                outSetPoints.Add(switchInfo.BindingSetPoint);
                        }
                        else if (switchInfo.Type == PressureSwitchSetPointControlType.HighAndLow)
                        {
                            PressureSwitchHighLowCalibrationPointInfo info = switchInfo as PressureSwitchHighLowCalibrationPointInfo;
                            if (info != null)
                            {
                                if (!(this.Profile as PressureCalibrationProfile).Range.Contains(new Pressure(info.LowSetPoint, unit)))
                                    outSetPoints.Add(info.BindingLowSetPoint);
                                if (!(this.Profile as PressureCalibrationProfile).Range.Contains(new Pressure(info.HighSetPoint, unit)))
                                    outSetPoints.Add(info.BindingHighSetPoint);

                            }
                        }
                    }
                }
                // All out-of-range values are reported together as the text the user typed, joined
                // with commas. For example, a 0 to 100 range with set points 120 and -5 shows
                // "120,-5" under the localized message.
                if (outSetPoints.Count > 0)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", outSetPoints));
                    return false;
                }
            }
            return true;
        }
    }

}
