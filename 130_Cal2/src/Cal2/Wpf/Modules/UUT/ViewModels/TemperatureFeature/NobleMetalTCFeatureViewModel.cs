/*
 * A view model for editing a noble-metal thermocouple unit under test that adds only starting
 * values on top of the shared thermocouple base class.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.CommonResx;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModelAttribute("200000")]
    public class NobleMetalTCFeatureViewModel : TCFeatureViewModelBase
    {
        #region 构造析构

        public NobleMetalTCFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Only new units not flagged IsLatestUUT get the preset diameter and resolutions;
            // every other unit keeps its stored values.
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                TCDiameter = 0.5;
                UUT.Resolution2 = 4.0;
                UUT.Resolution = 2.0;
            }
        }
        #endregion
    }
}
