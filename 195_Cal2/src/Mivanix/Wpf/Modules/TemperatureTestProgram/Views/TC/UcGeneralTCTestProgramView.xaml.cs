/*
 * Test-program view exported under the General_TC key whose only added logic is wheel routing.
 * Wheel input whose source has exactly the chart plotter's type stays with the chart. Any other
 * wheel input is swallowed and re-raised as a fresh MouseWheel event that starts at the sender and
 * travels its own route from there.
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
	[ExportUserControl("Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcGeneralTCTestProgramView : UcTemperatureTestProgramBase
	{
		public UcGeneralTCTestProgramView()
		{
			InitializeComponent();
		}
        /// <summary>
        /// The null check guards GetType, which would fail on a missing source; an exact-type match
        /// returns without marking the event handled.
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
            // Uses the inherited UIElement.MouseWheelEvent, because the new args object starts
            // without a routed event and RaiseEvent needs one.
            arg.RoutedEvent = MouseWheelEvent;
            // Makes listeners see the handling element as the origin of the copied event.
            arg.Source = sender;
            // Stops the original from bubbling further; only the copy raised next continues, with
            // the same device, timestamp and Delta.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);            
            
        }
	}
}
