using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.PressureSwitchCalibrationProfileView")]
    public partial class PressureSwitchCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Loads the XAML. Named elements are null until this call has run.
        /// </summary>
        public PressureSwitchCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
