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
        Invalid = 7,
        NullType = 8,
        Anolicon = 9,
        /// <summary>Same as <see cref="Gauge"/>.</summary>
        GAUGE = Gauge,
        /// <summary>Same as <see cref="Gauge"/>.</summary>
        GaugePressure = Gauge,
        /// <summary>Same as <see cref="Absolute"/>.</summary>
        ABSOLUTE = Absolute,
        /// <summary>Same as <see cref="Absolute"/>.</summary>
        ABSOULTE = Absolute,
        /// <summary>Same as <see cref="Absolute"/>.</summary>
        Absolut = Absolute,
        /// <summary>Same as <see cref="Absolute"/>.</summary>
        ABS = Absolute,
        /// <summary>Same as <see cref="Absolute"/>.</summary>
        Abs = Absolute,
        /// <summary>Same as <see cref="Absolute"/>.</summary>
        AbsolutePressure = Absolute,
        /// <summary>Same as <see cref="Differential"/>.</summary>
        DIFF = Differential,
        /// <summary>Same as <see cref="Differential"/>.</summary>
        Diff = Differential,
        /// <summary>Same as <see cref="Differential"/>.</summary>
        Differnential = Differential,
        /// <summary>Same as <see cref="Differential"/>.</summary>
        DP = Differential,
        /// <summary>Same as <see cref="Differential"/>.</summary>
        D = Differential,
        /// <summary>Same as <see cref="Differential"/>.</summary>
        Dpt = Differential,
        /// <summary>Same as <see cref="Differential"/>.</summary>
        DifferentialPressure = Differential,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknow = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Undefine = UnKnown,
    }
}
