/*
 * Code-behind for an electric contact pressure gauge test window. It hands the window and its key
 * releases to the embedded ucCalDataInput control, and keeps the set-point grid on the set point
 * selected in the first UUT panel. It also re-raises wheel input, pushes enabled state down to
 * child elements and opens the zero-error note popup. SetWindowFocus returns keyboard focus to
 * txtFocus.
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
    /// ElectricContactPressureGaugeTestProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureTestProgram_ElectricContactPressureGaugeTestProgramView")]
    public partial class ElectricContactPressureGaugeTestProgramView : Cal2.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Registers the window with the application's messenger after InitializeComponent, then
        /// waits for Loaded before setting up the data-input control.
        /// </summary>
        public ElectricContactPressureGaugeTestProgramView()
        {
            InitializeComponent();
            ((Application.Current as IApp).Messager).Register(this);
            this.Loaded += new RoutedEventHandler(ElectricContactPressureGaugeTestProgramView_Loaded);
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

        private void ElectricContactPressureGaugeTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            this.ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }

        /// <summary>
        /// Preview key events tunnel down from the window, so the data-input control sees each key
        /// release before inner elements handle it.
        /// </summary>
        private void wndTestProgram_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        #region UcCalDataInputAirDataInput

        /// <summary>
        /// Re-raises a copy of the wheel event from sender as a bubbling MouseWheel event, keeping
        /// the same device, timestamp and delta. The incoming event is not marked handled here, so
        /// it also continues along its own route.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        /// <summary>
        /// Only the set point selected in the first UUT panel is scrolled to. A different
        /// DataContext type or an empty panel list returns early, and any exception, such as a
        /// sender that is not a DataGrid, is swallowed.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels.ElectricContactPressureGaugeTestProgramViewModel))
                {
                    return;
                }
                Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels.ElectricContactPressureGaugeTestProgramViewModel viewModel = this.DataContext as Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels.ElectricContactPressureGaugeTestProgramViewModel;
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

        /// <summary>
        /// FindName searches the clicked button's namescope. If no NotePopup with that name is
        /// found, the click does nothing.
        /// </summary>
        private void btnZeroErrorNote_Click(object sender, RoutedEventArgs e)
        {
            Cal2.Wpf.ModuleBase.Controls.NotePopup notePopup = (sender as Button).FindName("popupZeroErrorNote") as Cal2.Wpf.ModuleBase.Controls.NotePopup;
            if (notePopup != null) { notePopup.IsOpen = true; }
        }
        #endregion UcCalDataInputAirDataInput

        #endregion AirDataInputComplete
        #endregion OthersPatch
    }
}
