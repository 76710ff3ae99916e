using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// MultimeterProfileNameView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("MultimeterProfileNameView")]
	public partial class MultimeterProfileNameView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MultimeterProfileNameView"/> class.
		/// </summary>
		public MultimeterProfileNameView()
		{
			// The window only builds its XAML; it is shown through the "MultimeterProfileNameView"
			// visualizer key.
			InitializeComponent();
		}

	}
}
