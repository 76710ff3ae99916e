/*
 * Code-behind for the main test program window, which MEF creates anew for each import and which
 * registers with the application messenger when built. Loading and Enter-key handling go to
 * ucCalDataInput, and the data grid scrolls to the first panel's selected set point. Enabled state
 * changes are pushed down to child elements, and a button opens its named note popup.
 * SetWindowFocus activates the window and clicks its hidden focus box to bring input there.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Views
{
    // <summary>
    // GeneralTestProgramView.xaml 的交互逻辑
    // </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_PressureRegulatorWithFlowmeterTestProgramView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class GeneralTestProgramView : MetroWindow
    {
        public GeneralTestProgramView()
        {
            InitializeComponent();
            (Application.Current as IApp).Messager.Register(this);
            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }

        public override void SetWindowFocus()
        {
            // Activates the window and focuses txtFocus, then sends a simulated left click to the
            // element of that name in the current process, found by its process id.
            wndTestProgram.Activate();
            txtFocus.Focus();
            var pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(pid, "txtFocus");
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }

        //完成回车进入下一步操作
        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        // 阻止滚轮事件
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Raises a copy with the same device, timestamp and delta from sender, with sender as
            // its source.
            var cent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            cent.RoutedEvent = MouseWheelEvent;
            cent.Source = sender;
            (sender as UIElement).RaiseEvent(cent);
        }

        // 实现对数据采集面板的自动刷新
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Returns without scrolling unless the data context is the pressure view model and
                // it has at least one panel. Only the selection of panel 0 is followed.
                if (!(this.DataContext is PressureTestProgramBaseViewModel)) return;
                PressureTestProgramBaseViewModel viewmodel = this.DataContext as PressureTestProgramBaseViewModel;
                if (viewmodel.UUTTestPanels == null || viewmodel.UUTTestPanels.Count == 0) return;
                SetPointDataBase item = viewmodel.UUTTestPanels[0].SelectedPressureSetPointData;
                // Any failure here, such as a sender that is not a DataGrid, is swallowed by the
                // empty catch.
                DataGrid grid = (DataGrid)sender;
                grid.ScrollIntoView(item);
            }
            catch { }

        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is typed as object; a value that is not a bool leaves the children
            // unchanged.
            if (!(e.NewValue is Boolean)) return;
            bool isEnable = (bool)e.NewValue;
             UIHelper.SetUIElementChildrenEnable(sender, isEnable);
       }

        private void btnZeroErrorNote_Click(object sender, RoutedEventArgs e)
        {
            // Looks the popup up by name in the button's name scope; if none is found, the click
            // does nothing.
            NotePopup notePopup = (sender as Button).FindName("popupZeroErrorNote") as NotePopup;
            if (notePopup != null) notePopup.IsOpen = true;
        }
    }
}
