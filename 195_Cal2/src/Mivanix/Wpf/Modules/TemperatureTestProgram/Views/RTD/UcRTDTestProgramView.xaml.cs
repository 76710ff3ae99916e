/*
 * RTD test program view exported by contract name, with a new instance for each import. Its
 * MouseWheel handler passes wheel input upward from the sender. It swallows the original event and
 * raises a fresh bubbling one from the sender, except when the wheel came from a chart plotter,
 * which keeps it.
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
    /// <summary>
    /// Interaction logic for UcRTDTestProgramView.xaml
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_RTD_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcRTDTestProgramView : UcTemperatureTestProgramBase
    {
        public UcRTDTestProgramView()
        {
            this.InitializeComponent();
        }
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // This is an exact type match: a plotter keeps its own wheel input, but a subclass of
            // it would still be forwarded.
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
            {
                return;
            }
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            // The new event is raised on sender, so sender has to be a UIElement.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }
    }
}
