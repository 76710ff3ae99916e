/*
 * A window for viewing history logs, whose code-behind adds one helper that scrolls its data grid.
 */
using Cal2.DomainModel.Calibration.TCalTaskLog;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Views
{
    /// <summary>
    /// 查看历史温度设备的升温进度曲线
    /// </summary>
    [ExportUIVisualizer("Cal2UITemperatureTaskHistoryLogsView")]
    public partial class TemperatureTaskHistoryLogsView : MetroWindow
    {
        public TemperatureTaskHistoryLogsView()
        {
            InitializeComponent();         
        }

        /// <summary>
        /// Scrolls the grid first to its last row and then to point.
        /// </summary>
        public void DataGridScrollIntoView(TemperatureTaskLogProcessInfo point)
        {
            this.myDataGrid.ScrollIntoView(this.myDataGrid.Items[this.myDataGrid.Items.Count - 1]);
            this.myDataGrid.ScrollIntoView(point);
        }
    }
}
