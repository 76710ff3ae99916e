namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a device whose communication is shared by several solution devices, so it is
    /// opened once and managed by the sharing device manager.
    /// </summary>
    public interface ISharingDevice
    {
    }
}
