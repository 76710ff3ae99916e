/*
 * Code-behind for a metro-styled window that is registered under an ExportUIVisualizer key so it
 * can be shown by that name; it only loads its XAML.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TestProgramBase.Views.Pressure
{
    /// <summary>
    /// Interaction logic for PressureMultiplexSwitchCalibrationSettingView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_PressureMultiplexSwitchCalibrationSettingView")]
    public partial class PressureMultiplexSwitchCalibrationSettingView : MetroWindow
    {
        public PressureMultiplexSwitchCalibrationSettingView()
        {
            InitializeComponent();
        }
    }
}
