/*
 * Code-behind for a MetroWindow laid out in XAML and given a string key by its attribute. The
 * wheel handler re-raises mouse-wheel input as a new MouseWheel event from the element that got
 * it; the enabled handler sends a boolean IsEnabled value to UIHelper.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG111_2003
{
    /// <summary>
    /// JJG111_2003_ClinicalThermometerDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJG111_2003_ClinicalThermometerDataProgramView")]
    public partial class JJG111_2003_ClinicalThermometerDataProgramView : MetroWindow
    {
        public JJG111_2003_ClinicalThermometerDataProgramView()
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

            // The original is marked handled first; the copy is its own event and routes
            // unhandled.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Returns on a null or non-bool value so the cast cannot throw.
            if (!(e.NewValue is bool)) return;
            bool isEnabled = (bool)e.NewValue;

            // 当控件Enable，修改其类属性
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

    }
}
