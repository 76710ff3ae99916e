/*
 * Code-behind for a window with two handlers: a mouse-wheel handler that ends the incoming event
 * and raises a copy from the sender, and an enabled-state handler that hands the new state and the
 * sender to UIHelper.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG874_2007
{
	/// <summary>
	/// JJG874_2007_TemperatureIndicationControllerDataProgramView.xaml 的交互逻辑
	/// 温度数据程序视图
	/// </summary>
	[ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG874_2007_TemperatureIndicationControllerDataProgramView")]
	public partial class JJG874_2007_TemperatureIndicationControllerDataProgramView : MetroWindow
	{
		public JJG874_2007_TemperatureIndicationControllerDataProgramView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The new args carry the original device, timestamp and delta, so the re-raised event
		/// reports the same wheel movement; for example, a delta of 120 stays 120.
		/// </summary>
		private void MouseWheel(object sender, MouseWheelEventArgs e)
		{
			//为MouseWheel事件的Route属性赋值
			MouseWheelEventArgs mouseEventArg =
				new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			mouseEventArg.RoutedEvent = MouseWheelEvent;
			mouseEventArg.Source = sender;
			// Marked handled before the copy is raised, so the original stops for handlers that
			// skip handled events.
			e.Handled = true;
			(sender as UIElement).RaiseEvent(mouseEventArg);
		}

		private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(e.NewValue is bool)) return;

			// Example: disabling the sender gives NewValue false, which is passed on as enabled =
			// false.
			bool enabled = (bool)e.NewValue;
			UIHelper.SetUIElementChildrenEnable(sender, enabled);
		}
	}
}
