using System;
using System.Windows;
using System.Windows.Input;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Windows.UI;
using Cal2.Util;

namespace Cal2.Wpf.Modules.ProcessDataProgram.Views
{
    /// <summary>
    /// Pro_TransmittersDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Pro_Transmitter_DataProgramView")]
    public partial class Pro_TransmittersDataProgramView
    {
        public Pro_TransmittersDataProgramView()
        {
            InitializeComponent();
        }

        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region Events

        /// <summary>
        /// Raises a new MouseWheel from the sender so it bubbles to enclosing elements. The
        /// original Preview event is marked handled. A non-UIElement sender makes the call throw.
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
            // Wired to IsHitTestVisibleChanged, so children follow hit-test visibility. A non-bool
            // value changes nothing.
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
