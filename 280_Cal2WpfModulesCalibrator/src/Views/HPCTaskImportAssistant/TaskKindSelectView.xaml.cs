/*
 * MetroWindow code-behind exported through ExportUIVisualizer; its key includes the namespace,
 * which keeps it apart from the same-named window in the PCB namespace.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant
{
    /// <summary>
	/// TaskKindSelectView.xaml 的交互逻辑
	/// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.TaskKindSelectView")]
    public partial class TaskKindSelectView : MetroWindow
    {
        public TaskKindSelectView()
        {
            this.InitializeComponent();
        }
    }
}
