// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;

namespace Cal2.Windows.Interfaces
{
    /// <summary>
    /// Creates and shows the window exported with [ExportUIVisualizer] under a key, with the
    /// given state (usually a view model) as its DataContext. An owner may be a window or a view
    /// model whose window is used.
    /// </summary>
    public interface IUIVisualizer
    {
        /// <summary>
        /// Shows the window modelessly, owned by the main window.
        /// </summary>
        bool Show(string key, object state);

        /// <summary>
        /// Shows the window modelessly; completedProc is called when it closes.
        /// </summary>
        bool Show(string key, object state, bool setOwner, EventHandler<UICompletedEventArgs> completedProc);

        /// <summary>
        /// Shows the window modelessly; windowId is kept in the window's Tag.
        /// </summary>
        bool Show(string key, object state, bool setOwner, EventHandler<UICompletedEventArgs> completedProc, string windowId);

        /// <summary>
        /// Shows the window modelessly over the given owner.
        /// </summary>
        bool Show(string key, object state, object owner, EventHandler<UICompletedEventArgs> completedProc);

        /// <summary>
        /// Shows the window as a dialog over the active window and returns its dialog result.
        /// </summary>
        bool? ShowDialog(string key, object state);

        /// <summary>
        /// Shows the window as a dialog over the given owner and returns its dialog result.
        /// </summary>
        bool? ShowDialog(string key, object state, object owner);
    }
}
