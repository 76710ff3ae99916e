/*
 * Code-behind for a pressure gauge test window, exported as non-shared so that each request gets a
 * new instance. It hands the window and its key releases to the embedded ucCalDataInput control,
 * keeps the set-point grid on the first UUT panel's selection, and re-raises wheel input. It also
 * pushes enabled state down to child elements and opens the zero-error note popup. SetWindowFocus
 * returns keyboard focus to txtFocus.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Views
{
    /// <summary>
    /// GeneralTestProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureTestProgram_DialPressureGaugeTestProgramView"), PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public partial class GeneralTestProgramView : Cal2.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Registers the window with the application's messenger after InitializeComponent, then
        /// waits for Loaded before setting up the data-input control.
        /// </summary>
        public GeneralTestProgramView()
        {
            InitializeComponent();
            ((Application.Current as IApp).Messager).Register(this);
            Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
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
        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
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
        /// Accepts any DataContext that is a PressureTestProgramBaseViewModel or derives from it.
        /// Only the first UUT panel's selected set point is scrolled to, an empty panel list
        /// returns early, and any exception is swallowed.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is Cal2.Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel))
                {
                    return;
                }
                Cal2.Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel viewModel = this.DataContext as Cal2.Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel;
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
