using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The reference of a pressure: gauge, absolute or differential.
    /// </summary>
    [Serializable]
    public enum PressureType
    {
        Gauge,
        Absolute,
        Differential,
    }
}
