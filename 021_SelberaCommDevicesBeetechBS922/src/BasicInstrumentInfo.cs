using System;

namespace Selbera.Comm.Devices.BeetechBS922
{
    /// <summary>
    /// Plain holder filled by BeetechBS922.GetInstrumentInfo; every ushort is one 16-bit register
    /// read big-endian, and DataReportingTime is DateTime.MinValue when the device reports an
    /// invalid date.
    /// </summary>
    public class BasicInstrumentInfo
    {
        /// <summary>
        /// 产商代码
        /// </summary>
        public ushort VendorCode { get; set; }
        /// <summary>
        /// 仪表类型
        /// </summary>
        public ushort InstrumentType { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public ushort InstrumentGroupNumber { get; set; }
        /// <summary>
        /// 仪表编号
        /// </summary>
        public ushort InstrumentNumber { get; set; }
        /// <summary>
        /// 通讯效率
        /// </summary>
        public ushort CommunicationEfficiency { get; set; }
        /// <summary>
        /// 电池电压
        /// </summary>
        public ushort BatteryVoltage { get; set; }
        /// <summary>
        /// 休眠时间
        /// </summary>
        public TimeSpan SleepTime { get; set; }
        /// <summary>
        /// 仪表状态
        /// </summary>
        public ushort InstrumentStatus { get; set; }
        /// <summary>
        /// 工作温度
        /// </summary>
        public float OperatingTemperature { get; set; }
        /// <summary>
        /// 数据报告时间
        /// </summary>
        public DateTime DataReportingTime { get; set; }
    }
}
