/*
 * Code-behind for the APC2 task kind selection view, registered as a UI visualizer under its full
 * type name. That key keeps it apart from the ATC2 class that has the same short name.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.UI;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.Views.APC2TaskImportAssistant
{
    /// <summary>
    /// TaskKindSelectView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.APC2TaskImportAssistant.TaskKindSelectView")]
    public partial class TaskKindSelectView
    {
        public TaskKindSelectView()
        {
            InitializeComponent();
        }


    }
}
