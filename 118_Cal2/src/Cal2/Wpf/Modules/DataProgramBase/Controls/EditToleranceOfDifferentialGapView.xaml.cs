/*
 * Dialog window exported through ExportUIVisualizer under its string key, so a view model can open
 * it by that key. Its content is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
	/// <summary>
	/// EditToleranceOfDifferentialGapView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_EditToleranceOfDifferentialGapView")]
	public partial class EditToleranceOfDifferentialGapView : Cal2.Metro.Controls.MetroWindow
	{
		public EditToleranceOfDifferentialGapView()
		{
			this.InitializeComponent();
		}
	}
}
