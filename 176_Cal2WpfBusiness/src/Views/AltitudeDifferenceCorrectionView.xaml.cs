/*
 * Code-behind that only loads its markup. The ExportUIVisualizer attribute tags the view with a
 * string key for lookup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.CommonResx;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView")]
	public partial class AltitudeDifferenceCorrectionView
	{
		public AltitudeDifferenceCorrectionView()
		{
			this.InitializeComponent();						
		}
	}
}
