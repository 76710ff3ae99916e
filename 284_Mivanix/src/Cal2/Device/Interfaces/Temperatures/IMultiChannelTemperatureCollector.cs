using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Marks a multi-channel temperature data acquisition device; its channels are described
    /// through IGetDataAcquisitionChannelProfile and read through IReadingMultiChannelData.
    /// </summary>
    [DeviceInterface(2110, "IMultiChannelTemperatureCollector", "MultiChannel Temperature Collector", "LANG_DEVICE_INTERFACES_MULTICHANNELTEMPERATURECOLLECTOR",
     300, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES", "",
     "TEMPERATURE:2110,MultiChannel Temperature Collector,LANG_SOLUTIONDEVICE_ARGUMENT_MULTICHANNELTEMPERATURECOLLECTOR")]
    public interface IMultiChannelTemperatureCollector
    {
    }
}
