using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// SelfserviceNumberingView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("SelfserviceNumberingView")]
	public partial class SelfserviceNumberingView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SelfserviceNumberingView"/> class.
		/// </summary>
		public SelfserviceNumberingView()
		{
			// The window only builds its XAML; it is shown through the "SelfserviceNumberingView"
			// visualizer key.
			InitializeComponent();
		}
	}
}
