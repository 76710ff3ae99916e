using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a type B standard thermocouple.
    /// </summary>
    [DeviceInterface(4250, "IBThermocouple", "B thermocouple", "LANG_DEVICE_INTERFACES_BTHERMOCOUPLE",
     300, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "", "")]
    public interface IBThermocouple
    {
    }
}
