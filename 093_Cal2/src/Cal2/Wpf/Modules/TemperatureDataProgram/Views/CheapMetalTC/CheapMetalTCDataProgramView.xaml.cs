/*
 * Code-behind for a MetroWindow exported under a UI visualizer key. Its two handlers re-raise
 * mouse-wheel events from the sender and pass enabled-state changes to the sender's children.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.CheapMetalTC
{
    /// <summary>
    /// CheapMetalTCDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_CheapMetalTCDataProgramView")]
    public partial class CheapMetalTCDataProgramView : MetroWindow
    {
        public CheapMetalTCDataProgramView()
        {
            InitializeComponent();
        }

        void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            //我们在这里重新构建这个新的事件，因为在主窗体中我们不需要滚动条起作用
            //传递上去的实际上是一个新的事件。
            //必须这样做，不然即使我们阻止了滚动条的事件起作用了，鼠标滚动事件依然会连续传递给下一层
            var eClone = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender,
            };

            // Marking the original handled stops it where it is. A fresh MouseWheel event, with
            // the same device, timestamp and delta and with the sender as Source, is then raised
            // from the sender to carry on outward in its place.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eClone);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Values that are not bool are ignored. Otherwise the sender and the new flag go to
            // UIHelper.SetUIElementChildrenEnable.
            if (!(e.NewValue is bool))
                return;
            var flag = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, flag);
        }
    }
}
