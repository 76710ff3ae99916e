/*
 * A module view model, exported under its module name, with no state of its own.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{

    [ExportViewModelAttribute("Cal2ModuleUncertaintyCenter")]
    public class UncertaintyCenterViewModel : ModuleViewModel
    {
        public UncertaintyCenterViewModel()
        {
        }
    }
}
