/*
 * Code-behind for a MetroWindow built from its XAML. Wheel events are consumed and re-raised from
 * the sender as a new bubbling MouseWheelEvent, and boolean IsEnabled changes are passed with the
 * sender to UIHelper.
 */
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.Repeatability
{
    /// <summary>
    /// STDSTCRepeatabilityDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_STDSTCepeatabilityDataProgramView")]
    public partial class STDSTCRepeatabilityDataProgramView : MetroWindow
    {
        public STDSTCRepeatabilityDataProgramView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Copies the device, timestamp and delta into a new MouseWheelEvent and raises it on
        /// sender after marking the original handled. A Delta of -120 scrolls the sender's
        /// ancestors the same way it arrived.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            var element = sender as UIElement;
            element.RaiseEvent(eventArg);
        }

        /// <summary>
        /// A NewValue that is not a bool is skipped. Otherwise the sender and its new enabled value
        /// are forwarded to UIHelper.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                var isEnable = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, isEnable);
            }
        }
    }
}
