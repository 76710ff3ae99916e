using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.CalibrationFurnace
{
    [ExportUserControl("Cal2UI_TemperatureTestProgram_JJF1184_2024CalibrationFurnace_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcJJF1184_2024CalibrationFurnaceTestProgramView : UcTemperatureTestProgramBase
    {
        /// <summary>
        /// Chart view for the JJF1184_2024 furnace program. A wheel over the plotter zooms the
        /// chart, and a wheel elsewhere scrolls the page.
        /// </summary>
        public UcJJF1184_2024CalibrationFurnaceTestProgramView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 事件路由转移，保证Plot控件的一些功能正常使用，例如曲线移动、放缩。。。
        /// </summary>
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // When the event came from the plotter itself, it is left alone so the plotter can
            // zoom or pan. The check is an exact type match, so a subclass of the plotter falls
            // through and scrolls instead.
            if (e.Source != null) {
                var type = e.Source.GetType();
                if(type == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter))
                    return;
            }

            // Re-raises the event as a bubbling MouseWheel on the ScrollViewer so that it scrolls.
            // The original preview event is marked handled, so the page does not scroll twice.
            var ne = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            ne.RoutedEvent = MouseWheelEvent;
            ne.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(ne);
        }

    }
}
