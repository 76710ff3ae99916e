/*
 * Backs the setup screen for a dial pressure gauge calibration profile. It creates a default
 * profile when none exists, fills profile settings from DialPressureGaugeCalibrationConfig.ini,
 * and builds the point-profile view model from history point profiles. Point lists in the profile
 * and in each point profile go through one normalization step. Under a global switch and a
 * compound-vacuum check mode, that step drops negative set points, puts one marked
 * control-pressure point first, and then re-sequences the list. Normalizing profile points calls
 * PointProfileVM, so InitPointProfileVM must have set it before InitPointProfile meets a non-null
 * point list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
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



namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// A ProfileInfoBaseViewModel for dial pressure gauges. Profile is used as a
    /// PressureCalibrationProfile throughout, and as a DialPressureGaugeCalibrationProfile wherever
    /// the vacuum direction check is involved.
    /// </summary>
    public class DialPressureGaugeProfileViewModel : ProfileInfoBaseViewModel
    {
        private string _SetPointTitle;

        public string SetPointTitle
        {
            // Recomputed on every read from the localized set-point label and the range unit name,
            // e.g. the label followed by " (MPa)" when the range unit is MPa. Requires Profile to
            // be a PressureCalibrationProfile with a non-null Range and Unit; otherwise the cast
            // or the member access throws.
            get
            {
                var currentUnitName = ((PressureCalibrationProfile)Profile).Range.Unit.Name;
                return string.Format("{0} ({1})",
                                     LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"),
                                     currentUnitName);
            }
            set
            {
                SetPropertyValue(ref _SetPointTitle, value, "SetPointTitle");
            }
        }

        /// <summary>
        /// Seeded from the global setting once per instance, when the field initializer runs. Later
        /// changes to GlobalParam do not reach this value unless IsAutomatic is set again.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;
        public bool IsAutomatic
        {
            get { return _IsAutomatic; }
            set { SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic"); }
        }

        /// <summary>
        /// Also captured once per instance. InitializeCurrentViewModelData reads it to decide
        /// whether the reference-stability flag comes from the INI file or is forced to true.
        /// </summary>
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;
        public bool CanPressureControllerGetStable
        {
            get { return _CanPressureControllerGetStable; }
            set { SetPropertyValue(ref _CanPressureControllerGetStable, value, "CanPressureControllerGetStable"); }
        }

        /// <summary>
        /// Visibility flags for the view. Nothing in this class assigns them after construction, so
        /// their initial values hold unless a binding or caller changes them: true here and for the
        /// next two, false for the last two.
        /// </summary>
        private bool _IsShowCalibration = true;
        public bool IsShowCalibration
        {
            get { return _IsShowCalibration; }
            set { SetPropertyValue(ref _IsShowCalibration, value, "IsShowCalibration"); }
        }
        private bool _IsShowDefaultDescEqualAsc = true;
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

        private bool _IsShowExercise = true;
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

        private bool _IsShowSkipZeroPointConfig = false;
        public bool IsShowSkipZeroPointConfig
        {
            get
            {
                return _IsShowSkipZeroPointConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowSkipZeroPointConfig, value, () => IsShowSkipZeroPointConfig);
            }
        }

        private bool _IsShowAutoAudgmentIndicatorSmothnessConfig = false;
        public bool IsShowAutoAudgmentIndicatorSmothnessConfig
        {
            get
            {
                return _IsShowAutoAudgmentIndicatorSmothnessConfig;
            }
            set
            {
                SetPropertyValue(ref _IsShowAutoAudgmentIndicatorSmothnessConfig, value,
                    () => IsShowAutoAudgmentIndicatorSmothnessConfig);
            }
        }
        /// <summary>
        /// Chooses which calibration methods the view offers. When the base constructor has left no
        /// Profile, it builds a default DialPressureGaugeCalibrationProfile; a Profile that is
        /// already present is kept as it is.
        /// </summary>
        public DialPressureGaugeProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            // When ACalProductInfo.Company is CompanyName.Army, only the two targeting methods are
            // offered. Every other setting gets the full list from
            // PressureCalibrationMethod.GetAll().
            if (ACalProductInfo.Company == CompanyName.Army)
            {
                CalibrationMethodList = new ObservableCollection<PressureCalibrationMethod>
                     {
                         PressureCalibrationMethod.StandardTargeting,
                         PressureCalibrationMethod.DUTTargeting
                     };
            }
            else
            {
                CalibrationMethodList =
                new ObservableCollection<PressureCalibrationMethod>(PressureCalibrationMethod.GetAll());
            }

            // The new profile starts with PressureRange.Empty. That empty range later sends
            // InitializeCurrentViewModelData into its second branch, which copies the first UUT's
            // range onto the profile.
            if (Profile == null)
            {
                var pf = new DialPressureGaugeCalibrationProfile
                {
                    Range = PressureRange.Empty
                };
                // Tapping is switched on by default only for the JJG standard. A null
                // configuration leaves IsTapping untouched.
                if (testConfiguration != null && testConfiguration.Configuration != null
                    && testConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    pf.IsTapping = true;
                }
                // Symmetric division is the starting point. InitializeCurrentViewModelData may
                // replace it from the INI file, but only for standards other than JJG.
                pf.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                // The positive set-point count comes from the global dial gauge settings. The
                // negative count (2) and the cycle count (1) are fixed defaults.
                pf.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;
                pf.NegativeSetPointNumber = 2;
                pf.Cycles = 1;

                // Environment information is filled into the new profile through GlobalDAO before
                // the date and verifier are stamped.
                GlobalDAO.GetEnvironmentInfo(pf);
                pf.CalibrationDate = DateTime.Now;
                // The verifier is the full name of the logged-in user, so GlobalParam must hold a
                // login user before this view model is built.
                pf.Verifier = GlobalParam.Instance.LoginUser.FullName;

                Profile = pf;
            }
        }
        /// <summary>
        /// Lets the base build the profile first, then runs the dial-gauge normalization on
        /// Profile. This way the vacuum check rule and the re-sequencing also apply to the initial
        /// point list.
        /// </summary>
        public override void InitPointProfile()
        {
            base.InitPointProfile();
            // The normalization calls PointProfileVM.UpdateBindingSetPoint, so PointProfileVM must
            // already exist whenever Profile has a point list.
            NormalizeDialPressureGaugePoint(Profile);
        }

        /// <summary>
        /// Creates the point-profile view model for Profile, loads history point profiles into its
        /// list, and selects the entry that matches the current set points. With no history
        /// records, the method stops right after creating the view model. In that case it adds
        /// nothing to the list and selects nothing.
        /// </summary>
        public override void InitPointProfileVM()
        {
            PointProfileVM = new DialPressureGaugeCalibrationPointProfileViewModel(Profile);
            //初始化历史
            if (HistoryCalPointProfiles != null && HistoryCalPointProfiles.Count > 0)
            {
                foreach (var pointProfile in HistoryCalPointProfiles)
                {
                    try
                    {
                        // Each history record stores its point profile as binary data. A record
                        // that is not a CalibrationPointProfileBase is skipped. A record whose
                        // deserialization throws is also skipped, because the empty catch below
                        // drops the exception, so one bad record does not stop the remaining ones.
                        var historyPointProfile = SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase),
                                                                     pointProfile.PointData) as CalibrationPointProfileBase;
                        if (historyPointProfile != null)
                        {
                            // The stored record's ID is copied onto the deserialized object,
                            // replacing whatever ID was serialized with it.
                            historyPointProfile.ID = pointProfile.ID;
                            // History points go through the same normalization as the current
                            // ones. Whether the vacuum rule applies is decided by the current
                            // Profile, not by the history entry.
                            NormalizeDialPressureGaugePointProfile(historyPointProfile);

                            PointProfileVM.CalibrationPointProfiles.Add(historyPointProfile);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else return;

            // Reached only when at least one history record existed. The list can still be empty
            // here if none of the records deserialized.
            if (PointProfileVM.IsSetAutoDividPoints)
            {
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    // In auto-division mode the first history entry wins. A clone of it becomes
                    // the editable PointProfile, and the list entry itself is selected.
                    PointProfileVM.PointProfile = PointProfileVM.CalibrationPointProfiles[0].Clone() as CalibrationPointProfileBase;
                    PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[0];
                }
                else
                {
                    // No usable history: the current point profile is added and selected, so this
                    // path always ends with a selection.
                    PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
            }
            else
            {
                // Otherwise, look for a history entry whose set points equal the current ones
                // position by position. When one is found, index ends up holding that entry's
                // position in the list.
                bool isPointEqual = false;
                int index = 0;
                if (PointProfileVM.CalibrationPointProfiles.Count > 0)
                {
                    foreach (var pointProfile in PointProfileVM.CalibrationPointProfiles)
                    {
                        // Index is reset for each candidate, so a candidate whose point count
                        // differs can never match.
                        index = -1;
                        // Only lists of equal length are compared. Two empty lists count as a
                        // match: the inner loop does not run, index becomes 0, and 0 equals Count.
                        if (pointProfile.Points.Count == PointProfileVM.PointProfile.Points.Count)
                        {
                            // Stops at the first set point that differs, so index reaches Count
                            // only when every position matched. Example: current [0, 2, 4] against
                            // history [0, 2, 5] breaks at index 2, so there is no match. Against
                            // history [0, 2, 4] the loop ends with index 3, which equals Count.
                            for (index = 0; index < pointProfile.Points.Count; index++)
                            {
                                if (pointProfile.Points[index].SetPoint != PointProfileVM.PointProfile.Points[index].SetPoint)
                                {
                                    break;
                                }
                            }
                        }
                        if (index == pointProfile.Points.Count)
                        {
                            isPointEqual = true;
                            // index is reused here to hold the matched entry's position in the
                            // list, which the selection below reads.
                            index = PointProfileVM.CalibrationPointProfiles.IndexOf(pointProfile);
                        }
                        if (isPointEqual) break;
                    }
                }
                // When no history entry has the same set points, the current profile is appended
                // and selected. When one matches, nothing is added and that entry is selected,
                // e.g. index 1 if the second history entry matched.
                if (!isPointEqual)
                {
                    PointProfileVM.CalibrationPointProfiles.Add(PointProfileVM.PointProfile);
                    PointProfileVM.SelectedPointProfile = PointProfileVM.PointProfile;
                }
                else
                {
                    PointProfileVM.SelectedPointProfile = PointProfileVM.CalibrationPointProfiles[index];
                }
            }
        }
        /// <summary>
        /// Normalizes one point profile's points in place, then replaces its Points with the
        /// collection returned by the sequencing service. Does nothing if the profile or its point
        /// list is null.
        /// </summary>
        private void NormalizeDialPressureGaugePointProfile(CalibrationPointProfileBase pointProfile)
        {
            if (pointProfile?.Points == null) return;

            // When the vacuum check rule applies, old markers are cleared, every negative set
            // point is dropped, and a fresh marked control-pressure point goes to position 0.
            // Clearing first means the newly inserted point is the only one carrying the marker
            // afterwards.
            if (ShouldApplyCompoundVacuumQualitativeCheckRule())
            {
                ClearVacuumDirectionCheckPointInnerID(pointProfile.Points);
                // Walks backwards so that RemoveAt does not shift items not yet visited. For
                // example, set points [-0.1, 0, 0.6] lose only the first item and become [0, 0.6]
                // before the check point is inserted in front.
                for (int i = pointProfile.Points.Count - 1; i >= 0; i--)
                {
                    if (pointProfile.Points[i].SetPoint < 0) pointProfile.Points.RemoveAt(i);
                }
                InsertVacuumDirectionCheckPoint(pointProfile.Points);
            }
            else
            {
                // Outside the rule only the marker is removed. A check point inserted by an
                // earlier pass stays in the list as an ordinary point.
                ClearVacuumDirectionCheckPointInnerID(pointProfile.Points);
            }

            // PointProfileVM must not be null here. Sequencing runs last, after every removal and
            // the insertion, so it sees the final order with the check point first.
            PointProfileVM.UpdateBindingSetPoint(pointProfile.Points);
            // SetCollectionSequence returns the collection that becomes the new Points of the
            // point profile.
            pointProfile.Points = SequencingService.SetCollectionSequence(pointProfile.Points);
        }

        /// <summary>
        /// Runs the same steps on the calibration profile's own Points. The parameter type is
        /// CalibrationProfileBase rather than a point profile, and the result is assigned back to
        /// that profile's Points.
        /// </summary>
        private void NormalizeDialPressureGaugePoint(CalibrationProfileBase profile)
        {
            if (profile?.Points == null) return;

            if (ShouldApplyCompoundVacuumQualitativeCheckRule())
            {
                ClearVacuumDirectionCheckPointInnerID(profile.Points);
                for (int i = profile.Points.Count - 1; i >= 0; i--)
                {
                    if (profile.Points[i].SetPoint < 0) profile.Points.RemoveAt(i);
                }
                InsertVacuumDirectionCheckPoint(profile.Points);
            }
            else
            {
                ClearVacuumDirectionCheckPointInnerID(profile.Points);
            }

            PointProfileVM.UpdateBindingSetPoint(profile.Points);
            profile.Points = SequencingService.SetCollectionSequence(profile.Points);
        }

        /// <summary>
        /// True only when all three hold: the global dial-gauge vacuum direction check switch is
        /// on, Profile is a DialPressureGaugeCalibrationProfile, and that profile reports compound
        /// vacuum qualitative check only. Any other profile type gives false.
        /// </summary>
        private bool ShouldApplyCompoundVacuumQualitativeCheckRule()
        {
            return GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck
                    && Profile is DialPressureGaugeCalibrationProfile dialProfile
                    && dialProfile.IsCompoundVacuumQualitativeCheckOnly();
        }

        /// <summary>
        /// Removes the vacuum check marker from every point that has it and leaves the points
        /// themselves in the list. Null entries are passed over by the null-conditional comparison.
        /// </summary>
        private void ClearVacuumDirectionCheckPointInnerID(ObservableCollection<CalibrationPointInfo> points)
        {
            if (points == null) return;

            foreach (var point in points)
            {
                // A point is recognized only by an exact match of its InnerID with the marker text
                // set in InsertVacuumDirectionCheckPoint.
                if (point?.InnerID == "JJG52_2013_VacuumDirectionCheckPoint")
                    point.InnerID = null;
            }
        }

        /// <summary>
        /// Puts one control-pressure point at the start of the list. Returns without inserting when
        /// the list is null, when Profile is not a dial gauge profile, or when the range has no
        /// unit, because the control pressure could not be converted.
        /// </summary>
        private void InsertVacuumDirectionCheckPoint(ObservableCollection<CalibrationPointInfo> points)
        {
            if (points == null || !(Profile is DialPressureGaugeCalibrationProfile pressureProfile)
                || pressureProfile.Range?.Unit == null) return;

            // The configured control pressure is held in MPa and converted to the unit of the
            // profile's range. For example, 0.05 MPa becomes 50 kPa for a kPa range.
            var controlPressureMPa = GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckControlPressure;
            var controlPressure = Pressure.ConvertTo(
                new Pressure(controlPressureMPa, PressureUnit.MPa.Name),
                pressureProfile.Range.Unit);
            // The InnerID marker lets later normalization passes find this point and clear it
            // again.
            points.Insert(0, new CalibrationPointInfo(controlPressure)
            {
                InnerID = "JJG52_2013_VacuumDirectionCheckPoint"
            });
        }

        /// <summary>
        /// Pushes the editor's point profile back into Profile. UpdatePoints is called before and
        /// after normalization, so what it derives from the point profile sees both the list before
        /// and the list after the removals and insertion.
        /// </summary>
        public override void UpdateProfilePoints()
        {
            // Without an editor point profile there is nothing to normalize or copy.
            if (PointProfileVM?.PointProfile == null) return;

            PointProfileVM.UpdatePoints();
            NormalizeDialPressureGaugePointProfile(PointProfileVM.PointProfile);
            PointProfileVM.UpdatePoints();

            // The editor's point profile is normalized even when there is no Profile to write to.
            if (Profile == null) return;

            // The points and the positive set-point count are copied, and for pressure profiles
            // the negative count as well, so Profile matches the editor afterwards.
            Profile.Points = PointProfileVM.PointProfile.Points;
            Profile.SetPointNumber = PointProfileVM.PointProfile.SetPointNumber;
            if (Profile is PressureCalibrationProfile pressureProfile)
            {
                pressureProfile.NegativeSetPointNumber = PointProfileVM.PointProfile.NegativeSetPointNumber;
            }
        }

        /// <summary>
        /// Fills the pressure profile from DialPressureGaugeCalibrationConfig.ini when a UUT is
        /// attached, then rounds Profile's set points. Which INI branch runs depends on whether the
        /// UUT already has calibration profile data and whether the profile has a non-empty range.
        /// When calibration records exist together with a pressure profile on the test
        /// configuration, no INI values are read. Missing keys mostly leave a value unchanged, but
        /// several fall back to fixed defaults.
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            // Without any UUT, only the final rounding runs.
            if (TestConfiguration.UUTObjects != null
                && TestConfiguration.UUTObjects.Count > 0)
            {
                // JJG hides the set-point mode choice and forces symmetric division. The second
                // branch below reads DivisionMethodID only for other standards, so JJG keeps
                // symmetric division.
                if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
                {
                    IsSetPointModeVisible = false;
                    Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }

                // If the profile is not a pressure profile, or the first UUT is not a dial gauge,
                // the method ends here and the final rounding is skipped as well.
                var profile = Profile as PressureCalibrationProfile;
                if (profile == null) return;

                var UUTInfo = TestConfiguration.UUTObjects[0] as DialPressureGaugeInfo;
                if (UUTInfo == null) return;

                // With existing calibration records and a pressure profile on the test
                // configuration, none of the INI settings below are applied.
                if (TestConfiguration.CalibrationRecords != null &&
                    TestConfiguration.Profile is PressureCalibrationProfile)
                    profile = TestConfiguration.Profile as PressureCalibrationProfile;
                else
                {
                    // This branch needs UUT profile data and a non-empty range. A freshly built
                    // profile still has PressureRange.Empty, so it goes to the second branch
                    // instead, which also takes the range from the UUT.
                    if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 &&
                        TestConfiguration.UUTObjects[0]?.UUT?.CalProfileData != null
                        && profile.Range != null && !profile.Range.IsEmpty())
                    {
                        string strValue = string.Empty;

                        // Boolean keys follow one pattern: "1" means true, any other non-empty
                        // text means false, and a missing or empty value leaves the profile
                        // property unchanged.
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverPressure");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsOverPressure = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverPressure2");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsOverPressure2 = (strValue == "1" ? true : false);

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "IsSwitchMeasureMode");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsSwitchMeasureMode = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "Tapping");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsTapping = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                        "CalibritionProcessParam", "Exercise");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.EnableExercise = strValue == "1" ? true : false;

                        // A count that does not parse as an integer leaves ExerciseCount
                        // unchanged, just as a missing key does.
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "ExerciseCount");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var count = 0;
                            if (int.TryParse(strValue, out count))
                                profile.ExerciseCount = count;
                        }

                        // Numbers go through DataConverter.ICStringToDouble. When parsing fails,
                        // the property keeps its previous value instead of taking NaN.
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverDuration");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.OverDuration = iValue;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "CalibritionProcessParam", "OverDuration2");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.OverDuration2 = iValue;
                        }


                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverPercent");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.OverPercent = iValue;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverPercent2");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.OverPercent2 = iValue;
                        }

                        // Method choice: a reverse calibration device always gives
                        // DUTTargetingWithFix. Otherwise an integer CalibrationMethod ID wins.
                        // Failing that, ReverseCalibrationMethod "1" gives DUTTargetingWithFix and
                        // any other value gives StandardTargeting; with neither key the result is
                        // StandardTargeting. Example: no reverse device, CalibrationMethod empty
                        // and ReverseCalibrationMethod "0" give StandardTargeting.
                        var isContainReverse = TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "CalibrationMethod");
                        var methodID = 0;
                        if (!isContainReverse && !string.IsNullOrEmpty(strValue) && int.TryParse(strValue, out methodID))
                        {
                            profile.CalibrationMethod = PressureCalibrationMethod.Parse(methodID);
                        }
                        else
                        {
                            strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "ReverseCalibrationMethod");
                            if (!string.IsNullOrEmpty(strValue) && !isContainReverse)
                            {
                                profile.CalibrationMethod = strValue == "1" ?
                                    PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                            }
                            else
                            {
                                profile.CalibrationMethod = isContainReverse ?
                                    PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                            }
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsDefaultDescEqualAsc = strValue == "1" ? true : false;

                        // IsZeroPointCalSkipped is read before IsZeroPointParticipateDESCCal
                        // because the second takes its value from the first.
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                        "CalibritionProcessParam", "IsZeroPointCalSkipped");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsZeroPointCalSkipped = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "CalibritionProcessParam", "IsZeroPointParticipateDESCCal");
                        // A value of "1" copies the skip flag, so participation is true only when
                        // zero-point calibration is also skipped. Skip "1" with participate "1"
                        // gives true; skip "0" with participate "1" gives false. Any other
                        // non-empty value gives false.
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsZeroPointParticipateDESCCal = strValue == "1" ? profile.IsZeroPointCalSkipped : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness");
                        // Unlike most flags, a missing key sets this to true instead of leaving it
                        // unchanged.
                        if (!string.IsNullOrEmpty(strValue))
                            profile.AutoAudgmentIndicatorSmothness = strValue == "1" ? true : false;
                        else
                            profile.AutoAudgmentIndicatorSmothness = true;

                        // If the pressure controller cannot judge stability, reference stability
                        // judging is forced on. Otherwise the key that is read depends on whether
                        // an intelligent reader exists, and a missing key falls back to that same
                        // reader check.
                        if (CanPressureControllerGetStable)
                        {
                            var isIntelligent = IsIntelligentReaderExist();

                            strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                   "JudgeStable", isIntelligent ? "IsRecognizerReferenceJudgeStable" : "IsReferenceJudgeStable");
                            if (!string.IsNullOrEmpty(strValue))
                            {
                                profile.IsReferenceJudgeStable = strValue == "1";
                            }
                            else
                            {
                                profile.IsReferenceJudgeStable = isIntelligent;
                            }
                        }
                        else
                        {
                            profile.IsReferenceJudgeStable = true;
                        }

                        // The stability settings below take fixed defaults when their key is
                        // missing: 0.5, 1, false, 0.5, 9 and 3, in order. A value that is present
                        // but fails to parse leaves the property unchanged instead.
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "JudgeStable", "StabilityParameter");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var dValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out dValue))
                                profile.StabilityParameter = dValue;
                        }
                        else
                        {
                            profile.StabilityParameter = 0.5;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "JudgeStable", "AllowDeviationParameter");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var dValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out dValue))
                                profile.AllowDeviationParameter = dValue;
                        }
                        else
                        {
                            profile.AllowDeviationParameter = 1;
                        }


                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                    "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            profile.IsEnableNegativeAllowDeviationParameter = strValue == "1" ? true : false;
                        }
                        else
                        {
                            profile.IsEnableNegativeAllowDeviationParameter = false;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                    "JudgeStable", "NegativeAllowDeviationParameter");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var dValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out dValue))
                                profile.NegativeAllowDeviationParameter = dValue;
                        }
                        else
                        {
                            profile.NegativeAllowDeviationParameter = 0.5;
                        }


                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "JudgeStable", "LimitDataSize");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = 0;
                            if (int.TryParse(strValue, out iValue))
                                profile.LimitDataSize = iValue;
                        }
                        else
                        {
                            profile.LimitDataSize = 9;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "JudgeStable", "LimitCollectionTime");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = 0;
                            if (int.TryParse(strValue, out iValue))
                                profile.LimitCollectionTime = iValue;
                        }
                        else
                        {
                            profile.LimitCollectionTime = 3;
                        }

                        // Business type priority: a non-zero integer from the INI file first, then
                        // the configuration's BusinessTypeID, then Verification. The result is
                        // checked against BusinessTypeList further down.
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "BusinessType", "Type");
                        var businessType = 0;

                        // A value of 0 counts as missing, so it falls through to the
                        // configuration's BusinessTypeID.
                        if (!string.IsNullOrEmpty(strValue) &&
                            int.TryParse(strValue, out businessType) && businessType != 0)
                            BusinessType = BusinessType.Parse(businessType);
                        else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID != null)
                            BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                        else BusinessType = BusinessType.Verification;

                        //高度差修正_软件校准
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "IsEnableAltitudeCorrection");
                        // These are the same altitude correction properties that
                        // NewAltitudeDifferenceCorrection later offers for editing in its dialog.
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsEnableAltitudeCorrection = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "IsGasMediume");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsGasMediume = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "DeltaH");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.DeltaH = iValue;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "GravityAcceleration");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.GravityAcceleration = iValue;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "MediumDensity");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.MediumDensity = iValue;
                        }
                        // RelativeMolecularMass is parsed as an integer, unlike the other altitude
                        // values, which are parsed as doubles.
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "RelativeMolecularMass");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = 0;
                            if (int.TryParse(strValue, out iValue))
                                profile.RelativeMolecularMass = iValue;
                        }

                        // A business type that BusinessTypeList does not offer is replaced by the
                        // list's first entry, or by the default value if the list is empty. A null
                        // list skips the check, because null compared with false is not equal.
                        if (BusinessTypeList?.Contains(BusinessType) == false)
                        {
                            BusinessType = BusinessTypeList.FirstOrDefault();
                        }

                        //环境信息超限警告
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                    "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsEnableEnvironmentInfoOverRangeAlarm = strValue == "1" ? true : false;

                        // The environment alarm limits fall back to fixed defaults when their key
                        // is missing: 50, 110, 0, 85, 19 and 21, in order. The enable flag above
                        // is changed only when its key is present.
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.AtmosphereAlarmLower = iValue;
                        }
                        else
                        {
                            profile.AtmosphereAlarmLower = 50;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.AtmosphereAlarmUpper = iValue;
                        }
                        else
                        {
                            profile.AtmosphereAlarmUpper = 110;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.HumidityAlarmLower = iValue;
                        }
                        else
                        {
                            profile.HumidityAlarmLower = 0;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.HumidityAlarmUpper = iValue;
                        }
                        else
                        {
                            profile.HumidityAlarmUpper = 85;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.TemperatureAlarmLower = iValue;
                        }
                        else
                        {
                            profile.TemperatureAlarmLower = 19;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.TemperatureAlarmUpper = iValue;
                        }
                        else
                        {
                            profile.TemperatureAlarmUpper = 21;
                        }
                    }
                    else
                    {
                        // Reads the same keys as the first branch, with three differences:
                        // DivisionMethodID is read for non-JJG standards, a missing
                        // IsZeroPointCalSkipped defaults to true, and the UUT's range is copied
                        // onto the profile at the end.
                        string strValue = string.Empty;
                        if (TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                        {
                            strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                                  "SetPoint", "DivisionMethodID");
                            // A present key replaces the division method. A missing one keeps the
                            // symmetric division or whatever method was set earlier.
                            if (!string.IsNullOrEmpty(strValue))
                                profile.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(strValue));
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverPressure");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsOverPressure = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverPressure2");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsOverPressure2 = (strValue == "1" ? true : false);

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "IsSwitchMeasureMode");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsSwitchMeasureMode = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "Tapping");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsTapping = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                        "CalibritionProcessParam", "Exercise");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.EnableExercise = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "ExerciseCount");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var count = 0;
                            if (int.TryParse(strValue, out count))
                                profile.ExerciseCount = count;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverDuration");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.OverDuration = iValue;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "CalibritionProcessParam", "OverDuration2");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.OverDuration2 = iValue;
                        }


                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverPercent");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.OverPercent = iValue;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "CalibritionProcessParam", "OverPercent2");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.OverPercent2 = iValue;
                        }

                        var isContainReverse = TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "CalibrationMethod");
                        var methodID = 0;
                        if (!isContainReverse && !string.IsNullOrEmpty(strValue) && int.TryParse(strValue, out methodID))
                        {
                            profile.CalibrationMethod = PressureCalibrationMethod.Parse(methodID);
                        }
                        else
                        {
                            strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "ReverseCalibrationMethod");
                            if (!string.IsNullOrEmpty(strValue) && !isContainReverse)
                            {
                                profile.CalibrationMethod = strValue == "1" ?
                                    PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                            }
                            else
                            {
                                profile.CalibrationMethod = isContainReverse ?
                                    PressureCalibrationMethod.DUTTargetingWithFix : PressureCalibrationMethod.StandardTargeting;
                            }
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                       "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsDefaultDescEqualAsc = strValue == "1" ? true : false;
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                        "CalibritionProcessParam", "IsZeroPointCalSkipped");
                        // A missing key sets skipping to true here. That in turn lets
                        // IsZeroPointParticipateDESCCal become true when its own key is "1".
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsZeroPointCalSkipped = strValue == "1" ? true : false;
                        else
                            profile.IsZeroPointCalSkipped = true;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "CalibritionProcessParam", "IsZeroPointParticipateDESCCal");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsZeroPointParticipateDESCCal = strValue == "1" ? profile.IsZeroPointCalSkipped : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.AutoAudgmentIndicatorSmothness = strValue == "1" ? true : false;
                        else
                            profile.AutoAudgmentIndicatorSmothness = true;

                        if (CanPressureControllerGetStable)
                        {
                            var isIntelligent = IsIntelligentReaderExist();

                            strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                   "JudgeStable", isIntelligent ? "IsRecognizerReferenceJudgeStable" : "IsReferenceJudgeStable");
                            if (!string.IsNullOrEmpty(strValue))
                            {
                                profile.IsReferenceJudgeStable = strValue == "1";
                            }
                            else
                            {
                                profile.IsReferenceJudgeStable = isIntelligent;
                            }
                        }
                        else
                        {
                            profile.IsReferenceJudgeStable = true;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "JudgeStable", "StabilityParameter");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var dValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out dValue))
                                profile.StabilityParameter = dValue;
                        }
                        else
                        {
                            profile.StabilityParameter = 0.5;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "JudgeStable", "AllowDeviationParameter");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var dValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out dValue))
                                profile.AllowDeviationParameter = dValue;
                        }
                        else
                        {
                            profile.AllowDeviationParameter = 1;
                        }


                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                               "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            profile.IsEnableNegativeAllowDeviationParameter = strValue == "1" ? true : false;
                        }
                        else
                        {
                            profile.IsEnableNegativeAllowDeviationParameter = false;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "JudgeStable", "NegativeAllowDeviationParameter");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var dValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out dValue))
                                profile.NegativeAllowDeviationParameter = dValue;
                        }
                        else
                        {
                            profile.NegativeAllowDeviationParameter = 0.5;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "JudgeStable", "LimitDataSize");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = 0;
                            if (int.TryParse(strValue, out iValue))
                                profile.LimitDataSize = iValue;
                        }
                        else
                        {
                            profile.LimitDataSize = 9;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "JudgeStable", "LimitCollectionTime");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = 0;
                            if (int.TryParse(strValue, out iValue))
                                profile.LimitCollectionTime = iValue;
                        }
                        else
                        {
                            profile.LimitCollectionTime = 3;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                      "BusinessType", "Type");
                        var businessType = 0;

                        if (!string.IsNullOrEmpty(strValue) &&
                            int.TryParse(strValue, out businessType) && businessType != 0)
                            BusinessType = BusinessType.Parse(businessType);
                        else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID != null)
                            BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                        else BusinessType = BusinessType.Verification;

                        //高度差修正_软件校准
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "IsEnableAltitudeCorrection");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsEnableAltitudeCorrection = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "IsGasMediume");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsGasMediume = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "DeltaH");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.DeltaH = iValue;
                        }

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "GravityAcceleration");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.GravityAcceleration = iValue;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "MediumDensity");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.MediumDensity = iValue;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "AltitudeCorrection", "RelativeMolecularMass");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = 0;
                            if (int.TryParse(strValue, out iValue))
                                profile.RelativeMolecularMass = iValue;
                        }

                        if (BusinessTypeList?.Contains(BusinessType) == false)
                        {
                            BusinessType = BusinessTypeList.FirstOrDefault();
                        }

                        //环境信息超限警告
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                    "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                        if (!string.IsNullOrEmpty(strValue))
                            profile.IsEnableEnvironmentInfoOverRangeAlarm = strValue == "1" ? true : false;

                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.AtmosphereAlarmLower = iValue;
                        }
                        else
                        {
                            profile.AtmosphereAlarmLower = 50;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.AtmosphereAlarmUpper = iValue;
                        }
                        else
                        {
                            profile.AtmosphereAlarmUpper = 110;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.HumidityAlarmLower = iValue;
                        }
                        else
                        {
                            profile.HumidityAlarmLower = 0;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.HumidityAlarmUpper = iValue;
                        }
                        else
                        {
                            profile.HumidityAlarmUpper = 85;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.TemperatureAlarmLower = iValue;
                        }
                        else
                        {
                            profile.TemperatureAlarmLower = 19;
                        }
                        strValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "DialPressureGaugeCalibrationConfig.ini",
                                                     "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                        if (!string.IsNullOrEmpty(strValue))
                        {
                            var iValue = double.NaN;
                            if (DataConverter.ICStringToDouble(strValue, out iValue))
                                profile.TemperatureAlarmUpper = iValue;
                        }
                        else
                        {
                            profile.TemperatureAlarmUpper = 21;
                        }

                        // The profile takes the first UUT's range when it has none or a different
                        // one. This is where a new profile built with PressureRange.Empty gets its
                        // actual range.
                        if (profile.Range == null || profile.Range != UUTInfo.Range) profile.Range = UUTInfo.Range;
                    }
                }
            }

            // Rounding of Profile's points runs on every path that gets here, including the one
            // with no UUT attached.
            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// For symmetric division on a compound range, copies the set point of the item that left
        /// the selection to its mirror position. Every other case goes to the base handling.
        /// </summary>
        internal override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            // Precondition: Profile must be a pressure profile with a non-null Range before the
            // range type is read.
            var profile = Profile as PressureCalibrationProfile;
            if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                if (profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    try
                    {
                        // Nothing to mirror when no item left the selection.
                        if (e.RemovedItems.Count < 1) return;
                        var removedPoint = (CalibrationPointInfo)e.RemovedItems[0];
                        // The mirror position is 2 × (positive + negative set points − 1) minus
                        // the removed point's sequence number. For example, 6 positive and 2
                        // negative points give 2 × 7 = 14, so sequence number 3 maps to index 11
                        // and sequence number 14 maps to index 0.
                        int index = 2 * (profile.SetPointNumber + profile.NegativeSetPointNumber - 1) - removedPoint.SequenceNumber;
                        // If the index is out of range or the item is not a CalibrationPointInfo,
                        // the exception is caught by the empty catch and TestProgramPoints stays
                        // unchanged.
                        profile.TestProgramPoints[index].SetPoint = removedPoint.SetPoint;

                    }
                    catch { }
                }
            }
            else
                base.OnSetPointChanged(e);
        }

        /// <summary>
        /// Edits the altitude correction settings on a clone of Profile. Only an accepted dialog
        /// replaces Profile with the edited clone; otherwise Profile is not reassigned.
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            var profile = Profile.Clone() as PressureCalibrationProfile;
            var vm = new AltitudeDifferenceCorrectionViewModel(
                profile.IsEnableAltitudeCorrection,
                profile.DeltaH, profile.GravityAcceleration,
                profile.MediumDensity, profile.RelativeMolecularMass,
                profile.IsGasMediume, true);
            var result = _uiVisualizer.ShowDialog(
                "Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView",
                vm);
            // The dialog result is a nullable bool, and only an explicit true applies the edits. A
            // null or false result counts as cancel.
            if (result != null && result == true)
            {
                profile.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                profile.DeltaH = vm.DeltaH;
                profile.GravityAcceleration = vm.GravityAcceleration;
                profile.RelativeMolecularMass = vm.RelativeMolecularMass;
                profile.IsGasMediume = vm.IsGasMediume;
                profile.MediumDensity = vm.MediumDensity;
                // Profile is swapped for the clone as a whole rather than being updated field by
                // field.
                Profile = profile;
            }
        }

        /// <summary>
        /// Opens the stability condition dialog for the current pressure profile. On an explicit
        /// true result it copies the six stability values back onto Profile; any other result skips
        /// the copy.
        /// </summary>
        public override void ReferenceStableConfig()
        {
            var referenceStableVM = new Controls.StableConditionConfigViewModel(Profile as PressureCalibrationProfile);
            var result = _uiVisualizer.ShowDialog(
                "Cal2UIPressureProfileStableConditionConfigView",
                referenceStableVM);
            if (result != null && result == true)
            {
                (Profile as PressureCalibrationProfile).StabilityParameter = referenceStableVM.StabilityParameter;
                (Profile as PressureCalibrationProfile).AllowDeviationParameter = referenceStableVM.AllowDeviationParameter;
                (Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = referenceStableVM.IsEnableNegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = referenceStableVM.NegativeAllowDeviationParameter;
                (Profile as PressureCalibrationProfile).LimitDataSize = referenceStableVM.LimitDataSize;
                (Profile as PressureCalibrationProfile).LimitCollectionTime = referenceStableVM.LimitCollectionTime;
            }
        }
    }
}
