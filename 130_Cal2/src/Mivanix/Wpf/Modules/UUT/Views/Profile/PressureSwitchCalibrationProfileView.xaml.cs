/*
 * Profile view code-behind that only loads its XAML, with an ExportUIVisualizer key spelling out
 * its full type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.PressureSwitchCalibrationProfileView")]
    public partial class PressureSwitchCalibrationProfileView : MetroWindow
    {
        public PressureSwitchCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
