/*
 * Code-behind for a test-program window that connects its controls to a
 * GeneralTestProgramViewModel and to the application messenger. The constructor registers the
 * window with the messenger, and Dispose unregisters it; Dispose runs when the view model raises
 * CloseRequest. On Loaded, the view model receives the dial control and the window, then its
 * activation step is queued. During data collection, key-ups either go to the dial control or step
 * through the input items. Other handlers clear input focus, keep selections scrolled into view
 * and pass enabled state down to child elements.
 */
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Views
{
    /// <summary>
    /// GeneralTestProgramView
    /// </summary>
    [global::Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureTestProgram_LocomotivePressureGaugeTestProgramView")] // type metadata for composition
    [global::System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)] // configure as per Export attribute
    public partial class GeneralTestProgramView : Cal2.Metro.Controls.MetroWindow, System.IDisposable
    {
        /// <summary>
        /// GeneralTestProgramView
        /// </summary>
        public GeneralTestProgramView() {
            this.InitializeComponent();
            (Application.Current as Cal2.Wpf.ModuleBase.IApp).Messager.Register(this);
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as Cal2.Windows.Mvvm.ViewModel;
            if (vm != null)
            {
                // Subscribing here ties disposal to the view model, so a close request unregisters
                // the window from the messenger.
                vm.CloseRequest += new EventHandler<Cal2.Windows.Mvvm.CloseRequestEventArgs>(vm_CloseRequest);
                var tpvm = (vm as GeneralTestProgramViewModel);

                tpvm.DialControlInstance = dialTool;
                tpvm.MyWindow = this;

                // BeginInvoke queues OnActivatedWindow on the dispatcher, so it runs after this
                // Loaded handler returns rather than inside it.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    tpvm.OnActivatedWindow();
                }));
            }
        }

        void vm_CloseRequest(object sender, Cal2.Windows.Mvvm.CloseRequestEventArgs e)
        {
            this.Dispose();
        }

        public override void SetWindowFocus() {
            this.Activate();

            // Keyboard focus is set on txtFocus, then a left click is simulated on the element
            // named txtFocus in this process.
            txtFocus.Focus();
            int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
            Cal2.Util.AutomationHelper.ClickLeftMouse(processId, "txtFocus");
        }

        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var vm = this.DataContext as GeneralTestProgramViewModel;
            // Key-ups are handled here only while data is being collected and the input panel is
            // open; in any other state they are marked handled and go no further.
            if (vm != null && vm.ProgramStatus == TestProgramStatus.CollectingData && vm.IsOpenDataInputPanel)
            {
                // During converse calibration, every key-up is swallowed, so neither the dial
                // control nor Return navigation reacts.
                if(vm.CalibrationProfile != null && vm.CalibrationProfile.IsConverselyCalibration)
                {
                    e.Handled = true;
                    return;
                }

                if (!vm.DisableDialControl)
                {
                    dialTool.UserControl_PreviewKeyUp(sender, e);
                }
                else
                {
                    if (e.Key == Key.Return)
                    {
                        ClearDataInputFocusMessage();
                        vm.GoNextDataInputItem();

                        // After advancing, if no UUT panel holds dial focus and no numeric input
                        // is selected (index -1), the entered data is confirmed with false.
                        if (vm.DialControlFocusUUTPanel == null && 
                            vm.CurrentNumericUpDownIndex == -1)
                            vm.ConfirmDataInput(false);
                        e.Handled = true;
                    }

                }
            }
            else
            {
                e.Handled = true;
            }
        }


        [Cal2.Core.MessageMediatorTarget("CLEAR_DATAINPUT_FOCUS_MESSAGE")]
        public void ClearDataInputFocusMessage(Cal2.Wpf.ModuleBase.Messaging.ClearDataInputFocusMessage msg)
        {
            ClearDataInputFocusMessage();
        }

        private void ClearDataInputFocusMessage()
        {
            // Setting TabIndex to -1 on each NumericUpDown in the first Grid of the UUT data list
            // resets their tab order. Keyboard and logical focus then move to
            // txtDataInputPanelFocus inside the flyout.
            var firstGrid = Cal2.Wpf.ModuleBase.MVVMViewHelper.FindFirstElementInVisualTree<Grid>(lboxUUTDataPanel);
            if (firstGrid != null) {
                var nudList = Cal2.Wpf.ModuleBase.MVVMViewHelper.FindElementInVisualTree<NumericUpDown>(firstGrid);
                if (nudList != null) {
                    foreach (var nud in nudList) 
                        nud.TabIndex = -1;
                }                
            }            

            Keyboard.Focus(txtDataInputPanelFocus);
            FocusManager.SetFocusedElement(DataInputFlyout, txtDataInputPanelFocus);
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The original wheel event is marked handled and a copy is raised as MouseWheelEvent
            // with sender as its source, so it routes from sender.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel))
                    return;

                var vm = this.DataContext as GeneralTestProgramViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;

                // Only the first UUT panel's selected set point is scrolled into view; any
                // exception in this handler is ignored.
                var curSPData = vm.UUTTestPanels[0].SelectedPressureSetPointData;

                var dv = (DataGrid)sender;
                dv.ScrollIntoView(curSPData);

            }
            catch { }
        }

        public void Dispose()
        {
            // Unregistering is the only disposal step; failures, such as a missing app, are
            // swallowed.
            try
            {
                (Application.Current as Cal2.Wpf.ModuleBase.IApp).Messager.Unregister(this);
            }
            catch { }
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel))
                    return;

                var vm = this.DataContext as GeneralTestProgramViewModel;
                // Scrolling to the selected item happens only while the data input panel is open.
                if (!vm.IsOpenDataInputPanel)
                    return;

                var lb = (System.Windows.Controls.ListBox)sender;

                if (lb.SelectedItem != null)
                    lb.ScrollIntoView(lb.SelectedItem);

            }
            catch { }
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Non-bool values are ignored; otherwise the new enabled state is applied to the
            // sender's children.
            if (!(e.NewValue is bool)) return;
            
            bool isEnable = (bool)e.NewValue;
            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, isEnable);
        }
    }
}
