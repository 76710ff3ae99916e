/*
 * A MetroWindow whose constructor only loads its XAML; the ExportUIVisualizer key matches its full
 * type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.PressureRegulatorCalibrationProfileView")]
    public partial class PressureRegulatorCalibrationProfileView : MetroWindow
    {
        public PressureRegulatorCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
