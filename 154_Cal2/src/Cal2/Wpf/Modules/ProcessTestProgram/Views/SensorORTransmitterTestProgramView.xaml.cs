/*
 * Code-behind for a MetroWindow that hosts the sensor or transmitter test program and connects it
 * to its view model. After loading, it listens for the view model's CloseRequest, sets the view
 * model's MyWindow to this window and queues OnActivatedWindow on the dispatcher. A close request
 * unregisters the window from the application messager. The remaining handlers decide when the
 * window takes focus, re-raise mouse wheel events, keep the chosen set point visible, pass enabled
 * state to children and move to the next calibration point on Enter.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Cal2.Windows.UI;
using System.Windows.Input;
using System.Windows.Controls;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.TestProgramBase;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using TDAP;
using System.Management;
using Cal2.Wpf.ModuleBase;
namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_SensorORTransmitterView")]
    public partial class SensorORTransmitterTestProgramView : MetroWindow
    {
        public SensorORTransmitterTestProgramView()
        {
            this.InitializeComponent();            
            // The data context is read in the Loaded handler, so the view model is wired up only
            // after the window has loaded.
            this.Loaded += new RoutedEventHandler(SensorORTransmitterTestProgramView_Loaded);
        }
        void SensorORTransmitterTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            // When the data context at load time is not a Windows.Mvvm.ViewModel, no handlers are
            // attached and close requests from the view model go unheard.
            Windows.Mvvm.ViewModel viewModel = this.DataContext as Windows.Mvvm.ViewModel;
            if (viewModel != null)
            {
                viewModel.CloseRequest += new EventHandler<Windows.Mvvm.CloseRequestEventArgs>(vm_CloseRequest);
                var tpvm = viewModel as SensorORTransmitterTestProgramViewModel;
                tpvm.MyWindow = this;
                // BeginInvoke delays OnActivatedWindow until the dispatcher reaches it, which is
                // after this Loaded handler returns.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    tpvm.OnActivatedWindow();
                }));
            }
        }

        
        

        #region IDispose

        /// <summary>
        /// When the view model asks to close, Dispose takes this window off the messager.
        /// </summary>
        void vm_CloseRequest(object sender, Windows.Mvvm.CloseRequestEventArgs e)
        {
            this.Dispose();
        }

        public void Dispose()
        {
            // Failures from the application cast or from Unregister are caught and ignored, so
            // handling the close always finishes.
            try
            {
                ((IApp)System.Windows.Application.Current).Messager.Unregister(this);
            }
            catch { }
        }
        #endregion

        #region Windows Focus
        public override void SetWindowFocus()
        {
            // Focusing stops early only when a process view model reports a status other than
            // Finished; with any other data context the window is focused.
            ProcessTestProgramBaseViewModel viewModel = this.DataContext as ProcessTestProgramBaseViewModel;
            if (viewModel != null && viewModel != null)
            {
                if (viewModel.ProgramStatus != TestProgramStatus.Finished) return;
            }
            this.wndTestProgram.Activate();
            this.txtFocus.Focus();
            // After keyboard focus is set, the current process id and the element name txtFocus go
            // to AutomationHelper.ClickLeftMouse.
            int currentProcessId = Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(currentProcessId, "txtFocus");
        }
        #endregion        
        #region MouseWheel

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The copy carries the device, timestamp and delta; the original is marked handled and
            // the copy is raised on the sender, so the wheel event restarts there and bubbles up
            // through its ancestors.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp,e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }
        #endregion
        #region FocusPointView
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The handler acts only for the sensor or transmitter view model, and it returns
                // when UUTTestPanels is null or has a count of zero.
                if (!(this.DataContext is SensorORTransmitterTestProgramViewModel)) return;
                SensorORTransmitterTestProgramViewModel viewModel = this.DataContext as SensorORTransmitterTestProgramViewModel;
                if (viewModel.UUTTestPanels == null || viewModel.UUTTestPanels.Count == 0) return;
                // The grid scrolls to the selected pressure set point of the first panel,
                // regardless of which panel's grid fired the event.
                SetPointDataBase info = viewModel.UUTTestPanels[0].SelectedPressureSetPointData;
                // If the sender is not a DataGrid, or any step throws, the empty catch swallows
                // the error and the grid does not scroll.
                DataGrid dataGrid = (DataGrid)sender;
            
                dataGrid.ScrollIntoView(info);

               
            }
            catch { }
        }
        #endregion

        #region InstrumentsArea IsEnbleChanged

        private void IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Values other than bool are ignored, and a bool is passed to
            // UIHelper.SetUIElementChildrenEnable for the sender's children.
            if (!(e.NewValue is bool)) return;
            bool isEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }
        private void txtIsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            TextBox txtbox = sender as TextBox;
            // A TextBox is given keyboard focus when it becomes enabled, and disabling it changes
            // nothing.
            if (txtbox != null && txtbox.IsEnabled)
                txtbox.Focus();
        }
        #endregion

        #region ucEnterDown
        private void EnterDown(object sender, KeyEventArgs e)
        {
            // A match between the key's state and Enter's current state marks the event handled,
            // which keeps the DataGrid from handling the press itself.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Enter))//Enter
            {
                e.Handled = true;
                ProcessUUTTestPanelViewModelBase pVM = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                // NextCalPoint is called only while the grid's panel view model is calibrating;
                // otherwise Enter is consumed without any other effect.
                if (pVM != null && pVM.IsCalibrating)
                {
                    pVM.NextCalPoint();
                }
            }
        }
        #endregion
    }
}
