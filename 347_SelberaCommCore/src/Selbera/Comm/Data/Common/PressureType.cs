using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The reference of a pressure.
    /// </summary>
    [Serializable]
    public enum PressureType
    {
        /// <summary>Gauge: against atmosphere.</summary>
        Gauge,
        /// <summary>Absolute: against vacuum.</summary>
        Absolute,
        /// <summary>Differential: between two ports.</summary>
        Differential,
        /// <summary>Any reference other than atmosphere.</summary>
        NotGauge,
        /// <summary>Not known.</summary>
        UnKnown,
        /// <summary>Sealed: against a sealed reference.</summary>
        Sealed,
        /// <summary>Vacuum: below atmosphere.</summary>
        Vacuum,
        /// <summary>Same as <see cref="Gauge"/>.</summary>
        Gage = Gauge,
        /// <summary>Same as <see cref="Gauge"/>.</summary>
        Gaug = Gauge,
        /// <summary>Same as <see cref="Gauge"/>.</summary>
        Guage = Gauge,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknown = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        unknown = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        None = UnKnown,
        /// <summary>Same as <see cref="Gauge"/>.</summary>
        G = Gauge,
        /// <summary>Same as <see cref="Absolute"/>.</summary>
        A = Absolute,
    }
}
