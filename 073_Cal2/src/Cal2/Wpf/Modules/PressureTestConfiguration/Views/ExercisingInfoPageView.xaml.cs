/*
 * UserControl code-behind with no members beyond a constructor that loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// ExercisingInfoPageView.xaml 的交互逻辑
    /// </summary>
    public partial class ExercisingInfoPageView : UserControl
    {
        public ExercisingInfoPageView()
        {
            InitializeComponent();
        }
    }
}
