/*
 * Code-behind for a MetroWindow registered by an ExportUIVisualizer key; the class name differs
 * from the file name, and the constructor only loads the XAML.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// RetrieveSystemUserPasswordView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_RetrieveSystemUserPasswordView")]
    public partial class RetrieveSystemUserPassword : MetroWindow
    {
        public RetrieveSystemUserPassword()
        {
            InitializeComponent();
        }
    }
}
