/*
 * Code-behind for a window whose handlers do four things: pass wheel scrolling up to enclosing
 * elements, push enabled-state changes through UIHelper, open a popup beside a clicked button, and
 * scroll the right test-data panel to the top after loading. DataMouseWheel uses
 * FindVisualChildren to locate chart plotters and stops forwarding while the pointer is over one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views {
    /// <summary>
    /// Interaction logic for JJF1626_2017_NIBPDataProgramView.xaml
    /// </summary>
    [ExportUIVisualizer( "Cal2UI_PressureDataProgram_JJF1626_2017_NIBPDataProgramView" )]
    public partial class JJF1626_2017_NIBPDataProgramView : MetroWindow {
        public JJF1626_2017_NIBPDataProgramView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Raises a fresh, unhandled copy with the same device, timestamp and delta on the sender
        /// so it routes up to its ancestors; the sender must be a UIElement.
        /// </summary>
        private void MouseWheel( object sender, MouseWheelEventArgs e ) {
            var args = new MouseWheelEventArgs( e.MouseDevice, e.Timestamp, e.Delta );
            args.RoutedEvent = UIElement.MouseWheelEvent;
            args.Source = sender;
            (sender as UIElement).RaiseEvent( args );
        }

        private void DataMouseWheel( object sender, MouseWheelEventArgs e ) {
            try {
                var sv = sender as ScrollViewer;
                if ( null == sv )
                    return;

                // 鼠标如果在图表中则不向外传递鼠标滚动事件
                var IsInChart = false;
                foreach ( var plotter in FindVisualChildren<Cal2.DynamicDataDisplay.Cal2Chart2D.UcCal2Chart2DPlotter>( sv ) ) {
                    var position = e.GetPosition( plotter );
                    // Bounds are inclusive in the plotter's own coordinates: on a 200 by 100
                    // plotter, a pointer at (50, 120) is outside since 120 exceeds 100. A hit on
                    // any one plotter keeps the event.
                    if ( position.X >= 0 && position.X <= plotter.ActualWidth && position.Y >= 0 && position.Y <= plotter.ActualHeight ) {
                        IsInChart = true;
                    }
                }

                // Only a pointer outside every plotter is forwarded; exceptions are swallowed,
                // leaving the event unforwarded.
                if ( !IsInChart ) {
                    var args = new MouseWheelEventArgs( e.MouseDevice, e.Timestamp, e.Delta );
                    args.RoutedEvent = UIElement.MouseWheelEvent;
                    args.Source = sender;
                    ( sender as UIElement ).RaiseEvent( args );
                }
            }
            catch {
            }
        }

        private void IsEnabledChanged( object sender, System.Windows.DependencyPropertyChangedEventArgs e ) {
            if ( !( e.NewValue is bool ) )
                return;
            var enable = ( bool )e.NewValue;
            UIHelper.SetUIElementChildrenEnable( sender, enable );
        }

        private void popupAction_Click( object sender, RoutedEventArgs e ) {
            // Opens only the first Popup among the button's StackPanel siblings; without such a
            // parent or Popup the click does nothing.
            var button = sender as Button;
            if ( null != button ) {
                var stack = button.Parent as StackPanel;
                if ( null != stack ) {
                    foreach ( var item in stack.Children ) {
                        var popup = item as Popup;
                        if ( null != popup ) {
                            popup.IsOpen = true;
                            break;
                        }
                    }
                }
            }
        }

        private void wndDataProgram_Loaded( object sender, RoutedEventArgs e ) {
            // Queued at Loaded priority so the scroll runs after this handler returns.
            this.Dispatcher.BeginInvoke( DispatcherPriority.Loaded, new Action( () => {
                this.rightTestDataPanel.ScrollToTop();
            } ) );
        }

        /// <summary>
        /// Lazy depth-first search yielding each match before its descendants and searching inside
        /// matches too: a root with T child B containing T child C yields B, then C. A null root
        /// yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>( DependencyObject depObj )
         where T : DependencyObject {
            if ( depObj == null )
                yield break;

            for ( var i = 0; i < VisualTreeHelper.GetChildrenCount( depObj ); i++ ) {
                var child = VisualTreeHelper.GetChild( depObj, i );
                if ( child != null && child is T ) {
                    yield return (T)child;
                }

                foreach ( var childOfChild in FindVisualChildren<T>( child ) ) {
                    yield return childOfChild;
                }
            }
        }
    }
}
