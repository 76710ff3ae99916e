/*
 * Window for server profile management, exported under its own visualizer key; the constructor
 * only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// DBManagementView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_UserLoginDBManagementView")]
    public partial class DBManagementView : Cal2.Metro.Controls.MetroWindow
    {
        public DBManagementView()
        {
            InitializeComponent();
        }
    }
}
