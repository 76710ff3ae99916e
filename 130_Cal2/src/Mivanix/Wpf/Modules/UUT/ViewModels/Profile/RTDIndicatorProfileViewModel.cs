/*
 * View model for the dialog that edits an RTD indicator calibration profile. The constructor takes
 * a clone of a profile of the matching type, or else builds one from RTDIndicatorGaugeInfo. It
 * picks the JJG or ISO17025 UUT configuration according to the tolerance type and copies the UUT's
 * range onto the profile. InitNewCalibrationProfileViewModel then stores the configuration, forces
 * Symmetric division, generates points only when none exist and rounds them. The set point
 * handlers regenerate points through AutoDivideSetPoints with that configuration, and Save parses
 * the edited texts before closing.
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
    public class RTDIndicatorProfileViewModel : CalibrationProfileBaseViewModel
    {
        private bool _IsNegRangeAndPosRangeExist;
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref this._IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist"); }
        }

        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref this._PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }

        private bool _IsShowDivisionMethodList;
        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue(ref this._IsShowDivisionMethodList, value, "IsShowDivisionMethodList"); }
        }

        /// <summary>
        /// Passed to AutoDivideSetPoints on every regeneration; it is null when no configuration of
        /// the chosen standard is found.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        private int _Minimum;
        /// <summary>
        /// Lower bound for the set point count offered to the view; set to 2 during initialization.
        /// </summary>
        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue(ref this._Minimum, value, "Minimum"); }
        }

        /// <summary>
        /// Cycle count bounds for the view, 1 to 3 by default; new profiles start at 1 cycle.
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

        /// <summary>
        /// True only for the five pressure gauge type IDs listed in
        /// InitNewCalibrationProfileViewModel.
        /// </summary>
        private bool _IsShowTapped;
        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set { SetPropertyValue(ref this._IsShowTapped, value, "IsShowTapped"); }
        }

        public RTDIndicatorProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.RTDIndicatorProfileView";
            this.IsEnableSave = isCanSave;
            // Null, or a profile of another type, becomes null here and is replaced by a new
            // profile.
            profile = profile as RTDIndicatorCalibrationProfile;
            if (profile == null)
            {
                profile = InitializeProfile(UUT);
                var divisonmethed = profile.DivisionMethod;
                // A division method with ID 0 is replaced by Symmetric, which initialization also
                // enforces later.
                if (profile.DivisionMethod.ID == 0) profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // Edits go to the clone, not to the instance the caller holds.
                profile = profile.Clone() as CalibrationProfileBase;
            }
            // VerificationLevel selects JJG and every other tolerance type selects ISO17025;
            // FirstOrDefault gives null when no entry matches.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }
            // Applies to cloned profiles as well, so their stored up and down values and unit
            // follow the UUT's current range.
            ChangeRange(profile as RTDIndicatorCalibrationProfile, UUT);
            InitNewCalibrationProfileViewModel(profile as RTDIndicatorCalibrationProfile, profile.UUTConfiguration);
        }

        /// <summary>
        /// New profile with one cycle, its range taken from the gauge's UpValue and DownValue and
        /// its unit from the display text of the selected unit.
        /// </summary>
        private RTDIndicatorCalibrationProfile InitializeProfile(Cal2.DomainModel.UUT UUT)
        {

            var gaugeInfo = new RTDIndicatorGaugeInfo(UUT);
            var profile = new RTDIndicatorCalibrationProfile();
            profile.Cycles = 1;
            profile.UpValue = gaugeInfo.UpValue;
            profile.DownValue = gaugeInfo.DownValue;
            profile.ValueUnit = gaugeInfo.UnitSelected.Display;
            return profile;
        }

        /// <summary>
        /// Refreshes range and unit from the gauge info; for a new profile this repeats
        /// InitializeProfile.
        /// </summary>
        private void ChangeRange(RTDIndicatorCalibrationProfile pProfile, Cal2.DomainModel.UUT UUT)
        {
            var gaugeInfo = new RTDIndicatorGaugeInfo(UUT);
            pProfile.UpValue = gaugeInfo.UpValue;
            pProfile.DownValue = gaugeInfo.DownValue;
            pProfile.ValueUnit = gaugeInfo.UnitSelected.Display;
        }
        public void InitNewCalibrationProfileViewModel(RTDIndicatorCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            // Assigned before OnSetPointModeChanged runs, since that method reads Configuration.
            this.Configuration = config;
            // Overrides any division method on a cloned profile.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            this.Profile = profile;
            // Keeps existing points; only a null or empty list is divided automatically.
            if (this.Profile.Points == null || this.Profile.Points.Count <= 0) this.OnSetPointModeChanged();
            Minimum = 2;
            // When the configuration is null, IsShowTapped stays false.
            if (Configuration != null)
            {
                IsShowTapped =
                    config.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE ||
                    config.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE ||
                    config.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE ||
                    config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE ||
                    config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR ? true : false;
            }
            // Rounds the kept or generated points.
            this.Profile.RoundSetPoint(Profile.Points);
        }
        /// <summary>
        /// 检定点个数选择部分
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            // Rebuilds all points, discarding manual edits, and then rounds them.
            if(this.Profile!=null)
            {
                this.Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
            this.Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// No handling is needed when the set point selection changes.
        /// </summary>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        { }

        /// <summary>
        /// Regenerates points without rounding; the initialization path rounds them afterwards.
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            this.Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }
        /// <summary>
        /// Each bound text is parsed with the current culture, so "100" becomes 100.0 in SetPoint;
        /// the first unparsable text shows a localized error that includes it, and the dialog stays
        /// open.
        /// </summary>
        public override void Save()
        {
            foreach (CalibrationPointInfo point in Profile.Points)
            {
                double setPoint = double.NaN;
                if (!double.TryParse(point.BindingSetPoint, out setPoint))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    // Points processed before the failure keep their new SetPoint values.
                    return;
                }
                point.SetPoint = setPoint;
            }
            // Reached straight away when Points is empty.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes with false and writes no SetPoint values.
        /// </summary>
        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
