/*
 * Metro window exported as a UI visualizer under the key named in the attribute; its code only
 * loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.Users;

namespace Cal2.Wpf.App.Views
{
    [ExportUIVisualizer("Cal2.Wpf.App.Views.MySettingAutoScanUSBView")]
    public partial class MySettingAutoScanUSBView : MetroWindow
    {
        public MySettingAutoScanUSBView()
        {
            InitializeComponent();
        }
    }
}
