/*
 * A MetroWindow profile view that only loads its XAML; its ExportUIVisualizer key is the full type
 * name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.PressureCalibrationProfileView")]
    public partial class PressureCalibrationProfileView : MetroWindow
    {
        public PressureCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
