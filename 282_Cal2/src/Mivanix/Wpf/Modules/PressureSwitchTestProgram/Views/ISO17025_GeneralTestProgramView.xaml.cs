/*
 * Code-behind for the ISO17025 variant of the test program window, with the same load, focus,
 * wheel and scroll handling but keyed to ISO17025_GeneralTestProgramViewModel. On load it sets
 * MyWindow on the base view model and queues OnActivatedWindow through the dispatcher. The XAML
 * wires the other handlers. Unlike the general view, it has no handler for enabled-state changes.
 */
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_ISO17025_PressureSwitchTestProgramView")]
    public partial class ISO17025_GeneralTestProgramView : MetroWindow
    {
        #region Constructors
        public ISO17025_GeneralTestProgramView()
        {
            InitializeComponent();

            // Hooking Loaded means the view model is read only after the XAML has set the
            // DataContext.
            Loaded += new RoutedEventHandler(ISO17025_GeneralTestProgramView_Loaded);
        }
        #endregion Constructors
        #region Public Methods
        private void ISO17025_GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PressureTestProgramBaseViewModel;
            vm.MyWindow = this;

            // The activation call is posted to the dispatcher rather than made inline, so it runs
            // after this handler has returned.
            this.Dispatcher.BeginInvoke(
                new Action(
                () =>
                {
                    vm.OnActivatedWindow();
                }
                ));

        }

        /// <summary>
        /// Activates wndTestProgram and focuses txtFocus, then hands the current process id and
        /// "txtFocus" to AutomationHelper.ClickLeftMouse.
        /// </summary>
        public override void SetWindowFocus()
        {
            wndTestProgram.Activate();
            txtFocus.Focus();
            int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            AutomationHelper.ClickLeftMouse(pid, "txtFocus");
        }
        #endregion Public Methods
        /// <summary>
        /// Stops the incoming wheel event and raises a copy from the sender, so the copy begins
        /// bubbling at the sender.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        }

        /// <summary>
        /// Uses the selected set point of the first UUT panel as the scroll target. With no panels
        /// it returns, and exceptions are dropped.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is ISO17025_GeneralTestProgramViewModel))
                    return;
                var vm = this.DataContext as ISO17025_GeneralTestProgramViewModel;

                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;

                var p = vm.UUTTestPanels[0].SelectedPressureSetPointData;

                DataGrid gd = (DataGrid)sender;
                gd.ScrollIntoView(p);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Scrolls the list box to its selection only while IsOpenDataInputPanel is true.
        /// </summary>
        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is ISO17025_GeneralTestProgramViewModel))
                    return;
                var vm = this.DataContext as ISO17025_GeneralTestProgramViewModel;

                if (!vm.IsOpenDataInputPanel)
                    return;

                var p = sender as ListBox;
                if (p.SelectedItem != null)
                    p.ScrollIntoView(p.SelectedItem);
            }
            catch
            {
            }
        }

        
    }
}
