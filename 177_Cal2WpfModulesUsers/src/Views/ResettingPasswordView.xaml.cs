/*
 * Code-behind for a MetroWindow marked with an ExportUIVisualizer key; although it imports several
 * namespaces, the class itself only calls InitializeComponent to build its XAML-defined content.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;
using Cal2.Wpf.Modules.Users.ViewModels;
using System.Windows.Forms;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// ResettingPasswordView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2Module_ResettingPasswordView")]
    public partial class ResettingPasswordView : MetroWindow
    {
        public ResettingPasswordView()
        {
            InitializeComponent();
        }       
    }
}
