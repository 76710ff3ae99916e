/*
 * Code-behind that only loads its markup, tagged with a string key through ExportUIVisualizer.
 */
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_SoftwareBusiness_BackupFileProgressView")]
	public partial class BackupFileProgressView
	{
        public BackupFileProgressView()
		{
			this.InitializeComponent();
		}
	}
}
