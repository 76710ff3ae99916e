/*
 * Constructor only loads the XAML layout; the control derives from TemperatureIndicatorData rather
 * than directly from UserControl.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.IndicatorData
{
    /// <summary>
    /// Interaction logic for SenserIndicatorTData.xaml
    /// </summary>
    public partial class SenserIndicatorTData : TemperatureIndicatorData
    {
        public SenserIndicatorTData()
        {
            InitializeComponent();
        }
    }
}
