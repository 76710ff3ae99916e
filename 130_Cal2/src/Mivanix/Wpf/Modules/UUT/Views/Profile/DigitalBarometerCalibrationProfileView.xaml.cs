using System.Windows;
using System.Windows.Controls;
using Mivanix.Metro.Controls;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// DigitalBarometerCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [Mivanix.Windows.UI.ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.DigitalBarometerCalibrationProfileView")]
    public partial class DigitalBarometerCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Exported under its full type name string; only loads the XAML.
        /// </summary>
        public DigitalBarometerCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
