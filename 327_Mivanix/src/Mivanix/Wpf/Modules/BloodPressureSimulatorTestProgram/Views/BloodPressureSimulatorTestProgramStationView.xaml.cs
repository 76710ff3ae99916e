/*
 * Window for a blood pressure simulator test program station. It puts a station point toolbar into
 * the toolbar's content slot and registers itself with the application's messenger. On load it
 * hands itself to the view model and queues activation. Key-up, toolbar clicks and mask-start
 * events are passed on to child controls, and mouse wheel events are re-raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Controls;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Views
{
    /// <summary>
    /// BloodPressureSimulatorTestProgramStationView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_BloodPressureSimulatorTestProgramStationView")]
    public partial class BloodPressureSimulatorTestProgramStationView : Metro.Controls.MetroWindow
    {
        public BloodPressureSimulatorTestProgramStationView()
        {
            InitializeComponent();

            this.toolbar.SetPointContentControl.Content = new UcBloodTestProgramStationPointToolbar();
            
            (Application.Current as ModuleBase.IApp).Messager.Register(this);
            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
            this.Unloaded += new RoutedEventHandler(GeneralTestProgramView_Unloaded);
        }

        private void GeneralTestProgramView_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = (this.DataContext as ViewModels.BloodPressureSimulatorTestProgramViewModel);
            // MyWindow is set before activation is queued, so OnActivatedWindow can already use
            // it.
            vm.MyWindow = this;

            // BeginInvoke makes OnActivatedWindow run after this Loaded handler returns, not
            // inside it.
            this.Dispatcher.BeginInvoke(new Action(()=> {
                vm.OnActivatedWindow();
            }));

        }

        private void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Key-up handling is delegated to the calibration data input control.
            this.ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The original event is marked handled and a copy with the same device, timestamp and
            // delta is raised from sender, so only the copy keeps routing.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sets the clicked element as the focused element in this window's focus scope.
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }


        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            toolbar.AutoRecognizeDutInfoGotFocus();
        }
    }
}
