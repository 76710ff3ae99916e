/*
 * User control for a precision pressure gauge card whose constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PrecisionPressureGaugeCardView.xaml 的交互逻辑
    /// </summary>
    public partial class PrecisionPressureGaugeCardView : UserControl
    {
        public PrecisionPressureGaugeCardView()
        {
            // Code added after this call can use named elements.
            InitializeComponent();
        }
    }
}
