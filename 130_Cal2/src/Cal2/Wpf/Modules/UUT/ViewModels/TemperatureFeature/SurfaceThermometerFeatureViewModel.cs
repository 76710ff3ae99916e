/*
 * A view model for editing a surface thermometer. Custom is the only accuracy type it adds. It
 * uses Custom as the default accuracy type and sets zero full-span and 0.025 reading tolerances on
 * new units not flagged IsLatestUUT.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModelAttribute("210030")]
    public class SurfaceThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        #region 构造析构

        public SurfaceThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut,configuration)
        {
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // Custom is forced for new units not flagged IsLatestUUT and for units whose stored
            // type is unknown, since it is the one type added above.
            if ((UUT.IsNew && !UUT.IsLatestUUT) || UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Custom;
            }

            if (UUT.IsNew&& !UUT.IsLatestUUT)
            {
                // Missing or NaN tolerances get starting values: 0 for full span and 0.025 for
                // reading. Values the user has already entered are kept.
                if (UUT.ToleranceFullSpan == null || double.IsNaN(UUT.ToleranceFullSpan.Value))
                    UUT.ToleranceFullSpan = 0;

                if (UUT.ToleranceReading == null || UUT.ToleranceReading == null || double.IsNaN(UUT.ToleranceReading.Value))
                    UUT.ToleranceReading = 0.025;

                UUT.UUTResolution = UUT.UUTResolution.HasValue? UUT.UUTResolution.GetValueOrDefault(): ResolutionList.FirstOrDefault();
            }
        }

        #endregion
    }
}
