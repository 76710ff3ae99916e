/*
 * Code-behind for a Metro-styled window registered as a UI visualizer. Besides loading its XAML,
 * it has a mouse-wheel handler that raises a new wheel event from the sending element, so the
 * event routes from that element with the same device, timestamp and scroll delta.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// NewTemperatureCalStrategyView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_CalStrategy_Edit_View")]
    public partial class NewTemperatureCalStrategyView : MetroWindow
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public NewTemperatureCalStrategyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 滚轮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new argument object is built from the incoming event's device, timestamp and
            // delta, so the raised event carries the same scroll amount, for example a Delta of
            // 120.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }
    }
}
