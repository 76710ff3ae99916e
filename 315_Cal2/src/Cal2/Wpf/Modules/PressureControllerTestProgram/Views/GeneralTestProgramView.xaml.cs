/*
 * Code-behind for the test program window that forwards UI events to the
 * GeneralTestProgramViewModel in its DataContext. On load it gives the view model a reference to
 * itself and queues OnActivatedWindow. Key-up is swallowed unless data is being collected with the
 * input panel open, where Return steps through the DUT inputs. Selection handlers scroll lists to
 * the current item, and the wheel and enabled handlers pass events on to parents or children.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using System.Diagnostics;
using Cal2.Wpf.Modules.TestProgramBase;
using System.ComponentModel.Composition.Hosting;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.Views
{
    /// <summary>
    /// Interaction logic for GeneralTestProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_PressureControllerTestProgramView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class GeneralTestProgramView
    {
        public GeneralTestProgramView()
        {            
            this.InitializeComponent();
            this.Loaded+=new RoutedEventHandler(GeneralTestProgramView_Loaded);
            Unloaded+=new RoutedEventHandler(GeneralTestProgramView_Unloaded);
        }

        private void GeneralTestProgramView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Disposes the WinForms chart host whenever the view unloads.
            chartWinFormHost.Dispose();
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            // Assumes the DataContext is a GeneralTestProgramViewModel; with any other value vm is
            // null and the next line throws.
            GeneralTestProgramViewModel vm = base.DataContext as GeneralTestProgramViewModel;
            vm.MyWindow = this;

            // 修正對於僅具備數顯界面的設備上，類似 PTS600 配置。
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // BeginInvoke queues the call, so it runs after the current Loaded handling
                // finishes instead of inside it.
                vm.OnActivatedWindow();
            }));
                                
        }

        public override void SetWindowFocus()
        {
            wndTestProgram.Activate();
            // UI交換
            txtFocus.Focus();

            int pid = Process.GetCurrentProcess().Id;

            // After setting keyboard focus, it also sends a simulated left mouse click to the
            // element named txtFocus, found through this process id.
            AutomationHelper.ClickLeftMouse(pid, "txtFocus");
        }

        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            GeneralTestProgramViewModel vm = base.DataContext as GeneralTestProgramViewModel;
                       
            // Key-up is marked handled in every state except data collection with the input panel
            // open; in that state only Return is handled and other keys pass through.
            if (vm != null && vm.ProgramStatus == TestProgramStatus.CollectingData && vm.IsOpenDataInputPanel)
            {
                if (e.Key == Key.Return)
                {
                    vm.GoNextDataInputDUT();

                    // When GoNextDataInputDUT leaves no focused panel, the input is confirmed with
                    // false.
                    if (vm.CurrentFocusUUTPanel == null)
                        vm.ConfirmDataInput(false);

                    e.Handled = true;
                }
                else
                {
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            var parent = ((UIElement)sender);
            // The original event is marked handled and a copy with the same delta is raised from
            // the sender, so it bubbles up again from there.
            e.Handled = true;
            parent.RaiseEvent(eventArg);
        }

        private void dataView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            //滑動到校正設定點位置
            try
            {
                if (!(base.DataContext is GeneralTestProgramViewModel)) return;

                GeneralTestProgramViewModel vm = base.DataContext as GeneralTestProgramViewModel;
                if (vm.UUTTestPanels == null || vm.UUTTestPanels.Count == 0) return;

                // Scrolls to the set point selected in the first UUT panel only, whichever grid
                // raised the event; any exception is swallowed.
                SetPointDataBase currentSetPointData = vm.UUTTestPanels[0].SelectedPressureSetPointData;
                DataGrid source = (DataGrid)sender;
                source.ScrollIntoView(currentSetPointData);
            }
            catch
            { }
        }


        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //滑動到校正設定點位置
            try
            {
                if (!(base.DataContext is GeneralTestProgramViewModel)) return;
                GeneralTestProgramViewModel vm = base.DataContext as GeneralTestProgramViewModel;
                // Scrolls only while the data input panel is open, and skips a null selection.
                if (!vm.IsOpenDataInputPanel) return;

                ListBox listBox = (ListBox)sender;
                if (listBox.SelectedItem != null)
                    listBox.ScrollIntoView(listBox.SelectedItem);

            }
            catch
            { }

        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Ignores non-bool values, then passes the new enabled state to the sender's children
            // through UIHelper.
            if (!(e.NewValue is bool)) return;

            bool returnValue = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, returnValue);
        }

    }
}
