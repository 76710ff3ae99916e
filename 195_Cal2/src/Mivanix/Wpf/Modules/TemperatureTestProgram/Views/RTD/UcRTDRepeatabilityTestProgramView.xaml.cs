/*
 * Code-behind for a MEF-exported, non-shared test program view derived from
 * UcTemperatureTestProgramBase. Its wheel handler leaves wheel input to the chart plotter and
 * otherwise re-raises the scroll from the sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Cal2.DomainModel.TestProgram;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    /// <summary>
    /// UcRTDRepeatabilityTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_RTD_Repeatability_TestProgramUserControl"), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcRTDRepeatabilityTestProgramView : UcTemperatureTestProgramBase
    {
        public UcRTDRepeatabilityTestProgramView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 滚轮滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Only a Source of exactly UcCal2Chart2DPlotter is skipped, leaving the event
            // unhandled for the chart. Any other wheel event is marked handled and replaced by a
            // copy with the same device, timestamp and Delta, raised as MouseWheel on the sender
            // with the sender as Source.
            if (e.Source != null && e.Source.GetType() == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter)) return;
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            arg.RoutedEvent = UIElement.MouseWheelEvent;
            arg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }
    }
}
