/*
 * Code-behind for a window whose handlers re-raise mouse-wheel input from a sending element and
 * push enabled-state changes to its children through UIHelper; the two handlers are independent.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG75_1995
{
	/// <summary>
	/// JJG75_1995_STDSTCDataProgramView.xaml 的交互逻辑
	/// 温度数据程序视图
	/// </summary>
	[ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG75_1995_STDSTCDataProgramView")]
	public partial class JJG75_1995_STDSTCDataProgramView : MetroWindow
	{
		public JJG75_1995_STDSTCDataProgramView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Copies device, timestamp and delta into a new MouseWheel event sourced at the sender,
		/// marks the incoming one handled, and raises the copy on the sender.
		/// </summary>
		private void MouseWheel(object sender, MouseWheelEventArgs e)
		{
			//为MouseWheel事件的Route属性赋值
			MouseWheelEventArgs mouseEventArg =
				new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			mouseEventArg.RoutedEvent = MouseWheelEvent;
			mouseEventArg.Source = sender;
			e.Handled = true;
			(sender as UIElement).RaiseEvent(mouseEventArg);
		}

		private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Only a bool value reaches the call below; other values make the handler return.
			if (!(e.NewValue is bool)) return;

			bool enabled = (bool)e.NewValue;
			UIHelper.SetUIElementChildrenEnable(sender, enabled);
		}
	}
}
