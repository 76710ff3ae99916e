namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// Marks a class as an instrument driver. The driver's own methods do the work; callers reach
    /// them through the driver type.
    /// </summary>
    public interface IDevice
    {
    }
}
