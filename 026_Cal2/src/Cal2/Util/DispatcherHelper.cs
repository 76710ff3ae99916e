/*
 * Lets the calling thread's WPF dispatcher run its queued work synchronously, by pumping a nested
 * frame until a Background-priority item ends it.
 */
using System.Windows.Threading;
using System;

namespace Cal2.Util
{
    public static class DispatcherHelper
    {
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();

            // Background ranks below input and render priority, so those queued operations run
            // first; ExitFrames then clears Continue and PushFrame returns.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                                  new DispatcherOperationCallback(ExitFrames), frame);
            try
            {
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException)
            { }

        }

        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;

            return null;
        }
    }
}
