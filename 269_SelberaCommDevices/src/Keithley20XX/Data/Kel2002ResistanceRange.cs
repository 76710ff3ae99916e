namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    public enum Kel2002ResistanceRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _20ohm,
        _200ohm,
        _2Kohm,
        _20Kohm,
        _200Kohm,
        _2Mohm,
        _20Mohm,
        _200Mohm,
        _1050Mohm
    }
}
