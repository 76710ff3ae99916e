/*
 * Code-behind for the test-program window exported under the 2024 visualizer key, bound to
 * JJG272_2024_AneroidBarometerTestProgramViewModel. MEF creates a new instance for each request
 * because of the NonShared policy. The constructor registers with the messager so the clear-focus
 * message handler is reachable, and Loaded gives the view model its window before queuing
 * OnActivatedWindow. Return drives data entry across UUT panels during collection, the selection
 * handlers keep selected rows and items visible, and the message handler moves focus to a
 * hidden-purpose text box.
 */
namespace Cal2.Wpf.Modules.BarometerTestProgram.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.ComponentModel.Composition;

    using Cal2.Metro.Controls;

    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.Wpf.ModuleBase;
    using Cal2.DomainModel.Calibration;
    using Cal2.Windows.UI;
    using Cal2.Wpf.Modules.BarometerTestProgram.ViewModels;

    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using System.Windows.Interop;

    using System.Diagnostics;
    using System.Windows.Automation;
    using Cal2.Util;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
    using CalApplication = System.Windows.Application;

    using Cal2.Core;
    using Cal2.Wpf.ModuleBase.Messaging;

    [ExportUIVisualizer("Cal2UI_PressureTestProgram_AneroidBarometerTestProgram2024View")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class JJG272_2024_AneroidBarometerTestProgramView : MetroWindow
    {
        public JJG272_2024_AneroidBarometerTestProgramView()
        {
            this.InitializeComponent();
            (Application.Current as IApp).Messager.Register(this);
            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }
        /// <summary>
        /// Activates the window, focuses txtFocus, then passes this process's id and the element
        /// name txtFocus to AutomationHelper.ClickLeftMouse.
        /// </summary>
        public override void SetWindowFocus()
        {
            this.wndTestProgram.Activate();
            this.txtFocus.Focus();
            int processId = Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(processId, "txtFocus");
        }

        /// <summary>
        /// The view model must be a JJG272_2024 view model here; it gets MyWindow first, and
        /// OnActivatedWindow runs later through the dispatcher queue.
        /// </summary>
        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as JJG272_2024_AneroidBarometerTestProgramViewModel;
            vm.MyWindow = this;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
        }
       
        /// <summary>
        /// Outside CollectingData with the input panel open, every key-up is marked handled during
        /// tunnelling, so children never see it.
        /// </summary>
        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var vm = DataContext as JJG272_2024_AneroidBarometerTestProgramViewModel;
            if (vm != null &&
                vm.ProgramStatus == TestProgramStatus.CollectingData && vm.IsOpenDataInputPanel) 
            {
                if (e.Key == Key.Return)
                {
                    // When advancing leaves no focused UUT panel, the input is confirmed with
                    // ConfirmDataInput(false); other keys in this state pass through.
                    vm.GoNextDataInputDUT();
                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);

                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Handling the original and re-raising a copy from sender lets the wheel event route again
        /// from that element, unhandled.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The check uses the shared pressure base view model; only panel 0's
                // SelectedPressureSetPointData is scrolled into view, and an empty or null list
                // returns early.
                if (this.DataContext is PressureTestProgramBaseViewModel == false)
                    return;
                var vm = this.DataContext as PressureTestProgramBaseViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;
                var selectedItem = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                var datagrid = (DataGrid)sender;
                datagrid.ScrollIntoView(selectedItem);
            }
            catch
            {

            }
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The event's new value is applied to sender's children only when it is a bool.
            if (e.NewValue is bool == false)
                return;
            var hitTestVisible = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, hitTestVisible);
        }
        public TextBox TxtDataInputPanelFocus
        {
            get { return this.txtDataInputPanelFocus; }
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.DataContext is PressureTestProgramBaseViewModel == false)
                    return;
                var vm = this.DataContext as PressureTestProgramBaseViewModel;

                // ScrollIntoView runs only while the data-input panel is open and an item is
                // selected.
                if (!vm.IsOpenDataInputPanel)
                    return;

                var listbox = (ListBox)sender;
                if (listbox.SelectedItem != null)
                    listbox.ScrollIntoView(listbox.SelectedItem);
            }
            catch
            {

            }
        }

        /// <summary>
        /// The message object is ignored; the call forwards to the parameterless overload.
        /// </summary>
        [MessageMediatorTarget("CLEAR_DATAINPUT_FOCUS_MESSAGE")]
        public void ClearDataInputFocusMessage(ClearDataInputFocusMessage msg)
        {
            ClearDataInputFocusMessage();
        }
        public void ClearDataInputFocusMessage()
        {
            // TabIndex -1 is applied to each NumericUpDown found in the first Grid under
            // lboxUUTDataPanel; a missing grid skips this.
            var gd = MVVMViewHelper.FindFirstElementInVisualTree<Grid>(lboxUUTDataPanel);
            if (gd != null)
            {
                var nums = MVVMViewHelper.FindElementInVisualTree<NumericUpDown>(gd);
                if (nums != null)
                {
                    foreach (var num in nums)
                        num.TabIndex = -1;
                }
            }

            // Input focus and the flyout scope's logical focus are both set to
            // txtDataInputPanelFocus.
            Keyboard.Focus(txtDataInputPanelFocus);
            FocusManager.SetFocusedElement(DataInputFlyout, txtDataInputPanelFocus);
        }
    }
}
