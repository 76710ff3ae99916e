using System.Windows;
using System.Windows.Input;

using Cal2.Util;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Process31XDataProgram.Views
{
    /// <summary>
    /// The loop indicator data program's window: the key is the one its view model's View names, so the Data Center and the test
    /// programs show it for such a record.
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_LOOPIndicators_DataProgramView")]
    public partial class LOOPIndicatorsView : MetroWindow
    {
        public LOOPIndicatorsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raises the wheel again on the sender, so the scroll viewer it sits in scrolls.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        /// <summary>
        /// The panel's children follow its hit-test visibility (the record open for editing or not).
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
                return;
            UIHelper.SetUIElementChildrenEnable(sender, (bool)e.NewValue);
        }
    }
}
