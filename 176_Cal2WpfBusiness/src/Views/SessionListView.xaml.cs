/*
 * Code-behind that loads its markup and numbers each data grid row as it loads.
 */
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_SoftwareBusiness_SessionListView")]
	public partial class SessionListView
	{
		public SessionListView()
		{
			this.InitializeComponent();
		}
		void grid_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			// GetIndex is zero-based, so row 0 shows header 1, row 1 shows 2.
			e.Row.Header = e.Row.GetIndex() + 1;
		}
	}
}
