/*
 * Holds the code-behind of the ATC task-kind selection view, which is tagged with its full type
 * name as its ExportUIVisualizer key. Construction only loads the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Calibrator.Views.ATCTaskImportAssistant
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.ATCTaskImportAssistant.TaskKindSelectView")]
    public partial class TaskKindSelectView
    {
        public TaskKindSelectView()
        {
            InitializeComponent();
        }
    }
}
