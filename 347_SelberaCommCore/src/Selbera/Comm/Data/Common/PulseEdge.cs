using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The edge of a pulse that is counted. The number is what the calibrators take in their
    /// pulse commands (the DPC: 1 rising, 0 falling).
    /// </summary>
    [Serializable]
    public enum PulseEdge
    {
        Rising = 1,
        Falling = 0,
    }
}
