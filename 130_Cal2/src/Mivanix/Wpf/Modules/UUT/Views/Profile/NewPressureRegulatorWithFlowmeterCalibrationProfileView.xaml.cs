/*
 * MetroWindow with no code-behind logic beyond InitializeComponent; ExportUIVisualizer tags it
 * with a literal key string matching the class's full name, which does not update itself if the
 * class or namespace is renamed.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// NewPressureRegulatorWithFlowmeterCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.NewPressureRegulatorWithFlowmeterCalibrationProfileView")]
    public partial class NewPressureRegulatorWithFlowmeterCalibrationProfileView : MetroWindow
    {
        public NewPressureRegulatorWithFlowmeterCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
