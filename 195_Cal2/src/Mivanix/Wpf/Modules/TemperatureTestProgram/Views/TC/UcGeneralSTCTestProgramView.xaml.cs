/*
 * Code-behind for a test-program view exported with a NonShared policy, so each request builds a
 * new control. It loads its XAML and redirects wheel input. Wheel input over the chart plotter is
 * left to the chart. Everywhere else, the original event is swallowed and a copy is bubbled up
 * from the sender.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.TC
{
    /// <summary>
    /// UcGeneralSTCTestProgramView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl")]
    public partial class UcGeneralSTCTestProgramView : UcTemperatureTestProgramBase
    {
        #region constructors

        public UcGeneralSTCTestProgramView()
        {
            InitializeComponent();
        }
    
        #endregion
        #region handler

        /// <summary>
        /// Example: the wheel turns over a text label inside sender. The Source is not the plotter,
        /// so a new event with the same delta is raised on sender and climbs to its parents.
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
            // Marking the original handled ends its route. The new args object is unaffected by
            // this flag.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(win);
        }

        #endregion


      
      
     
    }
}
