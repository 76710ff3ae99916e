/*
 * Exports a test-program view under a string key and adds a wheel handler that keeps chart zooming
 * apart from page scrolling. A wheel event whose source is exactly a UcCal2Chart2DPlotter is left
 * untouched. Any other is marked handled and raised again as a new MouseWheel event that starts at
 * the sender, so the sender and its ancestors receive it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.DynamicDataDisplay;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.TC
{
	[ExportUserControl("Cal2UI_TemperatureTestProgram_General_STC_Uncertainty_TestProgramUserControl")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcGeneralSTCUncertaintyTestProgramView : UcTemperatureTestProgramBase
	{
		public UcGeneralSTCUncertaintyTestProgramView()
		{
			InitializeComponent();
		}
        /// <summary>
        /// The check compares exact types, so a subclass of the plotter does not match and its
        /// wheel input is forwarded like any other.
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
            // A freshly built args object carries no RoutedEvent, and RaiseEvent refuses args
            // without one.
            arg.RoutedEvent = MouseWheelEvent;
            // The copy reports the handling element as its source, not the inner element that
            // first got the wheel.
            arg.Source = sender;
            // Handling the original ends its route; the copy keeps the same Delta, for example 120
            // for one notch forward.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);            
        }
	
	}
}
