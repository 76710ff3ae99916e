/*
 * Code-behind for a MetroWindow exported under a visualizer key. The constructor loads the XAML.
 * One handler re-raises mouse-wheel input from its sender, and another forwards enabled-state
 * changes to child elements.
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
    /// JJG882_2019_TransmitterDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG882_2019_TransmitterDataProgramView")]
    public partial class JJG882_2019_TransmitterDataProgramView : MetroWindow
    {
        public JJG882_2019_TransmitterDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This creates new wheel args from the original device, timestamp and delta, tags sender
        /// as Source, and raises them on sender so that they travel a fresh route.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollEventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };

            (sender as UIElement).RaiseEvent(scrollEventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This returns early on a non-bool value. Otherwise the unboxed flag goes to UIHelper
            // together with sender.
            if (!(e.NewValue is bool)) return;
            var IsEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        }
    }
}
