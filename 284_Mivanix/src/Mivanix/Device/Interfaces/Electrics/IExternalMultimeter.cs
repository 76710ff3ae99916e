/*
 * Declares a presence check for an external multimeter and queries for its serial number and type.
 */
namespace Cal2.Device.Interfaces.Electrics
{
    public interface IExternalMultimeter
    {
        bool IsExternalMultimeterExist();
        string GetExternalMultimeterSerialNumber();

        string GetExternalMultimeterType();
    }
}
