/*
 * Code-behind for the channel configuration window, tagged with ExportUIVisualizer under the key
 * "Cal2UI_SpaceTemperatureField_ChannelConfigView"; its constructor only builds the XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TempFieldTestProgram.ViewModels;
using System.Timers;
using Cal2.Metro.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_SpaceTemperatureField_ChannelConfigView")]
    public partial class TempFieldChannelConfigView : MetroWindow
    {
        public TempFieldChannelConfigView()
        {
            InitializeComponent();
        }

        private void ProbeInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
