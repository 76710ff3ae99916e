/*
 * Code-behind for a test-program window that links itself to its view model and manages focus,
 * wheel scrolling, enable state and Enter-key stepping. Loading the window subscribes to the view
 * model's CloseRequest, so a close unregisters the window from the application messenger. It also
 * gives the view model this window and queues OnActivatedWindow on the dispatcher. Other handlers
 * keep the grid on the selected pressure set point, cascade enabled state to children and advance
 * calibration when Enter is pressed.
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
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_TachometerOrTurbineFlowmeterView")]
    public partial class TachometerORTurbineFlowMeterTestProgramView : MetroWindow
    {
        /// <summary>
        /// Builds the markup elements only; connecting to the view model waits for Loaded, when
        /// DataContext is read.
        /// </summary>
        public TachometerORTurbineFlowMeterTestProgramView()
        {
            this.InitializeComponent();
            Loaded += new RoutedEventHandler(TachometerORTurbineFlowMeterTestProgramView_Loaded);
        }
        /// <summary>
        /// Nothing happens unless DataContext is a ViewModel, and then it must be this window's
        /// specific test-program view model, because the cast result is dereferenced unchecked.
        /// </summary>
        void TachometerORTurbineFlowMeterTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel vm = DataContext as ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);
                    
                ViewModels.TachometerORTurbineFlowMeterTestProgramViewModel tpvm = vm as ViewModels.TachometerORTurbineFlowMeterTestProgramViewModel;
                tpvm.MyWindow = this;

                {
                    // BeginInvoke defers OnActivatedWindow until this handler has returned and the
                    // dispatcher processes the queued item.
                    Dispatcher.BeginInvoke(new Action(() => { tpvm.OnActivatedWindow();}));
                }
            }
        }
        void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            Dispose();
        }
        /// <summary>
        /// Any exception is swallowed, including the one from a null cast when Application.Current
        /// is not an IApp, so a close request cannot throw from here.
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
        /// Keeps focus unchanged while the view model's status differs from Finished; without a
        /// test-program view model it always continues. It activates the window, focuses txtFocus
        /// and calls AutomationHelper.ClickLeftMouse with the current process id and that element's
        /// name.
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
        /// Marks the incoming event handled and raises a new bubbling MouseWheelEvent from the
        /// sender, copying device, timestamp and delta. It travels up the sender's ancestors, so a
        /// delta of 120 is delivered there unchanged.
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
        /// Uses only the first UUT panel's selected pressure set point. A null or empty panel list
        /// skips scrolling, and any failure, such as a sender that is not a DataGrid, is swallowed.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataContext is ProcessTestProgram.ViewModels.TachometerORTurbineFlowMeterTestProgramViewModel == false) { return; }
                var vm = this.DataContext as ProcessTestProgram.ViewModels.TachometerORTurbineFlowMeterTestProgramViewModel;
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
        /// Ignores non-Boolean values; otherwise it hands the sender and its new enabled state to
        /// UIHelper.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Boolean == false) { return; }
            Boolean IsEnabled = (Boolean)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        }

        /// <summary>
        /// Takes focus only when the text box has just been enabled; disabling leaves focus
        /// untouched.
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
        /// Compares the event's key state with the present state of Return rather than reading
        /// e.Key. On a match the key is consumed even without a running calibration. NextCalPoint
        /// is called only when the grid's DataContext is a calibrating panel view model.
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
