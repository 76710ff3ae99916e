/*
 * Code-behind for the ISO17025 test program window. On load it gives itself to the view model and
 * queues OnActivatedWindow, and it then gates keyboard and scroll input during data collection.
 * Key-up events drive data entry only when an ISO17025_GeneralTestProgramViewModel is collecting
 * data with its input panel open; otherwise they are swallowed. The data grid follows the first
 * panel's selected set point, wheel events are passed up to ancestors, and enabling or disabling a
 * container is pushed to its children through UIHelper.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Automation;
using System.ComponentModel.Composition;
namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.Views {
    /// <summary>
    /// ISO17025_GeneralTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2UI_PressureTestProgram_ISO17025_PressureTransmitterTestProgramView")]
    public partial class ISO17025_GeneralTestProgramView : MetroWindow {
        public ISO17025_GeneralTestProgramView() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as PressureTestProgramBaseViewModel;
            vm.MyWindow = this;
            // Runs after the Loaded handler has returned, so MyWindow is set before
            // OnActivatedWindow uses the window.
            Dispatcher.BeginInvoke(new System.Action(() => { vm.OnActivatedWindow(); }));
        }
        public override void SetWindowFocus()
        {
            wndTestProgram.Activate();
            txtFocus.Focus();
            //send use mouse left click AutomationId= txtFocus 
            int pid = Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(pid, "txtFocus");
        }
        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e) {
            // The cast here targets ISO17025_GeneralTestProgramViewModel; with any other
            // DataContext, vm is null and the else branch swallows every key-up.
            var vm = DataContext as ISO17025_GeneralTestProgramViewModel;
            if (vm != null &&
                vm.ProgramStatus == TestProgramStatus.CollectingData &&
                vm.IsOpenDataInputPanel) {
                if (e.Key == Key.Return) {
                    vm.GoNextDataInputDUT();
                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);
                    e.Handled = true;
                }
            }
            else {
                e.Handled = true;
            }
        }
        private void MouseWheel(object sender, MouseWheelEventArgs e) {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (!(DataContext is GeneralTestProgramViewModel)) return;
                var viewModel = DataContext as GeneralTestProgramViewModel;
                if (viewModel.UUTTestPanels == null || viewModel.UUTTestPanels.Count == 0) return;
                // Only the first panel's selection is used, and the grid that raised the event is
                // scrolled to it. Any exception, such as a sender that is not a DataGrid, is
                // caught and ignored, leaving the scroll position unchanged.
                SetPointDataBase selectedItem = viewModel.UUTTestPanels[0].SelectedPressureSetPointData;
                var panel = (DataGrid)sender;
                panel.ScrollIntoView(selectedItem);
            } catch {
            }
        }
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A non-bool new value is ignored. Otherwise the new enabled state is passed with the
            // sender to UIHelper.SetUIElementChildrenEnable.
            if (!(e.NewValue is bool)) return;
            var enableValue = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, enableValue);
        }
    }
}
