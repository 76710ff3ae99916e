using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// HistoricalErrorAnalysisWindow.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("UUT_HISTORICAL_ERROR_ANALYSIS_VIEW")]
	public partial class HistoricalErrorAnalysisWindow : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HistoricalErrorAnalysisWindow"/> class.
		/// </summary>
		public HistoricalErrorAnalysisWindow()
		{
			// The window hosts the chart view and is found by the
			// "UUT_HISTORICAL_ERROR_ANALYSIS_VIEW" key.
			InitializeComponent();
		}
	}
}
