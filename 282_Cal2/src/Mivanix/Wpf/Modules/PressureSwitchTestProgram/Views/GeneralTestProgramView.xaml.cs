/*
 * Code-behind for a test program window: it links the window to its view model, keeps scrolling
 * and focus in step with the model's selection, and passes the enabled state down to child
 * elements. When the window loads, it stores itself in the base view model's MyWindow and then
 * calls OnActivatedWindow through the dispatcher. The XAML wires the other handlers. The selection
 * handlers act only when the DataContext is a GeneralTestProgramViewModel.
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
using UIHelpers = Cal2.Util.UIHelper;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_PressureSwitchTestProgramView")]
    public partial class GeneralTestProgramView : MetroWindow
    {
        #region Constructors
        public GeneralTestProgramView()
        {
            InitializeComponent();

            // Waiting for Loaded means the DataContext from the XAML is in place before the view
            // model is read.
            Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }
        #endregion Constructors

        #region Public Methods
       
        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as PressureTestProgramBaseViewModel;
            // The window stores itself on the view model, so the model can call back into it, for
            // example through SetWindowFocus.
            vm.MyWindow = this;

            // OnActivatedWindow is queued through the dispatcher instead of being called directly,
            // so it runs after the load handler returns.
            this.Dispatcher.BeginInvoke(
                new Action(
                () =>
                {
                    vm.OnActivatedWindow();
                }
                ));

        }

        /// <summary>
        /// Activates the window and focuses txtFocus. It then passes this process's id and the
        /// element name to AutomationHelper.ClickLeftMouse.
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
        /// The original wheel event is marked handled, and a fresh MouseWheelEvent with the same
        /// device, timestamp and delta is raised from the sender, so the new event starts its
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
        /// Scrolls the grid to the set point selected in the first UUT panel; only panel 0 is
        /// consulted. A null or empty panel list does nothing, and any exception is discarded.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel))
                    return;
                var vm = this.DataContext as GeneralTestProgramViewModel;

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
        /// Brings the list box's selected item into view, but only while the data input panel is
        /// open; with no selection nothing scrolls.
        /// </summary>
        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(this.DataContext is GeneralTestProgramViewModel))
                    return;
                var vm = this.DataContext as GeneralTestProgramViewModel;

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

        /// <summary>
        /// A change that does not carry a Boolean is ignored. Otherwise
        /// UIHelpers.SetUIElementChildrenEnable receives the sender and the new enabled value.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is Boolean))
                return;
            var isEnable = (Boolean)e.NewValue;
            UIHelpers.SetUIElementChildrenEnable(sender, isEnable);
        }
    }
  
}
