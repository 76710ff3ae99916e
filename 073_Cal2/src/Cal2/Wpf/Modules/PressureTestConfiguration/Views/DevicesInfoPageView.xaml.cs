/*
 * Code-behind for a user control that only loads its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DevicesInfoPageView.xaml 的交互逻辑
    /// </summary>
    public partial class DevicesInfoPageView : UserControl
    {
        public DevicesInfoPageView()
        {
            InitializeComponent();
        }
    }
}
