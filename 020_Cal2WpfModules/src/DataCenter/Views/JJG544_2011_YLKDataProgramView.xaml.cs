/*
 * Code-behind for a pressure data program window, with warning 1591 (missing XML comments) off for
 * the file. The constructor loads the window's markup through InitializeComponent. Two handlers
 * re-raise mouse-wheel input from the sender and pass enabled-state changes on to a helper.
 */
#pragma warning disable 1591

namespace Cal2.Wpf.Modules.DataCenter.Views {
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;
    using Cal2.Util;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    
    
    /// <summary>
    /// JJG544_2011_YLKDataProgramView
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG544_2011_YLKDataProgramView")]
    public partial class JJG544_2011_YLKDataProgramView : MetroWindow {
        public JJG544_2011_YLKDataProgramView() {
            this.InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e) {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = sender
            };
            // The original event is marked handled and a fresh copy with the sender as Source is
            // raised, so the wheel event starts a new bubbling route from the sender upward.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // A new value that is not a Boolean is ignored; otherwise the sender and its new
            // enabled flag go to the helper.
            if (!(e.NewValue is Boolean)) {
                return;
            }
            var value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }
    }
}
#pragma warning restore 1591
