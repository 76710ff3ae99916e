/*
 * Backs the dialog that edits a calibration profile for an instantaneous flowmeter UUT, exposing
 * the profile, its set points and some display flags as bindable properties. The constructor first
 * gets a working profile: it builds a new one from the UUT's gauge info or clones the one passed
 * in. It then picks a UUT configuration by tolerance type, resets the range from the UUT and calls
 * InitNewCalibrationProfileViewModel. That method stores the configuration that every later
 * set-point regeneration reads. Save turns each set point's text into a number before asking to
 * close.
 */
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.SpaceModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class FLOWInstantaneousFlowmetersProfileViewModel : CalibrationProfileBaseViewModel
    {

        #region Property
        private bool _IsNegRangeAndPosRangeExist;
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue<bool>(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist"); }
        }

        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue<ObservableCollection<CalibrationPointDivisionMethod>>(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }

        private bool _IsShowDivisionMethodList;

        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue<bool>(ref _IsShowDivisionMethodList, value, "IsShowDivisionMethodList"); }
        }

        /// <summary>
        /// Set only in InitNewCalibrationProfileViewModel and passed to AutoDivideSetPoints on
        /// every regeneration. It is null when the lookup found no configuration for the chosen
        /// standard.
        /// </summary>
        private UUTConfiguration Configuration
        {
            get;
            set;
        }

        private int _Minimum;
        public int Minimum
        {
            get { return _Minimum; }
            set
            {
                SetPropertyValue<int>(ref _Minimum, value, "Minimum");
            }
        }

        /// <summary>
        /// The cycle count has default bounds of 1 to 3, and a newly built profile starts at the
        /// lower bound.
        /// </summary>
        private int _CycleMinimum = 1;
        public int CycleMinimum
        {
            get
            {
                return _CycleMinimum;
            }
            set
            {
                SetPropertyValue<int>(ref _CycleMinimum, value, "CycleMinimum");
            }
        }

        private int _CycleMaximum = 3;
        public int CycleMaximum
        {
            get
            {
                return _CycleMaximum;
            }
            set
            {
                SetPropertyValue<int>(ref _CycleMaximum, value, "CycleMaximum");
            }
        }

        private bool _IsShowTapped;
        /// <summary>
        /// 是否显示Tapped
        /// </summary>
        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowTapped, value, "IsShowTapped");
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        public FLOWInstantaneousFlowmetersProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.RTDIndicatorProfileView";
            IsEnableSave = isCanSave;

            // A null argument also takes this branch, because the is-test is false for null, so a
            // fresh profile is built from the UUT.
            if (profile is FLOWInstantaneousFlowmetersCalibrationProfile == false)
            {
                profile = InitializeProfile(UUT);
                var divisionMethodTemp = profile.DivisionMethod;
                if (profile.DivisionMethod.ID == 0)
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // An existing profile is cloned, so edits go to the copy that becomes Profile and
                // not to the caller's object.
                profile = profile.Clone() as CalibrationProfileBase;
            }

            // A VerificationLevel tolerance selects the JJG configuration and any other tolerance
            // selects ISO17025. FirstOrDefault yields null when no entry matches.
            if (UUT.SelectedToleranceType == Cal2.MetrologyBase.AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == MetrologyBase.IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == MetrologyBase.IndustryStandardType.ISO17025).FirstOrDefault();
            }
            // This also runs for cloned profiles, so a stored profile's up value, down value and
            // unit always follow the UUT's current input range.
            ChangeRange(profile as FLOWInstantaneousFlowmetersCalibrationProfile, UUT);
            InitNewCalibrationProfileViewModel(profile as FLOWInstantaneousFlowmetersCalibrationProfile, profile.UUTConfiguration);
        }

        private FLOWInstantaneousFlowmetersCalibrationProfile InitializeProfile(Cal2.DomainModel.UUT UUT)
        {
            FLOWInstantaneousFlowmetersGaugeInfo uutInfo = new FLOWInstantaneousFlowmetersGaugeInfo(UUT);

            FLOWInstantaneousFlowmetersCalibrationProfile profile = new FLOWInstantaneousFlowmetersCalibrationProfile();

            profile.Cycles = 1;
            profile.UpValue = uutInfo.InputUpValue;
            profile.DownValue = uutInfo.InputDownValue;
            profile.ValueUnit = uutInfo.InputUnitStr;


            // The input-signal range reuses the same gauge values as UpValue and DownValue above:
            // LRV takes the up value and URV takes the down value.
            profile.InputSignalLRV = uutInfo.InputUpValue;
            profile.InputSignalURV = uutInfo.InputDownValue;
            profile.InputSignalUnit = uutInfo.InputUnitStr;
            return profile;
        }

        private void ChangeRange(FLOWInstantaneousFlowmetersCalibrationProfile pProfile, Cal2.DomainModel.UUT UUT)
        {
            FLOWInstantaneousFlowmetersGaugeInfo uutInfo = new FLOWInstantaneousFlowmetersGaugeInfo(UUT);
            pProfile.UpValue = uutInfo.InputUpValue;
            pProfile.DownValue = uutInfo.InputDownValue;
            pProfile.ValueUnit = uutInfo.InputUnitStr;
        }
        #endregion

        #region Methods
        /// <summary>
        /// 初始化视图模型
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="config"></param>
        public void InitNewCalibrationProfileViewModel(FLOWInstantaneousFlowmetersCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            // This forces Symmetric whatever the profile carried, so the ID check in the
            // constructor has no lasting effect.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            Profile = profile;
            // Points are generated only when none exist, so a cloned profile keeps its saved set
            // points. This must come after the Profile assignment because OnSetPointModeChanged
            // reads Profile.
            if (Profile.Points == null || Profile.Points.Count <= 0)
                OnSetPointModeChanged();
            Minimum = 2;
            if (Configuration != null)
            {
                // Tapped options appear only for the listed pressure-gauge and regulator type IDs.
                // With no configuration the flag stays false.
                IsShowTapped = (config.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE) || (config.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE) || (config.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE) || (config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE) || config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR;
            }
            Profile.RoundSetPoint(Profile.Points);
        }

        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // Re-divides the range from scratch, replacing any points the user edited, and
                // then rounds them.
                Profile.Points = (Profile as FLOWInstantaneousFlowmetersCalibrationProfile).AutoDivideSetPoints(Configuration);
            }
            (Profile as FLOWInstantaneousFlowmetersCalibrationProfile).RoundSetPoint(Profile.Points);
        }
        public override void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
        public override void OnSetPointModeChanged()
        {
            // Regenerates the points without rounding; InitNewCalibrationProfileViewModel rounds
            // them right after this call.
            Profile.Points = (Profile as FLOWInstantaneousFlowmetersCalibrationProfile).AutoDivideSetPoints(Configuration); ;
        }
        public override void Save()
        {
            foreach (var point in (Profile as FLOWInstantaneousFlowmetersCalibrationProfile).Points)
            {
                double val = double.NaN;
                // Parses the bound text under the current culture: "12.5" stores 12.5 into
                // SetPoint, while "abc" fails.
                if (!double.TryParse(point.BindingSetPoint, out val))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    // Stops at the first bad entry and keeps the dialog open. Points before it
                    // already have SetPoint overwritten.
                    return;
                }
                point.SetPoint = val;
            }

            // Reached only when every point parsed.
            RaiseCloseRequest(true);

        }

        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
