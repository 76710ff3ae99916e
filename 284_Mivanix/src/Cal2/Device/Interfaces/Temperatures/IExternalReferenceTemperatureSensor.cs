/*
 * Manages an external reference temperature probe. Callers can query its availability, read or
 * assign its sensor info, read its channel data, and set the display decimals on the measuring
 * meter.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// 专门提供给A11设备使用的接口，
    /// 因为A11支持带探头的电阻测量，但不支持带探头的电势测量
    /// A11支持洗衣外部探头，所以增加这个接口来实现洗衣探头的接口
    /// </summary>
    public interface IExternalReferenceTemperatureSensor
    {
        /// <summary>
        /// Returns a TemperatureExternalSensorState, so callers can check the probe before reading
        /// its info or data.
        /// </summary>
        TemperatureExternalSensorState GetfExternalReferenceSensorAvailableState();

         TemperatureSensorInfo GetExternalReferenceSensorInfo();

         bool SetExternalReferenceSensorInfo(TemperatureSensorInfo sensor);

         /// <summary>
         /// 获取外部洗衣探头的测量数据
         /// </summary>
         DataAcquisitionChannelData GetExternalReferenceSensorData();

         /// <summary>
         /// 设置m44型多功能表的小数点位数，便于数据结果的比较
         /// </summary>
         bool SetDisplayDecimals(int decimals);
    }
}
