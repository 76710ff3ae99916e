/*
 * MetroWindow tagged through ExportUIVisualizer with its full class name; besides building the
 * XAML layout, it holds a mouse-wheel handler that re-raises the wheel event from the element that
 * received it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    /// <summary>
    /// ElectricContactPressureGaugeCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.ElectricContactPressureGaugeCalibrationProfileView")]
    public partial class ElectricContactPressureGaugeCalibrationProfileView : MetroWindow
    {
        /// <summary>
        /// ctor
        /// </summary>
        public ElectricContactPressureGaugeCalibrationProfileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies device, timestamp and delta into fresh args with Source set to the sender and
        /// raises them there; sender must be a UIElement, or the as-cast yields null and RaiseEvent
        /// throws.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = sender,
            };
            (sender as UIElement).RaiseEvent(e2);
        }
    }
}
