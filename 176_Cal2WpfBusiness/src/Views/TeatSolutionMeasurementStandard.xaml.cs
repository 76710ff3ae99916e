/*
 * Code-behind that only loads its markup, exported under the key
 * "TeatSolutionMeasurementStandard".
 */
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("TeatSolutionMeasurementStandard")]
	public partial class TestSolutionMeasurementStandard
	{
		public TestSolutionMeasurementStandard()
		{
			this.InitializeComponent();
		}
	}
}
