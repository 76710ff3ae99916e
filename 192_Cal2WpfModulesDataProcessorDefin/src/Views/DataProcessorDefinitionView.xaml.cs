/*
 * Code-behind for the definition list view; it only loads its XAML.
 */
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.DataProcessorDefinitions.Views
{
    public partial class DataProcessorDefinitionView : ModuleViewBase
    {
        public DataProcessorDefinitionView()
        {
            InitializeComponent();
        }
    }
}
