/*
 * Window whose code-behind swaps an incoming mouse-wheel event for a fresh copy. The original is
 * marked handled, and the copy is raised as a MouseWheel event on the sending element.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.LabDevices.Views
{
    /// <summary>
    /// TesSolutionUsingRefrenceGroupView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_TesSolutionLabDevice_Group_View")]
    public partial class TesSolutionUsingRefrenceGroupView : MetroWindow
    {
        public TesSolutionUsingRefrenceGroupView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the original handled stops ordinary handlers from acting on it. The new copy
            // carries the same device, timestamp and delta but starts unhandled.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            // Because the copy's source is the sender and it is raised there, it starts at that
            // element and routes outward from it.
            eventArg.Source = sender;
            (sender as UIElement)?.RaiseEvent(eventArg);
        }
    }
}
