using System.Windows;
using System.Windows.Input;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Util;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.CalibratingFurnace
{
    /// <summary>
    /// JJG351_1996_CalibratingFurnaceDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG351_1996_CalibrationFurnaceDataProgramView")]
    public partial class JJG351_1996_CalibratingFurnaceDataProgramView : MetroWindow
    {
        public JJG351_1996_CalibratingFurnaceDataProgramView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the preview wheel input as a MouseWheel event sourced at the sender, with
            // the same device, timestamp and delta. The incoming preview event is marked
            // handled.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Guards the cast, since the property change arguments carry their value as object.
            if (e.NewValue is bool)
            {
                bool newValue = (bool)e.NewValue;
                // Applies the new enabled state to the sender's child elements as well.
                UIHelper.SetUIElementChildrenEnable(sender, newValue);
            }
        }
    }
}
