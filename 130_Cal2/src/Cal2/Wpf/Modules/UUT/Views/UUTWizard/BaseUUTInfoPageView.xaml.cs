/*
 * Loads the base info wizard page and then focuses txtUUTName. The focus call is queued at
 * background priority, so it runs after loading and layout, when the text box can accept focus.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    public partial class BaseUUTInfoPageView : UserControl
    {
        public BaseUUTInfoPageView()
        {
            InitializeComponent();

            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() => Keyboard.Focus(txtUUTName)));
        }
    }
}
