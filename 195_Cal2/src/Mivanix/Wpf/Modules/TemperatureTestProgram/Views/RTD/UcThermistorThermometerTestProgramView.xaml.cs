/*
 * Thermistor thermometer test program view, exported by contract name with a new instance per
 * import.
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
    /// Interaction logic for UcThermistorThermometerTestProgramView.xaml
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_ThermistorThermometer_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcThermistorThermometerTestProgramView : UcTemperatureTestProgramBase
    {
        public UcThermistorThermometerTestProgramView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Re-routes mouse wheel input through the sender, which must be a UIElement. For example,
        /// a wheel turn of Delta 120 over a child control ends with the original marked handled and
        /// a new event of Delta 120 bubbling up from the sender. Over a UcCal2Chart2DPlotter the
        /// event is left alone.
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
