/*
 * Backs the profile page of a test configuration. It hands the point profile to a view model
 * chosen from TestConfig.UUTType when the page is built. InitializeCurrentPageData forwards to
 * that view model. SaveCurrentPageData copies its profile into TestConfig.Profile, first expanding
 * a symmetric profile into a rising-then-falling list of test points.
 */
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    [ExportViewModel("Cal2_TestConfig_ProfileInfoPage")]
    public class ProfileInfoPageViewModel : TestConfigurationInfoPageBaseViewModel
    {
        public ProfileInfoPageViewModel(TestProgramConfiguration config)
            : base(config)
        {
            // TestConfig is set by the base constructor before this runs, and
            // CreateProfileViewModel reads its UUT type.
            this.ProfileData = CreateProfileViewModel();
            this.SearchCommand = new DelegateCommand(SearchProfile);
        }

        public override string DisplayName
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILE");
            }
        }

        #region 命令
        public IDelegateCommand SearchCommand { get; private set; }
        #endregion

        #region 寻找测试方案
        public void SearchProfile()
        {
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// This page has nothing to check, so it always reports valid.
        /// </summary>
        internal override bool IsValid()
        {
            return true;
        }

        internal override bool SaveCurrentPageData()
        {
            // For symmetric division, TestProgramPoints becomes Points forward then Points
            // backward, so the top point appears twice; for example, points 0, 5, 10 give 0, 5,
            // 10, 10, 5, 0. Other division methods keep their TestProgramPoints as they are.
            if (ProfileData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                ProfileData.Profile.TestProgramPoints.Clear();
                foreach (var item in ProfileData.Profile.Points)
                {
                    ProfileData.Profile.TestProgramPoints.Add(item);
                }
                for (int i = ProfileData.Profile.Points.Count - 1; i >= 0; i--)
                {
                    ProfileData.Profile.TestProgramPoints.Add(ProfileData.Profile.Points[i]);
                }
            }
            TestConfig.Profile = ProfileData.Profile;
            return true;
        }

        internal override void InitializeCurrentPageData()
        {
            ProfileData.InitializeCurrentViewModelData();
        }
        #endregion

        #region 属性
        ProfileInfoBaseViewModel _ProfileData;
        public ProfileInfoBaseViewModel ProfileData
        {
            get
            {
                return _ProfileData;
            }
            set
            {
                SetPropertyValue(ref _ProfileData, value, () => ProfileData);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Maps the six pressure UUT type IDs to their profile view models; any other ID yields
        /// null.
        /// </summary>
        private ProfileInfoBaseViewModel CreateProfileViewModel()
        {
            switch (TestConfig.UUTType.UUTTypeID)
            {
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                    return new DialPressureGaugeProfileViewModel(TestConfig);
                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:
                    return new PrecisionPressureGaugeProfileViewModel(TestConfig);
                case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE:
                    return new ElectricContactPressureGaugeProfileViewModel(TestConfig);
                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
                    return new DigitalPressureGaugeProfileViewModel(TestConfig);
                case UUTTypeConstant.P_SWITCHES:
                    return new PressureSwitchProfileViewModel(TestConfig);
                case UUTTypeConstant.P_TRANSMITTER:
                    return new PressureTransmitterProfileViewModel(TestConfig);
            }
            return null;
        }
#endregion
    }
}
