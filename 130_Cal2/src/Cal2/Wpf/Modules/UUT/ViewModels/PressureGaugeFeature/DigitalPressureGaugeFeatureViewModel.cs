/*
 * Feature view model registered under "100200". It fills the accuracy-grade list from the global
 * digital pressure gauge settings and leaves construction, validation and resolution handling to
 * the base class.
 */
using System.Windows;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    using UUT = Cal2.DomainModel.UUT;
    [DUTFeatureViewModelAttribute("100200")]
    public class DigitalPressureGaugeFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        public DigitalPressureGaugeFeatureViewModel(EditUUTViewModel dutWindowVM, UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // The list is assigned once here, and nothing in this class replaces it later, so the
            // grade choices do not follow the subtype.
            AccuracyGradeCN = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList;
        }

        public override bool IsValidData()
        {
            bool isValidData = base.IsValidData();

            return isValidData;
        }
    }
}
