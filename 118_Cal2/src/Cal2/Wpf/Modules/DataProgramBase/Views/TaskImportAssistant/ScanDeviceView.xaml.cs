/*
 * Device scan window code-behind, exported under its full type name; the constructor just loads
 * the XAML-defined element tree.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.ScanDeviceView")]
    public partial class ScanDeviceView : MetroWindow
    {
        public ScanDeviceView()
        {
            this.InitializeComponent();
        }
    }
}
