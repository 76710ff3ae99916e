/*
 * Code-behind for a test program station window; the NonShared policy gives each import its own
 * instance. On Loaded the window hands itself to its JJG875_2019 view model and queues that
 * model's OnActivatedWindow on the dispatcher. The keyboard, wheel and grid-selection handlers
 * read the same DataContext as a GeneralTestProgramViewModel. Return moves data entry to the next
 * DUT, and selecting a row scrolls the grid to the first panel's selected set point. Two more
 * handlers pass focus to the toolbar and to elements clicked on it.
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
    using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.JJG875_2019_ViewModels;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Util;
    using System.Windows.Threading;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_DigitalPressureGaugeTestProgramStationView")]
    public partial class GeneralTestProgramStationView : MetroWindow
    {
        public GeneralTestProgramStationView()
        {
            this.InitializeComponent();
            // Linking to the view model is deferred to the Loaded event rather than done in the
            // constructor.
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as JJG875_2019_DigitalPressureGaugeTestProgramViewModel;

            // The view model keeps this window as MyWindow, so it can reach the window from here
            // on.
            vm.MyWindow = this;

            // BeginInvoke queues OnActivatedWindow instead of calling it directly, so it runs on
            // the UI thread after the current Loaded handling has returned.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
        }

        /// <summary>
        /// Tunnelling key-up filter for the whole window. During data collection with the input
        /// panel open, Return steps through the DUT inputs. In every other state all key-ups are
        /// swallowed.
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
                    // Advance to the next DUT's input. Once no UUT panel holds focus, the entered
                    // data is confirmed, with false passed to ConfirmDataInput.
                    vm.GoNextDataInputDUT();
                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);
                    // Only Return is consumed; other keys keep travelling to the focused input
                    // control while the panel is open.
                    e.Handled = true;
                }
            }
            else
            {
                // Reached when there is no view model, the status is not CollectingData, or the
                // panel is closed; every key-up is then marked handled before it reaches the
                // controls below.
                e.Handled = true;
            }
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Builds a copy of the wheel event with the same device, timestamp and delta and
            // raises it as MouseWheelEvent from the sender. The original is marked handled first,
            // so only the copy carries on from the sender.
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
                    // With no UUT panels there is no selected set point to bring into view, so the
                    // grid is left as it is.
                    if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                        return;
                    // Only the first panel's SelectedPressureSetPointData is used, and the grid
                    // that raised the event scrolls to that item. Any exception is caught and
                    // ignored, leaving the scroll position unchanged.
                    SetPointDataBase spd = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                    sourceGrid = (DataGrid)sender;
                    sourceGrid.ScrollIntoView(spd);
                }
            }
            catch { }
        }



        /// <summary>
        /// When the DUT info and camera station view raises OnMaskStart, the toolbar's
        /// AutoRecognizeDutInfoGotFocus is called.
        /// </summary>
        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            toolbar.AutoRecognizeDutInfoGotFocus();
        }

        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moves the window's logical focus to the clicked element. If the source is not a
            // FrameworkElement, the cast yields null and the window's focused element is cleared.
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }
    }
}
