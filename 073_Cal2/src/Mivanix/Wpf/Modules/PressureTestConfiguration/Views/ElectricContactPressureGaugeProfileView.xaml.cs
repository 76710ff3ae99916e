/*
 * Code-behind for a user control with one mouse-wheel handler, which re-raises incoming wheel
 * input as a fresh MouseWheel event on the element that received it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// ElectricContactPressureGaugeProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class ElectricContactPressureGaugeProfileView : UserControl
    {
        public ElectricContactPressureGaugeProfileView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the device, timestamp and delta into new arguments, so the re-raised event
            // starts unhandled whatever the original's state.
            MouseWheelEventArgs eArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            // RaiseEvent needs a routed event set; MouseWheelEvent makes the copy bubble from the
            // sender up through its ancestors.
            eArg.RoutedEvent = UIElement.MouseWheelEvent;
            // The sender must be a UIElement, or the cast below yields null and the call throws.
            eArg.Source = sender;
            (sender as UIElement).RaiseEvent(eArg);
        }
    }
}
