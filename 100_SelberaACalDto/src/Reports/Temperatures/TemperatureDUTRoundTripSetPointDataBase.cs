/*
 * Round-trip summary at a set point: the maximum reading errors overall and per direction, the
 * hysteresis error, tolerances and pass flags. Doubles start as NaN and flags as null, so a new
 * object shows every figure as not computed and every verdict as undecided.
 */
using System;
using System.Diagnostics;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class TemperatureDUTRoundTripSetPointDataBase : TemperatureSetPointDataBase
    {
        /// <summary>
        /// 修勘误后最大示值误差
        /// </summary>
        public double? MaxReadingError { get; set; } = Double.NaN;
        public double? MaxAscReadingError { get; set; } = Double.NaN;
        public double? MaxDesReadingError { get; set; } = Double.NaN;
        public bool? IsReadingErrorPassed { get; set; }
        /// <summary>
        /// 最大示值误差允许误差
        /// </summary>
        double? ToleranceOfMaxReadingError { get; set; } = Double.NaN;

        /// <summary>
        /// Hides the backing field from the debugger's variable view, so only
        /// IsHysteresisErrorPassed appears.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool? _IsHysteresisErrorPassed;
        public bool? IsHysteresisErrorPassed
        {
            get => _IsHysteresisErrorPassed;
            set => _IsHysteresisErrorPassed = value;
        }

        /// <summary>
        /// 修勘误后回程误差
        /// </summary>
        public double? HysteresisError { get; set; } = Double.NaN;
        public double? ToleranceOfHysteresisError { get; set; } = Double.NaN;
    }
}
