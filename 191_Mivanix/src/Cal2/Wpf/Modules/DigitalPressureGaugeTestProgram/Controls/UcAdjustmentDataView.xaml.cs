/*
 * Code-behind for a user control that loads its XAML and re-raises mouse-wheel input as a new
 * MouseWheel event starting from the element that received it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcAdjustmentDataView.xaml 的互動邏輯
    /// </summary>
    public partial class UcAdjustmentDataView : UserControl
    {
        public UcAdjustmentDataView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The device, timestamp and delta are copied into a new event, so the re-raised event
            // starts unhandled while the original is marked handled.
            MouseWheelEventArgs e2 = new MouseWheelEventArgs(e.MouseDevice,
                                                         e.Timestamp,
                                                         e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        }
    }
}
