/*
 * Code-behind for a window with two stateless handlers: one passes wheel scrolling up the element
 * tree, the other forwards enabled-state changes to UIHelper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views {
    /// <summary>
    /// Interaction logic for JJG1107_2015_KZQDataProgramView.xaml
    /// </summary>
    [ExportUIVisualizer( "Cal2UI_PressureDataProgram_JJG1107_2015_KZQDataProgramView" )]
    public partial class JJG1107_2015_KZQDataProgramView : MetroWindow {
        public JJG1107_2015_KZQDataProgramView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds a copy of the wheel arguments with the same delta and raises it on the sender so
        /// ancestors receive it; a sender that is not a UIElement throws.
        /// </summary>
        private void MouseWheel( object sender, MouseWheelEventArgs e ) {
            var args = new MouseWheelEventArgs( e.MouseDevice, e.Timestamp, e.Delta );
            args.RoutedEvent = UIElement.MouseWheelEvent;
            args.Source = sender;
            ( sender as UIElement ).RaiseEvent( args );
        }

        private void IsEnabledChanged( object sender, System.Windows.DependencyPropertyChangedEventArgs e ) {
            // Only a boolean new value reaches the helper.
            if ( !( e.NewValue is bool ) )
                return;
            var enable = ( bool )e.NewValue;
            UIHelper.SetUIElementChildrenEnable( sender, enable );
        }
    }
}
