using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.UserDevices.Views
{
    /// <summary>
    /// UserDeviceDesignerView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_UserDeviceDesignerView")]
    public partial class UserDeviceDesignerView : MetroWindow
    {
        public UserDeviceDesignerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marks the ScrollViewer's preview wheel event handled and raises its delta as a
        /// MouseWheel on the sender, so the ScrollViewer scrolls once and the controls inside it
        /// do not scroll as well.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
