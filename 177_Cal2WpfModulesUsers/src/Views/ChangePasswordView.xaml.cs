/*
 * Code-behind for a MetroWindow tagged with an ExportUIVisualizer key; the constructor only loads
 * the XAML, so there is no logic here.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// ChangePasswordView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2Module_ChangeUserPassword")]
    public partial class ChangePasswordView : MetroWindow
    {
        public ChangePasswordView()
        {
            InitializeComponent();
        }        
    }
}
