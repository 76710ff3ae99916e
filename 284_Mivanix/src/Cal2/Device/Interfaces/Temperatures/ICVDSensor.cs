using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a resistance thermometer described by Callendar-Van Dusen coefficients.
    /// </summary>
    [DeviceInterface(4220, "ICVDSensor", "CVD sensor", "LANG_DEVICE_INTERFACES_THERMALRESISTANCE_RTD",
     300, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "", "")]
    public interface ICVDSensor
    {
    }
}
