/*
 * Uncertainty test-program view, exported under the General_TC_Uncertainty key, with a handler
 * that splits wheel input between chart and page. When the event source has exactly the
 * UcCal2Chart2DPlotter type, nothing happens. Otherwise the event is marked handled and a copy
 * with the same delta is raised again from the sender.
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
	[ExportUserControl("Cal2UI_TemperatureTestProgram_General_TC_Uncertainty_TestProgramUserControl")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcGeneralTCUncertaintyTestProgramView : UcTemperatureTestProgramBase
	{
		public UcGeneralTCUncertaintyTestProgramView()
		{
			InitializeComponent();
		}
        /// <summary>
        /// Only the exact plotter type is spared; a derived type or any other element as source
        /// leads to the wheel being forwarded.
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
            // RaiseEvent needs a routed event on the args, and a newly built MouseWheelEventArgs
            // has none.
            arg.RoutedEvent = MouseWheelEvent;
            // The sender becomes the reported origin, so handlers above it see this control.
            arg.Source = sender;
            // The original stops here; a wheel notch of Delta 120 arrives at the sender's
            // ancestors as one copied event with Delta 120.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);            
        }
	
	}
}
