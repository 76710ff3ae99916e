/*
 * Uncertainty data view derived from TemperatureUncertaintyData; it adds only a constructor that
 * loads its XAML.
 */
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.Profiles.Temperature;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.UncertaintyData
{
    /// <summary>
    /// SenserUncertaintyTData.xaml 的交互逻辑
    /// </summary>
    public partial class SenserUncertaintyTData : TemperatureUncertaintyData
    {
        
        public SenserUncertaintyTData()
        {
            InitializeComponent();
        }
    }
}
