using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.PressureRegulatorCalibrationProfileView")]
    public partial class PressureRegulatorCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Builds the window from XAML. Keep the export key in step with the type name.
        /// </summary>
        public PressureRegulatorCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
