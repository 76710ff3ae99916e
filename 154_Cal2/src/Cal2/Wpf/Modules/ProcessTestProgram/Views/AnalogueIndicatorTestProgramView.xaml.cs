/*
 * Code-behind for a WPF window that runs an analogue indicator test program. On load it connects
 * to its view model: it subscribes to close requests, hands the view model a reference to the
 * window, and queues the view model's activation on the dispatcher. The other handlers pass on
 * mouse wheel scrolling, keep the selected pressure set point in view, carry enabled state down to
 * child elements and let Enter advance manual calibration points. The window registers with the
 * application messager when it is built and unregisters in Dispose, which runs when the view model
 * asks to close.
 */
using System;
using System.Windows;

using System.Diagnostics;

using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;

using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;

using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;

using Cal2.Wpf.Helpers;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// AnalogueIndicatorTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_AnalogueIndicatorView")]
    public partial class AnalogueIndicatorTestProgramView : MetroWindow
    {
        public AnalogueIndicatorTestProgramView()
            : base()
        {
            InitializeComponent();
            (System.Windows.Application.Current as IApp).Messager.Register(this);
            this.Loaded += new System.Windows.RoutedEventHandler(AnalogueIndicatorTestProgramView_Loaded);
        }

        public override void SetWindowFocus()
        {
            var vm = DataContext as ProcessTestProgramBaseViewModel;

            if (vm != null)
            {
                // Focus is restored only once the program has finished; a data context of another
                // type skips this check and always proceeds.
                if (vm.ProgramStatus != TestProgramStatus.Finished)
                    return;
            }

            wndTestProgram.Activate();

            txtFocus.Focus();
            // The simulated left click on txtFocus is aimed at the current process by its id,
            // after keyboard focus is set.
            var pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(pid, "txtFocus");
        }

        void AnalogueIndicatorTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel vm = DataContext as ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);
                AnalogueIndicatorTestProgramViewModel tpvm = vm as AnalogueIndicatorTestProgramViewModel;
                tpvm.MyWindow = this;

                // BeginInvoke queues OnActivatedWindow, so it runs after this Loaded handler
                // returns rather than inside it.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    tpvm.OnActivatedWindow();
                }));
            }
        }

        void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            Dispose();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new event is built from the same device, timestamp and delta and raised on the
            // sender, so it bubbles up from there. The original is marked handled so the inner
            // control does not consume the scroll.
            MouseWheelEventArgs eNew = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eNew.RoutedEvent = UIElement.MouseWheelEvent;
            eNew.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eNew);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataContext is AnalogueIndicatorTestProgramViewModel)
                {
                    var vm = DataContext as AnalogueIndicatorTestProgramViewModel;
                    // Returns without scrolling when there are no test panels.
                    if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                        return;
                    // Only the first panel's selected set point is scrolled into view; any
                    // exception here is swallowed.
                    var setPointData = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                    var dataView = (DataGrid)sender;

                    dataView.ScrollIntoView(setPointData);
                }
            }
            catch
            {
            }
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool bshow = (bool)e.NewValue;
                // Passes the new enabled value on to the sender's child elements; values that are
                // not bool are ignored.
                Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, bshow);
            }
        }

        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null && textBox.IsEnabled)
                textBox.Focus();
        }

        private void EnterDown(object sender, KeyEventArgs e)
        {
            // The key states on the event are compared with the current states of Enter.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Enter))
            {
                e.Handled = true;
                //处理是否是手动打点，如果是，则打点
                ProcessUUTTestPanelViewModelBase testpanel = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                // Enter advances a point only while the grid's panel is calibrating, but the key
                // is marked handled either way.
                if (testpanel != null && testpanel.IsCalibrating)
                {
                    testpanel.NextCalPoint();
                }
            }
        }

        public void Dispose()
        {
            // Errors are swallowed, such as when the application is not an IApp, so closing never
            // throws from here.
            try
            {
                (System.Windows.Application.Current as IApp).Messager.Unregister(this);
            }
            catch
            {
            }
        }
    }
}
