/*
 * Test-program view exported under the Indicator key, with wheel routing that keeps chart zoom and
 * page scrolling apart. Wheel events sourced exactly at a UcCal2Chart2DPlotter pass through
 * unchanged. Any other is consumed and replaced by a new MouseWheel event that starts at the
 * sender and carries the original device, timestamp and delta.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.DynamicDataDisplay;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.TC
{
	[ExportUserControl("Cal2UI_TemperatureTestProgram_Indicator_TestProgramUserControl")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcIndicationControllerTestProgramView : UcTemperatureTestProgramBase
	{
		public UcIndicationControllerTestProgramView()
		{
			InitializeComponent();
		}
        /// <summary>
        /// Comparing with == on types ignores inheritance, so only the plotter class itself counts
        /// as the chart.
        /// </summary>
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            //如果当前响应事件是绘图控件的放大缩小,则不执行
            if (e.Source != null && e.Source.GetType() == typeof(Cal2.DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter))
                return;
            //否则滚轮是为页面滚动操作
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice,
                                            e.Timestamp,
                                            e.Delta);
            // Sets the routed event the copy is raised as; without it RaiseEvent rejects the args.
            arg.RoutedEvent = MouseWheelEvent;
            // The copy names the sender as its source rather than the inner element first hit.
            arg.Source = sender;
            // Marks the incoming event handled so it goes no further; from here on only the copy
            // continues.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);            
        }
	}
}
