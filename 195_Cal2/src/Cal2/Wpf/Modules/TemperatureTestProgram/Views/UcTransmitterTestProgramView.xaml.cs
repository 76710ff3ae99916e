/*
 * Transmitter test-program view on UcTemperatureTestProgramBase, exported by string key as a
 * NonShared part so each import gets its own control. Mouse-wheel events not originating from the
 * chart plotter are swallowed and re-raised from the sender.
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
    /// UcTransmitterTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_Transmitter_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcTransmitterTestProgramView : UcTemperatureTestProgramBase
    {
        public UcTransmitterTestProgramView()
        {
            this.InitializeComponent();
        }

        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Exact runtime-type match: a plotter keeps its wheel events, while a plotter subclass
            // or a null source is rerouted.
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
                return;

            // The fresh args restart bubbling at sender, unhandled, after the original is marked
            // handled. The cast throws unless sender is a UIElement.
            var mwe = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent, Source = sender, };
            e.Handled = true;
            ((UIElement) sender).RaiseEvent(mwe);
        }

    
    }
}
