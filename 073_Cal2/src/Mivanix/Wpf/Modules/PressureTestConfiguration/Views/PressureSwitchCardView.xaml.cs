/*
 * User control for a pressure switch card whose constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PressureSwitchCardView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureSwitchCardView : UserControl
    {
        public PressureSwitchCardView()
        {
            // Named elements exist only after this call returns.
            InitializeComponent();
        }
    }
}
