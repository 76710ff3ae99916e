/*
 * Holds the code-behind of the DPCEX download-task window, a MetroWindow tagged with the
 * ExportUIVisualizer key DPCEXDownloadTaskView. Construction only loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.DPCEXTaskImportAssistant
{
    /// <summary>
    /// DownloadTaskView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("DPCEXDownloadTaskView")]
    public partial class DownloadTaskView : Metro.Controls.MetroWindow
    {
        public DownloadTaskView()
        {
            InitializeComponent();
        }
    }
}
