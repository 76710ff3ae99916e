using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.NewPressureTransmitterCalibrationProfileView")]
    public partial class NewPressureTransmitterCalibrationProfileView : MetroWindow
    {

        /// <summary>
        /// Builds the window from XAML. Keep the export key matching the full type name.
        /// </summary>
        public NewPressureTransmitterCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
