/*
 * Code-behind that only loads its markup, exported under the key
 * "MeasurementStandarManagementView" as written.
 */
using Cal2.Wpf.CommonResx;
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("MeasurementStandarManagementView")]
	public partial class MeasurementStandardManagementView
	{
		public MeasurementStandardManagementView()
		{
			this.InitializeComponent();
		}
	}
}
