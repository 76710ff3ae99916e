/*
 * Code-behind for a precise pressure gauge test window. It hands the window and its key releases
 * to the embedded ucCalDataInput control, and keeps the set-point grid on the set point selected
 * in the first UUT panel. It also re-raises wheel input and pushes enabled state down to child
 * elements. SetWindowFocus returns keyboard focus to txtFocus.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Views
{
    /// <summary>
    /// PrecisePressureGaugeTestProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureTestProgram_PrecisePressureGaugeTestProgramView")]
    public partial class PrecisePressureGaugeTestProgramView : Cal2.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Registers the window with the application's messenger after InitializeComponent, then
        /// waits for Loaded before setting up the data-input control.
        /// </summary>
        public PrecisePressureGaugeTestProgramView()
        {
            InitializeComponent();
            ((Application.Current as IApp).Messager).Register(this);
            this.Loaded += new RoutedEventHandler(PrecisePressureGaugeTestProgramView_Loaded);
        }

        /// <summary>
        /// Activates the window and focuses txtFocus, then passes the current process id and the
        /// name txtFocus to AutomationHelper.ClickLeftMouse.
        /// </summary>
        public override void SetWindowFocus()
        {
            this.wndTestProgram.Activate();
            this.txtFocus.Focus();
            int num = Process.GetCurrentProcess().Id;
            Cal2.Util.AutomationHelper.ClickLeftMouse(num, "txtFocus");
        }

        #region OthersPatch

        #region AirDataInputComplete

        /// <summary>
        /// The data-input control receives the whole window only after Loaded fires, when its
        /// elements are in place.
        /// </summary>
        private void PrecisePressureGaugeTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            this.ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }

        /// <summary>
        /// Preview key events tunnel down from the window, so the data-input control sees each key
        /// release first.
        /// </summary>
        private void wndTestProgram_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        #region UcCalDataInputAirDataInput

        /// <summary>
        /// Marks the incoming wheel event handled so that it stops routing. In its place, a copy
        /// with the same device, timestamp and delta is raised from sender as a bubbling MouseWheel
        /// event.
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
        /// exception, such as a sender that is not a DataGrid, is swallowed.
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

        /// <summary>
        /// Non-bool values are ignored; otherwise the new IsEnabled value is handed to
        /// UIHelper.SetUIElementChildrenEnable for the sender.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
            {
                return;
            }
            bool isNotEdit = (bool)e.NewValue;
            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, isNotEdit);
        }

        #endregion UcCalDataInputAirDataInput

        #endregion AirDataInputComplete
        #endregion OthersPatch
    }
}
