using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a type S standard thermocouple.
    /// </summary>
    [DeviceInterface(4240, "ISThermocouple", "S thermocouple", "LANG_DEVICE_INTERFACES_STHERMOCOUPLE",
     300, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "", "")]
    public interface ISThermocouple
    {
    }
}
