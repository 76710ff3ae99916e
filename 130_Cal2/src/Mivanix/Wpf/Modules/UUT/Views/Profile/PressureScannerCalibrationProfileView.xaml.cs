/*
 * MetroWindow whose constructor only runs InitializeComponent; ExportUIVisualizer tags it with a
 * hand-written key equal to its full class name, so renames must update the string as well.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// PressureScannerCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.PressureScannerCalibrationProfileView")]
    public partial class PressureScannerCalibrationProfileView : MetroWindow
    {
        public PressureScannerCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
