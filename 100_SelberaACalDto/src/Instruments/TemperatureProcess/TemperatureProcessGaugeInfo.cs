/*
 * Concrete descriptions of eight process temperature instruments: recorder, display, moving-coil
 * indicator, analog indicator, circuit detector, temperature indicator, switch and transmitter.
 * Each derives from TemperatureProcessGaugeBase, which supplies graduation, input range, accuracy
 * and resolution, and adds only its own selector enums and values. Each constructor sets
 * InstrumentType to the same value named in its InstrumentTypeLocator attribute, so the stored tag
 * and the class attribute agree. All but the circuit detector carry a SubUUTType; the circuit
 * detector keeps a CircuitCycle value and a calibration type instead.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.TemperatureProcess
{
    /// <summary>
    /// 温度记录仪
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_MeasurementRecorder)]
    public class Process_MeasurementRecorder : TemperatureProcessGaugeBase
    {
        /// <summary>
        /// 温度记录仪的种类
        /// </summary>
        public Process_SubDUTType SubUUTType { get; set; }

        /// <summary>
        /// 被校温度记录仪的校准类型
        /// </summary>
        public Pro_BaseErrorCalType BaseErrorCalType { get; set; }

        /// <summary>
        /// 被校记录仪所指示的量有记录的温度值和时间
        /// </summary>
        public Pro_RecordDataType RecordDataType { get; set; }

        /// <summary>
        /// Chains to the base constructors first, so the assignment below wins over any
        /// InstrumentType they set. Enum selectors stay at their zero value and reference
        /// properties stay null until assigned.
        /// </summary>
        public Process_MeasurementRecorder()
            : base()
        {
            // Must equal the locator value on this class, or the stored tag and the class
            // attribute would disagree.
            InstrumentType = InstrumentType.Process_MeasurementRecorder;
        }
    }


    /// <summary>
    /// 温度显示仪表
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_TemperatureDisplay)]
    public class Process_TemperatureDisplay : TemperatureProcessGaugeBase
    {
        /// <summary>
        /// 温度显示仪仪表的种类
        /// </summary>
        public Process_SubDUTType SubUUTType { get; set; }

        /// <summary>
        /// 被校温度显示仪的模拟信号的种类
        /// </summary>
        public Process_SimulationType SimulationType { get; set; }

        /// <summary>
        /// 被显示仪校准类型
        /// </summary>
        public Pro_BaseErrorCalType BaseErrorCalType { get; set; }

        /// <summary>
        /// 被校温度显示仪的负偏差值
        /// </summary>
        public double NegativeDeviationValue { get; set; }

        /// <summary>
        /// 被校温度显示仪的正偏差值
        /// </summary>
        public double PositiveDeviationValue { get; set; }

        /// <summary>
        /// Both deviation values start at 0; nothing here checks their signs or that the negative
        /// one lies below the positive one.
        /// </summary>
        public Process_TemperatureDisplay()
            : base()
        {
            // Matches Process_TemperatureDisplay in the attribute above.
            InstrumentType = InstrumentType.Process_TemperatureDisplay;
        }
    }


    /// <summary>
    /// 动圈表
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_MovingCoilIndicator)]
    public class Process_MovingCoilIndicator : TemperatureProcessGaugeBase
    {
        /// <summary>
        /// 被校动圈表的种类
        /// </summary>
        public Process_SubDUTType SubUUTType { get; set; }

        /// <summary>
        /// Adds only a sub-type, so the inherited range, accuracy and resolution describe the rest
        /// of this indicator.
        /// </summary>
        public Process_MovingCoilIndicator()
            : base()
        {
            // Matches the attribute's Process_MovingCoilIndicator.
            InstrumentType = InstrumentType.Process_MovingCoilIndicator;
        }
    }


    /// <summary>
    /// 模拟指示调节仪表
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_AnalogIndicator)]
    public class Process_AnalogIndicator : TemperatureProcessGaugeBase
    {
        /// <summary>
        /// 被校模拟指示调节仪的种类
        /// </summary>
        public Process_SubDUTType SubUUTType { get; set; }

        /// <summary>
        /// 被校模拟指示调节仪的电信号处理类型
        /// </summary>
        public Process_ElectricSignalProcessingType ElectricSignalProcessingType { get; set; }

        /// <summary>
        /// 被校模拟指示调节仪的负偏差值
        /// </summary>
        public double NegativeDeviationValue { get; set; }

        /// <summary>
        /// 被校模拟指示调节仪的正偏差值
        /// </summary>
        public double PositiveDeviationValue { get; set; }

        /// <summary>
        /// Like the display, this type keeps separate negative and positive deviation values, here
        /// alongside an electric signal processing type.
        /// </summary>
        public Process_AnalogIndicator()
            : base()
        {
            // Matches the attribute's Process_AnalogIndicator.
            InstrumentType = InstrumentType.Process_AnalogIndicator;
        }
    }


    /// <summary>
    /// 电路检测仪
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_CircuitDetector)]
    public class Process_CircuitDetector : TemperatureProcessGaugeBase
    {
        /// <summary>
        /// 充电开路
        /// </summary>
        public double CircuitCycle { get; set; }

        /// <summary>
        /// 被校检测仪的校准类型
        /// </summary>
        public Pro_BaseErrorCalType BaseErrorCalType { get; set; }

        /// <summary>
        /// The only class in this group without a SubUUTType; its CircuitCycle double starts at 0.
        /// </summary>
        public Process_CircuitDetector()
            : base()
        {
            // Matches the attribute's Process_CircuitDetector.
            InstrumentType = InstrumentType.Process_CircuitDetector;
        }
    }


    /// <summary>
    /// 温度指示仪
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_TemperatureIndicator)]
    public class Process_TemperatureIndicator : TemperatureProcessGaugeBase
    {
        /// <summary>
        /// 温度指示仪的种类
        /// </summary>
        public Process_SubDUTType SubUUTType { get; set; }

        /// <summary>
        /// 仪表类型
        /// </summary>
        public Pro_BaseErrorCalType BaseErrorCalType { get; set; }

        /// <summary>
        /// 控制方法
        /// </summary>
        public Pro_ControlModeType ControlModeType { get; set; }

        /// <summary>
        /// Carries sub-type, calibration type and control mode, all starting at their enum zero
        /// values.
        /// </summary>
        public Process_TemperatureIndicator()
            : base()
        {
            // Matches the attribute's Process_TemperatureIndicator.
            InstrumentType = InstrumentType.Process_TemperatureIndicator;
        }
    }


    /// <summary>
    /// 温度开关
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_TemperatureSwitch)]
    public class Process_TemperatureSwitch : TemperatureProcessGaugeBase
    {
        /// <summary>
        /// 工业微动开关和大开关的种类
        /// </summary>
        public Process_SubDUTType SubUUTType { get; set; }

        /// <summary>
        /// Same base chaining as the others, written on one line.
        /// </summary>
        public Process_TemperatureSwitch(): base()
        {
            // Matches the attribute's Process_TemperatureSwitch.
            InstrumentType = InstrumentType.Process_TemperatureSwitch;
        }
    }

    /// <summary>
    /// 温度变送器
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_TemperatureTransmitter)]
    public class Process_TemperatureTransmitter : TemperatureProcessGaugeBase
    {
        /// <summary>
        /// 温度变送器的种类
        /// </summary>
        public Process_SubDUTType SubUUTType { get; set; }

        /// <summary>
        /// 被校温度变送器的输出信号范围
        /// </summary>
        public PhysicalQuantityRange OutputRange { get; set; }

        /// <summary>
        /// 温度计的转换函数
        /// </summary>
        public TransferFunction TransferFunction { get; set; }

        /// <summary>
        /// 被校热电偶变送器的接线制式
        /// </summary>
        public Process_WireType WireType { get; set; }

        /// <summary>
        /// Holds an OutputRange and TransferFunction next to the inherited InputRange, but, unlike
        /// PressureTransmitter, has no method that converts between them.
        /// </summary>
        public Process_TemperatureTransmitter()
            : base()
        {
            // Matches the attribute's Process_TemperatureTransmitter.
            InstrumentType = InstrumentType.Process_TemperatureTransmitter;
        }
    }
}
