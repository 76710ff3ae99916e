/*
 * Sets up the UUT feature editor registered under key "210070" on the temperature feature base. It
 * offers fixed-value and custom accuracy types and resolutions from 1 down to 0.00001, and writes
 * starting values into a UUT that is new but not the latest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.UUT;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModel("210070")]
    public class InfraredThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        public InfraredThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            // A new, non-latest UUT is always reset to FixedValue; any other UUT changes only when
            // its type is unknown.
            if ((UUT.IsNew && !UUT.IsLatestUUT) || UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            }
            if(UUT.IsNew && !UUT.IsLatestUUT)
            {
                // A missing or NaN tolerance becomes 0.2; an existing number is kept.
                if (UUT.ToleranceFullSpan == null || Double.IsNaN(UUT.ToleranceFullSpan.Value))
                    UUT.ToleranceFullSpan = 0.2;
                // Unlike the neighbouring defaults, the input range is overwritten even when
                // already set.
                UUT.InputSignalLRV = 35;
                UUT.InputSignalURV = 42;
                // FirstOrDefault finds 0.1 in ResolutionList, so a null resolution becomes 0.1.
                UUT.UUTResolution = UUT.UUTResolution ?? (ResolutionList.FirstOrDefault(t=>t==0.1));
                UUT.TCDiameter = UUT.TCDiameter ?? (0.8);
            }


        }
    }
}
