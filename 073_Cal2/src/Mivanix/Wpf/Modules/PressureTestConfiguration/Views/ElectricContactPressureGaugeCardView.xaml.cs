/*
 * User control for an electric contact pressure gauge card whose constructor only loads the XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// ElectricContactPressureGaugeCardView.xaml 的交互逻辑
    /// </summary>
    public partial class ElectricContactPressureGaugeCardView : UserControl
    {
        public ElectricContactPressureGaugeCardView()
        {
            // Builds the element tree from XAML.
            InitializeComponent();
        }
    }
}
