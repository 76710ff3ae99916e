using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.PressureTransmitterCalibrationProfileView")]
    public partial class PressureTransmitterCalibrationProfileView : MetroWindow
    {

        /// <summary>
        /// Loads the XAML. Controls declared there can be used only afterwards.
        /// </summary>
        public PressureTransmitterCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
