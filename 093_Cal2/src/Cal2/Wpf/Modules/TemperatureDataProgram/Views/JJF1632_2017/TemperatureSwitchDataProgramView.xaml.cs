/*
 * MetroWindow code-behind whose XAML holds the layout and whose attribute supplies a string key.
 * MouseWheel raises a copy of the wheel event from the sender; IsEnabledChanged forwards a boolean
 * enabled state to UIHelper.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1632_2017
{
    /// <summary>
    /// TemperatureSwitchDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJF1632_2017_TemperatureSwitchDataProgramView")]
    public partial class TemperatureSwitchDataProgramView : MetroWindow
    {
        public TemperatureSwitchDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The incoming event is not marked handled here, so it keeps its own route while the copy
        /// with the same delta is raised from sender.
        /// </summary>
        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // 显示列表时滚动整个界面会更好些
            System.Windows.Input.MouseWheelEventArgs arg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };

            (sender as UIElement).RaiseEvent(arg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Stops before the cast when NewValue is not a bool.
            if (!(e.NewValue is bool)) return;
            bool isEnabled = (bool)e.NewValue;

            // 当控件Enable，修改其类属性
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

    }
}
