/*
 * An exported view for environmental equipment test programs whose layout comes from XAML. Its
 * code only passes mouse-wheel scrolling on to outer elements.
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
    /// UcEnvironmentalEquipmentTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TempField_EnvironmentalEquipment_TestProgramUserControl"), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcEnvironmentalEquipmentTestProgramView : UcTempFieldTestProgramBase
    {
       
        public UcEnvironmentalEquipmentTestProgramView()
        {
            InitializeComponent();

        }
        /// <summary>
        /// The original event is marked handled so inner handlers ignore it. A fresh, unhandled
        /// copy with the same delta is then raised from sender, so elements further up can still
        /// scroll.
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
