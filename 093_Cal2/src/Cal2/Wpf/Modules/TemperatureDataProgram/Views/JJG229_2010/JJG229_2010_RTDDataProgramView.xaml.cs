/*
 * Code-behind for a window whose handlers re-raise mouse-wheel input from a child element and pass
 * that element's enabled state down to its children; they keep no state of their own.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG229_2010
{
	/// <summary>
	/// JJG229_2010_RTDDataProgramView.xaml 的交互逻辑
	/// 温度数据程序视图
	/// </summary>
	[ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG229_2010_RTDDataProgramView")]
	public partial class JJG229_2010_RTDDataProgramView : MetroWindow
	{
		public JJG229_2010_RTDDataProgramView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Replaces the incoming event with a new one built from its device, timestamp and delta
		/// and raised from the sender, so the wheel input bubbles onward from that element.
		/// </summary>
		private void MouseWheel(object sender, MouseWheelEventArgs e)
		{
			//为MouseWheel事件的Route属性赋值
			MouseWheelEventArgs mouseEventArg =
				new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			mouseEventArg.RoutedEvent = MouseWheelEvent;
			mouseEventArg.Source = sender;
			// Handlers on the original route that ignore handled events will now skip it.
			e.Handled = true;
			(sender as UIElement).RaiseEvent(mouseEventArg);
		}

		private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// IsEnabled reports bool values; any other payload is ignored rather than cast.
			if (!(e.NewValue is bool)) return;

			bool enabled = (bool)e.NewValue;
			UIHelper.SetUIElementChildrenEnable(sender, enabled);
		}
	}
}
