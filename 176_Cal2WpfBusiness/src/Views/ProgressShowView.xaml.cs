/*
 * Code-behind that only loads its markup under an exported string key.
 */
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_SoftwareBusiness_ProgressShowView")]
	public partial class ProgressShowView
	{
		public ProgressShowView()
		{
			this.InitializeComponent();		
		}
	}
}
