/*
 * MetroWindow code-behind for a 2007 aneroid barometer data view. The wheel handler redirects
 * scrolling by marking the incoming event handled and then raising a new MouseWheel that starts at
 * the sender. The enabled handler ignores values that are not bool and passes bool values to a
 * helper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.PressureDataProgram.Views;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views
{
    /// <summary>
    /// JJG272_2007_AneroidBarometerDataProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG272_2007_AneroidBarometerDataProgramView")]
    public partial class JJG272_2007_AneroidBarometerDataProgramView : MetroWindow
    {
        public JJG272_2007_AneroidBarometerDataProgramView()
        {
            // Must run first, since it creates the named elements declared in XAML.
            InitializeComponent();
        }

        /// <summary>
        /// 解决TrendLine绑定数据大于1000的卡顿问题
        /// 原因是TrendLine的MouseWheel捕获了用户的滚动事件，导致用户无法滚动主界面，捕获ScrollViwer的PreviewMouseWheel事件，绕过TrendLine的MouseWheel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The event args are rebuilt rather than reused, because the original now belongs to a
            // route that has just been ended.
            MouseWheelEventArgs mouseWheelEventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mouseWheelEventArg.RoutedEvent = UIElement.MouseWheelEvent;
            mouseWheelEventArg.Source = sender;
            // The handled flag stops the inner chart-like children from consuming the wheel. The
            // copy then starts routing at the sender, and a null sender would fail at the cast.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(mouseWheelEventArg);
        }


        #region Event

        /// <summary>
        /// StackPanel.IsHitTestVisibleChanged当StackPanel前景色变灰时，内部所有控件设置为disabled，与UI风格一致
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Guards the unboxing on the next line. A null or non-bool NewValue simply returns.
            if (!(e.NewValue is bool))
                return;
            var value = (bool)e.NewValue;
            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, value);
        }

        #endregion
    }
}
