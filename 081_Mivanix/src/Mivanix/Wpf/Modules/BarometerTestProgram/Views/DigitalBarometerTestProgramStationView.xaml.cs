/*
 * Code-behind for a station view, exported through MEF as a non-shared UI visualizer. Once loaded,
 * it hands itself to its DigitalBarometerTestProgramViewModel and defers the model's activation
 * call through the dispatcher. It also re-raises mouse-wheel input as a new event and passes a
 * mask-start notification on to the toolbar.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.UserPlugin;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.DigitalBarometerTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;


namespace Cal2.Wpf.Modules.BarometerTestProgram.Views
{
    /// <summary>
    /// Interaction logic for DigitalBarometerTestProgramStationView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_DigitalBarometerTestProgramStationView")]
    public partial class DigitalBarometerTestProgramStationView
    {
        public DigitalBarometerTestProgramStationView()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(GeneralTestProgramView_Loaded);
        }

        void GeneralTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            DigitalBarometerTestProgramViewModel vm = DataContext as DigitalBarometerTestProgramViewModel;
            vm.MyWindow = this;


            // Queued with BeginInvoke so that OnActivatedWindow runs after the Loaded handler
            // returns, by which time MyWindow is already set.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.OnActivatedWindow();
            }));
            
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marks the original wheel event handled and raises a copy on the sender with the same
            // device, timestamp and delta, so the wheel input is routed again starting from that
            // element.
            var mEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            mEvent.RoutedEvent = MouseWheelEvent;
            mEvent.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(mEvent);
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            toolbar.AutoRecognizeDutInfoGotFocus();
        }
    }
}
