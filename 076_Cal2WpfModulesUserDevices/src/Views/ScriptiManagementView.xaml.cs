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
        /// The ScrollViewers handle PreviewMouseWheel in the XAML; this marks the wheel event
        /// handled and re-raises its delta as a MouseWheel on the sender, so the ScrollViewer
        /// scrolls once and the controls inside it do not scroll as well.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }
    }
}
