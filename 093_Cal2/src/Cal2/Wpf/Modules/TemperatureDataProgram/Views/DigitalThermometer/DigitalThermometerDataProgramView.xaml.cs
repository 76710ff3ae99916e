/*
 * Code-behind for a window exported under a string key through ExportUIVisualizer. It adds two
 * handlers for its XAML to wire up. One re-raises mouse-wheel input from the sender. The other
 * passes IsEnabled changes on to an element's children.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.DigitalThermometer
{
  [ExportUIVisualizer("Cal2UI_PressureDataProgram_DigitalThermometerDataProgramView")]
  public partial class DigitalThermometerDataProgramView : MetroWindow
  {
    public DigitalThermometerDataProgramView()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Marks the incoming event handled, then raises a copy with the same device, timestamp and
    /// delta from the sender so it routes on from there. The sender must be a UIElement.
    /// </summary>
    private void MouseWheel(object sender, MouseWheelEventArgs e)
    {
      var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
      {
        RoutedEvent = MouseWheelEvent,
        Source = sender,
      };

      e.Handled = true;
      (sender as UIElement).RaiseEvent(eventArg);
    }

    private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Values that are not bool are ignored. A bool is handed to the helper as the enabled state
      // for the sender's children.
      if (e.NewValue is bool)
      {
        bool visible = (bool)e.NewValue;
        UIHelper.SetUIElementChildrenEnable(sender, visible);
      }
    }
  }
}
