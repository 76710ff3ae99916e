/*
 * Empty ViewModel subclass, marked with an export attribute keyed by a string.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    [ExportViewModel("Cal2_UncertaintyManagementViewModel")]
    public class UncertaintyManagementViewModel : ViewModel
    {
    }
}
