/*
 * Code-behind for a test-program window that connects the window to its view model and handles
 * focus, wheel scrolling, enable state and Enter-key stepping. On Loaded it reads DataContext,
 * subscribes to CloseRequest so a close from the view model unregisters the window from the
 * application messenger, and hands the view model this window. It then queues OnActivatedWindow on
 * the dispatcher. The other handlers keep the grid scrolled to the selected pressure set point,
 * cascade enabled state to children and advance calibration on Enter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using System.Diagnostics;
using Cal2.Util;
using System.Windows.Threading;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_DifferentialPressureFlowmeterView")]
    public partial class DifferentialPressureFlowmeterTestProgramView : MetroWindow
    {
        /// <summary>
        /// Only builds the markup-defined elements here; the view-model wiring waits for Loaded,
        /// when DataContext is read.
        /// </summary>
        public DifferentialPressureFlowmeterTestProgramView()
        {
            this.InitializeComponent();
            Loaded += new RoutedEventHandler(DifferentialPressureFlowmeterTestProgramView_Loaded);
        }

        /// <summary>
        /// Does nothing when DataContext is not a ViewModel. When it is, it must also be the
        /// specific test-program view model, because the cast result is used without a check.
        /// </summary>
        void DifferentialPressureFlowmeterTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel vm = DataContext as ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);

                ViewModels.DifferentialPressureFlowmeterTestProgramViewModel tpvm = vm as ViewModels.DifferentialPressureFlowmeterTestProgramViewModel;
                tpvm.MyWindow = this;
                {
                    // BeginInvoke queues the call, so OnActivatedWindow runs after this Loaded
                    // handler has returned and the dispatcher reaches the item.
                    Dispatcher.BeginInvoke(new Action(() => { tpvm.OnActivatedWindow(); }));
                }
            }
        }
        void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            Dispose();
        }
        /// <summary>
        /// Every exception is swallowed, including the one from a null cast when
        /// Application.Current is not an IApp, so a close request never throws from here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                (Application.Current as ModuleBase.IApp).Messager.Unregister(this);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Leaves focus alone while the view model reports any status other than Finished; with no
        /// test-program view model it always proceeds. After activating the window and focusing
        /// txtFocus, it passes the current process id and that element name to
        /// AutomationHelper.ClickLeftMouse.
        /// </summary>
        public override void SetWindowFocus()
        {
            var vm = this.DataContext as ProcessTestProgramBaseViewModel;
            if (vm != null)
            {
                if (vm != null && vm.ProgramStatus != TestProgramBase.TestProgramStatus.Finished)
                {
                    return;
                }
            }
            this.wndTestProgram.Activate();   
            txtFocus.Focus();

            Int32 iPid = Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(iPid,"txtFocus");
        }

        /// <summary>
        /// Marks the original event handled and raises a new bubbling MouseWheelEvent from the
        /// sender with the same device, timestamp and delta. It travels up through the sender's
        /// ancestors, so a delta of 120 reaches them unchanged.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs e1 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e1.RoutedEvent = UIElement.MouseWheelEvent;
            e1.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e1);
        }

        /// <summary>
        /// Only the first UUT panel's selected pressure set point is used. A null or empty panel
        /// list means no scroll, and any failure, such as a sender that is not a DataGrid, is
        /// swallowed.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataContext is ProcessTestProgram.ViewModels.DifferentialPressureFlowmeterTestProgramViewModel == false) { return; }
                var vm = this.DataContext as ProcessTestProgram.ViewModels.DifferentialPressureFlowmeterTestProgramViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) { return; }
                SetPointDataBase sp = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid dgdv = (DataGrid)sender;
                dgdv.ScrollIntoView(sp);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ignores values that are not Boolean; otherwise UIHelper receives the sender and its new
        /// enabled state.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Boolean == false) { return; }
            Boolean IsEnabled = (Boolean)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        }

        /// <summary>
        /// Focuses the text box only when it has just become enabled; disabling it leaves focus
        /// where it is.
        /// </summary>
        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null && txt.IsEnabled == true)
            {
                txt.Focus();
            }
        }

        /// <summary>
        /// Compares the event's key state with the current state of Return rather than reading
        /// e.Key. When they match, the key is consumed even if nothing is calibrating. NextCalPoint
        /// runs only when the grid's DataContext is a panel view model that is calibrating.
        /// </summary>
        private void EnterDown(object sender, KeyEventArgs e)
        {
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
               e.Handled = true;
                var vm = (sender as DataGrid).DataContext as TestProgramBase.ViewModels.ProcessUUTTestPanelViewModelBase;
                if (vm != null && vm.IsCalibrating)
                {
                    vm.NextCalPoint();
                }
            }
        }
    }
}
