using System.Xml.Serialization;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 压力传感器
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_PressureSensor)]
    public class PressureSensor : PressureGauge
    {
        /// <summary>
        /// This sets the type tag that the locator attribute declares for this class.
        /// </summary>
        public PressureSensor()
        {
            InstrumentType = InstrumentType.Pressure_PressureSensor;
        }

        /// <summary>
        /// 被测压力传感器输出信号单位（uA,mV,Hz）
        /// </summary>
        public Unit OutputSignalUnit { set; get; }

        /// <summary>
        /// 被测压力传感器的类型   菜单（应变式压力传感器，硅压阻式压力传感器，变电容压力传感器，电感式压力传感器，振弦式压力传感器）
        /// </summary>
        public PressureSensorType SensorType{ set; get; }

        /// <summary>
        /// 被测压力传感器的线性类型  菜单（非线性，线性）
        /// </summary>
        public SensorLinearType LinearType { set; get; }

        /// <summary>
        /// 被测压力传感器的工作线制   菜单（二线制,三线制,四线制,变线制）
        /// </summary>
        public SensorWorkLineType WorkLineType { set; get; }

        /// <summary>
        /// 被测压力传感器的电源 值
        /// </summary>
        public double PowerSupplyValue { set; get; }

        /// <summary>
        /// 被测压力传感器的电源 单位
        /// </summary>
        public string PowerSupplyUnit { set; get; }
    }
}
