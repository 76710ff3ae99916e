/*
 * Calibration data window for electric contact gauges that passes loading and key-up handling to
 * ucCalDataInput. It keeps the data grid scrolled to the first UUT panel's selected pressure set
 * point, cascades enable state to child elements, and opens a note popup from a button.
 * SetWindowFocus activates the window and forces focus onto txtFocus. Messenger registration
 * happens in the constructor, before the window is loaded.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Windows.UI;
using Cal2.Util;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Views
{
    /// <summary>
    /// Interaction logic for ISO17025_ElectricContactTestProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_ISO17025_ElectricContactPressureGaugeTestProgramView")]
    public partial class ISO17025_ElectricContactTestProgramView : Cal2.Metro.Controls.MetroWindow
    {
        public ISO17025_ElectricContactTestProgramView()
        {
            InitializeComponent();
            ((IApp)Application.Current).Messager.Register(this);
            this.Loaded += ISO17025_ElectricContactTestProgramView_Loaded;
        }

        /// <summary>
        /// Activation brings the window forward and Focus gives txtFocus keyboard focus. The
        /// automation helper is then given the current process id and the element name so it can
        /// send a left click to that element.
        /// </summary>
        public override void SetWindowFocus()
        {
            wndTestProgram.Activate();
            txtFocus.Focus();
            int p = System.Diagnostics.Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(p, "txtFocus");
        }

        private void ISO17025_ElectricContactTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }
        
        void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArgs.RoutedEvent = UIElement.MouseWheelEvent;
            eventArgs.Source = sender;
            // Marking the original handled and raising a copy from sender restarts the wheel
            // event's route at sender.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArgs);
        }
        /// <summary>
        /// Scrolls the grid that raised the change to the set point selected in the first UUT
        /// panel, whatever the grid's own selection is. A DataContext of another type, or a null or
        /// empty panel list, ends the handler without scrolling.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(base.DataContext is ISO17025_ElectricContactTestProgramViewModel))
                {
                    return;
                }
                ISO17025_ElectricContactTestProgramViewModel viewModel = base.DataContext as ISO17025_ElectricContactTestProgramViewModel;
                if (viewModel.UUTTestPanels == null || viewModel.UUTTestPanels.Count == 0)
                {
                    return;
                }
                SetPointDataBase selectItem = viewModel.UUTTestPanels[0].SelectedPressureSetPointData;
                // A sender that is not a DataGrid throws here, and like any other exception in
                // this handler it is swallowed by the empty catch.
                DataGrid sourceGrid = (DataGrid)sender;
                sourceGrid.ScrollIntoView(selectItem);
            }
            catch 
            {
                //DO NOTHING;
            }
        }

        /// <summary>
        /// Passes sender and the new IsEnabled value to UIHelper so child elements follow it; a new
        /// value that is not a bool is ignored.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
            {
                return;
            }
            bool enable = (bool)e.NewValue;

            UIHelper.SetUIElementChildrenEnable(sender, enable);
        }

        private void btnZeroErrorNote_Click(object sender, RoutedEventArgs e)
        {
            // FindName searches the namescope the button belongs to, so the popup must be named in
            // that scope; if it is missing or is not a NotePopup, nothing opens.
            NotePopup popup = (sender as Button).FindName("popupZeroErrorNote") as NotePopup;
            if (popup != null)
            {
                popup.IsOpen = true;
            }
        }
    }
}
