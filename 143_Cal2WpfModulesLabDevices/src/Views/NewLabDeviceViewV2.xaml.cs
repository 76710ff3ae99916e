/*
 * Window code-behind that loads its XAML layout and puts keyboard focus on the device-number text
 * box.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.LabDevices.Views
{
    /// <summary>
    /// Interaction logic for NewLabDeviceViewV2.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_V2NewLabDeviceView")]
    public partial class NewLabDeviceViewV2 : MetroWindow
    {
        public NewLabDeviceViewV2()
        {
            InitializeComponent();
            // The focus call has to come after InitializeComponent, because txtDeviceNo is only
            // created when the XAML loads.
            this.txtDeviceNo.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
