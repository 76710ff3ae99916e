/*
 * Window code-behind for the cumulative flow totalizer test program. Once the window is loaded, it
 * ties the view model's close request to unregistering from the application messenger. It also
 * hands the view model a reference to this window and queues the view model's activation on the
 * dispatcher. The remaining handlers serve the data grids: they keep the selected set point in
 * view, re-raise mouse-wheel input, push enabled state down to children, focus text boxes that
 * become enabled and advance to the next calibration point on Enter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Metro.Controls;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.ProcessTestProgram.Controls;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// Cumulative Flow Totalizer TestProgram.
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_CumulativeFlowTotalizerView")]
    public partial class CumulativeFlowTotalizerTestProgramView : MetroWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CumulativeFlowTotalizerTestProgramView"/> class.
        /// </summary>
        public CumulativeFlowTotalizerTestProgramView()
        {
            InitializeComponent();
            // Wiring runs on Loaded, so a data context assigned after construction but before
            // loading is still picked up.
            Loaded += CumulativeFlowTotalizerTestProgramView_Loaded;
        }

        #region vm close

        void CumulativeFlowTotalizerTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ViewModel;

            // A data context that is not a ViewModel skips all wiring, including the activation
            // call.
            if (vm != null)
            {
                vm.CloseRequest += vm_CloseRequest;

                var tpvm = vm as CumulativeFlowTotalizerTestProgramViewModel;
                // MyWindow is set synchronously, so it is already assigned when the queued
                // activation runs.
                tpvm.MyWindow = this;

                // BeginInvoke defers activation until after this Loaded handler has returned.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    tpvm.OnActivatedWindow();
                }));
            }
            
        }

        private void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            // This handler only unregisters from the messenger; it does not close the window
            // itself.
            Dispose();
        }

        public void Dispose()
        {
            try
            {
                // Any failure is swallowed, so Dispose never throws. For example, if
                // Application.Current is not an IApp, the cast yields null and reading Messager
                // throws.
                var mes = (Application.Current as IApp).Messager;

                mes.Unregister(this);
            }
            catch
            {

            }
        }
        #endregion

        #region public override void SetWindowFocus()

        public override void SetWindowFocus()
        {
			var testProgramBaseVM = DataContext as ProcessTestProgramBaseViewModel;
			// Focus is skipped while a process test program is unfinished. A data context of any
			// other type falls through and always takes focus.
			if (testProgramBaseVM != null &&  testProgramBaseVM != null &&
			    testProgramBaseVM.ProgramStatus != TestProgramStatus.Finished)
			{
				// 测试完成之后再执行
				return;
			}

            // Activates the named window element and focuses txtFocus. It then simulates a left
            // click on that box, found by process id and element name.
            this.wndTestProgram.Activate();

            this.txtFocus.Focus();

            var pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(pid, this.txtFocus.Name);
        }

        #endregion

        #region private void MouseWheel(object sender, MouseWheelEventArgs e)

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The original event is marked handled to end its route. A copy with the same device,
            // timestamp and delta is then raised on the sender, so the wheel input is routed again
            // from there.
            MouseWheelEventArgs mouseWheelEventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mouseWheelEventArgs.RoutedEvent = MouseWheelEvent;
            mouseWheelEventArgs.Source = sender;

            e.Handled = true;
            ((UIElement)sender).RaiseEvent(mouseWheelEventArgs);

        }

        #endregion

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(DataContext is CumulativeFlowTotalizerTestProgramViewModel))
                    return;
                var vm = DataContext as CumulativeFlowTotalizerTestProgramViewModel;
                // There is nothing to scroll to without panels. Only the first panel's selected
                // pressure set point is followed, and any exception from the cast or
                // ScrollIntoView is ignored.
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;
                var selectedItem = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                var dataView = (DataGrid)sender;
                dataView.ScrollIntoView(selectedItem);
            }
            catch (Exception)
            {

            }
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                var isEnable = (bool)e.NewValue;
                // Non-bool values are ignored; a bool is passed to UIHelper as the new enabled
                // state for the sender's children.
                UIHelper.SetUIElementChildrenEnable(sender, isEnable);
            }
        }

        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = sender as TextBox;
            // A text box takes focus whenever it is enabled at the time of the change; a switch to
            // disabled does nothing.
            if (txtBox != null && txtBox.IsEnabled)
                txtBox.Focus();
        }

        /// <summary>
        /// Pressing the Enter key hits the next point
        /// </summary>
        private void EnterDown(object sender, KeyEventArgs e)
        {
            // Continues only when the event's key states equal the current key states of Return.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                // Enter is marked handled before the panel check. The grid's own Enter handling is
                // therefore suppressed even when no calibrating ProcessUUTTestPanelViewModelBase
                // is bound.
                e.Handled = true;
                var uutTestPanel = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                if (uutTestPanel != null && uutTestPanel.IsCalibrating)
                {
                    uutTestPanel.NextCalPoint();
                }
            }
        }
    }
}
