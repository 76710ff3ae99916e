/*
 * Code-behind for a window exported as a UI visualizer and created fresh for each request. On load
 * it hands itself to its GeneralTestProgramViewModel, and it forwards recalibration clicks to that
 * view model. The rest is layout glue: re-raising mouse wheel events, resizing a UniformGrid's
 * column count, and keeping a popup tooltip open while the pointer moves from the reference info
 * onto it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.Views
{
    /// <summary>
    /// GeneralTestProgramView.xaml 的交互逻辑
    /// </summary>
    [System.ComponentModel.Composition.PartCreationPolicy
    (System.ComponentModel.Composition.CreationPolicy.NonShared), Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureTestProgram_DigitalMultimeterTestProgramView")]
    public partial class GeneralTestProgramView : Cal2.Metro.Controls.MetroWindow
    {
        public GeneralTestProgramView()
        {
            this.InitializeComponent();
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already be a GeneralTestProgramViewModel here; otherwise vm is null
            // and the next line throws.
            var vm = this.DataContext as ViewModels.GeneralTestProgramViewModel;
            vm.MyWindow = this;
            // OnActivatedWindow is queued on the dispatcher rather than called directly, so it
            // runs after this Loaded handler has returned.
            this.Dispatcher.BeginInvoke( new Action( () =>
            {
                vm.OnActivatedWindow();
            }));
        }
              
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The original event is marked handled and a fresh MouseWheel event with the same
            // device, timestamp and delta is raised from sender, so routing starts again from
            // sender. The sender must be a UIElement.
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            arg.RoutedEvent = MouseWheelEvent;
            arg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }

        // 將 UniformGrid 的欄數拉到一行顯示或拉下兩行顯示，以便隨視窗拉寬縮到時候，依然能顯示最上面的按鈕
        private void UniformGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var uniformGrid = sender as UniformGrid;
            if (uniformGrid != null)
            {
                // Each column needs about 235 units, minus one. A width of 700 gives ceil(2.98) -
                // 1 = 2 columns and 470 gives 1. Widths up to 235 give 0, which UniformGrid treats
                // as unset.
                uniformGrid.Columns = (int)Math.Ceiling(uniformGrid.ActualWidth / 235d) - 1;
            }
        }

        private void referenceInfo_MouseEnter(object sender, MouseEventArgs e)
        {
            this.toolTip.IsOpen = true;
        }

        private void toolTip_MouseLeave(object sender, MouseEventArgs e)
        {
            this.toolTip.IsOpen = false;
        }

        private void referenceInfo_MouseLeave(object sender, MouseEventArgs e)
        {
            // Moving from the reference info onto the tooltip itself keeps it open;
            // toolTip_MouseLeave then closes it.
            if (!toolTip.IsMouseOver)
            {
                this.toolTip.IsOpen = false;
            }
        }

        private void ReCalPoint_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ViewModels.GeneralTestProgramViewModel;
            vm.ReCalPoint();
        }
    }
}
