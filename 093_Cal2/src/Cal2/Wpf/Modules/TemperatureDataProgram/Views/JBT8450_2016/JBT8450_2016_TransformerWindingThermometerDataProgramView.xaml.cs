/*
 * Code-behind for a view whose markup InitializeComponent loads. It handles wheel input by raising
 * a new, unhandled copy from the sender, and relays enabled-state changes to UIHelper.
 */
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2Chart;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JBT8450_2016
{
    /// <summary>
    /// JBT8450_2016_TransformerWindingThermometerDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JBT8450_2016_TransformerWindingThermometerDataProgramView")]
    public partial class JBT8450_2016_TransformerWindingThermometerDataProgramView
    {
        public JBT8450_2016_TransformerWindingThermometerDataProgramView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Builds the copy from the original device, timestamp and delta, so a delta of -120
            // from a downward notch is carried over unchanged.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender,
            };
            // The original is marked handled, so only the copy raised next continues routing from
            // the sender.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }


        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Returns early when the new value is not a bool, because the unboxing cast below
            // would throw.
            if (!(e.NewValue is bool)) return;
            bool value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }

    }
}
