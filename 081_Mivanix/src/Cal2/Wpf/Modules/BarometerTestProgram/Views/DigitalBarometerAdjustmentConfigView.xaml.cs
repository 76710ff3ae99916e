/*
 * Declares a MetroWindow registered under an ExportUIVisualizer key whose constructor only calls
 * InitializeComponent, so its content is built entirely from the XAML markup.
 */
namespace Cal2.Wpf.Modules.BarometerTestProgram.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Animation;
    using System.ComponentModel.Composition;

    using Cal2.UserPlugin;
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;

    [ExportUIVisualizer("Cal2UI_TestProgram_DigitalBarometerAdjustmentConfigView")]
    public partial class DigitalBarometerAdjustmentConfigView : MetroWindow
    {
        public DigitalBarometerAdjustmentConfigView()
        {
            this.InitializeComponent();
        }
    }
}
