/*
 * Describes a temperature transmitter and converts between a temperature and the transmitter's
 * output signal. Both conversion methods read MeasureRange from the temperature-instrument base
 * and OutputSignalRange here. They act only when OutputSignalType is Electricity and otherwise
 * return their input unchanged. TransferFunction then picks a linear or a square-root mapping.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Data.Enum;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 温度变送器
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_Transmitter)]
    public class TemperatureTransmitterInfo : TemperatureDUTInfo
    {
        /// <summary>
        /// 变送器类型
        /// </summary>
        public TemperatureTransmitterType GaugeType { get; set; }

        /// <summary>
        /// 变送器是否带有传感器
        /// </summary>
        public Boolean IsTransmitterWithSensorInfo { get; set; }

        /// <summary>
        /// 内置传感器温度范围
        /// </summary>
        public TemperatureSensorGraduation TransmitterSensorType { get; set; }

        /// <summary>
        /// 内置传感器准确度
        /// </summary>
        public TemperatureSensorLevelAccuracy TransmitterSensorLevel { get; set; }

        /// <summary>
        /// 是否带有HART协议信号输出
        /// </summary>
        public HARTProcessType HARTType { get; set; }

        /// <summary>
        /// 传函
        /// </summary>
        public TransferFunction TransferFunction { get; set; }

        /// <summary>
        /// 输出信号类型
        /// </summary>
        public Selbera.ACal.Dto.Data.SignalType OutputSignalType { get; set; }

        /// <summary>
        /// 输出信号量程
        /// </summary>
        public PhysicalQuantityRange OutputSignalRange { get; set; }

        /// <summary>
        /// 热电阻电阻制式
        /// </summary>
        public RTDWireType WireType { get; set; }

        /// <summary>
        /// 输出信号是否为电信号
        /// <p>方便现场条件下大规模校准</p>
        /// </summary>
        public bool IsElectricSignalData
        {
            get
            {
                // Computed on every read and has no setter; only the Electricity signal type turns
                // the conversions on.
                return OutputSignalType == Selbera.ACal.Dto.Data.SignalType.Electricity;
            }
        }



        public TemperatureTransmitterInfo()
        {
            InstrumentType = InstrumentType.Temperarure_Transmitter;
        }
        /// <summary>
        /// 温度信号转换为变送器输出信号
        /// </summary>
        /// <param name="temperature"></param>
        /// <returns></returns>
        public double TemperatureToOutputSignal(double temperature)
        {
            // Starts as the input, so a transfer function that is neither Linear nor SquareRoot
            // also returns the temperature unchanged.
            double outputSigal = temperature;
            if (IsElectricSignalData)
            {
                // Spans are upper minus lower, so a zero-width measure range makes the double
                // division yield infinity or NaN rather than throw.
                double temperatureSpan = MeasureRange.UpperValue - MeasureRange.LowerValue;
                double outputSpan = OutputSignalRange.UpperValue - OutputSignalRange.LowerValue;
                double relTemperature = temperature - MeasureRange.LowerValue;
                if (TransferFunction == TransferFunction.Linear)
                {
                    // V=A+(t-tA)*(B-A)/(tB-tA)	
                    outputSigal = OutputSignalRange.LowerValue + relTemperature * outputSpan / temperatureSpan;
                }
                else if (TransferFunction == TransferFunction.SquareRoot)
                {
                    // V=A+((t-tA)/(tB-tA))^0.5*(B-A)	
                    int symbol = (relTemperature * temperatureSpan) >= 0 ? 1 : -1;
                    outputSigal = OutputSignalRange.LowerValue + symbol * Math.Sqrt(Math.Abs(relTemperature) / Math.Abs(temperatureSpan)) * outputSpan;
                }
            }
            else
            {
                outputSigal = temperature;
            }

            return outputSigal;
        }

        /// <summary>
        /// 变送器输出信号转换为被测温度
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public double OutputSignalToTemperature(double output)
        {
            double temperature = output;
            if (IsElectricSignalData)
            {
                double temperatureSpan = MeasureRange.UpperValue - MeasureRange.LowerValue;
                double outputSpan = OutputSignalRange.UpperValue - OutputSignalRange.LowerValue;
                // The square-root inverse is used only above the output's lower end. For 12 with
                // range 4 to 20 and 0 to 100, it gives ((12 − 4) / 16)² × 100 + 0 = 25. All other
                // cases, including values at or below the lower end and any other transfer
                // function, use the linear inverse, so 8 gives (8 − 4) × 100 / 16 = 25.
                if (TransferFunction == TransferFunction.SquareRoot && output > OutputSignalRange.LowerValue)
                {
                    // V=A+((t-tA)/(tB-tA))^2*(B-A)	
                    temperature = Math.Pow((output - OutputSignalRange.LowerValue) / outputSpan, 2) *
                        temperatureSpan + MeasureRange.LowerValue;
                }
                else
                {
                    // V=A+(t-tA)*(B-A)/(tB-tA)
                    temperature = (output - OutputSignalRange.LowerValue) * temperatureSpan /
                        outputSpan + MeasureRange.LowerValue;
                }
            }
            else
            {
                temperature = output;
            }

            return temperature;
        }



    }
}
