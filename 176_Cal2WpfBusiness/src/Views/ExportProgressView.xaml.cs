/*
 * Code-behind that only loads its markup, tagged with an exported string key.
 */
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_SoftwareBusiness_ExportProgressView")]
	public partial class ExportProgressView
	{
        public ExportProgressView()
		{
			this.InitializeComponent();		
		}
	}
}
