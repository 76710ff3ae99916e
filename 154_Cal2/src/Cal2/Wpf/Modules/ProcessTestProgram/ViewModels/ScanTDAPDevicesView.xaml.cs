/*
 * Code-behind for a MetroWindow marked with ExportUIVisualizer under a string key; its constructor
 * only loads the XAML content.
 */
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    [ExportUIVisualizer("Cal2UI_Scan_TDAPDeviceView")]
    public partial class ScanTDAPDevicesView : MetroWindow
    {
        public ScanTDAPDevicesView()
        {
            InitializeComponent();
        }
    }
}
