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
        Atmosphere
    }
}
