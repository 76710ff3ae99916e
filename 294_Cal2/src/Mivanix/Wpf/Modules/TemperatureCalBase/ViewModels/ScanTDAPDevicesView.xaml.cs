using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// ScanTDAPDevicesView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Scan_TemperatureTDAPDeviceView")]
    public partial class ScanTDAPDevicesView : MetroWindow
    {
        public ScanTDAPDevicesView()
        {
            // Shown through the export key above; no logic beyond loading the XAML.
            InitializeComponent();
        }
    }
}
