/*
 * A window whose code-behind re-raises mouse-wheel input as a new MouseWheel event started at the
 * sending element. It also opens or closes the drop-down of the element named com as the pointer
 * enters or leaves it.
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
    /// ISO17025_YLKDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramView")]
    public partial class ISO17025_YLKDataProgramView : MetroWindow
    {
        public ISO17025_YLKDataProgramView()
        {
            InitializeComponent();
        }
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The copy keeps the device, timestamp and delta. The original event is not marked
            // handled, so it keeps routing as well.
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            var parent = sender as UIElement;
            parent.RaiseEvent(e2);
        }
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
