/*
 * Window code-behind whose only logic forwards mouse-wheel input: the handler marks a wheel event
 * handled and raises a fresh copy from the sender, so the scroll continues from that element up
 * its ancestors.
 */
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    using Cal2.Metro.Controls;
    using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    ///     气象用铂电阻温度计数据程序
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG002_2015_MetRTDDataProgramView")]
    public partial class JJG002_2015_MetRTDDataProgramView : MetroWindow
    {
        #region Constructors

        public JJG002_2015_MetRTDDataProgramView()
        {
            this.InitializeComponent();
        }
        #endregion

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new args object is used because the original is marked handled below; ancestors'
            // ordinary handlers would skip it.
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            e.Handled = true;
            ((UIElement)sender).RaiseEvent(e2);
        }
    }
}
