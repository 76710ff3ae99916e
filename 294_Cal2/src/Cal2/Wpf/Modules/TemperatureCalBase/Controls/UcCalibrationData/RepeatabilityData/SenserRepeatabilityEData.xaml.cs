/*
 * Code-behind for a WPF user control whose layout is declared in XAML. Apart from loading that
 * layout, it relies entirely on the TemperatureRepeatabilityData base class.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Windows;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData.RepeatabilityData
{
    /// <summary>
    /// SenserRepeatabilityEData.xaml 的交互逻辑
    /// </summary>
    public partial class SenserRepeatabilityEData : TemperatureRepeatabilityData
    {
        public SenserRepeatabilityEData()
        {
            // Loads the XAML layout. Any setup added to this constructor has to come after this
            // call, because the named elements do not exist before it.
            InitializeComponent();
        }
    }
}
