/*
 * Code-behind that only loads its markup under an exported key.
 */
using System.Windows;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_SoftwareBusiness_FollowFunctionView")]
	public partial class FollowFunctionView
	{
		public FollowFunctionView()
		{
			this.InitializeComponent();
		}
	}
}
