/*
 * Code-behind for the ATC2 task kind selection view. It is registered as a UI visualizer under its
 * full type name, so its key differs from the APC2 view's.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Core.Services;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.ATC2TaskImportAssistant
{
    /// <summary>
    /// TaskKindSelectView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.ATC2TaskImportAssistant.TaskKindSelectView")]
    public partial class TaskKindSelectView
    {
        public TaskKindSelectView()
        {
            InitializeComponent();
        }


    }
}
