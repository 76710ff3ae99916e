/*
 * Gives the load-layout prompt two commands, one answering true and one answering false. The
 * window reference lltv must be set before either command runs, and the view sets it in its
 * constructor.
 */
using Selbera.CommTool.ADATool.Command;
using System.Windows.Input;

namespace Selbera.CommTool.ADATool.TipWindow
{
    /// <summary>
    /// Backs the load-layout prompt; each command sets DialogResult, which closes the window.
    /// </summary>
    public class LoadLayoutTipViewModel
    {
        public LoadLayoutTipView lltv = null;
        public MainWindowViewModel mwvm = null;
        public ICommand LoadLayoutCommand { get; private set; }

        public ICommand NoLoadLayoutCommand { get; private set; }
        public LoadLayoutTipViewModel()
        {
            LoadLayoutCommand = new RelayCommand(LoadLayout);
            NoLoadLayoutCommand = new RelayCommand(NoLoadLayout);
        }
        private void LoadLayout()
        {
            // Setting DialogResult throws if the window was not opened with ShowDialog.
            lltv.DialogResult = true;
        }
        private void NoLoadLayout()
        {
            lltv.DialogResult = false;
        }
    }

}
