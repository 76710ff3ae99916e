/*
 * Code-behind for a calibration profile window based on MetroWindow. It carries an
 * ExportUIVisualizer key equal to its full type name, and its constructor only loads the XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// FLOWVolumeTotalizersCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.FLOWVolumeTotalizersCalibrationProfileView")]
    public partial class FLOWVolumeTotalizersCalibrationProfileView : MetroWindow
    {
        public FLOWVolumeTotalizersCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
