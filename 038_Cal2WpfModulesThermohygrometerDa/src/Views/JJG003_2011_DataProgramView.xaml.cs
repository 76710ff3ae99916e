/*
 * Code-behind for the MetroWindow exported under the key that JJG003_2011_DataProgramViewModel
 * returns as its View. A wheel handler passes mouse-wheel input from the sender on to its
 * ancestors, and a check-box handler re-fits two sets of four columns to their current cells.
 */
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.Views
{
    /// <summary>
    /// JJG003_2011_DataProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_ThermohygrometerDataProgram_JJG003_2011_DataProgramView")]
    public partial class JJG003_2011_DataProgramView : MetroWindow
    {
        public JJG003_2011_DataProgramView()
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

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // A fixed width of 20 first makes the later SizeToCells a real value change, so each
            // column is measured again against its current cells.
            HumREFColumn.Width = 20;
            HumDUTColumn.Width = 20;
            SetPointColumn.Width = 20;
            ErrorColumn.Width = 20;

            HumREFColumn.Width = DataGridLength.SizeToCells;
            HumDUTColumn.Width = DataGridLength.SizeToCells;
            SetPointColumn.Width = DataGridLength.SizeToCells;
            ErrorColumn.Width = DataGridLength.SizeToCells;

            // The same two-step re-fit is repeated for the second set of four columns.
            HumREFColumn2.Width = 20;
            HumDUTColumn2.Width = 20;
            SetPointColumn2.Width = 20;
            ErrorColumn2.Width = 20;

            HumREFColumn2.Width = DataGridLength.SizeToCells;
            HumDUTColumn2.Width = DataGridLength.SizeToCells;
            SetPointColumn2.Width = DataGridLength.SizeToCells;
            ErrorColumn2.Width = DataGridLength.SizeToCells;
        }
    }
}
