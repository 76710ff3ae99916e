/*
 * Code-behind for a test-program window that binds itself to its view model and handles focus,
 * wheel scrolling, enabled state and Enter-key stepping. When the window loads, it subscribes to
 * the view model's CloseRequest, which leads to unregistering from the application messenger. It
 * also sets the view model's MyWindow and queues OnActivatedWindow on the dispatcher. The
 * remaining handlers keep the set-point grid scrolled to the selection, push enabled state to
 * child elements and step calibration forward on Enter.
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
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_InstantaneousFlowmeterView")]
    public partial class InstantaneousFlowmeterTestProgramView : MetroWindow
    {
        /// <summary>
        /// Only the markup elements are created here; view-model wiring is deferred to Loaded, when
        /// DataContext is read.
        /// </summary>
        public InstantaneousFlowmeterTestProgramView()
        {
            this.InitializeComponent();
            Loaded += new RoutedEventHandler(InstantaneousFlowmeterTestProgramView_Loaded);
        }
        /// <summary>
        /// Skips all wiring when DataContext is not a ViewModel. Otherwise it must be the specific
        /// test-program view model, since the cast result is used without a check.
        /// </summary>
        void InstantaneousFlowmeterTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel vm = DataContext as ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);

                ViewModels.InstantaneousFlowmeterTestProgramViewModel tpvm = vm as ViewModels.InstantaneousFlowmeterTestProgramViewModel;
                tpvm.MyWindow = this;
                {
                    // BeginInvoke queues the call, so OnActivatedWindow runs only after this
                    // handler returns and the dispatcher processes the item.
                    Dispatcher.BeginInvoke(new Action(() => { tpvm.OnActivatedWindow(); }));
                }
            }
        }
        void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            Dispose();
        }
        /// <summary>
        /// Exceptions are swallowed, including the one from a null cast when Application.Current is
        /// not an IApp, so closing never throws from here.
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
        /// Returns early while the view model's status is anything but Finished; with no
        /// test-program view model it always continues. It activates the window, focuses txtFocus,
        /// and passes the current process id with that element name to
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
            AutomationHelper.ClickLeftMouse(iPid, "txtFocus");
        }

        /// <summary>
        /// The original event is marked handled and a fresh bubbling MouseWheelEvent with the same
        /// device, timestamp and delta is raised from the sender. It climbs through the sender's
        /// ancestors, so a delta of -120 arrives there unchanged.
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
        /// Scrolls to the first UUT panel's selected pressure set point. It does nothing for a null
        /// or empty panel list, and swallows any failure such as a non-DataGrid sender.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataContext is ProcessTestProgram.ViewModels.InstantaneousFlowmeterTestProgramViewModel == false) { return; }
                var vm = this.DataContext as ProcessTestProgram.ViewModels.InstantaneousFlowmeterTestProgramViewModel;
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
        /// Non-Boolean values are ignored; the sender and its new enabled state go to UIHelper.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Boolean == false) { return; }
            Boolean IsEnabled = (Boolean)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        }

        /// <summary>
        /// Focuses any TextBox sender whenever its enabled state changes, both when it becomes
        /// enabled and when it becomes disabled.
        /// </summary>
        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                txt.Focus();
            }
        }

        /// <summary>
        /// Checks the event's key state against the current state of Return instead of e.Key. A
        /// match consumes the key even when no calibration runs. NextCalPoint is called only for a
        /// calibrating panel view model in the grid's DataContext.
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
