using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The kind of a result.
    /// </summary>
    public enum TaskResultTypes
    {
        /// <summary>
        /// Found.
        /// </summary>
        Found,
        /// <summary>
        /// Found.
        /// </summary>
        FOUND,
        /// <summary>
        /// As found.
        /// </summary>
        AsFound,
        /// <summary>
        /// As found result.
        /// </summary>
        AsFoundResult,
        /// <summary>
        /// Found as fc test result.
        /// </summary>
        FoundAsFCTestResult,
        /// <summary>
        /// Left.
        /// </summary>
        Left,
        /// <summary>
        /// As left.
        /// </summary>
        AsLeft,
        /// <summary>
        /// As left result.
        /// </summary>
        AsLeftResult,
        /// <summary>
        /// Left as fc test result.
        /// </summary>
        LeftAsFCTestResult,
        /// <summary>
        /// Check.
        /// </summary>
        Check,
        /// <summary>
        /// Result.
        /// </summary>
        Result,
        /// <summary>
        /// Ao.
        /// </summary>
        AO,
        /// <summary>
        /// Absolute.
        /// </summary>
        Absolute,
        /// <summary>
        /// Acc.
        /// </summary>
        Acc,
        /// <summary>
        /// Ascending.
        /// </summary>
        Ascending,
        /// <summary>
        /// Continuous result.
        /// </summary>
        CONTINUOUS_RESULT,
        /// <summary>
        /// Direct.
        /// </summary>
        DIRECT,
        /// <summary>
        /// Degassed pressure.
        /// </summary>
        DegassedPressure,
        /// <summary>
        /// Dial gauge.
        /// </summary>
        DialGauge,
        /// <summary>
        /// Dual degassed pressure.
        /// </summary>
        DualDegassedPressure,
        /// <summary>
        /// Error test.
        /// </summary>
        ErrorTest,
        /// <summary>
        /// Fixed data result.
        /// </summary>
        FixedDataResult,
        /// <summary>
        /// Incremental.
        /// </summary>
        INCREMENTAL,
        /// <summary>
        /// Loop.
        /// </summary>
        Loop,
        /// <summary>
        /// Mix.
        /// </summary>
        Mix,
        /// <summary>
        /// Negative error.
        /// </summary>
        NegativeError,
        /// <summary>
        /// Percentage.
        /// </summary>
        Percentage,
        /// <summary>
        /// Point detection.
        /// </summary>
        PointDetection,
        /// <summary>
        /// Positive error.
        /// </summary>
        PositiveError,
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure,
        /// <summary>
        /// Reference.
        /// </summary>
        REFERENCE,
        /// <summary>
        /// Relative.
        /// </summary>
        Relative,
        /// <summary>
        /// Single result.
        /// </summary>
        SINGLE_RESULT,
        /// <summary>
        /// Standard.
        /// </summary>
        Standard,
        /// <summary>
        /// Todown.
        /// </summary>
        TODOWN,
        /// <summary>
        /// Test with sound.
        /// </summary>
        TestWithSound,
        /// <summary>
        /// Test without sound.
        /// </summary>
        TestWithoutSound,
        /// <summary>
        /// Uut.
        /// </summary>
        UUT,
        /// <summary>
        /// Negative.
        /// </summary>
        negative,
        /// <summary>
        /// 单进程.
        /// </summary>
        单进程,
        /// <summary>
        /// 预压.
        /// </summary>
        预压,
        /// <summary>
        /// Master result (the HPC import groups it with the as-found results).
        /// </summary>
        MASTER,
        /// <summary>
        /// Slave result (the HPC import groups it with the as-left results).
        /// </summary>
        SLAVE
    }
}
