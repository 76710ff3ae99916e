/*
 * SPRT test program view, exported under a contract name, with one instance per import. Wheel
 * events that do not come from a chart plotter are consumed and re-raised on the sender, so the
 * scroll reaches the sender and the elements above it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DynamicDataDisplay.Cal2Chart2D;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    [ExportUserControl("Cal2UI_TemperatureTestProgram_SPRT_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcSPRTTestProgramView : UcTemperatureTestProgramBase
    {
        public UcSPRTTestProgramView()
        {
            this.InitializeComponent();
        }

        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
            {
                return;
            }
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            // Marking the original handled stops it along its first route; only the copy raised on
            // sender goes on.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }
    }
}
