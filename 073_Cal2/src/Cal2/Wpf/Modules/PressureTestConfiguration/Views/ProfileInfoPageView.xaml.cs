/*
 * Code-behind for a user control page whose constructor only builds its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// ProfileInfoPageView.xaml 的交互逻辑
    /// </summary>
    public partial class ProfileInfoPageView : UserControl
    {
        public ProfileInfoPageView()
        {
            InitializeComponent();
        }
    }
}
