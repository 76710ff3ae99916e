/*
 * View model behind the dialog that edits a FLOW delta pressure flowmeter calibration profile. The
 * constructor either builds a new profile from the UUT's gauge info or works on a clone of the one
 * passed in. It then attaches a JJG or ISO17025 UUT configuration according to the selected
 * tolerance type, refreshes the range from the UUT and hands off to
 * InitNewCalibrationProfileViewModel. The stored Configuration is what AutoDivideSetPoints
 * receives whenever set points are regenerated. Save turns the edited set point texts into numbers
 * and closes with true; Cancel closes with false.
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
    public class FLOWDeltaPressureFlowmetersProfileViewModel : CalibrationProfileBaseViewModel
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
        /// Chosen in the constructor and passed to AutoDivideSetPoints on every regeneration; it is
        /// null when the DAO list holds no entry of the required standard.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        private int _Minimum;
        /// <summary>
        /// Lower bound for the set point count offered to the view;
        /// InitNewCalibrationProfileViewModel fixes it at 2.
        /// </summary>
        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue(ref this._Minimum, value, "Minimum"); }
        }

        /// <summary>
        /// Cycle count bounds for the view, 1 to 3 by default; a new profile starts at 1 cycle,
        /// inside that range.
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
        /// True only for the five pressure gauge type IDs tested in
        /// InitNewCalibrationProfileViewModel.
        /// </summary>
        private bool _IsShowTapped;
        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set { SetPropertyValue(ref this._IsShowTapped, value, "IsShowTapped"); }
        }

        public FLOWDeltaPressureFlowmetersProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.RTDIndicatorProfileView";
            this.IsEnableSave = isCanSave;
            // The as cast yields null for null or for a profile of any other type, so both cases
            // get a freshly built profile.
            profile = profile as FLOWDeltaPressureFlowmetersCalibrationProfile;
            if (profile == null)
            {
                profile = InitializeProfile(UUT);
                var divisonmethed = profile.DivisionMethod;
                // A new profile whose division method has ID 0 gets Symmetric here, and
                // InitNewCalibrationProfileViewModel sets Symmetric again in every case.
                if (profile.DivisionMethod.ID == 0) profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // The dialog binds to the result of Clone rather than to the instance the caller
                // passed in.
                profile = profile.Clone() as CalibrationProfileBase;
            }
            // VerificationLevel picks the JJG entry and any other tolerance type the ISO17025
            // entry; FirstOrDefault leaves UUTConfiguration null when there is no match.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }
            // This also runs for existing profiles, so a loaded profile's range and unit are
            // replaced by the UUT's current input range before any points are generated.
            ChangeRange(profile as FLOWDeltaPressureFlowmetersCalibrationProfile, UUT);
            InitNewCalibrationProfileViewModel(profile as FLOWDeltaPressureFlowmetersCalibrationProfile, profile.UUTConfiguration);
        }

        /// <summary>
        /// Builds a profile with one cycle whose up and down values and unit come from the gauge
        /// info for this UUT.
        /// </summary>
        private FLOWDeltaPressureFlowmetersCalibrationProfile InitializeProfile(Cal2.DomainModel.UUT UUT)
        {

            var gaugeInfo = new FLOWDeltaPressureFlowmetersGaugeInfo(UUT);
            var profile = new FLOWDeltaPressureFlowmetersCalibrationProfile();
            profile.Cycles = 1;
            profile.UpValue = gaugeInfo.InputUpValue;
            profile.DownValue = gaugeInfo.InputDownValue;
            profile.ValueUnit = gaugeInfo.InputUnitStr;
            return profile;
        }

        /// <summary>
        /// Overwrites the range and unit with the gauge info's input values; for a new profile this
        /// repeats what InitializeProfile already set.
        /// </summary>
        private void ChangeRange(FLOWDeltaPressureFlowmetersCalibrationProfile pProfile, Cal2.DomainModel.UUT UUT)
        {
            var gaugeInfo = new FLOWDeltaPressureFlowmetersGaugeInfo(UUT);
            pProfile.UpValue = gaugeInfo.InputUpValue;
            pProfile.DownValue = gaugeInfo.InputDownValue;
            pProfile.ValueUnit = gaugeInfo.InputUnitStr;
        }
        public void InitNewCalibrationProfileViewModel(FLOWDeltaPressureFlowmetersCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            // Configuration has to be assigned before OnSetPointModeChanged below, because that
            // method hands it to AutoDivideSetPoints.
            this.Configuration = config;
            // Any division method carried by a cloned profile is overwritten, so the dialog always
            // opens on Symmetric.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            this.Profile = profile;
            // Existing points are kept as they are; only a null or empty list triggers automatic
            // division.
            if (this.Profile.Points == null || this.Profile.Points.Count <= 0) this.OnSetPointModeChanged();
            Minimum = 2;
            // With a null configuration, IsShowTapped keeps its previous value, which is false for
            // a newly built view model.
            if (Configuration != null)
            {
                IsShowTapped =
                    config.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE ||
                    config.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE ||
                    config.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE ||
                    config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE ||
                    config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR ? true : false;
            }
            // Rounds the points whether they were kept or just generated.
            this.Profile.RoundSetPoint(Profile.Points);
        }
        /// <summary>
        /// 检定点个数选择部分
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            // Regenerates every point from scratch, which discards hand-edited set points, and
            // then rounds the result.
            if(this.Profile!=null)
            {
                this.Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
            this.Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// Selection changes in the set point list need no handling here.
        /// </summary>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        { }

        /// <summary>
        /// Unlike OnSetPointNumberChanged, this does not round the new points; on the constructor
        /// path InitNewCalibrationProfileViewModel rounds them afterwards.
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            this.Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }
        /// <summary>
        /// Parses each point's bound text into SetPoint with the current culture; for example
        /// "12.5" becomes 12.5, while "abc" shows the localized error containing "abc".
        /// </summary>
        public override void Save()
        {
            foreach (CalibrationPointInfo point in Profile.Points)
            {
                double setPoint = double.NaN;
                if (!double.TryParse(point.BindingSetPoint, out setPoint))
                {
                    // Stops at the first bad text without closing, and points before it keep the
                    // SetPoint values already written.
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    return;
                }
                point.SetPoint = setPoint;
            }
            // An empty Points list reaches this line at once, so the dialog closes with true.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Closes with false and leaves every point's SetPoint untouched.
        /// </summary>
        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
