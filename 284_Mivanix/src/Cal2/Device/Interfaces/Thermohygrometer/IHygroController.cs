using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;


namespace Cal2.Device.Interfaces.Thermohygrometer
{
    /// <summary>
    /// 有些仪表可以控制湿度
    /// </summary>
    [DeviceInterface(6912, "IHygroController", "HygroController", "LANG_SOLUTIONDEVICE_ARGUMENT_HUMIDITYGENERATOR",
     600, "Thermohugrometer Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_THERMOHYGROMETER",
     "" , false,
      "THERMOHYGROMETER:6912,HygroController,LANG_SOLUTIONDEVICE_ARGUMENT_HUMIDITYGENERATOR")]
    public interface IHygroController
    {
        /// <summary>
        /// 设置目标的温湿度
        /// </summary>
        bool SetTargetHumidity(Temperature temperature, Humidity humidity);


        /// <summary>
        /// 获取目标的湿度
        /// </summary>
        Humidity GetTargetHumidity();


        /// <summary>
        /// 获取当前的湿度
        /// </summary>
        Humidity GetCurrentHumidity();


        /// <summary>
        /// 获取湿度量程
        /// </summary>
        HumidityRange GetHumidityRange();


        /// <summary>
        /// 控制器停止控制
        /// 控制器进入待机模式
        /// </summary>
        bool StandbyHygroControl();
    }
}
