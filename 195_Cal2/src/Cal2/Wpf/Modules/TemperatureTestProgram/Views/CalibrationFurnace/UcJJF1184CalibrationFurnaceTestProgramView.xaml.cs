/*
 * Code-behind for the JJF1184 calibration furnace test program view, exported under its key as a
 * non-shared part. Its one handler passes mouse-wheel input on for scrolling, except when it comes
 * from the chart plotter.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.CalibrationFurnace
{
    [ExportUserControl("Cal2UI_TemperatureTestProgram_JJF1184CalibrationFurnace_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcJJF1184CalibrationFurnaceTestProgramView : UcTemperatureTestProgramBase
    {
        public UcJJF1184CalibrationFurnaceTestProgramView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 事件路由转移，保证Plot控件的一些功能正常使用，例如曲线移动、放缩。。。
        /// </summary>
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The type is compared exactly, so only the plotter itself is skipped and not its
            // subclasses.
            if (e.Source != null) {
                var type = e.Source.GetType();
                if(type == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter))
                    return;
            }

            // The event is copied with the same device, timestamp and delta, re-raised from sender
            // as MouseWheel, and the incoming event is marked handled.
            var ne = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            ne.RoutedEvent = MouseWheelEvent;
            ne.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(ne);
        }

    }
}
