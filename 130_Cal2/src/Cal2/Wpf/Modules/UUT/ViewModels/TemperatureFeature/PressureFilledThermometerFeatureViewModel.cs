/*
 * A view model for editing a pressure-filled thermometer. It declares which full-span and regular
 * accuracy grades and which accuracy types the editor offers. It then fills starting values on the
 * unit: the accuracy type for fresh units or an unknown type, and a tolerance and a resolution for
 * new units not flagged IsLatestUUT.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    /// <summary>
    /// 压力式温度计
    /// </summary>
    [DUTFeatureViewModelAttribute("210010")]
    public class PressureFilledThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        #region 构造方法

        public PressureFilledThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut,configuration)
        {
            // The same four grades are offered for both the full-span and the regular accuracy
            // type.
            SupportFullSpanAccuracyList.Add(1.0);
            SupportFullSpanAccuracyList.Add(1.5);
            SupportFullSpanAccuracyList.Add(2.5);
            SupportFullSpanAccuracyList.Add(5.0);

            SupportRegularAccuracyList.Add(1.0);
            SupportRegularAccuracyList.Add(1.5);
            SupportRegularAccuracyList.Add(2.5);
            SupportRegularAccuracyList.Add(5.0);

            SupportAccuracyTypeList.Add(TemperatureAccuracyType.RegularLevel);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // Full span is forced for new units not flagged IsLatestUUT, and for any unit whose
            // stored type is unknown.
            if ((UUT.IsNew && !UUT.IsLatestUUT) || UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            }

            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                // A missing or NaN full-span tolerance becomes 1, which is one of the grades
                // listed above.
                if (UUT.ToleranceFullSpan == null || double.IsNaN(UUT.ToleranceFullSpan.Value))
                    UUT.ToleranceFullSpan = 1;

                // A resolution already set is kept. Otherwise the first entry of ResolutionList is
                // used, or the type's default if that list is empty.
                UUT.UUTResolution = UUT.UUTResolution.HasValue? UUT.UUTResolution.GetValueOrDefault(): ResolutionList.FirstOrDefault();
            }
        }

        #endregion
    }
}
