/*
 * A MetroWindow profile view whose key repeats its type name; construction only loads the XAML
 * layout.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.NewPressureCalibrationProfileView")]
    public partial class NewPressureCalibrationProfileView : MetroWindow
    {
        public NewPressureCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
