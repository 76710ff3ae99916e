/*
 * Code-behind for a Metro-styled window exported to the UI visualizer under a thermohygrometer
 * management key; the constructor does nothing beyond loading the XAML-defined content.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views.Thermohygrometer
{
    /// <summary>
    /// ThermohygrometerUUTCalParametertManagementView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Thermohygrometer_UUTCalParameter_Management_View")]
    public partial class ThermohygrometerUUTCalParametertManagementView : MetroWindow
    {
        /// <summary>
        ///  ThermohygrometerUUTCalParametertManagementView
        /// </summary>
        public ThermohygrometerUUTCalParametertManagementView()
        {
            InitializeComponent();
        }
    }
}
