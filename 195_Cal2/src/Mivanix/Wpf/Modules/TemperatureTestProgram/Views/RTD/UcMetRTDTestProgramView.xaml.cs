/*
 * Code-behind for a MEF-exported, non-shared test program view derived from
 * UcTemperatureTestProgramBase. It adds a wheel handler that lets the chart plotter keep its own
 * wheel input and passes all other wheel scrolling on from the sender.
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
    /// UcMetRTDTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_MetRTD_TestProgramUserControl"), PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public partial class UcMetRTDTestProgramView : UcTemperatureTestProgramBase
    {
        public UcMetRTDTestProgramView()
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
            // Wheel events whose Source is exactly UcCal2Chart2DPlotter (not a subclass) are left
            // unhandled for the chart. Otherwise the original is marked handled, and a copy with
            // the same device, timestamp and Delta is raised as MouseWheel on the sender, with the
            // sender as Source.
            if (e.Source!=null&&e.Source.GetType() == typeof(DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter)) return;
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            arg.RoutedEvent = UIElement.MouseWheelEvent;
            arg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }
    }
}
