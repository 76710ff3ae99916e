/*
 * Code-behind for a user control defined entirely in its XAML; the constructor just loads that
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
	/// <summary>
	/// CalibrationProfileBaseEnvironmentInfo.xaml 的交互逻辑
	/// </summary>
	public partial class CalibrationProfileBaseEnvironmentInfo : UserControl
	{
		public CalibrationProfileBaseEnvironmentInfo()
		{
			this.InitializeComponent();
		}
	}
}
