/*
 * Code-behind for a test-program view with a NonShared export, so each request gets a new
 * instance. Beyond loading its XAML, it forwards wheel input. The chart plotter keeps its own
 * wheel events. Other wheel events are copied, raised from sender and the original is marked
 * handled.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TC;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.TC
{
    /// <summary>
    /// UcGeneralTCRepeatabilityTestProgramView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_General_TC_Repeatability_TestProgramUserControl")]
    public partial class UcGeneralTCRepeatabilityTestProgramView : UcTemperatureTestProgramBase
    {
        #region constructors

        public UcGeneralTCRepeatabilityTestProgramView()
        {
            InitializeComponent();
        }

        #endregion
        #region handler

        /// <summary>
        /// sender must be a UIElement. Only an exact UcCal2Chart2DPlotter source is skipped;
        /// derived types are forwarded.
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
            (sender as UIElement).RaiseEvent(win);
            // Here the flag is set after raising the copy, unlike the sibling views. The copy has
            // its own args object, so the order changes nothing for it.
            e.Handled = true;
        }

        #endregion

    }
}
