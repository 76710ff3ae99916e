/*
 * Code-behind for a user control whose only logic is loading its XAML-defined content through
 * InitializeComponent in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls
{
	/// <summary>
	/// 通信模块: [温度校准]  通讯参数
	/// </summary>
	public partial class UcCommunicationConfigFlayoutPanel : UserControl
	{
		public UcCommunicationConfigFlayoutPanel()
		{
			InitializeComponent();
		}
	}
}
