/*
 * Metro window registered by its ExportUIVisualizer key; the code-behind only loads the XAML,
 * leaving behaviour to bindings.
 */
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_TestProgram_PressureScannerCommParamSettingView")]
    public partial class PressureScannerCommunicationParamSettingView : MetroWindow
    {
        public PressureScannerCommunicationParamSettingView()
        {
            this.InitializeComponent();
        }
    }
}
