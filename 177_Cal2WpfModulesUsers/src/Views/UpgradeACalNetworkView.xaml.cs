/*
 * Code-behind for a MetroWindow tagged with an ExportUIVisualizer key; the class holds no state
 * and its constructor just loads the XAML markup.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// UpgradeACalNetworkView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_UpgradeACalNetworkView")]
    public partial class UpgradeACalNetworkView : MetroWindow
    {
        public UpgradeACalNetworkView()
        {
            InitializeComponent();
        }
    }
    
}
