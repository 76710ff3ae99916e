/*
 * Switch-action test-program view on UcTemperatureTestProgramBase, exported by string key as a
 * NonShared part so that imports never share one control. Wheel events not raised by the chart
 * plotter are swallowed and raised again from the sender.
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
    /// UcSwitchActionTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_Switch_Action_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcSwitchActionTestProgramView : UcTemperatureTestProgramBase
    {
        public UcSwitchActionTestProgramView()
        {
            this.InitializeComponent();
        }

        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only the exact plotter type is exempt, because GetType comparison ignores
            // subclasses.
            if (e.Source != null && e.Source.GetType() == typeof(UcCal2Chart2DPlotter))
                return;

            // The copy keeps device, timestamp and delta but restarts routing at sender with
            // Handled false. The original is marked handled, and a non-UIElement sender makes the
            // cast throw.
            var mwe = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent, Source = sender, };
            e.Handled = true;
            ((UIElement) sender).RaiseEvent(mwe);
        }

    }
}
