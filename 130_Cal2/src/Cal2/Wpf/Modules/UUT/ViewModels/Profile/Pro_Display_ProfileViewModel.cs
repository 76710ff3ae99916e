/*
 * Builds the editing view model for a display calibration profile. An existing profile is cloned;
 * without one, a default profile is built from the UUT's temperature display gauge info. The UUT's
 * range and signal type are then written onto the profile, and the default configuration for the
 * UUT type is attached. Point handling is left to the base class.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using System.ComponentModel.DataAnnotations;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.Wpf.ModuleBase;
namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class Pro_Display_ProfileViewModel : Pro_ProfileViewModeBasel
    {
        /// <summary>
        /// Only the base constructor runs, so ViewKey and IsEnableSave are not set on this path.
        /// </summary>
        public Pro_Display_ProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        { }


        public Pro_Display_ProfileViewModel(UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            this.ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.Pro_Display_ProfileView";
            this.IsEnableSave = isCanSave;

            // A null profile, or a profile of another type, falls back to a default profile built
            // from the UUT.
            var thisP = profile as Pro_Display_CalibrationProfile;
            if (thisP == null)
            {
                thisP = InitializeProfile(UUT);
            }
            else
            {
                thisP = thisP.Clone() as Pro_Display_CalibrationProfile;
            }
            // Always replaced with the default for the UUT's current type.
            thisP.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            IsBRARANIXMode = (int)ACalProductInfo.Company == 200;

            // The UUT must have both range values: casting a null nullable throws
            // InvalidOperationException.
            thisP.InputSignalLRV = (double)UUT.InputSignalLRV;
            thisP.InputSignalURV = (double)UUT.InputSignalURV;
            thisP.InputSignalType = UUT.Pro_InputSignalTypeObject;
            InitNewCalibrationProfileViewModel(thisP, thisP.UUTConfiguration);
        }

        /// <summary>
        /// Both overrides only delegate to the base class.
        /// </summary>
        public override void UpdateProfilePoints()
        {
            base.UpdateProfilePoints();
        }
        public override void InitPointProfileVM()
        {
            base.InitPointProfileVM();
        }




        #region Initialize CalibrationPointProfileViewModel
        private Pro_Display_CalibrationProfile InitializeProfile(UUT UUT)
        {
            // CycleMaximum is set only as a side effect of building a new profile. A cloned
            // profile leaves it unchanged.
            CycleMaximum = 2; // 数显校验仪的最大循环次数为2
            var thisGaugeInfo = new Pro_TemperatureDisplayGaugeInfo(UUT);
            var thisProfile = new Pro_Display_CalibrationProfile
            {
                SetPointNumber = 5,
                InputSignalURV = thisGaugeInfo.InputSignalURV,
                InputSignalLRV = thisGaugeInfo.InputSignalLRV,
                InputSignalUnit = thisGaugeInfo.InputSignalUnit.Display,
                InputSignalType = thisGaugeInfo.InputSignalType,
            };

            // Example: a deviation simulation gauge gets one set point instead of the default
            // five.
            if (thisGaugeInfo.IsDeviationSimulationGauge)
            {
                thisProfile.SetPointNumber = 1;
            }

            return thisProfile;
        }

        public void InitNewCalibrationProfileViewModel(Pro_Display_CalibrationProfile profile, UUTConfiguration config)
        {
            Configuration = config;

            Profile = profile;
            // True only for a compound range type.
            IsNegRangeAndPosRangeExist = profile.RangeType == Pro_RangeType.Compound;//单击路线，编辑路线，所以这里还不是新的页面
        }
        #endregion
    }
}
