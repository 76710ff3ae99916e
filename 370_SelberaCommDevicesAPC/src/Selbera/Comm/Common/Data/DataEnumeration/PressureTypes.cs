using System;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Common.Data.DataEnumeration
{
    /// <summary>
    /// The names the task import gives the pressure types of a task. They are the pressure types of
    /// <see cref="Selbera.Comm.Data.Common.PressureType"/>, the type of <see cref="Selbera.Comm.Data.APC.Task.PressureType"/>.
    /// </summary>
    public static class PressureTypes
    {
        /// <summary>
        /// Gauge pressure.
        /// </summary>
        public const PressureType Gauge = PressureType.Gauge;

        /// <summary>
        /// Absolute pressure.
        /// </summary>
        public const PressureType Absolute = PressureType.Absolute;

        /// <summary>
        /// Differential pressure.
        /// </summary>
        public const PressureType Differential = PressureType.Differential;
    }
}
