/*
 * Code-behind for the calibration furnace test program view, exported under its key as a
 * non-shared part. Its one handler forwards mouse-wheel input so scrolling still works, except
 * over the chart plotter.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.CalibrationFurnace
{
    [ExportUserControl("Cal2UI_TemperatureTestProgram_CalibrationFurnace_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcCalibrationFurnaceTestProgramView : UcTemperatureTestProgramBase
    {
        public UcCalibrationFurnaceTestProgramView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 事件路由转移，保证Plot控件的一些功能正常使用，例如曲线移动、放缩。。。
        /// </summary>
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Events whose source is exactly the chart plotter type are left untouched so the
            // chart keeps its own zoom and pan.
            if (e.Source != null) {
                var type = e.Source.GetType();
                if(type == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter))
                    return;
            }

            // A new MouseWheel event with the same device, timestamp and delta is raised from
            // sender. The incoming event is marked handled first.
            var ne = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            ne.RoutedEvent = MouseWheelEvent;
            ne.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(ne);
        }

    }
}
