using Cal2.Wpf.ModuleBase.EmbedTools;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// Software Task(SELVENO700S) Import Assisistant's home page.
    /// </summary>
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
    }
}
