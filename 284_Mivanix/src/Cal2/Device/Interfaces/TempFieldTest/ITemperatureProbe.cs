using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.TempFieldTest
{
    /// <summary>
    /// Marks a temperature probe of a temperature field test system.
    /// </summary>
    [DeviceInterface(5010, "ITemperatureProbe", "Temperature probe", "LANG_DEVICE_INTERFACES_TEMPERATUREPROBE",
     500, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "", "")]
    public interface ITemperatureProbe
    {
    }
}
