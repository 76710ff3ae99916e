/*
 * Code-behind for a WPF window that passes keyboard, mouse-wheel, selection and focus events to
 * its DataContext view model. On load the window gives itself to the ISO17025 view model and
 * queues that model's activation. Enter steps through DUT data input while data is being
 * collected, and Ctrl+arrow keys are handed to the pressure base view model along with the station
 * scroll viewer. Each handler casts the DataContext to its own view model type: the ISO17025, the
 * general or the pressure base model.
 */
using System;
using System.ComponentModel.Composition;

using Cal2.Wpf.Helpers;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

using Cal2.DomainModel.Calibration.SetPointData;




namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ISO17025Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_ISO17025_PressureTransmitterTestProgramStationView")]
    /// <summary>
    /// GeneralTestProgramStationView.xaml 的交互逻辑
    /// </summary>
    public partial class ISO17025_GeneralTestProgramStationView : Cal2.Metro.Controls.MetroWindow
    {
        public ISO17025_GeneralTestProgramStationView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);

        }
        
        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ISO17025_GeneralTestProgramViewModel vm = this.DataContext as ISO17025_GeneralTestProgramViewModel;
            vm.MyWindow = this;

            // BeginInvoke queues activation on the dispatcher, so OnActivatedWindow runs after
            // this Loaded handler returns rather than inside it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
        }
      

        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
             //回车键用来切换数据输入的DUT
            ISO17025_GeneralTestProgramViewModel vm = this.DataContext as ISO17025_GeneralTestProgramViewModel;

            // Outside data collection, or with the input panel closed, the else branch marks every
            // key-up handled.
            if (vm != null && vm.ProgramStatus == TestProgramStatus.CollectingData && vm.IsOpenDataInputPanel)
            {
                if (e.Key == Key.Return)
                {
                    // After advancing, a null CurrentFocusUUTPanel means there is no next DUT, so
                    // input is confirmed with false.
                    vm.GoNextDataInputDUT();

                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);

                    // Marking Enter handled keeps it from reaching the focused input control.
                    e.Handled = true;
                }
                else
                {
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel event is re-raised from the scroll viewer as a fresh bubbling MouseWheel,
            // and the original preview event is marked handled, so the page does not scroll twice.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            // Setting Source to the sender makes handlers of the new event see the scroll viewer
            // as the source.
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any exception during the cast, lookup or scroll is caught and ignored.
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel))
                    return;

                GeneralTestProgramViewModel vm = this.DataContext as GeneralTestProgramViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) return;

                // The row to scroll to always comes from the first UUT panel, whichever grid
                // raised the event.
                SetPointDataBase selectedRow = vm.UUTTestPanels[0].SelectedPressureSetPointData;

                DataGrid dataGridView = (DataGrid)sender;
                dataGridView.ScrollIntoView(selectedRow);
            }
            catch 
            {
            }
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            // When the camera view's mask starts, focus moves to the toolbar's auto-recognize
            // input.
            toolbar.AutoRecognizeDutInfoGotFocus() ;
        }

        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //UUT面板的输入框失去焦点
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }
      

        private void wndTestProgramStation_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            PressureTestProgramBaseViewModel vm = this.DataContext as PressureTestProgramBaseViewModel;
            if (vm == null)  return;

            // The equality check needs Control alone, so Ctrl+Shift+arrow does not match. The
            // event is not marked handled, so the arrows still reach other controls.
            if( Keyboard.Modifiers == ModifierKeys.Control
                && (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down))
            {
                if (e.Key == Key.Left)
                    vm.CtrlAndLeftShortcutKeyTrigger(stationScrollViewer);
                else if (e.Key == Key.Right)
                    vm.CtrlAndRightShortcutKeyTrigger(stationScrollViewer);
                else if (e.Key == Key.Up)
                    vm.CtrlAndUpShortcutKeyTrigger(stationScrollViewer);
                else if (e.Key == Key.Down)
                    vm.CtrlAndDownShortcutKeyTrigger(stationScrollViewer);
            }
        }
    }
}
