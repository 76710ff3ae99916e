/*
 * Code-behind for the temperature indicators station window, registered under a UI visualizer key.
 * The NonShared creation policy gives each import its own instance. On load it hands the window to
 * a TemperatureDisplayTestProgramViewModel, subscribes to that view model's stop-calibration
 * action, and queues activation on the dispatcher. It also forwards wheel events to ancestors and
 * moves focus to toolbar items as they are clicked.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Windows;
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Windows.Services;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_TemperatureIndicatorsStationView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TemperatureIndicatorsStationTestProgramView : MetroWindow
    {
        #region 自訂事件
        public event EventHandler OnCameraMaskStart;
        #endregion

        public TemperatureIndicatorsStationTestProgramView()
        {
            InitializeComponent();
            this.Loaded += TemperatureIndicatorsTestProgramView_Loaded;
        }

        private void TemperatureIndicatorsTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            // Any other data context type leaves the window without a view model link, and
            // activation is not queued.
            var vm = this.DataContext as TemperatureDisplayTestProgramViewModel;

            if (vm == null)
            {
                return;
            }

            vm.MyWindow = this;
            vm.StopCalibrationAction += TestProgramViewModel_StopCalibrationAction;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
        }

        private void TestProgramViewModel_StopCalibrationAction()
        {

        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as FrameworkElement).RaiseEvent(eventArg);
        }

        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Because this runs on the preview event, logical focus within this window's focus
            // scope moves to the clicked element before the click itself is processed.
            System.Windows.Input.FocusManager.SetFocusedElement(this, (e.Source as FrameworkElement));
        }
    }
}
