using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// Marks a pressure module that samples dynamic pressure at high speed.
    /// </summary>
    [DeviceInterfaceAttribute(210, "IDynamicPressureHighSpeedAcquisitionModule", "Dynamic Pressure High Speed Acquisition Module", "LANG_DEVICE_INTERFACES_DYNAMICPRESSUREHIGHSPEEDACQUISITIONMODULE",
     100, "Pressure", "LANG_DEVICE_INTERFACES_GROUP_PRESSURE", "",
     "PRESSURE:210,Dynamic Pressure High Speed Acquisition Module,LANG_SOLUTIONDEVICE_ARGUMENT_DYNAMICPRESSUREHIGHSPEEDACQUISITIONMODULE")]
    public interface IDynamicPressureHighSpeedAcquisitionModule
    {
    }
}
