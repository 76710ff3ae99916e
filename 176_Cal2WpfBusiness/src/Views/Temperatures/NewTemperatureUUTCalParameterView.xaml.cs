/*
 * Code-behind for a Metro-styled window exported to the UI visualizer under an edit-view key.
 * Besides loading its XAML, it marks incoming mouse-wheel events handled and raises a fresh
 * MouseWheel routed event from the sender.
 */
using System.Windows;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views.Temperatures
{
    /// <summary>
    /// NewTemperatureUUTCalParameterView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_UUTCalParameter_Edit_View")]
    public partial class NewTemperatureUUTCalParameterView : MetroWindow
    {
        /// <summary>
        ///  NewTemperatureUUTCalParameterView
        /// </summary>
        public NewTemperatureUUTCalParameterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies device, timestamp and delta into a new MouseWheelEvent sourced at the sender, so
        /// the wheel input travels on as a new routed event from that element.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }
        
    }
}
