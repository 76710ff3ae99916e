using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The edge of a pulse that is counted.
    /// </summary>
    [Serializable]
    public enum PulseEdge
    {
        Rising,
        Falling,
    }
}
