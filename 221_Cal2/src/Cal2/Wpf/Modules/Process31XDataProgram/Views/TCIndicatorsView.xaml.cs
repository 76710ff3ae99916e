using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.Process31XDataProgram.Views
{
    /// <summary>
    /// TCIndicatorsView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_TCIndicators_DataProgramView")]
    public partial class TCIndicatorsView : Cal2.Metro.Controls.MetroWindow
    {
        public TCIndicatorsView()
        {
            this.InitializeComponent();
        }

        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Repeats the wheel turn as a MouseWheel event raised on the ScrollViewer, with the same
        /// device, timestamp and delta, so a turn over an inner control also reaches the viewer.
        /// The incoming event is marked handled, so the viewer does not scroll twice.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        /// <summary>
        /// Wired in XAML to IsHitTestVisibleChanged, so children follow the panel's hit-test
        /// visibility. Any non-bool value is ignored.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
                return;
            bool isEnabled = (bool)e.NewValue;

            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

    }
}
