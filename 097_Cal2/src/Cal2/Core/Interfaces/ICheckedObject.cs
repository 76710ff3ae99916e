// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
namespace Cal2.Core.Interfaces
{
    /// <summary>
    /// An item that can be ticked in a list.
    /// </summary>
    public interface ICheckedObject
    {
        bool IsChecked { get; set; }
    }
}
