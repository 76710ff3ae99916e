using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.PressureControllerCalibrationProfileView")]
    public partial class PressureControllerCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Loads the XAML layout. Named controls are usable only after this call.
        /// </summary>
        public PressureControllerCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
