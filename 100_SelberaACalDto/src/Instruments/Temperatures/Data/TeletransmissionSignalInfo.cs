using System.Xml.Serialization;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    /// <summary>
    /// Describes the output side of a capillary remote-transmission thermometer. The RTD fields
    /// apply when the remote signal is resistance-based.
    /// </summary>
    public class TeletransmissionSignalInfo
    {
        /// <summary>
        /// 毛细管远传信号类型
        /// </summary>
        public TeletransmissionSignalType SignalType { get; set; } 

        /// <summary>
        /// 配热电阻远传表种类
        /// </summary>
        public TemperatureSensorGraduation RTDSubUUTType { get; set; }

        /// <summary>
        /// 电阻传输线参数
        /// </summary>
        public RTDWireType RTDWire { get; set; }

        /// <summary>
        /// 输出信号的下限值
        /// </summary>
        public double OutputLRV { get; set; }

        /// <summary>
        /// 输出信号的上限值
        /// </summary>
        public double OutputURV { get; set; }

        /// <summary>
        /// 输出信号的单位
        /// </summary>
        public Unit OutputUnit { get; set; }

    }
}
