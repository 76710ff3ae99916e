using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// ProgressView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("Cal2UI_ProgerssView")]
	public partial class ProgressView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProgressView"/> class.
		/// </summary>
		public ProgressView()
		{
			// The visualizer key is spelled "Cal2UI_ProgerssView"; callers must use that exact
			// string.
			InitializeComponent();
		}
	}
}
