/*
 * Code-behind for a MetroWindow defined in XAML. One handler swaps a received wheel event for a
 * fresh MouseWheelEvent raised from the same element, and another sends boolean IsEnabled changes
 * to UIHelper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.ThermistorThermometer
{
    /// <summary>
    /// ThermistorThermometerDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ThermistorThermometerDataProgramView")]
    public partial class ThermistorThermometerDataProgramView : MetroWindow
    {
        public ThermistorThermometerDataProgramView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The original is marked handled, and the copy raised on sender carries the original
        /// MouseDevice, Timestamp and Delta, so the scroll continues upward from the sender as a
        /// new event.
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
        /// Does nothing unless NewValue is a bool. When it is, the sender and the value are passed
        /// to UIHelper.SetUIElementChildrenEnable.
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
