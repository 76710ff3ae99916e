/*
 * Code-behind for the EditDigitalPressureGaugeAtmInfoView window, exported through
 * ExportUIVisualizer. Its constructor only loads the markup, so its behaviour lives in the XAML
 * and its data context.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Views
{
    /// <summary>
    /// Interaction logic for EditDigitalPressureGaugeAtmInfoView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_EditDigitalPressureGaugeAtmInfoView")]
    public partial class EditDigitalPressureGaugeAtmInfoView : MetroWindow
    {
        public EditDigitalPressureGaugeAtmInfoView()
        {
            this.InitializeComponent();
        }
    }
}
