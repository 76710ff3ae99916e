/*
 * Registers a dewpoint meter in the thermohygrometer interface group and returns its readings as
 * one DewDataInfo object.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.MetrologyBase.Humiditys;


namespace Cal2.Device.Interfaces.Thermohygrometer
{
    /// <summary>
    /// 目前用于露点发生器(A2)上的露点系统的读取
    /// </summary>
    [DeviceInterface(6920, "IDewpointMeter", "DewpointMeter", "LANG_SOLUTIONDEVICE_ARGUMENT_DEWPOINTMETER",
     600, "Thermohugrometer Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_THERMOHYGROMETER",
     "" , "")]
    public interface IDewpointMeter
    {
        DewDataInfo GetDewDataInfo();
    }
}
