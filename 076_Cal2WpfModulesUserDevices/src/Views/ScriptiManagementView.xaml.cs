using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.UserDevices.Views
{
    /// <summary>
    /// ScriptiManagementView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_ScriptiManagementView")]
    public partial class ScriptiManagementView : MetroWindow
    {
        public ScriptiManagementView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The ScrollViewers handle PreviewMouseWheel in the XAML; this re-raises the wheel delta
        /// as a bubbling MouseWheel from the sender so the event reaches enclosing elements.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }
    }
}
