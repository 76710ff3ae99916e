/*
 * Glass-liquid thermometer set-point data, adding DeviationAverage and three RevealedColumn
 * values.
 */
using System;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports.Temperatures;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class GlassLiquidThermometerSetPointData : ThermometerSetPointDataBase
    {
        /// <summary>
        /// 修正后平均值差值
        /// </summary>
        public double? DeviationAverage { get; set; } = Double.NaN;
        public double? RevealedColumnMapTemperature { get; set; } = 0;
        /// <summary>
        /// The two column temperatures default to 0 and 25 while the correction defaults to NaN, so
        /// on a new object only the correction reads as not computed.
        /// </summary>
        public double? RevealedColumnTemperature { get; set; } = 25;
        public double? RevealedColumnCorrection { get; set; } = Double.NaN;
    }
}
