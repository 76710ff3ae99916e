/*
 * Code-behind for the web profile control; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.Profile.View
{
    /// <summary>
    /// WebProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class WebProfileView : UserControl
    {
        public WebProfileView()
        {
            InitializeComponent();
        }
    }
}
