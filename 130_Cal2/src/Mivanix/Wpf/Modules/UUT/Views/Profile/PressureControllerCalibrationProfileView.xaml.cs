/*
 * Profile window code-behind: loads its XAML on construction and is tagged with a key equal to its
 * type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.PressureControllerCalibrationProfileView")]
    public partial class PressureControllerCalibrationProfileView : MetroWindow
    {
        public PressureControllerCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
