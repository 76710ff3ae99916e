/*
 * Thermistor thermometer test program view exported under its contract name, with a fresh instance
 * per import.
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
    [ExportUserControl("Cal2UI_TemperatureTestProgram_ThermistorThermometer_CallaTix_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcThermistorThermometerCallaTixTestProgramView : UcTemperatureTestProgramBase
    {
        public UcThermistorThermometerCallaTixTestProgramView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Forwards a wheel event from the sender. A UcCal2Chart2DPlotter source keeps the event;
        /// for any other source it is marked handled and replaced by a new MouseWheel event with
        /// the same delta, raised on the sender.
        /// </summary>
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
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }
    }
}
