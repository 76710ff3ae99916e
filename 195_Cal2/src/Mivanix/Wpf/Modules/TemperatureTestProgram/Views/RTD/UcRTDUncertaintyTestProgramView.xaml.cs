/*
 * View for RTD uncertainty test programs, exported under a contract name and created fresh for
 * each import. Its MouseWheel handler leaves a chart plotter's wheel input in place. For any other
 * source it marks the event handled and raises a copy from the sender with the same device,
 * timestamp and delta, so the copy bubbles to the sender's ancestors.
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
    /// Interaction logic for UcRTDUncertaintyTestProgramView.xaml
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_RTD_Uncertainty_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcRTDUncertaintyTestProgramView : UcTemperatureTestProgramBase
    {
        public UcRTDUncertaintyTestProgramView()
        {
            this.InitializeComponent();
        }
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A null Source also falls through to forwarding.
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
            {
                return;
            }
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }
    }
}
