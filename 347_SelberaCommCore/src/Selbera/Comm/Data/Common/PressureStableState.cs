using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Whether the pressure is stable.
    /// </summary>
    [Serializable]
    public enum PressureStableState
    {
        Stable,
        Unstable,
    }
}
