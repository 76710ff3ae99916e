/*
 * Code-behind for a temperature display test program window that attaches to its view model on
 * load, in the same way as the other process test program views. A close request from the view
 * model calls Dispose, which unregisters the window from the application messenger. SetWindowFocus
 * refocuses the window only once the test program has finished. A selection change scrolls the
 * grid to the first panel's selected set point, and Enter in a grid moves a calibrating panel to
 * its next calibration point.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Metro.Controls;
using System.Windows.Interop;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Diagnostics;
using Cal2.Windows.UI;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_TemperatureDisplayView")]
    public partial class TemperatureDisplayTestProgramView : MetroWindow
    {
        public TemperatureDisplayTestProgramView()
        {
            InitializeComponent();
            this.Loaded += TemperatureDisplayTestProgramView_Loaded;
        }

        private void TemperatureDisplayTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel vm = this.DataContext as ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += vm_CloseRequest;
                var tpvm = vm as TemperatureDisplayTestProgramViewModel;
                tpvm.MyWindow = this;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    tpvm.OnActivatedWindow();
                }));
            }
        }

        private void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            // Any exception raised while unregistering is swallowed inside Dispose, so the close
            // request handler itself never throws from here.
            this.Dispose();
        }

        public void Dispose()
        {
            try
            {
                var app = Application.Current as IApp;
                app.Messager.Unregister(this);
            }
            catch
            {
            }
        }

        public override void SetWindowFocus()
        {
            // If the data context is a process test program view model with any status other than
            // Finished, the method returns without changing focus. A different data context or a
            // finished program falls through, which activates the window, focuses txtFocus and
            // then sends it a simulated left click.
            var proccessViewModel = this.DataContext as ProcessTestProgramBaseViewModel;
            if (proccessViewModel != null && proccessViewModel != null)
            {
                if (proccessViewModel.ProgramStatus != TestProgramStatus.Finished)
                    return;
            }

            this.wndTestProgram.Activate();
            this.txtFocus.Focus();                                                                  //取得焦點
            int currentProcessId = Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(currentProcessId, txtFocus.Name);                    //點一下TextBox
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as FrameworkElement).RaiseEvent(eventArg);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Scrolling only happens when the data context is a
                // DigitalIndicatorTestProgramViewModel with at least one UUT panel. The first
                // panel's selected pressure set point is then brought into view in the grid that
                // raised the event, and any exception is ignored.
                if (!(this.DataContext is DigitalIndicatorTestProgramViewModel))
                    return;

                DigitalIndicatorTestProgramViewModel vm = this.DataContext as DigitalIndicatorTestProgramViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;

                SetPointDataBase setPoint = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid grid = (DataGrid)sender;
                grid.ScrollIntoView(setPoint);
            }
            catch
            {
            }
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool)) return;

            bool b = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, b);
        }

        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null && txtBox.IsEnabled)
                txtBox.Focus();
        }

        private void EnterDown(object sender, KeyEventArgs e)
        {
            // Setting Handled even when no calibration is running stops the DataGrid from applying
            // its own Enter handling. While calibrating, the panel bound to the grid steps to its
            // next calibration point.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                e.Handled = true;
                var datagrid = sender as DataGrid;
                ProcessUUTTestPanelViewModelBase vm = datagrid.DataContext as ProcessUUTTestPanelViewModelBase;
                if (vm != null && vm.IsCalibrating)
                {
                    vm.NextCalPoint();
                }
            }
        }
    }
}
