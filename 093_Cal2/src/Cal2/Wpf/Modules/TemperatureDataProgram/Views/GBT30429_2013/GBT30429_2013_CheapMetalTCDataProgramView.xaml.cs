/*
 * Code-behind for a view whose markup is loaded by InitializeComponent. It supplies two handlers
 * that the markup attaches: one re-raises mouse-wheel input as a fresh event, and the other passes
 * enabled-state changes on to UIHelper.
 */
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2Chart;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.GBT30429_2013
{
    /// <summary>
    /// GBT30429_2013_CheapMetalTCDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_GBT30429_2013_CheapMetalTCDataProgramView")]
    public partial class GBT30429_2013_CheapMetalTCDataProgramView
    {
        public GBT30429_2013_CheapMetalTCDataProgramView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the device, timestamp and delta into a new MouseWheel event whose source is
            // the sender, so one notch with a delta of 120 still arrives as 120.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender,
            };
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }


        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Skips any value that is not a bool, because the unboxing cast below would throw on
            // it.
            if (!(e.NewValue is bool)) return;
            bool value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }

    }
}
