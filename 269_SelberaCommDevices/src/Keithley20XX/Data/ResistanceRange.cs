namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    /// <summary>
    /// 电阻取样测量范围
    /// </summary>
    public enum ResistanceRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _100ohm,
        _1Kohm,
        _10Kohm,
        _100Kohm,
        _1Mohm,
        _10Mohm,
        _100Mohm
    }
}
