/*
 * Backs the pressure-sensor calibration profile editor. It keeps a PressureCalibrationProfile in
 * the inherited Profile, fills it with defaults when the base constructor leaves it null, and
 * later completes it from the first sensor under test and from PressureSensorCalibrationConfig.ini
 * in the calibration config folder. InitializeCurrentViewModelData takes one of three paths: it
 * reuses the test configuration's profile when calibration records exist; it reloads only process,
 * stability and alarm settings when the UUT already carries profile data and a range is set;
 * otherwise it also derives set-point count, division method and range. OnSetPointChanged copies
 * an edited upstroke point onto its downstroke twin for compound ranges, and the two dialog
 * methods write values back only when the dialog returns true. Most members cast Profile to
 * PressureCalibrationProfile and expect it to be that type.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// 压力传感器配置文件所对应的 ViewModel
    /// </summary>
    public class PressureSensorProfileViewModel : ProfileInfoBaseViewModel
    {
        /// <summary>
        /// 设定值
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // The cast throws if Profile is some other profile type. The result is the
                // localized set-point label followed by the range unit's name in brackets, for
                // example "label (kPa)" when the range unit is named kPa.
                string unit = ((PressureCalibrationProfile)Profile).Range.Unit.Name;
                return string.Format("{0} ({1})", ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unit);
            }
        }

        /// <summary>
        /// The field initializer runs once per instance, before the base constructor, so it
        /// captures the global setting as it stands at construction time. Later changes to
        /// GlobalParam do not reach an existing view model unless IsAutomatic is set.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;
        /// <summary>
        /// 是否获取稳定点
        /// </summary>
        public bool IsAutomatic
        {
            get { return _IsAutomatic; }
            set
            {
                // SetPropertyValue is given the property name as a literal string, so renaming the
                // property also requires updating this string.
                this.SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic");
            }
        }

        /// <summary>
        /// 压力控制器是否能设置稳定
        /// </summary>
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;
        /// <summary>
        /// 压力控制器是否能获取稳定
        /// </summary>
        public bool CanPressureControllerGetStable
        {
            get { return _CanPressureControllerGetStable; }
            set
            {
                // Updating this flag after initialization does not re-run the INI logic that
                // depends on it. Only later calls to InitializeCurrentViewModelData see the new
                // value.
                SetPropertyValue(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable");
            }
        }

        /// <summary>
        /// The base constructor may already supply a Profile from the test configuration. A fresh
        /// default profile is built only when it does not.
        /// </summary>
        public PressureSensorProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            if (Profile == null)
            {
                // Default profile: an empty range, which the INI-only branch of
                // InitializeCurrentViewModelData checks for; symmetric point division; two
                // negative set points; three cycles; and tapping off.
                PressureCalibrationProfile wvProfile = new PressureCalibrationProfile();
                wvProfile.Range = PressureRange.Empty;
                wvProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // The positive set-point count starts from the pressure-sensor 0.1-accuracy
                // setting. InitializeCurrentViewModelData may overwrite it later from the sensor's
                // accuracy.
                wvProfile.SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber;
                wvProfile.NegativeSetPointNumber = 2;
                wvProfile.Cycles = 3;
                wvProfile.IsTapping = false;
                // GlobalDAO fills the profile's environment data in place. This happens before the
                // calibration date and verifier are stamped.
                GlobalDAO.GetEnvironmentInfo(wvProfile);
                wvProfile.CalibrationDate = DateTime.Now;
                // The verifier is the full name of the logged-in user, so
                // GlobalParam.Instance.LoginUser must be set before this view model is created.
                wvProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = wvProfile;
            }
        }

        /// <summary>
        /// VM自身的初始化
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // Under the JJG standard the set-point mode selector is hidden and symmetric division
            // is forced. The non-JJG check further down then also skips the INI division method,
            // so JJG always stays symmetric.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            // Only the first UUT object is used. With no UUT objects, nothing below runs and set
            // points are not rounded.
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                // If the first UUT is not a pressure sensor, or Profile is not a pressure profile,
                // the method returns early. Business type, INI settings and rounding are then left
                // as they are.
                PressureSensorInfo tempSensor = TestConfiguration.UUTObjects[0] as PressureSensorInfo;
                if (tempSensor == null)
                {
                    return;
                }
                PressureCalibrationProfile tempProfile = Profile as PressureCalibrationProfile;
                if (tempProfile == null)
                {
                    return;
                }

                // Checked first: once calibration records exist, neither INI branch runs, even
                // when the UUT has profile data. The local switches to the test configuration's
                // own profile, and that profile's points are the ones rounded at the end.
                if (this.TestConfiguration.CalibrationRecords != null)
                {
                    tempProfile = this.TestConfiguration.Profile as PressureCalibrationProfile;
                }
                else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null
                    && !tempProfile.Range.IsEmpty())
                {
                    // Reached when there are no records, the UUT has CalProfileData, and the
                    // profile already has a non-empty range. Set-point count, division method and
                    // range are kept as they are; only process parameters, stability criteria,
                    // alarm limits and business type are reloaded from the INI file.
                    string result = string.Empty;

                    #region 压力传感器
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.IsOverPressure = (result == "1") ? true : false;

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.EnableExercise = (result == "1") ? true : false;

                    // ExerciseCount, OverDuration and OverPercent have no fallback branch. Missing
                    // keys keep the current values, and a value that fails to parse is also
                    // ignored.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
                    int exerciseCount;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (int.TryParse(result, out exerciseCount))
                            tempProfile.ExerciseCount = exerciseCount;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration");
                    // The NaN seed is never stored. The property is assigned only when
                    // ICStringToDouble reports success, so "abc" leaves OverDuration unchanged.
                    double overDuration = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out overDuration))
                            tempProfile.OverDuration = overDuration;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent");
                    double overPercent = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out overPercent))
                            tempProfile.OverPercent = overPercent;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.IsDefaultDescEqualAsc = (result == "1") ? true : false;

                    // When the pressure controller cannot judge stability itself, the reference
                    // must do it, so the flag is forced to true and the INI key is not read.
                    // Otherwise a missing key means false.
                    if (CanPressureControllerGetStable)
                    {
                        result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(result))
                        {
                            tempProfile.IsReferenceJudgeStable = (result == "1") ? true : false;
                        }
                        else
                        {
                            tempProfile.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        tempProfile.IsReferenceJudgeStable = true;
                    }

                    // The JudgeStable keys differ from the process keys. A missing key writes a
                    // built-in default (0.010 here), while a present but unparsable value keeps
                    // the current one. For example, an empty StabilityParameter becomes 0.010, and
                    // "x" leaves the previous value.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "StabilityParameter");
                    double stabilityParameter = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out stabilityParameter))
                            tempProfile.StabilityParameter = stabilityParameter;
                    }
                    else
                    {
                        tempProfile.StabilityParameter = 0.010;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter");
                    double allowDeviationParameter = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out allowDeviationParameter))
                            tempProfile.AllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                    {
                        tempProfile.AllowDeviationParameter = 1.000;
                    }

                    // Unlike the process flags, a missing key resets this flag to false instead of
                    // keeping the saved value.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.IsEnableNegativeAllowDeviationParameter = (result == "1") ? true : false;
                    else
                        tempProfile.IsEnableNegativeAllowDeviationParameter = false;

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter");
                    double negativeAllowDeviationParameter = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out negativeAllowDeviationParameter))
                            tempProfile.NegativeAllowDeviationParameter = negativeAllowDeviationParameter;
                    }
                    else
                    {
                        tempProfile.NegativeAllowDeviationParameter = 0.010;
                    }

                    // LimitDataSize and LimitCollectionTime are parsed with int.TryParse, so a
                    // decimal such as "9.5" is rejected and the current value stays. A missing key
                    // gives 9 and 3.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "LimitDataSize");
                    int limitDataSize;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (int.TryParse(result, out limitDataSize))
                            tempProfile.LimitDataSize = limitDataSize;
                    }
                    else
                    {
                        tempProfile.LimitDataSize = 9;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime");
                    int limitCollectionTime;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (int.TryParse(result, out limitCollectionTime))
                            tempProfile.LimitCollectionTime = limitCollectionTime;
                    }
                    else
                    {
                        tempProfile.LimitCollectionTime = 3;
                    }

                    // A missing alarm switch keeps its current value. The six limits below fall
                    // back to fixed defaults when missing: atmosphere 50–110, humidity 0–85,
                    // temperature 19–21.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.IsEnableEnvironmentInfoOverRangeAlarm = (result == "1") ? true : false;

                    // Lower and upper limits are read independently. Nothing here checks that
                    // lower is below upper.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    double atomsphereAlarmLower = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out atomsphereAlarmLower))
                            tempProfile.AtmosphereAlarmLower = atomsphereAlarmLower;
                    }
                    else
                    {
                        tempProfile.AtmosphereAlarmLower = 50.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    double atomsphereAlarmUpper = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out atomsphereAlarmUpper))
                            tempProfile.AtmosphereAlarmUpper = atomsphereAlarmUpper;
                    }
                    else
                    {
                        tempProfile.AtmosphereAlarmUpper = 110.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    double humidityAlarmLower = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out humidityAlarmLower))
                            tempProfile.HumidityAlarmLower = humidityAlarmLower;
                    }
                    else
                    {
                        tempProfile.HumidityAlarmLower = 0.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    double humidityAlarmUpper = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out humidityAlarmUpper))
                            tempProfile.HumidityAlarmUpper = humidityAlarmUpper;
                    }
                    else
                    {
                        tempProfile.HumidityAlarmUpper = 85.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    double temperatureAlarmLower = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out temperatureAlarmLower))
                            tempProfile.TemperatureAlarmLower = temperatureAlarmLower;
                    }
                    else
                    {
                        tempProfile.TemperatureAlarmLower = 19.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    double temperatureAlarmUpper = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out temperatureAlarmUpper))
                            tempProfile.TemperatureAlarmUpper = temperatureAlarmUpper;
                    }
                    else
                    {
                        tempProfile.TemperatureAlarmUpper = 21.000;
                    }


                    #endregion

                    // BusinessType precedence: a non-zero integer from the INI, then the
                    // configuration's BusinessTypeID, then Verification. For example, "Type=0" or
                    // "Type=abc" in the INI falls through to BusinessTypeID; if that has no value,
                    // Verification is used.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "BusinessType", "Type");
                    int businesstype = 0;
                    if (!string.IsNullOrEmpty(result) && int.TryParse(result, out businesstype) && businesstype != 0)
                        this.BusinessType = BusinessType.Parse(businesstype);
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        this.BusinessType = BusinessType.Verification;

                    // The chosen type must be offered by BusinessTypeList; otherwise the first
                    // list entry replaces it. If the list is empty, FirstOrDefault yields the
                    // type's default value.
                    if (this.BusinessTypeList != null && !this.BusinessTypeList.Contains(this.BusinessType))
                    {
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                    }
                }
                else
                {
                    #region 压力传感器
                    #region 设定值
                    // Full initialization path: no records, and either no UUT profile data or a
                    // still-empty range. At exactly 0.200 %FS or above, the 0.2-accuracy count is
                    // used, otherwise the 0.1 count. Both counts are read from the
                    // PressureTransmitter settings, not the PressureSensor settings used by the
                    // constructor. So 0.25 gives the 0.2 count, and 0.1 gives the 0.1 count.
                    if (tempSensor.Accuracy.FSPercent >= 0.200)
                        tempProfile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                    else
                        tempProfile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;

                    string result = string.Empty;
                    if (TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                    {
                        // int.Parse is used here, so a non-numeric DivisionMethodID throws instead
                        // of being skipped like the other keys. A missing key keeps the current
                        // division method.
                        result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "SetPoint", "DivisionMethodID");
                        if (!string.IsNullOrEmpty(result))
                            tempProfile.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(result));
                    }
                    #endregion

                    // From here to the business-type block, each key follows the same reading
                    // rules as in the branch above: a missing process flag keeps its value, a
                    // missing JudgeStable or alarm value takes the same fixed defaults, and parse
                    // failures keep the current value.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.IsOverPressure = (result == "1") ? true : false;

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.EnableExercise = (result == "1") ? true : false;

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
                    int exerciseCount;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (int.TryParse(result, out exerciseCount))
                            tempProfile.ExerciseCount = exerciseCount;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration");
                    double overDuration = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out overDuration))
                            tempProfile.OverDuration = overDuration;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent");
                    double overPercent = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out overPercent))
                            tempProfile.OverPercent = overPercent;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.IsDefaultDescEqualAsc = (result == "1") ? true : false;

                    // The same forcing rule applies as in the other branch: if the controller
                    // cannot judge stability, reference judging is always on.
                    if (CanPressureControllerGetStable)
                    {
                        result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(result))
                        {
                            tempProfile.IsReferenceJudgeStable = (result == "1") ? true : false;
                        }
                        else
                        {
                            tempProfile.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        tempProfile.IsReferenceJudgeStable = true;
                    }

                    // Defaults here must stay in step with the other branch: 0.010 stability,
                    // 1.000 allowed deviation, 0.010 negative deviation, 9 data points, 3
                    // collection time.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "StabilityParameter");
                    double stabilityParameter = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out stabilityParameter))
                            tempProfile.StabilityParameter = stabilityParameter;
                    }
                    else
                    {
                        tempProfile.StabilityParameter = 0.010;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter");
                    double allowDeviationParameter = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out allowDeviationParameter))
                            tempProfile.AllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                    {
                        tempProfile.AllowDeviationParameter = 1.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.IsEnableNegativeAllowDeviationParameter = (result == "1") ? true : false;
                    else
                        tempProfile.IsEnableNegativeAllowDeviationParameter = false;

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter");
                    double negativeAllowDeviationParameter = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out negativeAllowDeviationParameter))
                            tempProfile.NegativeAllowDeviationParameter = negativeAllowDeviationParameter;
                    }
                    else
                    {
                        tempProfile.NegativeAllowDeviationParameter = 0.010;
                    }

                    // Integer keys reject non-integer text and keep the current value. A missing
                    // key gives the default.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "LimitDataSize");
                    int limitDataSize;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (int.TryParse(result, out limitDataSize))
                            tempProfile.LimitDataSize = limitDataSize;
                    }
                    else
                    {
                        tempProfile.LimitDataSize = 9;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime");
                    int limitCollectionTime;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (int.TryParse(result, out limitCollectionTime))
                            tempProfile.LimitCollectionTime = limitCollectionTime;
                    }
                    else
                    {
                        tempProfile.LimitCollectionTime = 3;
                    }

                    // Environment alarm limits: a missing switch keeps its value, and missing
                    // limits take the same defaults as the other branch.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(result))
                        tempProfile.IsEnableEnvironmentInfoOverRangeAlarm = (result == "1") ? true : false;

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    double atomsphereAlarmLower = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out atomsphereAlarmLower))
                            tempProfile.AtmosphereAlarmLower = atomsphereAlarmLower;
                    }
                    else
                    {
                        tempProfile.AtmosphereAlarmLower = 50.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    double atomsphereAlarmUpper = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out atomsphereAlarmUpper))
                            tempProfile.AtmosphereAlarmUpper = atomsphereAlarmUpper;
                    }
                    else
                    {
                        tempProfile.AtmosphereAlarmUpper = 110.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    double humidityAlarmLower = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out humidityAlarmLower))
                            tempProfile.HumidityAlarmLower = humidityAlarmLower;
                    }
                    else
                    {
                        tempProfile.HumidityAlarmLower = 0.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    double humidityAlarmUpper = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out humidityAlarmUpper))
                            tempProfile.HumidityAlarmUpper = humidityAlarmUpper;
                    }
                    else
                    {
                        tempProfile.HumidityAlarmUpper = 85.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    double temperatureAlarmLower = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out temperatureAlarmLower))
                            tempProfile.TemperatureAlarmLower = temperatureAlarmLower;
                    }
                    else
                    {
                        tempProfile.TemperatureAlarmLower = 19.000;
                    }

                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    double temperatureAlarmUpper = double.NaN;
                    if (!string.IsNullOrEmpty(result))
                    {
                        if (DataConverter.ICStringToDouble(result, out temperatureAlarmUpper))
                            tempProfile.TemperatureAlarmUpper = temperatureAlarmUpper;
                    }
                    else
                    {
                        tempProfile.TemperatureAlarmUpper = 21.000;
                    }

                    #endregion

                    // Business type resolution matches the other branch. Only this path continues
                    // afterwards, to sync the range from the sensor.
                    result = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "PressureSensorCalibrationConfig.ini", "BusinessType", "Type");
                    int businesstype = 0;
                    if (!string.IsNullOrEmpty(result) && int.TryParse(result, out businesstype) && businesstype != 0)
                        this.BusinessType = BusinessType.Parse(businesstype);
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        this.BusinessType = BusinessType.Verification;

                    // The type falls back to the first offered entry when the resolved one is not
                    // in BusinessTypeList.
                    if (this.BusinessTypeList != null && !this.BusinessTypeList.Contains(this.BusinessType))
                    {
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                    }

                    // Done last, after the INI reads, so the profile range always ends up equal to
                    // the sensor's range. A null profile range is replaced as well.
                    if (tempProfile.Range == null || tempProfile.Range != tempSensor.Range)
                    {
                        tempProfile.Range = tempSensor.Range;
                    }
                }

                // RoundSetPoint is called on Profile but given tempProfile's points. In the
                // records branch these belong to TestConfiguration.Profile, not necessarily to
                // this view model's Profile.
                Profile.RoundSetPoint(tempProfile.Points);

            }
        }

        /// <summary>
        /// 重写 setPoint change 事件 封装针对压力Range为ZeroPointZeroThreeDecimal的情况
        /// </summary>
        /// <param name="e">事件参数</param>
        internal override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            // The cast result is used without a null check, so Profile must be a pressure profile
            // here, as SetPointTitle also requires.
            PressureCalibrationProfile profile = Profile as PressureCalibrationProfile;
            // Only compound ranges get the mirroring below. Non-symmetric compound profiles do
            // nothing at all, and every other range type uses the base handling.
            if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                #region 同程处理下行点对称第一个点触发
                if (profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    try
                    {
                        // The first removed item is taken as the edited upstroke point. Events
                        // with no removed items are ignored.
                        if (e.RemovedItems.Count < 1)
                            return;
                        CalibrationPointInfo changedItem = (CalibrationPointInfo)e.RemovedItems[0];
                        // The list is treated as upstroke points followed by downstroke points
                        // mirrored around the top point, with SequenceNumber used as a list index.
                        // With SetPointNumber 6 and NegativeSetPointNumber 2 the mirror sum is 14,
                        // so sequence 3 maps to index 11 and the top point, 7, maps to itself.
                        int changedNegativeIndex = (2 * (profile.SetPointNumber + profile.NegativeSetPointNumber - 1)) - changedItem.SequenceNumber;
                        // Any exception here, such as an index beyond the point list or a removed
                        // item that is not a CalibrationPointInfo, is swallowed and the change is
                        // not mirrored.
                        profile.Points[changedNegativeIndex].SetPoint = changedItem.SetPoint;
                    }
                    catch { }
                }
                #endregion
            }
            else
                base.OnSetPointChanged(e);
        }

        /// <summary>
        /// 设置高度差修正
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The dialog's results are applied to a clone. A cancelled or closed dialog therefore
            // leaves the current profile untouched, and the clone is simply discarded.
            PressureCalibrationProfile cloneProfile = Profile.Clone() as PressureCalibrationProfile;

            // The dialog starts from the clone's current altitude-correction values: enable flag,
            // height difference, gravity, medium density, molecular mass and gas-medium flag.
            AltitudeDifferenceCorrectionViewModel viewmodel = new
                AltitudeDifferenceCorrectionViewModel(cloneProfile.IsEnableAltitudeCorrection, cloneProfile.DeltaH,
                cloneProfile.GravityAcceleration, cloneProfile.MediumDensity, cloneProfile.RelativeMolecularMass, cloneProfile.IsGasMediume,true);
            // Only an explicit true result applies the changes. Both false and null count as
            // cancel.
            bool? showdialog = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewmodel);
            if (showdialog.HasValue && showdialog.Value)
            {
                // All six values are copied back to the clone before it is published, so Profile
                // is replaced in a single assignment rather than changed field by field.
                cloneProfile.IsEnableAltitudeCorrection = viewmodel.IsEnableAltitudeCorrection;
                cloneProfile.DeltaH = viewmodel.DeltaH;
                cloneProfile.GravityAcceleration = viewmodel.GravityAcceleration;
                cloneProfile.RelativeMolecularMass = viewmodel.RelativeMolecularMass;
                cloneProfile.IsGasMediume = viewmodel.IsGasMediume;
                cloneProfile.MediumDensity = viewmodel.MediumDensity;

                // Assigning the clone replaces the whole profile object. Code holding the previous
                // Profile reference keeps the old, uncorrected values.
                Profile = cloneProfile;
            }
        }

        /// <summary>
        /// 压力控制器稳定条件参考设置
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // Unlike the altitude dialog, the live profile itself is passed in here, not a clone.
            StableConditionConfigViewModel viewModel = new StableConditionConfigViewModel(Profile as PressureCalibrationProfile);
            bool? showdialog = _uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", viewModel);
            // On a true result, the six stability criteria that InitializeCurrentViewModelData
            // loads from the JudgeStable section are written straight onto Profile.
            // IsReferenceJudgeStable is not among them.
            if (showdialog.HasValue && showdialog.Value)
            {
                (Profile as PressureCalibrationProfile).StabilityParameter = viewModel.StabilityParameter;
                (Profile as PressureCalibrationProfile).AllowDeviationParameter = viewModel.AllowDeviationParameter;
                (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = viewModel.IsEnableNegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = viewModel.NegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).LimitDataSize = viewModel.LimitDataSize;
                (Profile as PressureCalibrationProfile).LimitCollectionTime = viewModel.LimitCollectionTime;
            }
        }
    }
}
