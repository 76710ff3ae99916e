/*
 * User control for a dial pressure gauge card whose constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DialPressureGaugeCardView.xaml 的交互逻辑
    /// </summary>
    public partial class DialPressureGaugeCardView : UserControl
    {
        public DialPressureGaugeCardView()
        {
            // Creates the elements declared in the markup.
            InitializeComponent();
        }
    }
}
