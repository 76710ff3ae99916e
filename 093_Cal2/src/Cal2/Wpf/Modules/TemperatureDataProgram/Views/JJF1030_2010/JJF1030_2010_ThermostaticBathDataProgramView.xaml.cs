/*
 * Code-behind whose markup is loaded in the constructor. Its two handlers forward wheel input as a
 * freshly raised, unhandled event and pass the new enabled flag with the sender to UIHelper.
 */
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2Chart;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1030_2010
{
    /// <summary>
    /// JJF1030_2010_ThermostaticBathDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1030_2010_ThermostaticBathDataProgramView")]
    public partial class JJF1030_2010_ThermostaticBathDataProgramView
    {
        public JJF1030_2010_ThermostaticBathDataProgramView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The copy carries the same device, timestamp and delta, so a wheel notch of 120 stays
            // 120, with the sender as its source.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender,
            };
            // Handling the original stops its own routing; only the copy raised next travels on.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }


        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only bool values reach the cast and the helper call, so null is ignored.
            if (!(e.NewValue is bool)) return;
            bool value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }

    }
}
