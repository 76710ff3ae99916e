/*
 * Code-behind for a MetroWindow that hosts a digital indicator test program. The constructor
 * registers the window with the application's Messager, and Dispose unregisters it; Dispose runs
 * when the view model raises CloseRequest. On Loaded, the window gives itself to its
 * DigitalIndicatorTestProgramViewModel and queues that view model's activation. The remaining
 * handlers re-route wheel input, keep the selected set point scrolled into view, cascade enabled
 * state to child elements, and step calibration forward on Return.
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
    /// Interaction logic for DigitalIndicatorTestProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_DigitalIndicatorView")]
    public partial class DigitalIndicatorTestProgramView : Cal2.Metro.Controls.MetroWindow
    {
        public DigitalIndicatorTestProgramView()
        {
            InitializeComponent();
            (System.Windows.Application.Current as IApp).Messager.Register(this);
          
            this.Loaded += DigitalIndicatorTestProgramView_Loaded;
        }

        void DigitalIndicatorTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            
           
            ViewModel vm = this.DataContext as ViewModel;
            if (vm != null)
            {
                // The window subscribes to CloseRequest through the ViewModel base type, so a
                // close request from any of its view models ends in Dispose.
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);
                DigitalIndicatorTestProgramViewModel tpvm = vm as DigitalIndicatorTestProgramViewModel;
                tpvm.MyWindow = this;
                // The activation is queued on the dispatcher, so it runs after Loaded has
                // finished.
                this.Dispatcher.BeginInvoke(new System.Action(() => { tpvm.OnActivatedWindow(); }));

            }
           
        }

        private void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.Dispose();
        }
       
        /// <summary>
        /// Undoes the constructor's Messager registration. Any exception, including one caused by
        /// Application.Current not being an IApp, is swallowed.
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


            // Focus is taken only when the program status is Finished, or when the DataContext is
            // not a ProcessTestProgramBaseViewModel. Any other status returns without changing
            // focus.
            ProcessTestProgramBaseViewModel vm = DataContext as ProcessTestProgramBaseViewModel;
            if (vm != null)
            {
                if (vm.ProgramStatus != TestProgramBase.TestProgramStatus.Finished)
                    return;
            }


            this.wndTestProgram.Activate();
            this.txtFocus.Focus();

            // After activating the window and focusing txtFocus, the current process id and the
            // element name are passed to AutomationHelper.ClickLeftMouse.
            int processID = Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(processID, "txtFocus");
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg =
         new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = Control.MouseWheelEvent;
            eventArg.Source = sender;
            // The original event is marked handled, while the new copy starts unhandled and is
            // raised on the sender with the sender as its source.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(DataContext is DigitalIndicatorTestProgramViewModel)) return;
                DigitalIndicatorTestProgramViewModel vm = DataContext as DigitalIndicatorTestProgramViewModel;
                if (vm.UUTTestPanels == null
                    || vm.UUTTestPanels.Count == 0) return;

                // Scrolling always follows the first panel's selected pressure set point,
                // whichever grid raised the event. An empty or null panel list returns early, and
                // any exception is discarded.
                SetPointDataBase selectData = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid grid = (DataGrid)sender;
                grid.ScrollIntoView(selectData);
            }
            catch { }
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A NewValue that is not a bool is ignored. Otherwise UIHelper applies the new enabled
            // state to the sender's children.
            if (!(e.NewValue is bool)) return;
            bool value = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, value);
        }

        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            // The text box gets focus only when the change leaves it enabled.
            if (textbox != null && textbox.IsEnabled) textbox.Focus();
        }

        private void EnterDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Continues only when the event's key state equals the Return key's current state. The
            // key is then consumed even if the calibration point does not advance.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                e.Handled = true;
                ProcessUUTTestPanelViewModelBase viewModel = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                // NextCalPoint is called only while the grid's panel view model is calibrating.
                if (viewModel != null && viewModel.IsCalibrating)
                {
                    viewModel.NextCalPoint();
                }
            }
        }

    }
}
