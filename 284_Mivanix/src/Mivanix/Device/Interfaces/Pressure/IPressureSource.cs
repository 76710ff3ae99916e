/*
 * A minimal pressure source solution device whose only member of its own is the working medium,
 * given as a string.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// Attaches display text, LANG_ resource keys and a PRESSURE-prefixed argument string, in the
    /// same form as the other pressure device interfaces.
    /// </summary>
    [DeviceInterfaceAttribute(50, "IPressureSource", "Pressure Source", "LANG_DEVICE_INTERFACES_PRESSURE_SOURCE", 100, "Pressure", "LANG_DEVICE_INTERFACES_GROUP_PRESSURE", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_PRESSURERANGE,LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_TRANSMISSIONMEDIUM,LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_OTHER", "PRESSURE:100,Pressure Source,LANG_SOLUTIONDEVICE_ARGUMENT_PRESSURESOURCE")]
    public interface IPressureSource : ISolutionDevice
    {
        string WorkMedium { get; }
    }
}
