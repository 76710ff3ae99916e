using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// EditUUTView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("EditUUTView")]
	public partial class EditUUTView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EditUUTView"/> class.
		/// </summary>
		public EditUUTView()
		{
			// The window holds no code-behind logic and is found by the "EditUUTView" key in its
			// ExportUIVisualizer attribute.
			InitializeComponent();
		}
	}
}
