using System.Windows.Controls;
using System.Windows;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.IndicatorData
{
    /// <summary>
    ///     Panel for displaying thermistor calibration information.
    /// </summary>
    public partial class ThermistorIndicatorEData : TemperatureIndicatorData
    {
        /// <summary>
        /// Only loads the XAML; data properties are inherited from TemperatureIndicatorData.
        /// </summary>
        public ThermistorIndicatorEData()
        {
            InitializeComponent();
        }
    }
}
