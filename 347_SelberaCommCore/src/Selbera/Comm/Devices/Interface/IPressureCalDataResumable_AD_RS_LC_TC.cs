namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// Marks a driver whose instrument is able to take back its A/D, range, linear correction and temperature compensation data. The driver's own methods do the work;
    /// callers reach them through the driver type.
    /// </summary>
    public interface IPressureCalDataResumable_AD_RS_LC_TC
    {
    }
}
