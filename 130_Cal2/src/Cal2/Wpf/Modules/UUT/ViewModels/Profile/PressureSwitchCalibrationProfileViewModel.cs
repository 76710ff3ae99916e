/*
 * Backs the editing view for a pressure switch calibration profile. The constructor builds a fresh
 * profile or a clone of the given one, fills it from the unit under test's input range, tolerance
 * and standard, and then seeds or re-initializes its switch points. Commands bound from the view
 * re-derive a point's tolerances and change-rate values when its control type or value changes.
 * Save checks each point through CanSave and RefreshData, rejects set points outside the profile
 * range, and closes with a positive result. Configuration is chosen once in the constructor and
 * drives automatic point division whenever the point count or mode changes.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.Views.Profile;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Environment = System.Environment;
    public class PressureSwitchCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Backing field for IsWorkPressureVisibility; the constructor's last step sets it from the
        /// global pressure switch setting.
        /// </summary>
        private bool _IsWorkPressureVisibility = false;

        #endregion

        #region Properties

        /// <summary>
        /// Division methods offered to the view, filled once in the constructor from
        /// CalibrationPointDivisionMethod.GetDataNew.
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }

        #region Member
        ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        #endregion


        /// <summary>
        /// Standard-specific UUT profile picked in the constructor; it is null when no profile of
        /// the wanted standard exists. It is passed to every AutoDivideSetPoints call, and null is
        /// handled like JJG for both the division method and IsJJGSwitch.
        /// </summary>
        private UUTConfiguration Configuration
        {
            set;
            get;
        }

        #region Member
        bool _IsJJGSwitch;
        #endregion

        /// <summary>
        /// True for JJG and also when Configuration is null; only an ISO17025 configuration sets it
        /// false.
        /// </summary>
        public bool IsJJGSwitch
        {
            get { return _IsJJGSwitch; }
            set { SetPropertyValue(ref _IsJJGSwitch, value, "IsJJGSwitch"); }
        }

        #region Member
        string _SetPointTitle;
        #endregion

        /// <summary>
        /// The getter rebuilds the label on every read from the localized text and the unit of the
        /// profile's range, so a "bar" range gives "&lt;text&gt; (bar)". It requires Profile to be
        /// a PressureSwitchCalibrationProfile with a non-null Range and Unit, otherwise the cast or
        /// member access throws.
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), (Profile as PressureSwitchCalibrationProfile).Range.Unit.Name);
            }
            set { SetPropertyValue(ref _SetPointTitle, value, "SetPointTitle"); }
        }


        #region Member
        string _ChangeRateLowText;
        #endregion

        /// <summary>
        /// Same format and same Profile precondition as SetPointTitle, using the low change-rate
        /// text.
        /// </summary>
        public string ChangeRateLowText
        {
            get
            {
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATELOW"), (Profile as PressureSwitchCalibrationProfile).Range.Unit.Name);
            }
            set { SetPropertyValue(ref _ChangeRateLowText, value, "ChangeRateLowText"); }
        }

        #region Member
        string _ChangeRateHighText;
        #endregion

        /// <summary>
        /// Same format and same Profile precondition as SetPointTitle, using the high change-rate
        /// text.
        /// </summary>
        public string ChangeRateHighText
        {
            get
            {
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATEHIGH"), (Profile as PressureSwitchCalibrationProfile).Range.Unit.Name);
            }
            set { SetPropertyValue(ref _ChangeRateHighText, value, "ChangeRateHighText"); }
        }

        #region Member
        string _WorkPressureText;
        #endregion

        /// <summary>
        /// Same format and same Profile precondition as SetPointTitle, using the work pressure
        /// text.
        /// </summary>
        public string WorkPressureText
        {
            get
            {
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_WORKPRESSURE"), (Profile as PressureSwitchCalibrationProfile).Range.Unit.Name);
            }
            set { SetPropertyValue(ref _WorkPressureText, value, "WorkPressureText"); }
        }

        public bool IsWorkPressureVisibility
        {
            get { return _IsWorkPressureVisibility; }
            set { SetPropertyValue(ref _IsWorkPressureVisibility, value, "IsWorkPressureVisibility"); }
        }
        #endregion

        /// <summary>
        /// Bound to a point's control-type change; it passes the selected point to
        /// OnSetPointTypeChanged.
        /// </summary>
        IDelegateCommand _OnSetPointTypeChangedCommand;
        public IDelegateCommand OnSetPointTypeChangedCommand
        {
            get
            {
                return _OnSetPointTypeChangedCommand;
            }
            private set
            {
                _OnSetPointTypeChangedCommand = value;
            }
        }

        /// <summary>
        /// Bound from the view to refresh a single point; it passes the point to
        /// InitializeSelectedSetPoint.
        /// </summary>
        IDelegateCommand _InitializeSelectedSetPointCommand;
        public IDelegateCommand InitializeSelectedSetPointCommand
        {
            get
            {
                return _InitializeSelectedSetPointCommand;
            }
            private set
            {
                _InitializeSelectedSetPointCommand = value;
            }
        }

        #region Constructors

        public PressureSwitchCalibrationProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
            : base()
        {

            // Commands and the view key are set before Profile exists, so nothing here may read
            // Profile yet.
            OnSetPointTypeChangedCommand = new Windows.Mvvm.DelegateCommand<object>(OnSetPointTypeChanged);
            InitializeSelectedSetPointCommand = new Windows.Mvvm.DelegateCommand<object>(InitializeSelectedSetPoint);
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.PressureSwitchCalibrationProfileView";

            IsEnableSave = isCanSave;

            // The range runs from the UUT's lower to upper input value in its input unit, so LRV 0
            // and URV 10 in bar give a 0..10 bar range. Reading .Value throws if either bound is
            // unset.
            PressureRange range = new MetrologyBase.PressureRange(
                new MetrologyBase.Pressure(UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()),
                new MetrologyBase.Pressure(UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));

            //压力开关需要隔离出来生成一个profile, 用于设产生不同的changeratelow, changeratehigh
            var profileTemp = profile as PressureSwitchCalibrationProfile;
            // Records whether the profile was created here; this choice later selects
            // CreateCalibrationPointInfo or InitializeCalibrationPointInfo for the points.
            bool isNewed = false;
            if (profileTemp == null)
            {
                profile = new PressureSwitchCalibrationProfile();
                isNewed = true;
                // A new profile whose division method has ID 0 gets Symmetric as its method.
                if (((PressureSwitchCalibrationProfile)profile).DivisionMethod.ID == 0) ((PressureSwitchCalibrationProfile)profile).DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // An existing switch profile is edited through its Clone, which is cast back to
                // the base type.
                profile = profile.Clone() as CalibrationProfileBase;
            }

           //分度值 等级模式
            if (UUT.SelectedToleranceType == MetrologyBase.AccuracyType.VerificationLevel)
            {
                // A VerificationLevel tolerance selects the first JJG differential profile for the
                // UUT type; any other tolerance type selects the first ISO17025 one.
                // FirstOrDefault yields null when none matches.
                profile.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();

            }


            (profile as PressureCalibrationProfile).Range = range;
            (profile as PressureSwitchCalibrationProfile).Accuracy = new MetrologyBase.PressureAccuracy { FSPercent = UUT.ToleranceSpan.GetValueOrDefault() };

            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());

            Configuration = profile.UUTConfiguration;

            // JJG or a missing configuration forces Symmetric, overriding any division method
            // stored in a cloned profile.
            if (Configuration == null || Configuration.StandardType == MetrologyBase.IndustryStandardType.JJG)
            {
                //默认为
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            // Profile is assigned only after its range, accuracy and configuration are set,
            // because the label getters and the point setup below read them.
            Profile = profile;

            // The set-point count is kept at least 1.
            if (Profile.SetPointNumber < 1) Profile.SetPointNumber = 1;
            // With no points, the count is reset to 1 and OnSetPointModeChanged auto-divides a
            // single point using Configuration.
            if (Profile.Points == null || !(Profile.Points.Count > 0))
            {
                Profile.SetPointNumber = 1;
                OnSetPointModeChanged();
            }

            //国标的开关一个检定点的量程切换可以设置升压和降压的范围
            //JJG的开关自动拆分点，所以不允许自己修改。
            if (Configuration != null && Configuration.StandardType == IndustryStandardType.ISO17025)
            {
                IsJJGSwitch = false;
            }
            else
            {
                IsJJGSwitch = true;
            }

            // New profiles rebuild each point with CreateCalibrationPointInfo; existing ones
            // re-initialize each point against the profile-wide set-point deviation tolerance.
            if (isNewed)
            {
                InitNewCalibrationProfileViewModel(profile as PressureSwitchCalibrationProfile);
            }
            else
            {
                InitCurrentCalibrationProfileViewModel(profile as PressureSwitchCalibrationProfile);
            }

            // Rounding runs after the point initializers, so it applies to the values they
            // produced.
            Profile.RoundSetPoint(Profile.Points);

            IsWorkPressureVisibility = GlobalParam.Instance.PressureSwitch.IsControlWorkPressure;

        }

        /// <summary>
        /// Each point is cast to SwitchCalibrationPointInfo, rebuilt by reference from its own set
        /// point, and written back to the same index so the list holds the rebuilt instance.
        /// </summary>
        private void InitNewCalibrationProfileViewModel(PressureSwitchCalibrationProfile profile)
        {
            //修改设定值的公差跟随转变点的执行单位进行改变
            for (int i = 0; i < profile.Points.Count; i++)
            {
                var switchPoint = profile.Points[i] as SwitchCalibrationPointInfo;

                profile.CreateCalibrationPointInfo(ref switchPoint, switchPoint.SetPoint);

                profile.Points[i] = switchPoint;
            }
        }

        private void InitCurrentCalibrationProfileViewModel(PressureSwitchCalibrationProfile profile)
        {
            //以前的Mass代码没有这些 ChangeRateLow等，在反显的时候初始化
            var basedPointDeviationTolerance = profile.GetSetPointDeviationTolerance();
            for (int i = 0; i < profile.Points.Count; i++)
            {
                var switchPoint = profile.Points[i] as SwitchCalibrationPointInfo;

                profile.InitializeCalibrationPointInfo(ref switchPoint, switchPoint.SetPoint, basedPointDeviationTolerance);

                // The point may be replaced through the ref argument, so it is stored back at its
                // index.
                profile.Points[i] = switchPoint;
            }


        }

        #endregion

        #region CalibrationProfileBaseViewModel Members

        /// <summary>
        /// 设定点数目改变后恢复默认值
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // Regenerates the whole point list from the current count and Configuration,
                // replacing any edited points.
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
        }

        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// 设定点变更
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            // The constructor calls this after Profile is assigned, so Profile is non-null on that
            // path.
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        #endregion

        /// <summary>
        /// Re-initializes the selected point from its current set point and the profile-wide
        /// tolerance. It assumes the argument is a SwitchCalibrationPointInfo and that Profile is a
        /// switch profile.
        /// </summary>
        internal virtual void OnSetPointTypeChanged(object selectedSwitchCalibrationPointInfo)
        {
            SwitchCalibrationPointInfo point = selectedSwitchCalibrationPointInfo as SwitchCalibrationPointInfo;
            PressureSwitchCalibrationProfile profile = Profile as PressureSwitchCalibrationProfile;
            double setPoint = point.SetPoint;
            double basedPointDeviationTolerance = profile.GetSetPointDeviationTolerance();
            profile.InitializeCalibrationPointInfo(ref point, setPoint, basedPointDeviationTolerance);
        }

        /// <summary>
        /// Senders that are not switch points are ignored. For a switch point the order is refresh,
        /// set-point update, change-rate range, then low slew rate, so each step reads values from
        /// the one before it.
        /// </summary>
        private void InitializeSelectedSetPoint(Object sender)
        {
            SwitchCalibrationPointInfo selectedSwitchPoint = sender as SwitchCalibrationPointInfo;
            if (selectedSwitchPoint != null)
            {
                PressureSwitchCalibrationProfile currentuse_profile = Profile as PressureSwitchCalibrationProfile;

                selectedSwitchPoint.RefreshData();
                currentuse_profile.UpdateSetPoint(ref selectedSwitchPoint);
                currentuse_profile.RecalculateChangeRateRange(ref selectedSwitchPoint);
                currentuse_profile.RecalculateLowSlewrateValue(ref selectedSwitchPoint);

                PressureSwitchHighLowCalibrationPointInfo pressureSwitchHighLow = selectedSwitchPoint as PressureSwitchHighLowCalibrationPointInfo;
                // Only points of control type HighAndLow also get separate ranges and slew rates
                // for their high and low set points.
                if (pressureSwitchHighLow != null && pressureSwitchHighLow.Type == PressureSwitchSetPointControlType.HighAndLow)
                {
                    /*计算转变点范围*/
                    currentuse_profile.RecalculateHighChangeRateRange(ref pressureSwitchHighLow);
                    currentuse_profile.RecalculateLowChangeRateRange(ref pressureSwitchHighLow);
                    /*设定点动作转变所对应的速变值*/
                    currentuse_profile.RecalculateHighSetPointLowControlSlewrateValue(ref pressureSwitchHighLow);
                    currentuse_profile.RecalculateLowSetPointLowControlSlewrateValue(ref pressureSwitchHighLow);
                }
            }
        }


        public override void Save()
        {
            // Incomplete points stop the save without closing the view and without showing a
            // message.
            if (!CanSave()) return;


            UpdateProfilePoints();

            // Stops at the first point whose RefreshData reports failure, leaving the view open.
            foreach (var point in Profile.Points)
            {
                if (!point.RefreshData())
                {
                    //校验失败
                    return;
                }
            }

            // Gathers the entered text of every set point outside the range; a null or empty range
            // skips this check entirely.
            List<String> outList = new List<string>();
            if ((Profile as PressureCalibrationProfile).Range != null && !(Profile as PressureCalibrationProfile).Range.IsEmpty())
            {
                var unit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();

                foreach (SwitchCalibrationPointInfo point in Profile.Points)
                {
                    if (point != null)
                    {
                        // Single-point types check SetPoint, while HighAndLow points check both of
                        // their set points separately.
                        if (point.Type == PressureSwitchSetPointControlType.Low || point.Type == PressureSwitchSetPointControlType.High)
                        {
                            if (!(Profile as PressureCalibrationProfile).Range.Contains(new MetrologyBase.Pressure(point.SetPoint, unit)))
                            {
                                outList.Add(point.BindingSetPoint);
                            }
                        }
                        else if (point.Type == PressureSwitchSetPointControlType.HighAndLow)
                        {
                            PressureSwitchHighLowCalibrationPointInfo tempPoint = point as PressureSwitchHighLowCalibrationPointInfo;
                            if (tempPoint != null)
                            {
                                if (!(Profile as PressureCalibrationProfile).Range.Contains(new MetrologyBase.Pressure(tempPoint.LowSetPoint, unit)))
                                {
                                    outList.Add(tempPoint.BindingLowSetPoint);
                                }
                                if (!(Profile as PressureCalibrationProfile).Range.Contains(new MetrologyBase.Pressure(tempPoint.HighSetPoint, unit)))
                                {
                                    outList.Add(tempPoint.BindingHighSetPoint);
                                }
                            }
                        }
                    }
                }
            }

            if (outList.Count > 0)
            {
                // With a 0..10 range and entries "12" and "-1", the error shows the localized
                // heading, a new line, then "12,-1", and the view stays open.
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE")+Environment.NewLine + string.Join(",", outList)) ;
                return;

            }

            // The profile is saved only after every check has passed, and the view then closes
            // with a true result.
            SavePointProfile();

            RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            // Closes with a false result; no save step runs.
            RaiseCloseRequest(false);

        }

        /// <summary>
        /// A null or empty point list passes. A HighAndLow point needs both set points and their
        /// texts, non-NaN tolerances, and all four change-rate bounds set. Any other point needs a
        /// set point with text, a tolerance that is neither zero nor NaN, and both change rates.
        /// </summary>
        public override bool CanSave()
        {
            var tempProfiel = Profile as PressureSwitchCalibrationProfile;
            if (tempProfiel != null && tempProfiel.Points != null && tempProfiel.Points.Count > 0)
            {
                foreach (SwitchCalibrationPointInfo point in tempProfiel.Points)
                {
                    PressureSwitchHighLowCalibrationPointInfo tempPoint = point as PressureSwitchHighLowCalibrationPointInfo;
                    if (tempPoint != null && tempPoint.Type == PressureSwitchSetPointControlType.HighAndLow)
                    {
                        if (!(!Double.IsNaN(tempPoint.HighSetPoint)
                        && !Double.IsNaN(tempPoint.LowSetPoint)
                        && !String.IsNullOrWhiteSpace(tempPoint.BindingHighSetPoint)
                        && !String.IsNullOrWhiteSpace(tempPoint.BindingLowSetPoint)))
                        {
                            return false;
                        }
                        else if (Double.IsNaN(tempPoint.HighSetPointTolerance)
                            || Double.IsNaN(tempPoint.LowSetPointTolerance))
                        {
                            return false;
                        }
                        else if (!(!Double.IsNaN(tempPoint.HighSetPointChangeRateRange.Down.P)
                            && !Double.IsNaN(tempPoint.HighSetPointChangeRateRange.Up.P)
                            && !Double.IsNaN(tempPoint.LowSetPointChangeRateRange.Down.P)
                            && !Double.IsNaN(tempPoint.LowSetPointChangeRateRange.Up.P)))
                        {
                            return false;
                        }

                    }
                    else
                    {
                        if (Double.IsNaN(point.SetPoint )
                             || String.IsNullOrWhiteSpace(point.BindingSetPoint))
                        {
                            return false;
                        }
                        else if (point.SetPointTolerance == 0d
                            || Double.IsNaN(point.SetPointTolerance))
                        {
                            return false;
                        }
                        else if (Double.IsNaN(point.ChangeRateLow)
                            || Double.IsNaN(point.ChangeRateHigh))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }


        public override void UpdateProfilePoints()
        {
        }

        public override void SavePointProfile()
        {
        }

        public override void InitPointProfileVM()
        {
        }
    }
}
