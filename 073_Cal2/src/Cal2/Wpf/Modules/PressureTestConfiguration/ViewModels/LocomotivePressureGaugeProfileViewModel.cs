/*
 * Builds and keeps the calibration profile behind the locomotive pressure gauge test configuration
 * screen. It pairs a LocomotivePressureGaugeCalibrationProfile, held in the base Profile, with a
 * LocomotivePressureCalibrationPointProfileViewModel that owns point editing and the history list.
 * The constructor supplies a default profile when the base class has none.
 * InitializeCurrentViewModelData then fills process, stability, environment alarm, business type
 * and altitude settings from LocomotivePressureGaugeCalibrationConfig.ini, and InitPointProfileVM
 * loads deserialized history point profiles into the point view model. Point edits live in the
 * point view model until UpdateProfilePoints or SavePointProfile copies them into Profile, and
 * CanSave commits any open side panel before allowing the main save.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.CalibrationPointProfile.LocomotivePressureGauge;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// 机车压力表检定方案视图模型类
    /// </summary>
    public class LocomotivePressureGaugeProfileViewModel : ProfileInfoBaseViewModel
    {
        #region 字段属性

        /// <summary>
        /// Receives values through the SetPointTitle setter, which also raises the change
        /// notification; the getter builds its text without reading this field.
        /// </summary>
        private string _SetPointTitle;

        /// <summary>
        /// 设定点标题
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // Casts Profile to LocomotivePressureGaugeCalibrationProfile and reads
                // Range.Unit.Name, so it needs a profile of that type whose Range carries a Unit.
                // For a unit named "MPa" the result is the localized set point label followed by "
                // (MPa)".
                string unitName =((LocomotivePressureGaugeCalibrationProfile)this.Profile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unitName);
            }
            set
            {
                // Setting any value notifies under "SetPointTitle", which makes bound views query
                // the getter again and pick up the current range unit.
                this.SetPropertyValue<string>(ref this._SetPointTitle, value, "SetPointTitle");
            }
        }


        /// <summary>
        /// Seeded once per instance from GlobalParam.Instance.IsStableByPressureController when the
        /// view model is created; a later change to the global value is not seen unless the
        /// property is set again.
        /// </summary>
        private bool _IsAutomatic =GlobalParam.Instance.IsStableByPressureController;

        public bool IsAutomatic { 
            get { return _IsAutomatic; }
            set { SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic"); }
        }

        /// <summary>
        /// Seeded from GlobalParam at creation. InitializeCurrentViewModelData reads this property
        /// to decide whether the reference stability flag comes from the INI file or is forced to
        /// true.
        /// </summary>
        private bool _CanPressureControllerGetStable =GlobalParam.Instance.CanPressureControllerGetStable;

        public bool CanPressureControllerGetStable {
            get { return _CanPressureControllerGetStable; }
            set { SetPropertyValue(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable"); }
        }

        /// <summary>
        /// Created anew by InitPointProfileVM from the current Profile. DelHistoryPointProfile,
        /// SavePointProfile, UpdateProfilePoints and CanSave dereference it without a null check,
        /// so InitPointProfileVM has to run before any of them.
        /// </summary>
        private LocomotivePressureCalibrationPointProfileViewModel _PointProfileVM;
        /// <summary>
        /// 检定点在方案里的视图模型
        /// </summary>
        public LocomotivePressureCalibrationPointProfileViewModel PointProfileVM
        {
            get { return this._PointProfileVM; }
            // The expression overload of SetPropertyValue takes the notified name from the
            // property itself, so a rename keeps the notification in step.
            set { this.SetPropertyValue(ref this._PointProfileVM, value, () => this.PointProfileVM); }
        }

        public override bool CanOperateHistory
        {
            // Stays false until InitPointProfileVM has created the point view model; after that it
            // defers to that view model's own CanOperateHistory.
            get { return this.PointProfileVM != null && this.PointProfileVM.CanOperateHistory; }
        }

        #endregion

        #region 运方法

        /// <summary>
        /// 初始化机车压力表视图模型类的实例
        /// </summary>
        /// <param name="testConfiguration">测试程序配置</param>
        public LocomotivePressureGaugeProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            // The base constructor may already have supplied a Profile from the test
            // configuration, and a fresh default profile is built only when it is null. Under the
            // JJG standard tapping is turned on. The division method starts as symmetric, the
            // positive set point count comes from the global locomotive gauge settings, the
            // negative count is 2 and one cycle is run. GlobalParam.Instance.LoginUser must be set
            // before construction, because its FullName becomes the verifier.
            if (this.Profile == null)
            {
                var p = new LocomotivePressureGaugeCalibrationProfile();
                // InitializeCurrentViewModelData tests this empty range with Range.IsEmpty(). A
                // default profile therefore goes down the branch that copies the range from the
                // first device under test.
                p.Range = PressureRange.Empty;
                // Each null check guards the next step of the chain. When the configuration is
                // missing or the standard is not JJG, IsTapping keeps the profile's own default.
                if (testConfiguration != null && testConfiguration.Configuration != null && testConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    p.IsTapping = true;
                }
                p.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                p.SetPointNumber = GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber;
                p.NegativeSetPointNumber = 2;
                p.Cycles = 1;

                // GlobalDAO fills the environment fields of the new profile, and the calibration
                // date is the moment of construction.
                GlobalDAO.GetEnvironmentInfo(p);
                p.CalibrationDate = DateTime.Now;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;

                // Assigned only after every default above is set, so the profile handed to the
                // base class already carries them all.
                this.Profile = p;
            }
        }

        /// <summary>
        /// 删除历史点方案
        /// </summary>
        public override void DelHistoryPointProfile()
        {
            //提示用户是否删除数据库数据
            string msg = ">>>";
            // Builds the confirmation text from the selected history entry's points. Starting from
            // ">>>", each BindingSetPoint is appended with a trailing space, so set points 0, 1
            // and 2.5 give ">>>0 1 2.5 ". A history entry must be selected when this runs.
            foreach (CalibrationPointInfo point in this.PointProfileVM.SelectedPointProfile.Points)
            {
                msg += point.BindingSetPoint + " ";
            }
            // The question box defaults to No. Only an explicit Yes deletes anything; any other
            // answer returns with both the database and the list untouched.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), string.Format("{0}{1}{2}", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA"), System.Environment.NewLine, msg), MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The row is deleted by the ID that InitPointProfileVM copied from the stored
                // record. Only then is the entry removed from the in-memory list, so the list
                // matches the store after the delete.
                CalibrationPointProfileDAO.Delete(this.PointProfileVM.SelectedPointProfile.ID);

                //从视图模型中删除
                this.PointProfileVM.CalibrationPointProfiles.Remove(this.PointProfileVM.SelectedPointProfile);
            }
        }

        /// <summary>
        /// 初始化点方案
        /// </summary>
        public override void InitPointProfileVM()
        {
            // Each call replaces the point view model, dropping any history list and selection
            // loaded before. The new one is built from the current Profile.
            this.PointProfileVM = new LocomotivePressureCalibrationPointProfileViewModel(this.Profile);
            //初始化检定点视图模型的检定点集合
            if (this.HistoryCalPointProfiles != null && this.HistoryCalPointProfiles.Count > 0)
            {
                // Each stored record carries a binary-serialized CalibrationPointProfileBase in
                // PointData and keeps its order in the list.
                foreach (CalibrationPointProfiles profile in this.HistoryCalPointProfiles)
                {
                    // A record that fails to deserialize or cast is skipped by the empty catch, so
                    // one bad record does not stop the rest from loading. The list then has fewer
                    // entries than HistoryCalPointProfiles.
                    try
                    {
                        var point = (CalibrationPointProfileBase)SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), profile.PointData);
                        if (point != null)
                        {
                            // The deserialized object takes the database record's ID so that
                            // DelHistoryPointProfile can later delete the matching row.
                            point.ID = profile.ID;
                            this.PointProfileVM.CalibrationPointProfiles.Add(point);
                        }
                    }
                    catch { }
                }
            }

            //更新检定点视图模型的检定点
            if (this.PointProfileVM.CalibrationPointProfiles.Count > 0)
            {
                // The first loaded entry becomes both the selected history entry and the working
                // point profile. When no record loaded, the point view model keeps whatever its
                // constructor set, and the profile's common points are not replaced.
                this.PointProfileVM.SelectedPointProfile = this.PointProfileVM.PointProfile = this.PointProfileVM.CalibrationPointProfiles.FirstOrDefault();

                //通用点
                LocomotivePressureCalibrationPointProfile pointP = this.PointProfileVM.PointProfile as LocomotivePressureCalibrationPointProfile;
                (this.Profile as LocomotivePressureGaugeCalibrationProfile).CommonIntervalPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
                // The working point profile is cast to LocomotivePressureCalibrationPointProfile.
                // The profile then gets a new collection filled with each point's Clone() result
                // instead of the point objects. Adding or removing points in the point profile's
                // list therefore does not change the profile's list until SavePointProfile assigns
                // it back.
                foreach (CalibrationPointInfo pf in pointP.CommonIntervalPoints)
                    (this.Profile as LocomotivePressureGaugeCalibrationProfile).CommonIntervalPoints.Add(pf.Clone() as CalibrationPointInfo);
            }
        }

        /// <summary>
        /// 机车压力表方案保存
        /// </summary>
        public override void SavePointProfile()
        {
            // Both the common interval points collection and the Points are assigned by reference
            // from the point view model. After this method runs, the profile and the point view
            // model share those collections.
            var pr = this.Profile as LocomotivePressureGaugeCalibrationProfile;
            pr.CommonIntervalPoints = this.PointProfileVM.LocomotivePointProfile.CommonIntervalPoints;

            // Set before the save call so that NewSave stores the points currently held by the
            // point view model, not the ones copied during the last update.
            this.Profile.Points = this.PointProfileVM.PointProfile.Points;
            //保存
            CalibrationPointProfileDAO.NewSave(this.Profile, (this.Profile as PressureCalibrationProfile).Range, this.PointProfileVM.PointProfile, this.TestConfiguration.Configuration);
        }

        /// <summary>
        /// 更新方案检定点
        /// </summary>
        public override void UpdateProfilePoints()
        {
            // The point view model refreshes its points first and handles the common point change
            // second. Only after both are the resulting points copied into Profile; copying
            // earlier would hand Profile the list from before the update.
            this.PointProfileVM.UpdatePoints();
            this.PointProfileVM.CommonPointsChanged();

            this.Profile.Points = this.PointProfileVM.PointProfile.Points;
        }

        /// <summary>
        /// 根据检定方式检测：在检定方式为通用检定点下，如果界面处于通用点状态，则操作为保存通用检定点
        /// </summary>
        /// <returns></returns>
        public override bool CanSave()
        {
            // Acts as a gate for the main save. When a side panel is open, the save action commits
            // that panel and returns false, so the profile itself is not saved yet. The checks run
            // in this order: if several panel flags were set at once, only the common point panel
            // would be committed on this call.
            if (this.PointProfileVM.OpenCommonPointPanel)
            {
                this.PointProfileVM.SaveCommonPoints();
                return false;
            }
            else if (this.PointProfileVM.OpenDividRangePanel)
            {
                this.PointProfileVM.SaveAutoDividRangeTools();
                return false;
            }
            else if (this.PointProfileVM.OpenHistoryPanel)
            {
                this.PointProfileVM.SelectHistoryPointProfile();
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// 初始化当前界面数据
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // Nothing is set up without at least one device under test, and only UUTObjects[0] is
            // used for the type check and the range. RoundSetPoint at the end still runs when the
            // list is empty, but not after the two early returns below.
            if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0)
            {
                //JJG下不能选通用检定点
                if (this.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    // Under JJG the set point mode selector is hidden and the division method
                    // forced to symmetric. This overrides any earlier value, and the non-JJG check
                    // further down keeps the INI file's DivisionMethodID from undoing it.
                    IsSetPointModeVisible = false;
                    this.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }

                // A profile of another type, or a first device that is not a
                // LocomotivePressureGaugeInfo, ends the method here, before set points are
                // rounded.
                LocomotivePressureGaugeCalibrationProfile mprofile = this.Profile as LocomotivePressureGaugeCalibrationProfile;
                if (mprofile == null)
                    return;

                //初始化范围和检定参数
                LocomotivePressureGaugeInfo info = this.TestConfiguration.UUTObjects[0] as LocomotivePressureGaugeInfo;
                if (info == null)
                    return;


                // When calibration records already exist, no INI key is read and none of the
                // profile values below are touched.
                if (this.TestConfiguration.CalibrationRecords != null)
                    mprofile = this.TestConfiguration.Profile as LocomotivePressureGaugeCalibrationProfile;
                else
                {
                    // This branch runs when the first device carries stored profile data and the
                    // profile already has a non-empty range. It refreshes process, stability,
                    // alarm, business type and altitude settings but keeps the existing range,
                    // division method and tapping flag. The else branch runs in every other case,
                    // including the default profile with an empty range, and also reads those
                    // three.
                    if (this.TestConfiguration.UUTObjects != null
                        && this.TestConfiguration.UUTObjects.Count > 0
                        && this.TestConfiguration.UUTObjects[0].UUT.CalProfileData != null
                        && !mprofile.Range.IsEmpty())
                    {
                        // Every key here comes from the same file. A flag becomes true only for
                        // the exact text "1", and any other non-empty text sets it false. An empty
                        // result leaves the property as it was unless an else branch supplies a
                        // fallback.
                        string str = string.Empty;

                        //超压相关设置
                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverPressure");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsOverPressure = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverPressure2");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsOverPressure2 = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "CalibritionProcessParam",
                             "IsSwitchMeasureMode");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsSwitchMeasureMode = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "Exercise");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.EnableExercise = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "ExerciseCount");
                        if (!string.IsNullOrEmpty(str))
                        {
                            int numb;
                            // ExerciseCount changes only when the text parses as an Int32; text
                            // such as "abc" keeps the previous count.
                            if (Int32.TryParse(str, out numb))
                                mprofile.ExerciseCount = numb;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverDuration");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            // NaN is just the out target. The property is assigned only when the
                            // conversion reports success, so unparsable text keeps the current
                            // OverDuration, and a missing key has no fallback here.
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.OverDuration = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverDuration2");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.OverDuration2 = val;
                        }


                        // OverPercent and OverPercent2 follow the duration pattern: missing or
                        // unparsable text leaves them unchanged.
                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverPercent");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.OverPercent = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverPercent2");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.OverPercent2 = val;
                        }

                        // Asked before the ReverseCalibrationMethod key is read, because a reverse
                        // calibration device in the test solution overrides the INI value.
                        bool IsContainReverseCalDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "ReverseCalibrationMethod");

                        // With a reverse device present the flag is true whatever the file says.
                        // Without one, "1" gives true, other text gives false, and a missing key
                        // also gives false.
                        if (!string.IsNullOrEmpty(str) && !IsContainReverseCalDevice)
                            mprofile.IsConverselyCalibration = str == "1";
                        else
                            mprofile.IsConverselyCalibration = IsContainReverseCalDevice;



                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "IsDefaultDescEqualAsc");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsDefaultDescEqualAsc = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "IsZeroPointCalSkipped");
                        // Read before IsZeroPointParticipateDESCCal, whose value is taken from
                        // this flag.
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsZeroPointCalSkipped = str == "1";

                        str = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath +
                            "LocomotivePressureGaugeCalibrationConfig.ini",
                                              "CalibritionProcessParam",
                                              "IsZeroPointParticipateDESCCal");
                        // Becomes true only when the key is "1" and zero point calibration is
                        // skipped; "1" with skipping off gives false, other text gives false, and
                        // a missing key leaves it unchanged. Moving this read above the
                        // IsZeroPointCalSkipped read would tie it to the older skipping value.
                        if (!string.IsNullOrEmpty(str)) mprofile.IsZeroPointParticipateDESCCal = str == "1" ? mprofile.IsZeroPointCalSkipped : false;

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                          "CalibritionProcessParam",
                                                                          "AutoAudgmentIndicatorSmothness");
                        // Unlike most flags, a missing key here is not a no-op: it sets the flag
                        // to true.
                        if (!string.IsNullOrEmpty(str))
                            mprofile.AutoAudgmentIndicatorSmothness = str == "1";
                        else
                            mprofile.AutoAudgmentIndicatorSmothness = true;// 新增的配置项,默认为自动调整

                        //设置判稳参数 是否需要判稳 和 是否启用智能识别
                        if (CanPressureControllerGetStable)
                        {
                            // The key depends on the intelligent reader:
                            // IsRecognizerReferenceJudgeStable when one exists,
                            // IsReferenceJudgeStable otherwise. A missing key falls back to
                            // whether the reader exists.
                            bool isRecognizerExist = IsIntelligentReaderExist();

                            str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                 "JudgeStable",
                                 isRecognizerExist ? "IsRecognizerReferenceJudgeStable" : "IsReferenceJudgeStable");
                            if (!string.IsNullOrEmpty(str))
                            {
                                mprofile.IsReferenceJudgeStable = str == "1";
                            }
                            else
                            {
                                mprofile.IsReferenceJudgeStable = isRecognizerExist;
                            }
                        }
                        else
                        {
                            // Without controller stability support, judging stability against the
                            // reference is switched on whatever the file says.
                            mprofile.IsReferenceJudgeStable = true;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "StabilityParameter");
                        // Each JudgeStable number has a fallback for a missing key: 0.5, 1, 0.5, 9
                        // and 3 in file order. Unparsable text keeps the current value instead of
                        // taking the fallback.
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.StabilityParameter = val;
                        }
                        else
                        {
                            mprofile.StabilityParameter = .5;
                        }

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "AllowDeviationParameter");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.AllowDeviationParameter = val;
                        }
                        else
                        {
                            mprofile.AllowDeviationParameter = 1;
                        }

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "IsEnableNegativeAllowDeviationParameter");
                        // A missing key sets this to false, so a true value already in the profile
                        // does not survive an absent entry.
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsEnableNegativeAllowDeviationParameter = str == "1";
                        else
                            mprofile.IsEnableNegativeAllowDeviationParameter = false;// 默认不启用

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "NegativeAllowDeviationParameter");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.NegativeAllowDeviationParameter = val;
                        }
                        else
                        {
                            mprofile.NegativeAllowDeviationParameter = 0.5;
                        }

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "LimitDataSize");
                        if (!string.IsNullOrEmpty(str))
                        {
                            int val;
                            // LimitDataSize and LimitCollectionTime must parse as whole numbers;
                            // "9.0" or "3.5" fails int.TryParse and leaves the property unchanged.
                            if (int.TryParse(str, out val))
                                mprofile.LimitDataSize = val;
                        }
                        else
                        {
                            mprofile.LimitDataSize = 9;
                        }

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "LimitCollectionTime");
                        if (!string.IsNullOrEmpty(str))
                        {
                            int val;
                            if (int.TryParse(str, out val))
                                mprofile.LimitCollectionTime = val;
                        }
                        else
                        {
                            mprofile.LimitCollectionTime = 3;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "EnvironmentOverRangeAlarm",
                             "IsEnableEnvironmentInfoOverRangeAlarm");
                        // The alarm switch has no fallback. The six thresholds after it do, for a
                        // missing key only: atmosphere 50 to 110, humidity 0 to 85, temperature 19
                        // to 21.
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsEnableEnvironmentInfoOverRangeAlarm = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "AtmosphereAlarmLower");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.AtmosphereAlarmLower = val;
                        }
                        else
                        {
                            mprofile.AtmosphereAlarmLower = 50;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "AtmosphereAlarmUpper");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.AtmosphereAlarmUpper = val;
                        }
                        else
                        {
                            mprofile.AtmosphereAlarmUpper = 110;
                        }

                        str = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "HumidityAlarmLower");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.HumidityAlarmLower = val;
                        }
                        else
                        {
                            mprofile.HumidityAlarmLower = 0;
                        }

                        str = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "HumidityAlarmUpper");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.HumidityAlarmUpper = val;
                        }
                        else
                        {
                            mprofile.HumidityAlarmUpper = 85;
                        }

                        str = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "TemperatureAlarmLower");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.TemperatureAlarmLower = val;
                        }
                        else
                        {
                            mprofile.TemperatureAlarmLower = 19;
                        }

                        str = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "TemperatureAlarmUpper");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.TemperatureAlarmUpper = val;
                        }
                        else
                        {
                            mprofile.TemperatureAlarmUpper = 21;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "BusinessType",
                            "Type");
                        int btype = 0;
                        // A non-zero integer under [BusinessType] Type wins first, then the
                        // configuration's BusinessTypeID, then Verification. A Type of "0" or
                        // non-numeric text falls through to the configuration.
                        if (!string.IsNullOrEmpty(str) && int.TryParse(str, out btype) && btype != 0)
                            BusinessType = BusinessType.Parse(Convert.ToInt32(btype));
                        else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID != null)
                            BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                        else
                            BusinessType = BusinessType.Verification;


                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "AltitudeCorrection",
                            "IsEnableAltitudeCorrection");
                        // No altitude key has a fallback, so missing or unparsable entries keep
                        // the profile's values. NewAltitudeDifferenceCorrection later lets the
                        // user edit the same six values.
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsEnableAltitudeCorrection = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "IsGasMediume");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsGasMediume = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "DeltaH");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.DeltaH = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "GravityAcceleration");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.GravityAcceleration = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "MediumDensity");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.MediumDensity = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "RelativeMolecularMass");
                        if (!string.IsNullOrEmpty(str))
                        {
                            int val;
                            // RelativeMolecularMass is stored as an int, so a decimal entry such
                            // as "28.9" is not applied.
                            if (int.TryParse(str, out val))
                                mprofile.RelativeMolecularMass = val;
                        }
                        // If BusinessTypeList exists and lacks the resolved type, its first entry
                        // is used. When the list is null, the ?. makes the comparison null ==
                        // false, which is false, so the resolved type stays.
                        if (this.BusinessTypeList?.Contains(BusinessType) == false)
                        {
                            this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                        }
                    }
                    else
                    {
                        //初始化检定方式
                        string str = string.Empty;
                        // Only outside JJG; under JJG the method was already forced to symmetric
                        // above. The text goes through int.Parse before
                        // CalibrationPointDivisionMethod.Parse.
                        if (this.TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                        {
                            str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                    + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                    "SetPoint",
                                                                    "DivisionMethodID");
                            if (!string.IsNullOrEmpty(str))
                                mprofile.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(str));
                        }

                        //超压相关设置
                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverPressure");
                        // From here the reads follow the stored-profile branch, with the Tapping
                        // key added and the range copied at the end.
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsOverPressure = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverPressure2");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsOverPressure2 = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                             + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "CalibritionProcessParam",
                             "IsSwitchMeasureMode");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsSwitchMeasureMode = str == "1";

                        //是否启用轻敲功能
                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "Tapping");
                        // Tapping is read only in this branch. A missing key keeps the existing
                        // value, which the constructor sets to true for a default profile under
                        // JJG.
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsTapping = str == "1";

                        //是否启用预备性操作
                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "Exercise");
                        // EnableExercise and ExerciseCount are read independently, so a count is
                        // stored even when exercise is switched off.
                        if (!string.IsNullOrEmpty(str))
                            mprofile.EnableExercise = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "ExerciseCount");
                        if (!string.IsNullOrEmpty(str))
                        {
                            int numb;
                            if (Int32.TryParse(str, out numb))
                                mprofile.ExerciseCount = numb;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverDuration");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.OverDuration = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverDuration2");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.OverDuration2 = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverPercent");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.OverPercent = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "OverPercent2");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.OverPercent2 = val;
                        }

                        // The same override applies as in the other branch: a reverse calibration
                        // device in the test solution makes reverse calibration true.
                        bool IsContainReverseCalDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "ReverseCalibrationMethod");

                        if (!string.IsNullOrEmpty(str) && !IsContainReverseCalDevice)
                            mprofile.IsConverselyCalibration = str == "1";
                        else
                            mprofile.IsConverselyCalibration = IsContainReverseCalDevice;



                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "IsDefaultDescEqualAsc");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsDefaultDescEqualAsc = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                      "CalibritionProcessParam",
                                                                      "IsZeroPointCalSkipped");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsZeroPointCalSkipped = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                      + "LocomotivePressureGaugeCalibrationConfig.ini",
                                              "CalibritionProcessParam",
                                              "IsZeroPointParticipateDESCCal");
                        // Again this depends on IsZeroPointCalSkipped having been read just before
                        // it.
                        if (!string.IsNullOrEmpty(str)) mprofile.IsZeroPointParticipateDESCCal = str == "1" ? mprofile.IsZeroPointCalSkipped : false;

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                          + "LocomotivePressureGaugeCalibrationConfig.ini",
                                                                          "CalibritionProcessParam",
                                                                          "AutoAudgmentIndicatorSmothness");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.AutoAudgmentIndicatorSmothness = str == "1";
                        else
                            mprofile.AutoAudgmentIndicatorSmothness = true;// 新增的配置项,默认为自动调整

                        //设置判稳参数 是否需要判稳 和 是否启用智能识别
                        if (CanPressureControllerGetStable)
                        {
                            // For a fresh profile too, the recognizer-specific key applies only
                            // when an intelligent reader exists.
                            bool isRecognizerExist = IsIntelligentReaderExist();

                            str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                                 "JudgeStable",
                                 isRecognizerExist ? "IsRecognizerReferenceJudgeStable" : "IsReferenceJudgeStable");
                            if (!string.IsNullOrEmpty(str))
                            {
                                mprofile.IsReferenceJudgeStable = str == "1";
                            }
                            else
                            {
                                mprofile.IsReferenceJudgeStable = isRecognizerExist;
                            }
                        }
                        else
                        {
                            // Forced true, as in the other branch, when the controller cannot
                            // judge stability.
                            mprofile.IsReferenceJudgeStable = true;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "StabilityParameter");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.StabilityParameter = val;
                        }
                        else
                        {
                            mprofile.StabilityParameter = .5;
                        }

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "AllowDeviationParameter");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.AllowDeviationParameter = val;
                        }
                        else
                        {
                            mprofile.AllowDeviationParameter = 1;
                        }

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "IsEnableNegativeAllowDeviationParameter");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsEnableNegativeAllowDeviationParameter = str == "1";
                        else
                            mprofile.IsEnableNegativeAllowDeviationParameter = false;// 默认不启用

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "NegativeAllowDeviationParameter");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.NegativeAllowDeviationParameter = val;
                        }
                        else
                        {
                            mprofile.NegativeAllowDeviationParameter = 0.5;
                        }

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "LimitDataSize");
                        if (!string.IsNullOrEmpty(str))
                        {
                            int val;
                            if (int.TryParse(str, out val))
                                mprofile.LimitDataSize = val;
                        }
                        else
                        {
                            mprofile.LimitDataSize = 9;
                        }

                        str = INIFile.ReadINIValue(
                             Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "JudgeStable",
                             "LimitCollectionTime");
                        if (!string.IsNullOrEmpty(str))
                        {
                            int val;
                            if (int.TryParse(str, out val))
                                mprofile.LimitCollectionTime = val;
                        }
                        else
                        {
                            mprofile.LimitCollectionTime = 3;
                        }

                        // The environment alarm switch and thresholds use the same fallbacks as
                        // the stored-profile branch.
                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath
                                                                        + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "EnvironmentOverRangeAlarm",
                             "IsEnableEnvironmentInfoOverRangeAlarm");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsEnableEnvironmentInfoOverRangeAlarm = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "AtmosphereAlarmLower");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.AtmosphereAlarmLower = val;
                        }
                        else
                        {
                            mprofile.AtmosphereAlarmLower = 50;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "AtmosphereAlarmUpper");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.AtmosphereAlarmUpper = val;
                        }
                        else
                        {
                            mprofile.AtmosphereAlarmUpper = 110;
                        }

                        str = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "HumidityAlarmLower");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.HumidityAlarmLower = val;
                        }
                        else
                        {
                            mprofile.HumidityAlarmLower = 0;
                        }

                        str = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "HumidityAlarmUpper");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.HumidityAlarmUpper = val;
                        }
                        else
                        {
                            mprofile.HumidityAlarmUpper = 85;
                        }

                        str = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "TemperatureAlarmLower");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.TemperatureAlarmLower = val;
                        }
                        else
                        {
                            mprofile.TemperatureAlarmLower = 19;
                        }

                        str = INIFile.ReadINIValue(
                            Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "EnvironmentOverRangeAlarm",
                            "TemperatureAlarmUpper");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.TemperatureAlarmUpper = val;
                        }
                        else
                        {
                            mprofile.TemperatureAlarmUpper = 21;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "BusinessType",
                            "Type");
                        int btype = 0;
                        // Resolved in the same order as the other branch, before the
                        // BusinessTypeList check further down.
                        if (!string.IsNullOrEmpty(str) && int.TryParse(str, out btype) && btype != 0)
                            BusinessType = BusinessType.Parse(Convert.ToInt32(btype));
                        else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID != null)
                            BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                        else
                            BusinessType = BusinessType.Verification;


                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                            "AltitudeCorrection",
                            "IsEnableAltitudeCorrection");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsEnableAltitudeCorrection = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "IsGasMediume");
                        if (!string.IsNullOrEmpty(str))
                            mprofile.IsGasMediume = str == "1";

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "DeltaH");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.DeltaH = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "GravityAcceleration");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.GravityAcceleration = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "MediumDensity");
                        if (!string.IsNullOrEmpty(str))
                        {
                            double val = double.NaN;
                            if (DataConverter.ICStringToDouble(str, out val))
                                mprofile.MediumDensity = val;
                        }

                        str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "LocomotivePressureGaugeCalibrationConfig.ini",
                             "AltitudeCorrection",
                             "RelativeMolecularMass");
                        if (!string.IsNullOrEmpty(str))
                        {
                            int val;
                            if (int.TryParse(str, out val))
                                mprofile.RelativeMolecularMass = val;
                        }
                        // The list check runs before the range is set, as in the stored-profile
                        // branch it mirrors.
                        if (this.BusinessTypeList?.Contains(BusinessType) == false)
                        {
                            this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                        }

                        //压力范围
                        if (mprofile.Range == null || mprofile.Range != info.Range)
                        {
                            // The range comes from the first device when the profile has none or a
                            // different one, which replaces the empty range of a default profile.
                            // SetPointTitle reads its unit from this range.
                            mprofile.Range = info.Range;
                        }
                    }
                }
            }
            // Rounds the profile's set points once all settings are applied. It is reached on
            // every path except the two early returns.
            this.Profile.RoundSetPoint(this.Profile.Points);
        }

        internal override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            // For a compound range under symmetric division, an edited point is copied to its
            // partner point. Other range types use the base handling. A compound range under any
            // other division method does nothing here, with neither copying nor the base call.
            LocomotivePressureGaugeCalibrationProfile profile = this.Profile as LocomotivePressureGaugeCalibrationProfile;
            if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                if (profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    try
                    {
                        //不对称量程，处理逻辑关键是需要两组负测点
                        if (e.RemovedItems.Count < 1)
                            return;

                        CalibrationPointInfo selectPoint = (CalibrationPointInfo)e.RemovedItems[0];

                        // The partner index in TestProgramPoints is 2 × (SetPointNumber +
                        // NegativeSetPointNumber − 1) − SequenceNumber. With 5 positive and 2
                        // negative points this is 12 − SequenceNumber, so 3 maps to 9 and 9 maps
                        // back to 3. An exception such as an index outside the list is swallowed,
                        // and then only the edited point changes.
                        int theOtherPointID = 2 * (profile.SetPointNumber + profile.NegativeSetPointNumber - 1) - selectPoint.SequenceNumber;

                        //修改另一个点
                        profile.TestProgramPoints[theOtherPointID].SetPoint = selectPoint.SetPoint;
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
        /// 高度差修正
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // Edits go to a Clone() of the profile, and the dialog view model starts from its six
            // altitude values plus true. Only when ShowDialog returns true are the values copied
            // into the clone and the clone assigned to Profile. Cancel or close leaves Profile as
            // it was.
            LocomotivePressureGaugeCalibrationProfile p = this.Profile.Clone() as LocomotivePressureGaugeCalibrationProfile;

            AltitudeDifferenceCorrectionViewModel vm = new AltitudeDifferenceCorrectionViewModel(p.IsEnableAltitudeCorrection, p.DeltaH, p.GravityAcceleration, p.MediumDensity, p.RelativeMolecularMass, p.IsGasMediume, true);
            // The dialog is looked up by its registered name through _uiVisualizer, and only an
            // explicit true result counts as confirmation.
            if (this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm) == true)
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

        /// <summary>
        /// 判稳配置
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // This dialog works from the current profile cast to PressureCalibrationProfile. The
            // six stability values, the same ones seeded from the JudgeStable section, are written
            // back only on a true result. IsReferenceJudgeStable is not among them.
            StableConditionConfigViewModel vm = new StableConditionConfigViewModel(this.Profile as PressureCalibrationProfile);
            if (this._uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", vm) == true)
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
