/*
 * Defines three types with explicit values: S is 0 and the default, K is 3 and N is 4.
 */
namespace Selbera.Comm.Devices.TCF
{
    using System.Runtime.CompilerServices;

    public enum TCtype
    {
        K = 3,
        N = 4,
        S = 0
    }
}
