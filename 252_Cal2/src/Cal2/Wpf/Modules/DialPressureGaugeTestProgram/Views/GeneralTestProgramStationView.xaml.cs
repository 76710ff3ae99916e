/*
 * Gives a station window the same behaviour as the ISO17025 station view, but without messenger
 * registration. The embedded ucCalDataInput receives the window after loading and the key-ups
 * caught in the preview phase. Mouse wheel input is re-raised from the receiving element, and the
 * toolbar takes focus on mask start or when it is clicked.
 */
using System.Windows;
using System.Windows.Input;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Views
{
    /// <summary>
    /// Interaction logic for GeneralTestProgramStationView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_DialPressureGaugeTestProgramStationView")]
    
    public partial class GeneralTestProgramStationView : Cal2.Metro.Controls.MetroWindow
    {
        public GeneralTestProgramStationView()
        {
            InitializeComponent();
            // Deferring to Loaded means ucCalDataInput gets a window whose visual tree is already
            // built.
            this.Loaded += GeneralTestProgramStationView_Loaded;
        }

        private void GeneralTestProgramStationView_Loaded(object sender, RoutedEventArgs e)
        {
            ucCalDataInput.GeneralTestProgramView_Loaded(this);
        }

        void wndTestProgramStation_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ucCalDataInput.wndTestProgram_PreviewKeyUp(sender, e);
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArgs.RoutedEvent = UIElement.MouseWheelEvent;
            eventArgs.Source = sender;
            // Handling the original stops its route, while the new copy starts its own route at
            // sender.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArgs);
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, System.EventArgs e)
        {
            toolbar.AutoRecognizeDutInfoGotFocus();
        }

        /// <summary>
        /// The toolbar element under the mouse becomes this window's logical focus before the click
        /// is processed further.
        /// </summary>
        private void toolbar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //前面有.IsFocused的检查,不应该回到输入框.
            FocusManager.SetFocusedElement(this, e.Source as FrameworkElement);
        }
    }
}
