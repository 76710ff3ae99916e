/*
 * Code-behind for a pressure data program window, with warning 1591 (missing XML comments) off for
 * the file. InitializeComponent in the constructor loads the markup. One handler re-raises
 * mouse-wheel input on the sender as a new event. Another gives enabled-state changes to a helper.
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
    /// JJG882_2004_YLBDataProgramView
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG882_2004_YLBDataProgramView")]
    public partial class JJG882_2004_YLBDataProgramView : MetroWindow {
        public JJG882_2004_YLBDataProgramView() {
            this.InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e) {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = sender
            };
            // The incoming event is marked handled, then a copy carrying the same device,
            // timestamp and delta bubbles anew from the sender.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Only a Boolean new value reaches the helper, together with the sender; any other
            // value returns early.
            if (!(e.NewValue is Boolean)) {
                return;
            }
            var value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }
    }
}
#pragma warning restore 1591
