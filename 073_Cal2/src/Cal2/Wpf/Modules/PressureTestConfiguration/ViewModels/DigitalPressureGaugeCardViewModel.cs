/*
 * Card view model for one pressure gauge under test; it adds nothing and passes the gauge to the
 * base card.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class DigitalPressureGaugeCardViewModel : UUTCardViewModel
    {

        public DigitalPressureGaugeCardViewModel(PressureGaugeInfo pGaugeInfo)
            :base(pGaugeInfo)
        {
        }
    }
}
