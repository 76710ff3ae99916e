using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;


namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 负温度系数热敏电阻传感器
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_Thermistor)]
    public class ThermistorThermometerInfo : TemperatureSensorInfo
    {
        /// <summary>
        /// NTC热敏电阻传感器类型
        /// </summary>
        public ThermistorThermometerType GaugeType { get; set; }

        /// <summary>
        /// 接线方式
        /// </summary>
        public RTDWireType WireType { get; set; }

        /// <summary>
        /// NTC热敏电阻器特性的数学模型
        /// </summary>
        public NTCFormulaType NTCFormulaType { get; set; }

        /// <summary>
        /// NTC热敏电阻特性t=25℃时，阻值
        /// </summary>
        public double Rtn { get; set; }

        /// <summary>
        /// NTC热敏电阻特性在额定零功率下基准温度
        /// </summary>
        public double Tn { get; set; }

        /// <summary>
        /// NTC热敏电阻在额定零功率下温度25°C与50°C之间的B值或者在额定零功率下温度0°C 与50°C 之 间的B值或者在额定零功率下温度0°C与100°C之间的B值
        /// </summary>
        public double Bp { get; set; }

        /// <summary>
        /// NTC热敏电阻参数设定值B的于温度t的路特性，Rt=e-B/TA
        /// </summary>
        public double ParameterA { get; set; }

        /// <summary>
        /// NTC热敏电阻参数设定值A线性化系数B，[lnRt-A]+B*1/(t+T)=0 
        /// 注意：lnRt： Rt的自然对数
        /// </summary>
        public double ParameterB { get; set; }


        /// <summary>
        /// NTC热敏电阻参数设定值A线性化系数C，[lnRt-A]+B/(t+T)+C*1/X=0
        /// </summary>
        public double ParameterC { get; set; }


        /// <summary>
        /// Sets the type to match the locator. Rtn, Tn, Bp and ParameterA to ParameterC all start
        /// at 0 until assigned, so any formula using ParameterB or ParameterC as a divisor, or the
        /// model chosen by NTCFormulaType, gets zero values on a fresh instance. GaugeType,
        /// WireType and NTCFormulaType keep their enum defaults.
        /// </summary>
        public ThermistorThermometerInfo()
        {
            InstrumentType = InstrumentType.Temperarure_Thermistor;
        }
    }
}
