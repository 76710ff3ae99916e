/*
 * Defines two levels with explicit values, Low as 0 and the default, and High as 1.
 */
namespace Selbera.Comm.Devices.TCF
{
    using System.Runtime.CompilerServices;

    public enum ElectricLevel
    {
        High = 1,
        Low = 0
    }
}
