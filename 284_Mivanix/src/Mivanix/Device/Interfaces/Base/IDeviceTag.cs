/*
 * Declares one method through which a device reports a tag string.
 */
namespace Cal2.Device.Interfaces.Base
{
    public interface IDeviceTag
    {
         string GetDeviceTag();
    }
}
