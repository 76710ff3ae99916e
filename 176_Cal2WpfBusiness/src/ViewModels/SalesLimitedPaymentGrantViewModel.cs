/*
 * An empty view model with no members beyond those inherited from ViewModel.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Business.ViewModels
{
    public class SalesLimitedPaymentGrantViewModel : ViewModel
    {
    }
}
