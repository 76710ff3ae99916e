/*
 * Code-behind for a MetroWindow registered through ExportUIVisualizer under a key matching its
 * full name; the constructor only loads markup content.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant
{
    /// <summary>
	/// TaskDeleteView.xaml 的交互逻辑
	/// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.TaskDeleteView")]
    public partial class TaskDeleteView : MetroWindow
    {
        public TaskDeleteView()
        {
            this.InitializeComponent();
        }
    }
}
