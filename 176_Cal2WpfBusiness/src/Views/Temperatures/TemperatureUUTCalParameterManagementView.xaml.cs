/*
 * Code-behind for a Metro-styled window exported to the UI visualizer under a temperature
 * management key; its constructor only loads the XAML-defined content.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views.Temperatures
{
    /// <summary>
    /// TemperatureUUTCalParameterManagementView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_UUTCalParameter_Management_View")]
    public partial class TemperatureUUTCalParameterManagementView : MetroWindow
    {
        /// <summary>
        ///  TemperatureUUTCalParameterManagementView
        /// </summary>
        public TemperatureUUTCalParameterManagementView()
        {
            InitializeComponent();
        }
    }
}
