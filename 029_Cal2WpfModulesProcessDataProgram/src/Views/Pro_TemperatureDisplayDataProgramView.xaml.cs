/*
 * Code-behind for a MetroWindow exported under a visualizer key. It builds the XAML content and
 * holds handlers the markup wires up: one re-raises wheel input from the element that received it,
 * and one copies a new enabled state onto that element's children.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Cal2.Util;

namespace Cal2.Wpf.Modules.ProcessDataProgram.Views
{
    /// <summary>
    /// 温度显示仪表数据程序窗口的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_ProcessDataProgram_TemperatureDisplay_DataProgramView")]
    public partial class Pro_TemperatureDisplayDataProgramView : Cal2.Metro.Controls.MetroWindow
    {
        public Pro_TemperatureDisplayDataProgramView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 支持scrollviewer嵌套的滚轮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Device, timestamp and delta are copied, so a delta of -120 reaches ancestors
            // unchanged in the newly raised event.
            MouseWheelEventArgs eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArgs.RoutedEvent = MouseWheelEvent;
            // Ancestor handlers will report the sender as the origin of the copy.
            eventArgs.Source = sender;
            // Marking the incoming event handled ends its route, leaving the copy as the only
            // carrier.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArgs);
        }

        /// <summary>
        /// 命中测试可见性变化时同步子元素的可用状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Null or non-bool values pass through without touching the children.
            if (e.NewValue is bool)
            {
                bool isEnabled = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
            }
        }
    }
}
