/*
 * Defines two CJCType modes as explicit integers, with Auto at 0 as the default.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System.Runtime.CompilerServices;

    public enum CJCType
    {
        Auto = 0,
        Fixed = 1
    }
}
