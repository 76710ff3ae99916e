using System;

namespace Selbera.Comm.Data.MensorCPC
{
    [Serializable]
    public enum PressureRate
    {
        /// <summary>
        /// Sentinel for a range not yet known or not parsed; the instrument values start at 0.
        /// </summary>
        UnKnown = -1,
        High = 0,
        Middle = 1,
        Low = 2,
        /// <summary>Same as <see cref="Low"/>.</summary>
        Slow = Low,
        /// <summary>Same as <see cref="Middle"/>.</summary>
        Normal = Middle,
        /// <summary>Same as <see cref="High"/>.</summary>
        Fast = High,
    }
}
