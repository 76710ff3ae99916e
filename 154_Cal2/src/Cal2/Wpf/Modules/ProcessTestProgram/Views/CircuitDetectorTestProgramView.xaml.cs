/*
 * Code-behind for a test program window, registered under a UI visualizer key, that connects
 * itself to its view model once loaded and handles input from the calibration grid. On load it
 * subscribes to the view model's close request, gives the view model a reference to this window,
 * and queues the activation call on the dispatcher. On close it unregisters the window from the
 * application messenger. The other handlers forward wheel events upward, pass enabled state down
 * to child elements, and focus text boxes as they become enabled.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase;
using System.Windows.Interop;
using Cal2.Windows.UI;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// CircuitDetectorTestProgramView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_CircuitDetectorView")]
    public partial class CircuitDetectorTestProgramView : MetroWindow
    {

        public CircuitDetectorTestProgramView()
        {
            InitializeComponent();
            this.Loaded += CircuitDetectorTestProgramView_Loaded;
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A copy is raised rather than the original so the wheel event starts a new route at
            // the sender and bubbles to its ancestors. The original is marked handled so its own
            // route ends.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as FrameworkElement).RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool)) return;

            var b = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, b);
        }

        private void CircuitDetectorTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel vm = this.DataContext as ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += vm_CloseRequest;
                var tpvm = vm as CircuitDetectorTestProgramViewModel;
                tpvm.MyWindow = this;
                // BeginInvoke queues the activation behind the current Loaded processing, so the
                // view model runs it only after the window has finished loading.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    tpvm.OnActivatedWindow();
                }));
            }
        }

        private void vm_CloseRequest(object sender, CloseRequestEventArgs e)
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

        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null && txtBox.IsEnabled)
                txtBox.Focus();
        }

        private void EnterDown(object sender, KeyEventArgs e)
        {
            // The event's key state is compared with the current Return key state. On a match the
            // key is always consumed, but the calibration point only advances while the panel is
            // calibrating.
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
