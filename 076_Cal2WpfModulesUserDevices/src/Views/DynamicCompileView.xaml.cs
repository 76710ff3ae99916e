/*
 * Code-behind for a MetroWindow exported under a UI visualizer key, so ShowDialog calls naming
 * that key can open it; it only loads its XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UserDevices.Views
{
    /// <summary>
    /// DynamicCompileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_NewUserDeviceDynamicCompileView")]
    public partial class DynamicCompileView : MetroWindow
    {
        public DynamicCompileView()
        {
            InitializeComponent();
        }
    }
}
