/*
 * Partial view code-behind; its base type and all behaviour come from the XAML loaded in the
 * constructor.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.Controls
{
    /// <summary>
    /// Interaction logic for ImportTaskTransmitterDataView.xaml
    /// </summary>
    public partial class ImportTaskTransmitterDataView
    {
        public ImportTaskTransmitterDataView()
        {
            this.InitializeComponent();
        }
    }
}
