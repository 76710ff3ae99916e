/*
 * Code-behind for a MetroWindow tagged with an ExportUIVisualizer key; all of its layout comes
 * from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;


namespace Cal2.Wpf.Modules.BarometerTestProgram.Views
{
    /// <summary>
    /// DigitalPressureGaugeAdjustmentConfigView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_DigitalPressureGaugeAdjustmentConfigView")]
    public partial class DigitalPressureGaugeAdjustmentConfigView : MetroWindow
    {
        public DigitalPressureGaugeAdjustmentConfigView()
        {
            // Builds the window from its XAML markup; without this call the window shows none of
            // its declared content.
            InitializeComponent();
        }
    }
}
