/*
 * Card view model for one dial pressure gauge; it passes the gauge to UUTCardViewModel and adds
 * nothing else.
 */
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
	public class DialPressureGaugeCardViewModel : UUTCardViewModel
	{
		public DialPressureGaugeCardViewModel(DialPressureGaugeInfo pGaugeInfo)
			: base(pGaugeInfo)
		{
		}
	}
}
