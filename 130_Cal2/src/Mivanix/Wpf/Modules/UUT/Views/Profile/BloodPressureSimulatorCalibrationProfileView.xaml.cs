using System.Windows;
using System.Windows.Controls;
using Mivanix.Metro.Controls;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// BloodPressureSimulatorCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [Mivanix.Windows.UI.ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.BloodPressureSimulatorCalibrationProfileView")]
    public partial class BloodPressureSimulatorCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Exported under its full type name string; only loads the XAML.
        /// </summary>
        public BloodPressureSimulatorCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
