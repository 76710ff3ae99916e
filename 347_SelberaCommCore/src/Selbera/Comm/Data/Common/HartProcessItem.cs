using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A process value a HART transmitter reports.
    /// </summary>
    [Serializable]
    public enum HartProcessItem
    {
        /// <summary>The primary variable.</summary>
        PV,
        /// <summary>The analog output.</summary>
        AO,
        /// <summary>The primary variable in percent of range.</summary>
        Percent,
        /// <summary>The loop current.</summary>
        LOOP,
        /// <summary>Same as <see cref="PV"/>.</summary>
        PrimaryVariable = PV,
        /// <summary>Same as <see cref="PV"/>.</summary>
        MeasureValue = PV,
        /// <summary>Same as <see cref="Percent"/>.</summary>
        PvPercentOfRange = Percent,
        /// <summary>Same as <see cref="LOOP"/>.</summary>
        Current = LOOP,
        /// <summary>Same as <see cref="LOOP"/>.</summary>
        LOOP_Current = LOOP,
    }
}
