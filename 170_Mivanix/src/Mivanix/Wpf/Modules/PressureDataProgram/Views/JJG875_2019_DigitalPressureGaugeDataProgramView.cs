/*
 * Code-behind for a MetroWindow exported under a visualizer key. After InitializeComponent loads
 * the XAML, handlers re-raise mouse-wheel input, pass enabled-state changes to child elements, and
 * open the note popup from a button.
 */
using System.Windows.Controls.Primitives;
using Cal2.Metro.Controls;
using Cal2.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase.Controls;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views
{


    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG875_2019_DigitalPressureGauge")]
    public partial class JJG875_2019_DigitalPressureGaugeDataProgramView : MetroWindow
    {
        public JJG875_2019_DigitalPressureGaugeDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The new args keep the original device, timestamp and delta, but their Source is sender.
        /// They are raised on sender, so routing restarts from that element.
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
            // The type check guards the cast. Only true or false reaches UIHelper.
            if (!(e.NewValue is bool)) return;
            var IsEnabled = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, IsEnabled);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // This opens popupGeneralTestItemNote. Nothing in this class sets IsOpen back to
            // false.
            popupGeneralTestItemNote.IsOpen = true;
        }
    }
}
