/*
 * Code-behind for the main test program window, exported to the UI visualizer and created fresh
 * for each request. It links the window to its view model on Loaded and forces keyboard focus. It
 * uses Enter to step through manual DUT data entry, keeps the data grid scrolled to the selected
 * set point and passes enabled state and wheel scrolling on to child elements.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Windows.Input;
using Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.ViewModels;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.Views
{
    /// <summary>
    /// AtmosphericPressureSensorTestProgramView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_AtmosphericPressureSensor")]
    public partial class AtmosphericPressureSensorTestProgramView
    {
        public AtmosphericPressureSensorTestProgramView()
        {
            InitializeComponent();
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PressureTestProgramBaseViewModel;
            vm.MyWindow = this;

            Dispatcher.BeginInvoke(new Action(() =>
                {
                    vm.OnActivatedWindow();
                }));
        }

        /// <summary>
        /// Focus is forced in three steps: activate the window, focus txtFocus, then simulate a
        /// left click on that control through AutomationHelper, using the current process id.
        /// </summary>
        public override void SetWindowFocus()
        {
            wndTestProgram.Activate();
            txtFocus.Focus();
            int processid = System.Diagnostics.Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(processid,"txtFocus");
        }

        /// <summary>
        /// Key handling is active only while data is being collected with the input panel open.
        /// Enter moves to the next DUT; when no panel is left to focus, input is confirmed with
        /// false. Other keys pass through in that state, while in every other state all key-ups are
        /// marked handled.
        /// </summary>
        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var dataContext = DataContext as AtmosphericPressureSensorTestProgramViewModel;
            //触发光标
            if (dataContext != null
                && dataContext.ProgramStatus == TestProgramStatus.CollectingData
                && dataContext.IsOpenDataInputPanel)
            {
                if (e.Key == Key.Return)
                {
                    dataContext.GoNextDataInputDUT();

                    if (dataContext.CurrentFocusUUTPanel == null)
                    {
                        dataContext.ConfirmDataInput(false);
                    }

                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }

        }

        /// <summary>
        ///  鼠标滚动消息传递
        /// </summary>
        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            //决解滚动列表和填充列表的 鼠标滚动条事件冲突
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        }

        /// <summary>
        /// The grid scrolls to the selected set point of the first UUT panel only. The method
        /// returns early for another view model or an empty panel list, and any exception is
        /// discarded.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is AtmosphericPressureSensorTestProgramViewModel)) return;

                var vm = this.DataContext as AtmosphericPressureSensorTestProgramViewModel;

                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;

                var item = vm.UUTTestPanels[0].SelectedPressureSetPointData;

                var view = (DataGrid)sender;
                view.ScrollIntoView(item);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Changes to IsEnabled are forwarded to the element's children whenever the new value is a
        /// bool.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool)) return;
            var val = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, val);
        }
    }
}
