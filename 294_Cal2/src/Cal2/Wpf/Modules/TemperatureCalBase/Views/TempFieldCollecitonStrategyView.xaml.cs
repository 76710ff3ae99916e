/*
 * A window exported under a visualizer key, whose code-behind only loads its XAML and forwards
 * mouse wheel events.
 */
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Views
{
    /// <summary>
    /// TempFieldCollecitonStrategyView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TempFieldCollecitonStrategyView")]
    public partial class TempFieldCollecitonStrategyView : MetroWindow
    {
        public TempFieldCollecitonStrategyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stops the incoming wheel event and raises a copy with the same device, timestamp and
        /// delta as the bubbling MouseWheel event from sender, so sender's ancestors receive it.
        /// </summary>
        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            System.Windows.Input.MouseWheelEventArgs new_e = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            new_e.RoutedEvent = System.Windows.Controls.Control.MouseWheelEvent;
            new_e.Source = sender;
            e.Handled = true;
            (sender as System.Windows.UIElement).RaiseEvent(new_e);
        }
    }
}
