/*
 * Kinds of pressure rate, with UnKnown as the zero default.
 */
using System;


namespace Selbera.Comm.Data.PACE
{

    [Serializable]
    public enum PressureRateType
    {
        UnKnown,
        MAXimum,
        LINear
    }
}
