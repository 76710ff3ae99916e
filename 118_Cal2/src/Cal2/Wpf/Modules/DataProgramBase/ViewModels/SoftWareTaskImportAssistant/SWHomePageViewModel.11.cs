using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.EmbedTools;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_EmbedToolViewModel_SELVENO700SDataMigration")]
    public partial class SWHomePageViewModel : EmbedToolViewModel
    {

    }
}
