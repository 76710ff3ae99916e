/*
 * Code-behind for a MetroWindow exported under a UI visualizer key, so ShowView calls using that
 * key can display it. Beyond initialization it forwards mouse-wheel events from child elements and
 * opens the combo box named com while the pointer is over it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataCenter.ISO17025Views
{
    /// <summary>
    /// Interaction logic for ISO17025_YLKDataProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramView")]
    public partial class ISO17025_YLKDataProgramView : MetroWindow
    {
        public ISO17025_YLKDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marks the original wheel event handled and raises a fresh MouseWheelEvent with the same
        /// device, timestamp and delta from the sender, so it routes again from there; the new args
        /// start unhandled. The sender must be a UIElement.
        /// </summary>
        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            System.Windows.Input.MouseWheelEventArgs arg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            arg.RoutedEvent=UIElement.MouseWheelEvent;
            arg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }

        private void com_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The drop-down opens on hover and closes in com_MouseLeave, so it stays open only
            // while the pointer is over the box.
            com.IsDropDownOpen = true;
        }

        private void com_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            com.IsDropDownOpen = false;
        }
    }
}
