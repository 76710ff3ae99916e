/*
 * An exported view for thermal treatment furnace test programs, built from XAML. It is found
 * through the view key that ThermalTreatmentFurnaceTestProgramViewModel returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestProgramBase;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.Views
{
    /// <summary>
    /// UcThermalTreatmentFurnaceTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TempField_ThermalTreatmentFurnace_TestProgramUserControl"), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcThermalTreatmentFurnaceTestProgramView : UcTempFieldTestProgramBase
    {
       
        public UcThermalTreatmentFurnaceTestProgramView()
        {
            InitializeComponent();

        }
        /// <summary>
        /// This makes the same wheel hand-off as the environmental view. Marking e handled stops it
        /// at the inner control, and the copy raised from sender carries the same device, time and
        /// delta upward to ancestors.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;

            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

    }

}
