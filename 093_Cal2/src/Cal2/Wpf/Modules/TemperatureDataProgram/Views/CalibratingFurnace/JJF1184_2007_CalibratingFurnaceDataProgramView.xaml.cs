/*
 * Code-behind for a MetroWindow that is exported under a string key through the ExportUIVisualizer
 * attribute. Its constructor only loads the XAML. Two private handlers hold the logic: one
 * re-raises a wheel event from the element that received it, and one passes that element's new
 * enabled state to a UIHelper call.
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
    /// JJF1184_2007_CalibratingFurnaceDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1184_2007_CalibrationFurnaceDataProgramView")]
    public partial class JJF1184_2007_CalibratingFurnaceDataProgramView : MetroWindow
    {
        public JJF1184_2007_CalibratingFurnaceDataProgramView()
        {
            this.InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The copy keeps the device, timestamp and delta but starts a fresh MouseWheel route
            // at sender, so elements above sender can receive it.
            var eventArg =
                new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                    {
                    RoutedEvent =
                       UIElement.MouseWheelEvent,
                    Source = sender
                };

            // The original is marked handled before the copy is raised, so handlers that skip
            // handled events ignore the first event and act only on the copy.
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
            // The unboxing cast below would throw for a null or non-bool NewValue, so such changes
            // are ignored.
            if (!(e.NewValue is bool))
            {
                return;
            }

            var isEnabled = (bool)e.NewValue;
            // The sender and its new state go to UIHelper.SetUIElementChildrenEnable unchanged.
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }
    }
}
