/*
 * Code-behind for a MetroWindow whose layout lives in its XAML, tagged with ExportUIVisualizer
 * under its full type name.
 */
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel.Composition;//引入MEF的使用
using Cal2.Windows.UI;
using Cal2.Metro.Controls;//导入 MetroWindow 类

namespace Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant
{
    /// <summary>
    /// TaskDeleteView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.TaskDeleteView")]
    public partial class TaskDeleteView : MetroWindow
    {
        public TaskDeleteView()
        {
            // Named XAML elements stay null until this call loads the markup.
            this.InitializeComponent();
        }
    }
}
