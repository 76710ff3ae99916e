/*
 * Test-program view exported under the ThermostaticBath key, with one handler that decides where
 * wheel input goes. If the source's type is exactly the chart plotter, the event is left for the
 * chart. Otherwise the original is marked handled and a copy with the same delta is raised from
 * the sender, so the page can scroll.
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
	[ExportUserControl("Cal2UI_TemperatureTestProgram_ThermostaticBath_TestProgramUserControl")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class UcThermostaticBathTestProgramView : UcTemperatureTestProgramBase
	{
		public UcThermostaticBathTestProgramView()
		{
			InitializeComponent();
		}
        /// <summary>
        /// A null source skips the type test and is forwarded; exact-type matching means plotter
        /// subclasses are forwarded too.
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
            // The new args object must be given the inherited MouseWheelEvent before it can be
            // raised.
            arg.RoutedEvent = MouseWheelEvent;
            // The sender becomes the reported origin of the copied event.
            arg.Source = sender;
            // Ends the original route, so a single notch is not seen twice by the same ancestors.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);            
        }
	}
}
