/*
 * Code-behind for a test-program view exported with a NonShared policy, so each request creates a
 * fresh instance. It loads its XAML and redirects wheel input. Events from the chart plotter are
 * left alone. Any other wheel event is stopped and re-raised on sender with the same device,
 * timestamp and delta.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views
{
    /// <summary>
    /// UcTransformerWindingThermometerTestProgramView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_TWT_TestProgramUserControl")]
    public partial class UcTransformerWindingThermometerTestProgramView : UcTemperatureTestProgramBase
    {
        #region constructors

        public UcTransformerWindingThermometerTestProgramView()
        {
            InitializeComponent(); 
          
        }       
      
        #endregion
        #region handler

        /// <summary>
        /// Expects sender to be a UIElement. The plotter check compares exact types only.
        /// </summary>
        public void MouseWheel(object sender, MouseWheelEventArgs e)
        {
          
            //如果是chart控件滚动则不处理
            if (e.Source != null && e.Source.GetType() == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter))
                return;

            //否则滚动图表区域
            var win = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            // Handling the original first does not affect the copy, which starts unhandled and
            // bubbles from sender outward.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(win);
        }

        #endregion


       
      
       
    }
}
