/*
 * Code-behind of the device editor window, registered under the key SystemDeviceViewModel passes
 * to the UI visualizer's ShowDialog.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.SystemDevices.Properties;


namespace Cal2.Wpf.Modules.SystemDevices.Views
{
    [ExportUIVisualizer(@"Cal2UI_SystemConfiguration_NewSystemDeviceView" )]
    public partial class NewSystemDeviceView : MetroWindow
    {
        public NewSystemDeviceView()
        {
            InitializeComponent();
        }
    }
}
