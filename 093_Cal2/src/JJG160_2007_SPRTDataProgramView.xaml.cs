/*
 * Defines a window exported under a key through ExportUIVisualizerAttribute; it loads its markup,
 * re-raises wheel events starting at their sender, and passes enabled changes to UIHelper.
 */
using Cal2.Metro.Controls; namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG160_2007 {
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJG160_2007_SPRTDataProgramView")]
    public partial class JJG160_2007_SPRTDataProgramView : Cal2.Metro.Controls.MetroWindow {

        public JJG160_2007_SPRTDataProgramView() {
            this.InitializeComponent();
        }

        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e) {
            System.Windows.Input.MouseWheelEventArgs eventArg
             = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            // A new args object is needed because the original is marked handled below; the copy
            // keeps Delta, so a wheel notch of 120 still arrives as 120.
            eventArg.RoutedEvent = System.Windows.UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            var parent = (sender as System.Windows.UIElement);
            parent.RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
            // A null or non-bool NewValue turns into a null bool? here and ends the handler early.
            var newValue = e.NewValue as bool?;
            if (!newValue.HasValue) return;
            var value = newValue.Value;
            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, value);
        }
    }
}
