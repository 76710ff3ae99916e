/*
 * Code-behind for an exported, non-shared test program window that connects itself to its
 * TemperatureControllerTestProgramViewModel once loaded. On load it hands the view model this
 * view, subscribes to its stop-calibration action and queues the activation callback. When
 * calibration stops, the window is brought to the front on the UI thread.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.UserPlugs.UserPlugsBase;
using FocusManager = System.Windows.Input.FocusManager;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// TemperatureControllerTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_TemperatureControllerView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TemperatureControllerTestProgramView
    {
        public event EventHandler OnCameraMaskStart;

        public TemperatureControllerTestProgramView()
        {
            InitializeComponent();
            Loaded += TemperatureControllerTestProgramView_Loaded;
        }

        private void TemperatureControllerTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ViewModels.TemperatureControllerTestProgramViewModel;
            // Without that view model type as data context, nothing is wired and OnActivatedWindow
            // is never called.
            if(vm == null) return;
            vm.MyWindow = this;
            vm.StopCalibrationAction += TestProgramViewModel_StopCalibrationAction;
            // BeginInvoke queues the callback instead of running it inside the Loaded handler, so
            // it runs after the current dispatcher work finishes.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
        }

        private void TestProgramViewModel_StopCalibrationAction()
        {
            // Invoke runs the activation on the window's dispatcher thread and blocks the caller
            // until it finishes, whichever thread raised the action.
            Dispatcher.Invoke(new Action(() =>
            {
                //为了临时解决校验过程中消失至后台问题
                wndTestProgram.Activate();
                var prcessID = System.Diagnostics.Process.GetCurrentProcess().Id;
            }));
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)//增加鼠标滚轮事件
        {
            MouseWheelEventArgs newEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            newEvent.RoutedEvent = MouseWheelEvent;
            newEvent.Source = sender;
            (sender as UIElement).RaiseEvent(newEvent);
        }

        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the clicked element as focused within this view's focus scope before the click
            // is handled further.
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
        }
    }
}
