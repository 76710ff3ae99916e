using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a device that can serve as the temperature reference of a solution. Whether it also
    /// reads as a gauge or a general sensor is asked through those interfaces.
    /// </summary>
    [DeviceInterface(4100, "ITemperatureReference", "Temperature Reference", "LANG_DEVICE_INTERFACES_TEMPERATUREREFERENCE",
     300, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "",
     "TEMPERATURE:4100,Temperature Reference,LANG_SOLUTIONDEVICE_ARGUMENT_TEMPERATUREREFERENCE",
     "THERMOHYGROMETER:6900,Temperature Reference,LANG_SOLUTIONDEVICE_ARGUMENT_TEMPERATUREREFERENCE")]
    public interface ITemperatureReference : ISolutionDevice
    {
    }
}
