// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
namespace Cal2.Windows.Interfaces
{
    /// <summary>
    /// Finds the view model exported with [ExportViewModel] under a key.
    /// </summary>
    public interface IViewModelLocator
    {
        /// <summary>
        /// Gives the view model exported under the key; false when none is.
        /// </summary>
        bool TryLocate(string key, out object returnValue);
    }
}
