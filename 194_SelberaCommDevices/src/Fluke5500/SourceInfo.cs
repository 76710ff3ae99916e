namespace Selbera.Comm.Devices.Fluke5500
{
    /// <summary>
    /// 输出值信息
    /// </summary>
    public class SourceInfo
    {
        /// <summary>
        /// 温度值
        /// </summary>
        public double TValue { get; set; }
        /// <summary>
        /// 温度单位
        /// </summary>
        public string TValueUnit { get; set; }
        /// <summary>
        /// 电值
        /// </summary>
        public double EValue { get; set; }
        /// <summary>
        /// 电值单位，也可以是频率
        /// </summary>
        public string EValueUnit { get; set; }
        /// <summary>
        /// 传感器类型
        /// </summary>
        public SensorType SensorType { get; set; }
        /// <summary>
        /// 冷端补偿类型
        /// </summary>
        public CJCType CJC { get; set; }
        /// <summary>
        /// 冷端补偿值
        /// </summary>
        public double CJCTValue { get; set; }

    }
}
