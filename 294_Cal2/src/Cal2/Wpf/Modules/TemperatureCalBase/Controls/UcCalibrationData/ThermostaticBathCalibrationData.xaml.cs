/*
 * Code-behind for the thermostatic bath data view; it only loads its XAML layout and adds no logic
 * or properties.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// ThermostaticBathCalibrationData.xaml 的交互逻辑
    /// </summary>
    public partial class ThermostaticBathCalibrationData : UserControl
    {
        public ThermostaticBathCalibrationData()
        {
            InitializeComponent();
        }
    }
}
