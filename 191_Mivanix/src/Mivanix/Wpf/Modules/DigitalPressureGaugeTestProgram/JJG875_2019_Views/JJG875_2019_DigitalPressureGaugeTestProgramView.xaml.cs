/*
 * Code-behind for the JJG 875-2019 digital pressure gauge test window. It links the window to its
 * view model and passes keyboard, selection, mouse wheel and enable events on to it or to child
 * controls. On load, the view model gets the window and then a deferred activation call. While
 * data is being collected with the input panel open, Return moves input from one device to the
 * next and confirms at the end. Every other key-up is marked handled.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.JJG875_2019_ViewModels;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram;


namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.JJG875_2019_Views
{
    /// <summary>
    /// 数字压力计校准程序，标准国标JJG 875－2019
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_JJG875_2019_DigitalPressureGauge")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class JJG875_2019_DigitalPressureGaugeTestProgramView : MetroWindow
    {
        public JJG875_2019_DigitalPressureGaugeTestProgramView()
        {
            InitializeComponent();

            // The view model is only reached once Loaded fires, because that is when DataContext
            // is read.
            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as JJG875_2019_DigitalPressureGaugeTestProgramViewModel;
            vm.MyWindow = this;
            // BeginInvoke queues OnActivatedWindow on the dispatcher, so it runs after the Loaded
            // handling has finished.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
        }

        public override void SetWindowFocus()
        {
            // The window is activated first, then keyboard focus is placed on txtFocus.
            wndTestProgram.Activate();
            txtFocus.Focus();

            int processId = Process.GetCurrentProcess().Id;
            // A left click is then simulated on the element named "txtFocus" in this process.
            AutomationHelper.ClickLeftMouse(processId, "txtFocus");
        }


        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var viewModel = this.DataContext as JJG875_2019_DigitalPressureGaugeTestProgramViewModel;
            // Return is only acted on while data is being collected and the input panel is open.
            // In every other state the key-up is marked handled, so it does not reach the window's
            // controls.
            if (viewModel != null && viewModel.ProgramStatus == TestProgramStatus.CollectingData
                && viewModel.IsOpenDataInputPanel)
            {
                if (e.Key == Key.Return)
                {
                    // This moves input to the next device panel. A null CurrentFocusUUTPanel
                    // afterwards means the last one was passed, so input is confirmed with false.
                    viewModel.GoNextDataInputDUT();
                    ////没有下个焦点目标了，则表示已经到最后，开始确保确认数据并关闭输入窗体
                    if (viewModel.CurrentFocusUUTPanel == null)
                    {
                        viewModel.ConfirmDataInput(false);
                    }
                    // Marking Return as handled keeps it from also reaching the focused control.
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        #region ScrollIntoView



        /// <summary>
        /// Stops the original wheel event and raises a copy of it from the sender, so it routes
        /// again from there up the tree.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs newEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            newEvent.RoutedEvent = UIElement.MouseWheelEvent;
            newEvent.Source = sender;

            e.Handled = true;
            (sender as UIElement).RaiseEvent(newEvent);
        }

        #endregion

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is JJG875_2019_DigitalPressureGaugeTestProgramViewModel))
                    return;
                var viewModel = this.DataContext as JJG875_2019_DigitalPressureGaugeTestProgramViewModel;

                // Without panels there is no selected set point to scroll to.
                if (viewModel.UUTTestPanels == null || viewModel.UUTTestPanels.Count == 0)
                    return;
                // Only the first panel's selected set point decides the scroll target.
                SetPointDataBase curSetPointData = viewModel.UUTTestPanels[0].SelectedPressureSetPointData;

                var _dataGrid = (DataGrid)sender;

                //将表格滚动到指定行,在用碳作软件中，当Redo时，CollectionChanged里只执行了Reset，不是 Replace，因此需要使用SelectionChanged事件进行滚动处理。
                _dataGrid.ScrollIntoView(curSetPointData);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the new enabled state to the sender's children through UIHelper. A value that is
        /// not a bool is ignored.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
                return;
            var IsEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        }
    }
}
