/*
 * MetroWindow code-behind that only loads its XAML layout, tagged with an ExportUIVisualizer key.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.ThermistorThermometer
{
    /// <summary>
    /// ThermistorThermometerCoefficientCalculatorView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ThermistorThermometerCoefficientCalculatorView")]
    public partial class ThermistorThermometerCoefficientCalculatorView : MetroWindow
    {
        public ThermistorThermometerCoefficientCalculatorView()
        {
            InitializeComponent();
        }
    }
}
