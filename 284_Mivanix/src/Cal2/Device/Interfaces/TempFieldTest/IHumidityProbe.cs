using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.TempFieldTest
{
    /// <summary>
    /// Marks a humidity probe of a temperature field test system.
    /// </summary>
    [DeviceInterface(5020, "IHumidityProbe", "Humidity probe", "LANG_DEVICE_INTERFACES_HUMIDITYPROBE",
     500, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "", "")]
    public interface IHumidityProbe
    {
    }
}
