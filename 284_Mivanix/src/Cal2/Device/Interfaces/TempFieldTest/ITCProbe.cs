using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.TempFieldTest
{
    /// <summary>
    /// Marks a thermocouple probe of a temperature field test system.
    /// </summary>
    [DeviceInterface(5040, "ITCProbe", "TC probe", "LANG_DEVICE_INTERFACES_TCPROBE",
     500, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "", "")]
    public interface ITCProbe
    {
    }
}
