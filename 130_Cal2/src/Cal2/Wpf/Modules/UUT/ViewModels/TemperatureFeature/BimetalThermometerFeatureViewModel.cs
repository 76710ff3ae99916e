/*
 * Configures the editing view model for a bimetal thermometer. The constructor fills the base
 * class's accuracy lists, and both full-span and regular accuracy classes offer 1.0 to 4.0. It
 * then seeds defaults on the UUT it was given, and the accuracy type falls back to RegularLevel
 * when it is unknown.
 */
using System.Linq;

using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModel("210020")]
    public class BimetalThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        public BimetalThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, Cal2.DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.SupportFullSpanAccuracyList.Add(1.0);
            this.SupportFullSpanAccuracyList.Add(1.5);
            this.SupportFullSpanAccuracyList.Add(2.0);
            this.SupportFullSpanAccuracyList.Add(2.5);
            this.SupportFullSpanAccuracyList.Add(4.0);

            this.SupportRegularAccuracyList.Add(1.0);
            this.SupportRegularAccuracyList.Add(1.5);
            this.SupportRegularAccuracyList.Add(2.0);
            this.SupportRegularAccuracyList.Add(2.5);
            this.SupportRegularAccuracyList.Add(4.0);

            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.RegularLevel);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            if (this.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.RegularLevel;
            }

            // Defaults apply only to a UUT that is new and not flagged IsLatestUUT. A null or NaN
            // full-span tolerance becomes 1. A missing UUTResolution takes the first entry of
            // ResolutionList as the base class provides it.
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                if (this.UUT.ToleranceFullSpan == null || double.IsNaN(this.UUT.ToleranceFullSpan.Value))
                    this.UUT.ToleranceFullSpan = 1;

                this.UUT.UUTResolution = this.UUT.UUTResolution??this.ResolutionList.FirstOrDefault();
            }
        }
    }
}
