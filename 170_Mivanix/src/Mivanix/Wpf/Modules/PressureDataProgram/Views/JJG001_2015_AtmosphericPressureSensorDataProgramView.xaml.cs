/*
 * A window whose code-behind replaces handled mouse-wheel events with a copy raised on the sending
 * element. It also pushes each bool IsEnabled change of an element, together with that element, to
 * UIHelper.SetUIElementChildrenEnable.
 */
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views
{
    /// <summary>
    /// JJG001_2015_AtmosphericPressureSensorDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG001_2015_AtmosphericPressureSensorDataProgramView")]
    public partial class JJG001_2015_AtmosphericPressureSensorDataProgramView : MetroWindow
    {
        public JJG001_2015_AtmosphericPressureSensorDataProgramView()
        {
            InitializeComponent();
        }
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            var parent = sender as UIElement;
            // This stops the original event, so handlers further along its route that skip handled
            // events ignore it. The copy carries the same delta.
            e.Handled = true;
            parent.RaiseEvent(e2);
        }
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only bool values are passed on; anything else returns without calling the helper.
            if (!(e.NewValue is bool)) return;
            var value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }
    }
}
