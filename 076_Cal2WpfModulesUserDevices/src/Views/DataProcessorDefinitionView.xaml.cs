/*
 * Code-behind for a MetroWindow exported under the DataProcessorDefinitionView visualizer key; it
 * loads its XAML and re-raises wheel events.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.UserDevices.Views
{
    /// <summary>
    /// DataProcessorDefinitionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataProcessorDefinitionView")]
    public partial class DataProcessorDefinitionView : MetroWindow
    {
        public DataProcessorDefinitionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raises a copy of the wheel event, with the same device, timestamp and delta, as
        /// MouseWheel on the sender; the original event is not marked handled.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }
    }
}
