/*
 * Contract exposing an IApp and a method that sets authorities.
 */
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.ModuleBase.Interfaces
{
    public interface IAuthority
    {
        IApp App { get; }

        void SetAuthoritys();
    }
}
