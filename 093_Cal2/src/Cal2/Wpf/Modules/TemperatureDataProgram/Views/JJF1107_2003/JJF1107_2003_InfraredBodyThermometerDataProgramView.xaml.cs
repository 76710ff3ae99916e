/*
 * Window code-behind: the MetroWindow content comes from XAML and the attribute gives it a string
 * key. MouseWheel builds a copy of the wheel event and raises it from the sender; IsEnabledChanged
 * passes a boolean enabled state on to UIHelper.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1107_2003
{
    /// <summary>
    /// JJF1107_2003_InfraredBodyThermometerDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJF1107_2003_InfraredBodyThermometerDataProgramView")]
    public partial class JJF1107_2003_InfraredBodyThermometerDataProgramView : MetroWindow
    {
        public JJF1107_2003_InfraredBodyThermometerDataProgramView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // 显示列表时滚动整个界面会更好些
            System.Windows.Input.MouseWheelEventArgs arg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };

            // Marking the incoming event handled keeps later handlers from acting on it; the copy
            // raised next routes separately.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Values that are not bool are skipped, since the cast would throw on them.
            if (!(e.NewValue is bool)) return;
            bool isEnabled = (bool)e.NewValue;

            // 当控件Enable，修改其类属性
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

    }
}
