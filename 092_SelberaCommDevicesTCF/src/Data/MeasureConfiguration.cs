/*
 * Defines two measure configurations, where explicit values keep Int at 0 and the default even
 * though Block is declared first.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System.Runtime.CompilerServices;

    public enum MeasureConfiguration
    {
        Block = 1,
        Int = 0
    }
}
