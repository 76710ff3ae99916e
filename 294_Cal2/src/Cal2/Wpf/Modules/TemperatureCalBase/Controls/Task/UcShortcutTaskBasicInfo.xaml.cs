/*
 * Code-behind for the shortcut task basic info user control; its constructor only loads the XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
	/// <summary>
	/// UcShortcutTaskBasicInfo.xaml 的交互逻辑
	/// </summary>
	public partial class UcShortcutTaskBasicInfo : UserControl
	{
		public UcShortcutTaskBasicInfo()
		{
			// Builds the visual tree and named elements declared in the XAML.
			this.InitializeComponent();
		}
	}
}
