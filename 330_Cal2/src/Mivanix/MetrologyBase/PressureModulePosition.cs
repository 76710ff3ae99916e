namespace Cal2.MetrologyBase
{
    /// <summary>
    /// Which pressure module a reading or command concerns; All covers every module.
    /// </summary>
    public enum PressureModulePosition
    {
        All,
        Control,
        InternalHigh,
        InternalLow,
        ExternalA,
        ExternalB,
        Atmosphere,
        InnerModule = 7,
        Inner = 8,
        P5 = 9,
        P6 = 10,
        OuterPressureGauge = 11,
        OuterReference = 12,
        OuterPump = 13,
        Pressure0 = 14,
        Pressure1 = 15,
        Electrical = 16,
        Optional = 17,
        /// <summary>Same as <see cref="ExternalA"/>.</summary>
        ExternalModuleA = ExternalA,
        /// <summary>Same as <see cref="ExternalB"/>.</summary>
        ExternalModuleB = ExternalB,
        /// <summary>Same as <see cref="ExternalA"/>.</summary>
        External1 = ExternalA,
        /// <summary>Same as <see cref="ExternalB"/>.</summary>
        External2 = ExternalB,
    }
}
