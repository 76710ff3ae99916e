/*
 * Code-behind for a MetroWindow whose layout comes from its XAML, tagged by the attribute with a
 * string key. One handler re-raises mouse-wheel input from the element that got it as a fresh
 * MouseWheel event; the other forwards a changed boolean IsEnabled to UIHelper.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1030_2023
{
    /// <summary>
    /// JJF1030_2023_ThermostaticBathDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_JJF1030_2023_ThermostaticBathDataProgramView")]
    public partial class JJF1030_2023_ThermostaticBathDataProgramView : MetroWindow
    {
        public JJF1030_2023_ThermostaticBathDataProgramView()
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

            // The original is marked handled before the copy is raised; the copy starts its own
            // route unhandled.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Guards the unboxing cast, which would throw on null or a non-bool value.
            if (!(e.NewValue is bool)) return;
            bool isEnabled = (bool)e.NewValue;

            // 当控件Enable，修改其类属性
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

    }
}
