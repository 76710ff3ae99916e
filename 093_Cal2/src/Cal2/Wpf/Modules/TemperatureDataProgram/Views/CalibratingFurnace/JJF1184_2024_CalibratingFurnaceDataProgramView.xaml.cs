/*
 * Code-behind for a MetroWindow registered through ExportUIVisualizer under a string key, whose
 * constructor just loads its XAML. One handler re-raises a mouse wheel event as a new MouseWheel
 * event from the same element. The other hands that element's new enabled state to UIHelper.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.CalibratingFurnace
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Cal2.Metro.Controls;
    using Cal2.Util;
    using Cal2.Windows.UI;

    /// <summary>
    /// JJF1184_2024_CalibratingFurnaceDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1184_2024_CalibrationFurnaceDataProgramView")]
    public partial class JJF1184_2024_CalibratingFurnaceDataProgramView : MetroWindow
    {
        public JJF1184_2024_CalibratingFurnaceDataProgramView()
        {
            this.InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The new args copy device, timestamp and delta and set sender as Source, so the
            // MouseWheel route begins again at sender.
            var eventArg =
                new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                    {
                    RoutedEvent =
                       UIElement.MouseWheelEvent,
                    Source = sender
                };

            // Marking the incoming event handled first means handlers that skip handled events
            // react only to the re-raised copy.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        /// <summary>
        /// Is Enable Changed
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-bool NewValue would make the cast below throw, so such changes return
            // early.
            if (!(e.NewValue is bool))
            {
                return;
            }

            var isEnabled = (bool)e.NewValue;
            // Forwards the sender and the unboxed state to UIHelper.SetUIElementChildrenEnable.
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }
    }
}
