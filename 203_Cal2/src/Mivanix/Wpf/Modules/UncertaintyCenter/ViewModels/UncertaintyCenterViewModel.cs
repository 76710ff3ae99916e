using Mivanix.Wpf.ModuleBase;
using Mivanix.Windows.Mvvm;

namespace Mivanix.Wpf.Modules.UncertaintyCenter.ViewModels
{

    /// <summary>
    /// Module shell view model; it has no state of its own.
    /// </summary>
    [ExportViewModelAttribute("Cal2ModuleUncertaintyCenter")]
    public class UncertaintyCenterViewModel : ModuleViewModel
    {
        public UncertaintyCenterViewModel()
        {
        }
    }
}
