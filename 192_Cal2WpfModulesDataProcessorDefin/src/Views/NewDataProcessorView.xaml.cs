/*
 * Dialog window for adding or editing a definition, exported under the name the list view model
 * passes to ShowDialog.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DataProcessorDefinitions.Views
{
    [ExportUIVisualizer("Cal2ModuleConfigNewDataProcessorView")]
    public partial class NewDataProcessorView : MetroWindow
    {
        public NewDataProcessorView()
        {
            InitializeComponent();
        }
    }
}
