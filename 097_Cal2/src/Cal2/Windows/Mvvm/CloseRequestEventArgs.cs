// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;

namespace Cal2.Windows.Mvvm
{
    /// <summary>
    /// Carried by ViewModel.CloseRequest: the dialog result the view should close with.
    /// </summary>
    public class CloseRequestEventArgs : EventArgs
    {
        public CloseRequestEventArgs(bool? result)
        {
            Result = result;
        }

        /// <summary>
        /// The dialog result; null closes without a choice.
        /// </summary>
        public bool? Result { get; private set; }
    }
}
