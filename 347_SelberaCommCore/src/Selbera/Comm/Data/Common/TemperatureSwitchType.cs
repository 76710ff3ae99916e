using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// What a temperature-acquisition channel watches for: a thermopile reading or a switching action.
    /// </summary>
    [Serializable]
    public enum TemperatureSwitchType
    {
        /// <summary>A thermopile (no switch).</summary>
        Thermopile,
        /// <summary>The switch closes.</summary>
        Contaction,
        /// <summary>The switch closes for a moment.</summary>
        ContactionTransient,
        /// <summary>The switch opens.</summary>
        Disconnection,
        /// <summary>The switch opens for a moment.</summary>
        DisconnectionTransient,
    }
}
