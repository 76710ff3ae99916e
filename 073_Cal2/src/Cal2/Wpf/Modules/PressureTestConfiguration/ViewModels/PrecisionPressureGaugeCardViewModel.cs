using Cal2.DomainModel;
using Cal2.DomainModel.BaseData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Read-only card showing one precision pressure gauge in the card list; all behaviour comes
    /// from the base card.
    /// </summary>
    public class PrecisionPressureGaugeCardViewModel : UUTCardViewModel
    {
        #region 构造

        public PrecisionPressureGaugeCardViewModel(PrecisionPressureGaugeInfo pGaugeInfo)
            : base(pGaugeInfo)
        {

        }
        #endregion
    }
}
