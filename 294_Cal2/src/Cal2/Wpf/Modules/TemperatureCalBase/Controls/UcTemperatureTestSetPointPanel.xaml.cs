/*
 * Code-behind for the set-point panel, which loads its markup and passes wheel scrolling on to
 * outer elements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
    public partial class UcTemperatureTestSetPointPanel : UserControl
    {
        public UcTemperatureTestSetPointPanel()
        {
            InitializeComponent();
        }

        void scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs e1 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e1.RoutedEvent = MouseWheelEvent;
            e1.Source = sender;
            // The original event is set handled first, so the inner viewer ignores it. The copy
            // then bubbles from the sender with the same delta.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e1);
        }


    }
}
