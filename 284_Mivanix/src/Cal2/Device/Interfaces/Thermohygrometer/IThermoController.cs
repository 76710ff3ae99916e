using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.MetrologyBase.Temperatures;


namespace Cal2.Device.Interfaces.Thermohygrometer
{
    /// <summary>
    /// 控温的仪表需要继承这个接口
    /// </summary>
    [DeviceInterface(6911, "IThermoController", "ThermoController", "LANG_SOLUTIONDEVICE_ARGUMENT_TEMPERATUREGENERATOR",
     600, "Thermohugrometer Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_THERMOHYGROMETER",
       ""  , false,
      "THERMOHYGROMETER:6911,ThermoController,LANG_SOLUTIONDEVICE_ARGUMENT_TEMPERATUREGENERATOR")]
    public interface IThermoController
    {
        /// <summary>
        /// 设置目标温度
        /// </summary>
        /// <param name="temperature">温度点</param>
        bool SetTargetTemperature(Temperature temperature);

        /// <summary>
        /// 获取目标温度
        /// </summary>
        Temperature GetTargetTemperature();


        /// <summary>
        /// 获取当前温度
        /// </summary>
        Temperature GetCurrentTemperature();


        /// <summary>
        /// 获取温度量程
        /// </summary>
        TemperatureRange GetTemperatureRange();


        /// <summary>
        /// 控制器停止控制
        /// 控制器进入待机模式
        /// </summary>
        bool StandbyThermoControl();
    }
}
