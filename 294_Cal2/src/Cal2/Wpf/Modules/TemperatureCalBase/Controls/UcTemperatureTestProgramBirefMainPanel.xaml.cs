using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
    public partial class UcTemperatureTestProgramBirefMainPanel : UserControl
    {
        public UcTemperatureTestProgramBirefMainPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wheel event is raised again as a bubbling MouseWheel from the sender. This lets an
        /// outer scroller receive scrolling that the inner ScrollViewer would otherwise consume.
        /// The original event is marked handled, so the viewer does not scroll twice.
        /// </summary>
        void scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs e1 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e1.RoutedEvent = MouseWheelEvent;
            // Setting Source to the sender makes the re-raised event look as if it came from the
            // scroll viewer itself.
            e1.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e1);
        }
    }
}
