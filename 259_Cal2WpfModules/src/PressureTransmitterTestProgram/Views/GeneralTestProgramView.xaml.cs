/*
 * Code-behind for a test program window that registers itself with its view model on load and then
 * filters user input for data collection. While data is being collected with the input panel open,
 * Enter steps through the devices under test and confirms the input after the last one. In any
 * other state every key-up is swallowed. Other handlers keep the grid on the first panel's
 * selected set point, pass wheel events upward, and force focus onto txtFocus through
 * SetWindowFocus.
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
    /// GeneralTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizerAttribute("Cal2UI_PressureTestProgram_PressureTransmitterTestProgramView")]
    public partial class GeneralTestProgramView : MetroWindow {
        public GeneralTestProgramView() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as PressureTestProgramBaseViewModel;
            vm.MyWindow = this;
            // Deferred through the dispatcher so OnActivatedWindow runs after the Loaded handler
            // returns, with MyWindow already assigned.
            Dispatcher.BeginInvoke(new System.Action(() => { vm.OnActivatedWindow(); }));
        }
        public override void SetWindowFocus()
        {
            // Activation comes first so the window owns keyboard focus before txtFocus is focused
            // and then clicked through UI Automation by its AutomationId in this process.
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
                if (e.Key == Key.Return) {
                    vm.GoNextDataInputDUT();
                    // When GoNextDataInputDUT leaves no focused panel, the same Enter also
                    // confirms the data input, passing false.
                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);
                    e.Handled = true;
                }
            }
            else {
                // Outside data input, and also when DataContext is not a
                // GeneralTestProgramViewModel, every key-up is marked handled so no control below
                // the window sees it. Inside data input, only Return is consumed.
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
                SetPointDataBase selectedItem = viewModel.UUTTestPanels[0].SelectedPressureSetPointData;
                var panel = (DataGrid)sender;
                panel.ScrollIntoView(selectedItem);
            } catch {
            }
        }
    }
}
