using System.Windows;
using System.Windows.Input;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DataCenter.ISO17025Views
{
    /// <summary>
    /// 绝压数据程序View类
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramView")]
    public partial class ISO17025_YLJDataProgramView : MetroWindow
    {
        public ISO17025_YLJDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raises a fresh MouseWheel with the same device, timestamp and delta on the ScrollViewer
        /// itself, so it gets the wheel directly. The original event is marked handled, so it does not scroll twice.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        /// <summary>
        /// The drop-down follows the pointer: open while over the box, closed on leave.
        /// </summary>
        private void com_MouseEnter(object sender, MouseEventArgs e)
        {
            com.IsDropDownOpen = true;
        }

        private void com_MouseLeave(object sender, MouseEventArgs e)
        {
            com.IsDropDownOpen = false;
        }
    }
}
