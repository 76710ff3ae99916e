/*
 * Backs the configuration page for an electric contact pressure gauge calibration profile. It
 * adopts or builds the ElectricContactPressureGaugeCalibrationProfile held in Profile, fills it
 * from ElectricContactPressureGaugeCalibrationConfig.ini, and validates and edits its set points.
 * The constructor makes a default profile when the base class supplies none of this type and
 * copies the contact adjust type from the first UUT. InitializeCurrentViewModelData then applies
 * INI values in one of three ways, depending on whether calibration records or stored UUT profile
 * data exist. InitPointProfileVM restores saved point profiles and selects the one matching the
 * current points; OnSetPointChanged mirrors edits on compound ranges, CheckPointValue returns
 * false on bad contact set points, and two dialogs edit altitude correction and stability
 * settings. Most members reach the profile by casting Profile, so they rely on it being of the
 * electric contact type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// 电接点压力表规程定制页面
    /// </summary>
    public class ElectricContactPressureGaugeProfileViewModel : ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Bound to the view so that changing the contact set point count recomputes the contact
        /// set points. It is assigned at the end of the constructor, so it is still null while the
        /// base constructor runs.
        /// </summary>
        public IDelegateCommand ElectricContactSetPointNumberChangedCommand { get; private set; }

        #region 属性
        /// <summary>
        /// Collection of contact set point positions exposed to the view. Replacing the whole
        /// collection goes through SetPropertyValue so bindings refresh, while adding or removing
        /// items relies on ObservableCollection's own change events.
        /// </summary>
        private ObservableCollection<ElectricContactSetPointPosition> _EPointPositions;
        /// <summary>
        /// 电接点采点
        /// </summary>
        public ObservableCollection<ElectricContactSetPointPosition> EPointPositions
        {
            get
            {
                return _EPointPositions;
            }
            set
            {
                SetPropertyValue<ObservableCollection<ElectricContactSetPointPosition>>(ref _EPointPositions, value, "EPointPositions");
            }
        }

        /// <summary>
        /// Initialized from GlobalParam.Instance.IsStableByPressureController when the instance is
        /// created, before the constructor body runs. Each new page starts from the global setting,
        /// and later changes only write this field.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;
        /// <summary>
        /// 压力采点至控制点时，判断压力是否处在稳定状态的方式: true-自动判断稳定; false-人工判断稳定
        /// </summary>
        public bool IsAutomatic
        {
            get
            {
                return _IsAutomatic;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsAutomatic, value, "IsAutomatic");
            }
        }

        /// <summary>
        /// Read once from GlobalParam at construction. InitializeCurrentViewModelData uses it to
        /// decide whether the INI file may choose IsReferenceJudgeStable; when it is false, that
        /// flag is forced to true.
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
                SetPropertyValue<bool>(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable");
            }
        }

        private string _SetPointTitle;
        /// <summary>
        /// 设定值
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // The title is rebuilt on every read from the localized label and the current
                // range unit name, so a label L and a unit named kPa give "L (kPa)". The getter
                // follows Profile.Range and does not read the stored field. It requires Profile to
                // be an ElectricContactPressureGaugeCalibrationProfile with a non-null Range and
                // Unit.
                var unitName = ((Profile as PressureCalibrationProfile) as ElectricContactPressureGaugeCalibrationProfile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unitName);
            }
            set
            {
                SetPropertyValue<string>(ref _SetPointTitle, value, "SetPointTitle");
            }
        }

        private string _LowerLimitSetPointTitle;
        /// <summary>
        /// 电接点下限设定值
        /// </summary>
        public string LowerLimitSetPointTitle
        {
            get
            {
                // Built the same way as SetPointTitle, with the lower-limit label and the current
                // range unit, and recomputed on each read.
                var unitName = ((Profile as PressureCalibrationProfile) as ElectricContactPressureGaugeCalibrationProfile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_ELECTRIC_PROFILE_LOWERLIMITSETPOINTS"), unitName);
            }
            set
            {
                SetPropertyValue<string>(ref _LowerLimitSetPointTitle, value, "LowerLimitSetPointTitle");
            }
        }

        private string _UpperLimitSetPointTitle;
        /// <summary>
        /// 电接点上限常开值上限
        /// </summary>
        public string UpperLimitSetPointTitle
        {
            get
            {
                // Built the same way as SetPointTitle, with the upper-limit label and the current
                // range unit, and recomputed on each read.
                var unitName = ((Profile as PressureCalibrationProfile) as ElectricContactPressureGaugeCalibrationProfile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_ELECTRIC_PROFILE_UPPERLIMITSETPOINTS"), unitName);
            }
            set
            {
                SetPropertyValue<string>(ref _UpperLimitSetPointTitle, value, "UpperLimitSetPointTitle");
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testConfiguration">试验配置</param>
        public ElectricContactPressureGaugeProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            //初始化标准源模式
            this.CalibrationMethodList = new ObservableCollection<PressureCalibrationMethod>() { PressureCalibrationMethod.StandardTargeting, PressureCalibrationMethod.DUTTargetingWithFix };

            // Profile may already be set by the base constructor. A new default profile is built
            // only when it is missing or of another profile type; otherwise the existing profile
            // is kept and only its adjust type is refreshed.
            if (this.Profile == null || !(this.Profile is ElectricContactPressureGaugeCalibrationProfile))
            {
                ElectricContactPressureGaugeCalibrationProfile p = new ElectricContactPressureGaugeCalibrationProfile();

                //初始化检定参数
                //量程
                p.Range = PressureRange.Empty;

                // Tapping is switched on by default only for the JJG standard. A missing test
                // configuration or inner Configuration falls through and keeps the profile's own
                // default.
                if (testConfiguration != null && testConfiguration.Configuration != null
                    && testConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    p.IsTapping = true; //JJG 是点击触屏
                }

                p.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;  //设定值采点方式
                // The regular set point count is taken from the dial pressure gauge's global
                // setting.
                p.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;

                // Fixed defaults are two negative set points and one cycle. OnSetPointChanged also
                // uses the negative count to locate mirrored points.
                p.NegativeSetPointNumber = 2;
                p.Cycles = 1;
                // p is passed here before it is published through Profile, so whatever
                // GetEnvironmentInfo fills in is already present when the profile is assigned.
                GlobalDAO.GetEnvironmentInfo(p); //设定环境检定
                p.CalibrationDate = DateTime.Now;
                // Three contact set points by default; this drops to two below when the first UUT
                // uses ThreeAdjustment.
                p.ElectricContactSetPointNumber = 3;
                // The verifier defaults to the logged-in user's full name, so
                // GlobalParam.Instance.LoginUser must be set before this page is created.
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;
                // Only the first UUT object is examined; other entries in UUTObjects do not affect
                // the default profile.
                if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0
                    && TestConfiguration.UUTObjects[0] is ElectricContactPressureGaugeInfo)
                {
                    ElectricContactPressureGaugeInfo eInfo = TestConfiguration.UUTObjects[0] as ElectricContactPressureGaugeInfo;
                    if (eInfo.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                    {
                        p.ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.ThreeAdjustment;
                        //三点电点调整 仅需要电接点压力设置点数2
                        p.ElectricContactSetPointNumber = 2;
                    }
                }
                // Assigned last, so every default is in place before the profile becomes visible
                // through Profile.
                this.Profile = p;
            }
            else
            {
                // For a reused profile, the adjust type is overwritten from the first UUT whenever
                // that UUT is an electric contact gauge. A stored value therefore never wins over
                // the current UUT. The contact set point count is not changed in this path.
                if ((this.Profile is ElectricContactPressureGaugeCalibrationProfile)
                    && TestConfiguration.UUTObjects != null
                    && TestConfiguration.UUTObjects.Count > 0
                    && TestConfiguration.UUTObjects[0] is ElectricContactPressureGaugeInfo)
                {
                    (this.Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactAdjustType = (TestConfiguration.UUTObjects[0] as ElectricContactPressureGaugeInfo).ElectricContactAdjustType;
                }
            }

            // Created after Profile is settled, because the handler casts Profile without checks.
            ElectricContactSetPointNumberChangedCommand = new DelegateCommand(ElectricContactSetPointNumberChanged);
        }
        #endregion

        public override void InitPointProfileVM()
        {
            // A new point profile view model wraps the current Profile on each call, so any
            // previous list and selection are discarded.
            this.PointProfileVM = new Cal2.DomainModel.Calibration.CalibrationPointProfile.CalibrationPointProfileBaseViewModel(this.Profile);
            // With no history the method returns here, leaving the new view model as its
            // constructor set it up and making no selection.
            if (this.HistoryCalPointProfiles != null && this.HistoryCalPointProfiles.Count > 0)
            {
                foreach (var cpp in this.HistoryCalPointProfiles)  //加载历史数据
                {
                    // Each history row holds a binary-serialized point profile. A row that throws
                    // while deserializing, or that yields another type, is skipped, so one bad row
                    // does not stop the rest from loading.
                    try
                    {
                        var cp = SerializerFactory.BinaryDeserialize(typeof(Cal2.DomainModel.Calibration.CalibrationPointProfile.CalibrationPointProfileBase),
                                                                            cpp.PointData) as Cal2.DomainModel.Calibration.CalibrationPointProfile.CalibrationPointProfileBase;
                        if (cp != null)
                        {
                            // The row's ID overwrites whatever ID was serialized, which ties the
                            // restored object to its history row.
                            cp.ID = cpp.ID;
                            this.PointProfileVM.CalibrationPointProfiles.Add(cp);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
                return;

            // When points can be divided automatically, the first stored profile serves as the
            // template. A clone becomes the editable PointProfile while the original entry is
            // selected, so edits to PointProfile do not touch the stored entry.
            if (this.PointProfileVM.IsSetAutoDividPoints) //判断是否可以自动分割测量点
            {
                if (this.PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    this.PointProfileVM.PointProfile = this.PointProfileVM.CalibrationPointProfiles[0].Clone() as
                        Cal2.DomainModel.Calibration.CalibrationPointProfile.CalibrationPointProfileBase;
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.CalibrationPointProfiles[0];//设定默认第一个
                }
                else
                {
                    // Reached when every history row was skipped. The view model's own
                    // PointProfile becomes the only entry and is selected.
                    this.PointProfileVM.CalibrationPointProfiles.Add(this.PointProfileVM.PointProfile);
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.PointProfile;//设定默认第一个
                }
            }
            else //合并不同点数的点
            {
                // In the other case, the code looks for a stored profile whose set points equal
                // the current PointProfile's, position by position, so an existing layout is
                // selected instead of adding a duplicate.
                bool isExsit = false;
                int index = 0;
                if (this.PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    foreach (Cal2.DomainModel.Calibration.CalibrationPointProfile.CalibrationPointProfileBase cpp in this.PointProfileVM.CalibrationPointProfiles)
                    {
                        index = 0;
                        // Worked example: current set points 0, 5, 10 against stored 0, 5, 10 run
                        // index up to 3, which equals the count and marks a match. Stored 0, 5, 12
                        // break at index 2 and do not match. Set points are compared with exact
                        // double equality. A stored profile with a different count skips the loop,
                        // so index stays 0 and matches only when that stored profile has no
                        // points.
                        if (cpp.Points.Count == this.PointProfileVM.PointProfile.Points.Count)
                        {
                            for (; index < cpp.Points.Count; index++)
                            {
                                if (cpp.Points[index].SetPoint != this.PointProfileVM.PointProfile.Points[index].SetPoint)
                                    break;
                            }
                        }
                        if (index == cpp.Points.Count)//匹配一组相同的插入0列表中
                        {
                            isExsit = true;
                            // index is reused here to hold the matching entry's position in the
                            // list, which the selection below reads.
                            index = this.PointProfileVM.CalibrationPointProfiles.IndexOf(cpp);
                        }
                        if (isExsit)
                        {
                            break;
                        }
                    }
                }

                // With no match, the current PointProfile is appended as a new entry and selected.
                // With a match, the existing entry is selected and the current PointProfile is not
                // added to the list.
                if (!isExsit)
                {
                    this.PointProfileVM.CalibrationPointProfiles.Add(this.PointProfileVM.PointProfile);
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.PointProfile;
                }
                else
                    this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.CalibrationPointProfiles[index];
            }
        }

        private void ElectricContactSetPointNumberChanged()
        {
            // Requires Profile to be an ElectricContactPressureGaugeCalibrationProfile, since p is
            // used without a null check.
            var p = this.Profile as ElectricContactPressureGaugeCalibrationProfile;
            // Regenerates both contact set point lists from the profile's current settings. Values
            // typed in by hand are replaced.
            p.AutoDivideElectricContactSetPoints();                        
        }

        # region 初始化规程
        /// <summary>
        /// 初始化规程
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // Everything below runs only when at least one UUT object exists; with none, the
            // profile stays as the constructor left it.
            if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0)
            {
                // Configuration is dereferenced without a null check here, so it must be set.
                // Under JJG, the set point mode selector is hidden and the division method is
                // fixed to Symmetric; the INI DivisionMethodID read further down is also skipped
                // for JJG.
                if (this.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    this.IsSetPointModeVisible = false;
                    this.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }

                // Both this cast and the UUT cast below must succeed; otherwise the method stops
                // without reading the INI file or rounding any points.
                ElectricContactPressureGaugeCalibrationProfile p = this.Profile as ElectricContactPressureGaugeCalibrationProfile;
                if (p == null)
                    return;

                // The first UUT supplies the range used when the profile is synced to it in the
                // last branch.
                ElectricContactPressureGaugeInfo uutInfo = this.TestConfiguration.UUTObjects[0] as ElectricContactPressureGaugeInfo;
                if (uutInfo == null)
                    return;

                // There are three cases. With calibration records, the test configuration's own
                // profile is used as it is and no INI values are applied. With stored UUT profile
                // data and a non-empty range, INI overrides are applied to the existing profile.
                // Otherwise, the full INI defaults are applied, including set point count,
                // division method and tapping, and the range is taken from the UUT. In the first
                // case that profile must be of the electric contact type, because the rounding
                // calls after the branches use p.
                if (this.TestConfiguration.CalibrationRecords != null)
                    p = this.TestConfiguration.Profile as ElectricContactPressureGaugeCalibrationProfile;
                else if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0
                    && this.TestConfiguration.UUTObjects[0].UUT.CalProfileData != null  && !p.Range.IsEmpty())
                {
                    string value = string.Empty;

                    // Boolean keys follow one rule in this method: "1" sets true, any other
                    // non-empty text sets false, and a missing or empty key leaves the profile's
                    // current value.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(value))                    
                        p.IsOverPressure = value == "1" ? true : false;


                    // OverPressure2 has its own flag, independent of OverPressure, and follows the
                    // same "1"-only rule.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure2");
                    if (!string.IsNullOrEmpty(value))
                        p.IsOverPressure2 = value == "1" ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsSwitchMeasureMode");
                    if (!string.IsNullOrEmpty(value))
                        p.IsSwitchMeasureMode = value == "1" ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(value))
                        p.EnableExercise = value == "1" ? true : false;

                    // A present but non-integer ExerciseCount is ignored, and the previous count
                    // stays.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int exerciseCount;
                        if (Int32.TryParse(value, out exerciseCount))
                            p.ExerciseCount = exerciseCount;
                    }

                    // Numeric keys are parsed by DataConverter.ICStringToDouble, and the profile
                    // is assigned only when that call reports success. Text that fails to parse
                    // leaves the old value in place.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overDuration = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overDuration))
                            p.OverDuration = overDuration;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overDuration2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overDuration2))
                            p.OverDuration2 = overDuration2;
                    }

                    // OverPercent and OverPercent2 use the same parse-or-keep rule as the
                    // durations above, and neither has a fallback when the key is missing.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overPercent = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overPercent))
                            p.OverPercent = overPercent;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overPercent2 = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overPercent2))
                            p.OverPercent2 = overPercent2;
                    }

                    // Asked once and used for both calibration method keys below.
                    bool isContainReverseCalibrationDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "CalibrationMethod");
                    int m = 0;
                    // Method choice, traced. With no reverse calibration device and
                    // CalibrationMethod = 2, PressureCalibrationMethod.Parse(2) decides. With no
                    // such device and no usable CalibrationMethod, ReverseCalibrationMethod "1"
                    // gives DUTTargetingWithFix and any other text gives StandardTargeting; with
                    // neither key, StandardTargeting is used. Whenever the test solution contains
                    // a reverse calibration device, both keys are ignored and DUTTargetingWithFix
                    // is set.
                    if (!isContainReverseCalibrationDevice && !string.IsNullOrEmpty(value) && Int32.TryParse(value, out m))
                    {
                        p.CalibrationMethod = PressureCalibrationMethod.Parse(m);
                    }
                    else
                    {
                        value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ReverseCalibrationMethod");
                        if (!string.IsNullOrEmpty(value) && !isContainReverseCalibrationDevice)
                            p.CalibrationMethod = (value == "1" ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting);
                        else
                            p.CalibrationMethod = isContainReverseCalibrationDevice ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                    }

                    // IsDefaultDescEqualAsc is only changed when its key exists, using the
                    // "1"-only rule.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(value))
                        p.IsDefaultDescEqualAsc = value ==  "1" ? true : false;

                    #region 稳定判断参数配置

                    // The INI file may choose IsReferenceJudgeStable only when the pressure
                    // controller can report stability, and in that case a missing key means false.
                    // When it cannot, the flag is forced to true regardless of the file.
                    if (this.CanPressureControllerGetStable)
                    {
                        value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(value))
                        {
                            p.IsReferenceJudgeStable = value == "1" ? true : false;
                        }
                        else
                        {
                            p.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        p.IsReferenceJudgeStable = true;
                    }

                    // Unlike the keys above, the stability keys fall back to fixed defaults when
                    // missing: StabilityParameter 0.5, AllowDeviationParameter 1.0, negative
                    // deviation disabled at 0.5, LimitDataSize 9 and LimitCollectionTime 3. A
                    // present but unparseable value still leaves the old value.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double stabilityParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out stabilityParameter))
                            p.StabilityParameter = stabilityParameter;
                    }
                    else
                    {
                        p.StabilityParameter = 0.5;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double allowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out allowDeviationParameter))
                            p.AllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                    {
                        p.AllowDeviationParameter = 1.0;
                    }

                    // The enable flag and the negative deviation value are read separately, so a
                    // value can be loaded while the flag stays off.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                        p.IsEnableNegativeAllowDeviationParameter = value == "1" ? true : false;
                    else
                        p.IsEnableNegativeAllowDeviationParameter = false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double negativelAllowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out negativelAllowDeviationParameter))
                            p.NegativeAllowDeviationParameter = negativelAllowDeviationParameter;
                    }
                    else
                    {
                        p.NegativeAllowDeviationParameter = 0.5;
                    }

                    // LimitDataSize and LimitCollectionTime are integers, so text such as 9.5
                    // fails TryParse and keeps the previous value.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int limitDataSize;
                        if (Int32.TryParse(value, out limitDataSize))
                            p.LimitDataSize = limitDataSize;
                    }
                    else
                    {
                        p.LimitDataSize = 9;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int limitCollectionTime;
                        if (Int32.TryParse(value, out limitCollectionTime))
                            p.LimitCollectionTime = limitCollectionTime;
                    }
                    else
                    {
                        p.LimitCollectionTime = 3;
                    }
                    #endregion

                    #region 检定环境超范围告警配置

                    // The environment alarm enable flag changes only when its key exists. Each
                    // limit below falls back to a fixed number when its key is missing: atmosphere
                    // 50 to 110, humidity 0 to 85, temperature 19 to 21.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(value))
                        p.IsEnableEnvironmentInfoOverRangeAlarm = value == "1" ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.AtmosphereAlarmLower = monitorValue;
                    }
                    else
                    {
                        p.AtmosphereAlarmLower = 50;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.AtmosphereAlarmUpper = monitorValue;
                    }
                    else
                    {
                        p.AtmosphereAlarmUpper = 110;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.HumidityAlarmLower = monitorValue;
                    }
                    else
                    {
                        p.HumidityAlarmLower = 0;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.HumidityAlarmUpper = monitorValue;
                    }
                    else
                    {
                        p.HumidityAlarmUpper = 85;
                    }
                    
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.TemperatureAlarmLower = monitorValue;
                    }
                    else
                    {
                        p.TemperatureAlarmLower = 19;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.TemperatureAlarmUpper = monitorValue;
                    }
                    else
                    {
                        p.TemperatureAlarmUpper = 21;
                    }
                    #endregion
                    #region 检定业务类型配置

                    // Business type precedence is a non-zero INI Type, then the configuration's
                    // BusinessTypeID, then Verification. A Type of 0 or non-numeric text counts as
                    // absent.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "BusinessType", "Type");
                    int type = 0;
                    if (!string.IsNullOrEmpty(value) && Int32.TryParse(value, out type) && type != 0)
                        this.BusinessType = BusinessType.Parse(type);
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        this.BusinessType = BusinessType.Verification;//检定

                    // If the chosen type is not offered in BusinessTypeList, it is replaced by the
                    // list's first entry, or the default value when the list is empty. A null list
                    // makes the comparison null rather than false, so the choice stands.
                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        this.BusinessType = BusinessTypeList.FirstOrDefault();
                    }

                    #endregion

                    #region 控制仪自动校正配置

                    // Controller auto-calibration follows the same rules: "1" enables it, other
                    // text disables it, and a missing key leaves it unchanged. The tolerance
                    // divide value is assigned only when it parses.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsControllerAutoCalibration");
                    if (!string.IsNullOrEmpty(value))
                        p.IsControllerAutoCalibration = value == "1" ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ControllerAutoCalibrationSwitchToleranceDivide");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double controllerAutoCalibrationSwitchToleranceDivide = 0;
                        if (DataConverter.ICStringToDouble(value, out controllerAutoCalibrationSwitchToleranceDivide))
                            p.ControllerAutoCalibrationSwitchToleranceDivide = controllerAutoCalibrationSwitchToleranceDivide;
                    }

                    #endregion

                    #region 点设定
                    // Contact set points are generated only when the lower or the upper list is
                    // null or empty, so points already stored in the profile survive
                    // re-initialization.
                    if ((p.ElectricContactSetPoints == null || p.ElectricContactSetPoints.Count == 0
                        || p.ElectricContactUpperLimitSetPoints == null || p.ElectricContactUpperLimitSetPoints.Count == 0))
                    {
                        p.AutoDivideElectricContactSetPoints();
                    }
                    #endregion
                }
                else
                {
                    #region 原试验配置中无相应设定
                    // This branch reads every key of the branch above, plus the set point count,
                    // division method and tapping, which the stored-data branch leaves alone.
                    string value = string.Empty;

                    // int.Parse throws FormatException on non-integer text instead of skipping the
                    // key as the TryParse reads do. The exception is not caught in this method.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "SetPoint", "ElectricContactSetPointNumber");
                    if (!string.IsNullOrEmpty(value))
                        p.ElectricContactSetPointNumber = int.Parse(value);

                    // DivisionMethodID is applied only outside JJG, which keeps the Symmetric
                    // method fixed above for JJG.
                    if (this.TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                    {
                        value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "SetPoint", "DivisionMethodID");
                        if (!string.IsNullOrEmpty(value))
                            p.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(value));
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(value))
                        p.IsOverPressure = value == "1" ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPressure2");
                    if (!string.IsNullOrEmpty(value))
                        p.IsOverPressure2 = (value == "1" ? true : false);

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsSwitchMeasureMode");
                    if (!string.IsNullOrEmpty(value))
                        p.IsSwitchMeasureMode = (value == "1" ? true : false);

                    // Tapping is read only in this branch; profiles with stored UUT data keep
                    // their existing IsTapping.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "Tapping");
                    if (!string.IsNullOrEmpty(value))
                        p.IsTapping = value == "1" ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(value))
                        p.EnableExercise = value == "1" ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int exerciseCount;
                        if (Int32.TryParse(value, out exerciseCount))
                            p.ExerciseCount = exerciseCount;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overDuration = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overDuration))
                            p.OverDuration = overDuration;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverDuration2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overDuration = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overDuration))
                            p.OverDuration2 = overDuration;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overPercent = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overPercent))
                            p.OverPercent = overPercent;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "OverPercent2");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double overPercent = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out overPercent))
                            p.OverPercent2 = overPercent;
                    }

                    bool isContainReverseCalibrationDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "CalibrationMethod");
                    int m = 0;
                    // Same selection as in the other branch: a reverse calibration device forces
                    // DUTTargetingWithFix; otherwise CalibrationMethod is tried, then
                    // ReverseCalibrationMethod, then StandardTargeting.
                    if (!isContainReverseCalibrationDevice && !string.IsNullOrEmpty(value) && Int32.TryParse(value, out m))
                    {
                        p.CalibrationMethod = PressureCalibrationMethod.Parse(m);
                    }
                    else
                    {
                        value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ReverseCalibrationMethod");
                        if (!string.IsNullOrEmpty(value) && !isContainReverseCalibrationDevice)
                            p.CalibrationMethod = (value == "1" ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting);
                        else
                            p.CalibrationMethod = isContainReverseCalibrationDevice ? PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(value))
                        p.IsDefaultDescEqualAsc = value == "1" ? true : false;

                    #region 稳定判断参数配置

                    //标准器具是否能返回稳定性判断结果
                    if (this.CanPressureControllerGetStable)
                    {
                        // Reached only when the controller can report stability; a missing key
                        // then turns reference judging off.
                        value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(value))
                        {
                            p.IsReferenceJudgeStable = value == "1" ? true : false;
                        }
                        else
                        {
                            p.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        p.IsReferenceJudgeStable = true;
                    }

                    // The fallbacks match the other branch: 0.5, 1, disabled, 0.5, 9 and 3 when
                    // the respective keys are missing.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double stabilityParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out stabilityParameter))
                            p.StabilityParameter = stabilityParameter;
                    }
                    else
                    {
                        p.StabilityParameter = 0.5;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double allowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out allowDeviationParameter))
                            p.AllowDeviationParameter = allowDeviationParameter;
                    }
                    else
                    {
                        p.AllowDeviationParameter = 1;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                        p.IsEnableNegativeAllowDeviationParameter = (value == "1" ? true : false);
                    else
                        p.IsEnableNegativeAllowDeviationParameter = false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double negativelAllowDeviationParameter = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out negativelAllowDeviationParameter))
                            p.NegativeAllowDeviationParameter = negativelAllowDeviationParameter;
                    }
                    else
                    {
                        p.NegativeAllowDeviationParameter = 0.5;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int limitDataSize;
                        if (Int32.TryParse(value, out limitDataSize))
                            p.LimitDataSize = limitDataSize;
                    }
                    else
                    {
                        p.LimitDataSize = 9;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(value))
                    {
                        int limitCollectionTime;
                        if (Int32.TryParse(value, out limitCollectionTime))
                            p.LimitCollectionTime = limitCollectionTime;
                    }
                    else
                    {
                        p.LimitCollectionTime = 3;
                    }
                    #endregion

                    #region 检定环境超范围告警配置

                    // The alarm enable flag and limits use the same rules and the same fallback
                    // numbers as in the stored-data branch.
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(value))
                        p.IsEnableEnvironmentInfoOverRangeAlarm = value == "1" ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.AtmosphereAlarmLower = monitorValue;
                    }
                    else
                    {
                        p.AtmosphereAlarmLower = 50;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.AtmosphereAlarmUpper = monitorValue;
                    }
                    else
                    {
                        p.AtmosphereAlarmUpper = 110;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.HumidityAlarmLower = monitorValue;
                    }
                    else
                    {
                        p.HumidityAlarmLower = 0;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.HumidityAlarmUpper = monitorValue;
                    }
                    else
                    {
                        p.HumidityAlarmUpper = 85;
                    }
                    
                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.TemperatureAlarmLower = monitorValue;
                    }
                    else
                    {
                        p.TemperatureAlarmLower = 19;
                    }

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double monitorValue = double.NaN;
                        if (DataConverter.ICStringToDouble(value, out monitorValue))
                            p.TemperatureAlarmUpper = monitorValue;
                    }
                    else
                    {
                        p.TemperatureAlarmUpper = 21;
                    }
                    #endregion

                    #region 检定业务类型配置

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "BusinessType", "Type");
                    int type = 0;
                    // A zero Type falls through to the configuration's BusinessTypeID, and then to
                    // Verification.
                    if (!string.IsNullOrEmpty(value) && Int32.TryParse(value, out type) && type != 0)
                        this.BusinessType = BusinessType.Parse(type);
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        this.BusinessType = BusinessType.Verification;//检定

                    // The same list check as above replaces a type not offered in
                    // BusinessTypeList.
                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        this.BusinessType = BusinessTypeList.FirstOrDefault();
                    }
                    #endregion

                    #region 控制仪自动校正配置

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "IsControllerAutoCalibration");
                    if (!string.IsNullOrEmpty(value))
                        p.IsControllerAutoCalibration = value == "1" ? true : false;

                    value = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "ElectricContactPressureGaugeCalibrationConfig.ini", "CalibritionProcessParam", "ControllerAutoCalibrationSwitchToleranceDivide");
                    if (!string.IsNullOrEmpty(value))
                    {
                        double controllerAutoCalibrationSwitchToleranceDivide = 0;
                        if (DataConverter.ICStringToDouble(value, out controllerAutoCalibrationSwitchToleranceDivide))
                            p.ControllerAutoCalibrationSwitchToleranceDivide = controllerAutoCalibrationSwitchToleranceDivide;
                    }

                    #endregion

                    #region 点设定
                    // The range is resynced from the UUT when it is unset or different, and only
                    // then are the contact set points recomputed, so an unchanged range keeps
                    // hand-edited points. Whether != compares values or references depends on
                    // PressureRange.
                    if (p.Range == null || p.Range != uutInfo.Range)
                    {
                        p.Range = uutInfo.Range;
                        p.AutoDivideElectricContactSetPoints();
                    }
                    #endregion
                    #endregion
                }

                // Rounding runs after both INI branches and the records branch, on the regular
                // points and both contact lists of p. In the records case, p is the test
                // configuration's profile, which may be a different object from this.Profile,
                // whose RoundSetPoint method is called.
                this.Profile.RoundSetPoint(p.Points);
                this.Profile.RoundSetPoint(p.ElectricContactUpperLimitSetPoints);
                this.Profile.RoundSetPoint(p.ElectricContactSetPoints);
            }
        }
        #endregion

        #region 设定值界面修改
        /// <summary>
        /// On a compound range with symmetric division, an edited set point is copied to its
        /// mirrored point. Compound ranges with other division methods do nothing here, and all
        /// other ranges use the base handling.
        /// </summary>
        internal override void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var p = this.Profile as ElectricContactPressureGaugeCalibrationProfile;
            if (p.Range.RangeType == PressureRangeType.Compound) //双极绝压
            {
                if (p.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    try
                    {
                        // RemovedItems holds the point that lost selection, which is the one just
                        // edited; with none there is nothing to mirror.
                        if (e.RemovedItems.Count < 1)
                            return;

                        CalibrationPointInfo point = (CalibrationPointInfo)e.RemovedItems[0];
                        // Mirror index, traced: with SetPointNumber 5 and NegativeSetPointNumber
                        // 2, 2 * (5 + 2 - 1) = 12. The point with SequenceNumber 3 maps to index
                        // 9, and SequenceNumber 9 maps back to 3. An index outside Points or an
                        // item of another type throws inside the try, and that edit is not
                        // mirrored.
                        int index = 2 * (p.SetPointNumber + p.NegativeSetPointNumber - 1) - point.SequenceNumber;
                        p.Points[index].SetPoint = point.SetPoint;     //负压点设定值与正压点相同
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
        /// 检查校准点设定值
        /// </summary>
        /// <returns></returns>
        internal override bool CheckPointValue()
        {
            // Contact set points are validated only when the contact test item is enabled, and
            // regular points only when the pressure test item is. With both disabled the method
            // returns true.
            if ((this.Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem)
            {
                List<string> ElePoints = new List<string>();
                foreach (var p in (this.Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactSetPoints)
                {
                    double sp = double.NaN;
                    // The bound text is parsed with double.TryParse in the current culture. The
                    // first unparseable entry shows an error and returns false, and the entries
                    // before it already have SetPoint updated.
                    if (!double.TryParse(p.BindingSetPoint, out sp))
                    {
                        ACalMessageBox.ShowError(String.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), p.BindingSetPoint));
                        return false;
                    }
                    // The parsed value is written back before the range check, so even
                    // out-of-range entries end up with a numeric SetPoint.
                    p.SetPoint = sp;

                    // Range checking is skipped for a null or empty range. Otherwise each set
                    // point is wrapped as a Pressure in the range's unit, and every out-of-range
                    // entry is collected so one message lists them all, joined by commas.
                    if ((this.Profile as PressureCalibrationProfile).Range != null && !(this.Profile as PressureCalibrationProfile).Range.IsEmpty())
                    {
                        string unit = (this.Profile as PressureCalibrationProfile).Range.Unit.ToString();
                        if (!(this.Profile as PressureCalibrationProfile).Range.Contains(new Pressure(p.SetPoint, unit)))
                            ElePoints.Add(p.BindingSetPoint);
                    }
                }
                if (ElePoints.Count > 0)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", ElePoints));
                    return false;
                }

                // The upper-limit list gets the same parsing and range checks, reported with its
                // own out-of-range message. It is checked only after the lower list has passed.
                List<string> ElePoints2 = new List<string>();
                foreach (var p in (this.Profile as ElectricContactPressureGaugeCalibrationProfile).ElectricContactUpperLimitSetPoints)
                {
                    double sp = double.NaN;
                    if (!double.TryParse(p.BindingSetPoint, out sp))
                    {
                        ACalMessageBox.ShowError(String.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), p.BindingSetPoint));
                        return false;
                    }
                    p.SetPoint = sp;

                    if ((this.Profile as PressureCalibrationProfile).Range != null && !(this.Profile as PressureCalibrationProfile).Range.IsEmpty())
                    {
                        string unit = (this.Profile as PressureCalibrationProfile).Range.Unit.ToString();
                        if (!(this.Profile as PressureCalibrationProfile).Range.Contains(new Pressure(p.SetPoint, unit)))
                            ElePoints2.Add(p.BindingSetPoint);
                    }
                }
                if (ElePoints2.Count > 0)
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_ELECSETPOINTLISTOUTRANGE") + System.Environment.NewLine + string.Join(",", ElePoints2));
                    return false;
                }
            }

            // Regular points are checked by the base class only when the pressure test item is
            // enabled, and its result is returned as it is.
            if ((this.Profile as ElectricContactPressureGaugeCalibrationProfile).EnablePressureTestItem)
                return base.CheckPointValue();
            return true;
        }
        #endregion

        #region 高度差修正
        /// <summary>
        /// 新的 高度差修正
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The dialog edits a clone, so cancelling leaves Profile untouched. On OK, the clone
            // with the dialog's six values copied in replaces Profile as a whole.
            ElectricContactPressureGaugeCalibrationProfile p = this.Profile.Clone() as ElectricContactPressureGaugeCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(p.IsEnableAltitudeCorrection, p.DeltaH,
                p.GravityAcceleration, p.RelativeMolecularMass, true);
            bool? dialogResult = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);

            // Only an explicit true applies the changes; false or null discards the clone.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                p.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                p.DeltaH = vm.DeltaH;
                p.GravityAcceleration = vm.GravityAcceleration;
                p.RelativeMolecularMass = vm.RelativeMolecularMass;
                p.IsGasMediume = vm.IsGasMediume;
                p.MediumDensity = vm.MediumDensity;
                this.Profile = p;
            }
        }
        #endregion

        #region 参考值稳定判断配置
        /// <summary>
        /// Unlike the altitude dialog, this one is handed the live profile. On a true result, the
        /// six stability values are copied into that profile itself rather than into a clone.
        /// </summary>
        public override void ReferenceStableConfig()
        {
            var vm = new StableConditionConfigViewModel(this.Profile as PressureCalibrationProfile);
            bool? dialogResult = this._uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", vm);

            if (dialogResult.HasValue && dialogResult.Value)
            {
                (this.Profile as PressureCalibrationProfile).StabilityParameter = vm.StabilityParameter;
                (this.Profile as PressureCalibrationProfile).AllowDeviationParameter = vm.AllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = vm.IsEnableNegativeAllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = vm.NegativeAllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).LimitDataSize = vm.LimitDataSize;
                (this.Profile as PressureCalibrationProfile).LimitCollectionTime = vm.LimitCollectionTime;
            }
        }
        #endregion
    }
}
