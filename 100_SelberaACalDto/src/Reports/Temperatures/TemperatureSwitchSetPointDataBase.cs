/*
 * Switch set-point data: the set point, rising and falling switching values with their averages,
 * set-point errors, differential gap figures, dead-band deviation, and pass flags with tolerances
 * for the set-point error and the differential gap. Doubles start as NaN, while lists, tolerances
 * and flags start null, so nothing is computed or judged until a caller fills them in. Tolerances
 * here are ToleranceValue objects rather than doubles.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class TemperatureSwitchSetPointDataBase : TemperatureDUTSetPointDataBase
    {
        public double? SetPoint { get; set; } = Double.NaN;

        /// <summary>
        /// 动作温度升行平均值
        /// </summary>
        public double? HighSwitchingValueAverage { get; set; } = Double.NaN;
        /// <summary>
        /// 动作温度降行平均值
        /// </summary>
        public double? LowSwitchingValueAverage { get; set; } = Double.NaN;
        /// <summary>
        /// 动作温度设定点偏差
        /// </summary>
        public double? SetPointError { get; set; } = Double.NaN;

        /// <summary>
        /// Per-direction set-point errors kept beside the single SetPointError; nothing here links
        /// them, so the caller decides how SetPointError relates to these two.
        /// </summary>
        public double? HighSwitchingSetPointError { get; set; } = Double.NaN;

        public double? LowSwitchingSetPointError { get; set; } = Double.NaN;
        /// <summary>
        /// 动作温度回差
        /// </summary>
        public double? DifferentialGap { get; set; } = Double.NaN;

        public double? DifferentialAverageGap { get; set; } = Double.NaN;
        /// <summary>
        /// 动作温度死区偏差
        /// </summary>
        public double? DeadBandDeviation { get; set; } = Double.NaN;
        /// <summary>
        /// 试验数据-升行报警点检定数据
        /// </summary>
        public List<double?> HighSwitchingValues { get; set; }
        /// <summary>
        /// 试验数据-降行报警点检定数据
        /// </summary>
        public List<double?> LowSwitchingValues { get; set; }

        public bool? IsSetPointErrorPassed { get; set; }
        /// <summary>
        /// 动作温度设定点误差允许误差
        /// </summary>
        public ToleranceValue ToleranceOfSetPointError { get; set; }

        public bool? IsDifferentialGapPassed { get; set; }
        /// <summary>
        /// 动作温度回差允许误差
        /// </summary>
        public ToleranceValue ToleranceOfDifferentialGap { get; set; }

    }
}
