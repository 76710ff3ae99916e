/*
 * Code-behind for a MetroWindow profile view, keyed by its full type name; the constructor's only
 * job is loading the XAML markup.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// NewIPConvertersCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.NewIPConvertersCalibrationProfileView")]
    public partial class NewIPConvertersCalibrationProfileView : MetroWindow
    {
        public NewIPConvertersCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
