/*
 * Registers a humidity gauge in the thermohygrometer interface group, and its one method returns a
 * Humidity reading.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.MetrologyBase.Humiditys;


namespace Cal2.Device.Interfaces.Thermohygrometer
{
    /// <summary>
    /// 目前用于A2的ISDH
    /// </summary>
    [DeviceInterface(6920, "IHygroGauge", "HygroGauge", "LANG_SOLUTIONDEVICE_ARGUMENT_HYGROGAUGE",
     600, "Thermohugrometer Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_THERMOHYGROMETER",
     "" , "")]
    public interface IHygroGauge
    {
        Humidity GetHumidity();
    }
}
