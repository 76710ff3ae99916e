/*
 * Code-behind for the HPC task import assistant: one embeddable user control and two MetroWindow
 * dialogs that only load their XAML, the windows exported under keys matching their full type
 * names.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant
{
    /// <summary>
    /// HPCTaskImportView.xaml 的交互逻辑
    /// </summary>
    public partial class HPCTaskImportView : UserControl
    {
        public HPCTaskImportView()
        {
            // Builds the control tree from the XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }

    [ExportUIVisualizer("Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.HPCHomePageView")]
    public partial class HPCHomePageView : MetroWindow
    {
        public HPCHomePageView()
        {
            this.InitializeComponent();
        }
    }

    [ExportUIVisualizer("Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant.DeviceScanView")]
    public partial class DeviceScanView : MetroWindow
    {
        public DeviceScanView()
        {
            this.InitializeComponent();
        }
    }
}
