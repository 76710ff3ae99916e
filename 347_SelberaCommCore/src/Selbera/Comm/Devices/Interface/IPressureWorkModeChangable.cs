namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// Marks a driver whose instrument is pressure work mode changeable. The driver's own methods do the work;
    /// callers reach them through the driver type.
    /// </summary>
    public interface IPressureWorkModeChangable
    {
    }
}
