/*
 * Code-behind for a window that relays mouse-wheel scrolling to enclosing elements and forwards
 * enabled-state changes to UIHelper; neither handler keeps state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views {
    /// <summary>
    /// Interaction logic for JJG1084_2013_DigitalBarometerDataProgramView.xaml
    /// </summary>
    [ExportUIVisualizer( "Cal2UI_PressureDataProgram_JJG1084_2013_DigitalBarometerDataProgramView" )]
    public partial class JJG1084_2013_DigitalBarometerDataProgramView : MetroWindow {
        public JJG1084_2013_DigitalBarometerDataProgramView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Re-raises the wheel as a new unhandled event from the sender, letting it bubble past the
        /// inner control; the sender must be a UIElement.
        /// </summary>
        private void MouseWheel( object sender, MouseWheelEventArgs e ) {
            var args = new MouseWheelEventArgs( e.MouseDevice, e.Timestamp, e.Delta );
            args.RoutedEvent = UIElement.MouseWheelEvent;
            args.Source = sender;
            ( sender as UIElement ).RaiseEvent( args );
        }

        private void IsEnabledChanged( object sender, System.Windows.DependencyPropertyChangedEventArgs e ) {
            // Non-boolean new values are ignored, so the helper only sees true or false.
            if ( !( e.NewValue is bool ) )
                return;
            var enable = ( bool )e.NewValue;
            UIHelper.SetUIElementChildrenEnable( sender, enable );
        }
    }
}
