using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.IPConvertersCalibrationProfileView")]
    public partial class IPConvertersCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Builds the window from XAML. Keep the export key equal to the full type name.
        /// </summary>
        public IPConvertersCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
