/*
 * Code-behind that loads the download task layout and registers it as a UI visualizer under
 * "DownloadTaskView".
 */
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.APC2TaskImportAssistant
{
    /// <summary>
    /// DownloadTaskView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("DownloadTaskView")]
    public partial class DownloadTaskView
    {
        public DownloadTaskView()
        {
            InitializeComponent();
        }
    }
}
