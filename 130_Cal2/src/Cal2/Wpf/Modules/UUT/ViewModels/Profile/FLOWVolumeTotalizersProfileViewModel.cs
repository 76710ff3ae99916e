/*
 * Backs the dialog that edits a calibration profile for volume totalizer UUTs. The constructor
 * builds a new profile or clones the one passed in, then selects a UUT configuration by tolerance
 * type. InitNewCalibrationProfileViewModel stores that configuration, which set-point regeneration
 * relies on, and divides points if none exist. Unlike the other flow profiles here, no range is
 * copied from the UUT, and Save closes without checking the set points.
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

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class FLOWVolumeTotalizersProfileViewModel : CalibrationProfileBaseViewModel
    {

        #region Property

        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue<ObservableCollection<CalibrationPointDivisionMethod>>(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }
        /// <summary>
        /// May be null when no configuration matches the standard. It is passed to
        /// AutoDivideSetPoints whenever points are regenerated.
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

        #endregion

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        public FLOWVolumeTotalizersProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.FLOWVolumeTotalizersCalibrationProfileView";
            IsEnableSave = isCanSave;

            // A null profile or one of another type takes this branch and gets a new one-cycle
            // profile.
            if (profile is FLOWVolumeTotalizersCalibrationProfile == false)
            {
                profile = InitializeProfile(UUT);
                var divisionMethodTemp = profile.DivisionMethod;
                if (profile.DivisionMethod.ID == 0)
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // Edits go to this clone, which becomes Profile.
                profile = profile.Clone() as CalibrationProfileBase;
            }

            // JJG is chosen for VerificationLevel tolerance and ISO17025 otherwise. FirstOrDefault
            // gives null when neither is found.
            if (UUT.SelectedToleranceType == Cal2.MetrologyBase.AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == MetrologyBase.IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == MetrologyBase.IndustryStandardType.ISO17025).FirstOrDefault();
            }
            // With no range reset here, a cloned profile keeps its stored range and a new profile
            // keeps whatever range its constructor gives it.
            InitNewCalibrationProfileViewModel(profile as FLOWVolumeTotalizersCalibrationProfile, profile.UUTConfiguration);
        }

        /// <summary>
        /// Sets only Cycles to 1 on a new profile.
        /// </summary>
        private FLOWVolumeTotalizersCalibrationProfile InitializeProfile(Cal2.DomainModel.UUT UUT)
        {
            FLOWVolumeTotalizersGaugeInfo uutInfo = new FLOWVolumeTotalizersGaugeInfo(UUT);

            FLOWVolumeTotalizersCalibrationProfile profile = new FLOWVolumeTotalizersCalibrationProfile();

            profile.Cycles = 1;
            return profile;
        }
        #endregion

        #region Methods
        /// <summary>
        /// 初始化视图模型
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="config"></param>
        public void InitNewCalibrationProfileViewModel(FLOWVolumeTotalizersCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            Profile = profile;
            // Divides points only when the profile has none, so a cloned profile keeps its saved
            // points.
            if (Profile.Points == null || Profile.Points.Count <= 0)
                OnSetPointModeChanged();
            Minimum = 2;

            Profile.RoundSetPoint(Profile.Points);
        }

        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // Rebuilds the points from the range and Configuration, replacing any the user
                // edited, and rounds them after.
                Profile.Points = (Profile as FLOWVolumeTotalizersCalibrationProfile).AutoDivideSetPoints(Configuration);
            }
            (Profile as FLOWVolumeTotalizersCalibrationProfile).RoundSetPoint(Profile.Points);
        }
        public override void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
        public override void OnSetPointModeChanged()
        {
            Profile.Points = (Profile as FLOWVolumeTotalizersCalibrationProfile).AutoDivideSetPoints(Configuration); ;
        }
        public override void Save()
        {

            // Closes with true without parsing the set-point text, unlike the other flow profiles.
            RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Overridden with an empty body, so the point set-up step does nothing for this profile.
        /// </summary>
        public override void InitPointProfileVM()
        {
        }
        #endregion
    }
}
