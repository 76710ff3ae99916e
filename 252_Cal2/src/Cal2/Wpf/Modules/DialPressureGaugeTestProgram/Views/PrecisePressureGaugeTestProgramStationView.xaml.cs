/*
 * Code-behind for a test station window. It hands the window and its key releases to the embedded
 * ucCalDataInput control, keeps the set-point grid on the first UUT panel's selection, and
 * re-raises wheel input. A press on the toolbar moves logical focus to the pressed element. When
 * the info and camera view raises OnMaskStart, the toolbar's AutoRecognizeDutInfoGotFocus is
 * called.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Views
{
    /// <summary>
    /// PrecisePressureGaugeTestProgramStationView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureTestProgram_PrecisePressureGaugeTestProgramStationView")]
    public partial class PrecisePressureGaugeTestProgramStationView : Cal2.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Registers the window with the application's messenger after InitializeComponent, then
        /// waits for Loaded before setting up the data-input control.
        /// </summary>
        public PrecisePressureGaugeTestProgramStationView()
        {
            InitializeComponent();
            ((Application.Current as IApp).Messager).Register(this);
            this.Loaded += new RoutedEventHandler(PrecisePressureGaugeTestProgramStationView_Loaded);
        }

        #region OthersPatch

        #region AirDataInputComplete

        /// <summary>
        /// The data-input control receives the whole window only once it has loaded.
        /// </summary>
        private void PrecisePressureGaugeTestProgramStationView_Loaded(object sender, RoutedEventArgs e)
        {
            this.ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }

        /// <summary>
        /// Reuses the data-input control's key handler for this window's tunnelling key releases,
        /// so it sees each one before inner elements handle it.
        /// </summary>
        private void wndTestProgramStation_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        #region UcCalDataInputAirDataInput

        /// <summary>
        /// Marks the incoming wheel event handled and raises a copy with the same device, timestamp
        /// and delta from sender as a bubbling MouseWheel event.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        /// <summary>
        /// Requires a PrecisePressureGaugeTestProgramViewModel as DataContext. Only the first UUT
        /// panel's selected set point is scrolled to, an empty panel list returns early, and any
        /// exception is swallowed.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels.PrecisePressureGaugeTestProgramViewModel))
                {
                    return;
                }
                Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels.PrecisePressureGaugeTestProgramViewModel viewModel = this.DataContext as Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels.PrecisePressureGaugeTestProgramViewModel;
                if (viewModel.UUTTestPanels == null || viewModel.UUTTestPanels.Count == 0)
                {
                    return;
                }
                DomainModel.Calibration.SetPointData.SetPointDataBase setPointData = viewModel.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid dataGrid = (DataGrid)sender;
                dataGrid.ScrollIntoView(setPointData);
            }
            catch
            {
            }
        }

        #endregion UcCalDataInputAirDataInput

        /// <summary>
        /// Sets the pressed element as the focused element in this window's focus scope. The press
        /// is left unhandled, so the toolbar still receives the click.
        /// </summary>
        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }

        #endregion AirDataInputComplete

        /// <summary>
        /// Moves focus to the toolbar's auto-recognition input when the info and camera view raises
        /// OnMaskStart.
        /// </summary>
        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            toolbar.AutoRecognizeDutInfoGotFocus();
        }
        #endregion OthersPatch
    }
}
