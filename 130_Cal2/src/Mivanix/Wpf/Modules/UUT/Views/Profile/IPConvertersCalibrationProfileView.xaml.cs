/*
 * A window with no logic of its own; its ExportUIVisualizer key spells out its full type name, and
 * building it loads the paired XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.IPConvertersCalibrationProfileView")]
    public partial class IPConvertersCalibrationProfileView : MetroWindow
    {
        public IPConvertersCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
