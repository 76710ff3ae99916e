/*
 * Detail view for digital thermometers built on UcTemperatureTestProgramBase and created per
 * request (NonShared). Its MouseWheel handler passes wheel input outward to enclosing containers
 * unless the input came from the chart plotter.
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
    /// UcDigitalThermometerTestProgramView.xaml 的交互逻辑
    /// 数字温度计 详细
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_DigitalThermometer_TestProgramUserControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcDigitalThermometerTestProgramView : UcTemperatureTestProgramBase
    {
        public UcDigitalThermometerTestProgramView()
        {
            InitializeComponent();
        }
        
        #region 支持Scroll事件冒泡
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only an exact type match is skipped, so a plotter subclass is still forwarded;
            // returning without Handled leaves the wheel to the plotter.
            if (e.Source != null && e.Source.GetType() == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter))
                return;
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            // Handling the original stops its route here; the copy then bubbles from sender with
            // the same Delta, for example 120 for one notch.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        } 
        #endregion
    }
    
    
}
