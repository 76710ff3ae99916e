namespace Selbera.Comm.Device.Interface
{
    /// <summary>
    /// Marks a driver of a temperature controller. The driver's own methods do the work; callers
    /// reach them through the driver type.
    /// </summary>
    public interface ITemperatureController
    {
    }
}
