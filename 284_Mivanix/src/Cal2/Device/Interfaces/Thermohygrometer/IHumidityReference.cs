using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Thermohygrometer
{
    /// <summary>
    /// A hygrometer that can serve as the humidity reference of a solution.
    /// </summary>
    [DeviceInterface(6921, "IHumidityReference", "HumidityReference", "LANG_SOLUTIONDEVICE_ARGUMENT_HUMIDITYREFERENCE",
     600, "Thermohugrometer Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_THERMOHYGROMETER", "",
     "THERMOHYGROMETER:6921,HumidityReference,LANG_SOLUTIONDEVICE_ARGUMENT_HUMIDITYREFERENCE")]
    public interface IHumidityReference : IHygroGauge
    {
    }
}
