using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.MetrologyBase.Temperatures;


namespace Cal2.Device.Interfaces.Thermohygrometer
{
    /// <summary>
    /// 目前用于A2的露点控制
    /// </summary>
    [DeviceInterface(6913, "IDewpointController", "DewpointController", "LANG_SOLUTIONDEVICE_ARGUMENT_DEWPOINTGENERATOR",
     600, "Thermohugrometer Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_THERMOHYGROMETER",
     ""
      , "THERMOHYGROMETER:6913,DewpointController,LANG_SOLUTIONDEVICE_ARGUMENT_DEWPOINTGENERATOR")]
    public interface IDewpointController
    {
        /// <summary>
        /// 设置目标露点
        /// </summary>
        bool SetTargetDewpoint(Temperature temperature);


        /// <summary>
        /// 获取目标露点
        /// </summary>
        Temperature GetTargetDewpoint();


        /// <summary>
        /// 获取当前露点
        /// </summary>
        Temperature GetCurrentDewpoint();


        /// <summary>
        /// 获取露点量程
        /// </summary>
        TemperatureRange GetDewpointRange();


        /// <summary>
        /// 控制器停止控制
        /// 控制器进入待机模式
        /// </summary>
        bool StandbyDewpointControl();
    }
}
