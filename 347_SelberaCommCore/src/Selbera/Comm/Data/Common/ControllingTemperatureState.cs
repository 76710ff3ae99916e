using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// What a temperature controller is doing.
    /// </summary>
    [Serializable]
    public enum ControllingTemperatureState
    {
        /// <summary>Not known.</summary>
        Unknown,
        /// <summary>Not controlling.</summary>
        Off,
        /// <summary>Controlling.</summary>
        On,
        /// <summary>Idle, in normal operation.</summary>
        Normal,
        /// <summary>Driving to the set point.</summary>
        Controlling,
        /// <summary>Heating.</summary>
        Heating,
        /// <summary>Holding the temperature.</summary>
        PreservingHeat,
        /// <summary>Dehumidifying.</summary>
        DeHumidification,
        /// <summary>Standing by.</summary>
        Standby,
        /// <summary>In fault.</summary>
        Fault,
        /// <summary>Same as <see cref="Controlling"/>.</summary>
        Runing = Controlling,
    }
}
