/*
 * MetroWindow code-behind with XAML-defined layout and a string key from its attribute. Wheel
 * input is re-raised from the receiving element as a fresh MouseWheel event with the same device,
 * timestamp and delta; a change of IsEnabled is passed to UIHelper when the new value is a bool.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG1162_2019
{
    /// <summary>
    /// JJG1162_2019_MedicalElectronicThermometerDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJG1162_2019_MedicalElectronicThermometerDataProgramView")]
    public partial class JJG1162_2019_MedicalElectronicThermometerDataProgramView : MetroWindow
    {
        public JJG1162_2019_MedicalElectronicThermometerDataProgramView()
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

            // Marking the original handled first keeps other handlers of it from acting; the copy
            // raised next is routed on its own.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Non-bool values return early, before the unboxing cast.
            if (!(e.NewValue is bool)) return;
            bool isEnabled = (bool)e.NewValue;

            // 当控件Enable，修改其类属性
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

    }
}
