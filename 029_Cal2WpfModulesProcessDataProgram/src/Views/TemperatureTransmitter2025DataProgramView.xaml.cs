using System;
using System.Windows;
using System.Windows.Input;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Windows.UI;
using Cal2.Util;

namespace Cal2.Wpf.Modules.ProcessDataProgram.Views
{
    /// <summary>
    /// TemperatureTransmitter2025DataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TemperatureTransmitter2025_DataProgramView")]
    public partial class TemperatureTransmitter2025DataProgramView
    {
        public TemperatureTransmitter2025DataProgramView()
        {
            InitializeComponent();
        }

        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region Events

        /// <summary>
        /// Re-raises the wheel as a bubbling MouseWheel event from the sender. The incoming Preview
        /// event is marked handled, so the viewer does not scroll twice. Sender must be a
        /// UIElement, or the cast yields null and RaiseEvent throws.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Wired to IsHitTestVisibleChanged, so child enable state follows hit-test visibility.
            // A non-bool value leaves the children untouched.
            if (!(e.NewValue is Boolean))
            {
                return;
            }
            bool isEnable = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, isEnable);
        }

        #endregion Events
    }
}
