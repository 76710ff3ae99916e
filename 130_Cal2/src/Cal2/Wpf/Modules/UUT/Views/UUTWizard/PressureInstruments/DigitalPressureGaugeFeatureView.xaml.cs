/*
 * Loads the digital pressure gauge feature view and then focuses txtModel. The focus call is
 * queued at background dispatcher priority, so it runs only after the view is loaded and can take
 * focus.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard.PressureInstruments
{
    public partial class DigitalPressureGaugeFeatureView : UserControl
    {
        public DigitalPressureGaugeFeatureView()
        {
            InitializeComponent();

            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() => Keyboard.Focus(txtModel)));
        }
    }
}
