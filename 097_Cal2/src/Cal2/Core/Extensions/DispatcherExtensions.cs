// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System.Windows.Threading;

namespace Cal2.Core.Extensions
{
    public static class DispatcherExtensions
    {
        /// <summary>
        /// Processes the work queued on the dispatcher down to background priority before
        /// returning, so the UI can update during a long call on its thread.
        /// </summary>
        public static void DoEvents(this Dispatcher dispatcher)
        {
            var frame = new DispatcherFrame();
            dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f =>
            {
                ((DispatcherFrame)f).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
