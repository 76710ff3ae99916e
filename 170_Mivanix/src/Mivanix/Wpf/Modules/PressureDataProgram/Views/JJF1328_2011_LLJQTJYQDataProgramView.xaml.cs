/*
 * A window whose code-behind takes over mouse-wheel input by stopping the original event and
 * raising a copy on the sending element. It also forwards each bool IsEnabled change of an element
 * to UIHelper.SetUIElementChildrenEnable.
 */
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views
{
    /// <summary>
    /// JJF1328_2011_LLJQTJYQDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1328_2011_LLJQTJYQDataProgramView")]
    public partial class JJF1328_2011_LLJQTJYQDataProgramView : MetroWindow
    {
        public JJF1328_2011_LLJQTJYQDataProgramView()
        {
            InitializeComponent();
        }
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            var parent = sender as UIElement;
            // Marking the original handled stops later handlers on its route that skip handled
            // events from acting on it. Only the copy carries the scroll on.
            e.Handled = true;
            parent.RaiseEvent(e2);
        }
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool)) return;
            var value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }
    }
}
