using System;
using System.Collections.Generic;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// A process value of a HART device.
    /// </summary>
    public enum HartProcessItem
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Null.
        /// </summary>
        Null,
        /// <summary>
        /// Invalid.
        /// </summary>
        Invalid,
        /// <summary>
        /// Uninit.
        /// </summary>
        Uninit,
        /// <summary>
        /// Unknown.
        /// </summary>
        unknown,
        /// <summary>
        /// All.
        /// </summary>
        ALL,
        /// <summary>
        /// Pv.
        /// </summary>
        PV,
        /// <summary>
        /// Primary variable.
        /// </summary>
        PrimaryVariable,
        /// <summary>
        /// Hart pv.
        /// </summary>
        HartPV,
        /// <summary>
        /// Hart lpv.
        /// </summary>
        HartLPV,
        /// <summary>
        /// Sv.
        /// </summary>
        SV,
        /// <summary>
        /// Ao.
        /// </summary>
        AO,
        /// <summary>
        /// Hart ao.
        /// </summary>
        HartAO,
        /// <summary>
        /// Analog out.
        /// </summary>
        AnalogOut,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Loop current.
        /// </summary>
        LoopCurrent,
        /// <summary>
        /// Loop current.
        /// </summary>
        LOOP_CURRENT,
        /// <summary>
        /// Loop current.
        /// </summary>
        LOOP_Current,
        /// <summary>
        /// Loop.
        /// </summary>
        Loop,
        /// <summary>
        /// Loop.
        /// </summary>
        LOOP,
        /// <summary>
        /// Percent.
        /// </summary>
        Percent,
        /// <summary>
        /// Percent.
        /// </summary>
        PERCENT,
        /// <summary>
        /// Persent.
        /// </summary>
        Persent,
        /// <summary>
        /// Percentage.
        /// </summary>
        Percentage,
        /// <summary>
        /// Percent range.
        /// </summary>
        PercentRange,
        /// <summary>
        /// Percent of range.
        /// </summary>
        PercentOfRange,
        /// <summary>
        /// Pv percent of range.
        /// </summary>
        PvPercentOfRange,
        /// <summary>
        /// Hart percent of range.
        /// </summary>
        HartPercentOfRange,
        /// <summary>
        /// Ao percent.
        /// </summary>
        AOPercent,
        /// <summary>
        /// Measure value.
        /// </summary>
        MeasureValue,
        /// <summary>
        /// Hart sensor.
        /// </summary>
        HartSensor,
        /// <summary>
        /// Hart sensor measure.
        /// </summary>
        HartSensorMeasure,
        /// <summary>
        /// Asterisk.
        /// </summary>
        ASTERISK
    }
}
