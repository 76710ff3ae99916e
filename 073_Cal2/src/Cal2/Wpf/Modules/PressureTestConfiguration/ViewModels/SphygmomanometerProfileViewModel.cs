/*
 * A view model that sets up and edits a sphygmomanometer calibration profile for one test program
 * configuration. The constructor either builds a new profile with fixed defaults or takes the one
 * the base class already holds and turns tapping off. InitializeCurrentViewModelData then picks
 * one of three paths. With calibration records present, it takes the configuration's stored
 * profile. Otherwise it fills process, stability, environment-alarm and business-type settings
 * from SphygmomanometerCalibrationConfig.ini, syncs the range from the first unit under test, and
 * rounds the set points. OnSetPointChanged mirrors edited points on compound symmetric ranges, and
 * the two command overrides edit altitude correction and stability settings through dialogs.
 */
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
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Wpf.Modules.PressureTestConfiguration.Models;
using System.Linq;
using System.Text;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// 血压计
    /// </summary>
    public class SphygmomanometerProfileViewModel : ProfileInfoBaseViewModel
    {
          /// <summary>
        /// 是否自动控制
        /// </summary>
        public bool IsAutomatic
        {
            get { return _IsAutomatic; }
            // The property name is passed as a literal string to the base helper, so renaming the
            // property means updating this string as well.
            set { this.SetPropertyValue<bool>(ref _IsAutomatic, value, "IsAutomatic"); }
        }
        /// <summary>
        /// 当前压控器能否稳定
        /// </summary>
        public bool CanPressureControllerGetStable
        {
            // Read by InitializeCurrentViewModelData: when false, the reference-channel stability
            // flag is forced to true instead of being read from the INI file.
            get { return _CanPressureControllerGetStable; }
            set
            {
                this.SetPropertyValue<bool>(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable");
            }
        }
        /// <summary>
        /// 设定点
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // The direct cast throws if Profile is not a SphygmomanometerCalibrationProfile,
                // and Range.Unit must be non-null. The result is the localized set-point label
                // followed by the range unit name in parentheses.
                string pressureType = ((SphygmomanometerCalibrationProfile)this.Profile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), pressureType);
            }
        }

        /// <summary>
        /// Copied from the global settings once, when each instance is constructed; later changes
        /// to the global value do not reach an existing view model.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;

        /// <summary>
        /// Also taken once at construction; InitializeCurrentViewModelData reads it to decide
        /// whether IsReferenceJudgeStable comes from the INI file or is forced true.
        /// </summary>
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;

        /// <summary>
        /// The base constructor may already supply a Profile; a new one is built here only when it
        /// did not.
        /// </summary>
        public SphygmomanometerProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            // A new profile starts with an empty range. In InitializeCurrentViewModelData, the INI
            // branch that needs a non-empty range therefore skips it and falls to the last branch,
            // unless calibration records exist.
            if (this.Profile == null)
            {
                SphygmomanometerCalibrationProfile profile = new SphygmomanometerCalibrationProfile();
                profile.Range = PressureRange.Empty;
                profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                // The number of positive set points comes from the global sphygmomanometer
                // settings, while the negative count is fixed at zero, so a new profile has no
                // negative points.
                profile.SetPointNumber = GlobalParam.Instance.Sphygmomanometer.SetPointNumber;
                profile.NegativeSetPointNumber = 0;
                // Two cycles and tapping off are fixed defaults for every newly created profile.
                profile.Cycles = 2;
                profile.IsTapping = false;
                // Environment information is filled into the profile by the data access layer
                // before the date and verifier are stamped.
                Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = System.DateTime.Now;
                // Requires a logged-in user; the verifier defaults to that user's full name.
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                this.Profile = profile;
            }
            else
            {
                (this.Profile as PressureCalibrationProfile).IsTapping = false;
            }
        }

        internal override void InitializeCurrentViewModelData()
        {
            // Under the JJG standard, the set-point mode selector is hidden and division is forced
            // to one-way. The last branch below skips its INI division read under JJG, so this
            // value is not overwritten there.
            if (TestConfiguration.Configuration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                this.Profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
            }
            // Only the first unit under test is looked at; with no units, nothing beyond the JJG
            // adjustment above happens.
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                SphygmomanometerInfo sphygmomanometer = TestConfiguration.UUTObjects[0] as SphygmomanometerInfo;
                // If the first unit is not a sphygmomanometer, the method returns early: no INI
                // values are read and no set points are rounded.
                if (sphygmomanometer == null)
                    return;

                var sphygmomanometerProfile = Profile as SphygmomanometerCalibrationProfile;
                if (sphygmomanometerProfile == null)
                    return;

                #region -- 初始化配置数据 --

                // When calibration records exist, the configuration's own profile is used
                // unchanged: no INI values are read and the range is not synced. Only the rounding
                // at the end runs, with that profile's points.
                if (TestConfiguration.CalibrationRecords != null)
                    sphygmomanometerProfile = TestConfiguration.Profile as SphygmomanometerCalibrationProfile;
                else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null && !sphygmomanometerProfile.Range.IsEmpty())
                {
                    #region -- 读取INI配置 --

                    // Every setting is read from the same INI file under CalibrationConfigPath. An
                    // empty or missing value either keeps the profile's current value or, for keys
                    // with an else branch, sets a fixed fallback.
                    string str = string.Empty;
                    //保压
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.CalibritionProcessParam.ToString(), CalibrationConfigKey.KeepPressure.ToString());
                    // The flag becomes true only for the exact text "1". Any other non-empty text
                    // gives false, and an empty value leaves the flag as it was.
                    if (!string.IsNullOrEmpty(str)) { sphygmomanometerProfile.IsKeepPressure = string.Equals(str, "1") ? true : false; }

                    //预加载                    
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.CalibritionProcessParam.ToString(), CalibrationConfigKey.Exercise.ToString());
                    if (!string.IsNullOrEmpty(str)) { sphygmomanometerProfile.EnableExercise = string.Equals(str, "1") ? true : false; }

                    //预加载次数
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.CalibritionProcessParam.ToString(), CalibrationConfigKey.ExerciseCount.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        int value;
                        // A value that does not parse as an integer is ignored, leaving
                        // ExerciseCount unchanged; there is no fallback for a missing key.
                        if (int.TryParse(str, out value)) { sphygmomanometerProfile.ExerciseCount = value; }
                    }

                    //保压时间
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.CalibritionProcessParam.ToString(), CalibrationConfigKey.KeepDuration.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        // If ICStringToDouble fails, KeepDuration keeps its current value; like
                        // the keys above, a missing key has no fallback.
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.KeepDuration = value; }
                    }

                    //应用参考通道稳定性判断条件压力控制器能否稳定
                    if (CanPressureControllerGetStable)
                    {
                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.IsReferenceJudgeStable.ToString());
                        if (!string.IsNullOrEmpty(str))
                        {
                            sphygmomanometerProfile.IsReferenceJudgeStable = string.Equals(str, "1") ? true : false;
                        }
                        else
                        {
                            sphygmomanometerProfile.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        sphygmomanometerProfile.IsReferenceJudgeStable = true;

                    }
                    //参考通道判稳参数
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.StabilityParameter.ToString());
                    // Fallbacks apply only when the key is missing or empty. A present but
                    // unparseable value leaves the property unchanged instead of using 0.5.
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.StabilityParameter = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.StabilityParameter = 0.5;
                    }


                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.AllowDeviationParameter.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.AllowDeviationParameter = value; }
                    }
                    else
                    {
                        // The allowed-deviation fallback is 1.0, against 0.5 for the stability
                        // parameter and the negative allowed deviation.
                        sphygmomanometerProfile.AllowDeviationParameter = 1.0;
                    }
                    //是否启用负压判稳
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.IsEnableNegativeAllowDeviationParameter.ToString());
                    // Negative-pressure deviation judging is off unless the key reads exactly "1".
                    if (!string.IsNullOrEmpty(str)) { sphygmomanometerProfile.IsEnableNegativeAllowDeviationParameter = string.Equals(str, "1") ? true : false; }
                    else { sphygmomanometerProfile.IsEnableNegativeAllowDeviationParameter = false; }
                    //负压判稳参数
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.NegativeAllowDeviationParameter.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.NegativeAllowDeviationParameter = value; }
                    }
                    else
                    {
                        // Used only when negative judging is enabled by the key above; the
                        // fallback is 0.5.
                        sphygmomanometerProfile.NegativeAllowDeviationParameter = 0.5;
                    }


                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.LimitDataSize.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        int value;
                        if (int.TryParse(str, out value)) { sphygmomanometerProfile.LimitDataSize = value; }
                    }
                    else
                    {
                        // Fallback data size is 9 and collection time limit is 3; both are parsed
                        // as integers, so a decimal value such as "9.5" is ignored.
                        sphygmomanometerProfile.LimitDataSize = 9;
                    }


                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.LimitCollectionTime.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        int value;
                        if (int.TryParse(str, out value)) { sphygmomanometerProfile.LimitCollectionTime = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.LimitCollectionTime = 3;
                    }
                    //是否启用检定环境超出范围报警
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.IsEnableEnvironmentInfoOverRangeAlarm.ToString());
                    // Unlike the alarm limits below, the enable flag has no fallback; a missing
                    // key keeps whatever the profile already had.
                    if (!string.IsNullOrEmpty(str)) { sphygmomanometerProfile.IsEnableEnvironmentInfoOverRangeAlarm = string.Equals(str, "1") ? true : false; }
                    //检定环境大气压下限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.AtmosphereAlarmLower.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.AtmosphereAlarmLower = value; }
                    }
                    else
                    {
                        // Alarm limit fallbacks are atmosphere 50 to 110, humidity 0 to 85 and
                        // temperature 19 to 21; each is applied only when its key is missing or
                        // empty.
                        sphygmomanometerProfile.AtmosphereAlarmLower = 50;
                    }
                    //检定环境大气压上限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.AtmosphereAlarmUpper.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.AtmosphereAlarmUpper = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.AtmosphereAlarmUpper = 110;
                    }
                    //检定环境湿度下限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.HumidityAlarmLower.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.HumidityAlarmLower = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.HumidityAlarmLower = 0;
                    }
                    //检定环境湿度上限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.HumidityAlarmUpper.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.HumidityAlarmUpper = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.HumidityAlarmUpper = 85;
                    }
                    //检定环境温度下限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.TemperatureAlarmLower.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.TemperatureAlarmLower = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.TemperatureAlarmLower = 19;
                    }
                    //检定环境温度上限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.TemperatureAlarmUpper.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.TemperatureAlarmUpper = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.TemperatureAlarmUpper = 21;
                    }

                    //业务类型

                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.BusinessType.ToString(), CalibrationConfigKey.Type.ToString());
                    // Business type precedence: a non-zero integer in the INI file, then the
                    // configuration's BusinessTypeID, then Verification. For example, "0" or "abc"
                    // in the INI falls through to the configuration's value.
                    int type = 0;
                    if (!string.IsNullOrEmpty(str) && int.TryParse(str, out type) && type != 0)
                        this.BusinessType = BusinessType.Parse(type);
                    else if(this.TestConfiguration.Configuration !=null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue )
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        this.BusinessType = BusinessType.Verification;
                    // With a null list, the null-conditional result is null, which is not equal to
                    // false, so no replacement happens. If the list lacks the chosen type, its
                    // first entry is used, or the type's default value when the list is empty.
                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        this.BusinessType = BusinessTypeList.FirstOrDefault();
                    }
                    #endregion

                    #region -- 初始化额定范围等数据 --
                    // The profile's range is replaced by the unit's range whenever it is null or
                    // compares unequal under the range type's != operator.
                    if (sphygmomanometerProfile.Range == null || sphygmomanometerProfile.Range != sphygmomanometer.Range)
                    {
                        sphygmomanometerProfile.Range = sphygmomanometer.Range;
                    }
                    #endregion
                }
                else
                {
                    #region -- 读取INI配置 --
                    #region 分度方式

                    string str = string.Empty;
                    // Only this branch reads the division method, and only outside JJG, so the
                    // forced one-way division set above is kept.
                    if(TestConfiguration.Configuration.StandardType!=Cal2.MetrologyBase.IndustryStandardType.JJG)
                    {
                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.SetPoint.ToString(), CalibrationConfigKey.DivisionMethodID.ToString());
                        // int.Parse throws on non-numeric text, unlike the other keys here, which
                        // use TryParse and ignore bad values.
                        if (!string.IsNullOrEmpty(str)) { sphygmomanometerProfile.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(str)); }
                    }
                    #endregion

                    //保压
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.CalibritionProcessParam.ToString(), CalibrationConfigKey.KeepPressure.ToString());
                    // From here on, the keys, fallbacks and business-type logic repeat the branch
                    // above one for one; changing a default means editing it in both branches.
                    if (!string.IsNullOrEmpty(str)) { sphygmomanometerProfile.IsKeepPressure = string.Equals(str, "1") ? true : false; }

                    //预加载                    

                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.CalibritionProcessParam.ToString(), CalibrationConfigKey.Exercise.ToString());
                    if (!string.IsNullOrEmpty(str)) { sphygmomanometerProfile.EnableExercise = string.Equals(str, "1") ? true : false; }

                    //预加载次数

                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.CalibritionProcessParam.ToString(), CalibrationConfigKey.ExerciseCount.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        int value;
                        if (int.TryParse(str, out value)) { sphygmomanometerProfile.ExerciseCount = value; }
                    }

                    //保压时间
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.CalibritionProcessParam.ToString(), CalibrationConfigKey.KeepDuration.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.KeepDuration = value; }
                    }
                    //应用参考通道稳定性判断条件压力控制器能否稳定
                    if (CanPressureControllerGetStable)
                    {
                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.IsReferenceJudgeStable.ToString());
                        if (!string.IsNullOrEmpty(str))
                        {
                            sphygmomanometerProfile.IsReferenceJudgeStable = string.Equals(str, "1") ? true : false;
                        }
                        else
                        {
                            sphygmomanometerProfile.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        sphygmomanometerProfile.IsReferenceJudgeStable = true;

                    }
                    //参考通道判稳参数
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.StabilityParameter.ToString());
                    // Present but unparseable values leave the property unchanged; only a missing
                    // key sets the 0.5 fallback.
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.StabilityParameter = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.StabilityParameter = 0.5;
                    }


                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.AllowDeviationParameter.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.AllowDeviationParameter = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.AllowDeviationParameter = 1.0;
                    }
                    //是否启用负压判稳
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.IsEnableNegativeAllowDeviationParameter.ToString());
                    // True only for the exact text "1"; a missing key turns negative judging off.
                    if (!string.IsNullOrEmpty(str)) { sphygmomanometerProfile.IsEnableNegativeAllowDeviationParameter = string.Equals(str, "1") ? true : false; }
                    else { sphygmomanometerProfile.IsEnableNegativeAllowDeviationParameter = false; }
                    //负压判稳参数
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.NegativeAllowDeviationParameter.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.NegativeAllowDeviationParameter = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.NegativeAllowDeviationParameter = 0.5;
                    }


                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.LimitDataSize.ToString());
                    // Integer keys ignore unparseable text; missing keys fall back to 9 and 3.
                    if (!string.IsNullOrEmpty(str))
                    {
                        int value;
                        if (int.TryParse(str, out value)) { sphygmomanometerProfile.LimitDataSize = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.LimitDataSize = 9;
                    }


                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.JudgeStable.ToString(), CalibrationConfigKey.LimitCollectionTime.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        int value;
                        if (int.TryParse(str, out value)) { sphygmomanometerProfile.LimitCollectionTime = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.LimitCollectionTime = 3;
                    }
                    //是否启用检定环境超出范围报警
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.IsEnableEnvironmentInfoOverRangeAlarm.ToString());
                    // No fallback for the alarm enable flag; the profile's existing value is kept
                    // when the key is absent.
                    if (!string.IsNullOrEmpty(str)) { sphygmomanometerProfile.IsEnableEnvironmentInfoOverRangeAlarm = string.Equals(str, "1") ? true : false; }
                    //检定环境大气压下限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.AtmosphereAlarmLower.ToString());
                    // Environment alarm limits with the same fallbacks as the branch above:
                    // 50/110, 0/85 and 19/21.
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.AtmosphereAlarmLower = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.AtmosphereAlarmLower = 50;
                    }
                    //检定环境大气压上限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.AtmosphereAlarmUpper.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.AtmosphereAlarmUpper = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.AtmosphereAlarmUpper = 110;
                    }
                    //检定环境湿度下限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.HumidityAlarmLower.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.HumidityAlarmLower = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.HumidityAlarmLower = 0;
                    }
                    //检定环境湿度上限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.HumidityAlarmUpper.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.HumidityAlarmUpper = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.HumidityAlarmUpper = 85;
                    }
                    //检定环境温度下限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.TemperatureAlarmLower.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.TemperatureAlarmLower = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.TemperatureAlarmLower = 19;
                    }
                    //检定环境温度上限
                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.EnvironmentOverRangeAlarm.ToString(), CalibrationConfigKey.TemperatureAlarmUpper.ToString());
                    if (!string.IsNullOrEmpty(str))
                    {
                        double value = double.NaN;
                        if (DataConverter.ICStringToDouble(str, out value)) { sphygmomanometerProfile.TemperatureAlarmUpper = value; }
                    }
                    else
                    {
                        sphygmomanometerProfile.TemperatureAlarmUpper = 21;
                    }

                    //业务类型

                    str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "SphygmomanometerCalibrationConfig.ini", CalibrationConfigSection.BusinessType.ToString(), CalibrationConfigKey.Type.ToString());
                    int type = 0;
                    // Same precedence as above: a non-zero INI integer, then the configuration's
                    // BusinessTypeID, then Verification.
                    if (!string.IsNullOrEmpty(str) && int.TryParse(str, out type) && type != 0)
                        this.BusinessType = BusinessType.Parse(type);
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        this.BusinessType = BusinessType.Verification;

                    // Replaced only when a non-null list does not contain the chosen type.
                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        this.BusinessType = BusinessTypeList.FirstOrDefault();
                    }

                    #endregion
                    #region -- 初始化额定范围等数据 --
                    // The range is synced from the unit after the INI values, so a fresh profile's
                    // empty range is replaced by the sphygmomanometer's own range.
                    if (sphygmomanometerProfile.Range == null || sphygmomanometerProfile.Range != sphygmomanometer.Range)
                    {
                        sphygmomanometerProfile.Range = sphygmomanometer.Range;
                    }
                    #endregion
                }
                #endregion
                // Runs in all three branches. In the records branch, sphygmomanometerProfile
                // points to the configuration's profile, so those points are the ones passed to
                // this.Profile.RoundSetPoint.
                this.Profile.RoundSetPoint(sphygmomanometerProfile.Points);
            }
        }

        /// <summary>
        /// Compound ranges are handled here only for symmetric division, where an edit is copied to
        /// the mirrored point. Compound ranges with any other division do nothing, and other ranges
        /// go to the base handler.
        /// </summary>
        internal override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            SphygmomanometerCalibrationProfile SphygmomanometerProfile = this.Profile as SphygmomanometerCalibrationProfile;
            if (SphygmomanometerProfile.Range.RangeType == PressureRangeType.Compound)
            {
                if (SphygmomanometerProfile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    try
                    {
                        // RemovedItems holds the point that was just deselected; with none, there
                        // is nothing to mirror.
                        if (e.RemovedItems.Count < 1)
                            return;
                        CalibrationPointInfo point = (CalibrationPointInfo)e.RemovedItems[0];
                        // The mirror index is 2*(SetPointNumber+NegativeSetPointNumber-1) minus
                        // the sequence number. With 5 positive and 2 negative points, that is 12
                        // minus the sequence number, so point 3 maps to index 9 and point 0 to
                        // index 12.
                        int index = 2 * (SphygmomanometerProfile.SetPointNumber + SphygmomanometerProfile.NegativeSetPointNumber - 1) - point.SequenceNumber;
                        SphygmomanometerProfile.Points[index].SetPoint = point.SetPoint;
                    }
                    catch
                    {
                    }
                }
            }
            else
                base.OnSetPointChanged(e);
        }

        #region -- 命令行处理 ---	

        /// <summary>
        /// The dialog edits a clone, and the profile is replaced only on confirmation. Cancelling
        /// or closing the dialog leaves the current profile untouched.
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            SphygmomanometerCalibrationProfile editProfile = this.Profile.Clone() as SphygmomanometerCalibrationProfile;

            // All six altitude correction values come from the clone; the final true argument is
            // passed as is.
            var vm = new AltitudeDifferenceCorrectionViewModel(editProfile.IsEnableAltitudeCorrection, editProfile.DeltaH, editProfile.GravityAcceleration, editProfile.MediumDensity, editProfile.RelativeMolecularMass, editProfile.IsGasMediume, true);

            bool? ret = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            // ShowDialog returns a nullable bool, so only an explicit true applies the edits; null
            // and false both discard them.
            if (ret.HasValue && ret.Value)
            {
                editProfile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                editProfile.DeltaH = vm.DeltaH;
                editProfile.GravityAcceleration = vm.GravityAcceleration;
                editProfile.RelativeMolecularMass = vm.RelativeMolecularMass;
                editProfile.IsGasMediume = vm.IsGasMediume;
                editProfile.MediumDensity = vm.MediumDensity;
                // The whole edited clone is assigned back, so any other change made to the clone
                // is kept along with the six copied values.
                this.Profile = editProfile;
            }
        }

        /// <summary>
        /// 参考稳定性设置
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // Unlike the altitude command, the dialog gets the live profile rather than a clone,
            // and confirmed values are written straight onto it.
            StableConditionConfigViewModel vm = new StableConditionConfigViewModel(Profile as PressureCalibrationProfile);
            var ret = this._uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", vm);
            // On confirmation, the six stability values are copied back, each through a fresh cast
            // to PressureCalibrationProfile.
            if (ret.HasValue && ret.Value)
            {
                (Profile as PressureCalibrationProfile).StabilityParameter = vm.StabilityParameter;
                (Profile as PressureCalibrationProfile).AllowDeviationParameter = vm.AllowDeviationParameter;
                (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = vm.IsEnableNegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = vm.NegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).LimitDataSize = vm.LimitDataSize;
                (Profile as PressureCalibrationProfile).LimitCollectionTime = vm.LimitCollectionTime;
            }
        }

        #endregion
    }
}
