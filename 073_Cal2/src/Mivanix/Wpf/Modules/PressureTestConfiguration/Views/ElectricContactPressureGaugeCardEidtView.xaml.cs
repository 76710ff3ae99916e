/*
 * Tags an electric contact pressure gauge card edit view with a string visualizer key, and its
 * construction only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// ElectricContactPressureGaugeCardEidtView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UIElectricContactPressureGaugeCardEidtView")]
    public partial class ElectricContactPressureGaugeCardEidtView 
    {
        public ElectricContactPressureGaugeCardEidtView()
        {
            // Code added after this call can use named elements.
            InitializeComponent();
        }
    }
}
