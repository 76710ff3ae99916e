/*
 * Code-behind for the 218 device profile control; it only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.Profile.View
{
    /// <summary>
    /// Device218ProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class Device218ProfileView : UserControl
    {
        public Device218ProfileView()
        {
            InitializeComponent();
        }
    }
}
