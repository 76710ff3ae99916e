/*
 * Code-behind for a user control that loads its XAML. Its wheel handler marks the incoming
 * mouse-wheel event handled and raises a copy with the same device, timestamp and delta from the
 * sender, so the event routes anew from there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Controls
{
    public partial class UcAdjustmentDataView
    {
        public UcAdjustmentDataView()
        {
            InitializeComponent();
        }

        #region Private Event Handlers

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };

            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }

        #endregion
    }
}
