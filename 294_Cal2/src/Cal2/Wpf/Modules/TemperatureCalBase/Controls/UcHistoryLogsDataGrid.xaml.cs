/*
 * A WPF user control that lists temperature calibration task log entries in a data grid named
 * myDataGrid. The log list, the selected entry and a flag for showing the task status column are
 * dependency properties, so a parent view can bind them, and owners call DataGridScrollIntoView to
 * bring a given entry into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Cal2.DomainModel.Calibration.TCalTaskLog;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
	/// <summary>
	/// 温度校准任务历史日志
	/// </summary>
	public partial class UcHistoryLogsDataGrid : UserControl
	{
		public UcHistoryLogsDataGrid()
		{
			InitializeComponent();
		}
		#region 依赖属性
		/// <summary>
		/// 依赖属性（绑定源）
		/// </summary>  
		public static readonly DependencyProperty ItemsSourceProperty =
			DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<TemperatureTaskLogProcessInfo>), typeof(UcHistoryLogsDataGrid), new PropertyMetadata(null));
		/// <summary>
		/// 绑定日志列表
		/// </summary>
		public ObservableCollection<TemperatureTaskLogProcessInfo> ItemsSource
		{
			get { return (ObservableCollection<TemperatureTaskLogProcessInfo>)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}  //日志列表


		public static readonly DependencyProperty SelectedItemProperty =
		   DependencyProperty.Register("SelectedItem", typeof(TemperatureTaskLogProcessInfo), typeof(UcHistoryLogsDataGrid), new PropertyMetadata(null));
		/// <summary>
		/// 绑定选中日志
		/// </summary>
		public TemperatureTaskLogProcessInfo SelectedItem
		{
			get { return (TemperatureTaskLogProcessInfo)GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}  //选中日志

		/// <summary>
		/// Defaults to true, so the status column setting is on whenever no binding or local value
		/// supplies false.
		/// </summary>
		public static readonly DependencyProperty IsShowTaskStatusColumnProperty =
	   DependencyProperty.Register("IsShowTaskStatusColumn", typeof(bool), typeof(UcHistoryLogsDataGrid), new PropertyMetadata(true));
		/// <summary>
		/// 是否显示任务状态列
		/// </summary>
		public bool IsShowTaskStatusColumn
		{
			get { return (bool)GetValue(IsShowTaskStatusColumnProperty); }
			set { SetValue(IsShowTaskStatusColumnProperty, value); }
		}  //是否显示任务状态列
		#endregion
		/// <summary>
		/// List滚动方法
		/// </summary>
		/// <param name="point"></param>
		public void DataGridScrollIntoView(TemperatureTaskLogProcessInfo point)
		{
			// 先滚动到最后一行，再滚动到指定项
			if (myDataGrid.Items.Count > 0)
				myDataGrid.ScrollIntoView(myDataGrid.Items[myDataGrid.Items.Count - 1]);
			// Coming from the last row means the grid scrolls upward to reach an earlier entry,
			// which tends to place it at the top of the visible area instead of at the bottom
			// edge; with an empty grid the first jump is skipped.
			myDataGrid.ScrollIntoView(point);
		}
	}
}
