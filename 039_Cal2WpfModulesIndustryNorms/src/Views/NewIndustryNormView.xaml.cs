/*
 * Dialog window for creating or editing a norm, exported under the name the list view model opens.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.IndustryNorms.Views
{
    [ExportUIVisualizerAttribute("Cal2ModuleConfigNewIndustryNormView")]
    public partial class NewIndustryNormView : MetroWindow
    {
        public NewIndustryNormView()
        {
            this.InitializeComponent();
        }
    }
}
