/*
 * Code-behind that only loads its markup, which carries the layout and bindings, under an exported
 * key.
 */
using System.Windows;
using Cal2.SpreadSheet;
using Microsoft.Win32;
using System.Windows.Controls;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_SoftwareBusiness_DBManagerView")]
	public partial class DBManagerView
	{
		public DBManagerView()
		{
			this.InitializeComponent();
		}
	}
}
