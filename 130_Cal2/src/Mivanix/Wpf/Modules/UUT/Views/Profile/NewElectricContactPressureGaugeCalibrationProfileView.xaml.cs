/*
 * A profile window that loads its XAML and passes mouse-wheel input on by raising a fresh wheel
 * event from the element that received it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// NewElectricContactPressureGaugeCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.NewElectricContactPressureGaugeCalibrationProfileView")]
    public partial class NewElectricContactPressureGaugeCalibrationProfileView : MetroWindow
    {
        public NewElectricContactPressureGaugeCalibrationProfileView()
        {
            InitializeComponent();
        }


        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The new args copy the device, timestamp and delta, so the scroll amount stays the
            // same, and they carry MouseWheelEvent with sender as Source.
            var eventArg1 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = sender
            };
            // sender must be a UIElement, because the as-cast yields null for anything else.
            var banner1 = sender as UIElement;
            // MouseWheelEvent bubbles, so the ancestors of sender receive this new event.
            banner1.RaiseEvent(eventArg1);
        }
    }
}
