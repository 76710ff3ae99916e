using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// What a pressure controller is doing.
    /// </summary>
    [Serializable]
    public enum PressureControlMode
    {
        /// <summary>Measuring only.</summary>
        Measure,
        /// <summary>Controlling to the set point.</summary>
        Control,
        /// <summary>Venting to atmosphere.</summary>
        Vent,
        /// <summary>Zeroing.</summary>
        Zero,
        /// <summary>Running a test.</summary>
        Test,
        /// <summary>Not known.</summary>
        UnKnown,
        /// <summary>Bleeding towards the set point.</summary>
        BleedForDesiredLevelActuator,
        /// <summary>Venting slowly towards the set point.</summary>
        SlowedVentDesiredLevelActuator,
        /// <summary>Same as <see cref="Measure"/>.</summary>
        Measure_PCM = Measure,
        /// <summary>Same as <see cref="Measure"/>.</summary>
        Measurement = Measure,
        /// <summary>Same as <see cref="Control"/>.</summary>
        Control_PCM = Control,
        /// <summary>Same as <see cref="Control"/>: holding the pressure constant.</summary>
        Constant = Control,
        /// <summary>Same as <see cref="Vent"/>.</summary>
        Vent_PCM = Vent,
        /// <summary>Same as <see cref="Zero"/>.</summary>
        Zero_PCM = Zero,
        /// <summary>Same as <see cref="Zero"/>.</summary>
        StartZero = Zero,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknown = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        unknown = UnKnown,
        /// <summary>Same as <see cref="Measure"/>.</summary>
        Measuring = Measure,
        /// <summary>Same as <see cref="Control"/>: controlling to a programmed target.</summary>
        Programmed = Control,
        /// <summary>Same as <see cref="Measure"/>.</summary>
        MEASURE = Measure,
        /// <summary>Same as <see cref="Vent"/>.</summary>
        VENT = Vent,
        /// <summary>Same as <see cref="Zero"/>.</summary>
        ZERO = Zero,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        UNKNOWN = UnKnown,
        /// <summary>Same as <see cref="Vent"/>.</summary>
        TotalVent = Vent,
        /// <summary>Same as <see cref="UnKnown"/>: the reply gave no mode.</summary>
        Unavailable = UnKnown,
    }
}
