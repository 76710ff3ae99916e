/*
 * Declares a solution device that reads a volumetric flow value and the flowmeter's range.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.VolFlow;

namespace Cal2.Device.Interfaces
{
    #region 流量计 IFlowmeter


    /// <summary>
    /// This attribute is what DeviceInterfaceHelper's assembly scan picks up. The single argument
    /// string begins with PRESSURE, and its comma-separated value starts with 8010, the number
    /// GetSolutionTemplateInterfaces would parse as the template index.
    /// </summary>
    [DeviceInterface(800, "IFlowmeter", "Flowmeter",
    "LANG_DEVICE_INTERFACES_FLOWMETER",
    800, "Flow", "LANG_DEVICE_INTERFACES_GROUP_FLOW",
    "LANG_LABDEVICE_TECHNICALINDICATOR_FLOWMETER_PRESSURERANGE," +
    "LANG_LABDEVICE_TECHNICALINDICATOR_FLOWMETER_ACCURACY_UNCERTAINTY," +
    "LANG_LABDEVICE_TECHNICALINDICATOR_FLOWMETER_OTHER",
    new string[] {"PRESSURE:8010,Flow Reference,LANG_SOLUTIONDEVICE_ARGUMENT_FLOWMETERREFERENCE" }
    )]
    public interface IFlowmeter : ISolutionDevice
    {
        /// <summary>
        /// 获取流量值
        /// </summary>
        /// <returns></returns>
        VolFlow GetFlow();
        /// <summary>
        /// 获取流量计的量程
        /// </summary>
        /// <returns></returns>
        VolFlowRange GetFlowRange();
    }

    #endregion
}
