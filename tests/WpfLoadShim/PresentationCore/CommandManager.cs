// The command manager of PresentationCore with the members that the library's own non-view code
// calls: commands join RequerySuggested (DelegateCommand.CanExecuteChanged), and a test program asks
// for a requery after saving its records (BuildAndSaveCalibrationRecord).
namespace System.Windows.Input
{
    /// <summary>
    /// WPF's requery of the commands' CanExecute: InvalidateRequerySuggested raises RequerySuggested
    /// (WPF raises it later on the dispatcher; here at once, on the calling thread).
    /// </summary>
    public sealed class CommandManager
    {
        private CommandManager()
        {
        }

        public static event EventHandler RequerySuggested;

        public static void InvalidateRequerySuggested()
        {
            EventHandler handler = RequerySuggested;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }
    }
}
