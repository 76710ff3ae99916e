/*
 * Code-behind for a station test window. It hands loading and Enter-key handling to the
 * ucCalDataInput control, re-raises mouse wheel events, and moves focus for the toolbar.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Util;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Views
{
    /// <summary>
    /// GeneralTestProgramStationView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_PressureRegulatorWithFlowmeterTestProgramStationView")]
    public partial class GeneralTestProgramStationView : MetroWindow
    {
        public GeneralTestProgramStationView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GeneralTestProgramStationView_Loaded);
        }

        private void GeneralTestProgramStationView_Loaded(object sender, RoutedEventArgs e)
        {
            // Passes the window itself, once it is loaded, so the input control can work against
            // it.
            ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }

        //完成回车进入下一步操作
        private void wndTestProgramStation_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        // 阻止滚轮事件
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the device, timestamp and delta into a new event raised from sender, after
            // marking the original as handled.
            var cent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            cent.RoutedEvent = MouseWheelEvent;
            cent.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(cent);
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            // Forwards the start of the DUT panel's mask to the toolbar's
            // AutoRecognizeDutInfoGotFocus.
            toolbar.AutoRecognizeDutInfoGotFocus();
        }
        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs in the tunnelling phase, so the clicked element becomes the logical focus of
            // this window's scope before the click reaches it. A source that is not a
            // FrameworkElement passes null.
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }
    }
}
