/*
 * Metro window exported under its UI visualizer key, with a constructor that does nothing beyond
 * loading the XAML layout.
 */
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_TestProgram_PressureScannerConnectDeviceView")]
    public partial class PressureScannerConnectDeviceView : MetroWindow
    {
        public PressureScannerConnectDeviceView()
        {
            this.InitializeComponent();
        }
    }
}
