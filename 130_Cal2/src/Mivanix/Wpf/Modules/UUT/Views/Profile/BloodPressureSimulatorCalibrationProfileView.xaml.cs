/*
 * MetroWindow with no logic beyond InitializeComponent, tagged through ExportUIVisualizer with its
 * full class name as a literal key string, so renaming the class or namespace leaves the key
 * unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// BloodPressureSimulatorCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.BloodPressureSimulatorCalibrationProfileView")]
    public partial class BloodPressureSimulatorCalibrationProfileView : MetroWindow
    {
        public BloodPressureSimulatorCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
