/*
 * User control for an electric contact pressure gauge UUT view whose constructor only loads its
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// ElectricContactPressureGaugeUUTView.xaml 的交互逻辑
    /// </summary>
    public partial class ElectricContactPressureGaugeUUTView : UserControl
    {
        public ElectricContactPressureGaugeUUTView()
        {
            // Named elements exist only after this call returns.
            InitializeComponent();
        }
    }
}
