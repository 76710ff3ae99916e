using Mivanix.Metro.Controls;
using Mivanix.Windows.UI;

namespace Mivanix.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// NewIPConvertersCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Mivanix.Wpf.Modules.UUT.Views.Profile.NewIPConvertersCalibrationProfileView")]
    public partial class NewIPConvertersCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// Builds the window from XAML. The export key must follow any rename of the class.
        /// </summary>
        public NewIPConvertersCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
