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
        StandbyMode = 8,
        Pumping = 9,
        Pumping_Vent = 10,
        RANGE = 11,
        NULL = 12,
        MeasureAndVent = 13,
        NoneZero = 14,
        PauseControl = 15,
        PauseVent = 16,
        Slow = 17,
        Linear = 18,
        QUIT_SHUNT = 19,
        SHUNT = 20,
        STOP = 21,
        AntiVacuum = 22,
        /// <summary>Same as <see cref="Control"/>.</summary>
        CONTROL = Control,
        /// <summary>Same as <see cref="Control"/>.</summary>
        ControlMode = Control,
        /// <summary>Same as <see cref="Control"/>.</summary>
        On = Control,
        /// <summary>Same as <see cref="Measure"/>.</summary>
        MeasureMode = Measure,
        /// <summary>Same as <see cref="Vent"/>.</summary>
        VentMode = Vent,
    }
}
