/*
 * Configures the calibration profile for an atmospheric pressure sensor under test, building on
 * the shared profile view model it inherits from. The constructor supplies a default profile when
 * the base class has none. InitializeCurrentViewModelData then fills the profile's process,
 * stability, altitude-correction, business-type and environment-alarm settings. In a formal test
 * it takes the test configuration's profile as it stands; otherwise it reads an INI file beside
 * the calibration configs. Set-point edits on compound ranges are mirrored to a paired point. Two
 * dialogs edit altitude correction and reference stability, and their results are written back
 * only when the user confirms.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class AtmosphericPressureSensorProfileViewModel : ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Full path of the INI file that every read in InitializeCurrentViewModelData uses. The
        /// file name is appended directly to CalibrationConfigPath with no separator, so that path
        /// must already end in a directory separator. The path is fixed when the view model is
        /// built.
        /// </summary>
        private readonly string CalibrationConfigSavePath = Cal2FileSystem.Instance.CalibrationConfigPath +
                                                            "AtmosphericPressureSensorCalibrationConfig.ini";

        private bool _IsLinearChecked;

        /// <summary>
        /// Holds a copy of the global stable-by-pressure-controller flag taken when the view model
        /// is built. Later changes to GlobalParam do not reach this field; only the IsAutomatic
        /// setter changes it.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;

        /// <summary>
        /// Copy of the global flag taken at construction, and it decides how IsReferenceJudgeStable
        /// is set. When false, reference stability is forced on and the INI key is ignored. When
        /// true, the key is read and a missing key turns it off.
        /// </summary>
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;

        /// <summary>
        ///     是否显示线性选中
        /// </summary>
        public bool IsLinearChecked
        {
            get { return _IsLinearChecked; }
            set { SetPropertyValue(ref _IsLinearChecked, value, "IsLinearChecked"); }
        }

        /// <summary>
        /// Bindable wrapper over the construction-time copy of the global
        /// stable-by-pressure-controller flag; SetPropertyValue raises the change notification
        /// under the name "IsAutomatic".
        /// </summary>
        public bool IsAutomatic
        {
            get { return _IsAutomatic; }
            set { SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic"); }
        }

        /// <summary>
        /// Bindable copy of the global flag. Because InitializeCurrentViewModelData reads this
        /// property rather than GlobalParam, setting it before initialization changes how
        /// IsReferenceJudgeStable is resolved.
        /// </summary>
        public bool CanPressureControllerGetStable
        {
            get { return _CanPressureControllerGetStable; }
            set { SetPropertyValue(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable"); }
        }

        /// <summary>
        /// Column title for the set-point column, built from the localized label and the unit name
        /// of the profile's range. For example, a range whose unit name is "kPa" gives
        /// "&lt;label&gt; (kPa)". The getter casts Profile to PressureCalibrationProfile each time
        /// it is read, so Profile must be of that type whenever the title is bound.
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                string unitName =
                    ((PressureCalibrationProfile) Profile).Range.Unit.Name;
                return string.Format("{0} ({1})",
                    LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unitName);
            }
        }

        /// <summary>
        /// Lets the base class load or assign a profile from the test configuration first. A
        /// default atmospheric-sensor profile is built only when that leaves Profile null.
        /// </summary>
        public AtmosphericPressureSensorProfileViewModel(
            TestProgramConfiguration testConfiguration) : base(testConfiguration)
        {
            if (Profile == null)
            {
                // The new profile starts with an empty pressure range and symmetric point
                // division. Its set-point count comes from the global atmospheric-sensor settings,
                // and it uses two negative set points and two cycles. Later,
                // InitializeCurrentViewModelData may replace the range with the unit under test's
                // range.
                var profile = new AtmosphericPressureSensorCalibrationProfile();
                profile.Range = PressureRange.Empty;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber;
                profile.NegativeSetPointNumber = 2;
                profile.Cycles = 2;

                // GlobalDAO fills the profile's environment information before the date and
                // verifier are stamped. The calibration date is the current local time, and the
                // verifier is the logged-in user's full name.
                GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = DateTime.Now;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;

                Profile = profile;
            }

            // Set on every construction, whether the profile was created here or supplied by the
            // base class, so the linear option always starts checked.
            IsLinearChecked = true;
        }

        /// <summary>
        /// 初始化当前视图模型的数据
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // Under the JJG standard the set-point mode selector is hidden and the division method
            // is forced to Symmetric. The INI DivisionMethodID key is also skipped later in this
            // case, so the symmetric setting cannot be overridden there.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            // All further loading needs at least one unit under test. With an empty or null list
            // the method stops here, and RoundSetPoint is not called.
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                // Only the first unit under test is consulted. If it is not an atmospheric
                // pressure sensor, or if Profile is not a pressure profile, the method returns
                // before any setting is loaded or rounded.
                var pUUTInfo = TestConfiguration.UUTObjects[0] as AtmosphericPressureSensorInfo;
                if (pUUTInfo == null)
                    return;

                var prgConfig = Profile as PressureCalibrationProfile;
                if (prgConfig == null)
                    return;

								// Three sources are chosen in turn. If calibration records exist
								// (a formal test), prgConfig is switched to the test
								// configuration's own profile and no INI values are read. Next, if
								// the first unit has saved profile data and the current range is
								// non-empty, INI settings are applied but the range is left alone.
								// In every other case INI settings are applied, the division
								// method may be read, and the range is synced to the unit's range.
								if (TestConfiguration.CalibrationRecords != null)//正式测试 
									prgConfig = TestConfiguration.Profile as PressureCalibrationProfile;
								else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null && !prgConfig.Range.IsEmpty())
                //12.7.27 增加：另存模板如果range相同则不进行覆盖
                {
                    // Each key below follows one pattern: an empty or missing value leaves the
                    // profile property unchanged unless an else branch sets a default. A non-empty
                    // value that fails to parse also leaves the property unchanged, and the
                    // default is not applied in that case.
                    string judgestr = string.Empty;//ini判断字符串
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "OverPressure");
                    // Boolean keys count only the exact text "1" as true. Any other non-empty
                    // value, such as "true" or "0", sets the flag to false.
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsOverPressure = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam",
                        "OverPressure2");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsOverPressure2 = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam",
                        "IsSwitchMeasureMode");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsSwitchMeasureMode = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.EnableExercise = judgestr == "1" ? true : false;
                    // Integers are parsed with int.TryParse. A value such as "3.5" fails, so
                    // ExerciseCount keeps its earlier value.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        int Exercise_iVal;
                        if (int.TryParse(judgestr, out Exercise_iVal))
                            prgConfig.ExerciseCount = Exercise_iVal;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double OverDuration_Val = double.NaN;
                        // Floating-point values go through DataConverter.ICStringToDouble. The NaN
                        // initial value is never stored, because the assignment happens only when
                        // the conversion reports success.
                        if (DataConverter.ICStringToDouble(judgestr, out OverDuration_Val))
                            prgConfig.OverDuration = OverDuration_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam",
                        "OverDuration2");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double OverDuration_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out OverDuration_Val))
                            prgConfig.OverDuration2 = OverDuration_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "OverPercent");
                    if (!String.IsNullOrEmpty(judgestr))
                    {
                        double OverPercent_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out OverPercent_Val))
                            prgConfig.OverPercent = OverPercent_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "OverPercent2");
                    if (!String.IsNullOrEmpty(judgestr))
                    {
                        double OverPercent_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out OverPercent_Val))
                            prgConfig.OverPercent2 = OverPercent_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam",
                        "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsDefaultDescEqualAsc = judgestr == "1" ? true : false;

                    //12.8.20 判断参考端是否为大气压控制器 如果不是的话就不情况稳定性判断的参数
                    if (CanPressureControllerGetStable)
                    {
                        // Reached only when the pressure controller can report stability. Here a
                        // missing key turns reference stability judging off, while a present key
                        // follows the "1" rule.
                        judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable",
                            "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(judgestr))
                        {
                            prgConfig.IsReferenceJudgeStable = judgestr == "1" ? true : false;
                        }
                        else
                        {
                            prgConfig.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        // When the controller cannot report stability, reference stability judging
                        // is always enabled, whatever the INI file holds.
                        prgConfig.IsReferenceJudgeStable = true;
                    }
                    // Unlike the process parameters above, the stability settings get fixed
                    // defaults when their keys are missing. For example, a file without
                    // StabilityParameter gives 0.01, and the default AllowDeviationParameter is
                    // 1.0.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double StabilityParameter_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out StabilityParameter_Val))
                            prgConfig.StabilityParameter = StabilityParameter_Val;
                    }
                    else
                    {
                        prgConfig.StabilityParameter = 0.01;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable",
                        "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double AllowDeviationParameter_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out AllowDeviationParameter_Val))
                            prgConfig.AllowDeviationParameter = AllowDeviationParameter_Val;
                    }
                    else
                    {
                        prgConfig.AllowDeviationParameter = 1.0;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable",
                        "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsEnableNegativeAllowDeviationParameter = judgestr == "1" ? true : false;
                    else
                        prgConfig.IsEnableNegativeAllowDeviationParameter = false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable",
                        "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double NegativeAllowDeviationParameter_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out NegativeAllowDeviationParameter_Val))
                            prgConfig.NegativeAllowDeviationParameter = NegativeAllowDeviationParameter_Val;
                    }
                    else
                    {
                        prgConfig.NegativeAllowDeviationParameter = 0.01;
                    }
                    // With no LimitDataSize key the default is 9 and LimitCollectionTime defaults
                    // to 3. An unparseable value keeps whatever the profile held before.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        int LimitDataSize_iVal;
                        if (int.TryParse(judgestr, out LimitDataSize_iVal))
                            prgConfig.LimitDataSize = LimitDataSize_iVal;
                    }
                    else
                    {
                        prgConfig.LimitDataSize = 9;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        int LimitCollectionTime_iVal;
                        if (int.TryParse(judgestr, out LimitCollectionTime_iVal))
                            prgConfig.LimitCollectionTime = LimitCollectionTime_iVal;
                    }
                    else
                    {
                        prgConfig.LimitCollectionTime = 3;
                    }

                    // The altitude-correction keys have no defaults. A missing key keeps the
                    // profile's current value, which may have come from the saved template.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection",
                        "IsEnableAltitudeCorrection");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsEnableAltitudeCorrection = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection", "IsGasMediume");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsGasMediume = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection", "DeltaH");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double DeltaH_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out DeltaH_Val))
                            prgConfig.DeltaH = DeltaH_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection",
                        "GravityAcceleration");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double GravityAcceleration_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out GravityAcceleration_Val))
                            prgConfig.GravityAcceleration = GravityAcceleration_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection", "MediumDensity");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double MediumDensity_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out MediumDensity_Val))
                            prgConfig.MediumDensity = MediumDensity_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection",
                        "RelativeMolecularMass");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        int RelativeMolecularMass_iVal;
                        if (int.TryParse(judgestr, out RelativeMolecularMass_iVal))
                            prgConfig.RelativeMolecularMass = RelativeMolecularMass_iVal;
                    }

                    // The business type is resolved in order: a non-zero INI Type value; otherwise
                    // the configuration's BusinessTypeID; otherwise Verification. A Type of "0",
                    // or one that does not parse, falls through to none of these, so the current
                    // BusinessType stays. For example, "0" keeps the existing selection.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "BusinessType", "Type");
                    int iBusinessType = 0;
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        if (int.TryParse(judgestr, out iBusinessType))
                        {
                            if (iBusinessType != 0)
                                BusinessType = BusinessType.Parse(iBusinessType);
                        }
                    }
                    else if (TestConfiguration.Configuration != null)
                    {
                        // Used only when the INI Type key is empty. If the configuration exists
                        // but has no BusinessTypeID, BusinessType is not changed.
                        if (TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        {
                                BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                        }
                      
                    }
                    else
                    {
                        // Verification is chosen only when the INI key is empty and the test
                        // configuration has no Configuration object.
                        BusinessType = BusinessType.Verification;//初始化 默认为检定
                    }

                    // When the list exists and lacks the resolved type, the first entry is taken,
                    // or null if the list is empty. When the list is null the comparison is null
                    // == false, which is false, so no adjustment is made.
                    if (BusinessTypeList?.Contains(BusinessType) == false)
                    {
                        BusinessType = BusinessTypeList.FirstOrDefault();
                    }


					//    14.04.30配置文件的界面常规设置单独放置
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    // The environment alarm flag has no default, but each of the six bounds below
                    // gets one when its key is missing.
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsEnableEnvironmentInfoOverRangeAlarm = judgestr == "1" ? true : false;

                    // The default bounds are 50 and 110 for atmosphere, 0 and 85 for humidity, and
                    // 19 and 21 for temperature. They are the same in both INI branches.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.AtmosphereAlarmLower = Val;
                    }
                    else
                    {
                        prgConfig.AtmosphereAlarmLower = 50;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.AtmosphereAlarmUpper = Val;
                    }
                    else
                    {
                        prgConfig.AtmosphereAlarmUpper = 110;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.HumidityAlarmLower = Val;
                    }
                    else
                    {
                        prgConfig.HumidityAlarmLower = 0;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.HumidityAlarmUpper = Val;
                    }
                    else
                    {
                        prgConfig.HumidityAlarmUpper = 85;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.TemperatureAlarmLower = Val;
                    }
                    else
                    {
                        // The temperature bounds follow the same rule as the others: a missing key
                        // uses the default, and an unparseable value keeps the earlier one.
                        prgConfig.TemperatureAlarmLower = 19;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.TemperatureAlarmUpper = Val;
                    }
                    else
                    {
                        prgConfig.TemperatureAlarmUpper = 21;
                    }

                }
                else
                {
                    //14.04.30配置文件的常规设置单独放置
                    //设定点模式 只在配置文件中保存一次
                    string judgestr = string.Empty;//ini判断字符串
                    //首先从配置文件中读取设定点稳定模式
                    if (TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                    {
                        // The stored division method is applied only outside JJG, so the Symmetric
                        // value forced at the top of the method stays in place for that standard.
                        judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "SetPoint", "DivisionMethodID");
                        if (!string.IsNullOrEmpty(judgestr))
                            prgConfig.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(judgestr));
                    }
                    // From here the same process, stability, altitude, business-type and alarm
                    // keys are read as in the template branch, with the same defaults. This branch
                    // additionally loads the division method first and syncs the range at the end.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsOverPressure = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam",
                        "OverPressure2");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsOverPressure2 = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam",
                        "IsSwitchMeasureMode");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsSwitchMeasureMode = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        int ExerciseCount_iVal;
                        if (int.TryParse(judgestr, out ExerciseCount_iVal))
                            prgConfig.ExerciseCount = ExerciseCount_iVal;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.EnableExercise = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double OverDuration_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out OverDuration_Val))
                            prgConfig.OverDuration = OverDuration_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam",
                        "OverDuration2");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double OverDuration_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out OverDuration_Val))
                            prgConfig.OverDuration2 = OverDuration_Val;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "OverPercent");
                    if (!String.IsNullOrEmpty(judgestr))
                    {
                        double OverPercent_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out OverPercent_Val))
                            prgConfig.OverPercent = OverPercent_Val;

                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam", "OverPercent2");
                    if (!String.IsNullOrEmpty(judgestr))
                    {
                        double OverPercent_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out OverPercent_Val))
                            prgConfig.OverPercent2 = OverPercent_Val;

                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "CalibritionProcessParam",
                        "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsDefaultDescEqualAsc = judgestr == "1" ? true : false;

                    //12.8.20 判断参考端是否为大气压控制器 如果不是的话就不情况稳定性判断的参数
                    if (CanPressureControllerGetStable)
                    {
                        // The same rule as the template branch applies: stability is read from the
                        // file only when the controller can report it, and is otherwise forced on.
                        judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable",
                            "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(judgestr))
                        {
                            prgConfig.IsReferenceJudgeStable = judgestr == "1" ? true : false;
                        }
                        else
                        {
                            prgConfig.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        prgConfig.IsReferenceJudgeStable = true;
                    }
                    // These stability defaults match the template branch (0.01, 1.0, false, 0.01,
                    // 9 and 3), so the two branches stay consistent when the file lacks the keys.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double StabilityParameter_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out StabilityParameter_Val))
                            prgConfig.StabilityParameter = StabilityParameter_Val;
                    }
                    else
                    {
                        prgConfig.StabilityParameter = 0.01;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable",
                        "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double AllowDeviationParameter_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out AllowDeviationParameter_Val))
                            prgConfig.AllowDeviationParameter = AllowDeviationParameter_Val;
                    }
                    else
                    {
                        prgConfig.AllowDeviationParameter = 1.0;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable",
                        "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsEnableNegativeAllowDeviationParameter = judgestr == "1" ? true : false;
                    else
                        prgConfig.IsEnableNegativeAllowDeviationParameter = false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable",
                        "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double NegativeAllowDeviationParameter_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out NegativeAllowDeviationParameter_Val))
                            prgConfig.NegativeAllowDeviationParameter = NegativeAllowDeviationParameter_Val;
                    }
                    else
                    {
                        prgConfig.NegativeAllowDeviationParameter = 0.01;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        int LimitDataSize_iVal;
                        if (int.TryParse(judgestr, out LimitDataSize_iVal))
                            prgConfig.LimitDataSize = LimitDataSize_iVal;
                    }
                    else
                    {
                        prgConfig.LimitDataSize = 9;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        int LimitCollectionTime_iVal;
                        if (int.TryParse(judgestr, out LimitCollectionTime_iVal))
                            prgConfig.LimitCollectionTime = LimitCollectionTime_iVal;
                    }
                    else
                    {
                        prgConfig.LimitCollectionTime = 3;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection",
                        "IsEnableAltitudeCorrection");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsEnableAltitudeCorrection = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection", "IsGasMediume");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsGasMediume = judgestr == "1" ? true : false;
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection", "DeltaH");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double DeltaH_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out DeltaH_Val))
                            prgConfig.DeltaH = DeltaH_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection",
                        "GravityAcceleration");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double GravityAcceleration_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out GravityAcceleration_Val))
                            prgConfig.GravityAcceleration = GravityAcceleration_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection", "MediumDensity");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double MediumDensity_Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out MediumDensity_Val))
                            prgConfig.MediumDensity = MediumDensity_Val;
                    }
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "AltitudeCorrection",
                        "RelativeMolecularMass");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        int RelativeMolecularMass_iVal;
                        if (int.TryParse(judgestr, out RelativeMolecularMass_iVal))
                            prgConfig.RelativeMolecularMass = RelativeMolecularMass_iVal;
                    }

                    // The business type is resolved in the same order as the template branch. The
                    // extra null check on BusinessTypeID has the same effect as the HasValue test
                    // inside it.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "BusinessType", "Type");
                    int ibusiness = 0;
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        if (int.TryParse(judgestr, out ibusiness))
                        {
                            if (ibusiness != 0)
                                BusinessType = BusinessType.Parse(ibusiness);
                        }
                    }
                    else if (TestConfiguration.Configuration != null)
                    {
                        if (TestConfiguration.Configuration.BusinessTypeID != null)
                        {
                            if (TestConfiguration.Configuration.BusinessTypeID.HasValue)
                            {

                                BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                            }
                        }
                    }
                    else
                    {
                        BusinessType = BusinessType.Verification;//初始化 默认为检定

                    }

                    // Guards against a business type that the selectable list does not offer,
                    // using the same first-entry fallback as the template branch.
                    if (BusinessTypeList?.Contains(BusinessType) == false)
                    {
                        BusinessType = BusinessTypeList.FirstOrDefault();
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(judgestr))
                        prgConfig.IsEnableEnvironmentInfoOverRangeAlarm = judgestr == "1" ? true : false;

                    // Environment alarm bounds and their defaults mirror those in the template
                    // branch.
                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.AtmosphereAlarmLower = Val;
                    }
                    else
                    {
                        prgConfig.AtmosphereAlarmLower = 50;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.AtmosphereAlarmUpper = Val;
                    }
                    else
                    {
                        prgConfig.AtmosphereAlarmUpper = 110;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.HumidityAlarmLower = Val;
                    }
                    else
                    {
                        prgConfig.HumidityAlarmLower = 0;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.HumidityAlarmUpper = Val;
                    }
                    else
                    {
                        prgConfig.HumidityAlarmUpper = 85;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.TemperatureAlarmLower = Val;
                    }
                    else
                    {
                        prgConfig.TemperatureAlarmLower = 19;
                    }

                    judgestr = INIFile.ReadINIValue(CalibrationConfigSavePath, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");

                    if (!string.IsNullOrEmpty(judgestr))
                    {
                        double Val = double.NaN;
                        if (DataConverter.ICStringToDouble(judgestr, out Val))
                            prgConfig.TemperatureAlarmUpper = Val;
                    }
                    else
                    {
                        prgConfig.TemperatureAlarmUpper = 21;
                    }

                    // Only in this branch is the profile range replaced by the unit under test's
                    // range, when the range is null or != reports a difference. A saved template
                    // with a non-empty range goes through the middle branch and keeps its own
                    // range.
                    if (prgConfig.Range == null || prgConfig.Range != pUUTInfo.Range)
                    {
                        prgConfig.Range = pUUTInfo.Range;
                    }
                }
                // Rounding uses prgConfig's points. In a formal test these belong to
                // TestConfiguration.Profile rather than Profile, so that profile's points are the
                // ones passed to Profile.RoundSetPoint.
                Profile.RoundSetPoint(prgConfig.Points);
            }
        }

        /// <summary>
        /// 设定点变换时触发事件
        /// 气压的阳压和负压时的对称设定点特殊处理(负压的满量程设定点处理)
        /// 只在正压和负压的条件下才进行特殊处理
        /// 其他的压力条件下不做处理
        /// </summary>
        /// <param name="e"></param>
        internal override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            // Handles a selection change in the set-point list. Special handling applies only to
            // compound ranges that use symmetric division; every other case goes to the base
            // handler.
            var profile = Profile as PressureCalibrationProfile;

            if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                if (profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    try
                    {
                        // With nothing removed from the selection there is no value to mirror, so
                        // the method returns without touching the points.
                        if (e.RemovedItems.Count < 1)
                            return;
                        var oldValue = (CalibrationPointInfo) e.RemovedItems[0];
                        // The target index mirrors the removed item's sequence number across the
                        // whole point list. For example, with SetPointNumber 6 and
                        // NegativeSetPointNumber 2, the sum is 2*(6+2-1) = 14, so sequence number
                        // 3 maps to index 11 and sequence number 11 maps back to 3.
                        var idx = 2*(profile.SetPointNumber + profile.NegativeSetPointNumber - 1) - oldValue.SequenceNumber;
                        // Copies the removed item's set point onto the mirrored point, so the
                        // paired points on either side stay equal. Any exception here, such as an
                        // index outside Points or a removed item that is not a
                        // CalibrationPointInfo, is caught and ignored.
                        profile.Points[idx].SetPoint = oldValue.SetPoint;
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // Non-compound ranges use the base class handling unchanged.
                base.OnSetPointChanged(e);
            }
        }

        /// <summary>
        /// 新建高度差修正.
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The dialog works on a clone, so cancelling leaves the current Profile object and its
            // altitude values untouched.
            var profile = Profile.Clone() as PressureCalibrationProfile;
            // The dialog view model starts from the clone's enable flag, height difference,
            // gravity acceleration and relative molecular mass. The gas-medium flag and medium
            // density are not passed in, but they are read back from the dialog on confirm.
            var viewModel = new AltitudeDifferenceCorrectionViewModel(
                profile.IsEnableAltitudeCorrection,
                profile.DeltaH,
                profile.GravityAcceleration,
                profile.RelativeMolecularMass, true);

            // ShowDialog returns a nullable result. Only an explicit true counts as confirmation;
            // false or null discards the edits.
            var dialogResult =
                _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel);

            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The six altitude-correction values are copied from the dialog into the clone.
                // This includes IsGasMediume and MediumDensity, which the dialog received no
                // starting value for.
                profile.IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                profile.DeltaH = viewModel.DeltaH;
                profile.GravityAcceleration = viewModel.GravityAcceleration;
                profile.RelativeMolecularMass = viewModel.RelativeMolecularMass;
                profile.IsGasMediume = viewModel.IsGasMediume;
                profile.MediumDensity = viewModel.MediumDensity;
                // Replaces Profile with the edited clone rather than changing the existing object,
                // so anything that holds the previous profile reference keeps the old values.
                Profile = profile;
            }
        }

        /// <summary>
        /// 参考标准稳定性配置.
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // Unlike the altitude dialog, this one receives the live Profile object rather than a
            // clone.
            var viewModel = new StableConditionConfigViewModel(
                Profile as PressureCalibrationProfile);

            // Only an explicit true result writes the six stability values (stability, allowed
            // deviation, negative deviation flag and value, data size and collection time) back
            // onto Profile. Each write casts Profile to PressureCalibrationProfile separately.
            var dialogResult =
                _uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", viewModel);

            if (dialogResult.HasValue && dialogResult.Value)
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
