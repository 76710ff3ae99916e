/*
 * Code-behind that only loads its markup, tagged with an exported string key.
 */
using System.Windows.Controls;
using System.Windows;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_SoftwareBusiness_NewDBSettingView")]
	public partial class NewDBSettingView
	{
		public NewDBSettingView()
		{
			this.InitializeComponent();
		}
	}
}
