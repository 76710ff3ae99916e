/*
 * Window registered through ExportUIVisualizer under a string key. Besides building its XAML, its
 * code-behind only re-raises mouse-wheel input from the sender and passes enabled-state changes on
 * to child elements.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using System.Windows.Input;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.GBT30121_2013
{
    /// <summary>
    /// GBT30121_2013_RTDDataProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_GB30121_2013_RTDDataProgramView")]
    public partial class GBT30121_2013_RTDDataProgramView : MetroWindow
    {
        public GBT30121_2013_RTDDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marks the incoming wheel event handled and raises a fresh, unhandled copy as
        /// MouseWheelEvent on the sender, with the same device, timestamp and Delta, so bubbling
        /// starts again from the sender.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg =
                    new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = sender };
            e.Handled = true;
            ((UIElement)sender).RaiseEvent(eventArg);
        }

        /// <summary>
        /// Null or non-bool values are ignored; a bool is handed with the sender to
        /// UIHelper.SetUIElementChildrenEnable.
        /// </summary>
        void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
            {
                return;
            }
            var val=(bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, val);
        }
    }
}
