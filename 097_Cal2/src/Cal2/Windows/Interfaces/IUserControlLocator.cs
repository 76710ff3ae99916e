// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
namespace Cal2.Windows.Interfaces
{
    /// <summary>
    /// Finds the user control exported with [ExportUserControl] under a key.
    /// </summary>
    public interface IUserControlLocator
    {
        /// <summary>
        /// Gives the user control exported under the key; false when none is.
        /// </summary>
        bool TryLocate(string key, out object returnValue);
    }
}
