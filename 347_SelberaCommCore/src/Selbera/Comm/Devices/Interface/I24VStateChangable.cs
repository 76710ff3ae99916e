namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// Marks a driver whose instrument can switch its 24 V loop supply. The driver's own methods
    /// do the work; callers reach them through the driver type.
    /// </summary>
    public interface I24VStateChangable
    {
    }
}
