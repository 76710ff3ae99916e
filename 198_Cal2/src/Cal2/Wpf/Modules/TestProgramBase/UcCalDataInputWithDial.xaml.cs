/*
 * Code-behind for a data entry control with a dial tool; it routes keyboard input during data
 * collection and decides where focus goes. The constructor registers the control with the
 * application messenger, and Dispose unregisters it when the view model raises CloseRequest.
 * GeneralTestProgramView_Loaded hands the window and dial to the view model. The key handlers then
 * either forward keys to the dial or step through the input items themselves.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Core;
using Cal2.Metro.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Linq;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcCalDataInput.xaml 的交互逻辑
    /// </summary>
    public partial class UcCalDataInputWithDial : System.Windows.Controls.UserControl, IDisposable
    {
        public UcCalDataInputWithDial()
        {
            InitializeComponent();
            (Application.Current as IApp).Messager.Register(this);
        }
        /// <summary>
        /// Must be called once DataContext holds a PressureTestProgramBaseViewModel; otherwise
        /// nothing is wired. OnActivatedWindow is queued on the dispatcher, so it runs after the
        /// current work finishes.
        /// </summary>
        public void GeneralTestProgramView_Loaded(Window window)
        {
            var tpvm = DataContext as PressureTestProgramBaseViewModel;
            if (tpvm != null)
            {
                tpvm.CloseRequest += vm_CloseRequest;
                tpvm.MyWindow = window;
                tpvm.DialControlInstance = dialTool;
                this.Dispatcher.BeginInvoke(() =>
                {
                    tpvm.OnActivatedWindow();
                });
            }
        }
        private void vm_CloseRequest(object sender, Cal2.Windows.Mvvm.CloseRequestEventArgs e)
        {
            this.Dispose();
        }
        /// <summary>
        /// Marks Return as handled at preview time when any NumericUpDown in the data list has
        /// keyboard focus, so that control never gets the key-down. The Return is then acted on in
        /// wndTestProgram_PreviewKeyUp.
        /// </summary>
        private void ucCalDataInput_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Grid datalistBoxGrid = MVVMViewHelper.FindFirstElementInVisualTree<Grid>(lboxUUTDataPanel) as Grid;
                List<NumericUpDown> nums = MVVMViewHelper.FindElementInVisualTree_Overall<NumericUpDown>(datalistBoxGrid);
                if (nums != null && nums.Count > 0)
                {
                    if (nums.Any(n => n.IsKeyboardFocusWithin)) e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Swallows every key-up unless the status is CollectingData and the input panel is open;
        /// the == test works because statuses are shared single instances. Within that state,
        /// converse calibration swallows the key, an enabled dial receives it, and otherwise Return
        /// commits the typed value and advances.
        /// </summary>
        public void wndTestProgram_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            PressureTestProgramBaseViewModel vm = this.DataContext as PressureTestProgramBaseViewModel;
            if (vm != null && vm.ProgramStatus == TestProgramStatus.CollectingData && vm.IsOpenDataInputPanel)
            {
                if (vm.CalibrationProfile != null && vm.CalibrationProfile.IsConverselyCalibration)
                {
                    e.Handled = true;
                }
                else if (!vm.DisableDialControl)
                {
                    dialTool.UserControl_PreviewKeyUp(sender, e);
                }
                else
                {
                    if (e.Key == Key.Return)
                    {
                        // Focus is moved away first, but the typed text is still read from the
                        // TextBox that raised the event. Text that does not parse as a double
                        // leaves the value unchanged, and the handler still advances to the next
                        // item.
                        ClearDataInputFocusMessage();
                        var txtUUTValue = e.OriginalSource as TextBox;
                        if (txtUUTValue != null)
                        {
                            var tmpTxt = txtUUTValue.Text;
                            double outvalue;
                            if (double.TryParse(tmpTxt, out outvalue))
                            {
                                vm.SetCurrentNumericUpDownValue(outvalue);
                            }
                        }
                        vm.GoNextDataInputItem();
                        // No focused panel and an index of -1 after advancing means no item is
                        // left, so the input is confirmed.
                        if (vm.DialControlFocusUUTPanel == null && vm.CurrentNumericUpDownIndex == -1) vm.ConfirmDataInput(false);
                        e.Handled = true;
                    }
                }
            }
            else
            {
                e.Handled = true;
            }
        }
        [MessageMediatorTarget("CLEAR_DATAINPUT_FOCUS_MESSAGE")]
        public void ClearDataInputFocusMessage(ClearDataInputFocusMessage msg)
        {
            ClearDataInputFocusMessage();
        }
        /// <summary>
        /// Sets TabIndex to -1 on each NumericUpDown in the data list, then gives both keyboard
        /// focus and the flyout's logical focus to txtDataInputPanelFocus.
        /// </summary>
        public void ClearDataInputFocusMessage()
        {
            var datalistBoxGrid = MVVMViewHelper.FindFirstElementInVisualTree<Grid>(lboxUUTDataPanel);
            if (datalistBoxGrid != null)
            {
                var nums = MVVMViewHelper.FindElementInVisualTree<NumericUpDown>(datalistBoxGrid);
                if (nums != null)
                {
                    foreach (var num in nums) num.TabIndex = -1;
                }
            }
            Keyboard.Focus(txtDataInputPanelFocus);
            FocusManager.SetFocusedElement(DataInputFlyout, txtDataInputPanelFocus);
        }
        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(DataContext is PressureTestProgramBaseViewModel)) return;
                var vm = DataContext as PressureTestProgramBaseViewModel;
                if (!vm.IsOpenDataInputPanel) return;
                var lb = (ListBox)sender;
                if (lb.SelectedItem != null)
                    lb.ScrollIntoView(lb.SelectedItem);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Any exception from unregistering is swallowed, including the one raised when
        /// Application.Current is not an IApp.
        /// </summary>
        public void Dispose()
        {
            try
            {
                (Application.Current as IApp).Messager.Unregister(this);
            }
            catch
            {

            }
        }

        private void nudUUTValue_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is NumericUpDown)
            {
                ClearDataInputFocusMessage();
            }
        }
    }
}
