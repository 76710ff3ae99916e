/*
 * Pressure-filled thermometer test-program view on UcTemperatureTestProgramBase, exported by
 * string key as a NonShared MEF part so that every import yields a distinct control. It intercepts
 * mouse-wheel events and re-raises them from the sender, leaving chart-plotter events alone.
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
    /// UcPressureFilledThermometerTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_PressureFilledThermometer_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public partial class UcPressureFilledThermometerTestProgramView : UcTemperatureTestProgramBase
    {
        public UcPressureFilledThermometerTestProgramView()
        {
            this.InitializeComponent();
        }

        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The check uses GetType equality, not is, so only the exact plotter type is exempt
            // from rerouting.
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
                return;

            // The original args are handled and a copy with the same delta is raised on sender,
            // whose ancestors then see an unhandled wheel event.
            var mwe = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent, Source = sender, };
            e.Handled = true;
            ((UIElement) sender).RaiseEvent(mwe);
        }

    }
}
