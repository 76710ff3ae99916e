/*
 * Code-behind for a view exported under a UI visualizer key, with a new instance created per
 * request. When the view loads, it hands itself to the DigitalIndicatorTestProgramViewModel in its
 * DataContext, subscribes to that view model's stop-calibration action, and queues the view
 * model's activation.
 */
namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Cal2.Windows.UI;
    using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;

    /// <summary>
    /// Interaction logic for DigitalIndicatorStationTestProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ProcessTestProgram_DigitalIndicatorStationView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DigitalIndicatorStationTestProgramView
    {
        public DigitalIndicatorStationTestProgramView()
        {
            InitializeComponent();
            this.Loaded += TemperatureIndicatorsTestProgramView_Loaded;
        }

        void TemperatureIndicatorsTestProgramView_Loaded(object sender, RoutedEventArgs e)
        {
            DigitalIndicatorTestProgramViewModel vm = DataContext as DigitalIndicatorTestProgramViewModel;
            if (vm == null)
                return;

            vm.MyWindow = this;
            vm.StopCalibrationAction += TestProgramViewModel_StopCalibrationAction;
            // BeginInvoke queues OnActivatedWindow on the dispatcher, so it runs after this Loaded
            // handler has returned rather than inside it.
            this.Dispatcher.BeginInvoke(new System.Action(() => { vm.OnActivatedWindow(); }));
           
        }

        void TestProgramViewModel_StopCalibrationAction()
        {
        }

        public event System.EventHandler OnCameraMaskStart;

        /// <summary>
        /// Copies the device, timestamp and delta into a fresh MouseWheel event and raises it on
        /// the sender, so it routes from that element.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg =
            new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = Control.MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sets the clicked element as the focused element within this view's focus scope.
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }
    }
}
