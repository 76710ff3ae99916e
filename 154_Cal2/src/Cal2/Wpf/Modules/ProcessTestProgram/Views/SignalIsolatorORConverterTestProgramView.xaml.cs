/*
 * Code-behind for the signal isolator or converter test program window, built the same way as the
 * other process test program views. Loaded hands the window to its view model and queues
 * activation. A close request leads to Dispose, which unregisters the window from the application
 * messenger. SetWindowFocus refocuses a hidden text field once the program has finished. Grid
 * selection changes scroll to the first test panel's selected pressure set point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.Metro.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Windows.UI;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase;


namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_SignalIsolatorOrConverterView")]
    public partial class SignalIsolatorORConverterTestProgramView : MetroWindow
    {
        public SignalIsolatorORConverterTestProgramView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(SignalIsolatorORConverterTestProgramView_Loaded);
        }


        void SignalIsolatorORConverterTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel vm = this.DataContext as ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);
                var tpvm = vm as SignalIsolatorORConverterTestProgramViewModel;
                tpvm.MyWindow = this;
                this.Dispatcher.BeginInvoke(new Action(() => tpvm.OnActivatedWindow()));
            }
        }

        void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            // Close requests go through Dispose, so both paths share the same unregister step.
            this.Dispose();
        }

        public void Dispose()
        {
            // Failures while unregistering are swallowed, so Dispose never throws.
            try
            {
                (Application.Current as IApp).Messager.Unregister(this);
            }
            catch
            {
                
            }
        }

        public override void SetWindowFocus()
        {
            // The early return applies only when the DataContext is a
            // ProcessTestProgramBaseViewModel. Any other DataContext, including null, still gets
            // focus.
            var vm = this.DataContext as ProcessTestProgramBaseViewModel;
            if (vm != null)
            {
                if (vm.ProgramStatus != TestProgramStatus.Finished)
                    return;
            }
            this.wndTestProgram.Activate();
            this.txtFocus.Focus();
            // The current process id and the control name "txtFocus" are passed to
            // AutomationHelper.ClickLeftMouse, after activating the window and setting keyboard
            // focus.
            var id=System.Diagnostics.Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(id, "txtFocus");

        }

       private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

       private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
       {
           try
           {
               // The scroll target comes only from the first UUT test panel, whichever grid raised
               // the event. Exceptions are swallowed, so selection changes never surface errors.
               if (!(DataContext is SignalIsolatorORConverterTestProgramViewModel))
                   return;
               SignalIsolatorORConverterTestProgramViewModel Vm = DataContext as SignalIsolatorORConverterTestProgramViewModel;
               if (Vm.UUTTestPanels == null || Vm.UUTTestPanels.Count == 0)
                   return;
               SetPointDataBase data = Vm.UUTTestPanels[0].SelectedPressureSetPointData;
               DataGrid datagrid = (DataGrid)sender;
               datagrid.ScrollIntoView(data);
           }
           catch { }
       }

        /// <summary>
        /// The new enabled state is pushed down to the sender's children; values that are not bool
        /// are ignored.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
                return;
            bool isEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }


        /// <summary>
        /// Each time the text box becomes enabled it takes keyboard focus.
        /// </summary>
        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null && txtBox.IsEnabled)
                txtBox.Focus();
        }

     

      


      

        private void EnterDown(object sender, KeyEventArgs e)
        {
            // Handling Enter here replaces the DataGrid's own Enter handling. When the row's panel
            // view model is calibrating, Enter moves to the next calibration point.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Enter))
            {
                e.Handled = true;
                var this_vm= (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                if (this_vm != null&&this_vm.IsCalibrating)
                {
                    this_vm.NextCalPoint();
                }
            }
        }
   }
}
