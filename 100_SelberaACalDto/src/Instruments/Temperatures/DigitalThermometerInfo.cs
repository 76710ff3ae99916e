/*
 * Describes a digital thermometer that may also have a digital output. The output accuracy, range
 * and resolution sit beside the display fields, and GetOutputTolerance turns the output accuracy
 * into an absolute limit on the output signal.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 数字温度计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_DigitalThermometer)]
    public class DigitalThermometerInfo : ThermometerInfo
    {
        /// <summary>
        /// 带有数字输出
        /// </summary>
        public bool EnabledDigitalThermometerOutput { get; set; }

        /// <summary>
        /// 输出准确度
        /// </summary>
        public double OutputAccuracy { get; set; }

        /// <summary>
        /// 输出量程
        /// </summary>
        public PhysicalQuantityRange OutputSignalRange { get; set; }

        /// <summary>
        /// 输出分辨力
        /// </summary>
        public double OutputResolution { get; set; }

        public DigitalThermometerInfo()
        {
            InstrumentType = InstrumentType.Temperarure_DigitalThermometer;
        }

        /// <summary>
        /// Treats OutputAccuracy as a percentage of the output span. With accuracy 0.5 and a 4 to
        /// 20 range, the result is 0.01 × 0.5 × 16 = 0.08. The outer Abs keeps the result
        /// non-negative even for a negative accuracy. The range is read whether or not
        /// EnabledDigitalThermometerOutput is set.
        /// </summary>
        public double GetOutputTolerance()
        {
            return Math.Abs(0.01 * OutputAccuracy * Math.Abs(OutputSignalRange.UpperValue - OutputSignalRange.LowerValue));
        }

    }
}
