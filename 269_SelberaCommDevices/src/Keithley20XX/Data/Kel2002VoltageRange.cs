namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    public enum Kel2002VoltageRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _200mV,
        _2V,
        _20V,
        _200V,
        _1100V
    }
}
