/*
 * User control for a digital pressure gauge card whose construction only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DigitalPressureGaugeCardView.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalPressureGaugeCardView : UserControl
    {
        public DigitalPressureGaugeCardView()
        {
            // Named elements exist only after this call returns.
            InitializeComponent();
        }
    }
}
