/*
 * Read-only card for one electric contact pressure gauge that passes the gauge straight to the
 * base card.
 */
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class ElectricContactPressureGaugeCardViewModel : UUTCardViewModel
    {
        public ElectricContactPressureGaugeCardViewModel(ElectricContactPressureGaugeInfo pGaugeInfo)
            : base(pGaugeInfo)
        {
          
        }
    }
}
