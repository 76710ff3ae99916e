/*
 * Test-program view built on UcTemperatureTestProgramBase and exported under a string key as a
 * NonShared part, so each import gets a new control. Mouse-wheel input is rerouted unless it comes
 * from the chart plotter.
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
    /// UcBimetalThermometerTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_BimetalThermometer_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcBimetalThermometerTestProgramView : UcTemperatureTestProgramBase
    {
        public UcBimetalThermometerTestProgramView()
        {
            this.InitializeComponent();
        }

        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // This is an exact type check. The plotter keeps its own wheel events, but a subclass
            // of the plotter would still be rerouted.
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
                return;

            // The copy starts a fresh, unhandled bubble at sender, and marking the original
            // handled ends its route. Sender must be a UIElement, or the cast throws.
            var mwe = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent, Source = sender, };
            e.Handled = true;
            ((UIElement) sender).RaiseEvent(mwe);
        }
    }
}
