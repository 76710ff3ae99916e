/*
 * Code-behind for a window exported as a UI visualizer under a string key, with a new instance for
 * each import. The constructor registers the window with the application's messenger and hooks
 * Loaded. Loading and key-up handling are forwarded to the ucCalDataInput control. The other
 * handlers scroll the grid, re-raise wheel events and pass the enabled state down to child
 * elements.
 */
using Cal2.Wpf.Business.Base;
using Cal2.Device.Interfaces;
using Cal2.Metro;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.PressureRegulatorTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.PressureRegulatorTestProgram.Views
{
    /// <summary>
    /// Interaction logic for GeneralTestProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_PressureRegulatorTestProgramView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class GeneralTestProgramView : MetroWindow
    {
        public GeneralTestProgramView()
        {
            this.InitializeComponent();
            (Application.Current as ModuleBase.IApp).Messager.Register(this);
            // Hooked here so that the input control's setup receives this window after it has
            // loaded rather than during construction.
            this.Loaded += GeneralTestProgramView_Loaded;
            
        }
        /// <summary>
        /// 设置窗体焦点
        /// </summary>
        public override void SetWindowFocus()
        {
            // Activates the window and focuses txtFocus, then sends a simulated left click in this
            // process to the element with that name.
            wndTestProgram.Activate();
            txtFocus.Focus();
            int currentProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(currentProcessId, txtFocus.Name);
        }
        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }
        #region Global Event

        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks the original wheel event handled and raises a copy from the sender with the
            // same device, timestamp and delta, so routing starts again at that element.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any exception in the scroll step, such as a sender that is not a DataGrid, is
            // swallowed here.
            try
            {
                if (!(DataContext is GeneralTestProgramViewModel))
                    return;
                var vm = DataContext as GeneralTestProgramViewModel;
                // Scrolling needs the view model and at least one panel, and only the first
                // panel's selected set point is used.
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;
                SetPointDataBase selectedItem = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid dg = (DataGrid)sender;
                dg.ScrollIntoView(selectedItem);
            }
            catch { }
        }
        #endregion
        #region Helper

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Non-bool values are ignored, and otherwise the new enabled state is copied to the
            // sender's children.
            if (!(e.NewValue is bool)) return;
            bool IsEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        } 
        #endregion
    }
}
