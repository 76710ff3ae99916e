/*
 * Code-behind for a temperature transmitter test program window, exported under a UI visualizer
 * key, that connects the window to its view model and handles focus, scrolling and keyboard input.
 * On Loaded it subscribes to CloseRequest, gives the view model this window and queues
 * OnActivatedWindow on the dispatcher; a close request unregisters the window from the application
 * messenger. SetWindowFocus acts only when there is no process view model or the program has
 * finished, and text boxes take focus on enabling only while enableEditDisplayValuecbx is checked.
 * Enter in a grid advances a calibrating panel to its next calibration point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.UI;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// TemperatureTransmitterTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_TemperatureTransmitterView")]
    public partial class TemperatureTransmitterTestProgramView : MetroWindow
    {
        #region Fields


        #endregion

        #region Constructors

        public TemperatureTransmitterTestProgramView()
        {
            InitializeComponent();
            // DataContext is read in the Loaded handler, so view model wiring happens there and
            // not in the constructor.
            Loaded += new RoutedEventHandler(TemperatureTransmitterTestProgramView_Loaded);
        }

        #endregion

        #region Methods  事件相关

        private void TemperatureTransmitterTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ViewModel;
            if (vm != null)
            {
                vm.CloseRequest += new EventHandler<CloseRequestEventArgs>(vm_CloseRequest);
                // MyWindow is assigned before OnActivatedWindow is queued, so it is set by the
                // time the queued call runs.
                var tpvm = vm as TemperatureTransmitterTestProgramViewModel;

                //激活窗体时，将焦点放到第一个文本框上。
                tpvm.MyWindow = this;
                // BeginInvoke defers OnActivatedWindow until after this Loaded handler returns,
                // instead of running it inline.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    tpvm.OnActivatedWindow();
                }));
            }


        }

        void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            // A close request results only in unregistering from the messenger.
            Dispose();
        }

        /// <summary>
        /// 释放资源的时候调用
        /// </summary>
        public void Dispose()
        {
            // Any failure while unregistering is swallowed, including the one raised when
            // Application.Current is not an IApp and the as-cast gives null.
            try
            {
                (Application.Current as Wpf.ModuleBase.IApp).Messager.Unregister(this);
            }
            catch
            {

            }
        }
        /// <summary>
        /// 获取焦点
        /// </summary>
        public override void SetWindowFocus()
        {
            var vm = DataContext as TestProgramBase.ViewModels.ProcessTestProgramBaseViewModel;
            // Focus is taken only when the DataContext is not a ProcessTestProgramBaseViewModel or
            // its ProgramStatus is Finished; while the program runs, focus is left alone.
            if (vm != null && vm.ProgramStatus != TestProgramStatus.Finished) return;
            wndTestProgram.Activate();
            txtFocus.Focus();
            int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
            // After activating the window and focusing txtFocus, the current process id and the
            // name "txtFocus" are passed to ClickLeftMouse.
            Util.AutomationHelper.ClickLeftMouse(processId, "txtFocus");
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel data is copied into a fresh MouseWheel event raised from the sender, so
            // routing starts again at that element.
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
            // Exceptions from locating or scrolling to the row are swallowed.
            try
            {
                if (!(this.DataContext is TemperatureTransmitterTestProgramViewModel)) return;
                var vm = (this.DataContext as TemperatureTransmitterTestProgramViewModel);

                // Only the first panel's selected set point is scrolled into view; with no panels
                // the handler returns.
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) return;
                var currentItem = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                var dataView = (DataGrid)sender;
                dataView.ScrollIntoView(currentItem);
            }
            catch
            {
                //let it go
            }

        }

        /// <summary>
        /// 当面板的启用状态发生变化时，将同步子控件的启用状态
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Non-bool values are ignored; a bool is handed with the sender to
            // SetUIElementChildrenEnable.
            if (!(e.NewValue is System.Boolean)) return;

            bool isEnabled = (System.Boolean)e.NewValue;
            Util.UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }

        #endregion
        private void txtIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var txt = sender as TextBox;
            // An enabled text box takes focus only while enableEditDisplayValuecbx is checked;
            // IsChecked being false or null skips it.
            if (txt != null && txt.IsEnabled && enableEditDisplayValuecbx.IsChecked == true)
                txt.Focus();
        }
        #region Helpers

        #endregion

        private void EnterDown(object sender, KeyEventArgs e)
        {
            // When the event's key state equals the Return key's current state, the event is
            // marked handled so later handlers on the route skip it.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                e.Handled = true;
                // The grid's DataContext must be a ProcessUUTTestPanelViewModelBase that is
                // calibrating; otherwise the handled key press does nothing more.
                ProcessUUTTestPanelViewModelBase uutTextPanel = (sender as DataGrid).DataContext as ProcessUUTTestPanelViewModelBase;
                if (uutTextPanel != null && uutTextPanel.IsCalibrating == true)
                {
                    uutTextPanel.NextCalPoint();
                }
            }
        }
    }
}
