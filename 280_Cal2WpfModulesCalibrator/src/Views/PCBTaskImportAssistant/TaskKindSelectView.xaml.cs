/*
 * MetroWindow code-behind exported through ExportUIVisualizer; its namespace-qualified key keeps
 * it apart from the same-named window in the HPC namespace.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.PCBTaskImportAssistant
{
    /// <summary>
    /// TaskKindSelectView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.PCBTaskImportAssistant.TaskKindSelectView")]
    public partial class TaskKindSelectView : MetroWindow
    {
        public TaskKindSelectView()
        {
            this.InitializeComponent();
        }
    }
}
