using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a temperature sensor whose readings come through the device it is connected to.
    /// </summary>
    [DeviceInterface(4200, "IGeneralTemperatureSensor", "General temperature sensor", "LANG_DEVICE_INTERFACES_GENERALTEMPERATURESENSOR",
     300, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "", "")]
    public interface IGeneralTemperatureSensor
    {
    }
}
