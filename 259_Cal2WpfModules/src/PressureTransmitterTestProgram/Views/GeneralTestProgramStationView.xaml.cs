/*
 * Code-behind for a station window that hands itself to its view model once loaded and then routes
 * user input. Mouse-wheel events are re-raised so ancestors can scroll, and toolbar clicks set
 * logical focus. A child view's mask-start event moves focus to the toolbar's auto-recognition,
 * and Ctrl+arrow keys are forwarded to the view model together with the station scroll viewer. The
 * class is exported with a NonShared creation policy, so MEF creates a new window for each import.
 */
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using System.Windows.Automation;
using Cal2.Metro.Controls;
using System.Windows.Input;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.Views
{
    /// <summary>
    /// GeneralTestProgramStationView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    [ExportUIVisualizerAttribute("Cal2UI_PressureTestProgram_PressureTransmitterTestProgramStationView")]
    public partial class GeneralTestProgramStationView : MetroWindow
    {
        public GeneralTestProgramStationView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as JJG882_2019_TransmitterTestProgramViewModel;
            vm.MyWindow = this;
            // Queued on the dispatcher rather than called directly, so OnActivatedWindow runs only
            // after this Loaded handler has returned, with MyWindow already set.
            Dispatcher.BeginInvoke(new System.Action(() => { vm.OnActivatedWindow(); }));
        }
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            // The original wheel event is marked handled and a copy is raised from the sender as
            // MouseWheel, so it bubbles to the sender's ancestors instead of stopping at the inner
            // control.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            toolbar.AutoRecognizeDutInfoGotFocus();
        }

        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sets logical focus within this window's focus scope to the element that was clicked,
            // before the toolbar handles the click itself.
            System.Windows.Input.FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }

        private void wndTestProgramStation_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            PressureTestProgramBaseViewModel viewModel = DataContext as PressureTestProgramBaseViewModel;
            if (viewModel == null) return;
            // Modifiers must equal Control exactly, so Ctrl+Left calls
            // CtrlAndLeftShortcutKeyTrigger while Ctrl+Shift+Left or a plain Left does not.
            // e.Handled is never set here, so the key still travels on to other handlers.
            if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control &&
              (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down))
            {
                if (e.Key == Key.Left) viewModel.CtrlAndLeftShortcutKeyTrigger(stationScrollViewer);
                else if (e.Key == Key.Right) viewModel.CtrlAndRightShortcutKeyTrigger(stationScrollViewer);
                else if (e.Key == Key.Up) viewModel.CtrlAndUpShortcutKeyTrigger(stationScrollViewer);
                else if (e.Key == Key.Down) viewModel.CtrlAndDownShortcutKeyTrigger(stationScrollViewer);
            }
        }
    }
}
