/*
 * Code-behind for a window exported under its own string key through ExportUIVisualizer. Its two
 * handlers match those of the other data program window. One forwards mouse-wheel input as a new
 * event raised from the sender. The other passes IsEnabled changes to the sender's children.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.DigitalThermometer
{
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1171_2007_DigitalThermometerDataProgramView")]
    public partial class JJF1171_2007_DigitalThermometerDataProgramView : MetroWindow
  {
    public JJF1171_2007_DigitalThermometerDataProgramView()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Consumes the original wheel event. It then raises a new MouseWheelEvent with identical
    /// device, timestamp and delta, with the sender as source, so routing continues from that
    /// element.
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

    /// <summary>
    /// Only a bool new value is acted on. It is passed on as the enabled state for the sender's
    /// child elements.
    /// </summary>
    private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (e.NewValue is bool)
      {
        bool visible = (bool)e.NewValue;
        UIHelper.SetUIElementChildrenEnable(sender, visible);
      }
    }
  }
}
