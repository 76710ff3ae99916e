/*
 * Code-behind for a MetroWindow registered under an ExportUIVisualizer key; it adds nothing beyond
 * loading its XAML.
 */
using Cal2.Windows.UI;using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// EditMyInformationView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_EditMyInformationView")]
    public partial class EditMyInformationView : MetroWindow
    {
        public EditMyInformationView()
        {
            InitializeComponent();
        }
    }
}
