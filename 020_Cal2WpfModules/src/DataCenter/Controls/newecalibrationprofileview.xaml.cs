/*
 * Code-behind for a window, exported under a string key, that loads its XAML and adds a wheel
 * handler which re-raises mouse wheel input from the sender.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DataCenter.Controls {
    /// <summary>
    /// ECalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_NewECalibrationProfileView")]
    public partial class NewECalibrationProfileView : MetroWindow {
        public NewECalibrationProfileView() {
            InitializeComponent();
        }

        /// <summary>
        /// A new MouseWheelEventArgs copies the device, timestamp and delta, takes sender as its
        /// Source and is raised on sender; the incoming e is not marked handled.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e) {
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            (sender as UIElement).RaiseEvent(e2);
        }
    }
}
