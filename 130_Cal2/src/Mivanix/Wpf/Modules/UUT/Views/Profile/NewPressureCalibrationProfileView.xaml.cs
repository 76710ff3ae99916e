using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.NewPressureCalibrationProfileView")]
    public partial class NewPressureCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Loads the XAML. Keep the export key equal to the full type name.
        /// </summary>
        public NewPressureCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
