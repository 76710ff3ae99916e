/*
 * Code-behind for the MetroWindow exported under the key that JJG499_2021_DataProgramViewModel
 * returns as its View. Mouse-wheel input is passed from the sender on to its ancestors, and a
 * change in an element's enabled state is handed to a helper together with that element.
 */
using Cal2.Metro.Controls;
using Cal2.Util;
using System.Windows;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.Views
{
    /// <summary>
    /// JJG499_2021_DataProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_ThermohygrometerDataProgram_JJG499_2021_DataProgramView")]
    public partial class JJG499_2021_DataProgramView : MetroWindow
    {
        public JJG499_2021_DataProgramView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Marks the original event handled and raises a copy with the same device, timestamp and
        /// delta on the sender; the copy bubbles from the sender upward, so elements inside the
        /// sender do not get it.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var newEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            newEvent.RoutedEvent = UIElement.MouseWheelEvent;
            newEvent.Source = sender;
            var parent = sender as UIElement;
            e.Handled = true;
            parent.RaiseEvent(newEvent);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The type check guards the unboxing cast, so a non-bool new value is ignored.
            if (e.NewValue is bool)
            {
                var Enable = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, Enable);
            }
        }
    }
}
