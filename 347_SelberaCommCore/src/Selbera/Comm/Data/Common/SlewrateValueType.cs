using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How the slew rate of a temperature controller is given.
    /// </summary>
    [Serializable]
    public enum SlewrateValueType
    {
        /// <summary>As a temperature change per minute.</summary>
        Temperature,
        /// <summary>As a percentage of the output.</summary>
        Percent,
        /// <summary>As a value the controller specifies.</summary>
        Specify,
        /// <summary>Same as <see cref="Percent"/>.</summary>
        SlewratePercent = Percent,
    }
}
