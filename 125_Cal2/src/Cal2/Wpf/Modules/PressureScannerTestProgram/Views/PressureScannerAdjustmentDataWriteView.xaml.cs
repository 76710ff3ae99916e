/*
 * Metro window exported under a UI visualizer key so it can be looked up by that string; its
 * constructor only loads the XAML.
 */
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_TestProgram_PressureScannerAdjustmentDataWriteView")]
    public partial class PressureScannerAdjustmentDataWriteView : MetroWindow
    {
        public PressureScannerAdjustmentDataWriteView()
        {
            this.InitializeComponent();
        }
    }
}
