/*
 * Code-behind for a XAML-defined user control whose constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
	/// <summary>
	/// DUTBasicInfoView.xaml 的交互逻辑
	/// </summary>
	public partial class DUTBasicInfoView : UserControl
	{
		public DUTBasicInfoView()
		{
			this.InitializeComponent();
		}
	}
}
