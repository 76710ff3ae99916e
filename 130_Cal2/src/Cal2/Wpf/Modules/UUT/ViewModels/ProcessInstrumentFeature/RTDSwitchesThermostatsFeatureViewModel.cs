/*
 * Provides the edit view model for RTD switches and thermostats. It adds only a profile-refresh
 * check to its RTD base class. The check reports a needed rebuild when the window's RTD switches
 * profile no longer matches the UUT's input range or unit.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// 热电阻变送器
    /// </summary>
    [DUTFeatureViewModel("300030")]
    public class RTDSwitchesThermostatsFeatureViewModel : RTDProcessInstrumentFeatureViewModel
    {
       
        /// <summary>
        /// Initializes a new instance of the <see cref="RTDSwitchesThermostatsFeatureViewModel" /> class.
        /// </summary>
        /// <param name="dutWindowVM">The dut window VM.</param>
        /// <param name="uut">The uut.</param>
        /// <param name="configuration">The configuration.</param>
        public RTDSwitchesThermostatsFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            // True only when an RTD switches profile exists and its upper limit, lower limit or
            // unit differs from the UUT's input URV, LRV or unit; no profile, or another profile
            // type, gives false.
            RTDSwitchesCalibrationProfile profile = DUTWindowVM.UUTProfile as RTDSwitchesCalibrationProfile;
            if (profile != null && (profile.ProRangeUp != (double)UUT.InputSignalURV || profile.ProRangeDown != (double)UUT.InputSignalLRV || profile.ProRangeUnit != UUT.InputSignalUnit))
            {
                return true;
            }
            return false;
        }
    }
}
