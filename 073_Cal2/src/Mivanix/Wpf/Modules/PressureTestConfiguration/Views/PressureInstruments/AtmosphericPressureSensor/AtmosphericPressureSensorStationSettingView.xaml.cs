/*
 * Code-behind for a user control that only loads its XAML, with no event handlers or state of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views.PressureInstruments.AtmosphericPressureSensor
{
    /// <summary>
    /// AtmosphericPressureSensorStationSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class AtmosphericPressureSensorStationSettingView : UserControl
    {
        public AtmosphericPressureSensorStationSettingView()
        {
            // Loads the XAML markup; named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
