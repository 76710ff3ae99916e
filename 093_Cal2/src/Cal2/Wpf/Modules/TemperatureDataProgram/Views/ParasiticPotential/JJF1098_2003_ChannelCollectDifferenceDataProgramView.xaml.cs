/*
 * Code-behind for a MetroWindow exported under a UI visualizer key. Its handlers re-raise
 * mouse-wheel events from the sender and pass enabled-state changes to the sender's children.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.ParasiticPotential
{
    /// <summary>
    /// JJF1098_2003_ChannelCollectDifferenceDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1098_2003_ChannelCollectDifferenceDataProgramView")]
    public partial class JJF1098_2003_ChannelCollectDifferenceDataProgramView : MetroWindow
    {
        public JJF1098_2003_ChannelCollectDifferenceDataProgramView()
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

            // Handling the original stops it at this level. The clone, with the sender as Source,
            // is raised from the sender, so the wheel event continues outward as a new event.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eClone);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Returns early on a value that is not bool.
            if (!(e.NewValue is bool))
                return;
            var flag = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, flag);
        }
    }
}
