/*
 * Code-behind for a MetroWindow exported under a visualizer key. It loads its XAML layout and
 * handles two wired events: mouse-wheel re-routing and passing a new enabled flag to child
 * elements.
 */
using Cal2.Metro.Controls;
using Cal2.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views
{
    /// <summary>
    /// JJG882_2004_YLBDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG882_2004_YLBDataProgramView")]
    public partial class JJG882_2004_YLBDataProgramView : MetroWindow
    {
        public JJG882_2004_YLBDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This builds a copy of the wheel event with Source set to sender and the same delta. It
        /// marks the incoming event handled and raises the copy on sender.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollEventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };

            e.Handled = true;
            (sender as UIElement).RaiseEvent(scrollEventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Values that are not bool leave the method before the unboxing cast.
            if (!(e.NewValue is bool)) return;
            var IsEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        }
    }
}
