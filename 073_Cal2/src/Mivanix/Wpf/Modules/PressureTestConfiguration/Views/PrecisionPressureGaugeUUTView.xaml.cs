/*
 * User control for a precision pressure gauge UUT view, and its constructor only loads its XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PrecisionPressureGaugeUUTView.xaml 的交互逻辑
    /// </summary>
    public partial class PrecisionPressureGaugeUUTView : UserControl
    {
        public PrecisionPressureGaugeUUTView()
        {
            // Creates the elements declared in the markup.
            InitializeComponent();
        }
    }
}
