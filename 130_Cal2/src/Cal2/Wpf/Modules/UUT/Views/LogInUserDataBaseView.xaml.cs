using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// LogInUserDataBaseView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("Cal2UI_UUT_UserDBUUTInterfaceLoginView")]
	public partial class LogInUserDataBaseView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LogInUserDataBaseView"/> class.
		/// </summary>
		public LogInUserDataBaseView()
		{
			// The window has no code-behind logic; login behaviour is bound in XAML to whatever
			// DataContext it gets.
			InitializeComponent();
		}
	}
}
