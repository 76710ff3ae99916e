/*
 * Code-behind for the auto adjustment window, a MetroWindow whose constructor only loads its XAML
 * markup.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_TestProgram_AutoAdjustmentView")]
    public partial class AutoAdjustmentView : MetroWindow
    {
        public AutoAdjustmentView()
        {
            this.InitializeComponent();
        }
    }
}
