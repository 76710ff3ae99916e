namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    public enum Kel2002CurrentRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _200uA,
        _2mA,
        _20mA,
        _200mA,
        _2A
    }
}
