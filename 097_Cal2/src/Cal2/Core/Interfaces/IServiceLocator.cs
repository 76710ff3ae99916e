// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
namespace Cal2.Core.Interfaces
{
    /// <summary>
    /// Resolves the services the application exports.
    /// </summary>
    public interface IServiceLocator
    {
        T Resolve<T>();
    }
}
