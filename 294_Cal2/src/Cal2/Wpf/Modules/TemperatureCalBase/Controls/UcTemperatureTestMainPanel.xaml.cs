/*
 * Code-behind for a panel that loads its markup and forwards mouse-wheel input to the elements
 * above it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
    public partial class UcTemperatureTestMainPanel : UserControl
    {
        public UcTemperatureTestMainPanel()
        {
            InitializeComponent();
        }

        void scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs e1 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e1.RoutedEvent = MouseWheelEvent;
            e1.Source = sender;
            // Marking the preview handled stops the original wheel routing. The new event keeps
            // the same delta and timestamp and starts a fresh bubble from the sender.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e1);
        }


    }
}
