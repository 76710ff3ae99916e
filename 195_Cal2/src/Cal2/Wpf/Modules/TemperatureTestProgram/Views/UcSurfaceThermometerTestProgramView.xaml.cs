/*
 * Surface thermometer test-program view based on UcTemperatureTestProgramBase, exported under a
 * string key with NonShared creation so each import constructs its own instance. It reroutes wheel
 * input everywhere except over the chart plotter.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Cal2.DynamicDataDisplay.Cal2Chart2D;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;


namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views
{
    /// <summary>
    /// UcSurfaceThermometerTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_SurfaceThermometer_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcSurfaceThermometerTestProgramView : UcTemperatureTestProgramBase
    {

        public UcSurfaceThermometerTestProgramView()
        {
            this.InitializeComponent();
        }

        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Events whose source is exactly a UcCal2Chart2DPlotter pass through untouched. Every
            // other source, null included, is rerouted.
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
                return;

            // The new args carry Source equal to sender and start bubbling there unhandled, while
            // the original stops. Sender has to be a UIElement.
            var mwe = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent, Source = sender, };
            e.Handled = true;
            ((UIElement) sender).RaiseEvent(mwe);
        }

    }
}
