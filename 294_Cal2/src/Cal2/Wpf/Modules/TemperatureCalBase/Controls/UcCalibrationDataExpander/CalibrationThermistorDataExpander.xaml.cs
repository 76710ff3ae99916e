/*
 * Code-behind for a thermistor data expander; the constructor only loads its XAML content.
 */
namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationDataExpander
{
    using System.Windows.Controls;

    public partial class CalibrationThermistorDataExpander : UserControl
    {
        public CalibrationThermistorDataExpander()
        {
            InitializeComponent();
        }
    }
}
