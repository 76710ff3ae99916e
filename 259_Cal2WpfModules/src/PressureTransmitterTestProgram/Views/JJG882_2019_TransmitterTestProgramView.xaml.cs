/*
 * Code-behind for the JJG882-2019 transmitter test program window. Once loaded, it sets itself as
 * the view model's MyWindow and queues OnActivatedWindow; afterwards SetWindowFocus can be called
 * to activate the window and put focus on txtFocus. During data collection with the input panel
 * open, Return moves between devices under test and confirms input at the end, while every key-up
 * outside that state is swallowed. Selection changes scroll the grid to the first panel's set
 * point, wheel events bubble past inner controls, and enabled-state changes are pushed to a
 * container's children.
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
    /// JJG882_2019_TransmitterTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2UI_PressureTestProgram_PressureTransmitterTestProgram2019View")]
    public partial class JJG882_2019_TransmitterTestProgramView : MetroWindow {
        public JJG882_2019_TransmitterTestProgramView() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as PressureTestProgramBaseViewModel;
            vm.MyWindow = this;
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
            var vm = DataContext as GeneralTestProgramViewModel;
            if (vm != null &&
                vm.ProgramStatus == TestProgramStatus.CollectingData &&
                vm.IsOpenDataInputPanel) {
                // Only Return is acted on and marked handled here; other keys are left unhandled
                // and continue to the focused element.
                if (e.Key == Key.Return) {
                    vm.GoNextDataInputDUT();
                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);
                    e.Handled = true;
                }
            }
            else {
                // Covers both a DataContext that is not a GeneralTestProgramViewModel and any
                // state other than collecting data with the input panel open.
                e.Handled = true;
            }
        }
        private void MouseWheel(object sender, MouseWheelEventArgs e) {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            // Marking the original handled stops the inner control from using the wheel; the
            // re-raised copy starts at the sender and bubbles upward.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (!(DataContext is GeneralTestProgramViewModel)) return;
                var viewModel = DataContext as GeneralTestProgramViewModel;
                // Returns early when there are no panels, so index 0 is read only when at least
                // one panel exists.
                if (viewModel.UUTTestPanels == null || viewModel.UUTTestPanels.Count == 0) return;
                SetPointDataBase selectedItem = viewModel.UUTTestPanels[0].SelectedPressureSetPointData;
                var panel = (DataGrid)sender;
                panel.ScrollIntoView(selectedItem);
            } catch {
            }
        }
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Guarded because the new value is cast to bool; any other value leaves the children
            // untouched.
            if (!(e.NewValue is bool)) return;
            var enableValue = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, enableValue);
        }
    }
}
