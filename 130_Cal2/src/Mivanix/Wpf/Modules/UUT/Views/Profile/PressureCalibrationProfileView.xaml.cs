using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.PressureCalibrationProfileView")]
    public partial class PressureCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Builds the window from XAML. The export key must change along with a rename.
        /// </summary>
        public PressureCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
