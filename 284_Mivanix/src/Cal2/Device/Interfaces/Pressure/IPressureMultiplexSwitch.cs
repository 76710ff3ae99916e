using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// Marks a pressure channel switch of a solution; channels are set through
    /// IPressureSwitchOfSetChannel and counted through IPressureSwitchOfChannelCount.
    /// </summary>
    [DeviceInterfaceAttribute(2200, "IPressureMultiplexSwitch", "Pressure Multiplex Switch", "LANG_DEVICE_INTERFACES_PRESSUREMULTIPLEXSWITCH",
     100, "Pressure", "LANG_DEVICE_INTERFACES_GROUP_PRESSURE", "",
     "PRESSURE:2200,Pressure Multiplex Switch,LANG_SOLUTIONDEVICE_ARGUMENT_PRESSUREMULTIPLEXSWITCH")]
    public interface IPressureMultiplexSwitch
    {
    }
}
