namespace Cal2.Device.Interfaces.Base
{
    /// <summary>
    /// Marks a device whose USB connection appears as a serial port.
    /// </summary>
    public interface IUSBLanlaNorommPort
    {
    }
}
