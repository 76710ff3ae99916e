/*
 * Backs the dialog that edits a calibration profile for tachometer and vortex meter UUTs. The
 * constructor builds a one-cycle profile from the UUT's gauge info, or clones the profile passed
 * in. It then selects a UUT configuration by tolerance type, resets the range from the UUT and
 * calls InitNewCalibrationProfileViewModel. That method stores the configuration, which later
 * set-point regeneration depends on, and fills in points if the profile has none. Save parses
 * every set point's text and closes only when all of them are numeric.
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
    public class FLOWTachometersVortexMetersProfileViewModel : CalibrationProfileBaseViewModel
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
        /// Holds the configuration chosen in the constructor, which may be null.
        /// AutoDivideSetPoints receives it each time the points are re-divided.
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
        /// The default cycle bounds are 1 and 3, and a newly built profile starts at 1.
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
        public FLOWTachometersVortexMetersProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.RTDIndicatorProfileView";
            IsEnableSave = isCanSave;

            // A null profile or one of another type is replaced with a profile built from the UUT,
            // because the is-test is false for null.
            if (profile is FLOWTachometersVortexMetersCalibrationProfile == false)
            {
                profile = InitializeProfile(UUT);
                var divisionMethodTemp = profile.DivisionMethod;
                if (profile.DivisionMethod.ID == 0)
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // Works on a clone, so the caller's profile is not modified by this view model.
                profile = profile.Clone() as CalibrationProfileBase;
            }

            // A VerificationLevel tolerance maps to the JJG configuration and anything else maps
            // to ISO17025. The result is null if no entry has that standard.
            if (UUT.SelectedToleranceType == Cal2.MetrologyBase.AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == MetrologyBase.IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == MetrologyBase.IndustryStandardType.ISO17025).FirstOrDefault();
            }
            // This is applied to cloned profiles too, so a saved up value, down value and unit are
            // replaced by the UUT's current input range.
            ChangeRange(profile as FLOWTachometersVortexMetersCalibrationProfile, UUT);
            InitNewCalibrationProfileViewModel(profile as FLOWTachometersVortexMetersCalibrationProfile, profile.UUTConfiguration);
        }

        /// <summary>
        /// Unlike ChangeRange it also sets Cycles to 1. It sets no input-signal range and creates
        /// no points.
        /// </summary>
        private FLOWTachometersVortexMetersCalibrationProfile InitializeProfile(Cal2.DomainModel.UUT UUT)
        {
            FLOWTachometersVortexMetersGaugeInfo uutInfo = new FLOWTachometersVortexMetersGaugeInfo(UUT);

            FLOWTachometersVortexMetersCalibrationProfile profile = new FLOWTachometersVortexMetersCalibrationProfile();

            profile.Cycles = 1;
            profile.UpValue = uutInfo.InputUpValue;
            profile.DownValue = uutInfo.InputDownValue;
            profile.ValueUnit = uutInfo.InputUnitStr;
            return profile;
        }

        private void ChangeRange(FLOWTachometersVortexMetersCalibrationProfile pProfile, Cal2.DomainModel.UUT UUT)
        {
            FLOWTachometersVortexMetersGaugeInfo uutInfo = new FLOWTachometersVortexMetersGaugeInfo(UUT);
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
        public void InitNewCalibrationProfileViewModel(FLOWTachometersVortexMetersCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            // Overrides any division method already on the profile with Symmetric.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            Profile = profile;
            // A profile that already has points keeps them; only an empty or null point list is
            // generated from the range.
            if (Profile.Points == null || Profile.Points.Count <= 0)
                OnSetPointModeChanged();
            Minimum = 2;
            if (Configuration != null)
            {
                // The flag becomes true only for the listed pressure-gauge and regulator type IDs,
                // and is left false when the configuration is null.
                IsShowTapped = (config.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE) || (config.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE) || (config.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE) || (config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE) || config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR;
            }
            Profile.RoundSetPoint(Profile.Points);
        }

        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // Discards the current points and re-divides the range using Configuration, then
                // rounds the result below.
                Profile.Points = (Profile as FLOWTachometersVortexMetersCalibrationProfile).AutoDivideSetPoints(Configuration); ;
            }
            (Profile as FLOWTachometersVortexMetersCalibrationProfile).RoundSetPoint(Profile.Points);
        }
        public override void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
        public override void OnSetPointModeChanged()
        {
            // Does not round; InitNewCalibrationProfileViewModel rounds right after its call here.
            Profile.Points = (Profile as FLOWTachometersVortexMetersCalibrationProfile).AutoDivideSetPoints(Configuration); ;
        }
        public override void Save()
        {
            foreach (var point in (Profile as FLOWTachometersVortexMetersCalibrationProfile).Points)
            {
                double val = double.NaN;
                // Each point's bound text must parse as a double in the current culture; for
                // example "7.25" becomes SetPoint 7.25.
                if (!double.TryParse(point.BindingSetPoint, out val))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    // Returns at the first failure without closing. Earlier points have already
                    // taken their parsed values.
                    return;
                }
                point.SetPoint = val;
            }

            RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            // Closes with false and writes no set points.
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
