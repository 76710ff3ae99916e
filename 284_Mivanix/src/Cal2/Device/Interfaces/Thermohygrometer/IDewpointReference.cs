using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Thermohygrometer
{
    /// <summary>
    /// Marks a dewpoint meter that can serve as the dewpoint reference of a solution.
    /// </summary>
    [DeviceInterface(6922, "IDewpointReference", "DewpointReference", "LANG_SOLUTIONDEVICE_ARGUMENT_DEWPOINTREFERENCE",
     600, "Thermohugrometer Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_THERMOHYGROMETER", "",
     "THERMOHYGROMETER:6922,DewpointReference,LANG_SOLUTIONDEVICE_ARGUMENT_DEWPOINTREFERENCE")]
    public interface IDewpointReference
    {
    }
}
