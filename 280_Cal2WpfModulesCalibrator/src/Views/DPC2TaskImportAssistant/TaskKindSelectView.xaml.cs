/*
 * Holds the code-behind of the DPC2 task-kind selection view, which is tagged with its full type
 * name as its ExportUIVisualizer key.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.DPC2TaskImportAssistant
{
    /// <summary>
    /// TaskKindSelectView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.DPC2TaskImportAssistant.TaskKindSelectView")]
    public partial class TaskKindSelectView 
    {
        public TaskKindSelectView()
        {
            // Loads the XAML content. The class adds no other state or logic.
            InitializeComponent();
        }
    }
}
