/*
 * Code-behind for a user control whose layout comes entirely from its XAML; the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
	/// <summary>
	/// CalibrationBasicInfoView.xaml 的交互逻辑
	/// </summary>
	public partial class CalibrationBasicInfoView : UserControl
	{
		public CalibrationBasicInfoView()
		{
			this.InitializeComponent();
		}
	}
}
