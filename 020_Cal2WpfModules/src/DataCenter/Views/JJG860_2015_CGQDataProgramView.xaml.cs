/*
 * Code-behind for a pressure data program window, with warning 1591 (missing XML comments) off for
 * the file. The constructor loads the markup through InitializeComponent. Two handlers forward
 * mouse-wheel input as a new event raised on the sender and hand enabled-state changes to a
 * helper.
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
    /// JJG860_2015_CGQDataProgramView
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG860_2015_CGQDataProgramView")]
    public partial class JJG860_2015_CGQDataProgramView : MetroWindow {
        public JJG860_2015_CGQDataProgramView() {
            this.InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e) {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = sender
            };
            // Handling the original stops its route, and raising the copy on the sender restarts
            // bubbling from the sender so its ancestors see the wheel delta.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Non-Boolean new values leave the children untouched; a Boolean is passed with the
            // sender to the helper.
            if (!(e.NewValue is Boolean)) {
                return;
            }
            var value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }
    }
}
#pragma warning restore 1591
