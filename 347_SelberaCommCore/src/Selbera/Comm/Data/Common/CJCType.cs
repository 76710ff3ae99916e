using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How the cold junction of a thermocouple channel is compensated.
    /// </summary>
    [Serializable]
    public enum CJCType
    {
        /// <summary>A fixed cold-junction temperature.</summary>
        Fixed,
        /// <summary>Measured automatically by the instrument's inner sensor.</summary>
        Auto_Inner,
        /// <summary>Measured automatically by an external sensor.</summary>
        Auto_Ext,
    }
}
