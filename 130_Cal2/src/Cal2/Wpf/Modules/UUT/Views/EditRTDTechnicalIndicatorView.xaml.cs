using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// EditRTDTechnicalIndicatorView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("Cal2UI_UUT_InputRTDTechnicalIndicatorView")]
	public partial class EditRTDTechnicalIndicatorView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EditRTDTechnicalIndicatorView"/> class.
		/// </summary>
		public EditRTDTechnicalIndicatorView()
		{
			// The visualizer key differs from the class name, so a lookup must use the attribute
			// string, not the type name.
			InitializeComponent();
		}
	}
}
