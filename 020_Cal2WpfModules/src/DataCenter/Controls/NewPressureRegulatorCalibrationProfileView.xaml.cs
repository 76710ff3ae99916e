/*
 * WPF window for editing a pressure regulator's calibration profile, exported to the UI visualizer
 * under a string key.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    [ExportUIVisualizerAttribute("Cal2UI_SystemConfiguration_DataCenter_NewPressureRegulatorCalibrationProfileView")]
    public partial class NewPressureRegulatorCalibrationProfileView : MetroWindow
    {
        public NewPressureRegulatorCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
