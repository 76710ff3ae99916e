/*
 * User control for a digital pressure gauge UUT view whose constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DigitalPressureGaugeUUTView.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalPressureGaugeUUTView : UserControl
    {
        public DigitalPressureGaugeUUTView()
        {
            // Creates the elements declared in the markup.
            InitializeComponent();
        }
    }
}
