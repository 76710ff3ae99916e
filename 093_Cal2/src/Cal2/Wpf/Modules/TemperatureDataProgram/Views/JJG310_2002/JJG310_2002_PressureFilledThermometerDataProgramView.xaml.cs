/*
 * Code-behind for a window with two event handlers. One swaps an incoming wheel event for a
 * re-raised copy from the sending element; the other forwards enabled-state changes to UIHelper
 * for that element's children.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG310_2002
{
	/// <summary>
	/// JJG310_2002_PressureFilledThermometerDataProgramView.xaml 的交互逻辑
	/// 温度数据程序视图
	/// </summary>
	[ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG310_2002_PressureFilledThermometerDataProgramView")]
	public partial class JJG310_2002_PressureFilledThermometerDataProgramView : MetroWindow
	{
		public JJG310_2002_PressureFilledThermometerDataProgramView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds fresh MouseWheelEventArgs rather than reusing the incoming ones; the copy gets
		/// MouseWheelEvent and the sender as its source before being raised there.
		/// </summary>
		private void MouseWheel(object sender, MouseWheelEventArgs e)
		{
			//为MouseWheel事件的Route属性赋值
			MouseWheelEventArgs mouseEventArg =
				new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			mouseEventArg.RoutedEvent = MouseWheelEvent;
			mouseEventArg.Source = sender;
			// Stops the original here, leaving the re-raised copy to carry the input.
			e.Handled = true;
			(sender as UIElement).RaiseEvent(mouseEventArg);
		}

		private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// A changed IsEnabled value normally arrives as bool; the check returns early
			// otherwise.
			if (!(e.NewValue is bool)) return;

			bool enabled = (bool)e.NewValue;
			UIHelper.SetUIElementChildrenEnable(sender, enabled);
		}
	}
}
