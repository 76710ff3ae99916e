/*
 * Describes a pressure transmitter's signal type, HART mode, supply and resolution, and converts
 * an applied pressure into the expected output signal. PressureToEMF maps the input Range onto
 * OutputSignalRange through Function, but only for electric output. In HART percent mode it rounds
 * the result. For electric output, Range and OutputSignalRange must be set before the call.
 */
using System;
using System.Xml.Serialization;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Data.Enum;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 压力变送器，实验数据
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_PressureTransmitter)]
    public class PressureTransmitter : PressureGauge
    {
        public PressureTransmitter()
        {
            InstrumentType = InstrumentType.Pressure_PressureTransmitter;
        }

        /// <summary>
        /// 被测压力变送器类型：传统工业压力变送器, HART压力变送器, SelfHelp
        /// 菜单（常规；HART；SelfHelp）
        /// </summary>
        public TransmitterType TransmitterType { get; set; }

        /// <summary>
        /// 被测压力变送器HART类型：工程量、百分量
        /// 菜单（工程量；百分量）
        /// </summary>
        public HARTProcessType HARTType { get; set; }

        /// <summary>
        /// 转换函数-线性函数，开方函数
        /// 菜单（线性；开平方；falilure）
        /// </summary>
        public TransferFunction Function { get; set; }

        /// <summary>
        /// 输出信号类型，传统工业压力变送器（电信号，气信号）
        /// 菜单（电信号，气信号）
        /// </summary>
        public SignalType OutputSignalType { get; set; }

        /// <summary>
        /// 输出信号范围（）
        /// </summary>
        public PhysicalQuantityRange OutputSignalRange { get; set; }

        /// <summary>
        /// 被测压力变送器供电类型（两线、四线）
        /// 菜单（两线制；四线制）
        /// </summary>
        public  PressureTransmitterSupplyType PressureTransimitterPowerSupplyType { get; set; }

        /// <summary>
        /// 供电电压数值
        /// </summary>
        public double PowerSupplyValue { get; set; }

        /// <summary>
        /// 供电电压单位
        /// </summary>
        public string PowerSupplyUnit { get; set; }

        /// <summary>
        ///  电变送器分辨力
        /// </summary>
        public double  OutputSignalResolution{ get; set; }

        /// <summary>
        /// 判断是否为电信号0-10mA或是4-20mA
        /// </summary>
        public bool IsElectricSignalData { 
            get { 
            // Only SignalType.Electricity counts; every other signal type makes PressureToEMF
            // return the pressure unchanged.
            return OutputSignalType == SignalType.Electricity;
            }
        }

       
        // PressureTransmitter->pressure->EMF 由压力到输出信号量
        public double PressureToEMF(double pressure)
        {
            // The input is returned as is for non-electric output and for any Function other than
            // Linear or SquareRoot.
            double result = pressure;
            if (IsElectricSignalData)
            {
                // Linear example: Range 0-100, output 4-20, pressure 25 gives 4 + 25/100*16 = 8.
                // Square-root example with the same ranges: sqrt(0.25) = 0.5, so 4 + 0.5*16 = 12.
                // Below the lower bound the sign term flips, so -25 gives 4 - 8 = -4. Equal range
                // bounds make the double division produce infinity or NaN.
                if (Function == TransferFunction.Linear)
                    result = OutputSignalRange.LowerValue + (pressure - Range.LowerValue) /
                                    (Range.UpperValue - Range.LowerValue) * (OutputSignalRange.UpperValue - OutputSignalRange.LowerValue);
                else if (Function == TransferFunction.SquareRoot)
                    result = ((((pressure - Range.LowerValue)) * (Range.UpperValue - Range.LowerValue)) >= 0 ? 1 : -1) * Math.Sqrt(Math.Abs(pressure - Range.LowerValue)
                    / Math.Abs(Range.UpperValue - Range.LowerValue)) * (OutputSignalRange.UpperValue - OutputSignalRange.LowerValue) + OutputSignalRange.LowerValue;

                // Rounds to two decimals only in HART percent mode, e.g. 8.3333 becomes 8.33;
                // Math.Round's default rounds midpoints to even.
                if (TransmitterType == TransmitterType.HART && HARTType == HARTProcessType.Percent)
                    result=Math.Round(result, 2);
            }
            return result;

        }    
       }
}
