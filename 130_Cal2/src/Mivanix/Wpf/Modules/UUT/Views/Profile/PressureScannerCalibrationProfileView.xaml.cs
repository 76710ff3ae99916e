using System.Windows;
using System.Windows.Controls;
using Mivanix.Metro.Controls;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// PressureScannerCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [Mivanix.Windows.UI.ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.PressureScannerCalibrationProfileView")]
    public partial class PressureScannerCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Exported under its full type name string; only InitializeComponent runs here.
        /// </summary>
        public PressureScannerCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
