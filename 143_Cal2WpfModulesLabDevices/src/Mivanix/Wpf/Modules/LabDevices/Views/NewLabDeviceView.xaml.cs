/*
 * Window code-behind that, once constructed, loads its XAML layout and then places keyboard focus
 * in the device number box.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using Selbera.IO.USB;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.LabDevices.Views
{
    /// <summary>
    /// Interaction logic for NewLabDeviceView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_NewLabDeviceView")]
    public partial class NewLabDeviceView : MetroWindow
    {
        public NewLabDeviceView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because txtDeviceNo is assigned only while the XAML
            // loads and is null before.
            txtDeviceNo.Focus();
        }
    }
}
