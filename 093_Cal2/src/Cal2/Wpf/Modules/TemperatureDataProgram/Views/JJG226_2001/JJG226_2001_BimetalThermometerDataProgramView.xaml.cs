/*
 * Window exported through ExportUIVisualizer under its own key. Besides building its XAML, it only
 * re-raises wheel input and forwards IsEnabled changes to child elements.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using System.Windows.Input;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG226_2001
{
    /// <summary>
    /// JJG226_2001_BimetalThermometerDataProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG226_2001_BimetalThermometerDataProgramView")]
    public partial class JJG226_2001_BimetalThermometerDataProgramView : MetroWindow
    {
        public JJG226_2001_BimetalThermometerDataProgramView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handled original is replaced by a new MouseWheelEvent carrying the same Delta and
        /// raised on the sender as Source, so the scroll keeps bubbling to the containers above it.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg =
                    new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = sender };
            e.Handled = true;
            ((UIElement)sender).RaiseEvent(eventArg);
        }

        /// <summary>
        /// Returns early on non-bool values; a bool is passed on with the sender to
        /// UIHelper.SetUIElementChildrenEnable.
        /// </summary>
        void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool))
            {
                return;
            }
            var val=(bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, val);
        }
    }
}
