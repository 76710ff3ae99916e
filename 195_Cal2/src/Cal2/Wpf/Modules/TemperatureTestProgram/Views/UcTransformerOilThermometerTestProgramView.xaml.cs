/*
 * Detail view for transformer oil thermometers, created per request under NonShared. Its
 * MouseWheel handler forwards wheel input to enclosing containers by raising a copy on sender, and
 * skips input whose source is the chart plotter.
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
    /// UcTransformerOilThermometerTestProgramView.xaml 的交互逻辑
    /// 变压器油温度计 详细
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_TOT_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcTransformerOilThermometerTestProgramView : UcTemperatureTestProgramBase
    {
        public UcTransformerOilThermometerTestProgramView()
        {
            InitializeComponent();
        }

        #region 支持Scroll事件冒泡
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Matches only UcCal2Chart2DPlotter exactly; that source is left unhandled so the
            // plotter processes the wheel itself.
            if (e.Source != null && e.Source.GetType() == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter))
                return;

            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            // Handling the original ends its route, so the copy with the same Delta, raised next
            // on sender, is the only one that reaches ancestors.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        }
        #endregion
    }
    
}
