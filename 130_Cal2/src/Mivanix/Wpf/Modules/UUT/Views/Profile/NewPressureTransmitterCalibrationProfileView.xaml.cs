/*
 * Profile window code-behind with nothing beyond loading its XAML, exported under a key matching
 * its full type name.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.NewPressureTransmitterCalibrationProfileView")]
    public partial class NewPressureTransmitterCalibrationProfileView : MetroWindow
    {

        public NewPressureTransmitterCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
