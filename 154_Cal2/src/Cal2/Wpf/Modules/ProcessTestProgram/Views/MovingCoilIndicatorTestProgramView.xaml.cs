/*
 * Code-behind for a MetroWindow that runs a moving coil indicator test program, backed by a
 * MovingCoilIndicatorTestProgramViewModel. The window registers with the application's Messager at
 * construction and unregisters in Dispose, which is triggered by the view model's CloseRequest.
 * Loading links the window to its view model and defers the view model's activation through the
 * dispatcher. Input handlers forward mouse wheel events, scroll the data grid to the selected set
 * point, cascade enabled state, and advance to the next calibration point on Return.
 */
namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.UI;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
    using Cal2.Wpf.Modules.ProcessTestProgram.Views;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Util;

    /// <summary>
    /// Interaction logic for MovingCoilIndicatorTestProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_MovingCoilIndicatorView")]
    public partial class MovingCoilIndicatorTestProgramView : Cal2.Metro.Controls.MetroWindow
    {
        public MovingCoilIndicatorTestProgramView()
        {
            InitializeComponent();
            (System.Windows.Application.Current as IApp).Messager.Register(this);
          
            this.Loaded += MovingCoilIndicatorTestProgramView_Loaded;
        }

        private void MovingCoilIndicatorTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            
           
            ViewModel vm = this.DataContext as ViewModel;
            if (vm != null)
            {
                // Subscribing through the ViewModel base type means any CloseRequest from the
                // DataContext leads to Dispose and Messager unregistration.
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);
                MovingCoilIndicatorTestProgramViewModel tpvm = vm as MovingCoilIndicatorTestProgramViewModel;
                tpvm.MyWindow = this;
                // BeginInvoke defers OnActivatedWindow until the dispatcher runs it after Loaded
                // returns.
                this.Dispatcher.BeginInvoke(new System.Action(() => { tpvm.OnActivatedWindow(); }));

            }
           
        }

        private void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.Dispose();
        }
       
        /// <summary>
        /// Unregisters the window from Messager. Failures are caught and ignored, so Dispose does
        /// not throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                (System.Windows.Application.Current as IApp).Messager.Unregister(this);
            }
            catch { }

        }

        public override void SetWindowFocus()
        {


            // When the DataContext is a ProcessTestProgramBaseViewModel whose status is anything
            // but Finished, the method returns and leaves focus alone. A DataContext of another
            // type proceeds to focusing.
            ProcessTestProgramBaseViewModel vm = DataContext as ProcessTestProgramBaseViewModel;
            if (vm != null)
            {
                if (vm.ProgramStatus != TestProgramBase.TestProgramStatus.Finished)
                    return;
            }


            this.wndTestProgram.Activate();
            this.txtFocus.Focus();

            // The process id and the name txtFocus go to AutomationHelper.ClickLeftMouse after the
            // window is activated and txtFocus is focused.
            int processID = Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(processID, "txtFocus");
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handled is set on the incoming event before a fresh MouseWheel copy, with the same
            // device, timestamp and delta, is raised on the sender.
            e.Handled = true;
            var eventArg =
         new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = Control.MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(DataContext is MovingCoilIndicatorTestProgramViewModel)) return;
                MovingCoilIndicatorTestProgramViewModel vm = DataContext as MovingCoilIndicatorTestProgramViewModel;
                if (vm.UUTTestPanels == null
                    || vm.UUTTestPanels.Count == 0) return;

                // The first panel's selected pressure set point decides the scroll target,
                // regardless of which grid raised the event. Exceptions are swallowed by the
                // surrounding catch.
                SetPointDataBase selectData = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid grid = (DataGrid)sender;
                grid.ScrollIntoView(selectData);
            }
            catch { }
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Non-bool values are skipped. A bool is passed to UIHelper to set the enabled state
            // of the sender's children.
            if (!(e.NewValue is bool)) return;
            bool value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }

        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            // Focuses the text box when its enabled state turns true.
            if (textbox != null && textbox.IsEnabled) textbox.Focus();
        }

        private void EnterDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The branch runs only when the event's key state matches the current state of the
            // Return key. Inside it the key is marked handled whether or not a point advances.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                e.Handled = true;
                ProcessUUTTestPanelViewModelBase viewModel = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                // Advancing requires that the grid's DataContext is a
                // ProcessUUTTestPanelViewModelBase that is currently calibrating.
                if (viewModel != null && viewModel.IsCalibrating)
                {
                    viewModel.NextCalPoint();
                }
            }
        }

    }
}
