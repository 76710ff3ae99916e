/*
 * MetroWindow code-behind, marked with a string key by its attribute, whose layout lives in XAML.
 * It reroutes mouse-wheel input by raising a new MouseWheel event from the element that received
 * the original, and relays boolean IsEnabled changes to UIHelper.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1183_2007
{
    /// <summary>
    /// JJF1183_2007_TemperatureTransmitterDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJG1183_2007_TemperatureTransmitterDataProgramView")]
    public partial class JJF1183_2007_TemperatureTransmitterDataProgramView : MetroWindow
    {
        public JJF1183_2007_TemperatureTransmitterDataProgramView()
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

            // Handled goes true first, so no other handler of the original event acts on it; the
            // copy keeps the same delta.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-bool NewValue returns early, before the unboxing cast.
            if (!(e.NewValue is bool)) return;
            bool isEnabled = (bool)e.NewValue;

            // 当控件Enable，修改其类属性
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

    }
}
