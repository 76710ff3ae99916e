/*
 * Code-behind for a MetroWindow exported under a visualizer key. InitializeComponent builds the
 * XAML content, and XAML-wired handlers re-route wheel input, push enabled-state changes to child
 * elements, and open or close the com drop-down on mouse enter and leave.
 */
using System.Windows.Input;
using Cal2.Util;
using Cal2.Metro.Controls;
using System.Windows.Controls;
using System.Windows;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views.ISO17025Views
{
    /// <summary>
    /// ISO17025_DQYDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_DQYDataProgramView")]
    public partial class ISO17025_DQYDataProgramView : MetroWindow
    {
        public ISO17025_DQYDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This copies the device, timestamp and delta into a fresh wheel event sourced at sender.
        /// It marks the original handled, then raises the copy on sender so that it starts a new
        /// route from there.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollEventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };

            e.Handled = true;
            (sender as UIElement).RaiseEvent(scrollEventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A non-bool new value exits here, so the cast below cannot fail.
            if (!(e.NewValue is bool)) return;
            var IsEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        }


        private void com_MouseEnter(object sender, MouseEventArgs e)
        {
            com.IsDropDownOpen = true;
        }

        private void com_MouseLeave(object sender, MouseEventArgs e)
        {
            com.IsDropDownOpen = false;
        }
    }
}
