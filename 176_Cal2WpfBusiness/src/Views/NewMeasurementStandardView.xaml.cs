/*
 * Code-behind that only loads its markup, exported under the key "MeasurementStandarEditView".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("MeasurementStandarEditView")]
	public partial class NewMeasurementStandardView
	{
		public NewMeasurementStandardView()
		{
			this.InitializeComponent();
		}
	}
}
