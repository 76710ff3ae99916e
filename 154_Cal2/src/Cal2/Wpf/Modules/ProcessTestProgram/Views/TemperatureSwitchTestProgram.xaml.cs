/*
 * Code-behind for a switch test program window, exported under a UI visualizer key, that wires the
 * window to its view model and handles focus, scrolling and keyboard details for its controls. On
 * Loaded it subscribes to the view model's CloseRequest, hands the view model this window and
 * queues OnActivatedWindow on the dispatcher; a close request then unregisters the window from the
 * application messenger. The other handlers keep the selected set point in view, mirror a panel's
 * enabled state onto its children, focus text boxes as they become enabled, and on Enter in a grid
 * move a calibrating panel to its next point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.UI;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// TemperatureSwitchTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_SwitchView")]
    public partial class TemperatureSwitchTestProgramView : MetroWindow
    {
        #region Fields


        #endregion

        #region Constructors

        public TemperatureSwitchTestProgramView()
        {
            this.InitializeComponent();
            // View model wiring waits for Loaded, where DataContext is read, rather than running
            // in the constructor.
            this.Loaded += new RoutedEventHandler(TemperatureSwitchTestProgramView_Loaded);
        }

        #endregion

        #region Methods  事件相关

        private void TemperatureSwitchTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);
                // MyWindow is set before OnActivatedWindow is queued, so it is already in place
                // when the queued call runs.
                var tpvm = vm as TemperatureSwitchTestProgramViewModel;
                
                //激活窗体时，将焦点放到第一个文本框上。
                tpvm.MyWindow = this;
                // BeginInvoke queues the call instead of running it inline, so OnActivatedWindow
                // runs after this Loaded handler has returned.
                this.Dispatcher.BeginInvoke(new Action(()=>
                    {
                        tpvm.OnActivatedWindow();
                    }));
            }

            
        }

        void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            // This handler only unregisters the window from the messenger.
            this.Dispose();
        }

        /// <summary>
        /// 释放资源的时候调用
        /// </summary>
        public void Dispose()
        {
            // Failures while unregistering are swallowed; if Application.Current is not an IApp,
            // the as-cast yields null and the resulting exception also ends up here.
            try
            {
                (Application.Current as Wpf.ModuleBase.IApp).Messager.Unregister(this);
            }
            catch (Exception)
            {

            }
        }

        public override void SetWindowFocus()
        {
            // Activates the window, moves keyboard focus to txtFocus, then passes the current
            // process id and the name "txtFocus" to ClickLeftMouse.
            wndTestProgram.Activate();
            txtFocus.Focus();
            int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
            Util.AutomationHelper.ClickLeftMouse(processId, "txtFocus");
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new MouseWheel event with the same device, timestamp and delta is raised from the
            // sender, so it starts routing again from that element.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        /// <summary>
        /// 当更改选中的设定点时，窗体中的焦点应设置到当前的设定点
        /// 从而可以使DataView中的行项目滚动到可见的位置
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any exception while locating or scrolling to the row is swallowed, so a selection
            // change never fails.
            try
            {
                if (!(this.DataContext is TemperatureSwitchTestProgramViewModel))
                {
                    return;
                }
                var vm = (this.DataContext as TemperatureSwitchTestProgramViewModel);
                
                // With no panels there is no set point to show; only the first panel's selection
                // is followed, whichever grid raised the event.
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                {
                    return;
                }
                var currentItem = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                var dataView = (DataGrid)sender;
                dataView.ScrollIntoView(currentItem);
            }
            catch (Exception)
            {
                //let it go
            }
            
        }

        /// <summary>
        /// 当面板的启用状态发生变化时，将同步子控件的启用状态
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Values that are not bool are ignored; a bool is passed on with the sender to
            // SetUIElementChildrenEnable.
            if (!(e.NewValue is System.Boolean))
            {
                return;
            }

            bool isEnabled = (System.Boolean)e.NewValue;
            Util.UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

        #endregion
        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var txt = sender as TextBox;
            // Focus moves to a text box as it turns enabled; a box turning disabled gets no
            // handling.
            if (txt != null && txt.IsEnabled)
            {
                txt.Focus();
            }
        }
        #region Helpers

        #endregion

        private void EnterDown(object sender, KeyEventArgs e)
        {
            // The event's key state is compared with the Return key's current state; on a match
            // the event is marked handled, so later handlers on the route skip it.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                e.Handled = true;

                ProcessUUTTestPanelViewModelBase uutTextPanel = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                // Only a panel that is calibrating advances; if the grid's DataContext is not a
                // ProcessUUTTestPanelViewModelBase, the handled key press has no further effect.
                if (uutTextPanel != null && uutTextPanel.IsCalibrating == true)
                {
                    uutTextPanel.NextCalPoint();
                }
            }
        }
    }
}
