using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How the cold junction of a thermocouple is compensated. The number is what the
    /// calibrators' boards take as the compensation byte (0: none).
    /// </summary>
    [Serializable]
    public enum CJCType
    {
        /// <summary>No compensation.</summary>
        None,
        /// <summary>Automatic, with the instrument's own cold-junction sensor.</summary>
        InnerCJC,
        /// <summary>Automatic, with an external cold-junction sensor.</summary>
        OuterCJC,
        /// <summary>With a fixed cold-junction temperature.</summary>
        FixCJC,
        /// <summary>Same as <see cref="InnerCJC"/>.</summary>
        Internal = InnerCJC,
        /// <summary>Same as <see cref="InnerCJC"/>.</summary>
        Auto_Inner = InnerCJC,
        /// <summary>Same as <see cref="OuterCJC"/>.</summary>
        Auto_Ext = OuterCJC,
        /// <summary>Same as <see cref="FixCJC"/>.</summary>
        Fixed = FixCJC,
        /// <summary>Same as <see cref="OuterCJC"/>.</summary>
        External = OuterCJC,
        /// <summary>Automatic, as the P15 source setup (233) names it beside Internal and External; the next free value.</summary>
        Auto = 4,
    }
}
