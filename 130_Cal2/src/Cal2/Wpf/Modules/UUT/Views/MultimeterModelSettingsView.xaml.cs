using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// MultimeterModelSettingsView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("Cal2UI_UUT_MultimeterModelSettingsView")]
	public partial class MultimeterModelSettingsView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MultimeterModelSettingsView"/> class.
		/// </summary>
		public MultimeterModelSettingsView()
		{
			// Found by the "Cal2UI_UUT_MultimeterModelSettingsView" visualizer key; all behaviour
			// comes from XAML bindings.
			InitializeComponent();
		}
	}
}
