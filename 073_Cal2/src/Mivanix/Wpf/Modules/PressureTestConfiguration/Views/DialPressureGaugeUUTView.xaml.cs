/*
 * User control for a dial pressure gauge UUT view, and its constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DialPressureGaugeUUTView.xaml 的交互逻辑
    /// </summary>
    public partial class DialPressureGaugeUUTView : UserControl
    {
        public DialPressureGaugeUUTView()
        {
            // Code added after this call can use named elements.
            InitializeComponent();
        }
    }
}
