/*
 * Pressure rate levels numbered 0 to 3, with UnKnown set to -1.
 */
using System;

namespace Selbera.Comm.Data.PACE
{

    [Serializable]
    public enum PressureRate
    {
        UnKnown = -1,
        High = 0,
        Middle = 1,
        Low = 2,
        LowLow = 3
    }
}
