using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// 传感器数据
    /// <para>同一个TemperatureSensorInfoData对象的CRC16值应该与TemperatureSensorInfo的CRC值一致</para>
    /// </summary>
    public class TemperatureSensorInfoData
    {
        /// <summary>
        /// 传感器类型名称
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 传感器是否是智能的
        /// </summary>
        public bool IsSmart { get; set; }

        /// <summary>
        /// 转换后的base64数据字符串
        /// </summary>
        public TemperatureSensorInfo Base64Data { get; set; }

        /// <summary>
        /// 测量范围
        /// </summary>
        public TemperatureRange MeasureRange { get; set; }

        /// <summary>
        /// crc16校验值
        /// </summary>
        public string  CRC16{ get; set; }

        /// <summary>
        /// Gets or sets the name of the channel the sensor is connected to.
        /// </summary>
        public string ChannelName { get; set; }
    }
}
