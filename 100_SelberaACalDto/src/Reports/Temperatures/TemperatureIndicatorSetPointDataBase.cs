/*
 * Adds reference-side data for an indicator-type set point: averages of reference temperature,
 * electrical reading and cold-end temperature, two correction values, and raw lists for the same
 * quantities. The averages start as NaN; the lists start null, so callers must assign a list
 * before adding readings.
 */
using System;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public abstract class TemperatureIndicatorSetPointDataBase : TemperatureDUTSetPointDataBase
    {
        /// <summary>
        /// 修正后参考值平均值
        /// </summary>
        public double? RefAverage { get; set; } = Double.NaN;

        public double? RefTemperatureAverage { get; set; } = Double.NaN;

        public double? RefElectricityAverage { get; set; } = Double.NaN;

        public double? CoolEndRefTemperature { get; set; } = Double.NaN;

        public double? RefCorrectionValue { get; set; } = Double.NaN;

        public double? ERefCorrectionValue { get; set; } = Double.NaN;

        public List<double?> RefData { get; set; }

        public List<double?> RefTemperatureData { get; set; }

        public List<double?> RefElectricityData { get; set; }

        public List<double?> CoolEndRefTemperatureData { get; set; }
    }
}
