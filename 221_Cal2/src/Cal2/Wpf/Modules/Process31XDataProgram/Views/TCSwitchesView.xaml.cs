using System.Windows.Controls;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.Process31XDataProgram.Views
{
    /// <summary>
    /// TCSwitchesView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_PressureDataProgram_TCSwitches_DataProgramView")]
    public partial class TCSwitchesView : Cal2.Metro.Controls.MetroWindow
    {
        public TCSwitchesView()
        {
            this.InitializeComponent();
        }

        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Raises MouseWheel on the ScrollViewer with the original device, timestamp and delta, so
        /// inner controls don't stop the viewer scrolling. The preview event is marked handled.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        /// <summary>
        /// The XAML hooks this to IsHitTestVisibleChanged, so children copy the panel's hit-test
        /// state. Any non-bool value is ignored.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
                return;
            bool isEnabled = (bool)e.NewValue;

            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }
    }
}
