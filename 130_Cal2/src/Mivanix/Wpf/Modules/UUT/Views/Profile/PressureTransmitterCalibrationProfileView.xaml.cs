/*
 * Profile window code-behind, tagged with a key equal to its full type name; its constructor does
 * nothing but load the XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.PressureTransmitterCalibrationProfileView")]
    public partial class PressureTransmitterCalibrationProfileView : MetroWindow
    {

        public PressureTransmitterCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
