/*
 * Tags a digital pressure gauge card edit view with a string visualizer key and loads its XAML
 * markup on construction.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DigitalPressureGaugeCardEidtView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UIDigitalPressureGaugeCardEidtView")]
    public partial class DigitalPressureGaugeCardEidtView 
    {
        public DigitalPressureGaugeCardEidtView()
        {
            // Builds the element tree from XAML.
            InitializeComponent();
        }
    }
}
