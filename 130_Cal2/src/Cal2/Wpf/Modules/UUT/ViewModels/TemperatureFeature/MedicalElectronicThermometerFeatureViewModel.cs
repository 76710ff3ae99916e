/*
 * Configures the editing view model for a medical electronic thermometer. It offers only
 * FixedValue and Custom accuracy with a fixed resolution list, and it seeds range, tolerance and
 * resolution defaults for a new UUT.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModel("210080")]
    public class MedicalElectronicThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        public MedicalElectronicThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, Cal2.DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            this.ResolutionList = new List<double> { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // && binds tighter than ||. A UUT that is new and not flagged IsLatestUUT always gets
            // FixedValue, even if it already had another type. Any other UUT gets FixedValue only
            // when its type is unknown.
            if (UUT.IsNew && !UUT.IsLatestUUT || this.UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            }

            // In this branch the input range is overwritten with 35 to 42 regardless of stored
            // values. The full-span tolerance defaults to 0.2, and a missing resolution takes the
            // 0.1 entry from the list.
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                if (this.UUT.ToleranceFullSpan == null || double.IsNaN(this.UUT.ToleranceFullSpan.Value))
                    this.UUT.ToleranceFullSpan = 0.2;
                this.UUT.InputSignalLRV = 35;
                this.UUT.InputSignalURV = 42;
                this.UUT.UUTResolution = this.UUT.UUTResolution??this.ResolutionList.FirstOrDefault(t => t==0.1);
            }
        }
    }
}
