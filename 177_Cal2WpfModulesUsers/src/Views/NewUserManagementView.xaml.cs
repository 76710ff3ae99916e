/*
 * Code-behind for a MetroWindow exported with an ExportUIVisualizer key; construction only loads
 * the XAML, and the class has no handlers or state of its own.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;
using Cal2.Wpf.Modules.Users.ViewModels;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// NewUserManagementView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_NewUserManagementView")]
    public partial class NewUserManagementView : MetroWindow
    {
        public NewUserManagementView()
        {
            InitializeComponent();
        }
    }
    
   
}
