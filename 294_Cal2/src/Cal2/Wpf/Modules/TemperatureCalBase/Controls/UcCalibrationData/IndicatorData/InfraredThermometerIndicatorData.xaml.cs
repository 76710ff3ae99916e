using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.IndicatorData
{
    /// <summary>
    ///     Panel for displaying infrared thermometer calibration information.
    /// </summary>
    public partial class InfraredThermometerIndicatorData : TemperatureIndicatorData
    {
        /// <summary>
        /// Only loads the XAML; all data handling is inherited from TemperatureIndicatorData.
        /// </summary>
        public InfraredThermometerIndicatorData()
        {
            InitializeComponent();
        }
    }
}
