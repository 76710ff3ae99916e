/*
 * Code-behind for a MetroWindow exported through ExportUIVisualizer with its full type name as the
 * key string; the window's content comes only from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel.Composition;//引入MEF的使用
using Cal2.Windows.UI;
using Cal2.Metro.Controls;//导入 MetroWindow 类

namespace Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant
{
    /// <summary>
    /// TaskKindSelectView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.TaskKindSelectView")]
    public partial class TaskKindSelectView : MetroWindow
    {
        public TaskKindSelectView()
        {
            // Loads the XAML, so anything touching named elements must come after this.
            this.InitializeComponent();
        }
    }
}
