/*
 * Code-behind for the general digital pressure gauge test program window; the NonShared policy
 * gives each import its own instance. On Loaded the window registers itself as MyWindow on its
 * GeneralTestProgramViewModel and queues OnActivatedWindow on the dispatcher. SetWindowFocus
 * activates the window and moves focus to the txtFocus box, with a simulated click on it. The key,
 * wheel and selection handlers turn user input into view model calls or grid scrolling.
 * IsEnabledChanged pushes a control's enabled state to its children through UIHelper.
 */
namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.ComponentModel.Composition;
    using Cal2.Device.Interfaces;
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;
    using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels;
    using System.Diagnostics;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Util;
    using System.Windows.Threading;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_DigitalPressureGaugeTestProgramView")]
    public partial class GeneralTestProgramView : MetroWindow
    {
        public GeneralTestProgramView()
        {
            //
            // Required to initialize variables
            //
            InitializeComponent();
            // The view model link is made in Loaded, not here in the constructor.
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as GeneralTestProgramViewModel;

            // From here on the view model can reach this window through MyWindow.
            vm.MyWindow = this;

            // Queued with BeginInvoke so OnActivatedWindow runs on the UI thread after the Loaded
            // handler has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
        }

        /// <summary>
        /// Brings the window forward, gives keyboard focus to txtFocus, then asks AutomationHelper
        /// to left-click the element named txtFocus in the current process. Activation comes first
        /// so that the focus and click land in this window.
        /// </summary>
        public override void SetWindowFocus()
        {
            this.wndTestProgram.Activate();
            this.txtFocus.Focus();
            int processId = Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(processId, "txtFocus");
        }


        /// <summary>
        /// Window-level tunnelling key-up filter. Only while data is being collected with the input
        /// panel open do keys get through, and Return is turned into a step to the next DUT.
        /// </summary>
        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var vm = this.DataContext as GeneralTestProgramViewModel;

            if (vm != null &&
                vm.ProgramStatus == TestProgramStatus.CollectingData &&
                vm.IsOpenDataInputPanel
                )
            {
                if (e.Key == Key.Return)
                {
                    // Step to the next DUT input. When that leaves no focused UUT panel, the entry
                    // round is confirmed by calling ConfirmDataInput with false.
                    vm.GoNextDataInputDUT();
                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);
                    // Return is consumed here, while other keys still reach the focused control.
                    e.Handled = true;
                }
            }
            else
            {
                // With no view model, another program status, or a closed panel, every key-up is
                // marked handled and goes no further.
                e.Handled = true;
            }
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the wheel event, with the same device, timestamp and delta, and re-raises it
            // as MouseWheelEvent with the sender as source. Marking the original handled leaves
            // the copy as the only live wheel event from the sender.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid sourceGrid;

            try
            {
                if (this.DataContext is GeneralTestProgramViewModel)
                {
                    var vm = this.DataContext as GeneralTestProgramViewModel;
                    // Without any UUT panel there is nothing selected to scroll to.
                    if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                        return;
                    // Scrolls the grid that raised the event to the first panel's selected
                    // pressure set point. A failure anywhere in this block is caught and ignored.
                    SetPointDataBase spd = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                    sourceGrid = (DataGrid)sender;
                    sourceGrid.ScrollIntoView(spd);
                }
            }
            catch { }
        }

        /// <summary>
        /// When a control's IsEnabled changes, the new value is handed to
        /// UIHelper.SetUIElementChildrenEnable together with that control. New values that are not
        /// bool are ignored.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool b = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, b);
            }
        }
    }
}
