/*
 * Describes one temperature sensor through its identification, calibration record and technical
 * indicator, and computes the ratio value at the top of its range. GetRTDSensorMaxEValue chooses a
 * conversion by the runtime type of TechnicalIndicator, testing the SPRT type before the RTD type.
 * It returns 0 when neither branch produces a value.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace Cal2.Device.Base
{
    public class TemperatureSensorInfo
    {
        public string Id { get; set; }
        public string SerialNumber { get; set; }
        public string ChannelName { get; set; }
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }

        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime? CalDate { get; set; }
        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime? DueDate { get; set; }
        public string CertNo { get; set; }
        public TSensorTechnicalIndicator TechnicalIndicator { get; set; }

        /// <summary>
        /// 校准周期数
        /// </summary>
        public int? CalIntervalValue { get; set; }

        /// <summary>
        /// 校准周期类型
        /// 1：年
        /// 2：月
        /// 3：日
        /// </summary>
        public int? CalIntervalDateType { get; set; }
        /// <summary>
        /// 获得铂电阻温度计最高温度对应的电阻比值
        /// </summary>
        /// <returns></returns>
        public double GetRTDSensorMaxEValue()
        {
            // The result stays 0 when TechnicalIndicator is null or of another type, when the SPRT
            // range is missing or empty, or when no RTD converter is found.
            double maxE = 0;
            var rtd = TechnicalIndicator;
            if (rtd is SPRTTechnicalIndicator)
            {
                SPRTTechnicalIndicator sprt = rtd as SPRTTechnicalIndicator;
                TSensorConverterBase con = TSensorConverterHelper.GetReferenceSensorConversion(rtd);
                // Only a non-empty range gives a value, and its upper bound is converted to
                // Celsius before the temperature-to-ratio conversion.
                if (sprt.Range != null && !sprt.Range.IsEmpty())
                    maxE = con.TtoE(sprt.Range.Upper.ToOtherUnit(Selbera.Domain.Thermology.TemperatureUnit.C).Value);
            }
            else if (rtd is RTDTechnicalIndicator)
            {
                // For a plain RTD indicator the converter is looked up by a fixed code rather than
                // derived from the indicator.
                var converter = TSensorConverterHelper.GetRTDConversion(20029999);
                if (converter != null)
                {
                    // UserArgs must be set before TtoE so that the conversion uses this sensor's
                    // own coefficients.
                    converter.UserArgs = rtd.ConvertToConversionArgs();
                    CVDEquation cvd = converter as CVDEquation;
                    // Evaluates at the converter's own TMax, not at any range stored on the
                    // indicator.
                    maxE = cvd.TtoE(converter.TMax);
                }
            }
            return maxE;
        }
    }
}
