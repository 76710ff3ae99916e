/*
 * Code-behind for a Metro-styled window that only loads its XAML and carries an ExportUIVisualizer
 * key string.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.ViewModels
{
    [ExportUIVisualizer("Cal2UI_UserTemplateCenter_CalibrationItemSettingsView")]
    public partial class CalibrationItemSettingsView : MetroWindow
    {
        public CalibrationItemSettingsView()
        {
            InitializeComponent();
        }
    }
}
