/*
 * Declares a MetroWindow registered under the visualizer key for the DUT communication
 * configuration view; its constructor only calls InitializeComponent, so the window's content is
 * built from the XAML markup and nothing else runs here.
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
    using Cal2.Util;
    using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
    using Cal2.Wpf.Helpers;
    using Cal2.Device.Base;

    [ExportUIVisualizer("Cal2UI_PressureTestProgram_DigitalBarometerDUTCommunicationConfigView")]
    public partial class DigitalBarometerCommunicationConfigView : MetroWindow
    {
        public DigitalBarometerCommunicationConfigView()
        {
            this.InitializeComponent();
        }
    }
}
