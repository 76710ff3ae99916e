using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.TempFieldTest
{
    /// <summary>
    /// Marks an RTD probe of a temperature field test system.
    /// </summary>
    [DeviceInterface(5030, "IRTDProbe", "RTD probe", "LANG_DEVICE_INTERFACES_RTDPROBE",
     500, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "", "")]
    public interface IRTDProbe
    {
    }
}
