/*
 * Code-behind for a MetroWindow registered under a visualizer key. It loads the XAML-defined
 * content and provides handlers the markup hooks up: one re-raises wheel input from the receiving
 * element, and one spreads a changed enabled state to that element's children.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Cal2.Util;

namespace Cal2.Wpf.Modules.ProcessDataProgram.Views
{
    /// <summary>
    /// 温度开关数据程序窗口的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_ProcessDataProgram_TemperatureSwitch_DataProgramView")]
    public partial class Pro_TemperatureSwitchDataProgramView : Cal2.Metro.Controls.MetroWindow
    {
        public Pro_TemperatureSwitchDataProgramView()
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
            // Device, timestamp and delta carry over, so a wheel step of 120 keeps its size when
            // raised again.
            MouseWheelEventArgs eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArgs.RoutedEvent = MouseWheelEvent;
            // The sender becomes the reported source for handlers above it.
            eventArgs.Source = sender;
            // The original stops routing once handled, so the wheel input travels only in the
            // copy.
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
            // Only a bool new value reaches UIHelper; anything else, null included, changes
            // nothing.
            if (e.NewValue is bool)
            {
                bool isEnabled = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
            }
        }
    }
}
