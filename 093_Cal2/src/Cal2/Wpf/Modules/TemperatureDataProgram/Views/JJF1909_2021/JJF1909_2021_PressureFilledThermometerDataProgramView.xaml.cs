/*
 * Code-behind for a window that re-raises wheel input from the element it is attached to and
 * passes enabled-state changes on to that element's children. The two handlers share no state and
 * can run in any order.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJF1909_2021
{
	/// <summary>
	/// JJF1909_2021_PressureFilledThermometerDataProgramView.xaml 的交互逻辑
	/// 温度数据程序视图
	/// </summary>
	[ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1909_2021_PressureFilledThermometerDataProgramView")]
	public partial class JJF1909_2021_PressureFilledThermometerDataProgramView : MetroWindow
	{
		public JJF1909_2021_PressureFilledThermometerDataProgramView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Consumes the original event and raises a copy with the same device, timestamp and delta
		/// from the sender, so the wheel input starts a new bubbling route at the sender and its
		/// ancestors see it.
		/// </summary>
		private void MouseWheel(object sender, MouseWheelEventArgs e)
		{
			//为MouseWheel事件的Route属性赋值
			MouseWheelEventArgs mouseEventArg =
				new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			mouseEventArg.RoutedEvent = MouseWheelEvent;
			mouseEventArg.Source = sender;
			// Marked before the copy is raised, so handlers further along the original route that
			// skip handled events ignore it; the copy starts unhandled.
			e.Handled = true;
			(sender as UIElement).RaiseEvent(mouseEventArg);
		}

		private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Guards the cast below: a non-bool new value is ignored.
			if (!(e.NewValue is bool)) return;

			bool enabled = (bool)e.NewValue;
			UIHelper.SetUIElementChildrenEnable(sender, enabled);
		}
	}
}
