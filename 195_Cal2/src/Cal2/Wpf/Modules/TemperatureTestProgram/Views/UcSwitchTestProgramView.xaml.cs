/*
 * Switch test-program view deriving from UcTemperatureTestProgramBase, exported under its string
 * key with NonShared creation so each import gets a fresh instance. It reroutes mouse-wheel events
 * except those from the chart plotter.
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
    /// UcSwitchTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_Switch_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcSwitchTestProgramView : UcTemperatureTestProgramBase
    {
        public UcSwitchTestProgramView()
        {
            this.InitializeComponent();
        }

        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A plotter source returns early, so its wheel event keeps its own route and handled
            // state.
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
                return;

            // Handling the original and raising a copy on sender makes the wheel event bubble
            // again from sender, unhandled. Sender must be a UIElement.
            var mwe = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent, Source = sender, };
            e.Handled = true;
            ((UIElement) sender).RaiseEvent(mwe);
        }

    }
}
