/*
 * Defines a window exported by key through ExportUIVisualizerAttribute; apart from loading its
 * markup, it re-raises wheel events from their sender and hands enabled-state changes to UIHelper.
 */
using Cal2.Metro.Controls; namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG141_2013 {
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJG141_2013_NobleMetalTCDataProgramView")]
    public partial class JJG141_2013_NobleMetalTCDataProgramView : Cal2.Metro.Controls.MetroWindow {

        public JJG141_2013_NobleMetalTCDataProgramView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds a new wheel event from the original's device, timestamp and Delta, marks the
        /// original handled, and raises the copy on sender, which must be a UIElement.
        /// </summary>
        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e) {
            System.Windows.Input.MouseWheelEventArgs eventArg
             = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = System.Windows.UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            var parent = (sender as System.Windows.UIElement);
            parent.RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            var newValue = e.NewValue as bool?;
            if (!newValue.HasValue) return;
            var value = newValue.Value;
            // Only a real bool reaches this call; sender and that value go unchanged to
            // UIHelper.SetUIElementChildrenEnable.
            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, value);
        }
    }
}
