/*
 * Code-behind for a sensor uncertainty data expander; the constructor only loads its XAML content.
 */
namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationDataExpander
{
    using System.Windows.Controls;

    public partial class CalibrationSenserUncertaintyDataExpander : UserControl
    {
        public CalibrationSenserUncertaintyDataExpander()
        {
            InitializeComponent();
        }
    }
}
