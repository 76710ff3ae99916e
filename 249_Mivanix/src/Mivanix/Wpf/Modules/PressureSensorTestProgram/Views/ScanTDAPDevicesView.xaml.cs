using System.Windows;
using System.Windows.Controls;
using Mivanix.Metro.Controls;
using Mivanix.Util;

namespace Mivanix.Wpf.Modules.PressureSensorTestProgram.Views
{
  [Mivanix.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_TestProgram_ScanPressureSensorView")]
  public partial class ScanTDAPDevicesView : MetroWindow
  {
    /// <summary>
    /// Exported under a string key so the scan window can be opened by name.
    /// </summary>
    public ScanTDAPDevicesView()
    {
      InitializeComponent();
    }
  }
}
