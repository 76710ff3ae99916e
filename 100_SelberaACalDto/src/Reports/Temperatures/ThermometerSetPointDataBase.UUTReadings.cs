/*
 * Adds UUT-side values for a thermometer set point: the corrected average, the corrected t and Δt,
 * a maximum permissible error, and the raw UUTData list. Doubles start as NaN; UUTData starts
 * null.
 */
using System;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public abstract class ThermometerSetPointDataBase : TemperatureIndicatorSetPointDataBase
    {
        /// <summary>
        /// 修正后平均值
        /// </summary>
        public double? UUTAverage { get; set; } = Double.NaN;
        /// <summary>
        /// 修正t值
        /// </summary>
        public double? Corrected_t { get; set; } = Double.NaN;
        /// <summary>
        /// Δt
        /// </summary>
        public double? Delta_t { get; set; } = Double.NaN;
        /// <summary>
        /// 最大允许误差
        /// </summary>
        public double? ToleranceValue { get; set; } = Double.NaN;
        public List<double?> UUTData { get; set; }
    }
}
