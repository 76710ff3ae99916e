using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.Process31XDataProgram.Views
{
    /// <summary>
    /// TCTransmittersView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_TCTransmitters_DataProgramView")]
    public partial class TCTransmittersView : Cal2.Metro.Controls.MetroWindow
    {
        public TCTransmittersView()
        {
            this.InitializeComponent();
        }

        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Re-raises the wheel turn as MouseWheel on the ScrollViewer, keeping device, timestamp
        /// and delta, so scrolling works over inner combo boxes and panels. The preview event is
        /// marked handled, so the viewer does not scroll twice.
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
        /// Bound in XAML to IsHitTestVisibleChanged, so children follow the panel's hit-test state.
        /// Non-bool values are ignored.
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
