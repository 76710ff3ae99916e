/*
 * Code-behind for a MetroWindow tagged with ExportUIVisualizer, which carries its full type name
 * as a string; the constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.Windows.UI;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.CommonResx;

namespace Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant
{
    /// <summary>
    /// ScanDeviceView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.ScanDeviceView")]
    public partial class ScanDeviceView : Cal2.Metro.Controls.MetroWindow
    {
        public ScanDeviceView()
        {
            // Renaming the class leaves the attribute string unchanged.
            InitializeComponent();
        }
    }
}
