namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    public enum CurrentRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _10mA,
        _100mA,
        _1A,
        _3A
    }
}
