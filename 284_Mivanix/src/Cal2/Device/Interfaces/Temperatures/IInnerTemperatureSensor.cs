/*
 * Single-method contract that returns TemperatureSensorInfo for a measuring device's own built-in
 * probe.
 */
using Cal2.Device.Base;

namespace Cal2.Device.Interfaces.Temperatures
{
    public interface IInnerTemperatureSensor
    {
        /// <summary>
        /// 从IInnerThermometer接口里抽象出来的接口
        /// 某些测量设备自身带了一个内置温度探头，使用时需要实例化
        /// 从这个内置的温度探头里获得测量的温度值
        /// 根据设备的详细信息返回内置温度探头的基本信息
        /// </summary>
        Cal2.Device.Base.TemperatureSensorInfo GetInnerTemperatureSensorInfo();
    }
}
