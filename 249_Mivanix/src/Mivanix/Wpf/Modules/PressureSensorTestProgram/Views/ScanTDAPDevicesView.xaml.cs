/*
 * Code-behind for a MetroWindow marked with ExportUIVisualizerAttribute; the constructor only
 * loads its XAML, so any behaviour comes from the markup and its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Util;

namespace Cal2.Wpf.Modules.PressureSensorTestProgram.Views
{
  [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_TestProgram_ScanPressureSensorView")]
  public partial class ScanTDAPDevicesView : MetroWindow
  {
    public ScanTDAPDevicesView()
    {
      InitializeComponent();
    }
  }
}
