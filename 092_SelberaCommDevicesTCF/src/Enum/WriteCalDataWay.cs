/*
 * Defines ways of writing calibration data, with none as 0, Absolute as 1 and Cumulative as 2.
 */
namespace Selbera.Comm.Devices.TCF.Enum
{
    using System;
    using System.Runtime.CompilerServices;

    public enum WriteCalDataWay
    {
        Absolute = 1,
        Cumulative = 2,
        none = 0
    }
}
