/*
 * Code-behind for the main barometer test program view, exported as a non-shared UI visualizer.
 * After loading, it links itself to the DigitalBarometerTestProgramViewModel and schedules the
 * model's activation on the dispatcher. Key-up handling lets Return step through DUT data input
 * only while data is being collected and the input panel is open. The data grid scrolls to the
 * first panel's selected pressure set point, and enable-state changes are pushed down to child
 * elements.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.DigitalBarometerTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;


namespace Cal2.Wpf.Modules.BarometerTestProgram.Views
{
    /// <summary>
    /// Interaction logic for DigitalBarometerTestProgramView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_DigitalBarometerTestProgramView")]
    public partial class DigitalBarometerTestProgramView
    {
        public DigitalBarometerTestProgramView()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            DigitalBarometerTestProgramViewModel vm = DataContext as DigitalBarometerTestProgramViewModel;
            vm.MyWindow = this;


            // Deferred so that activation runs after Loaded completes, once MyWindow is set.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
            
        }

        public override void SetWindowFocus()
        {
            wndTestProgram.Activate();

            txtFocus.Focus();
            // Besides giving keyboard focus, this passes the current process id and the element
            // name to AutomationHelper.ClickLeftMouse for the focus text box.
            int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            Cal2.Util.AutomationHelper.ClickLeftMouse(pid, "txtFocus");
        }

        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            DigitalBarometerTestProgramViewModel vm = DataContext as DigitalBarometerTestProgramViewModel;

            if (vm != null && vm.ProgramStatus == TestProgramStatus.CollectingData
                 && vm.IsOpenDataInputPanel)
            {
                if (e.Key == Key.Return)
                {
                    // Return moves input to the next DUT. When no UUT panel has focus after that,
                    // input is confirmed with false.
                    vm.GoNextDataInputDUT();
                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);

                    e.Handled = true;
                }
            }
            else
            {
                // Outside data collection, or when the input panel is closed, every key-up is
                // marked handled at this preview stage, so later handlers on the route do not act
                // on it.
                e.Handled = true;
            }
        }
        
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var mEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mEvent.RoutedEvent = MouseWheelEvent;
            mEvent.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(mEvent);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(DataContext is DigitalBarometerTestProgramViewModel))
                    return;

                var vm = DataContext as DigitalBarometerTestProgramViewModel;

                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0)
                    return;

                // Only the first panel's selected set point is used. Any exception raised while
                // scrolling is caught and ignored by the empty catch.
                SetPointDataBase pressure = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                
                DataGrid selectedData = (DataGrid)sender;

                selectedData.ScrollIntoView(pressure);
            }
            catch { 
            }
        }


        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Changes whose new value is not a bool are ignored. Otherwise the value is applied to
            // the sender's children through UIHelper.
            if (!(e.NewValue is bool)) return;
            bool IsEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        }
    }
}
