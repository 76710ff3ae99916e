/*
 * Builds and edits the calibration profile for a pressure scanner under test. The constructor
 * supplies a default profile when the base class has none. InitializeCurrentViewModelData then
 * picks one of three sources for the profile: saved calibration records, a UUT's history profile,
 * or a fresh setup derived from the UUT's accuracy and range. The last two read process, stability
 * and altitude settings from an ini file through GetProfileFromHistoryConfig and choose a
 * BusinessType, and the ini settings are also applied to every sub-range profile before the set
 * points are rounded. The dialog methods copy user edits back into Profile, and OnSetPointChanged
 * keeps the mirrored point of a symmetric compound range in step with an edited one.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Everything here reads Profile through casts to PressureScannerCalibrationProfile or
    /// PressureCalibrationProfile, so the profile held by the base class is expected to be one of
    /// those types.
    /// </summary>
    public class PressureScannerProfileViewModel : ProfileInfoBaseViewModel
    {
        #region Constructor

        /// <summary>
        /// The base constructor may already set Profile from the program configuration. A default
        /// profile is built only when it did not. That default uses an empty range, symmetric
        /// division, the global set point count, 2 negative set points and one cycle, and it is
        /// stamped with the current time and the logged-in user's full name.
        /// </summary>
        public PressureScannerProfileViewModel(TestProgramConfiguration programConfiguration)
            : base(programConfiguration)
        {
            if (this.Profile == null)
            {
                PressureScannerCalibrationProfile profile = new PressureScannerCalibrationProfile();
                profile.Range = PressureRange.Empty;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 2;
                profile.Cycles = 1;

                GlobalDAO.GetEnvironmentInfo(profile);   //初始化环境信息
                profile.CalibrationDate = DateTime.Now;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                this.Profile = profile;
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// 获取设定点标签的文本。
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // The title is the localized set point label followed by the range unit in
                // brackets. For a unit named kPa it reads as the label text plus " (kPa)". It
                // needs the profile's Range and Unit to be non-null.
                string unitName = (Profile as PressureScannerCalibrationProfile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unitName);
            }
        }

        private bool _IsShowDefaultDescEqualAsc = true;  //只有压力扫描阀默认状态向下校准等于向上校准的情况才能在校准配置中选择控制项，对环连接方式进行校准时，要求阀芯默认状态向下校准等于向上校准。
        /// <summary>
        /// 获取或设置是否显示默认状态向下校准等于向上校准。
        /// </summary>
        public bool IsShowDefaultDescEqualAsc
        {
            get { return this._IsShowDefaultDescEqualAsc; }
            set
            {
                // The property name passed as a string has to match the property exactly, or bound
                // controls will not see the change notification.
                this.SetPropertyValue(ref _IsShowDefaultDescEqualAsc, value, "IsShowDefaultDescEqualAsc");
            }
        }

        private bool _IsShowExercise = true;
        /// <summary>
        /// 获取或设置是否显示Exercise。
        /// </summary>
        public bool IsShowExercise
        {
            get { return this._IsShowExercise; }
            set
            {
                // Defaults to true and changes only through this setter, which raises change
                // notification the same way as the other flags.
                this.SetPropertyValue(ref _IsShowExercise, value, "IsShowExercise");
            }
        }
        
        /// <summary>
        /// The value is copied from GlobalParam once, when the view model is constructed. Later
        /// changes to the global flag do not reach this instance unless the setter is called.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;
        /// <summary>
        /// 获取或设置是否为自动化方式。
        /// </summary>
        public bool IsAutomatic
        {
            get { return this._IsAutomatic; }
            set
            {
                this.SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic");
            }
        }

        /// <summary>
        /// GetProfileFromHistoryConfig reads this flag to decide whether IsReferenceJudgeStable
        /// comes from the ini file or is forced to true.
        /// </summary>
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;  //用于控制台产生是否参考标准器压力稳定条件选项
        /// <summary>
        /// 获取或设置压力控制器是否产生压力稳定信号。
        /// </summary>
        public bool CanPressureControllerGetStable
        {
            get { return _CanPressureControllerGetStable; }
            set
            {
                this.SetPropertyValue(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs after construction to fill the profile for the current test configuration. The
        /// early returns for a non-scanner UUT or a non-scanner profile also skip the final set
        /// point rounding.
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // Under the JJG standard the division method is forced back to symmetric, whatever the
            // profile held before.
            if (this.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                this.IsSetPointModeVisible = false;  //压力控制器暂时隐藏此选项
                Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            // With no UUT objects, none of the profile loading runs and control goes straight to
            // rounding the set points.
            if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0)
            {
                // Only the first UUT is examined. Its accuracy and range drive the new-setup
                // branch below.
                PressureScannerInfo info = this.TestConfiguration.UUTObjects[0] as PressureScannerInfo;
                if (info == null)
                {
                    return;
                }

                PressureScannerCalibrationProfile profiles = Profile as PressureScannerCalibrationProfile;

                if (profiles == null)
                {
                    return;
                }

                // String.Concat adds no separator, so CalibrationConfigPath is expected to end
                // with a directory separator for the ini file to be found.
                string pressureScannerCalConfigPath = String.Concat(
                    Cal2FileSystem.Instance.CalibrationConfigPath, @"PressureScannerCalibrationConfig.ini");
                // When calibration records exist, the local variable switches to the test
                // configuration's profile. The top-level ini overlay is skipped, and only the
                // sub-range loop below still reads the ini. Profile itself is not reassigned here.
                if (this.TestConfiguration.CalibrationRecords != null) //从创建数据库记录的序列化文件中反序列化
                {
                    profiles = this.TestConfiguration.Profile as PressureScannerCalibrationProfile;
                }
                else if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0
                                    && this.TestConfiguration.UUTObjects[0].UUT.CalProfileData != null
                                    && (profiles.Range != null && !profiles.Range.IsEmpty()))  //从连接的历史记录中反序列化
                {
                    //根据ini配置文件中的校准配置初始化PressureScannerCalibrationProfile对象
                    GetProfileFromHistoryConfig(profiles, pressureScannerCalConfigPath);
                    // The business type is chosen in priority order: an ini Type that parses to a
                    // non-zero integer, then the configuration's BusinessTypeID, then
                    // Verification. For example, "Type=0" or "Type=abc" falls through to the
                    // configuration value.
                    string bzValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "BusinessType", "Type");
                    int type = 0;
                    if (!string.IsNullOrEmpty(bzValue) && int.TryParse(bzValue, out type) && type != 0)
                    {                           
                        this.BusinessType = BusinessType.Parse(type);
                    }
                    else if (this.TestConfiguration.Configuration != null &&
                            this.TestConfiguration.Configuration.BusinessTypeID != null)
                    {
                        this.BusinessType =
                            BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    }
                    else
                    {
                        this.BusinessType = BusinessType.Verification;
                    }

                    // A null BusinessTypeList makes the comparison null rather than false, so the
                    // chosen type is kept. A list that lacks the type replaces it with the list's
                    // first entry.
                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                    }
                }
                else  //新建UUT
                {   
                    //设置压力扫描阀校准类型为零点1%accuracy
                    if (info.Accuracy.FSPercent >= 0.1)
                    {
                        // An accuracy of 0.1 %FS or larger uses the ZeroPointOne set point count,
                        // and anything smaller, such as 0.05, uses the ZeroPointZeroFive count.
                        // Cycles are overridden only when the product company equals the value
                        // checked here. Otherwise the profile keeps its existing cycle count.
                        profiles.SetPointNumber = 
                            GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber;
                        if (ACalProductInfo.Company == CompanyName.System_M)
                        {
                            profiles.Cycles = 
                                GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles;
                        }
                    }
                    else
                    {
                        profiles.SetPointNumber = 
                            GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber;
                        if (ACalProductInfo.Company == CompanyName.System_M)
                        {
                            profiles.Cycles = 
                                GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles;
                        }
                    }

                    //根据ini配置文件中的校准配置初始化PressureScannerCalibrationProfile对象
                    GetProfileFromHistoryConfig(profiles, pressureScannerCalConfigPath);
                    // The ini overlay and business type choice repeat the history branch, but they
                    // run after the accuracy-based defaults, so ini values win over those
                    // defaults. The range is reset to the UUT's range afterwards, so the UUT's
                    // range takes precedence in a new setup.
                    string bzValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "BusinessType", "Type");
                    int type = 0;

                    if (!string.IsNullOrEmpty(bzValue) && int.TryParse(bzValue, out type) && type != 0)
                    {                           
                        this.BusinessType = BusinessType.Parse(type);
                    }
                    else if (this.TestConfiguration.Configuration != null &&
                            this.TestConfiguration.Configuration.BusinessTypeID != null)
                    {
                        this.BusinessType =
                            BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    }
                    else
                    {
                        this.BusinessType = BusinessType.Verification;
                    }

                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                    }

                    //校准量程为空或是在配置文件中保存的与UUT的量程不一致
                    if (profiles.Range == null || profiles.Range != info.Range)
                    {
                        //用UUT的量程将校准量程初始化
                        profiles.Range = info.Range;
                    }
                }                               

                // Each sub-range gets the same ini settings as the parent profile. This step runs
                // in all three branches, and the null check covers the records branch, where the
                // cast can yield null.
                if (profiles != null && profiles.SubRangeProfiles?.Count > 0)
                {
                    foreach (PressureScannerSubRangeCalibrationProfile subProfile in profiles.SubRangeProfiles)
                    {
                        GetProfileFromHistoryConfig(subProfile, pressureScannerCalConfigPath);
                    }
                }
            }

            // Rounding is applied to Profile's points, not to the local variable. In the records
            // branch these can be different objects.
            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// Copies the settings stored in the ini file onto the given profile. A boolean key counts
        /// as true only when its value is exactly "1". A numeric value that fails to parse leaves
        /// the existing value untouched. Missing keys keep the current values in the process and
        /// altitude sections, but they reset to fixed defaults in most of the JudgeStable section.
        /// </summary>
        private void GetProfileFromHistoryConfig(PressureCalibrationProfile profile, string pressureScannerCalConfigPath)
        {
            #region 加压

            string strValue = string.Empty;
            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "CalibritionProcessParam", "OverPressure");
            // Any other non-empty text, such as "0" or "true", sets false. An empty or missing
            // value leaves the flag as it was.
            if (!string.IsNullOrEmpty(strValue)) profile.IsOverPressure = (strValue == @"1") ? true : false;

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "CalibritionProcessParam", "Exercise");
            if (!string.IsNullOrEmpty(strValue)) profile.EnableExercise = (strValue == @"1") ? true : false;

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "CalibritionProcessParam", "ExerciseCount");
            if (!string.IsNullOrEmpty(strValue))
            {
                int value;
                // A non-integer value such as "3.5" fails to parse and leaves ExerciseCount
                // unchanged.
                if (int.TryParse(strValue, out value)) profile.ExerciseCount = value;
            }

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "CalibritionProcessParam", "OverDuration");
            if (!string.IsNullOrEmpty(strValue))
            {
                double value = double.NaN;
                // OverDuration is assigned only when the conversion reports success, so the NaN
                // initial value never reaches the profile.
                if (DataConverter.ICStringToDouble(strValue, out value)) profile.OverDuration = value;
            }

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "CalibritionProcessParam", "OverPercent");
            if (!string.IsNullOrEmpty(strValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out value)) profile.OverPercent = value;
            }

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "CalibritionProcessParam", "IsDefaultDescEqualAsc");
            // Follows the same "1"-only rule as the other flags and does not touch the
            // IsShowDefaultDescEqualAsc view property.
            if (!string.IsNullOrEmpty(strValue)) profile.IsDefaultDescEqualAsc = (strValue == @"1") ? true : false;

            // When the controller can give a stable signal, the ini decides and a missing key
            // means false. Otherwise reference stability judging is forced on, regardless of the
            // file.
            if (CanPressureControllerGetStable)
            {
                strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "JudgeStable",
                                                           "IsReferenceJudgeStable");

                if (!string.IsNullOrEmpty(strValue))
                {
                    profile.IsReferenceJudgeStable = (strValue == "1");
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

            // Unlike the process keys, a missing value here resets to 0.01. A present but
            // unparseable value still keeps the existing value.
            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "JudgeStable", "StabilityParameter");
            if (!string.IsNullOrEmpty(strValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out value)) profile.StabilityParameter = value;
            }
            else
            {
                profile.StabilityParameter = 0.01;
            }

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "JudgeStable", "AllowDeviationParameter");
            if (!string.IsNullOrEmpty(strValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out value)) profile.AllowDeviationParameter = value;
            }
            else
            {
                // A missing allowed deviation is reset to 1.
                profile.AllowDeviationParameter = 1;
            }

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            // A missing key disables the negative deviation limit rather than keeping the previous
            // setting.
            if (!string.IsNullOrEmpty(strValue)) profile.IsEnableNegativeAllowDeviationParameter = (strValue == @"1") ? true : false;
            else profile.IsEnableNegativeAllowDeviationParameter = false;

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "JudgeStable", "NegativeAllowDeviationParameter");
            if (!string.IsNullOrEmpty(strValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out value)) profile.NegativeAllowDeviationParameter = value;
            }
            else
            {
                // The negative deviation defaults to 0.01 when the key is absent, even if the
                // limit is disabled.
                profile.NegativeAllowDeviationParameter = 0.01;
            }

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "JudgeStable", "LimitDataSize");
            if (!string.IsNullOrEmpty(strValue))
            {
                int value;
                if (int.TryParse(strValue, out value)) profile.LimitDataSize = value;
            }
            else
            {
                // The default sample count is 9 when the key is absent.
                profile.LimitDataSize = 9;
            }

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "JudgeStable", "LimitCollectionTime");
            if (!string.IsNullOrEmpty(strValue))
            {
                int value;
                if (int.TryParse(strValue, out value)) profile.LimitCollectionTime = value;
            }
            else
            {
                // The default collection time is 3 when the key is absent.
                profile.LimitCollectionTime = 3;
            }

            #endregion

            #region 重力加速度修正

            // No key in the altitude section has a default. Missing entries leave the profile's
            // current correction settings in place.
            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "AltitudeCorrection", "IsEnableAltitudeCorrection");
            if (!string.IsNullOrEmpty(strValue)) profile.IsEnableAltitudeCorrection = (strValue == "1") ? true : false;

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "AltitudeCorrection", "IsGasMediume");
            if (!string.IsNullOrEmpty(strValue)) profile.IsGasMediume = (strValue == "1") ? true : false;

            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "AltitudeCorrection", "DeltaH");
            if (!string.IsNullOrEmpty(strValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out value)) profile.DeltaH = value;
            }
            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "AltitudeCorrection", "GravityAcceleration");
            if (!string.IsNullOrEmpty(strValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out value)) profile.GravityAcceleration = value;
            }
            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "AltitudeCorrection", "MediumDensity");
            if (!string.IsNullOrEmpty(strValue))
            {
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(strValue, out value)) profile.MediumDensity = value;
            }
            strValue = INIFile.ReadINIValue(pressureScannerCalConfigPath, "AltitudeCorrection", "RelativeMolecularMass");
            if (!string.IsNullOrEmpty(strValue))
            {
                int value;
                // The value is parsed as an integer, so a decimal entry such as "28.9" fails and
                // the existing RelativeMolecularMass is kept.
                if (int.TryParse(strValue, out value)) profile.RelativeMolecularMass = value;
            }

            #endregion
        }

        /// <summary>
        /// Compound ranges are handled here and never reach the base handler. If the division
        /// method is not symmetric, a compound range does nothing at all.
        /// </summary>
        internal override void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            PressureCalibrationProfile profile = Profile as PressureCalibrationProfile;

            // Only compound-range profiles keep the mirrored point in step here. All other range
            // types fall through to the base handling.
            if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                if (profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    try
                    {
                        // The edited point is taken from the removed items of the selection
                        // change. With none, there is nothing to mirror.
                        if (e.RemovedItems.Count < 1) return;

                        CalibrationPointInfo point = (CalibrationPointInfo)e.RemovedItems[0];
                        // The partner index is 2·(SetPointNumber + NegativeSetPointNumber − 1)
                        // minus the edited point's sequence number. With 6 and 2 set points the
                        // sum is 14, so sequence 3 maps to index 11. Any exception from the cast
                        // or the indexing is discarded by the empty catch, leaving the points
                        // unchanged.
                        int negativeValuePointSequence = 2 * (profile.SetPointNumber + profile.NegativeSetPointNumber - 1) - point.SequenceNumber;

                        profile.Points[negativeValuePointSequence].SetPoint = point.SetPoint;
                    }
                    catch { }
                }
            }
            else
            {
                base.OnSetPointChanged(e);
            }            
        }

        /// <summary>
        /// The dialog edits values copied from a clone, so cancelling leaves Profile untouched. On
        /// OK the clone gets the new values and replaces Profile through its setter.
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            PressureCalibrationProfile profile = Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel viewmodel = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection,
                                                                                                        profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity, //最低点与UUT的高度差，重力加速度，校准介质密度
                                                                                                        profile.RelativeMolecularMass, profile.IsGasMediume,
                                                                                                        true);
            // ShowDialog returns a nullable bool. Only an explicit true applies the edits, while
            // false or null discards them.
            bool? Result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewmodel);
            if (Result != null && (bool)Result)
            {
                profile.IsEnableAltitudeCorrection = viewmodel.IsEnableAltitudeCorrection;
                profile.DeltaH = viewmodel.DeltaH;
                profile.GravityAcceleration = viewmodel.GravityAcceleration;
                profile.RelativeMolecularMass = viewmodel.RelativeMolecularMass;
                profile.IsGasMediume = viewmodel.IsGasMediume;
                profile.MediumDensity = viewmodel.MediumDensity;

                Profile = profile;
            }
        }

        /// <summary>
        /// Unlike the altitude dialog, the accepted values are written straight into the current
        /// Profile object. Profile is never reassigned, so its setter does not run.
        /// </summary>
        public override void ReferenceStableConfig()
        {
            StableConditionConfigViewModel vm
                = new StableConditionConfigViewModel(Profile as PressureCalibrationProfile);
            bool? Result
                = _uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", vm);
            // The six stability settings are copied back only on an explicit true result. They are
            // the same fields that GetProfileFromHistoryConfig loads from the JudgeStable section.
            if (Result != null && (bool)Result)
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
