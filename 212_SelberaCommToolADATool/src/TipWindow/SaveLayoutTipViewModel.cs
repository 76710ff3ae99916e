/*
 * Backs the save-layout prompt with two commands that report the user's choice through the
 * ViewClose event. It keeps no state of its own, so the window must subscribe to ViewClose before
 * either command runs, as SaveLayoutTipView does in its constructor.
 */
using System.Windows.Input;
using Selbera.CommTool.ADATool.Command;

namespace Selbera.CommTool.ADATool.TipWindow
{
    public class SaveLayoutTipViewModel
    {
        public SaveLayoutTipView sltv=null;
        public MainWindowViewModel mwvm = null;
        public ICommand SaveLayoutCommand { get; private set; }

        public ICommand NoSaveLayoutCommand { get; private set; }
        public event ViewCloseEventHandler ViewClose;

        /// <summary>
        /// The bool passed here becomes the window's DialogResult in SaveLayoutTipView.
        /// </summary>
        public delegate void ViewCloseEventHandler(bool result);
        public SaveLayoutTipViewModel()
        {
            SaveLayoutCommand = new RelayCommand(SaveLayout);
            NoSaveLayoutCommand = new RelayCommand(NoSaveLayout);
        }
        private void SaveLayout()
        {
            // Raising the event with no subscriber throws NullReferenceException.
            ViewClose(true);
        }
        private void NoSaveLayout()
        {
            // Passes false, unlike SaveLayout, so the caller sees a different DialogResult for
            // each button.
            ViewClose(false);
        }
    }
}
