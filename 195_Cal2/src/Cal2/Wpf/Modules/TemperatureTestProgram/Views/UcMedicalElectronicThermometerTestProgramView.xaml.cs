/*
 * Detail view for medical electronic thermometers, with a new instance per request under
 * NonShared. Its MouseWheel handler re-raises wheel input from sender so it bubbles to outer
 * containers, except input coming from the chart plotter.
 */
using System.ComponentModel.Composition;
using System.Windows;  
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views
{
    /// <summary>
    /// UcMedicalElectronicThermometerTestProgramView.xaml 的交互逻辑
    /// 医学电子体温计详细
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_MedicalElectronicThermometer_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcMedicalElectronicThermometerTestProgramView : UcTemperatureTestProgramBase
    {
        public UcMedicalElectronicThermometerTestProgramView()
        {
            InitializeComponent();
        }

        #region 支持Scroll事件冒泡
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The exact-type test lets the plotter keep its own wheel input, since the method
            // returns before marking anything handled.
            if (e.Source != null && e.Source.GetType() == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter))
                return;
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            // The original is marked handled so it stops here; the copy keeps the device,
            // timestamp and Delta and bubbles outward from sender.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        }
        #endregion

    }
}
