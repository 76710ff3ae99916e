/*
 * Code-behind for the digital pressure gauge communication configuration window. It is exported
 * through ExportUIVisualizer under its own key, and its constructor only loads the markup.
 */
namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Views
{
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;
    using System.Windows.Controls;

    [ExportUIVisualizer("Cal2UI_PressureTestProgram_DigitalPressureGaugeDUTCommunicationConfigView")]
    public partial class DigitalPressureGaugeCommunicationConfigView : MetroWindow
    {
        public DigitalPressureGaugeCommunicationConfigView()
        {
            this.InitializeComponent();
        }
    }
}
