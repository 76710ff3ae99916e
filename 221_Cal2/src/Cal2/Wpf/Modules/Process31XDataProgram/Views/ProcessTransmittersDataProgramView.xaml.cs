/*
 * Code-behind for a MetroWindow exported as a UI visualizer under a string key: the constructor
 * builds the XAML content, and two handlers forward mouse-wheel input upward and push an enabled
 * state down to an element's children.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.Process31XDataProgram.Views
{
    /// <summary>
    /// Interaction logic for ProcessTransmittersDataProgramView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ProcessTransmitters_DataProgramView")]
    public partial class ProcessTransmittersDataProgramView : Cal2.Metro.Controls.MetroWindow
    {
        public ProcessTransmittersDataProgramView()
        {
            InitializeComponent();
        }

        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the device, timestamp and delta into a new event, so the original can be
            // marked handled while an unhandled copy bubbles from the sender through its
            // ancestors.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Ignores changes whose new value is not a bool, so the unboxing cast below cannot
            // fail.
            if (!(e.NewValue is bool))
            {
                return;
            }
            bool isEnabled = (bool)e.NewValue;
            Cal2.Util.UIHelper.SetUIElementChildrenEnable(sender, isEnabled);
        }
    }
}
