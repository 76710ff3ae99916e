/*
 * Code-behind for a MetroWindow registered under a fixed string key through ExportUIVisualizer;
 * its constructor only loads the window's markup-defined content.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant
{
    /// <summary>
    /// DeviceScanView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.DeviceScanView")]
    public partial class DeviceScanView : MetroWindow
    {
        public DeviceScanView()
        {
            this.InitializeComponent();
        }
    }
}
