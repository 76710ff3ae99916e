using System.Windows.Controls;
using System.Windows;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.IndicatorData
{
    /// <summary>
    ///     Panel for displaying platinum thermometer e(or instrument thermometer) calibration information.
    /// </summary>
    public partial class SPRTIndicatorEData : TemperatureIndicatorData
    {
        /// <summary>
        /// Only loads the XAML; all data handling is inherited from TemperatureIndicatorData.
        /// </summary>
        public SPRTIndicatorEData()
        {
            InitializeComponent();
        }

    }
}
