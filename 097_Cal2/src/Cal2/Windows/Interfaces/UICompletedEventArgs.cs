// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;

namespace Cal2.Windows.Interfaces
{
    /// <summary>
    /// Passed to the completion handler of IUIVisualizer.Show when the window closes.
    /// </summary>
    public class UICompletedEventArgs : EventArgs
    {
        public UICompletedEventArgs(object state, bool? result)
        {
            State = state;
            Result = result;
        }

        /// <summary>
        /// The state the window was shown with.
        /// </summary>
        public object State { get; private set; }

        /// <summary>
        /// The window's dialog result.
        /// </summary>
        public bool? Result { get; private set; }
    }
}
