using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// MultimeterPortsView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("MultimeterPortsView")]
	public partial class MultimeterPortsView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MultimeterPortsView"/> class.
		/// </summary>
		public MultimeterPortsView()
		{
			// The window only builds its XAML; it is shown through the "MultimeterPortsView"
			// visualizer key.
			InitializeComponent();
		}
	}
}
