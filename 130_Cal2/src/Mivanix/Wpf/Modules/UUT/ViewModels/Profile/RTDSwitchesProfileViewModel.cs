/*
 * View model for the dialog that edits an RTD switch calibration profile. Unlike the indicator
 * dialogs, a new profile is created bare, and its range comes from the UUT's input signal limits
 * and unit through the IPro_Range interface. Initialization keeps at least one set point,
 * generates points only when none exist, and decides from the configuration's standard whether the
 * JJG switch layout applies. The label properties read the profile's current range unit whenever
 * they are read. Save parses the edited set point texts and closes with true; Cancel closes with
 * false.
 */
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class RTDSwitchesProfileViewModel : CalibrationProfileBaseViewModel
    {
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref this._PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }

        /// <summary>
        /// Handed to AutoDivideSetPoints on every regeneration; null when no configuration of the
        /// chosen standard exists.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        private int _Minimum;
        /// <summary>
        /// Lower bound for the set point count offered to the view; set to 1, which matches the
        /// minimum SetPointNumber enforced during initialization.
        /// </summary>
        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue(ref this._Minimum, value, "Minimum"); }
        }

        /// <summary>
        /// Cycle count bounds for the view, 1 to 3 by default.
        /// </summary>
        private int _CycleMinimum = 1;
        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { SetPropertyValue(ref this._CycleMinimum, value, "CycleMinimum"); }
        }

        private int _CycleMaximum = 3;
        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set { SetPropertyValue(ref this._CycleMaximum, value, "CycleMaximum"); }
        }


        private bool _IsJJGSwitch;
        /// <summary>
        /// False only when a configuration exists and its standard is ISO17025; a null
        /// configuration counts as JJG.
        /// </summary>
        public bool IsJJGSwitch
        {
            get { return _IsJJGSwitch; }
            set { SetPropertyValue(ref this._IsJJGSwitch, value, "IsJJGSwitch"); }
        }

        private string _SetPointTitle;
        /// <summary>
        /// The getter ignores the backing field and builds the text fresh on every read from the
        /// localized label and the profile's range unit, for example "&lt;label&gt; (bar)" when the
        /// unit is bar; the setter only stores the field.
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // Relies on Profile implementing IPro_Range; otherwise the as cast gives null
                // before ProRangeUnit is read.
                string unit = (Profile as IPro_Range).ProRangeUnit;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unit);
            }
            set { SetPropertyValue(ref this._SetPointTitle, value, "SetPointTitle"); }
        }

        private string _ChangeRateLowText;
        /// <summary>
        /// Built the same way as SetPointTitle, with the low change rate label.
        /// </summary>
        public string ChangeRateLowText
        {
            get
            {
                string unit = (Profile as IPro_Range).ProRangeUnit;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATELOW"), unit);
            }
            set { SetPropertyValue(ref this._ChangeRateLowText, value, "ChangeRateLowText"); }
        }

        private string _ChangeRateHighText;
        /// <summary>
        /// Built the same way as SetPointTitle, with the high change rate label.
        /// </summary>
        public string ChangeRateHighText
        {
            get
            {
                string unit = (Profile as IPro_Range).ProRangeUnit;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATEHIGH"), unit);
            }
            set { SetPropertyValue(ref this._ChangeRateHighText, value, "ChangeRateHighText"); }
        }
        private string _WorkPressureText;
        /// <summary>
        /// Built the same way as SetPointTitle, with the work pressure label.
        /// </summary>
        public string WorkPressureText
        {
            get
            {
                string unit = (Profile as IPro_Range).ProRangeUnit;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_WORKPRESSURE"), unit);
            }
            set { SetPropertyValue(ref this._WorkPressureText, value, "WorkPressureText"); }
        }

        /// <summary>
        /// Copied from the global pressure switch setting at the end of initialization.
        /// </summary>
        private bool _IsWorkPressureVisibility = false;
        public bool IsWorkPressureVisibility
        {
            get { return _IsWorkPressureVisibility; }
            set { SetPropertyValue(ref this._IsWorkPressureVisibility, value, "IsWorkPressureVisibility"); }
        }

        public RTDSwitchesProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.ProcessSwitchesProfileView";
            this.IsEnableSave = isCanSave;
            // Null, or a profile of another type, becomes null and is replaced by a new empty
            // profile, with no gauge info involved.
            profile = profile as RTDSwitchesCalibrationProfile;
            if (profile == null)
            {
                profile = new RTDSwitchesCalibrationProfile();
                var divisonmethed = profile.DivisionMethod;
                if (profile.DivisionMethod.ID == 0) profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // The dialog edits the clone rather than the caller's instance.
                profile = profile.Clone() as CalibrationProfileBase;
            }
            // VerificationLevel picks JJG and any other tolerance type picks ISO17025;
            // FirstOrDefault yields null when nothing matches.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }

            (profile as IPro_Range).ProRangeUp = (double)UUT.InputSignalURV.Value;
            (profile as IPro_Range).ProRangeDown = (double)UUT.InputSignalLRV.Value;
            (profile as IPro_Range).ProRangeUnit = UUT.InputSignalUnit;

            InitNewCalibrationProfileViewModel(profile as RTDSwitchesCalibrationProfile, profile.UUTConfiguration);
        }

        #region initialize vm
        public void InitNewCalibrationProfileViewModel(RTDSwitchesCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            // Must be set before OnSetPointModeChanged, which passes Configuration to
            // AutoDivideSetPoints.
            this.Configuration = config;
            this.Profile = profile;
            // Profile already refers to this object, so this forces Symmetric on the bound
            // profile.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // A count of 0 or less is raised to 1, so division always has at least one point to
            // produce.
            if (Profile.SetPointNumber < 1) Profile.SetPointNumber = 1;
            if (this.Profile.Points == null || this.Profile.Points.Count <= 0)
            {
                // With no existing points, the count is reset to 1 even if a larger number was
                // stored.
                this.Profile.SetPointNumber = 1;
                this.OnSetPointModeChanged();
            }
            Minimum = 1;

            if (this.Configuration != null && config.StandardType == IndustryStandardType.ISO17025)
            {
                IsJJGSwitch = false;
            }
            else
            {
                IsJJGSwitch = true;
            }
            // Rounds the kept or generated points.
            this.Profile.RoundSetPoint(Profile.Points);
            // Read once here, so a later change to the global setting does not update an open
            // dialog.
            IsWorkPressureVisibility = GlobalParam.Instance.PressureSwitch.IsControlWorkPressure;
        }
        #endregion

        #region command, event - executing action
        /// <summary>
        /// 检定点个数选择部分
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            // Rebuilds the points and discards manual edits; unlike the indicator view models,
            // this one does not round them afterwards.
            if (this.Profile != null)
            {
                this.Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
        }

        /// <summary>
        /// No handling is needed for selection changes.
        /// </summary>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        { }

        /// <summary>
        /// Regenerates the points without rounding; on the constructor path they are rounded later
        /// in InitNewCalibrationProfileViewModel.
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            this.Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        /// <summary>
        /// Each bound text is parsed with the current culture into SetPoint; "0.8" becomes 0.8,
        /// while "x" shows a localized error naming "x" and the dialog stays open.
        /// </summary>
        public override void Save()
        {
            foreach (CalibrationPointInfo point in Profile.Points)
            {
                double setPoint = double.NaN;
                if (!double.TryParse(point.BindingSetPoint, out setPoint))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    // Points before the bad one have already had their SetPoint overwritten.
                    return;
                }
                point.SetPoint = setPoint;
            }
            // An empty Points list reaches this line immediately.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes with false and leaves every SetPoint unchanged.
        /// </summary>
        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
