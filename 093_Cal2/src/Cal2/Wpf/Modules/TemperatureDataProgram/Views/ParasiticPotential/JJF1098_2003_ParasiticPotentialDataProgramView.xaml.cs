/*
 * Code-behind for a MetroWindow exported under a UI visualizer key. One handler swaps a
 * mouse-wheel event for a fresh copy raised from the sender; the other hands enabled-state changes
 * to UIHelper for the sender's children.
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
    /// JJF1098_2003_ParasiticPotentialDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1098_2003_ParasiticPotentialDataProgramView")]
    public partial class JJF1098_2003_ParasiticPotentialDataProgramView : MetroWindow
    {
        public JJF1098_2003_ParasiticPotentialDataProgramView()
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

            // The handled flag stops the original event. The new one carries the same device,
            // timestamp and delta, with the sender as Source.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eClone);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Ignores values that are not bool.
            if (!(e.NewValue is bool))
                return;
            var flag = (bool )e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, flag);
        }
    }
}
