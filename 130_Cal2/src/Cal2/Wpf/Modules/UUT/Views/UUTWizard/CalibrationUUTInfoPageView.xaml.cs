/*
 * Loads the calibration info wizard page and then focuses txtCalInterval. The focus call is queued
 * at background dispatcher priority so that it runs after the page is loaded and laid out.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    public partial class CalibrationUUTInfoPageView : UserControl
    {
        public CalibrationUUTInfoPageView()
        {
            InitializeComponent();

            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() => Keyboard.Focus(txtCalInterval)));
        }
    }
}
