/*
 * Code-behind for a Metro-styled window exported to the UI visualizer under a thermohygrometer
 * edit-view key. Besides loading its XAML, it marks incoming mouse-wheel events handled and raises
 * a new MouseWheel event from the sender.
 */
using System.Windows;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views.Thermohygrometer
{
    /// <summary>
    /// NewThermohygrometerUUTCalParameterView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Thermohygrometer_UUTCalParameter_Edit_View")]
    public partial class NewThermohygrometerUUTCalParameterView : MetroWindow
    {
        /// <summary>
        ///  NewThermohygrometerUUTCalParameterView
        /// </summary>
        public NewThermohygrometerUUTCalParameterView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            // Marking the original handled stops its own route, so only the copy raised next
            // continues.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }
        
    }
}
