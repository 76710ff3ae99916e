/*
 * Code-behind for a MetroWindow exported with a UI visualizer key. Its mouse wheel handler raises
 * a copy of each wheel event from the sender, and its enabled-change handler forwards the new flag
 * to a helper.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Cal2.Util;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Process31XDataProgram.Views
{
    /// <summary>
    /// Interaction logic for LOOPSignalIsolatorConvertersView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_LOOPSignalIsolatorConverters_DataProgramView")]
    public partial class LOOPSignalIsolatorConvertersView : MetroWindow
    {
        public LOOPSignalIsolatorConvertersView()
        {
            InitializeComponent();
        }

        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 鼠标滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Device, timestamp and delta come from the original event, so a wheel step of 120
            // arrives as 120 in the copy.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            // Handling the original ends its route, and the copy then starts a new unhandled route
            // from the sender.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The is-check guards the cast below, so any non-boolean new value leaves the children
            // as they are.
            if (!(e.NewValue is bool))
                return;
            bool value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }
    }
}
