/*
 * Glass-liquid thermometer test-program view on UcTemperatureTestProgramBase, exported by string
 * key as a NonShared part so every import creates its own instance. Wheel events are re-raised
 * from the handler's sender unless they come from a chart plotter.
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
    /// UcGlassLiquidThermometerTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_GlassLiquidThermometer_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcGlassLiquidThermometerTestProgramView : UcTemperatureTestProgramBase
    {
        public UcGlassLiquidThermometerTestProgramView()
        {
            this.InitializeComponent();
        }

        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only a source whose runtime type is exactly UcCal2Chart2DPlotter is skipped. A null
            // source falls through and is rerouted.
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
                return;

            // Device, timestamp and delta are copied into the new args. Because Source is set to
            // sender, handlers above see the sender rather than the inner element.
            var mwe = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent, Source = sender, };
            e.Handled = true;
            ((UIElement) sender).RaiseEvent(mwe);
        }
    }
}
