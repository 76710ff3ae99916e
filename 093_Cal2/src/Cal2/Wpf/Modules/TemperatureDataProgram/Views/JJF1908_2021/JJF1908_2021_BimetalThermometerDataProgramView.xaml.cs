/*
 * Bimetal thermometer data program window, exported under its own ExportUIVisualizer key. Its
 * code-behind handles only wheel forwarding and enabled-state propagation.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using System.Windows.Input;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1908_2021
{
    /// <summary>
    /// JJF1908_2021_BimetalThermometerDataProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1908_2021_BimetalThermometerDataProgramView")]
    public partial class JJF1908_2021_BimetalThermometerDataProgramView : MetroWindow
    {
        public JJF1908_2021_BimetalThermometerDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stops the original wheel event by setting Handled and raises a new MouseWheelEvent on
        /// the sender with the same device, timestamp and Delta, so ancestors still receive a
        /// scroll they can act on.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg =
                    new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = sender };
            e.Handled = true;
            ((UIElement)sender).RaiseEvent(eventArg);
        }

        /// <summary>
        /// Null or non-bool values return early; otherwise the new flag and the sender go to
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
