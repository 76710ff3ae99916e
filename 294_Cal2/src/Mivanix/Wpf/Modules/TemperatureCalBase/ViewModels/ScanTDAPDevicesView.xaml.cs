/*
 * Code-behind for a Metro-styled window registered under a UI visualizer key; its constructor only
 * loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// ScanTDAPDevicesView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Scan_TemperatureTDAPDeviceView")]
    public partial class ScanTDAPDevicesView : MetroWindow
    {
        public ScanTDAPDevicesView()
        {
            InitializeComponent();
        }
    }
}
