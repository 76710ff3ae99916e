/*
 * Code-behind for the ISO17025 version of the digital pressure gauge test program window; the
 * NonShared policy gives each import its own instance. Loaded passes the window to its
 * ISO17025_GeneralTestProgramViewModel as MyWindow and queues OnActivatedWindow. SetWindowFocus
 * activates the window and focuses txtFocus through a simulated click. The key-up, wheel and
 * grid-selection handlers read the DataContext as a GeneralTestProgramViewModel to drive data
 * entry and scrolling. IsEnabledChanged passes enabled state on to child elements.
 */
namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Views
{
    using Cal2.Metro;
    using Cal2.Util;
    using Cal2.Windows.UI;
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Cal2.Metro.Controls;
    using Cal2.Device.Interfaces;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels;
    using Cal2.Wpf.Modules.TestProgramBase;
    using System.Windows.Controls.Primitives;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_ISO17025_DigitalPressureGaugeTestProgramView")]
    public partial class ISO17025_GeneralTestProgramView : MetroWindow
    {
        public ISO17025_GeneralTestProgramView()
        {
            //
            // Required to initialize variables
            //
            InitializeComponent();
            // The view model is wired up in Loaded, not in the constructor.
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ISO17025_GeneralTestProgramViewModel;

            // Storing the window as MyWindow lets the view model reach it later.
            vm.MyWindow = this;

            // BeginInvoke defers OnActivatedWindow until the dispatcher has finished the current
            // Loaded work, still on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
        }

        /// <summary>
        /// Overrides the base focus hook. The window is activated, txtFocus gets keyboard focus,
        /// and AutomationHelper is asked to left-click the element named txtFocus within this
        /// process.
        /// </summary>
        public override void SetWindowFocus()
        {
            this.wndTestProgram.Activate();
            this.txtFocus.Focus();
            int processId = Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(processId, "txtFocus");
        }

        /// <summary>
        /// Tunnelling key-up handler for the window. It lets keys through only during
        /// CollectingData with the input panel open, and there it maps Return to stepping through
        /// the DUT inputs.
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
                    // Move input to the next DUT. If no UUT panel is left in focus,
                    // ConfirmDataInput(false) closes the entry round.
                    vm.GoNextDataInputDUT();
                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);
                    // Only Return is marked handled in this state, so typing still reaches the
                    // input fields.
                    e.Handled = true;
                }
            }
            else
            {
                // Any other state, including a missing view model, swallows every key-up at window
                // level.
                e.Handled = true;
            }
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the wheel movement as a new MouseWheelEvent from the sender, copying the
            // device, timestamp and delta. The original is marked handled before the copy is
            // raised.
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
                    // An empty or null panel list means there is no selected set point, so the
                    // method returns without scrolling.
                    if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                        return;
                    // Uses the first panel's selected pressure set point and scrolls the raising
                    // grid to it. Exceptions are swallowed, so a failed scroll changes nothing.
                    SetPointDataBase spd = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                    sourceGrid = (DataGrid)sender;
                    sourceGrid.ScrollIntoView(spd);
                }
            }
            catch { }
        }

        /// <summary>
        /// Forwards a bool IsEnabled change from the sender to UIHelper.SetUIElementChildrenEnable,
        /// so the sender's children follow its enabled state. Any other value type is ignored.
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
