/*
 * Tags a precision pressure gauge card edit view with a string visualizer key, and its
 * construction only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PrecisionPressureGaugeCardEidtView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UIPrecisionPressureGaugeCardEidtView")]
    public partial class PrecisionPressureGaugeCardEidtView 
    {
        public PrecisionPressureGaugeCardEidtView()
        {
            // Builds the element tree from XAML.
            InitializeComponent();
        }
    }
}
