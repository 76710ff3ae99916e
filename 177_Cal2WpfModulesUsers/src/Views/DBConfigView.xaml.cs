/*
 * Code-behind for a MetroWindow exported under an ExportUIVisualizer key; its layout and behaviour
 * come from XAML, and the constructor only loads that XAML.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// DBConfigView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_UserLoginDBConfigView")]
    public partial class DBConfigView : MetroWindow
    {
        public DBConfigView()
        {
            InitializeComponent();
        }
    }
    
}
