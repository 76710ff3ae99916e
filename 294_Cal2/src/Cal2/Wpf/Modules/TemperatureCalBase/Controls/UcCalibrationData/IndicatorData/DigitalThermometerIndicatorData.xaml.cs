using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.IndicatorData
{
    /// <summary>
    ///     Panel for displaying digital thermometer calibration information.
    /// </summary>
    public partial class DigitalThermometerIndicatorData : TemperatureIndicatorData
    {
        /// <summary>
        /// Layout and bindings come entirely from the XAML; all behaviour is inherited from
        /// TemperatureIndicatorData.
        /// </summary>
        public DigitalThermometerIndicatorData()
        {
            InitializeComponent();
        }

    }

}
