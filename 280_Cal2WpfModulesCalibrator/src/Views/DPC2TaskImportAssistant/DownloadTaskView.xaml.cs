/*
 * Holds the code-behind of the DPC2 download-task window, a MetroWindow tagged with the
 * ExportUIVisualizer key DPC2DownloadTaskView. It only loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.DPC2TaskImportAssistant
{
    /// <summary>
    /// DownloadTaskView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("DPC2DownloadTaskView")]
    public partial class DownloadTaskView : Metro.Controls.MetroWindow
    {
        public DownloadTaskView()
        {
            InitializeComponent();
        }
    }
}
