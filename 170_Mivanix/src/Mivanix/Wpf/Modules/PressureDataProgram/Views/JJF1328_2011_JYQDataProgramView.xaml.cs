/*
 * A window whose code-behind forwards mouse-wheel input as a new MouseWheel event raised on the
 * sending element. It also passes each bool change of an element's IsEnabled, with that element,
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
    /// JJF1328_2011_JYQDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1328_2011_JYQDataProgramView")]
    public partial class JJF1328_2011_JYQDataProgramView : MetroWindow
    {
        public JJF1328_2011_JYQDataProgramView()
        {
            InitializeComponent();
        }
        
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            // The sender must be a UIElement, because the as-cast gives null otherwise and
            // RaiseEvent then has no target.
            var parent = sender as UIElement;
            parent.RaiseEvent(e2 as RoutedEventArgs);
        }
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Non-bool values return early, so the cast below cannot fail.
            if (!(e.NewValue is bool)) return;
            var value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }
    }
}
