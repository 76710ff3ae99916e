using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The direction in which a point was approached.
    /// </summary>
    public enum ProcessDirection
    {
        /// <summary>
        /// Up.
        /// </summary>
        Up,
        /// <summary>
        /// Upward.
        /// </summary>
        Upward,
        /// <summary>
        /// Ascending.
        /// </summary>
        Ascending,
        /// <summary>
        /// Up trip.
        /// </summary>
        UpTrip,
        /// <summary>
        /// Up load process point.
        /// </summary>
        UpLoadProcessPoint,
        /// <summary>
        /// To hight.
        /// </summary>
        ToHight,
        /// <summary>
        /// Positive.
        /// </summary>
        Positive,
        /// <summary>
        /// Down.
        /// </summary>
        Down,
        /// <summary>
        /// Downward.
        /// </summary>
        Downward,
        /// <summary>
        /// Descending.
        /// </summary>
        Descending,
        /// <summary>
        /// Down trip.
        /// </summary>
        DownTrip,
        /// <summary>
        /// Down load process point.
        /// </summary>
        DownLoadProcessPoint,
        /// <summary>
        /// To low.
        /// </summary>
        ToLow,
        /// <summary>
        /// Reverse.
        /// </summary>
        Reverse,
        /// <summary>
        /// Backwards.
        /// </summary>
        Backwards,
        /// <summary>
        /// Downgoing.
        /// </summary>
        Downgoing,
        /// <summary>
        /// Forward.
        /// </summary>
        Forward,
        /// <summary>
        /// Upgoing.
        /// </summary>
        Upgoing,
        /// <summary>
        /// Actual.
        /// </summary>
        Actual,
        /// <summary>
        /// Auto divider.
        /// </summary>
        AutoDivider,
        /// <summary>
        /// Point pressure.
        /// </summary>
        PointPressure,
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure
    }
}
