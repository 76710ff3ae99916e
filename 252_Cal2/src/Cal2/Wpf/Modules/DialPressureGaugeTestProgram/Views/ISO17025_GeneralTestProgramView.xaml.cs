/*
 * ISO17025 dial gauge calibration window in which ucCalDataInput receives the window after loading
 * and the key-ups caught in the preview phase. The data grid follows the first UUT panel's
 * selected pressure set point, and enable state changes are pushed to child elements. It accepts
 * any PressureTestProgramBaseViewModel as DataContext, unlike the electric contact view, which
 * needs its own view model type. SetWindowFocus activates the window, then focuses and clicks
 * txtFocus.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Windows.UI;
using Cal2.Util;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Views
{
    /// <summary>
    /// Interaction logic for ISO17025_GeneralTestProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_ISO17025_DialPressureGaugeTestProgramView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ISO17025_GeneralTestProgramView : Cal2.Metro.Controls.MetroWindow
    {
        public ISO17025_GeneralTestProgramView()
        {
            // The messenger registration that follows casts Application.Current to IApp, so it
            // throws if the application does not implement that interface.
            InitializeComponent();
            ((IApp)Application.Current).Messager.Register(this);
            this.Loaded += GeneralTestProgramView_Loaded;
        }

        public override void SetWindowFocus()
        {
            wndTestProgram.Activate();
            txtFocus.Focus();
            int p = System.Diagnostics.Process.GetCurrentProcess().Id;
            // The click goes through the automation helper, using the current process id and the
            // name "txtFocus", after keyboard focus has been set.
            AutomationHelper.ClickLeftMouse(p, "txtFocus");
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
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
            // Handling the original before raising the copy stops the first route, and the copy
            // starts a new route at sender.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArgs);
        }
        /// <summary>
        /// Only index 0 is read, so with two UUT panels the grid is scrolled to the first panel's
        /// selected set point and the second panel's selection is never used here.
        /// </summary>
        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(base.DataContext is PressureTestProgramBaseViewModel))
                {
                    return;
                }
                PressureTestProgramBaseViewModel viewModel = base.DataContext as PressureTestProgramBaseViewModel;
                if (viewModel.UUTTestPanels == null || viewModel.UUTTestPanels.Count == 0)
                {
                    return;
                }
                SetPointDataBase selectItem = viewModel.UUTTestPanels[0].SelectedPressureSetPointData;
                // The cast fails for a sender that is not a DataGrid; that exception, like any
                // other here, is caught and ignored.
                DataGrid sourceGrid = (DataGrid)sender;
                sourceGrid.ScrollIntoView(selectItem);
            }
            catch 
            {
                //DO NOTHING;
            }
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
            {
                return;
            }
            // e.NewValue is boxed, so the bool check before this unboxing cast keeps a null or
            // other type from throwing.
            bool enable = (bool)e.NewValue;

            UIHelper.SetUIElementChildrenEnable(sender, enable);
        }
    }
}
