/*
 * Code-behind for the MetroWindow exported under the key that
 * JJF1076_2020_Transmitter_DataProgramViewModel returns as its View. A wheel handler passes
 * mouse-wheel input from the sender on to its ancestors, and a check-box handler re-fits six data
 * grid columns to their current cells.
 */
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.Views
{
    /// <summary>
    /// JJF1076_2020_Transmitter_DataProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_ThermohygrometerDataProgram_JJF1076_2020_Transmitter_DataProgramView")]
    public partial class JJF1076_2020_Transmitter_DataProgramView : MetroWindow
    {
        public JJF1076_2020_Transmitter_DataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marks the original event handled and raises a copy with the same device, timestamp and
        /// delta on the sender; the copy bubbles from the sender up through its ancestors, so
        /// elements inside the sender do not receive it.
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
            // A fixed width of 20 comes first so that setting SizeToCells afterwards is a real
            // value change and each column is measured again against its cells.
            TemREFColumn.Width = 20;
            TemDUTColumn.Width = 20;
            HumREFColumn.Width = 20;
            HumDUTColumn.Width = 20;
            SetPointColumn.Width = 20;
            CorrectionColumn.Width = 20;

            TemREFColumn.Width = DataGridLength.SizeToCells;
            TemDUTColumn.Width = DataGridLength.SizeToCells;
            HumREFColumn.Width = DataGridLength.SizeToCells;
            HumDUTColumn.Width = DataGridLength.SizeToCells;
            SetPointColumn.Width = DataGridLength.SizeToCells;
            CorrectionColumn.Width = DataGridLength.SizeToCells;
        }
    }
}
