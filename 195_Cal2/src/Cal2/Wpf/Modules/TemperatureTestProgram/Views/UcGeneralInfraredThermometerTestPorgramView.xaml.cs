/*
 * Detail view for general infrared thermometers that is created per request (NonShared). Its
 * MouseWheel handler lets wheel input escape to enclosing containers by re-raising it from sender,
 * while leaving wheel input from the chart plotter alone.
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
    /// UcGeneralInfraredThermometerTestPorgramView.xaml 的交互逻辑
    /// 通用红外温度计  详细
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_GeneralInfraredThermometer_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcGeneralInfraredThermometerTestPorgramView : UcTemperatureTestProgramBase
    {
        public UcGeneralInfraredThermometerTestPorgramView()
        {
            InitializeComponent();
        }

        #region 支持Scroll事件冒泡
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // GetType() equality matches only UcCal2Chart2DPlotter itself, not derived types; for
            // that source nothing is handled or re-raised.
            if (e.Source != null && e.Source.GetType() == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter))
                return;
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            // Setting Handled before raising means outer scroll containers see the wheel only
            // once, through the fresh copy that starts bubbling at sender.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        }
        #endregion
    }
    
    
}
