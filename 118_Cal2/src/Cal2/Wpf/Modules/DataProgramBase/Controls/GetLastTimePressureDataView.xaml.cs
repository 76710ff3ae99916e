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
	/// GetLastTimePressureDataView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData")]
	public partial class GetLastTimePressureDataView : Cal2.Metro.Controls.MetroWindow
	{
		public GetLastTimePressureDataView()
		{
			this.InitializeComponent();
		}
	}
}
